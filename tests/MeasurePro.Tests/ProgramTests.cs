/*
 * Tests cover three areas: file types registered under HKEY_CURRENT_USER\Software\Classes, the
 * TCPServer the PLC and SPC handles use, and Frame3d pose arithmetic. FileAssociationTests deletes
 * the keys it checks after each fact, so every run starts without them. Each TCP test takes its
 * own free loopback port and disconnects its servers in finally blocks. The pose tests reuse one
 * 90-degree turn about Z plus a move to (10, 20, 30) and compare coordinates to 9 decimal places.
 */
using System;
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using API.Globals;
using MeasurePro.Communication.TCPCommunication;
using MeasurePro.ProjectManagement;
using Microsoft.Win32;
using Xunit;

namespace MeasurePro.Tests
{
    /// <summary>
    /// The start step App_Startup takes before the splash: the program registers its own file types (Mono keeps
    /// HKEY_CURRENT_USER in ~/.mono/registry).
    /// </summary>
    public class FileAssociationTests : IDisposable
    {
        /// <summary>
        /// The extensions whose keys Dispose removes.
        /// </summary>
        static readonly string[] ProgramFiles = { ".apimp", ".apispt", ".hsf" };

        /// <summary>
        /// Reads the unnamed default value of a key under Software\Classes, or returns null when
        /// the key is missing or the value is not a string.
        /// </summary>
        static string Default(string key)
        {
            using (var k = Registry.CurrentUser.OpenSubKey(@"Software\Classes\" + key))
                return k?.GetValue(null) as string;
        }

        [Fact]
        public void EachProgramFileOpensWithThisProgram()
        {
            FileAssociations.EnsureAssociationsSet();

            string exe = Process.GetCurrentProcess().MainModule.FileName;
            // The inner call gives the class name the extension points to, and the outer call
            // reads that class's description.
            Assert.Equal("MeasurePro Project File", Default(Default(".apimp")));
            Assert.Equal("MeasurePro Script File", Default(Default(".apispt")));
            Assert.Equal("MeasurePro Supported HSF File", Default("MeasurePro.hsf"));
            foreach (string ext in ProgramFiles)
            {
                // Both the exe path and %1 are quoted, so paths with spaces arrive as single
                // arguments; the icon is index 0 of the exe.
                Assert.Equal("\"" + exe + "\" \"%1\"", Default(ext + @"\Shell\Open\Command"));
                Assert.Equal(exe + ",0", Default("MeasurePro" + ext + @"\DefaultIcon"));
            }
        }

        [Fact]
        public void AKeyNameTheRegistryRefusesIsReportedNotThrown()
        {
            // Registry key names are limited to 255 characters, so this 301-character name must
            // fail, and the failure should come back as false.
            Assert.False(FileAssociations.SetAssociation("." + new string('x', 300), "MeasurePro", "MeasurePro Project File", "/opt/MeasurePro/MeasurePro.exe"));
        }

        public void Dispose()
        {
            foreach (string ext in ProgramFiles)
            {
                // false keeps a missing key from throwing.
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\" + ext, false);
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Classes\MeasurePro" + ext, false);
            }
        }
    }

    /// <summary>
    /// The TCP server the PLC/SPC handles start (PLCHandleM, SPCHandleM): the program listens, the PLC connects.
    /// </summary>
    public class TcpServerTests
    {
        static int FreePort()
        {
            // Port 0 lets the OS pick a free port, and stopping the listener frees it for the
            // server.
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        [Fact]
        public void ServerAndPeerExchangeText()
        {
            int port = FreePort();
            var server = new TCPServer("127.0.0.1", port);
            string received = null;
            var got = new ManualResetEventSlim();
            // Decodes only the segment's Offset and Count range, because the underlying array can
            // be longer than the data received.
            server.SimpleTcpServer.Events.DataReceived += (s, e) => { received = Encoding.UTF8.GetString(e.Data.Array, e.Data.Offset, e.Data.Count); got.Set(); };
            server.StartConnection();
            try
            {
                using (var plc = new TcpClient())
                {
                    plc.Connect(IPAddress.Loopback, port);
                    // Polls for up to 100 x 20 ms = 2 s until the server has accepted the client.
                    for (int i = 0; i < 100 && !server.ClientConnected; i++) Thread.Sleep(20);
                    Assert.True(server.ClientConnected);
                    Assert.Single(server.ListClients());

                    NetworkStream stream = plc.GetStream();
                    byte[] part = Encoding.UTF8.GetBytes("PART;42");
                    stream.Write(part, 0, part.Length);
                    Assert.True(got.Wait(3000));
                    Assert.Equal("PART;42", received);

                    server.Send("OK;42");
                    var buffer = new byte[64];
                    stream.ReadTimeout = 3000;
                    // Expects the reply to arrive in a single Read, and the 3 s timeout keeps the
                    // read from blocking forever.
                    Assert.Equal("OK;42", Encoding.UTF8.GetString(buffer, 0, stream.Read(buffer, 0, buffer.Length)));
                }
                // Once the client is disposed, polls until the server sees the disconnect.
                for (int i = 0; i < 100 && server.ClientConnected; i++) Thread.Sleep(20);
                Assert.False(server.ClientConnected);
            }
            finally
            {
                server.Disconnect();
            }
        }

        [Fact]
        public void ASecondServerOnATakenPortDoesNotListen()
        {
            int port = FreePort();
            var first = new TCPServer("127.0.0.1", port);
            first.StartConnection();
            var second = new TCPServer("127.0.0.1", port);
            // Binds the same port as the first server, which is still listening.
            second.StartConnection();   // the bind error is logged, not thrown
            try
            {
                Assert.True(first.SimpleTcpServer.IsListening);
                Assert.False(second.SimpleTcpServer.IsListening);
            }
            finally
            {
                first.Disconnect();
                second.Disconnect();
            }
        }
    }

    /// <summary>
    /// Poses as the program keeps them (Frame3d: align with a typed matrix, robot and instrument poses).
    /// Matrix3d.ToString reads MPSettings (WPF under Mono), so only numbers are compared.
    /// </summary>
    public class PoseTests
    {
        // 90 degrees about Z, then moved to (10, 20, 30); row-major 4x4 as GetDoubleMatrix writes it
        static readonly double[] Pose = { 0, -1, 0, 10, 1, 0, 0, 20, 0, 0, 1, 30, 0, 0, 0, 1 };

        static void Same(double x, double y, double z, Vector3D v)
        {
            Assert.Equal(x, v.x, 9);
            Assert.Equal(y, v.y, 9);
            Assert.Equal(z, v.z, 9);
        }

        [Fact]
        public void APoseMovesPointsAndItsInverseBringsThemBack()
        {
            var frame = new Frame3d(Pose);
            // (1, 2, 3) turned 90 degrees about Z is (-2, 1, 3), and adding (10, 20, 30) gives (8,
            // 21, 33).
            Vector3D moved = frame.Transform(new Vector3D(1, 2, 3));
            Same(8, 21, 33, moved);
            Same(1, 2, 3, frame.InverseWithoutOriginShift().Transform(moved));
            // The matrix reads back in the same row-major order it was built from.
            Assert.Equal(Pose, frame.GetDoubleMatrix());
        }

        [Fact]
        public void AProductOfPosesIsBothMovesInTurn()
        {
            Frame3d shift = Frame3d.Transl(5, 0, 0);
            var turn = new Frame3d(new Vector3D(0, 0, 0), Matrix3d.RotX(90));
            var v = new Vector3D(0, 1, 0);
            // RotX(90) takes (0, 1, 0) to (0, 0, 1), and the shift then gives (5, 0, 1); the
            // product must apply turn first.
            Vector3D inTurn = shift.Transform(turn.Transform(v));
            Same(5, 0, 1, inTurn);
            Same(inTurn.x, inTurn.y, inTurn.z, (shift * turn).Transform(v));
        }

        [Fact]
        public void InvertingAPoseLeavesThePoseAsItWas()
        {
            var frame = new Frame3d(Pose);
            Frame3d inverse = frame.Inverse();
            // Inverse returns a new frame and leaves this one unchanged.
            Assert.Equal(Pose, frame.GetDoubleMatrix());
            Same(1, 2, 3, inverse.Transform(frame.Transform(new Vector3D(1, 2, 3))));
        }

        [Fact]
        public void AFrameBuiltFromItsAxesMapsItsOwnXOntoTheFirstAxis()   // AlignmentFrame/CoordinateFrame: Axes from three vectors
        {
            // The first vector is where local X goes, so (1, 0, 0) maps to (10, 20, 30) + (0, 1,
            // 0).
            var frame = new Frame3d(new Vector3D(10, 20, 30), new Matrix3d(new Vector3D(0, 1, 0), new Vector3D(-1, 0, 0), new Vector3D(0, 0, 1)));
            Same(10, 21, 30, frame.Transform(new Vector3D(1, 0, 0)));
        }

        [Fact]
        public void AProductThatIsNoRigidMoveIsRefusedAndThePoseKept()
        {
            var frame = new Frame3d(Pose);
            // A scale of 2 is not rigid, so Multiply keeps the pose unchanged.
            frame.Multiply(new Frame3d(new Vector3D(1, 1, 1), new Matrix3d(2, 0, 0, 0, 2, 0, 0, 0, 2)));
            Assert.Equal(Pose, frame.GetDoubleMatrix());
            // The Z axis is unaffected by the turn about Z, so origin z goes from 30 to 37.
            frame.Multiply(Frame3d.Transl(0, 0, 7));
            Assert.Equal(37, frame.Origin.z, 9);
        }
    }
}
