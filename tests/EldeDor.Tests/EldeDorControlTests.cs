/*
 * Tests the static EldeDorControl against one loopback EldeDorPeer on port 5557. Each test
 * connects, sends a command, and waits through EldeDorPeer.Reply for the answer the control
 * stores, then checks both the peer's state and the control's. The peer and its program and step
 * carry over between tests, so every test that steps or reads the step loads a program first, and
 * the peer resets its step to 0 on each load.
 */
using Xunit;

namespace EldeDor.Tests
{
    public class EldeDorControlTests
    {
        const string Port = "5557";
        /// <summary>
        /// Static, so Address:5557 is bound once; a field made for each test object would bind the
        /// same endpoint again for every test.
        /// </summary>
        static readonly EldeDorPeer Peer = new EldeDorPeer(int.Parse(Port));

        public EldeDorControlTests()
        {
            Assert.True(EldeDorControl.Connect(EldeDorPeer.Address, Port));
        }

        [Fact]
        public void Connect_OpensTheLinkToTheController()
        {
            Assert.True(EldeDorControl.IsConnected);
            Assert.Equal(5557, EldeDorControl.PortNumber);
        }

        [Fact]
        public void LoadProgram_SendsTheNameAndRestartsStepping()
        {
            Assert.True(EldeDorControl.LoadProgram("Part7"));
            Assert.Equal("Idle", EldeDorPeer.Reply());
            Assert.Equal("Part7", Peer.Program);
            // The control's own step count restarts at 0 on a load, matching the peer.
            Assert.Equal(0, EldeDorControl.RobotStep);
        }

        [Fact]
        public void StepRun_MovesOneStep()
        {
            EldeDorControl.LoadProgram("Part7");
            Assert.True(EldeDorControl.StepRun());
            Assert.Equal("Stop", EldeDorPeer.Reply());
            Assert.Equal(1, Peer.Step);
            // One StepRun advances the peer and the control's count by exactly one.
            Assert.Equal(1, EldeDorControl.RobotStep);
        }

        [Fact]
        public void GetCurrentStep_ReportsTheControllersStep()
        {
            EldeDorControl.LoadProgram("Part7");
            EldeDorControl.StepRun();
            EldeDorControl.StepRun();
            Assert.True(EldeDorControl.GetCurrentStep());
            // After the load and two steps the peer answers command 3 with its step, sent back as
            // text.
            Assert.Equal("2", EldeDorPeer.Reply());
        }

        [Fact]
        public void GoHome_SendsTheHomeCommand()
        {
            EldeDorControl.LoadProgram("Part7");
            EldeDorControl.StepRun();
            Assert.True(EldeDorControl.GoHome("Home"));
            Assert.Equal("Idle", EldeDorPeer.Reply());
            // Home resets the peer's step from 1 back to 0.
            Assert.Equal(0, Peer.Step);
        }
    }
}
