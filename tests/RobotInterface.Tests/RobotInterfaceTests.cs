/*
 * Tests run three robot interfaces against controllers on 127.0.0.1. The EldeDor tests share one
 * loopback peer. Each test connects a fresh EldeDorInterface in its constructor and calls
 * EldeDorPeer.Reply after each command, so the status read afterwards reflects the controller's
 * answer. The Fanuc tests connect directly, as do the Siasun tests, whose constructor first writes
 * the controller's jobs file listing HOME and Part7 beside the SDK assembly.
 */
using System.IO;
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
        /// <summary>
        /// Static, so every test in the class talks to the same peer on the fixed port 5555.
        /// </summary>
        static readonly EldeDorPeer Peer = new EldeDorPeer(5555);
        private readonly EldeDorInterface robot = new EldeDorInterface();

        public EldeDorInterfaceTests()
        {
            Assert.True(robot.Connect(EldeDorPeer.Address));
        }

        [Fact]
        public void StepRun_StatusIsStoppedAfterTheStep()
        {
            Assert.True(robot.IsConnected());
            Assert.True(robot.LoadRobotProgram("Part7"));
            EldeDorPeer.Reply();
            // Status 0 after loading, then 2 once the step is answered.
            Assert.Equal(0, robot.GetRobotStatus());
            Assert.True(robot.StepRun());
            EldeDorPeer.Reply();
            Assert.Equal(2, robot.GetRobotStatus());
            // The peer counts the steps it received, so exactly one step reached it.
            Assert.Equal(1, Peer.Step);
        }

        [Fact]
        public void ControllerError_StatusIsError()
        {
            // The controller answers an empty program name with an error, which reads back as
            // status -1 and not moving.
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
        public void CallsGoThroughToTheController()
        {
            Assert.True(robot.Connect("127.0.0.1"));
            Assert.True(robot.IsConnected());
            Assert.True(robot.LoadRobotProgram("Part7"));
            Assert.True(robot.StepRun());
            Assert.True(robot.StopCurProgram());
            // StepRun returns false once StopCurProgram has succeeded.
            Assert.False(robot.StepRun());   // the controller refuses a step of the stopped program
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
            // Written again by every test's constructor, so each test finds the same two jobs.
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
            // After Disconnect, commands return false and the status reads 9.
            Assert.Equal(9, robot.GetRobotStatus());
        }
    }
}
