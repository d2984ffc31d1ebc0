using System.Text;
using api.robot_control;
using Xunit;

namespace ApiRobotControl.Tests
{
    /// <summary>
    /// Runs against the robot control stand-in (stubs/librobotcontrol). Its state
    /// is process-wide, so every test connects first; the tests of one class run one at a time.
    /// </summary>
    public class RobotControlTests
    {
        private readonly RobotControlInterface robot = new RobotControl();

        public RobotControlTests()
        {
            Assert.True(robot.LoadRobotLibrary(new StringBuilder("libkukarobotcontrol"), new StringBuilder("")));
            Assert.Equal(0, robot.ConnectRobot(new StringBuilder("127.0.0.1"), new StringBuilder("7000")));
        }

        [Fact]
        public void ConnectRobot_ReportsConnected()
        {
            Assert.True(robot.IsRobotConnected());
        }

        [Fact]
        public void MoveJ_JointsReportTheTarget()
        {
            double[] target = { 10, -20, 30, -40, 50, -60 };
            Assert.Equal(0, robot.MoveJ(target));
            var actual = new double[6];
            Assert.Equal(0, robot.GetActualjointPositions(actual));
            Assert.Equal(target, actual);
        }

        [Fact]
        public void DisconnectRobot_LeavesItDisconnected()
        {
            Assert.Equal(0, robot.DisconnectRobot());
            Assert.False(robot.IsRobotConnected());
        }
    }
}
