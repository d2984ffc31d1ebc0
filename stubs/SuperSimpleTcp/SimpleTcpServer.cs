// Stand-in for SuperSimpleTcp.SimpleTcpServer (SuperSimpleTcp library): a TCP server over real sockets.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SuperSimpleTcp
{
    public class SimpleTcpServer : IDisposable
    {
        private readonly IPAddress listenerIp;
        private readonly int port;
        private readonly ConcurrentDictionary<string, TcpClient> clients = new ConcurrentDictionary<string, TcpClient>();
        private TcpListener listener;
        private CancellationTokenSource listenerToken;

        public SimpleTcpServerEvents Events { get; } = new SimpleTcpServerEvents();
        public SimpleTcpKeepaliveSettings Keepalive { get; } = new SimpleTcpKeepaliveSettings();
        public bool IsListening { get; private set; }

        /// <param name="ipPort">"ip:port"; "*", "+" or an empty ip listens on every address.</param>
        public SimpleTcpServer(string ipPort)
        {
            IpPortParser.Parse(ipPort, out string ip, out port);
            listenerIp = ToAddress(ip);
        }

        public SimpleTcpServer(string listenerIp, int port)
        {
            if (port < 0) throw new ArgumentException("Port must be zero or greater.", nameof(port));
            this.listenerIp = ToAddress(listenerIp);
            this.port = port;
        }

        private static IPAddress ToAddress(string ip)
        {
            if (string.IsNullOrEmpty(ip) || ip == "*" || ip == "+" || ip == "0.0.0.0") return IPAddress.Any;
            if (ip == "localhost") return IPAddress.Loopback;
            return IPAddress.Parse(ip);
        }

        /// <summary>Starts listening; clients are accepted in the background.</summary>
        public void Start()
        {
            if (IsListening) throw new InvalidOperationException("SimpleTcpServer is already running.");
            listener = new TcpListener(listenerIp, port);
            listener.Start();
            IsListening = true;
            listenerToken = new CancellationTokenSource();
            Task.Run(() => AcceptConnections(listenerToken.Token));
        }

        /// <summary>Stops accepting new clients; connected clients stay connected.</summary>
        public void Stop()
        {
            if (!IsListening) throw new InvalidOperationException("SimpleTcpServer is not running.");
            IsListening = false;
            listenerToken.Cancel();
            listener.Stop();
        }

        public bool IsConnected(string ipPort) => ipPort != null && clients.ContainsKey(ipPort);

        public IEnumerable<string> GetClients() => clients.Keys.ToList();

        public void Send(string ipPort, string data) => SendAsync(ipPort, data).Wait();

        public async Task SendAsync(string ipPort, string data)
        {
            if (string.IsNullOrEmpty(ipPort)) throw new ArgumentNullException(nameof(ipPort));
            if (string.IsNullOrEmpty(data)) throw new ArgumentNullException(nameof(data));
            if (!clients.TryGetValue(ipPort, out TcpClient client)) return;
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            await client.GetStream().WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            Events.HandleDataSent(this, new DataSentEventArgs(ipPort, bytes.Length));
        }

        public void DisconnectClient(string ipPort)
        {
            if (clients.TryRemove(ipPort, out TcpClient client))
            {
                client.Close();
                Events.HandleClientDisconnected(this, new ConnectionEventArgs(ipPort));
            }
        }

        public void Dispose()
        {
            foreach (string ipPort in clients.Keys.ToList()) DisconnectClient(ipPort);
            if (IsListening) Stop();
        }

        private async Task AcceptConnections(CancellationToken token)
        {
            while (!token.IsCancellationRequested)
            {
                TcpClient client;
                try { client = await listener.AcceptTcpClientAsync().ConfigureAwait(false); }
                catch (ObjectDisposedException) { break; }
                catch (SocketException) { if (token.IsCancellationRequested) break; continue; }
                // Only SO_KEEPALIVE is set on the accepted socket; SuperSimpleTcp also applies its
                // keepalive time, interval and retry count.
                if (Keepalive.EnableTcpKeepAlives) client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
                string ipPort = client.Client.RemoteEndPoint.ToString();
                clients[ipPort] = client;
                Events.HandleClientConnected(this, new ConnectionEventArgs(ipPort));
                _ = Task.Run(() => ReceiveFrom(ipPort, client));
            }
        }

        private async Task ReceiveFrom(string ipPort, TcpClient client)
        {
            byte[] buffer = new byte[65536];
            try
            {
                NetworkStream stream = client.GetStream();
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    byte[] data = new byte[read];
                    Buffer.BlockCopy(buffer, 0, data, 0, read);
                    Events.HandleDataReceived(this, new DataReceivedEventArgs(ipPort, new ArraySegment<byte>(data)));
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
            if (clients.TryRemove(ipPort, out _))
            {
                client.Close();
                // The ClientDisconnected event here carries no disconnect reason, unlike
                // SuperSimpleTcp, which reports why the client left.
                Events.HandleClientDisconnected(this, new ConnectionEventArgs(ipPort));
            }
        }
    }
}
