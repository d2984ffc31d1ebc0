/*
 * Wraps the SuperSimpleTcp library in a server object and a client object, and each keeps one peer
 * address for sending. Each is built from an address and a port, or from an "ip:port" string.
 * StartConnection attaches event handlers and then listens or connects. Disconnect stops the
 * connection, detaches the handlers, disposes the library object and sets it to null. Connection
 * events update a connected flag, and on the server they record the client's ip:port that Send and
 * SendAsync target. Every method catches and logs its exceptions instead of throwing, so callers
 * detect failure only through state that stays unchanged.
 */
using log4net;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using SuperSimpleTcp;
using System.Net.Sockets;
using System.Net.NetworkInformation;
using System.Collections;

namespace MeasurePro.Communication.TCPCommunication
{
    [Serializable]
    public class TCPServer
    {
        #region Properties
        /// <summary>
        /// This is null when construction failed or after Disconnect. Send, SendAsync, ListClients
        /// and RemoveClient then throw inside their try blocks and only log the error.
        /// </summary>
        public SimpleTcpServer SimpleTcpServer { get; private set; }

        public string IpAddress { get; private set; } = string.Empty;

        /// <summary>
        /// The library object is created before these properties are set, so if it throws, the
        /// defaults of this property and the two beside it remain.
        /// </summary>
        public int PortNumber { get; private set; } = 1000;

        /// <summary>
        /// This is true from any client's connect until any client's disconnect, however many other
        /// clients are still connected.
        /// </summary>
        public bool ClientConnected { get; private set; }

        public string IPAndPortNumber { get; private set; } = "127.0.0.1:3000";

        /// <summary>
        /// Send and SendAsync target this address. It is replaced by each newly connected client's
        /// ip:port and is not cleared on disconnect, so with several clients only the most recent
        /// one receives data.
        /// </summary>
        private string ConnectedClientIPPort = "127.0.0.1:3000";
        #endregion

        #region API
        /// <summary>
        /// If creating the library server throws, the exception is logged and the object is left
        /// with a null server and default properties.
        /// </summary>
        public TCPServer(string ipAddress,int portNumber)
        {
            try
            {
                SimpleTcpServer = new SimpleTcpServer(ipAddress, portNumber);
                SimpleTcpServer.Keepalive.EnableTcpKeepAlives = true;
                IpAddress = ipAddress;
                PortNumber = portNumber;
                IPAndPortNumber = ipAddress + ":" + PortNumber.ToString();

                LogError.logger.Info("SimpleTcpServer Constructed ipAddress: " + ipAddress + ", portNumber: " + portNumber);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: ipAddress: " + ipAddress + ", portNumber: " + portNumber);
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Expects "ip:port". The address is the text before the first colon and the port is the
        /// text after it, so "host:5000" gives PortNumber 5000.
        /// </summary>
        public TCPServer(string ipAddressPortNumber)
        {
            try
            {
                SimpleTcpServer = new SimpleTcpServer(ipAddressPortNumber);
                SimpleTcpServer.Keepalive.EnableTcpKeepAlives = true;
                IpAddress = ipAddressPortNumber.Split(':')[0];
                PortNumber = int.Parse(ipAddressPortNumber.Split(':')[1]);
                IPAndPortNumber = ipAddressPortNumber;
                LogError.logger.Info("SimpleTcpServer Constructed ipAddressPortNumber: " + ipAddressPortNumber);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: ipAddressPortNumber: " + ipAddressPortNumber);
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// The finalizer disposes the library server only while it is still listening. A stopped
        /// server is not disposed here.
        /// </summary>
        ~TCPServer()
        {
            try
            {
                if (SimpleTcpServer is not  null && SimpleTcpServer.IsListening)
                {
                    SimpleTcpServer.Dispose();
                    LogError.logger.Info("SimpleTcpServer disposed");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Stops listening, removes the three handlers that StartConnection attached, then disposes
        /// the server. Because the field becomes null, a later StartConnection does nothing, and a
        /// new TCPServer is needed to listen again.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                StopConnection();

                if (SimpleTcpServer is not null)
                {
                    // Removing a handler that was never attached has no effect, so Disconnect
                    // without a prior start only disposes.
                    SimpleTcpServer.Events.ClientConnected -= Events_ClientConnected;
                    SimpleTcpServer.Events.ClientDisconnected -= Events_ClientDisconnected;
                    SimpleTcpServer.Events.DataSent -= Events_DataSent;

                    SimpleTcpServer.Dispose();
                    SimpleTcpServer = null;
                    LogError.logger.Info("SimpleTcpServer disposed");
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// After Disconnect the null check turns this method into a no-op. Start and the handler
        /// wiring run only when the IsConnected check returns false.
        /// </summary>
        public void StartConnection()
        {
            try
            {

                if (SimpleTcpServer is not null)
                {
                    if (SimpleTcpServer.IsConnected(PortNumber.ToString()) is false)
                    {
                        SimpleTcpServer.Start();

                        SimpleTcpServer.Events.ClientConnected += Events_ClientConnected;
                        SimpleTcpServer.Events.ClientDisconnected += Events_ClientDisconnected;
                        SimpleTcpServer.Events.DataSent += Events_DataSent;

                        LogError.logger.Info("SimpleTcpServer Connected");
                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Unlike Disconnect, this only stops listening. The handlers stay attached and the library
        /// object is kept.
        /// </summary>
        public void StopConnection()
        {
            try
            {
                // Stops the listener only while it is listening.
                if (SimpleTcpServer is not null && SimpleTcpServer.IsListening)
                {
                    SimpleTcpServer.Stop();
                    LogError.logger.Info("SimpleTcpServer DisConnected");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        #endregion
        #region Events

        private void Events_DataReceived(object? sender, DataReceivedEventArgs e)
        {
            try
            {
                string incomingMessage = Encoding.UTF8.GetString(e.Data.Array, 0, e.Data.Count);
                LogError.logger.Info($"[{e.IpPort}] Received Data: {incomingMessage}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        private void Events_DataSent(object? sender, DataSentEventArgs e)
        {
            try
            {
                LogError.logger.Info($"[{e.IpPort}] Data Sent Confirmed: {e.BytesSent}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only the flag is cleared. ConnectedClientIPPort still holds the departed client's
        /// ip:port.
        /// </summary>
        private void Events_ClientDisconnected(object? sender, ConnectionEventArgs e)
        {
            try
            {
                ClientConnected = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Each new client replaces the stored address, so the latest connection becomes the send
        /// target.
        /// </summary>
        private void Events_ClientConnected(object? sender, ConnectionEventArgs e)
        {
            try
            {
                ClientConnected = true;
                ConnectedClientIPPort = e.IpPort;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
        #region Methods
        /// <summary>
        /// Returns an empty list instead of throwing when the server is null or the library call
        /// fails. Otherwise it returns a new list taken at call time.
        /// </summary>
        public List<string> ListClients()
        {
            List<string> clients = new List<string>();
            try
            {
                clients = SimpleTcpServer.GetClients().ToList();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return clients;
        }
        /// <summary>
        /// Sends synchronously to the stored client address. Null or empty text is skipped without
        /// a log entry.
        /// </summary>
        public void Send(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data) is false)
                {
                    SimpleTcpServer.Send(ConnectedClientIPPort, data);
                    LogError.logger.Info("Sent data: " + data + " on IPAndPortNumber " + IPAndPortNumber);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: data: " + data);
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// Blocks on the library's async send with no time limit. A faulted send surfaces from Wait
        /// as an AggregateException, which the catch logs.
        /// </summary>
        public void SendAsync(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data) is false)
                {
                    SimpleTcpServer.SendAsync(ConnectedClientIPPort, data).Wait();
                    LogError.logger.Info("Sent data: " + data + " on ip " + IpAddress + " port " + PortNumber);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: data: " + data);
                LogError.logger.Error("Exception Message: " + ex.Message.ToString());
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace.ToString());
            }
        }
        /// <summary>
        /// The connected client whose key ends with this port is passed to DisconnectClient. The
        /// empty check always passes for an int.
        /// </summary>
        public void RemoveClient(int portNumber)
        {
            try
            {
                if (string.IsNullOrEmpty(portNumber.ToString()) is false)
                {
                    // Matching on ":" plus the port picks the first client whose key ends with
                    // that port. For example, 5000 matches a key ending ":5000" but not one ending
                    // ":15000". If nothing matches, the bare port text is passed instead.
                    var clientKey = SimpleTcpServer.GetClients().FirstOrDefault(c => c.EndsWith(":" + portNumber.ToString()));
                    SimpleTcpServer.DisconnectClient(clientKey ?? portNumber.ToString());

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: portNumber: " + portNumber.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }
        #endregion

    }

    [Serializable]
    public class TCPClient
    {
        #region Properties
        /// <summary>
        /// This is null when construction failed or after Disconnect. Send and SendAsync then throw
        /// inside their try blocks and only log the error.
        /// </summary>
        public SimpleTcpClient SimpleTcpClient { get; private set; }

        public string IpAddress { get; private set; }=string.Empty;

        public int PortNumber { get; private set; } = 1000;

        /// <summary>
        /// Set by the Connected event and cleared by the Disconnected event. It stays false if the
        /// connect attempt never succeeds.
        /// </summary>
        public bool ServerConnected { get; private set; }

        public string IPAndPortNumber { get; private set; } = "127.0.0.1:3000";

        private string ConnectedServerIPPort="127.0.0.1:3000";
        #endregion

        #region API
        /// <summary>
        /// As in the server, a throwing library constructor leaves a null client and default
        /// properties.
        /// </summary>
        public TCPClient(string ipAddress, int portNumber)
        {
            try
            {
                SimpleTcpClient = new SimpleTcpClient(ipAddress, portNumber);
                SimpleTcpClient.Keepalive.EnableTcpKeepAlives = true;
                IpAddress = ipAddress;
                PortNumber = portNumber;
                IPAndPortNumber = ipAddress + ":" + PortNumber.ToString();

                LogError.logger.Info("SimpleTcpClient Constructed ipAddress: " + ipAddress + ", portNumber: " + portNumber);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: ipAddress: " + ipAddress + ", portNumber: " + portNumber);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Uses the same parsing as the server: the text after the first colon must be an integer,
        /// so "host:5000" gives PortNumber 5000.
        /// </summary>
        public TCPClient(string ipAddressPortNumber)
        {
            try
            {
                SimpleTcpClient = new SimpleTcpClient(ipAddressPortNumber);
                SimpleTcpClient.Keepalive.EnableTcpKeepAlives = true;
                IpAddress = ipAddressPortNumber.Split(':')[0];
                
                PortNumber = int.Parse(ipAddressPortNumber.Split(':')[1]);
                IPAndPortNumber = ipAddressPortNumber;
                LogError.logger.Info("SimpleTcpClient Constructed ipAddressPortNumber: " + ipAddressPortNumber);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: ipAddressPortNumber: " + ipAddressPortNumber);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The finalizer disposes the library client only while it reports a connection. A client
        /// that is already disconnected is not disposed here.
        /// </summary>
        ~TCPClient()
        {
            try
            {
                if (SimpleTcpClient is not null && SimpleTcpClient.IsConnected is true)
                {
                    SimpleTcpClient.Dispose();
                    LogError.logger.Info("SimpleTcpClient disposed");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Disconnects if connected, removes all four handlers and disposes the client. After this,
        /// StartConnection does nothing because the client is null.
        /// </summary>
        public void Disconnect()
        {
            try
            {
                StopConnection();

                if (SimpleTcpClient is not null)
                {
                    SimpleTcpClient.Events.Connected -= Events_Connected;
                    SimpleTcpClient.Events.Disconnected -= Events_Disconnected;
                    SimpleTcpClient.Events.DataReceived -= Events_DataReceived;
                    SimpleTcpClient.Events.DataSent -= Events_DataSent;
                    SimpleTcpClient.Dispose();
                    SimpleTcpClient = null;
                    LogError.logger.Info("SimpleTcpServer disposed");
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Does nothing when the client is null or already connected. The handlers are wired only
        /// when a connect attempt is about to be made.
        /// </summary>
        public void StartConnection()
        {
            try
            {
                if (SimpleTcpClient is not null)
                {
                    if (SimpleTcpClient.IsConnected is false)
                    {
                        // The handlers are attached before the connect call, so a Connected
                        // event raised during that call reaches Events_Connected.
                        // Disconnect removes these four handlers, so keep the two lists matched.
                        SimpleTcpClient.Events.Connected += Events_Connected;
                        SimpleTcpClient.Events.Disconnected += Events_Disconnected;
                        SimpleTcpClient.Events.DataReceived += Events_DataReceived;
                        SimpleTcpClient.Events.DataSent += Events_DataSent;
                        // The "Connected" log line below is written only if this call returns
                        // without throwing. A failure goes to the catch, and ServerConnected stays
                        // false.
                        SimpleTcpClient.ConnectWithRetries(10);
                        LogError.logger.Info("SimpleTcpClient Connected");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only Disconnect calls this method, so the class offers no way to drop the connection and
        /// later reconnect the same library client.
        /// </summary>
        private void StopConnection()
        {
            try
            {
                if (SimpleTcpClient is not null && SimpleTcpClient.IsConnected is true)
                {
                    SimpleTcpClient.Disconnect();
                    LogError.logger.Info("SimpleTcpClient DisConnected");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Events
        /// <summary>
        /// Sets the flag and records the ip:port reported by the event.
        /// </summary>
        private void Events_Connected(object? sender, ConnectionEventArgs e)
        {
            try
            {
                try
                {

                    ServerConnected = true;
                    ConnectedServerIPPort = e.IpPort;
                    LogError.logger.Info("ClientConnected: ipPort: " + e.IpPort);

                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Only the flag is cleared. The recorded ip:port is kept.
        /// </summary>
        private void Events_Disconnected(object? sender, ConnectionEventArgs e)
        {
            try
            {

                ServerConnected = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void Events_DataReceived(object? sender, DataReceivedEventArgs e)
        {
            try
            {
                string incomingMessage = Encoding.UTF8.GetString(e.Data.Array, 0, e.Data.Count);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Logs at Debug, while the server's matching handler logs at Info.
        /// </summary>
        private void Events_DataSent(object? sender, DataSentEventArgs e)
        {
            try
            {
                LogError.logger.Debug($"[{e.IpPort}] Data Sent Confirmed: {e.BytesSent}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Methods
        /// <summary>
        /// Sends to the server the library client was built for. Null or empty text is skipped
        /// without a log entry.
        /// </summary>
        public void Send(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data) is false)
                {
                    SimpleTcpClient.Send(data);
                    LogError.logger.Info("Sent data: " + data + " on IPAndPortNumber " + IPAndPortNumber);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: data: " + data);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Waits at most two seconds. A false result means the send had not finished in time. The
        /// task is not cancelled, so a send taking three seconds logs the warning and may still
        /// reach the server afterwards.
        /// </summary>
        public void SendAsync(string data)
        {
            try
            {
                if (string.IsNullOrEmpty(data) is false)
                {
                    // If the send faults within the two seconds, Wait throws an
                    // AggregateException, which the catch below logs.
                    var taskcompleted = SimpleTcpClient.SendAsync(data).Wait(TimeSpan.FromSeconds(2));

                    if (taskcompleted is true)
                    {
                        LogError.logger.Info("Sent data: " + data + " on ip " + IpAddress + " port " + PortNumber);
                    }
                    else
                    {
                        LogError.logger.Warn("Sned Failed. TCP timedout 2 seconds. data: " + data + " on ip " + IpAddress + " port " + PortNumber);
                    }
                    
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: data: " + data);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion


    }
}
