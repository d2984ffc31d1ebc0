/*
 * Defines data for a simulated robot: a robot type enum, per-joint parameters with limits, and
 * per-frame axis, center and matrix arrays. A model struct gathers the axis count, axis types,
 * home, base, tool and the joint array.
 */
namespace MeasurePro.MpRobotSimulation
{
    public enum MpRobotType
    {
        FANUC_M10,
        SIASUN,
        DEFAULT
    }

    public struct MpRobotSimJoint
    {
        public uint jNumber;
        public string jType;
        public double jTheta;
        public double jD;
        public double jA;
        public double jAlpha;
        public double jOffest;
        public double qLimitMax;
        public double qLimitMin;
    }

    public struct MpRobotSimFrame
    {
        public double fJoint;
        /// <summary>
        /// Array fields are references, so copying this struct shares the arrays instead of
        /// duplicating them.
        /// </summary>
        public double[] fX;
        public double[] fY;
        public double[] fZ;
        public double[] fCenter;
        public double[] fCurrentMatrix;
        public double[] fDesiredMatrix;
    }

    public struct MpRobotSimDhModel
    {
        /// <summary>
        /// rDhAxisNum is stored separately from the array lengths, so nothing in the struct keeps
        /// the two equal.
        /// </summary>
        public uint rDhAxisNum;
        public string[] rDhAxisType;
        public double[] rDhHome;
        public string rDhEuler;
        public string rDhJointBehavior;
        public string rDhController;
        public MpRobotType rDhModel;
        public MpRobotSimJoint[] rDhJoints;
        public double[] rDhBase;
        public double[] rDhTool;
        public bool rDhF1Height;
        public bool rDhExternTrack;
        public bool rDhExternTurntable;
        public bool rDhMdh;
    }
}
