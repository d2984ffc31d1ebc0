using System.IO;
using EldeDor;
using EldeDor.Tests;
using RobotInterface;
using RobotSdkWrapperMethods;
using Xunit;

namespace RobotInterface.Tests
{
    /// <summary>
    /// EldeDorInterface against the loopback controller on its fixed port 5555.
    /// </summary>
    public class EldeDorInterfaceTests
    {
        static readonly EldeDorPeer Peer = new EldeDorPeer(5555);
        private readonly EldeDorInterface robot = new EldeDorInterface();

        public EldeDorInterfaceTests()
        {
            EldeDorControl.LocalAddress = EldeDorPeer.PcAddress;
            Assert.True(robot.Connect("127.0.0.1"));
        }

        [Fact]
        public void Connect_ReportsConnected()
        {
            Assert.True(robot.IsConnected());
        }

        [Fact]
        public void StepRun_StatusIsStoppedAfterTheStep()
        {
            Assert.True(robot.LoadRobotProgram("Part7"));
            EldeDorPeer.Reply();
            Assert.Equal(0, robot.GetRobotStatus());
            Assert.True(robot.StepRun());
            EldeDorPeer.Reply();
            Assert.Equal(2, robot.GetRobotStatus());
            Assert.Equal(1, Peer.Step);
        }

        [Fact]
        public void GoHome_StatusIsIdle()
        {
            Assert.True(robot.GoHome());
            EldeDorPeer.Reply();
            Assert.Equal(0, robot.GetRobotStatus());
        }

        [Fact]
        public void ControllerError_StatusIsError()
        {
            robot.LoadRobotProgram("");
            EldeDorPeer.Reply();
            Assert.Equal(-1, robot.GetRobotStatus());
            Assert.False(robot.IsMoving());
        }
    }

    public class FanucRobotInterfaceTests
    {
        private readonly FanucRobotInterface robot = new FanucRobotInterface();

        [Fact]
        public void Connect_ThenIdle()
        {
            Assert.True(robot.Connect("127.0.0.1"));
            Assert.True(robot.IsConnected());
            Assert.Equal(0, robot.GetRobotStatus());
        }

        [Fact]
        public void StepRun_AdvancesTheLoadedProgram()
        {
            robot.Connect("127.0.0.1");
            Assert.True(robot.LoadRobotProgram("Part7"));
            Assert.True(robot.StepRun());
            Assert.True(robot.StepRun());
            Assert.Equal(2, robot.GetCurLineNum());
            Assert.Equal(2, robot.GetRobotStatus());
        }

        [Fact]
        public void GoHome_PoseAndTransformAtTheOrigin()
        {
            robot.Connect("127.0.0.1");
            Assert.True(robot.GoHome());
            double[] j = null, x = null, n = null, o = null, a = null, p = null;
            Assert.True(robot.GetJointsAngle(ref j));
            Assert.True(robot.GetLocationAndRotation(ref x));
            Assert.True(robot.GetTransMatrix(ref n, ref o, ref a, ref p));
            Assert.Equal(new double[6], j);
            Assert.Equal(new double[6], x);
            Assert.Equal(new double[] { 1, 0, 0 }, n);
            Assert.Equal(new double[] { 0, 1, 0 }, o);
            Assert.Equal(new double[] { 0, 0, 1 }, a);
            Assert.Equal(new double[3], p);
        }

        [Fact]
        public void StopCurProgram_EndsTheProgram()
        {
            robot.Connect("127.0.0.1");
            robot.LoadRobotProgram("Part7");
            Assert.True(robot.StopCurProgram());
            Assert.Equal(0, robot.GetRobotStatus());
        }

        [Fact]
        public void StepRun_WithoutProgramRaisesAnErrorUntilCleared()
        {
            Assert.False(robot.LoadRobotProgram("Part7"));
            Assert.Equal(9, robot.GetRobotStatus());
            robot.Connect("127.0.0.1");
            Assert.False(robot.StepRun());
            Assert.True(robot.HasError());
            Assert.Equal(-1, robot.GetRobotStatus());
            Assert.True(robot.ClearError());
            Assert.False(robot.HasError());
        }
    }

    public class SiasunRobotInterfaceTests
    {
        private readonly SiasunRobotInterface robot = new SiasunRobotInterface();

        /// <summary>
        /// The jobs taught on the controller: its jobs file beside the SDK.
        /// </summary>
        public SiasunRobotInterfaceTests()
        {
            File.WriteAllLines(Path.Combine(Path.GetDirectoryName(typeof(RobotSdkWrapper).Assembly.Location), "SiasunJobs.txt"), new[] { "HOME", "Part7" });
        }

        [Fact]
        public void Connect_PowersOnAndReportsStopped()
        {
            Assert.True(robot.Connect("127.0.0.1"));
            Assert.True(robot.IsConnected());
            Assert.Equal(2, robot.GetRobotStatus());
        }

        [Fact]
        public void LoadAndStep_RunsTheJobToTheStepDoneSignal()
        {
            robot.Connect("127.0.0.1");
            Assert.True(robot.LoadRobotProgram("Part7"));
            Assert.True(robot.StepRun());
            Assert.False(robot.IsMoving());
        }

        [Fact]
        public void GoHome_RunsTheHomeJob()
        {
            robot.Connect("127.0.0.1");
            // RobotM sends its robot home with this job name.
            Assert.True(robot.GoHome("HOME"));
            Assert.Equal(2, robot.GetRobotStatus());
            Assert.True(robot.EmergencyStop());
        }

        [Fact]
        public void Disconnect_ThenCallsAreRefused()
        {
            robot.Connect("127.0.0.1");
            Assert.True(robot.Disconnect());
            Assert.False(robot.IsConnected());
            Assert.False(robot.LoadRobotProgram("Part7"));
            Assert.False(robot.StepRun());
            Assert.Equal(9, robot.GetRobotStatus());
        }
    }
}
