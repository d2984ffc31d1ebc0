/*
 * RPW holds an orientation as roll, pitch and yaw, plus separate Az and El angles, and is
 * serialized with MessagePack by integer key. Its static converters turn a homogeneous Matrix3d
 * into Euler angles in degrees for four axis orders: XYZ, ZYX, ZYZ and ZXZ. When the middle angle
 * reaches a singular value, each converter sets alpha to zero and folds the remaining rotation
 * into gamma. Every converter passes beta, gamma and alpha to the (pitch, yaw, roll) constructor,
 * so beta becomes Pitch, gamma becomes Yaw and alpha becomes Roll. ConvertToCoord hands the angles
 * to a CoordinateFrame and copies the result back into this instance.
 */
using System;

using System.Collections.Generic;





using System.Windows;

using MessagePack;


namespace API.Globals

{
    /// <summary>
    /// With MessagePackObject(false), members are matched by their integer Key attributes rather
    /// than by name, so keys 0 to 4 set the stored layout and renumbering them breaks data already
    /// serialized.
    /// </summary>
    [Serializable]
    [MessagePackObject(false)]
    public class RPW
    {

        [Key(0)]
        public double Roll { get; set; }

        [Key(1)]
        public double Pitch { get; set; }

        [Key(2)]
        public double Yaw { get; set; }

        /// <summary>
        /// Az and El travel through the constructors and serialization only; ToArray, ToString and
        /// ConvertToCoord ignore them.
        /// </summary>
        [Key(3)]
        public double Az { get; set; }

        [Key(4)]
        public double El { get; set; }

        public RPW()
        {
            try
            {
                Roll = 0;
                Pitch = 0;
                Yaw = 0;
                Az = 0;
                El = 0;
            }
            catch (Exception err)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + err.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// The parameters come in pitch, yaw, roll order, which is not the property order, and Az
        /// and El are reset to zero; every converter below depends on this order.
        /// </summary>
        public RPW(double pitch, double yaw, double roll)
        {
            try
            {
                Roll = roll;
                Pitch = pitch;
                Yaw = yaw;
                Az = 0;
                El = 0;
            }
            catch (Exception err)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + err.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        public RPW(double pitch, double yaw, double roll, double az, double el)
        {
            try
            {
                Roll = roll;
                Pitch = pitch;
                Yaw = yaw;
                Az = az;
                El = el;
            }
            catch (Exception err)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + err.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// If rhs is null, the NullReferenceException is caught and logged, and every property
        /// keeps its default of zero.
        /// </summary>
        public RPW(RPW rhs)
        {
            try
            {
                this.Roll = rhs.Roll;
                this.Pitch = rhs.Pitch;
                this.Yaw = rhs.Yaw;
                this.Az = rhs.Az;
                this.El = rhs.El;
            }
            catch (Exception err)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + err.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }

        /// <summary>
        /// Only the three rotation angles are returned, in roll, pitch, yaw order.
        /// </summary>
        public double[] ToArray()
        {
            return new double[] { Roll, Pitch, Yaw };
        }

        public override string ToString()
        {
            // Four decimals are used, so a roll of 1.5 prints as 1.5000.
            return ToString("F4");
        }

        private string ToString(string fmt)
        {
            return string.Format("[RPW(roll, pitch, yaw): {0}, {1}, {2}]", Roll.ToString(fmt), Pitch.ToString(fmt), Yaw.ToString(fmt));
        }

        /// <summary>
        /// A non-homogeneous matrix yields null. Here mat[0,2] is the sine of beta, and within 1e-5
        /// of plus or minus 1 the cosine is near zero, so the general branch would divide by almost
        /// nothing.
        /// </summary>
        public static RPW Matrix3dToEulerXyz(Matrix3d mat)
        {
            if (!mat.IsHomogeneous)
            {
                return null;
            }
            double alpha, beta, gamma;
            if (MathUtil.NearZero(mat[0, 2] - 1, 0.00001))
            {
                alpha = 0;
                beta = Math.PI / 2;
                gamma = Math.Atan2(mat[1, 0], mat[1, 1]);
            }
            else if (MathUtil.NearZero(mat[0, 2] + 1, 0.00001))
            {
                alpha = 0;
                beta = -Math.PI / 2;
                gamma = Math.Atan2(mat[1, 0], mat[1, 1]);
            }
            else
            {
                double sy = mat[0, 2];
                // The root is non-negative, which keeps beta within -90 to 90 degrees; for
                // example, mat[0,2] = 0.5 gives cy ≈ 0.866 and beta = 30 degrees.
                double cy = Math.Sqrt(1 - sy * sy);
                double sx = -(mat[1, 2] / cy);
                double cx = mat[2, 2] / cy;
                double sz = -(mat[0, 1] / cy);
                double cz = mat[0, 0] / cy;
                alpha = Math.Atan2(sx, cx); // about x axis
                beta = Math.Atan2(sy, cy); // about y axis
                gamma = Math.Atan2(sz, cz); // about z axis
            }
            // Radians become degrees, for example PI/2 becomes 90, and the constructor order
            // places beta in Pitch, gamma in Yaw and alpha in Roll.
            return new RPW(
                beta * 180 / Math.PI,
                gamma * 180 / Math.PI,
                alpha* 180 / Math.PI
            );
        }

        /// <summary>
        /// In this order mat[2,0] is minus the sine of beta, so a value near +1 means -90 degrees
        /// and a value near -1 means +90 degrees, the reverse of the XYZ signs.
        /// </summary>
        public static RPW Matrix3dToEulerZyx(Matrix3d mat)
        {
            if (!mat.IsHomogeneous)
            {
                return null;
            }
            double alpha, beta, gamma;
            if (MathUtil.NearZero(mat[2, 0] - 1, 0.00001))
            {
                alpha = 0;
                beta = -Math.PI / 2;
                gamma = Math.Atan2(-mat[1, 2], mat[1, 1]);
            }
            else if (MathUtil.NearZero(mat[2, 0] + 1, 0.00001))
            {
                alpha = 0;
                beta = Math.PI / 2;
                gamma = Math.Atan2(mat[1, 2], mat[1, 1]);
            }
            else
            {
                gamma = Math.Atan2(mat[1, 0], mat[0, 0]); // about z axis
                double sg = Math.Sin(gamma);
                double cg = Math.Cos(gamma);
                // Since gamma = atan2(mat[1,0], mat[0,0]), the second argument equals the length
                // of (mat[0,0], mat[1,0]) and is never negative, so beta stays within -90 to 90
                // degrees.
                beta = Math.Atan2(-mat[2, 0], cg * mat[0, 0] + sg * mat[1, 0]); // about y axis
                alpha = Math.Atan2(sg * mat[0, 2] - cg * mat[1, 2], cg * mat[1, 1] - sg * mat[0, 1]); // about x axis
            }
            return new RPW(
                beta * 180 / Math.PI,
                gamma * 180 / Math.PI,
                alpha * 180 / Math.PI
            );
        }

        /// <summary>
        /// In the ZYZ order mat[2,2] is the cosine of beta. At +1, beta is 0 and the two Z turns
        /// merge into gamma; at -1, beta is 180 degrees.
        /// </summary>
        public static RPW Matrix3dToEulerZyz(Matrix3d mat)
        {

            if (!mat.IsHomogeneous)
            {
                return null;
            }

            double alpha, beta, gamma;
            if (MathUtil.NearZero(mat[2, 2] - 1, 0.00001))
            {
                alpha = 0;
                beta = 0;
                gamma = Math.Atan2(mat[1, 0], mat[0, 0]);
            }
            else if (MathUtil.NearZero(mat[2, 2] + 1, 0.00001))
            {
                alpha = 0;
                beta = Math.PI;
                gamma = Math.Atan2(mat[1, 0], mat[1, 1]);
            }
            else
            {
                alpha = Math.Atan2(mat[1, 2], mat[0, 2]); // about Z axis
                // Because the first argument is a square root, beta falls between 0 and 180
                // degrees; for example, mat[2,2] = 0 with mat[0,2] = 1 gives 90 degrees.
                beta = Math.Atan2(Math.Sqrt(mat[0, 2] * mat[0, 2] + mat[1, 2] * mat[1, 2]), mat[2, 2]); // about Y axis
                gamma = Math.Atan2(mat[2, 1], -mat[2, 0]);  // about Z axis
            }
            return new RPW(
                beta * 180 / Math.PI,
                gamma * 180 / Math.PI,
                alpha * 180 / Math.PI
            );
        }

        /// <summary>
        /// The middle-angle tests are the same as in ZYZ, but the middle rotation is about X, so
        /// the signs used for alpha and gamma differ.
        /// </summary>
        public static RPW Matrix3dToEulerZxz(Matrix3d mat)
        {
            if (!mat.IsHomogeneous)
            {
                return null;
            }

            double alpha, beta, gamma;
            if (MathUtil.NearZero(mat[2, 2] - 1, 0.00001))
            {
                alpha = 0;
                beta = 0;
                gamma = Math.Atan2(mat[1, 0], mat[0, 0]);
            }
            else if (MathUtil.NearZero(mat[2, 2] + 1, 0.00001))
            {
                alpha = 0;
                beta = Math.PI;
                gamma = Math.Atan2(-mat[1, 0], -mat[1, 1]);
            }
            else
            {
                alpha = Math.Atan2(mat[0, 2], -mat[1, 2]); // about Z axis
                beta = Math.Atan2(Math.Sqrt(mat[0, 2] * mat[0, 2] + mat[1, 2] * mat[1, 2]), mat[2, 2]); // about X axis
                gamma = Math.Atan2(mat[2, 0], mat[2, 1]); // about Z axis
            }
            return new RPW(
                beta * 180 / Math.PI,
                gamma * 180 / Math.PI,
                alpha * 180 / Math.PI
            );
        }

        /// <summary>
        /// The instance is changed in place, and Az and El are left untouched. If the conversion
        /// throws or returns null, the failure is logged before any property is written, so the
        /// angles stay as they were.
        /// </summary>
        public void ConvertToCoord(CoordinateFrame coordinateFrame)
        {
            try
            {
                RPW rpw = coordinateFrame.ConvertToThisFrame(this);
                this.Roll = rpw.Roll;
                this.Pitch = rpw.Pitch;
                this.Yaw = rpw.Yaw;
            }
            catch (Exception err)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + err.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
    }
}
