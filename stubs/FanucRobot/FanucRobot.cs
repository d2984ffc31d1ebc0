// Stands in for the FanucRobot library (a Fanuc controller) that 011's FanucRobotInterface calls: a controller that keeps what it is sent and reports it back; nothing moves.
using System;

namespace FanucRobot
{
    public class FanucRobot
    {
        private string program;
        private int line;
        private bool error;
        /// <summary>
        /// The tool pose X, Y, Z, W, P, R (mm, degrees) and the six joint angles; homing puts both at zero.
        /// </summary>
        private readonly double[] pose = new double[6];
        private readonly double[] joints = new double[6];

        public bool IsConnected { get; private set; }

        public bool Connect(string hostname)
        {
            IsConnected = !string.IsNullOrEmpty(hostname);
            return IsConnected;
        }

        /// <summary>
        /// A command the connected controller cannot carry out raises its error flag.
        /// </summary>
        private bool Refuse()
        {
            error = IsConnected;
            return false;
        }

        public bool LoadProgram(string name)
        {
            if (!IsConnected || string.IsNullOrEmpty(name))
                return Refuse();
            program = name;
            line = 0;
            return true;
        }

        public bool StepRun()
        {
            if (!IsConnected || program == null || error)
                return Refuse();
            line++;
            return true;
        }

        public bool GoHome(string homeProg)
        {
            if (!LoadProgram(homeProg))
                return false;
            Array.Clear(pose, 0, 6);
            Array.Clear(joints, 0, 6);
            return true;
        }

        public void AbortCurTask()
        {
            program = null;
            line = 0;
        }

        /// <summary>
        /// The controller runs one task at a time, so aborting all is aborting the current one.
        /// </summary>
        public void AbortAllActiveTask()
        {
            AbortCurTask();
        }

        public int GetCurLineNum()
        {
            return IsConnected ? line : -1;
        }

        /// <summary>
        /// 9 not connected, -1 error, 0 idle (no program), 2 stopped after its last step.
        /// </summary>
        public int GetStatus()
        {
            if (!IsConnected) return 9;
            if (error) return -1;
            return program == null ? 0 : 2;
        }

        public bool CheckRobotError()
        {
            return error;
        }

        public bool ResetRobotError()
        {
            error = false;
            return IsConnected;
        }

        public bool GetCurJoints(ref double[] J)
        {
            J = (double[])joints.Clone();
            return IsConnected;
        }

        public bool GetCurXYZWPR(ref double[] X)
        {
            X = (double[])pose.Clone();
            return IsConnected;
        }

        /// <summary>
        /// N, O, A are the columns of Rz(R) Ry(P) Rx(W) and P the position of the tool pose.
        /// </summary>
        public bool GetCurTransform(ref double[] N, ref double[] O, ref double[] A, ref double[] P)
        {
            double w = pose[3] * Math.PI / 180, p = pose[4] * Math.PI / 180, r = pose[5] * Math.PI / 180;
            double cw = Math.Cos(w), sw = Math.Sin(w), cp = Math.Cos(p), sp = Math.Sin(p), cr = Math.Cos(r), sr = Math.Sin(r);
            N = new[] { cr * cp, sr * cp, -sp };
            O = new[] { cr * sp * sw - sr * cw, sr * sp * sw + cr * cw, cp * sw };
            A = new[] { cr * sp * cw + sr * sw, sr * sp * cw - cr * sw, cp * cw };
            P = new[] { pose[0], pose[1], pose[2] };
            return IsConnected;
        }
    }
}
