/*
 * Accepts TCP connections and runs each on its own thread through an HttpProcessor that is given
 * this server; subclasses supply one handler per HTTP method. Listen blocks its caller until Stop
 * clears is_active and closes the socket.
 */
using System.Net;
using System.Net.Sockets;
using System.Threading;

namespace SolvoMex {
    public abstract class HttpServer {
    
    
        protected IPAddress ip;
        Socket listener;
        public bool is_active = true;
    
        /// <summary>
        /// Read from the bound endpoint, so a constructor port of 0 yields the port the system
        /// picked.
        /// </summary>
        public int ListenPort {
            get {
                return ((IPEndPoint)listener.LocalEndPoint).Port;
            }
        }
    
        public HttpServer(IPAddress ip, int port) {
            this.ip = ip;
            listener = new Socket(ip.AddressFamily, SocketType.Stream, ProtocolType.Tcp);
            listener.Bind(new IPEndPoint(ip, port));
            // Binding and listening happen in the constructor, so connections queue (backlog
            // 10000) before Listen starts accepting them.
            listener.Listen(10000);
        }
        public void Stop() {
            is_active = false;
            listener.Close();
            listener.Dispose();
        }
    
        public void Listen() {
            while (is_active) {
                try {
                    // After Stop closes the socket, Accept throws; the empty catch absorbs that
                    // and the loop exits because is_active is now false.
                    Socket s = listener.Accept();
                    TcpClient tc = new TcpClient();
                    tc.Client = s;
                
                    HttpProcessor processor = new HttpProcessor(tc, this);
            
                    Thread thread = new Thread(new ThreadStart(processor.Process));
                    thread.Start();
                }
                catch {
                    
                }
            }
        }
    
        public abstract void handleCONNECTRequest(HttpProcessor p);
        public abstract void handleHEADRequest(HttpProcessor p);
        public abstract void handleGETRequest(HttpProcessor p);
        public abstract void handlePOSTRequest(HttpProcessor p);
        public abstract void handleOPTIONSRequest(HttpProcessor p);
        public abstract void handlePUTRequest(HttpProcessor p);
        public abstract void handleDELETERequest(HttpProcessor p);
    }

}
