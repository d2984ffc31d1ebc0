/*
 * Turns named measured features, raw geometry or a matrix file into a coordinate-frame
 * transformation and, for some entry points, registers it as a new frame. Features are resolved
 * from the tree, and planes and lines are built where needed. The geometry is handed to
 * pointcloud_processing_, which writes a 16-value matrix into an array the caller supplies. The
 * command-level methods report their outcome through MeasureProCommandManager.CommandFinished.
 * Failures surface as message boxes and log entries rather than as thrown exceptions, because each
 * method catches everything it calls. A helper also copies saved frame files into a new project.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Threading;
using System.Reflection;
using Newtonsoft.Json.Linq;
using System.Windows;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Align The Coordinate System With A Method Of Alignment.
        /// </summary>
        /// <param name="measured_points_names"></param>
        /// <param name="reference_points_names"></param>
        /// <param name="transformation_matrix"></param>
        /// <returns></returns>
        public int Align321(List<string> measured_points_names, List<string> reference_points_names, double[] transformation_matrix)
        {
            // The return value does not carry the alignment result: every path that reaches the
            // end returns MP_TASK_SUCCESS. Callers learn about failure from the CommandFinished
            // flag and the message box, or from the -1 returned when a name cannot be resolved.
            try
            {
                Utilities.ErrorHandle.LogError.logger.Info("Input Details: measured_points_names: " + measured_points_names.ToString2(",") + ", reference_points_names: " + reference_points_names.ToString2(","));
                /// initialize variables.
                List<PointFeature> measured_points = new List<PointFeature>();
                List<PointFeature> reference_points = new List<PointFeature>();
                // Holds the error code from the alignment call, which is compared against
                // MP_TASK_SUCCESS below.
                int result = 0;
                /// get point features.
                foreach (string feat_name in measured_points_names)
                {
                    // Each name is looked up in order, and the first miss returns -1 at once. That
                    // early return skips the CommandFinished report and the HideAnimation call
                    // further down.
                    API.Globals.PointFeature? point_feat = GetPointFeature(feat_name);
                    if (point_feat == null)
                    {
                        /// point was not found.
                        return -1;
                    }
                    else
                    {
                        measured_points.Add(point_feat);
                    }
                }
                // Reference names are resolved the same way and in the same order, so the Nth
                // reference point pairs with the Nth measured point as far as list position goes.
                foreach (string feat_name in reference_points_names)
                {
                    API.Globals.PointFeature? point_feat = GetPointFeature(feat_name);
                    if (point_feat == null)
                    {
                        /// point was not found.
                        return -1;
                    }
                    else
                    {
                        reference_points.Add(point_feat);
                    }
                }
                /// form 3-2-1 out of the points and align.
                result = pointcloud_processing_.Start321AlignementFunc(measured_points, reference_points, transformation_matrix);
                // A non-success code only shows a message here. Execution continues to the
                // CommandFinished report, which records the failure through its boolean flag.
                if (result != (int)Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    /// function failed show error.
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "Align321");
                }
                // The original names and the matrix array are recorded as command arguments, with
                // success taken from the comparison of the result against MP_TASK_SUCCESS.
                MeasureProCommandManager.CommandFinished("3-2-1 Alignment", new object[] { measured_points_names, reference_points_names, transformation_matrix }, result == (int)Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "Align321");
                // On an exception the overload without arguments is used, so no inputs are
                // recorded for the failed command.
                MeasureProCommandManager.CommandFinished("3-2-1 Alignment", false);
            }
            // Runs after both the normal and the exception path, but not after the -1 early
            // returns above.
            Views.LoadingAnimationModel.Instance.HideAnimation();
            return (int)Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Align The Coordinate System With A Method Of Alignment.
        /// </summary>
        /// <param name="plane"></param>
        /// <param name="line"></param>
        /// <param name="point"></param>
        /// <param name="axisForAlignment"></param>
        /// <param name="transformation_matrix"></param>
        /// <param name="axisInverses"></param>
        /// <returns></returns>
        public bool AlignPLP(API.Globals.Plane3d plane, API.Globals.Segment3d line, API.Globals.Point3D point, Wrappers.AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null)
        {
            try
            {
                // The matrix array is passed straight through, so whatever the processing call
                // writes into it reaches the caller. AlignPLPTh relies on this by reading the
                // array after the call.
                return pointcloud_processing_.AlignPlaneLinePointFunc(plane, line, point, axisForAlignment, transformation_matrix, axisInverses);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProConstructFrameHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AlignPLP");
            }
            // Reached only when the processing call threw. The message box for that case uses the
            // construct-frame title rather than the alignment title.
            return false;
        }

        /// <summary>
        /// Align The Coordinate System With A Method Of Alignment.
        /// </summary>
        /// <param name="planeName"></param>
        /// <param name="lineName"></param>
        /// <param name="pointName"></param>
        /// <param name="axisForAlignment"></param>
        /// <param name="axisInverses"></param>
        /// <param name="alignmentInfo"></param>
        /// <returns></returns>
        public Utilities.ErrorHandle.MPError.ErrorCode AlignPLPTh(string planeName, string lineName, string pointName, Wrappers.AxisForAlignment axisForAlignment, InverseAlignmentAxis axisInverses = null, AlignmentInfo? alignmentInfo = null)
        {
            // Starts as failed; only the AddFrameToDevicePosition result or the AddToTree-false
            // branch changes it. Every other path, including a NaN matrix or a missing feature,
            // reports failure.
            Utilities.ErrorHandle.MPError.ErrorCode returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Rejects AxisForAlignment.None before any lookup. This path returns without
                // calling ExitCurrentModeFunc.
                if (axisForAlignment == Wrappers.AxisForAlignment.None)
                {
                    /// Show User Error That No Function Was Chosen.
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " " + MeasurePro.Properties.Resources.PopUpPleaseChooseAxisForAlignment,
                        MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "AlignPLPTh");
                    MeasureProCommandManager.CommandFinished("Align Plane-Line-Point", false);
                    return returnVal;
                }
                // Each lookup uses an 'as' cast, so a name that resolves to a feature of a
                // different type becomes null. That case is handled like a missing feature.
                API.Globals.Plane3d? plane = GetFeature(planeName) as API.Globals.Plane3d;
                API.Globals.Segment3d? line = GetFeature(lineName) as API.Globals.Segment3d;
                API.Globals.PointFeature? point = GetFeature(pointName) as API.Globals.PointFeature;
                if (plane != null && line != null && point != null)
                {
                    // Identity start value; it stays untouched if the processing call does not
                    // write to it.
                    double[] transformation_matrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                    // The point feature contributes only its Center. When inverse flags are given
                    // they are flattened to a three-element array in X, Y, Z order.
                    if (pointcloud_processing_.AlignPlaneLinePointFunc(plane, line, point.Center, axisForAlignment, transformation_matrix,
                        axisInverses == null ? null : new int[] { axisInverses.X, axisInverses.Y, axisInverses.Z }))
                    {
                        // The processing call can report success and still produce NaN or infinite
                        // entries, for example from degenerate input geometry. Such a matrix is
                        // refused here and returnVal stays failed.
                        if (Utilities.MeasureProUtilities.IsNanOrInfinity(transformation_matrix))
                        {
                            Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " " + MeasurePro.Properties.Resources.PopUpPleaseCheckTheMeasuredFeatures, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle,
        MessageBoxButton.OK, MessageBoxImage.Hand, false, "AlignPLPTh");
                            Utilities.ErrorHandle.LogError.logger.Error("transformation_matrix contains NAN or Inf" + transformation_matrix.ToString());
                        }
                        else
                        {
                            // A null alignmentInfo is replaced with a default. The default object
                            // is the one later recorded in CommandFinished.
                            if (alignmentInfo == null)
                            {
                                alignmentInfo = new AlignmentInfo("Alignment", false, true, true, true);
                            }
                            // Only AddToTree decides whether a frame is created; the other
                            // constructor flags are left to AddFrameToDevicePosition.
                            if (alignmentInfo.AddToTree)
                            {
                                returnVal = AddFrameToDevicePosition(transformation_matrix, alignmentInfo);
                            }
                            else
                            {
                                // Without a tree entry the matrix is only exposed to scripting.
                                // Each of the 16 values is stored under the variable name "Matrix"
                                // in array order.
                                returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                                foreach (double item in transformation_matrix)
                                    MainWindowModel.ScriptHandle.StoreVariable("Matrix", item);
                                // This return skips both the CommandFinished report and
                                // ExitCurrentModeFunc below, unlike the tree path.
                                return returnVal;
                            }
                        }
                    }
                    else
                    {
                        /// function failed show error.
                        Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AlignPLPTh");
                    }
                }
                else
                {
                    // A missing feature is only logged, with no message box. returnVal stays
                    // failed and the flow still reaches CommandFinished.
                    Utilities.ErrorHandle.LogError.logger.Error("One of Imput Feature Not Found. Plane Feature Name: " + planeName + ", Line Feature Name: " + lineName + ", Point Feature Name: " + pointName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AlignPLPTh");
            }
            // Records the names, the axis choice and the possibly defaulted alignmentInfo, so a
            // recorded command can be replayed with the same inputs.
            MeasureProCommandManager.CommandFinished("Align Plane-Line-Point", new object[] { planeName, lineName, pointName, axisForAlignment, alignmentInfo }, returnVal == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS);
            // Leaves the current interaction mode after every path that reaches here, whether it
            // succeeded, failed or threw.
            MainWindowModel.ExitCurrentModeFunc(false);
            return returnVal;
        }

        /// <summary>
        /// Align The Coordinate System With 6 Points. 3 For Plane And 2 For Rotation longer means better holding.
        /// Then 1 For Location.
        /// </summary>
        /// <param name="measured_points"></param>
        /// <param name="axisForAlignment">The Axes To Align With.</param>
        /// <param name="transformation_matrix"></param>
        public void ConstructFrame321(List<API.Globals.PointFeature> measured_points, Wrappers.AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null)
        {
            try
            {
                // The work runs on a new thread, and this method returns before it finishes. The
                // boolean result of ConstructFrame321Th is discarded, and the caller's
                // transformation_matrix is written on that thread with nothing here signalling
                // completion.
                Thread constructFrame321Thread = new Thread(() => ConstructFrame321Th(measured_points, axisForAlignment, transformation_matrix, axisInverses));
                constructFrame321Thread.Start();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Only failures in creating or starting the thread land here; errors inside the
                // thread are handled in ConstructFrame321Th.
                MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("3-2-1 Alignment", false);
            }
        }

        /// <summary>
        /// Align The Coordinate System With 6 Points. 3 For Plane And 2 For Rotation longer means better holding.
        /// Then 1 For Location.
        /// </summary>
        /// <param name="measured_points"></param>
        /// <param name="axisForAlignment">The Axes To Align With.</param>
        /// <param name="transformation_matrix"></param>
        public bool ConstructFrame321Th(List<API.Globals.PointFeature> measured_points, Wrappers.AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null)
        {
            try
            {
                // Exactly six points are expected: indices 0 to 2 define the plane, 3 and 4 the
                // line, and 5 the origin. Any other count is logged and returns false without a
                // message box.
                if (measured_points.Count != 6)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("size is wrong. points size: " + measured_points.Count);
                    return false;
                }
                // The plane is fitted from the names of the first three points, not from the
                // PointFeature objects passed in.
                List<string> featNames = new List<string>(3) { measured_points[0].FeatureDetails.FeatureName, measured_points[1].FeatureDetails.FeatureName, measured_points[2].FeatureDetails.FeatureName };
                // If FitPlane returns null, reading Normal below throws. The catch then shows the
                // failure message and the method returns false.
                API.Globals.Plane3d? planeFeature = MainWindowModel.FitPlane("plane", API.Globals.FittingType.BestFit, 0, featNames, true, new API.Globals.FeatureOffsets());
                /// form line out of line-like construction points.
                API.Globals.Segment3d line = new API.Globals.Segment3d(measured_points[3].Center, measured_points[4].Center);
                // The plane normal serves as the first direction and the axis of the line from
                // point 3 to point 4 as the second. Point 5's center becomes the origin. For
                // example, points on the table top give the normal, and two points along an edge
                // give the in-plane direction.
                return pointcloud_processing_.ConstructFrameLineLinePointFunc(planeFeature.Normal.ToMathVector(), line.Axis,
                    measured_points[5].Center, axisForAlignment, transformation_matrix, axisInverses);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Alignment procedure failed with exception: " + ex.Message, "MeasurePro Construct Frame Handle", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConstructFrame321Th");
            }
            // Reached only after an exception. The wrong-count case returned false earlier.
            return false;
        }

        /// <summary>
        /// Align The Coordinate System with 1 plane 2 lines and 1 point. The 2 Lines Are For Rotation To Secure the axises as much as possible.
        /// then the point adds the origin.
        /// </summary>
        /// <param name="line1"></param>
        /// <param name="line2"></param>
        /// <param name="point"></param>
        /// <param name="axisForAlignment"></param>
        /// <param name="transformation_matrix"></param>
        /// <param name="axisInverses"></param>
        /// <returns></returns>
        public bool ConstructFrame3FeatsTh(API.Globals.Vector3D line1, API.Globals.Vector3D line2, API.Globals.Point3D point, Wrappers.AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null)
        {
            try
            {
                // Unlike the point-based variants, both directions and the origin are passed
                // straight to the same processing function, with no feature lookup or fitting.
                return pointcloud_processing_.ConstructFrameLineLinePointFunc(line1, line2, point, axisForAlignment, transformation_matrix, axisInverses);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Alignment procedure failed with exception: " + ex.Message, "MeasurePro Construct Frame Handle", System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConstructFrame3FeatsTh");
            }
            // False here means an exception occurred; a false result from the processing call is
            // returned above as is.
            return false;
        }

        /// <summary>
        /// Align The Coordinate System With 3 Points, create a plane and a line with first 2 and do a rigid transformation 
        /// and Translate To The First Point, longer means better holding.
        /// </summary>
        /// <param name="points"></param>
        /// <param name="axisForAlignment">The Axes To Align With.</param>
        /// <param name="transformation_matrix"></param>
        public bool ConstructFrame3PointsTh(List<API.Globals.PointFeature> points, Wrappers.AxisForAlignment axisForAlignment, double[] transformation_matrix, int[] axisInverses = null)
        {
            try
            {
                // Exactly three points are required; any other count is logged and returns false.
                if (points.Count != 3)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("size is wrong. points size: " + points.Count);
                    return false;
                }
                List<string> featNames = new List<string>(3) { points[0].FeatureDetails.FeatureName, points[1].FeatureDetails.FeatureName, points[2].FeatureDetails.FeatureName };
                // As in ConstructFrame321Th, the plane comes from the three points' names, and a
                // null fit ends in the catch block.
                API.Globals.Plane3d? planeFeature = MainWindowModel.FitPlane("plane", API.Globals.FittingType.BestFit, 0, featNames, true, new API.Globals.FeatureOffsets());
                /// form line out of line-like construction points.
                API.Globals.Segment3d line = new API.Globals.Segment3d(points[0].Center, points[1].Center);
                // All three points set the plane normal, points 0 and 1 give the second direction,
                // and point 0 is also the origin. The frame therefore sits on the first point,
                // with one axis toward the second.
                return pointcloud_processing_.ConstructFrameLineLinePointFunc(planeFeature.Normal.ToMathVector(), line.Axis,
                    points[0].Center, axisForAlignment, transformation_matrix, axisInverses);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProConstructFrameHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConstructFrame3PointsTh");
            }
            return false;
        }

        /// <summary>
        /// Fit 2 sets of 3D points to match where the reference points can be as many points as the plane has.
        /// </summary>
        /// <param name="reference_points"></param>
        /// <param name="measured_points"></param>
        /// <param name="residualStatistics"></param>
        /// <param name="transformation_matrix">the matrix we will align with.</param>
        /// <param name="weights">The weights for the measured points.</param>
        /// <param name="autoCalculateScale"></param>
        /// <param name="scale"></param>
        /// <param name="dof"></param>
        /// <returns>true if success</returns>
        public Utilities.ErrorHandle.MPError.ErrorCode BestFitPointsSet(List<API.Globals.Point3D> reference_points, List<API.Globals.Point3D> measured_points, API.Globals.ResidualStatistics residualStatistics,
    double[] transformation_matrix, List<API.Globals.Point3D> weights, bool autoCalculateScale, ref double scale, Wrappers.DoF dof = Wrappers.DoF.All)
        {
            // Stays failed if the processing call throws; otherwise it holds that call's own error
            // code.
            Utilities.ErrorHandle.MPError.ErrorCode returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // scale is passed by ref, so any value the processing call writes back reaches the
                // caller. residualStatistics and transformation_matrix are objects the callee may
                // fill in.
                returnVal = pointcloud_processing_.BestFitPointSetFunc(reference_points, measured_points, residualStatistics, transformation_matrix, weights, autoCalculateScale, ref scale, dof);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "BestFitPointsSet");
            }
            // Runs on both the success and the exception path.
            Views.LoadingAnimationModel.Instance.HideAnimation();
            return returnVal;
        }

        /// <summary>
        /// Fit 2 sets of 3D points to match where the reference points can be as many points as the plane has.
        /// </summary>
        /// <param name="reference_points"></param>
        /// <param name="measured_points"></param>
        /// <param name="residualStatistics"></param>
        /// <param name="transformation_matrix">the matrix we will align with.</param>
        /// <param name="weights">The weights for the measured points.</param>
        /// <param name="autoCalculateScale"></param>
        /// <param name="scale"></param>
        /// <param name="dof"></param>
        /// <returns>true if success</returns>
        public Utilities.ErrorHandle.MPError.ErrorCode BestFitPointsSet(Dictionary<string, API.Globals.Point3D> reference_points, Dictionary<string, API.Globals.Point3D> measured_points, API.Globals.ResidualStatistics residualStatistics,
double[] transformation_matrix, List<API.Globals.Point3D> weights, bool autoCalculateScale, ref double scale, Wrappers.DoF dof = Wrappers.DoF.All)
        {
            // Same flow as the list overload, except that points arrive keyed by name. How keys
            // are paired is left to BestFitPointSetFunc.
            Utilities.ErrorHandle.MPError.ErrorCode returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                returnVal = pointcloud_processing_.BestFitPointSetFunc(reference_points, measured_points, residualStatistics, transformation_matrix, weights, autoCalculateScale, ref scale, dof);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "BestFitPointsSet");
            }
            // Runs on both the success and the exception path.
            Views.LoadingAnimationModel.Instance.HideAnimation();
            return returnVal;
        }

        /// <summary>
        /// Retained Data Option For New Frames When Beginning A New Project.
        /// </summary>
        /// <param name="newProjectDataRetentionEnum"></param>
        /// <returns></returns>
        public List<string> AlignmentNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath)
        {
            // The enum argument is only logged; every call retains all frames regardless of its
            // value.
            List<string> frames = new List<string>();
            try
            {
                Utilities.ErrorHandle.LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum);
                // Names are added before any file is copied, so a copy failure partway through
                // still returns the full name list built here.
                frames.AddRange(GetAllCoordinateSystemFrameNamesFromTreeview());
                // Reads the frame names from the tree a second time for the copy loop.
                foreach (var frame in GetAllCoordinateSystemFrameNamesFromTreeview())
                {
                    // Each frame is stored as <name>.apimpali under a Data folder. The file is
                    // copied from the autosave location to the same relative place under the new
                    // project path.
                    string currentPath = System.IO.Path.Combine(System.IO.Path.Combine(AutoSaveDirectory, "Data"), frame + ".apimpali");
                    string newPath = System.IO.Path.Combine(System.IO.Path.Combine(newProjectPath, "Data"), frame + ".apimpali");
                    Utilities.MeasureProUtilities.CopyFile(currentPath, newPath);
                }
                return frames;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached only after an exception; returns whatever names were gathered before it.
            return frames;
        }

        /// <summary>
        /// Reads the first three rows of a 4x4 matrix from a text file and adds the result as a
        /// frame. Each file line fills four consecutive array entries, so the last four keep the
        /// identity values 0, 0, 0, 1. Early format or parse failures return MP_FILE_FORMAT_WRONG
        /// without a CommandFinished report; only the tree step and the outer catch report the
        /// command.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode AlignWithMatrix(string fileName, AlignmentInfo alignmentInfo)
        {
            Utilities.ErrorHandle.MPError.ErrorCode returnVal = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                double[] transformation_matrix = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };

                // An empty or null name returns the format error silently, with no message box.
                if (string.IsNullOrEmpty(fileName))
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;

                // A missing file shows a message box and then returns the same format-error code
                // as a malformed file.
                if (!System.IO.File.Exists(fileName))
                {
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpFileNotFoundChosenFile + " " + fileName, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Question, false, "AlignWithMatrix");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                }

                // Comma, semicolon, space and tab all separate values, and empty entries are
                // dropped. For example, "1, 0;0\t12.5" yields 1, 0, 0 and 12.5. A decimal comma
                // such as "1,5" splits into two values.
                char[] delimiterChars = { ',', ';', ' ', '\t' };
                // Shown before reading; each early return below hides it explicitly because those
                // returns bypass the final HideAnimation.
                Views.LoadingAnimationModel.Instance.ShowAnimation();
                // The reader is disposed when the method exits, including on every early return.
                using var reader = new System.IO.StreamReader(fileName);
                try
                {
                    string line = reader.ReadLine();
                    if (line == null)
                    {
                        Utilities.ErrorHandle.LogError.logger.Warn("Line 1 Is Null");
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                    }

                    // Fewer than four values is rejected; extra values on a line are ignored.
                    string[] words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < 4)
                    {
                        Utilities.ErrorHandle.LogError.logger.Warn("Line 1 Size Is Not 4. Line: " + line);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                    }
                    // Invariant culture requires a dot as the decimal separator. A non-numeric
                    // token throws FormatException, which is caught below and reported as a parse
                    // failure.
                    transformation_matrix[0] = Convert.ToDouble(words[0], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[1] = Convert.ToDouble(words[1], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[2] = Convert.ToDouble(words[2], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[3] = Convert.ToDouble(words[3], System.Globalization.CultureInfo.InvariantCulture);


                    // The second file line fills entries 4 to 7 with the same checks.
                    line = reader.ReadLine();
                    if (line == null)
                    {
                        Utilities.ErrorHandle.LogError.logger.Warn("Line 2 Is Null");
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                    }
                    words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < 4)
                    {
                        Utilities.ErrorHandle.LogError.logger.Warn("Line 2 Size Is Not 4. Line: " + line);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                    }
                    transformation_matrix[4] = Convert.ToDouble(words[0], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[5] = Convert.ToDouble(words[1], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[6] = Convert.ToDouble(words[2], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[7] = Convert.ToDouble(words[3], System.Globalization.CultureInfo.InvariantCulture);

                    // The third file line fills entries 8 to 11. A fourth line, if present, is
                    // never read.
                    line = reader.ReadLine();
                    if (line == null)
                    {
                        Utilities.ErrorHandle.LogError.logger.Warn("Line 3 Is Null");
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                    }
                    words = line.Split(delimiterChars, StringSplitOptions.RemoveEmptyEntries);
                    if (words.Length < 4)
                    {
                        Utilities.ErrorHandle.LogError.logger.Warn("Line 3 Size Is Not 4. Line: " + line);
                        Views.LoadingAnimationModel.Instance.HideAnimation();
                        return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                    }
                    transformation_matrix[8] = Convert.ToDouble(words[0], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[9] = Convert.ToDouble(words[1], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[10] = Convert.ToDouble(words[2], System.Globalization.CultureInfo.InvariantCulture);
                    transformation_matrix[11] = Convert.ToDouble(words[3], System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception ex)
                {
                    // Any parse or read error inside the reading block ends here with the
                    // format-error code, skipping the frame creation.
                    Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCouldNotParseTheFile, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AlignWithMatrix");
                    Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                    Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_FILE_FORMAT_WRONG;
                }
                // A null alignmentInfo gets the same default used by AlignPLPTh.
                if (alignmentInfo == null)
                {
                    alignmentInfo = new AlignmentInfo("Alignment", false, true, true, true);
                }
                // Unlike AlignPLPTh, this path has no AddToTree branch and no NaN check; the
                // parsed matrix always goes to AddFrameToDevicePosition.
                returnVal = AddFrameToDevicePosition(transformation_matrix, alignmentInfo);
                // Records the file name and alignmentInfo so the command can be repeated from the
                // same file.
                MeasureProCommandManager.CommandFinished("Matrix File Alignment", new object[] { fileName, alignmentInfo }, returnVal == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                /// function failed show error.
                Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAlignmentProcedureFailed + " with exception: " + ex.Message, MeasurePro.Properties.Resources.PopUpMeasureProAlignmentHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "AlignWithMatrix");
                MeasureProCommandManager.CommandFinished("Matrix File Alignment", false);
            }
            // Final hide for the paths that did not return early, including the exception path.
            Views.LoadingAnimationModel.Instance.HideAnimation();
            return returnVal;
        }
    }
}
