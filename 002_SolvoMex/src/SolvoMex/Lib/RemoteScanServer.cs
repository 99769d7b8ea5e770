/*
 * Answers UDP discovery probes on port 18099 through one shared static socket. Start binds it and
 * begins an asynchronous receive, ReceiveCallback replies to each matching probe and re-arms
 * itself while working stays true, and Stop clears that flag and closes the socket.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Text;

namespace SolvoMex.Lib
{
    class RemoteScanServer
    {
        static bool working = false;
        static UdpClient UdpObj;
        public RemoteScanServer() { }
        public static void Start()
        {
            working = true;
            // A second Start keeps the existing socket instead of binding the port again, and a
            // failed bind falls back to Stop.
            if (UdpObj == null)
            {
                try
                {
                    IPEndPoint sender = new IPEndPoint(IPAddress.Any, 18099);
                    UdpObj = new UdpClient(sender);
                    UdpObj.BeginReceive(ReceiveCallback, null);
                }
                catch { Stop(); }
            }
        }
        public static void Stop()
        {
            working = false;
            if (UdpObj != null)
            {
                try { UdpObj.Close(); } catch { }
                UdpObj = null;
            }
        }
        static void ReceiveCallback(IAsyncResult iar)
        {
            try
            {
                if (iar.IsCompleted)
                {
                    IPEndPoint sender = null;
                    try
                    {
                        var BufArray = UdpObj?.EndReceive(iar, ref sender);
                        // Only four-byte datagrams are checked; any other size gets no reply.
                        if (BufArray?.Length == 4)
                        {
                            if (BitConverter.ToUInt32(BufArray, 0) == 0x534D4753)
                            {
                                var ToSendByte = new List<byte>(Encoding.ASCII.GetBytes("SGDT"));
                                // The reply is the four ASCII bytes "SGDT" plus the proxy port
                                // cast to two bytes in machine byte order, six bytes in all.
                                ToSendByte.AddRange(BitConverter.GetBytes((ushort)SettingsProvider.Config.LocalProxyPort));
                                UdpObj?.Send(ToSendByte.ToArray(), ToSendByte.Count, sender);
                            }
                        }
                    }
                    catch { }
                    // The receive is re-armed even after an ignored or failed datagram, so one bad
                    // packet does not end listening.
                    if (working) UdpObj?.BeginReceive(ReceiveCallback, null);
                }
            }
            catch { Stop(); }
        }
    }
}
