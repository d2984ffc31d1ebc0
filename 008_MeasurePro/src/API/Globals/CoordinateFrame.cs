/*
 * Wraps a Frame3d pose (an origin plus three rotation axes) together with display and project
 * flags, and offers several ways to build it: from a 4x4 array, an origin alone, an origin with a
 * matrix, two direction vectors or three points. The direction-based constructors orthonormalize
 * their inputs with cross products, then write Origin and Axes, which both read and write the
 * underlying Frame3d. Each constructor fills FrameInverse4dWithoutOriginShift last, so the cache
 * matches the finished frame. Constructors and most methods log exceptions instead of throwing, so
 * a failed build can leave Frame null or default, and conversions then return null. The frame maps
 * world points, vectors and Euler angles into its own coordinates and formats its matrix for
 * reports.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows.Controls;
using System.Runtime.CompilerServices;


namespace API.Globals
{
    [Serializable]
    public class CoordinateFrame : IAPIDataType, IReportable
    {
        /// <summary>
        /// Holds the pose. Origin, Axes, the axis properties and the planes all read from it, so it
        /// must be assigned before any of them is used.
        /// </summary>
        public Frame3d Frame { get; private set; } = null;
        /// <summary>
        /// Cached result of Frame.InverseWithoutOriginShift(). The Origin and Axes setters change
        /// Frame in place and do not refresh this value, so constructors compute it only after both
        /// are set.
        /// </summary>
        public Frame3d FrameInverse4dWithoutOriginShift { get; private set; } = null;

        public string DevicePositionName { get; set; } = string.Empty;
        public string AlignmentFrameName { get; set; } = string.Empty;

        /// <summary>
        /// Initialize sets these four flags to visible, inactive, unedited and unsaved before a
        /// constructor applies its own values.
        /// </summary>
        public bool IsThisActive { get; set; }
        public string DisplayName { get; set; }
        public bool IsVisible { get; set; }
        public bool WasEdited { get; set; }
        public bool IsSavedInProject { get; set; }

        /// <summary>
        /// Builds a frame from a default Frame3d with only a display name.
        /// </summary>
        public CoordinateFrame(string name)
        {
            try
            {
                this.Initialize();
                this.Frame = new Frame3d();
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Copies the pose through new Frame3d(rhs.Frame) and copies every flag and the display
        /// name. DevicePositionName and AlignmentFrameName keep their empty defaults. A null rhs
        /// ends in the catch block with Frame still null.
        /// </summary>
        public CoordinateFrame(CoordinateFrame rhs)
        {
            try
            {
                this.Frame = new Frame3d(rhs.Frame);
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.IsThisActive = rhs.IsThisActive;
                this.DisplayName = rhs.DisplayName;
                this.IsVisible = rhs.IsVisible;
                this.WasEdited = rhs.WasEdited;
                this.IsSavedInProject = rhs.IsSavedInProject;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Initialize runs first, so the isActive argument, true by default, overrides its inactive
        /// default.
        /// </summary>
        public CoordinateFrame(double[] matrix4x4, string name, bool isActive = true)
        {
            try
            {
                this.Initialize();
                this.Frame = new Frame3d(matrix4x4);
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
                this.IsThisActive = isActive;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Places the origin at (x, y, z) using the default axes of Frame3d.
        /// </summary>
        public CoordinateFrame(double x, double y, double z, string name = "")
        {
            try
            {
                this.Initialize();
                this.Frame = new Frame3d(new Vector3D(x, y, z));
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public CoordinateFrame(Frame3d f, string name = "")
        {
            try
            {
                this.Initialize();
                this.Frame = new Frame3d(f);
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The matrix must pass IsHomogeneous here and IsOrthogonal in the Axes setter. Either
        /// failure is caught and logged, which leaves the frame with default axes.
        /// </summary>
        public CoordinateFrame(Point3D p, Matrix3d m, string name = "")
        {
            try
            {
                this.Initialize();
                if (!m.IsHomogeneous) throw new ArgumentException("The matrix is not orthogonal");
                this.Frame = new Frame3d();
                // Origin and Axes write into Frame, so Frame must be created before these two
                // lines run.
                this.Origin = new Point3D(p);
                this.Axes = new Matrix3d(m);
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// v1 fixes the X axis. Z is v1 x v2, and Y is rebuilt as Z x X, so all three axes are unit
        /// length and mutually perpendicular. Example: v1 = (1,0,0) and v2 = (1,1,0) give Z =
        /// (0,0,1) and Y = (0,1,0).
        /// </summary>
        public CoordinateFrame(Point3D p, SpatialVector3d v1, SpatialVector3d v2, string name = "")
        {
            try
            {
                this.Initialize();
                if (v1.IsParallelTo(v2)) throw new Exception("Vectors are parallel");
                v1 = v1.Normalized;
                v2 = v2.Normalized;
                SpatialVector3d v3 = v1.Cross(v2).Normalized;
                v2 = v3.Cross(v1).Normalized;
                this.Frame = new Frame3d();
                this.Origin = new Point3D(p);
                this.Axes = new Matrix3d(v1.ToMathVector(), v2.ToMathVector(), v3.ToMathVector(), false);
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the default flags. Constructors call it before assigning their own values so that
        /// those values win.
        /// </summary>
        private void Initialize()
        {
            try
            {
                IsVisible = true;
                IsThisActive = false;
                WasEdited = false;
                IsSavedInProject = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Debug("Exception Message: " + ex.Message);
                LogError.logger.Debug("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The origin is p1, X points toward p2, and p3 only fixes the XY plane and the side Y
        /// points to. Example: p1 = (0,0,0), p2 = (2,0,0) and p3 = (1,1,0) give X = (1,0,0), Z =
        /// (0,0,1) and Y = (0,1,0). This constructor does not call Initialize, so the four flags
        /// keep their bool defaults.
        /// </summary>
        public CoordinateFrame(Point3D p1, Point3D p2, Point3D p3, string name = "")
        {
            try
            {
                SpatialVector3d ab = new SpatialVector3d(p1, p2);
                SpatialVector3d ac = new SpatialVector3d(p1, p3);
                if (ab.IsParallelTo(ac)) throw new Exception("Points are collinear");
                ab = ab.Normalized;
                ac = ac.Normalized;
                SpatialVector3d v3 = ab.Cross(ac).Normalized;
                ac = v3.Cross(ab).Normalized;
                this.Frame = new Frame3d();
                this.Origin = new Point3D(p1);
                this.Axes = new Matrix3d(ab.ToMathVector(), ac.ToMathVector(), v3.ToMathVector(), false);
                this.FrameInverse4dWithoutOriginShift = this.Frame.InverseWithoutOriginShift();
                this.DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same construction as the two-vector overload, but the directions come as arrays. dir2 is
        /// not normalized before the cross product because the cross product is normalized
        /// afterwards anyway.
        /// </summary>
        public CoordinateFrame(Point3D p, double[] d1, double[] d2, string name = "")
        {
            try
            {
                SpatialVector3d dir1 = new SpatialVector3d(d1);
                SpatialVector3d dir2 = new SpatialVector3d(d2);
                if (dir1.IsParallelTo(dir2))
                    throw new System.Exception("Vectors are parallel");

                dir1 = dir1.Normalized;

                SpatialVector3d dir3 = dir1.Cross(dir2).Normalized;
                dir2 = dir3.Cross(dir1).Normalized;

                Frame = new Frame3d();
                Origin = new Point3D(p);
                Axes = new Matrix3d(
                        dir1.ToMathVector(),
                        dir2.ToMathVector(),
                        dir3.ToMathVector(),
                        false);
                FrameInverse4dWithoutOriginShift = Frame.InverseWithoutOriginShift();
                DisplayName = name;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The name constructor supplies the Initialize defaults. Only the pose, its cached inverse
        /// and IsThisActive are then copied from this frame; IsVisible, WasEdited and
        /// IsSavedInProject are not.
        /// </summary>
        public CoordinateFrame Copy()
        {
            CoordinateFrame newFrame = new CoordinateFrame(DisplayName);
            try
            {
                newFrame.Frame = new Frame3d(this.Frame);
                newFrame.FrameInverse4dWithoutOriginShift = newFrame.Frame.InverseWithoutOriginShift();
                newFrame.IsThisActive = this.IsThisActive;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return newFrame;
        }
        /// <summary>
        /// The getter builds a new Point3D, so changing the returned point does not move the frame.
        /// The setter writes straight into Frame.
        /// </summary>
        public Point3D Origin
        {
            get { return new Point3D(Frame.Origin.x, Frame.Origin.y, Frame.Origin.z); }
            set { Frame.Origin = value.ToMathVector; }
        }

        /// <summary>
        /// The setter stores a copy of the matrix only when it is orthogonal and throws
        /// ArgumentException otherwise. Inside a constructor that exception is caught and logged.
        /// </summary>
        public Matrix3d Axes
        {
            get { return Frame.RotationMatrix; }
            set
            {
                if (value.IsOrthogonal)
                {
                    Frame.RotationMatrix = new Matrix3d(value);
                }
                else
                {
                    throw new ArgumentException("The matrix is not orthogonal");
                }
            }
        }

        public Vector3D AxisX
        {
            get { return Frame.X; }
        }

        public Vector3D AxisY
        {
            get { return Frame.Y; }
        }

        public Vector3D AxisZ
        {
            get { return Frame.Z; }
        }

        /// <summary>
        /// Each plane passes through the origin with the remaining axis as its normal: the XY plane
        /// uses Z, the XZ plane uses Y and the YZ plane uses X.
        /// </summary>
        public Plane3d XYPlane
        {
            get { return new Plane3d(Origin, new SpatialVector3d(AxisZ)); }
        }

        public Plane3d XZPlane
        {
            get { return new Plane3d(Origin, new SpatialVector3d(AxisY)); }
        }

        public Plane3d YZPlane
        {
            get { return new Plane3d(Origin, new SpatialVector3d(AxisX)); }
        }
        /// <summary>
        /// Rejects a null frame, any two equal axes and any zero axis. It then requires the unit
        /// cross product X x Y to match normalized Z within 1e-5, which means the axes must be
        /// right-handed, and requires the frame to be homogeneous. An exception yields false.
        /// </summary>
        public bool IsValid()
        {
            try
            {
                if (this.Frame == null || AxisX.Equals(AxisY) || AxisX.Equals(AxisZ) || AxisY.Equals(AxisZ)) return false;
                if (AxisX.Equals(Vector3D.Zero) || AxisY.Equals(Vector3D.Zero) || AxisZ.Equals(Vector3D.Zero)) return false;
                Vector3D a = AxisX.UnitCross(AxisY);
                Vector3D b = AxisZ.Normalized;
                if (!AxisX.UnitCross(AxisY).EpsilonEqual(AxisZ.Normalized, 1e-5)) return false;
                if (!this.Frame.IsHomogeneous()) return false;
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Returns a fresh default-constructed frame named "World Frame" with the Initialize flags
        /// each time it is called.
        /// </summary>
        public static API.Globals.CoordinateFrame GlobalCS()
        {
            return new API.Globals.CoordinateFrame("World Frame");
        }

        public double[] GetTransformationMatrix()
        {
            return Frame.GetDoubleMatrix();
        }

        public double[] GetTransformationMatrixTranspose()
        {
            return Frame.GetDoubleMatrixTranspose();
        }

        /// <summary>
        /// Replaces the pose with its full inverse. FrameInverse4dWithoutOriginShift is left as it
        /// was.
        /// </summary>
        public void Inverse() { Frame = Frame.Inverse(); }
        /// <summary>
        /// Computes the cache only if it is null, then makes it the current pose. A second call
        /// assigns the same cached frame again; it does not invert back.
        /// </summary>
        public void Inverse4d()
        {
            if (FrameInverse4dWithoutOriginShift == null) FrameInverse4dWithoutOriginShift = Frame.InverseWithoutOriginShift();
            Frame = FrameInverse4dWithoutOriginShift;  
        }
        /// <summary>
        /// Builds a new object from the cached inverse through the Frame3d overload, so the result
        /// has an empty name and default flags, and this frame does not change.
        /// </summary>
        public CoordinateFrame GetInverse4d()
        {
            return new CoordinateFrame(FrameInverse4dWithoutOriginShift);
        }

        /// <summary>
        /// Subtracts the origin, then applies the inverse rotation to map a world point into local
        /// coordinates. Example: with origin (1,2,3) and identity axes, the point (4,6,8) becomes
        /// (3,4,5).
        /// </summary>
        public Point3D ConvertToThisFrame(Point3D pt)
        {
            try
            {
                Point3D transformed = new Point3D(pt.X - Frame.Origin.x, pt.Y - Frame.Origin.y, pt.Z - Frame.Origin.z);
                return Frame.rotationMatrixInverse.Rotate(transformed);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// Directions do not depend on position, so only the inverse rotation is applied and the
        /// origin is ignored.
        /// </summary>
        public Vector3D ConvertToThisFrame(Vector3D vec)
        {
            try
            {
                return Frame.rotationMatrixInverse.Rotate(vec);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Turns the angles into a matrix with the EulerRxRypRzpp convention, premultiplies it by
        /// the inverse frame rotation and converts the result back using the same convention.
        /// </summary>
        public RPW ConvertToThisFrame(RPW rollPitchYaw)
        {
            try
            {
                Matrix3d m = Matrix3d.FromEulerAngles(rollPitchYaw, EulerType.EulerRxRypRzpp);
                return ((Frame.RotationMatrix.Inverse()) * m).ToEulerAngles(EulerType.EulerRxRypRzpp);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
           return null;
        }
        /// <summary>
        /// Delegates to Frame. On an exception it returns (null, null), so callers must handle both
        /// null values.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers = false)
        {
            try
            {
                return Frame.AllToReportGridAndHtml();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return (null, null); 
        }
        /// <summary>
        /// Writes the transformation matrix as four rows of four values. The counter advances four
        /// times per pass (0, 4, 8, 12) and the loop stops at 16, so the array must hold at least
        /// 16 entries. After an exception, the rows finished so far are returned.
        /// </summary>
        public string AllToString(string delimiter)
        {
            string result = String.Empty;
            try
            {
                double[] trans = GetTransformationMatrix();
                // Builds a fixed-point format from the display precision setting. For example, a
                // precision of 3 gives "F3", which formats 1 as "1.000".
                string fmt = "F" + MeasureProSetting.MPSettings.DisplayPrecision;
                for (int i = 0; i < 15;)
                {
                    result += trans[i++].ToString(fmt) + delimiter +
                        trans[i++].ToString(fmt) + delimiter +
                        trans[i++].ToString(fmt) + delimiter +
                        trans[i++].ToString(fmt) + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Two nulls are equal and a single null is unequal to anything. Otherwise Equals decides.
        /// </summary>
        public static bool operator ==(API.Globals.CoordinateFrame c1, API.Globals.CoordinateFrame c2)
        {
            if (c1 is not null && c2 is not null)
                return c1.Equals(c2);
            if (c1 is null && c2 is null)
                return true;
            return false;
        }

        /// <summary>
        /// With a non-null left side, the result is the negation of Equals. With a null left side,
        /// it is false only when both sides are null.
        /// </summary>
        public static bool operator !=(API.Globals.CoordinateFrame c1, API.Globals.CoordinateFrame c2)
        {
            if (c1 is not null)
                return !c1.Equals(c2);
            if (c1 is null && c2 is null)
                return false;
            return true;
        }
    }

}
