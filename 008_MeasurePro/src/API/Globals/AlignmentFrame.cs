/*
 * Holds a named 4×4 rigid transform in a Frame3d and attaches display, activity and residual
 * statistics data to it. The constructors build the frame from a name, a matrix, another frame, or
 * an origin plus two directions or three points, orthonormalising the axes themselves. Each
 * constructor catches its own exceptions and logs them, so a failed build still returns an object
 * that keeps whatever was set before the failure. The instance methods compose, invert or reset
 * Frame in place or return transformed points, and the report and string methods format the same
 * matrix for display.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Utilities;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing.Text;
using System.Linq;
using System.Numerics;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.DialoguesModels;

namespace API.Globals
{
    [Serializable]
    public class AlignmentFrame : IAPIDataType, IReportable
    {
        /// <summary>
        /// One shared instance: Inverse, Concatenate, SetIdentity and the Origin and Axes setters
        /// change it in place, so every holder of Identity sees the change.
        /// </summary>
        [NonSerialized][JsonIgnore] public static readonly AlignmentFrame Identity = new AlignmentFrame("Identiity");
        /// <summary>
        /// Frame is the only state that the transform, conversion and formatting methods read, so
        /// replacing it changes all of their results.
        /// </summary>
        public Frame3d Frame { get; set; }

        public bool IsThisActive { get; set; }
        public string DisplayName { get; set; }
        public bool IsVisible { get; set; } = true;
        public bool WasEdited { get; set; }
        public bool IsSavedInProject { get; set; }
        public string DevicePositionName { get; set; } = string.Empty;
        public string AlignmentFrameName { get; set; } = string.Empty;
        public ResidualStatistics ResidualStatistics { get; set; } = new ResidualStatistics();



        private List<double> TransformationMatrix { get; set; } = new List<double>();
        
        /// <summary>
        /// Sets only the frame and the two names; all other flags keep their defaults, with
        /// IsVisible true and IsThisActive false.
        /// </summary>
        public AlignmentFrame(string name)
        {
            try
            {
                
                Frame = new Frame3d();
                AlignmentFrameName = DisplayName = name;
                ResidualStatistics = new ResidualStatistics();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        public AlignmentFrame(Frame3d frame)
        {
            try
            {
                
                Frame = new Frame3d(frame);

                //this needs to be here. Since binary object may not have this filed set 
                ResidualStatistics = new ResidualStatistics();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Makes a copy whose Frame, ResidualStatistics and matrix list are new objects, so later
        /// changes to rhs do not reach it. Both names are taken from rhs.DisplayName, not from
        /// rhs.AlignmentFrameName.
        /// </summary>
        public AlignmentFrame(AlignmentFrame rhs)
        {
            try
            {
                Frame = new Frame3d(rhs.Frame);
                IsThisActive = rhs.IsThisActive;
                AlignmentFrameName = DisplayName = rhs.DisplayName;
                IsVisible = rhs.IsVisible;
                WasEdited = rhs.WasEdited;
                IsSavedInProject = rhs.IsSavedInProject;
                DevicePositionName = rhs.DevicePositionName;
                this.ResidualStatistics = new ResidualStatistics(rhs.ResidualStatistics);
                TransformationMatrix = new List<double>();
                if (rhs.TransformationMatrix != null)
                    foreach (var value in rhs.TransformationMatrix)
                        TransformationMatrix.Add(value);

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Same copy as the one-argument copy constructor, but both names are replaced by the given
        /// name.
        /// </summary>
        public AlignmentFrame(AlignmentFrame rhs, string name)
        {
            try
            {
                Frame = new Frame3d(rhs.Frame);
                IsThisActive = rhs.IsThisActive;
                AlignmentFrameName = DisplayName = name;
                IsVisible = rhs.IsVisible;
                WasEdited = rhs.WasEdited;
                IsSavedInProject = rhs.IsSavedInProject;
                DevicePositionName = rhs.DevicePositionName;
                this.ResidualStatistics = new ResidualStatistics(rhs.ResidualStatistics);
                TransformationMatrix = new List<double>();
                if (rhs.TransformationMatrix != null)
                    foreach (var value in rhs.TransformationMatrix)
                        TransformationMatrix.Add(value);

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Frame3d is built from the 16 values, read row by row as ToString shows. A two-argument
        /// call such as (m, "A") binds to this overload rather than the next one, because no
        /// optional parameter is left out, so IsThisActive stays false.
        /// </summary>
        public AlignmentFrame(double[] matrix4x4, string name = "")
        {
            try
            {
                
                Frame = new Frame3d(matrix4x4);
                AlignmentFrameName = DisplayName = name;
                TransformationMatrix = new List<double>();
                foreach (var value in matrix4x4)
                    TransformationMatrix.Add(value);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Chosen only when the bool is passed explicitly, which is what sets IsThisActive here.
        /// </summary>
        public AlignmentFrame(double[] matrix4x4, string name, bool isActive = true)
        {
            try
            {
                Frame = new Frame3d(matrix4x4);
                AlignmentFrameName = DisplayName = name;
                IsThisActive = isActive;
                TransformationMatrix = new List<double>();
                foreach (var value in matrix4x4)
                    TransformationMatrix.Add(value);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Frame gets its own copy of f, so later changes to f do not move this frame.
        /// </summary>
        public AlignmentFrame(Frame3d f, string name)
        {
            try
            {
                
                Frame = f.Copy();
                AlignmentFrameName = DisplayName = name;
                TransformationMatrix = new List<double>();
                foreach (var value in f.GetDoubleMatrix())
                    TransformationMatrix.Add(value);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Builds X along v1, Z along v1×v2, and Y as Z×X. For example, v1=(1,0,0) and v2=(1,1,0)
        /// give Z=(0,0,1) and Y=(0,1,0). Y lies in the plane of v1 and v2, on the same side as v2.
        /// </summary>
        public AlignmentFrame(Point3D p, SpatialVector3d v1, SpatialVector3d v2, string name)
        {
            try
            {
                Frame = new Frame3d();
                // The exception is caught below, so parallel input leaves the default Frame and
                // never assigns a name: DisplayName stays null and AlignmentFrameName stays empty.
                if (v1.IsParallelTo(v2)) throw new Exception("Vectors are parallel");
                v1 = v1.Normalized; v2 = v2.Normalized;
                SpatialVector3d v3 = v1.Cross(v2).Normalized;
                v2 = v3.Cross(v1).Normalized; //Ensure vectors are perpendicular, regardless of angle between them.

                Origin = new Point3D(p);
                Axes = new Matrix3d(v1.ToMathVector(), v2.ToMathVector(), v3.ToMathVector(), false); //This matrix will be orthonormal by this construction.
                AlignmentFrameName = DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Origin is p1, X points toward p2, and Y lies in the plane of the three points on p3's
        /// side. For example, p1=(0,0,0), p2=(2,0,0) and p3=(1,3,0) give X=(1,0,0), Y=(0,1,0) and
        /// Z=(0,0,1).
        /// </summary>
        public AlignmentFrame(Point3D p1, Point3D p2, Point3D p3, string name)
        {
            try
            {
                Frame = new Frame3d();
                SpatialVector3d v1 = new SpatialVector3d(p1, p2);
                SpatialVector3d v2 = new SpatialVector3d(p1, p3);
                // Collinear or coincident points end here; the catch logs the message and the
                // object keeps the default Frame with no name.
                if (v1.IsParallelTo(v2)) throw new Exception("Points are collinear");
                v1 = v1.Normalized; v2 = v2.Normalized;
                SpatialVector3d v3 = v1.Cross(v2).Normalized;
                v2 = v3.Cross(v1).Normalized; //Ensure vectors are perpendicular, regardless of angle between them.

                Origin = new Point3D(p1);
                Axes = new Matrix3d(v1.ToMathVector(), v2.ToMathVector(), v3.ToMathVector(), false); //This matrix will be orthonormal by this constructrion.
                AlignmentFrameName = DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        public AlignmentFrame(Point3D p, double[] d1, double[] d2, string name)
        {
            try
            {
                Frame = new Frame3d();
                SpatialVector3d v1 = new SpatialVector3d(d1);
                SpatialVector3d v2 = new SpatialVector3d(d2);
                if (v1.IsParallelTo(v2)) throw new Exception("Vectors are parallel");
                // v2 does not need normalising here, because only the direction of v1×v2 is used
                // and it is normalised right after.
                v1 = v1.Normalized;
                SpatialVector3d v3 = v1.Cross(v2).Normalized;
                v2 = v3.Cross(v1).Normalized; //Ensure vectors are perpendicular, regardless of angle between them.

                Origin = new Point3D(p);
                Axes = new Matrix3d(v1.ToMathVector(), v2.ToMathVector(), v3.ToMathVector(), false); //This matrix will be orthonormal by this construction.
                AlignmentFrameName = DisplayName = name;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Returns 16 values row by row, taken fresh from Frame on each call.
        /// </summary>
        public double[] GetTransformationMatrix() => Frame.GetDoubleMatrix();
        public double[] GetTransformationMatrixTranspose() => Frame.GetDoubleMatrixTranspose();

        /// <summary>
        /// Carries over only the name, Frame, IsThisActive and ResidualStatistics. A null
        /// ResidualStatistics becomes an empty one, and the visibility, edit, save and device
        /// fields keep their defaults.
        /// </summary>
        public AlignmentFrame Copy()
        {
            var value = new AlignmentFrame(DisplayName);
            try
            {
                value.Frame = new Frame3d(Frame);
                value.IsThisActive = IsThisActive;
                if (this.ResidualStatistics != null)
                {
                    value.ResidualStatistics = new ResidualStatistics(this.ResidualStatistics);

                }
                else
                {
                    value.ResidualStatistics = new ResidualStatistics();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return value;
        }

        [JsonIgnore] //Moving away from origin and axes, to using the transformation matrix.
        public Point3D Origin
        {
            get { return new Point3D(Frame.Origin.x, Frame.Origin.y, Frame.Origin.z); }
            // Writes straight into Frame, so every frame that shares this Frame3d sees the new
            // origin.
            set
            {
                Frame.Origin = value.ToMathVector; 
            }
        }
        [JsonIgnore]
        public Matrix3d Axes
        {
            get { return Frame.RotationMatrix; }
            set
            {
                // A non-orthogonal matrix throws here. Inside the constructors that throw is
                // caught and logged, so the frame keeps its previous axes.
                if (value.IsOrthogonal)
                {
                    Frame.RotationMatrix = new Matrix3d(value);
                }
                else throw new ArgumentException("The matrix is not orthogonal");
            }
        }
        [JsonIgnore]
        public Vector3D AxisX => Frame.X; 
        [JsonIgnore]
        public Vector3D AxisY => Frame.Y;
        [JsonIgnore]
        public Vector3D AxisZ => Frame.Z;

        public void UpdateResidualStatistics(ResidualStatistics residualStatistics)
        {
            try
            {
                this.ResidualStatistics = new ResidualStatistics(residualStatistics);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }


        public void Concatenate(AlignmentFrame newAlignemntFrame)
        {
            try
            {
                // Multiplies this frame by the argument's frame, with this frame on the left, and
                // stores the result in this frame. The argument is left unchanged.
                Frame.Multiply(newAlignemntFrame.Frame);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Replaces this frame with the inverse of this frame multiplied by newAlignmentFrame.
        /// inverse currentFrameTransformationMatrix * newAlignmentFrame
        /// </summary>
        /// <param name="newAlignemntFrame"></param>
        public void InverseMultiply(AlignmentFrame newAlignemntFrame)
        {
            try
            {
                Frame3d f = this.Frame.Inverse();             // get inverse of current transformation matrix
                f.Multiply(newAlignemntFrame.Frame);          // Multiply with newAlignmentFrame
                Frame = f;                                    // Set current transformation matrix to new one
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Inverts in place and returns this same instance, so the caller's original frame is
        /// changed too. GetInverse leaves it as it was.
        /// </summary>
        public AlignmentFrame Inverse()
        {
            this.Frame = Frame.Inverse();
            return this;
        }
        /// <summary>
        /// The new frame carries only the inverted Frame and empty statistics, with no name.
        /// </summary>
        public AlignmentFrame GetInverse()
        {
            return new AlignmentFrame(Frame.Inverse());
        }
        public void Concatenate(double[] transformationMatrix)
        {
            try
            {
                // Wraps the 16 values in a temporary unnamed frame, then multiplies with the
                // current frame on the left, as in the other Concatenate.
                Frame = Frame * (new AlignmentFrame(transformationMatrix)).Frame;
            }
            catch(Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Applies the full transform, rotation and origin shift, to the point.
        /// </summary>
        public Point3D ConvertToThisFrame(Point3D point3D) => Frame * point3D;

        /// <summary>
        /// Recomputes the inverse on every call; the result maps points the opposite way from
        /// ConvertToThisFrame.
        /// </summary>
        public Point3D ConvertToThisFrameInverse(Point3D point3D)=> Frame.Inverse() * point3D;
        public Point3D ConvertToThisFrameInverseWoShift(Point3D point3D)=> Frame.InverseWithoutOriginShift() * point3D;

        /// <summary>
        /// Passes only the vector's raw values through Frame.Rotate, so no origin shift is added,
        /// as fits a direction.
        /// </summary>
        public SpatialVector3d RotateToThisFrame(SpatialVector3d spatialVector3D) => 
            new SpatialVector3d(Frame.Rotate(spatialVector3D.val));
        public void SetIdentity()
        {
            try
            {

                Frame = new Frame3d();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// obj is typed object, so the user-defined == does not apply here and C# compares
        /// references. Two distinct frames with the same matrix are therefore unequal;
        /// AreFrameEquals compares the values instead.
        /// </summary>
        public override bool Equals(object obj)
        {
            return this == obj;
        }
        /// <summary>
        /// Compares the matrices within the tolerance EpsilonEqual uses. Returns false if the
        /// comparison throws, for example when rhs is null.
        /// </summary>
        public bool AreFrameEquals(AlignmentFrame rhs)
        {
            bool ret = false;
            try
            {
                ret = this.Frame.EpsilonEqual(rhs.Frame);
            }
            catch(Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Equal references share a DisplayName, so equal frames always get the same hash.
        /// </summary>
        public override int GetHashCode() { return DisplayName.GetHashCode(); }

        /// <summary>
        /// Prints the 16 values as four rows, each field 10 characters wide with 5 significant
        /// digits; for example, 0.123456 prints as "   0.12346".
        /// </summary>
        public override string ToString()
        {
            StringBuilder stringBuilder = new StringBuilder();
            string newline = Environment.NewLine;
            stringBuilder.Append("AlignmentFrame: "+ this.DisplayName + newline);
            double[] transforMatrix = this.GetTransformationMatrix();
            stringBuilder.Append($"row1 ->  ({transforMatrix[0],10:g5}, {transforMatrix[1],10:g5}, {transforMatrix[2],10:g5}, {transforMatrix[3],10:g5})" + newline);
            stringBuilder.Append($"row2  -> ({transforMatrix[4],10:g5}, {transforMatrix[5],10:g5}, {transforMatrix[6],10:g5}, {transforMatrix[7],10:g5})" + newline);
            stringBuilder.Append($"row3  -> ({transforMatrix[8],10:g5}, {transforMatrix[9],10:g5}, {transforMatrix[10],10:g5}, {transforMatrix[11],10:g5})" + newline);
            stringBuilder.Append($"row4  -> ({transforMatrix[12],10:g5}, {transforMatrix[13],10:g5}, {transforMatrix[14],10:g5}, {transforMatrix[15],10:g5})");
            return stringBuilder.ToString();
        }


        /// <summary>
        /// Stacks the frame grid in row 0 and the residual grid in row 1, and joins their HTML in
        /// the same order. Without statistics, or when the statistics give no grid, only the frame
        /// part is returned. (null, null) is returned if anything throws.
        /// </summary>
        public (Grid, string) AllToReportGridAndHtml(bool verticalOrHorizontal, bool combineWithOthers=false)
        {
            try
            {
                if (this.ResidualStatistics != null)
                {
                    var (frameGrid, frameStr) = Frame.AllToReportGridAndHtml();
                    frameGrid.Margin = new Thickness(0, 0, 0, 2);
                    var (residualGrid, residualStr) = this.ResidualStatistics.AllToReportGridAndHtml(verticalOrHorizontal,false);

                    // The inner null test below always passes, because this branch is only entered
                    // when residualGrid is not null.
                    if (residualGrid != null)
                    {
                        residualGrid.Margin = new Thickness(0, 0, 0, 2);
                        var tempGrid = new Grid();
                        var tempStr = "";
                        tempGrid.RowDefinitions.Add(new RowDefinition());
                        MeasureProUtilities.AddItemToGrid(tempGrid, frameGrid, 0, 0);
                        tempStr += frameStr;

                        tempGrid.RowDefinitions.Add(new RowDefinition());
                        if (residualGrid != null)
                        {
                            MeasureProUtilities.AddItemToGrid(tempGrid, residualGrid, 1, 0);
                            tempStr += residualStr;
                        }
                        return (tempGrid, tempStr);
                    }
                    return (frameGrid, frameStr);
                }
                return Frame.AllToReportGridAndHtml();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return (null, null);
        }
        /// <summary>
        /// Writes one line per matrix row. The first three values of each row use the orientation
        /// precision and the fourth uses the general display precision; for example, a setting of 3
        /// gives the format "F3".
        /// </summary>
        public string AllToString(string delimiter = ",")
        {
            var stringBuilder = string.Empty;
            try
            {
                var transforMatrix = GetTransformationMatrix();

                var displayPrecision = "F" + MeasureProSetting.MPSettings.DisplayPrecision;
                var displayPrecisionO = "F" + MeasureProSetting.MPSettings.DisplayPrecisionOrientation;
                // Each pass reads four values and advances i by 4, so i is 0, 4, 8 and 12, and the
                // loop ends at 16 after exactly four rows.
                for (var i = 0; i < 15;)
                {
                    stringBuilder += transforMatrix[i++].ToString(displayPrecisionO) + delimiter
                        + transforMatrix[i++].ToString(displayPrecisionO) + delimiter
                        + transforMatrix[i++].ToString(displayPrecisionO) + delimiter
                        + transforMatrix[i++].ToString(displayPrecision) + Environment.NewLine;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return stringBuilder;
        }

        /// <summary>
        /// Two non-null frames go through Equals, which compares references, so == is true only for
        /// the same instance or for two nulls.
        /// </summary>
        public static bool operator ==(AlignmentFrame c1, AlignmentFrame c2)
        {
            if (c1 is not null && c2 is not null) // if they are both not null, compare them
                return c1.Equals(c2);

            if (c1 is null && c2 is null) // if both are null, return true because they are the same
                return true;
            return false; // if only one of them is null, return false
        }
        /// <summary>
        /// When c1 is not null, a null c2 makes Equals false, so != returns true.
        /// </summary>
        public static bool operator !=(AlignmentFrame c1, AlignmentFrame c2)
        {
            if (c1 is not null) // if c1 is not null, return the not equals result
                return !c1.Equals(c2);

            if (c1 is null && c2 is null)// if c1 is null and c2 is null, return false because they are the same
                return false;
            return true;// if only c1 is null, return true
        }
    }
}
