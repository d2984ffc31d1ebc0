/*
 * Wraps a FanucRobot object so a Fanuc controller can be driven through RobotInterface. Each
 * instance builds its own FanucRobot in the constructor, and the overrides forward to it.
 * Disconnect and EmergencyStop are not overridden, so they return the base default of false.
 */
namespace RobotInterface
{
    public class FanucRobotInterface : RobotInterface
    {
        private FanucRobot.FanucRobot robot;
        public FanucRobotInterface()
        {
            robot = new FanucRobot.FanucRobot();
        }
        public override bool Connect(string hostname)
        {
            // Records the outcome in the inherited flag, though IsConnected below asks the robot
            // object instead.
            if (robot.Connect(hostname) )
            {
                bRobotConnected = true;
                return true;
            }
            
            bRobotConnected = false;
            return false;
        }
        public override bool IsConnected()
        {
            return robot.IsConnected;
        }
        public override bool LoadRobotProgram(string programName)
        {
            return robot.LoadProgram(programName);
        }
        public override bool StopCurProgram()
        {
            // Returns true whatever the abort does, since AbortCurTask gives nothing back to
            // check; StopAllPrograms behaves the same way.
            robot.AbortCurTask();
            return true;
        }
        public override bool StopAllPrograms()
        {
            robot.AbortAllActiveTask();
            return true;
        }
        public override int  GetCurLineNum()
        {
            return robot.GetCurLineNum();
        }
        public override int  GetRobotStatus()
        {
           // Status codes pass straight through, so the base IsMoving is true only when the robot
           // reports 1.
           return  robot.GetStatus(); 
        }
        public override bool HasError()
        {
            return robot.CheckRobotError();
        }
        public override bool ClearError()
        {
            return robot.ResetRobotError();
        }

        public override bool GetTransMatrix(ref double[] N, ref double[] O,
                                   ref double[] A, ref double[] P)
        {
            // The caller's four arrays are handed to the robot by reference, so it can fill or
            // replace them.
            return robot.GetCurTransform(ref N, ref O, ref A, ref P);
        }

        public override bool GetJointsAngle(ref double[] J)
        {
            return robot.GetCurJoints(ref J);
        }
        public override bool GetLocationAndRotation(ref double[] X)
        {
            return robot.GetCurXYZWPR(ref X);
        }

        public override bool GoHome(string homeProg = "Home")
        {
            return robot.GoHome(homeProg);
        }
        public override bool StepRun()
        {
            return robot.StepRun();
        }

    }
}
