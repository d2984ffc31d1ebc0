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
            var wanted = new double[6];
            Assert.Equal(0, robot.GetActualjointPositions(actual));
            Assert.Equal(0, robot.GetTargetjointPositions(wanted));
            Assert.Equal(target, actual);
            Assert.Equal(target, wanted);
            Assert.Equal(1, robot.RobotStoppedMoving());
        }

        [Fact]
        public void MoveL_TcpReportsThePose()
        {
            double[] pose = { 500.5, 20, 700, 180, 0, 90 };
            Assert.Equal(0, robot.MoveL(pose));
            var tcp = new double[6];
            var speed = new double[6];
            Assert.Equal(0, robot.getActualTCPPosition(tcp));
            Assert.Equal(0, robot.GetTcpSpeed(speed));
            Assert.Equal(pose, tcp);
            Assert.Equal(new double[6], speed);
        }

        [Fact]
        public void HomeTheRobot_ReturnsJointsToZero()
        {
            robot.MoveJ(new double[] { 1, 2, 3, 4, 5, 6 });
            Assert.Equal(0, robot.HomeTheRobot());
            var actual = new double[6];
            robot.GetActualjointPositions(actual);
            Assert.Equal(new double[6], actual);
        }

        [Fact]
        public void Program_StartsAndSteps()
        {
            Assert.Equal(0, robot.StartRobotProgram(new StringBuilder("measure_part")));
            Assert.Equal(-1, robot.StepIn());
            Assert.Equal(0, robot.StepInToProgram());
            Assert.Equal(0, robot.StepIn());
        }

        [Fact]
        public void Disconnect_ThenCallsAreRefused()
        {
            Assert.Equal(0, robot.DisconnectRobot());
            Assert.False(robot.IsRobotConnected());
            Assert.Equal(-1, robot.MoveJ(new double[6]));
            Assert.Equal(-1, robot.DisconnectRobot());
        }

        [Fact]
        public void ConnectRobot_WithoutLibraryIsRefused()
        {
            robot.FreeRobotLibrary();
            Assert.False(robot.IsRobotConnected());
            Assert.Equal(-1, robot.ConnectRobot(new StringBuilder("127.0.0.1"), new StringBuilder("7000")));
        }
    }
}
