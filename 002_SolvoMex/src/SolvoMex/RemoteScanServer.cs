/*
 * Answers UDP discovery probes on port 18099 with the local proxy port. Start binds the socket and
 * begins an asynchronous receive; each ReceiveCallback handles one datagram and re-arms the
 * receive while working is set, and Stop clears that flag and closes the socket. State is static,
 * so all instances share one listener.
 */
using Avalonia.Threading;
using System;
using System.Collections.Generic;
using System.IO.Compression;
using System.Linq;
using System.Net;
using System.Net.Sockets;

namespace SolvoMex
{
    class RemoteScanServer
    {
        public RemoteScanServer() {}

        static bool working = false;
        static UdpClient UdpObj = null;

        public static void Start()
        {
            working = true;
            if (UdpObj == null)
            {
                try
                {
                    IPEndPoint iPEndPoint = new IPEndPoint(IPAddress.Any, 18099);
                    UdpObj = new UdpClient(iPEndPoint);
                    UdpObj.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                }
                catch
                {
                    // A failed bind resets state through Stop so a later Start can retry.
                    Stop();
                }
            }
        }

        public static void Stop()
        {
            working = false;
            if (UdpObj != null)
            {
                try
                {
                    UdpObj.Close();
                }
                catch { }
                UdpObj = null;
            }
        }

        private static void ReceiveCallback(IAsyncResult iar)
        {
            try
            {
                if (iar.IsCompleted)
                {
                    IPEndPoint ep = null;
                    try
                    {
                        byte[] receiveBytes = UdpObj.EndReceive(iar, ref ep);
                        // Only a 4-byte datagram matching the expected value gets a reply; others
                        // are dropped but receiving continues.
                        if (receiveBytes.Length == 4)
                        {
                            if (BitConverter.ToUInt32(receiveBytes, 0) == 0x534D_4753)
                            {
                                List<byte> buff = new List<byte>();
                                buff.AddRange("SGDT".Select(p => (byte)p));
                                // The reply is the ASCII bytes SGDT followed by the port as two
                                // bytes in machine byte order, six bytes in all.
                                buff.AddRange(BitConverter.GetBytes((ushort)AppSettings.LocalProxyPort));
                                UdpObj.Send(buff.ToArray(), buff.Count, ep);
                            }
                        }
                    }
                    catch { }
                    if (working)
                        UdpObj.BeginReceive(new AsyncCallback(ReceiveCallback), null);
                }
            }
            catch
            {
                // A failure while re-arming the receive shuts the listener down.
                Stop();
            }
        }
    }
}
