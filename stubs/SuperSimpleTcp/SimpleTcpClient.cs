// Stand-in for SuperSimpleTcp.SimpleTcpClient (SuperSimpleTcp library): a TCP client over real sockets.
using System;
using System.Diagnostics;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace SuperSimpleTcp
{
    public class SimpleTcpClient : IDisposable
    {
        private readonly string serverIp;
        private readonly int serverPort;
        private TcpClient client;

        public SimpleTcpClientEvents Events { get; } = new SimpleTcpClientEvents();
        public SimpleTcpKeepaliveSettings Keepalive { get; } = new SimpleTcpKeepaliveSettings();
        public bool IsConnected { get; private set; }
        private string ServerIpPort => serverIp + ":" + serverPort;

        public SimpleTcpClient(string ipPort)
        {
            IpPortParser.Parse(ipPort, out serverIp, out serverPort);
        }

        public SimpleTcpClient(string serverIp, int port)
        {
            if (string.IsNullOrEmpty(serverIp)) throw new ArgumentNullException(nameof(serverIp));
            if (port < 0) throw new ArgumentException("Port must be zero or greater.", nameof(port));
            this.serverIp = serverIp;
            serverPort = port;
        }

        /// <summary>Tries to connect until it succeeds or timeoutMs (default 5000) has passed; then throws TimeoutException.</summary>
        public void ConnectWithRetries(int? timeoutMs = null)
        {
            if (IsConnected) return;
            int timeout = timeoutMs ?? 5000;
            if (timeout < 1) throw new ArgumentException("Timeout must be greater than zero.", nameof(timeoutMs));
            var watch = Stopwatch.StartNew();
            while (true)
            {
                var attempt = new TcpClient();
                try
                {
                    Task connect = attempt.ConnectAsync(serverIp, serverPort);
                    int left = Math.Max(1, timeout - (int)watch.ElapsedMilliseconds);
                    if (connect.Wait(left) && attempt.Connected)
                    {
                        client = attempt;
                        break;
                    }
                }
                catch (AggregateException) { }
                attempt.Close();
                if (watch.ElapsedMilliseconds >= timeout)
                    throw new TimeoutException("Timeout connecting to " + ServerIpPort);
                Thread.Sleep(Math.Min(50, Math.Max(1, timeout - (int)watch.ElapsedMilliseconds)));
            }
            // Only SO_KEEPALIVE is set here; SuperSimpleTcp also applies its keepalive time,
            // interval and retry count to the socket.
            if (Keepalive.EnableTcpKeepAlives) client.Client.SetSocketOption(SocketOptionLevel.Socket, SocketOptionName.KeepAlive, true);
            IsConnected = true;
            Events.HandleConnected(this, new ConnectionEventArgs(ServerIpPort));
            TcpClient connected = client;
            Task.Run(() => Receive(connected));
        }

        public void Disconnect()
        {
            if (!IsConnected) return;
            IsConnected = false;
            client.Close();
            // The Disconnected event here carries no disconnect reason, unlike SuperSimpleTcp,
            // which reports why the connection ended.
            Events.HandleDisconnected(this, new ConnectionEventArgs(ServerIpPort));
        }

        public void Send(string data) => SendAsync(data).Wait();

        public async Task SendAsync(string data)
        {
            if (string.IsNullOrEmpty(data)) throw new ArgumentNullException(nameof(data));
            if (!IsConnected) throw new System.IO.IOException("Not connected to the server; use Connect() first.");
            byte[] bytes = Encoding.UTF8.GetBytes(data);
            await client.GetStream().WriteAsync(bytes, 0, bytes.Length).ConfigureAwait(false);
            Events.HandleDataSent(this, new DataSentEventArgs(ServerIpPort, bytes.Length));
        }

        public void Dispose() => Disconnect();

        private async Task Receive(TcpClient connected)
        {
            byte[] buffer = new byte[65536];
            try
            {
                NetworkStream stream = connected.GetStream();
                int read;
                while ((read = await stream.ReadAsync(buffer, 0, buffer.Length).ConfigureAwait(false)) > 0)
                {
                    byte[] data = new byte[read];
                    Buffer.BlockCopy(buffer, 0, data, 0, read);
                    Events.HandleDataReceived(this, new DataReceivedEventArgs(ServerIpPort, new ArraySegment<byte>(data)));
                }
            }
            catch (Exception e) when (e is System.IO.IOException || e is ObjectDisposedException || e is InvalidOperationException) { }
            if (client == connected) Disconnect();
        }
    }
}
