/*
 * Defines the common robot contract that the controller adapters override. Any method left
 * unoverridden reports failure with false or -1. The protected connection flag and IsMoving give
 * shared behaviour that rests on values subclasses set or return.
 */
using System;

namespace RobotInterface
{
    public class RobotInterface
    {
        /// <summary>
        /// Set by subclasses in Connect and Disconnect; the default IsConnected returns it as is.
        /// </summary>
        protected bool bRobotConnected;

        public RobotInterface()
        {
            bRobotConnected = false;
        }
        public virtual bool Connect(string hostname)
        {
            return false;
        }

        public virtual bool Disconnect()
        {
            return false;
        }
        public virtual bool IsConnected()
        {
            return bRobotConnected;
        }
        public virtual bool LoadRobotProgram(string programName)
        {
            return false;
        }
        public virtual bool StopCurProgram()
        {
            return false;
        }
        public virtual bool StopAllPrograms()
        {
            return false;
        }
        public virtual int GetCurLineNum()
        {
            return -1;
        }
        public virtual int GetRobotStatus()
        {
            // -1 matches the error code the EldeDor and Siasun adapters return, so an adapter that
            // does not override this reads as an error to callers.
            return -1;
        }
        public virtual Boolean IsMoving()
        {
            // Only status 1 counts as moving. Idle 0, stopped 2, error -1 and the Siasun
            // not-connected code 9 all give false.
            if ( GetRobotStatus() == 1)
              return true;
            else
              return false;
        }

        public virtual bool HasError()
        {
            return false;
        }
        public virtual bool ClearError()
        {
            return false;
        }
        public virtual bool GetTransMatrix(ref double[] N, ref double[] O,
                                   ref double[] A, ref double[] P)
        {
            return false;
        }
        public virtual bool GoHome(string homeProg)
        {
            return false;
        }
        public virtual bool StepRun()
        {
            return false;
        }

        public virtual bool GetJointsAngle(ref double[] J)
        {
            return false;
        }
        public virtual bool GetLocationAndRotation(ref double[] X)
        {
            return false;
        }
        public virtual bool EmergencyStop()
        {
            return false;
        }

    }
}
