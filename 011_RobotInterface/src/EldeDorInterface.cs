/*
 * Adapts the shared EldeDorControl to the RobotInterface contract. Connect, load, step and home
 * calls go to its static members. Its response string is translated into the base class's integer
 * status codes.
 */
using System.Windows.Forms;

namespace RobotInterface
{
    /// <summary>
    /// Uses the static EldeDorControl, so every instance shares one connection.
    /// </summary>
    public class EldeDorInterface : RobotInterface
    {
        public EldeDorInterface() : base()
        {
        }
        public override bool IsConnected()
        {
            return EldeDor.EldeDorControl.IsConnected;
        }
        public override bool Connect(string hostname)
        {
            // The control is always reached on port 5555. The inherited flag is updated to match,
            // though IsConnected reads the control's own state instead.
            if (EldeDor.EldeDorControl.Connect(hostname, "5555"))
            {
                bRobotConnected = true;
                return true;
            }
            bRobotConnected = false;
            return false;
        }
        public override bool LoadRobotProgram(string programName)
        {
            return EldeDor.EldeDorControl.LoadProgram(programName);
        }
        public override bool StepRun()
        {
            return EldeDor.EldeDorControl.StepRun();
        }
        public override bool GoHome(string homeProg = "Home")
        {
            return EldeDor.EldeDorControl.GoHome(homeProg);
        }
        public override int GetRobotStatus()
        {
            // Maps response text to status codes: Stop is 2, Idle is 0 and Error is -1. Any other
            // text, including null, is 1, which the base IsMoving treats as moving.
            if (EldeDor.EldeDorControl.response == "Stop")
            {
                return 2;
            }
            else if (EldeDor.EldeDorControl.response == "Idle")
            {
                return 0;
            }
            else if (EldeDor.EldeDorControl.response == "Error")
            {
                return -1;
            }
            else
            {
                return 1;
            }

        }
    }
}
