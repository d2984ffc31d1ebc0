/*
 * Drives a robot over UDP using only static state. Connect picks a command table by cmdMode, sets
 * the robot endpoint, and creates a sending client and a listening server; each command method
 * then sends one ASCII command. Call Connect (or at least InitCMD) first, because every command
 * method refuses with a message box while strCMD is null. Replies land in the shared response
 * field: when bSync is true they are read inline by a blocking Receive, otherwise the recv
 * callback writes them while the caller only sleeps RES_WAIT_TIME.
 */
using System;
using System.Text;
using System.Net;
using System.Net.Sockets;
using System.Windows.Forms;
using System.Threading;

namespace EldeDor
{
    public class EldeDorControl
    {
        public static UdpClient RobotServer;
        public static IPEndPoint epS;
        public static UdpClient RobotClient;
        public static IPEndPoint ep;
        public static int PortNumber = 5555;
        public static IPAddress HRobotAddress;
        /// <summary>
        /// Shared reply buffer, written by the command methods, by Connect and by the recv
        /// callback. Command methods reset it to "Nothing" before sending, so that value still
        /// being there afterwards means no reply was stored.
        /// </summary>
        public static string response = "";
        /// <summary>
        /// Listening port used for every receive endpoint; Connect copies PortNumber into it.
        /// </summary>
        private static int udp_port2 = 5555;

        /// <summary>
        /// The three tables are parallel and indexed by CommandID; InitCMD copies exactly one of
        /// them into strCMD. For example, GOTOHOME (0) sends "Home:", "C0" or "0" depending on the
        /// mode.
        /// </summary>
        static string[] FullCMD = { @"Home:", @"MOVETO_STEP_:", @"SET_PROGRAME:", @"CURRENT_STEP:",  @"GET_JOINTS:", @"GET_STATUS:" };

        static string[] StdCMD = { "C0", "C1", "C2", "C3", "C4", "C5" };
        static string[] SimCMD = { "0", "1", "2", "3", "4", "5" };

        /// <summary>
        /// Active command table; while it is null the command methods show "Not Initialized" and
        /// return false.
        /// </summary>
        private static string[] strCMD = null;
        // default async mode
        public static bool bSync= false;

        /// <summary>
        /// Milliseconds a command method sleeps in async mode, giving recv a chance to store the
        /// reply before the caller reads response.
        /// </summary>
        private static int RES_WAIT_TIME = 100;
        /// <summary>
        /// Selects the table in InitCMD: 1 picks StdCMD, 2 picks FullCMD, and any other value picks
        /// SimCMD.
        /// </summary>
        public static int cmdMode = 0;
        public static string GetLocalIPAddress()
        {
            var host = Dns.GetHostEntry(Dns.GetHostName());
            foreach (var ip in host.AddressList)
            {
                // Returns the first IPv4 address of this host; IPv6 entries are skipped.
                if (ip.AddressFamily == AddressFamily.InterNetwork)
                {
                    return ip.ToString();
                }
            }
            // Connect calls this before its try block, so this exception escapes Connect instead
            // of making it return false.
            throw new Exception("Local IP Address Not Found!");
        }
        /// <summary>
        /// Completion callback for RobotServer.BeginReceive; the remote endpoint it fills in is
        /// discarded.
        /// </summary>
        private static void recv(IAsyncResult ar)
        {
            IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any, udp_port2);
            try
            {
                byte[] receiveBytes = RobotServer.EndReceive(ar, ref ipEnd);
                response = Encoding.ASCII.GetString(receiveBytes);
                // Re-arms reception so the next datagram also reaches this callback.
                RobotServer.BeginReceive(new AsyncCallback(recv), null);
            }
            catch (Exception ex)
            {
                // No new BeginReceive is issued on this path, so async replies stop arriving until
                // the server is rebuilt.
                response = "async recv failed." + ex.Message;
            }
        }
        /// <summary>
        /// void InitCMD()
        /// </summary>
        public static void InitCMD()
        {
            // Copies the chosen table into a new array, so edits to strCMD do not touch the source
            // tables.
            if (cmdMode == 1)
            {
                strCMD = new string[StdCMD.Length];
                StdCMD.CopyTo(strCMD, 0);
            }
            else if (cmdMode == 2)
            {
                strCMD = new string[FullCMD.Length];
                FullCMD.CopyTo(strCMD, 0);
            }
            else
            {
                strCMD = new string[SimCMD.Length];
                SimCMD.CopyTo(strCMD, 0);
            }
        }
        /// <summary>
        /// bool Connect(string robothostname)
        /// connect robot
        /// </summary>
        public static bool Connect(string robothostname, string strPortNumber = "5555")
        {
            // Runs first, so strCMD is set even if the connection attempt then fails.
            InitCMD();
            string strServer = GetLocalIPAddress();
            try
            {
                HRobotAddress = IPAddress.Parse(robothostname);
                int uiPort;
                // A non-numeric port keeps the previous PortNumber. For example, "abc" on the
                // first call leaves 5555, while "6000" makes both PortNumber and udp_port2 6000.
                if (int.TryParse(strPortNumber, out uiPort))
                {
                    PortNumber = uiPort;
                }
                udp_port2 = PortNumber;
                ep = new IPEndPoint(HRobotAddress, PortNumber);
                // The client is created only once; later Connect calls reuse it with the new
                // endpoint stored in ep.
                if (RobotClient == null)
                {
                    RobotClient = new UdpClient();
                    RobotClient.Client.SendTimeout = 1000;
                    RobotClient.Client.ReceiveTimeout = 1000;
                    response = "Ready";
                }

                // The server endpoint is the local IPv4 address at the same port number that is
                // used for the robot.
                epS = new IPEndPoint(IPAddress.Parse(strServer), PortNumber);
                if (RobotServer == null)
                {
                    // bSync must be set before the first successful Connect, because the server is
                    // not rebuilt while it is non-null.
                    if (bSync)
                    {
                        // Sync mode binds the given port on all local interfaces.
                        RobotServer = new UdpClient(PortNumber);
                    }
                    else
                    {
                        // Async mode binds only the local IPv4 address found above.
                        RobotServer = new UdpClient();
                        // async recv
                        RobotServer.Client.Bind(epS);
                    }
                    RobotServer.Client.SendTimeout = 5000;
                    RobotServer.Client.ReceiveTimeout = 5000;
                    if (bSync == false)
                    {
                        // Starts the recv chain before the self-test datagram is sent to loopback
                        // on the same port.
                        RobotServer.BeginReceive(new AsyncCallback(recv), null);
                        var socket = new Socket(AddressFamily.InterNetwork, SocketType.Dgram, ProtocolType.Udp);
                        var serverAddress = new IPEndPoint(IPAddress.Parse("127.0.0.1"), udp_port2);
                        byte[] sendbuf = Encoding.ASCII.GetBytes("Self test Success");

                        try
                        {
                            socket.SendTo(sendbuf, serverAddress);
                        }
                        catch (Exception ex)
                        {
                            MessageBox.Show(ex.Message);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                MessageBox.Show("Robot: " + robothostname + " Server: " + strServer);
                MessageBox.Show(ex.ToString());
                // Nulling both sockets makes the next Connect create them again.
                IsConnected = false;
                RobotClient = null;
                RobotServer = null;
                return false;
            }
            IsConnected = true;
            return true;
        }
        public static bool LoadProgram(string programName)
        {

            if (strCMD == null)
            {
                MessageBox.Show("Not Initialized");
                return false;
            }
            // The program name is appended to the command prefix. For example, cmdMode 2 with
            // "ABC" sends "SET_PROGRAME:ABC", and cmdMode 0 sends "2ABC".
            string strSend = strCMD[(int)CommandID.PROGRAME] + programName;
            byte[] sendbuf = Encoding.ASCII.GetBytes(strSend);
            response = "Nothing";
            try
            {
                // Fixes the default remote endpoint so that Send can omit it; if Connect never
                // succeeded, RobotClient is null and the catch returns false.
                RobotClient.Connect(ep);
                RobotClient.Send(sendbuf, sendbuf.Length);
                if (bSync == true)
                {
                    IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any, udp_port2);
                    var receiveBytes = RobotServer.Receive(ref ipEnd);
                    response = Encoding.ASCII.GetString(receiveBytes);
                }
                else
                {
                    // In async mode the method returns after this wait whether or not a reply
                    // came.
                    System.Threading.Thread.Sleep(RES_WAIT_TIME);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.Message);
                return false;
            }
            // A newly loaded program restarts the step counter.
            RobotStep = 0;
            return true;
        }
        public static int RobotStep = 0;
        public static int RobotStepNum = 0;
        public static bool IsConnected = false;
        public static bool StepRun()
        {
            if (strCMD == null)
            {
                MessageBox.Show("Not Initialized");
                return false;
            }
            response = "Nothing";
            // GetCurLineNum supplies the step count, currently 10.
            RobotStepNum = GetCurLineNum();

            // Wraps the counter. With a count of 10, calls at steps 0 to 9 send and increment; at
            // 10 the counter resets to 0 and step 0 is sent again.
            if (RobotStep == RobotStepNum)
            {
                RobotStep = 0;
            }
            // A RobotStep set above the count sends nothing and still returns true.
            if (RobotStep < RobotStepNum)
            {
                string strSend = strCMD[(int)CommandID.MOVESTEP];
                byte[] sendbuf = Encoding.ASCII.GetBytes(strSend);
                try
                {
                    RobotClient.Connect(ep);
                    RobotClient.Send(sendbuf, sendbuf.Length);
                    if (bSync == true)
                    {
                        IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any, udp_port2);
                        var receiveBytes = RobotServer.Receive(ref ipEnd);
                        response = Encoding.ASCII.GetString(receiveBytes);
                    }
                    else
                    {
                        System.Threading.Thread.Sleep(RES_WAIT_TIME);

                    }
                }
                catch (Exception ex)
                {
                    MessageBox.Show(ex.ToString());
                    return false;
                }
                // Advances only after a successful send, so a failed step is retried on the next
                // call.
                RobotStep++;
            }
            return true;
        }

        public static bool GoHome(string homeName)
        {
            if (strCMD == null)
            {
                MessageBox.Show("Not Initialized");
                return false;
            }
            // Sends only the table entry; nothing from homeName is added to the command.
            string strSend = strCMD[(int)CommandID.GOTOHOME];
            byte[] sendbuf = Encoding.ASCII.GetBytes(strSend);
            response = "Nothing";
            try
            {
                RobotClient.Connect(ep);
                RobotClient.Send(sendbuf, sendbuf.Length);
                if (bSync == true)
                {
                    IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any, udp_port2);
                    var receiveBytes = RobotServer.Receive(ref ipEnd);
                    response = Encoding.ASCII.GetString(receiveBytes);
                }
                else
                {
                    System.Threading.Thread.Sleep(RES_WAIT_TIME);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            return true;
        }
        public static bool GetCurrentStep()
        {
            if (strCMD == null)
            {
                MessageBox.Show("Not Initialized");
                return false;
            }
            // The step value itself is not parsed; callers read it from response after this
            // returns true.
            string strSend = strCMD[(int)CommandID.CURRSTEP];
            byte[] sendbuf = Encoding.ASCII.GetBytes(strSend);
            response = "Nothing";
            try
            {
                RobotClient.Connect(ep);
                RobotClient.Send(sendbuf, sendbuf.Length);
                if (bSync == true)
                {
                    IPEndPoint ipEnd = new IPEndPoint(IPAddress.Any, udp_port2);
                    var receiveBytes = RobotServer.Receive(ref ipEnd);
                    response = Encoding.ASCII.GetString(receiveBytes);
                }
                else
                {
                    System.Threading.Thread.Sleep(RES_WAIT_TIME);

                }
            }
            catch (Exception ex)
            {
                MessageBox.Show(ex.ToString());
                return false;
            }
            return true;
        }
        /// <summary>
        /// GetCurLineNum()
        /// </summary>
        public static int GetCurLineNum()
        {
            // StepRun uses this value as the number of steps before RobotStep wraps.
            return 10;
        }
    }

    /// <summary>
    /// Values index strCMD, so their order must match the command tables; the shown methods use
    /// only 0 through 3.
    /// </summary>
    internal enum CommandID
    {
        GOTOHOME = 0,
        MOVESTEP,
        PROGRAME,
        CURRSTEP,
        MYSTATUS,
        ALLJOINT,
        RESERVE1,
        RESERVE2,
        RESERVE3
    };
}
