using System;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace EldeDor.Tests
{
    /// <summary>
    /// A loopback EldeDor controller for the tests: listens on Address:port for the single-digit
    /// commands (mode 0) and answers, as the controller does, to the PC's address on that port: the
    /// host's own address, where EldeDorControl binds its reply socket. Address is another loopback
    /// address, as the host's own may be 127.0.0.1.
    /// </summary>
    public sealed class EldeDorPeer
    {
        public const string Address = "127.0.0.2";
        private readonly UdpClient socket;
        private readonly IPEndPoint pc;
        public volatile string Program;
        public volatile int Step;

        public EldeDorPeer(int port)
        {
            socket = new UdpClient(new IPEndPoint(IPAddress.Parse(Address), port));
            pc = new IPEndPoint(IPAddress.Parse(EldeDorControl.GetLocalIPAddress()), port);
            new Thread(Serve) { IsBackground = true }.Start();
        }

        private void Serve()
        {
            while (true)
            {
                IPEndPoint from = null;
                string reply = Answer(Encoding.ASCII.GetString(socket.Receive(ref from)));
                if (reply == null)
                    continue;
                byte[] bytes = Encoding.ASCII.GetBytes(reply);
                socket.Send(bytes, bytes.Length, pc);
            }
        }

        /// <summary>
        /// 0 home, 1 one step of the loaded program, 2name load a program, 3 the current step;
        /// anything else (such as the PC's self-test datagram) gets no answer.
        /// </summary>
        private string Answer(string cmd)
        {
            if (cmd == "0") { Step = 0; return "Idle"; }
            if (cmd == "1")
            {
                if (string.IsNullOrEmpty(Program)) return "Error";
                Step++;
                return "Stop";
            }
            if (cmd.StartsWith("2")) { Program = cmd.Substring(1); Step = 0; return Program == "" ? "Error" : "Idle"; }
            if (cmd == "3") return Step.ToString();
            return null;
        }

        /// <summary>
        /// The reply to the last command, waiting up to two seconds for it.
        /// </summary>
        public static string Reply()
        {
            for (int i = 0; i < 40 && EldeDorControl.response == "Nothing"; i++)
                Thread.Sleep(50);
            return EldeDorControl.response;
        }
    }
}
