// Stand-in for SuperSimpleTcp's event arguments, settings and event holders (SuperSimpleTcp library).
using System;

namespace SuperSimpleTcp
{
    /// <summary>
    /// In this stub the arguments hold only the endpoint; SuperSimpleTcp's ConnectionEventArgs also
    /// carries a disconnect reason.
    /// </summary>
    public class ConnectionEventArgs : EventArgs
    {
        internal ConnectionEventArgs(string ipPort) { IpPort = ipPort; }
        /// <summary>The remote endpoint as "ip:port".</summary>
        public string IpPort { get; }
    }

    public class DataReceivedEventArgs : EventArgs
    {
        internal DataReceivedEventArgs(string ipPort, ArraySegment<byte> data) { IpPort = ipPort; Data = data; }
        public string IpPort { get; }
        public ArraySegment<byte> Data { get; }
    }

    public class DataSentEventArgs : EventArgs
    {
        internal DataSentEventArgs(string ipPort, long bytesSent) { IpPort = ipPort; BytesSent = bytesSent; }
        public string IpPort { get; }
        public long BytesSent { get; }
    }

    /// <summary>
    /// This stub has only the on/off switch; SuperSimpleTcp's keepalive settings also carry the
    /// keepalive time, interval and retry count.
    /// </summary>
    public class SimpleTcpKeepaliveSettings
    {
        /// <summary>When true, SO_KEEPALIVE is set on every socket connected after this.</summary>
        public bool EnableTcpKeepAlives { get; set; }
    }

    public class SimpleTcpServerEvents
    {
        public event EventHandler<ConnectionEventArgs> ClientConnected;
        public event EventHandler<ConnectionEventArgs> ClientDisconnected;
        public event EventHandler<DataReceivedEventArgs> DataReceived;
        public event EventHandler<DataSentEventArgs> DataSent;

        internal void HandleClientConnected(object sender, ConnectionEventArgs e) => ClientConnected?.Invoke(sender, e);
        internal void HandleClientDisconnected(object sender, ConnectionEventArgs e) => ClientDisconnected?.Invoke(sender, e);
        internal void HandleDataReceived(object sender, DataReceivedEventArgs e) => DataReceived?.Invoke(sender, e);
        internal void HandleDataSent(object sender, DataSentEventArgs e) => DataSent?.Invoke(sender, e);
    }

    public class SimpleTcpClientEvents
    {
        public event EventHandler<ConnectionEventArgs> Connected;
        public event EventHandler<ConnectionEventArgs> Disconnected;
        public event EventHandler<DataReceivedEventArgs> DataReceived;
        public event EventHandler<DataSentEventArgs> DataSent;

        internal void HandleConnected(object sender, ConnectionEventArgs e) => Connected?.Invoke(sender, e);
        internal void HandleDisconnected(object sender, ConnectionEventArgs e) => Disconnected?.Invoke(sender, e);
        internal void HandleDataReceived(object sender, DataReceivedEventArgs e) => DataReceived?.Invoke(sender, e);
        internal void HandleDataSent(object sender, DataSentEventArgs e) => DataSent?.Invoke(sender, e);
    }

    internal static class IpPortParser
    {
        /// <summary>Splits "host:port" at the last colon.</summary>
        internal static void Parse(string ipPort, out string ip, out int port)
        {
            if (string.IsNullOrEmpty(ipPort)) throw new ArgumentNullException(nameof(ipPort));
            int colon = ipPort.LastIndexOf(':');
            if (colon <= 0 || !int.TryParse(ipPort.Substring(colon + 1), out port))
                throw new ArgumentException("Expected \"ip:port\": " + ipPort, nameof(ipPort));
            ip = ipPort.Substring(0, colon);
        }
    }
}
