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
        public void StepRun_StatusIsStoppedAfterTheStep()
        {
            Assert.True(robot.IsConnected());
            Assert.True(robot.LoadRobotProgram("Part7"));
            EldeDorPeer.Reply();
            Assert.Equal(0, robot.GetRobotStatus());
            Assert.True(robot.StepRun());
            EldeDorPeer.Reply();
            Assert.Equal(2, robot.GetRobotStatus());
            Assert.Equal(1, Peer.Step);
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
        public void StepRun_AdvancesTheLoadedProgramUntilStopped()
        {
            Assert.True(robot.Connect("127.0.0.1"));
            Assert.True(robot.IsConnected());
            Assert.True(robot.LoadRobotProgram("Part7"));
            Assert.True(robot.StepRun());
            Assert.True(robot.StepRun());
            Assert.Equal(2, robot.GetCurLineNum());
            Assert.True(robot.StopCurProgram());
            Assert.Equal(0, robot.GetCurLineNum());
        }

        [Fact]
        public void GoHome_PoseAndTransformAgree()
        {
            robot.Connect("127.0.0.1");
            Assert.True(robot.GoHome());
            double[] x = null, n = null, o = null, a = null, p = null;
            Assert.True(robot.GetLocationAndRotation(ref x));
            Assert.True(robot.GetTransMatrix(ref n, ref o, ref a, ref p));
            Assert.Equal(new[] { x[0], x[1], x[2] }, p);
            Assert.Equal(new[] { n[1] * o[2] - n[2] * o[1], n[2] * o[0] - n[0] * o[2], n[0] * o[1] - n[1] * o[0] }, a);
        }

        [Fact]
        public void StepRun_WithoutProgramRaisesAnErrorUntilCleared()
        {
            robot.Connect("127.0.0.1");
            Assert.False(robot.StepRun());
            Assert.True(robot.HasError());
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
