/*
 * Exposes operations of the main window model that each return an ErrorCode, covering CAD
 * inspection start, 3-2-1, feature and matrix alignments, a virtual level plane from a laser
 * tracker, script variable changes, point and point cloud deletion, distance and angle
 * relationships, instrument settings and iScan connect and scan calls. Most methods resolve names
 * or build a settings object, then hand the work to TreeModel, ScriptHandle, a tracker handle or
 * another member of this partial class. Every method starts from MP_TASK_FAILED, and any exception
 * is caught, logged with message and stack trace, and reported through that default code rather
 * than rethrown.
 */
using log4net;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.IO.MemoryMappedFiles;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using FeatureDetails = API.Globals.FeatureDetails;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using MeasurePro.CommandManager;
using System.Diagnostics;
using System.Reflection;
using MeasurePro.Wrappers;
using MeasurePro.Properties;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region Public Class Functions

        /// <summary>
        /// Starts or stops CAD inspection depending on CADInspectionModeChecked, either for one
        /// named CAD or by offering every loaded CAD when the name is empty.
        /// </summary>
        public ErrorCode StartCADInspection(string cadName)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Whatever mode is running is left first, so when the inspection toggle is off
                // this exit is the whole operation and success is returned.
                ExitCurrentModeFunc(true);

                if (!CADInspectionModeChecked)
                {
                    return ErrorCode.MP_TASK_SUCCESS;
                }

                // The loaded CAD names serve both to validate a given name and as the choice list
                // when no name is given.
                var allNames = TreeModel.GetAllCADName();
                // An empty cadName selects the branch that builds the model from all loaded CADs
                // instead of one.
                if (cadName != "")
                {
                    if (allNames.Contains(cadName))
                    {
                        CADInspectionModel = new CADInspectionModel(this, cadName);
                        if (CADInspectionModel != null)
                        {
                            // For a named CAD the inspection is started right away, and a false
                            // result is reported as MP_INSTRUMENT_NOT_CONNECTED.
                            bool success = CADInspectionModel.StartCADInspection();
                            if (success)
                            {
                                ret = ErrorCode.MP_TASK_SUCCESS;
                            }
                            else
                            {
                                ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                            }
                        }
                    }
                    else
                    {
                        // A name that is not among the loaded CADs creates no model and returns
                        // MP_INPUTS_INVALID_PARAMETER.
                        ret = ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                }
                else
                {
                    // With no CAD loaded the user is warned, the toggle is reset to false so the
                    // mode does not stay checked, and MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION is
                    // returned.
                    if (allNames.Count == 0)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseLoadCADToProceed, Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Exclamation, false, "StartCADInspection", true);
                        CADInspectionModeChecked = false;
                        ret = ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    }
                    else
                    {
                        // The multi-CAD model is built through InvokeUIAction on the dispatcher,
                        // and unlike the named path its StartCADInspection is not called here.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            CADInspectionModel = new CADInspectionModel(this, allNames);
                        }, false, System.Windows.Threading.DispatcherPriority.Normal);
                        ret = ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception e)
            {
                // On an exception ret keeps MP_TASK_FAILED, or whatever value it held when the
                // throw occurred.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Resolves measured and nominal point names to PointFeature objects and runs a 3-2-1
        /// alignment with them, applying the report, active and tree flags through AlignmentInfo.
        /// </summary>
        public ErrorCode Align321(List<string> nominalPoints, List<string> measuredPoints, string alignementName, bool addToReport, bool makeActive, bool addToTree, List<string> devicePositionNames)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                AlignmentInfo alignmentInfo = new AlignmentInfo(alignementName, false, addToReport, makeActive, addToTree);
                List<PointFeature> mPointFeatures = new List<PointFeature>();
                List<PointFeature> tPointFeatures = new List<PointFeature>();
                // Measured names are resolved before nominal ones, and the first name TreeModel
                // cannot find returns MP_INPUTS_INVALID_PARAMETER before any alignment runs; the
                // two lists are not compared for length here.
                foreach (var mName in measuredPoints)
                {
                    var mPoint = TreeModel.GetPointFeature(mName);
                    if (mPoint == null)
                    {
                        return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    mPointFeatures.Add(mPoint);
                }

                foreach (var tName in nominalPoints)
                {
                    var tPoint = TreeModel.GetPointFeature(tName);
                    if (tPoint == null)
                    {
                        return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    tPointFeatures.Add(tPoint);
                }
                // Success is set as soon as Align321Th returns; no result from it is inspected at
                // this point.
                TreeModel.Align321Th(mPointFeatures, tPointFeatures, alignmentInfo, devicePositionNames);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Enters interactive 3-2-1 picking by creating a pick handle bound to this model, then
        /// makes the exit-mode control visible on the UI thread.
        /// </summary>
        public ErrorCode StartAlign321()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                Align321PickHandle = new Align321PickHandle(this);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ExitCurrentModeVisibility = Visibility.Visible;
                }, false, System.Windows.Threading.DispatcherPriority.Normal);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Switches the tree into plane-line-point alignment picking and shows the exit-mode
        /// control; no alignment is computed here.
        /// </summary>
        public ErrorCode StartAlignPLPMode()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                TreeModel.MPCurrentOperationMode = MPOperationMode.AlignPlaneLinePointPick;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ExitCurrentModeVisibility = Visibility.Visible;
                }, false, System.Windows.Threading.DispatcherPriority.Normal);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Raises the named script variable through ScriptHandle.AdjustVariable with true,
        /// returning its code unchanged.
        /// </summary>
        public ErrorCode IncrementVariable(string name)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = ScriptHandle.AdjustVariable(name, true);
            }
            catch(Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Lowers the named script variable through ScriptHandle.AdjustVariable with false,
        /// returning its code unchanged.
        /// </summary>
        public ErrorCode DecrementVariable(string name)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = ScriptHandle.AdjustVariable(name, false);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Asks the active laser tracker for a plane from its virtual level, bounds it to a 20 by
        /// 20 patch and inserts it in the tree as a measured plane.
        /// </summary>
        public async Task<ErrorCode> VirtualLevelPlaneScript(bool applyLevel, string instrumentName)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Each early exit shows a message box and a status bar message and reports the
                // command as finished with false, so callers waiting on CommandFinished are
                // released.
                LaserTrackerHandle laserTracker = GetActiveLaserTracker(instrumentName);
                if (laserTracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "VirtualLevelPlaneScript", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "VirtualLevelPlaneScript");
                    MeasureProCommandManager.CommandFinished("LT Virtual Level Plane", false);
                    return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!laserTracker.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGenericPleaseConnect + " Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "VirtualLevelPlaneScript", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Resources.NotConnected, StatusBarMessage.Failed, 10000, "VirtualLevelPlaneScript");
                    LogError.logger.Info("Tracker " + Resources.NotConnected);
                    MeasureProCommandManager.CommandFinished("LT Virtual Level Plane", false);
                    return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // The plane's A, B, C, D coefficients are used below as the equation A*x + B*y +
                // C*z + D = 0.
                Plane3d plane = await laserTracker.CreatePlaneFromVirtualLevel(applyLevel);

                double maxZ = double.MaxValue;
                double minZ = double.MinValue;
                // The steps of 20 from -10 to 10 visit only x and y values of -10 and 10, so the
                // four corners of the patch are sampled.
                for (int i = -10; i <= 10; i += 20)
                {
                    for (int j = -10; j <= 10; j += 20)
                    {
                        // Solving the plane equation for z gives each corner height; for A = 0.1,
                        // B = 0, C = 1, D = 0 the corners at x = -10 and x = 10 give z = 1 and z =
                        // -1. If C is zero the double division yields infinity or NaN.
                        double z = -(plane.A * i + plane.B * j + plane.D) / plane.C;
                        maxZ = (z < maxZ) ? z : maxZ;
                        minZ = (z > minZ) ? z : minZ;
                    }
                }

                // The feature keeps the tracker's center and normal and is limited to x and y from
                // -10 to 10 with the z extent taken from the corner heights.
                plane.UpdateFeature(plane.Center, plane.Normal, 10, -10, 10, -10, minZ, maxZ);
                // A second update marks the feature as a measured plane with an empty name in its
                // details.
                plane.UpdateFeature(new FeatureDetails("", FeatureType.Plane, FeatureNominalType.Measured));

                // The plane goes into the tree under the name Virtual Level Plane Radian.
                TreeModel.InsertFeature(plane, "Virtual Level Plane Radian");
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The exception path also reports the command as failed; the success path does not
                // call CommandFinished here.
                MeasureProCommandManager.CommandFinished("LT Virtual Level Plane", false);
            }
            return ret;
        }

        /// <summary>
        /// Forwards to TreeModel.CalculateNormal for the named item with true as the flag,
        /// returning its code.
        /// </summary>
        public ErrorCode CalculateNormals(string name)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.CalculateNormal(name, true);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Deletes the named point clouds together with their tree nodes in one TreeModel call.
        /// </summary>
        public ErrorCode DeletePointclouds(List<string> names)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.DeleteAllPointCloudsAndNodes(names);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Deletes the named points together with their tree nodes in one TreeModel call.
        /// </summary>
        public ErrorCode DeletePoints(List<string> names)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.DeleteAllPointsAndNode(names);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Deletes the point most recently added to the tree by reading the last points leaf node
        /// name and passing it as a one-item list to the same deletion used by DeletePoints.
        /// </summary>
        public ErrorCode DeleteLastPoint()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // If the last-added lookup throws, the exception is logged and MP_TASK_FAILED is
                // returned.
                List<string> pointFeatureName = new List<string>
                {
                    TreeViewModel.LastAddedNode[NodeType.PointsLeafNode]
                };
                ret = TreeModel.DeleteAllPointsAndNode(pointFeatureName);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Creates a relationship named name between two existing features, computing their
        /// distance and adding it through TreeModel.
        /// </summary>
        public ErrorCode MeasureDistance(string name, string feature1, string feature2)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.CalculateRelationshipAndAdd(name, feature1, feature2, RelationshipType.Distance);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Same as MeasureDistance but with RelationshipType.Angle, so both share one TreeModel
        /// code path.
        /// </summary>
        public ErrorCode MeasureAngle(string name, string feature1, string feature2)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.CalculateRelationshipAndAdd(name, feature1, feature2, RelationshipType.Angle);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Defines or sets a script variable of the given type from its string value through
        /// ScriptHandle.
        /// </summary>
        public ErrorCode ScriptVariable(string name, VariableType type, string value)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = ScriptHandle.ScriptVariable(name, type, value);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Runs the front/back check helper; toolBallRadius defaults to -1 and is passed on
        /// unchanged, with results shown only when showResults is true.
        /// </summary>
        public ErrorCode LDFrontBackCheck(string name, double toolBallRadius = -1, bool showResults = false)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = LDFSBSCheckFunc(name, toolBallRadius, showResults);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Starts a scale bar test on the named points, always for InstrumentType.LADAR.
        /// </summary>
        public ErrorCode StartScaleBarTest(List<string> point_names)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.StartScaleBarTest(point_names, InstrumentType.LADAR);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;

        }

        /// <summary>
        /// Builds serial settings for the I360 head from port, baud and parity, then passes them to
        /// the SerialCommSettings overload.
        /// </summary>
        public ErrorCode SetI360HeadSettings(string port, int baud, Parity parity)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                SerialCommSettings commSettings = new SerialCommSettings();
                commSettings.CommPortName = port;
                commSettings.BaudRate = baud;
                // The parity value is cast to System.IO.Ports.Parity by its underlying number, so
                // the two enums must share values.
                commSettings.Parity = (System.IO.Ports.Parity)parity;
                commSettings.SerialCommPortDeviceType = SerialCommPortDeviceType.I360Head;
                ret = SetI360HeadSettings(commSettings);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Writes tracker settings onto the active tracker's view model settings; when no tracker
        /// is found nothing changes and MP_TASK_FAILED is returned without a message.
        /// </summary>
        public ErrorCode SetRadianSettings(int measurementTime, int windowSize, double stableCriteria, double movingCriteria,
            SMRSize smrRadius, double admOffset,int temporalSMR, double spatialSMR, double pointDeviation, string instrumentName = "LaserTracker")
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle laserTracker = GetActiveLaserTracker(instrumentName);
                if (laserTracker != null)
                {
                    // Integer inputs are cast to uint, so a negative value such as -1 becomes
                    // 4294967295 in an unchecked context, and double inputs are narrowed to float.
                    laserTracker.LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime = (uint)measurementTime;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.StableWindowSize = (uint)windowSize;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.StableCriteria = (float)stableCriteria;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.MovingCriteria = (float)movingCriteria;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.SMRSize = smrRadius;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.ActiveTargetOffset = (float)admOffset;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.DynSMRProbingTemporal = (uint)temporalSMR;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.DynSMRProbingSpatial = (float)spatialSMR;
                    laserTracker.LaserTrackerViewModel.TrackerSettings.PointDeviationThreshold = (float)pointDeviation;
                    ret = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Runs automatic extraction of measured features for each nominal feature name while the
        /// loading animation is shown.
        /// </summary>
        public ErrorCode ExtractMeasured(List<string> nominalFeatures)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                foreach (var nominalFeature in nominalFeatures)
                {
                    // The loop stops at the first result other than success and returns it; an
                    // empty list leaves ret at MP_TASK_FAILED.
                    ret = TreeModel.AutoFeatureExtraction(nominalFeature);
                    if (ret != ErrorCode.MP_TASK_SUCCESS)
                    {
                        LogError.logger.Error("Return is set to: " + MeasureProUtilities.ToEnumString(ret));
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Hiding the animation sits outside the try block, so it also runs after an exception
            // or an early break.
            LoadingAnimationModel.Instance.HideAnimation();
            return ret;
        }

        /// <summary>
        /// Aligns measured features to nominal features by name through TreeModel.AlignFeatures,
        /// with device positions and the alignment flags passed through.
        /// </summary>
        public ErrorCode CADAlignFeatures(List<string> nominalFeatures, List<string> measuredFeatures, List<string> devicePositions, string alignementName, bool addToReport, bool makeActive, bool addToTree)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                AlignmentInfo alignmentInfo = new AlignmentInfo(alignementName, false, addToReport, makeActive, addToTree);
                ret = TreeModel.AlignFeatures(nominalFeatures, measuredFeatures, alignmentInfo, devicePositions);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Same name resolution and 3-2-1 alignment as Align321: any unknown measured or nominal
        /// point returns MP_INPUTS_INVALID_PARAMETER before aligning.
        /// </summary>
        public ErrorCode CADAlign321(List<string> nominalPoints, List<string> measuredPoints, string alignementName, bool addToReport, bool makeActive, bool addToTree, List<string> devicePositionNames)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                AlignmentInfo alignmentInfo = new AlignmentInfo(alignementName, false, addToReport, makeActive, addToTree);
                List<PointFeature> mPointFeatures = new List<PointFeature>();
                List<PointFeature> tPointFeatures = new List<PointFeature>();

                foreach (var mName in measuredPoints)
                {
                    var mPoint = TreeModel.GetPointFeature(mName);
                    if (mPoint == null)
                    {
                        return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    mPointFeatures.Add(mPoint);
                }

                foreach (var tName in nominalPoints)
                {
                    var tPoint = TreeModel.GetPointFeature(tName);
                    if (tPoint == null)
                    {
                        return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    tPointFeatures.Add(tPoint);
                }

                TreeModel.Align321Th(mPointFeatures, tPointFeatures, alignmentInfo, devicePositionNames);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Creates an alignment from the matrix file at path, returning TreeModel.AlignWithMatrix's
        /// code.
        /// </summary>
        public ErrorCode MatrixFileAlignment(string path, string alignementName, bool addToReport, bool makeActive, bool addToTree)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                AlignmentInfo alignmentInfo = new AlignmentInfo(alignementName, false, addToReport, makeActive, addToTree);
                ret = TreeModel.AlignWithMatrix(path, alignmentInfo);
            }
            catch(Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Removes outliers from the named point cloud with the chosen method and neighbor size.
        /// </summary>
        public ErrorCode RemoveOutliers(string pcName, OutlierRemovalMethod dlgFilterMethod, int filterNeighborSize, double filterStdOrRadius)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // filterStdOrRadius is narrowed to float, and its meaning depends on the selected
                // method.
                ret = TreeModel.RemovePointCloudOutlier(pcName, dlgFilterMethod, filterNeighborSize, (float)filterStdOrRadius);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Connects the iScan scanner by running the connect helper with true on a thread pool
        /// task.
        /// </summary>
        public async Task<ErrorCode> IScanLiteScannerConnect()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // ConfigureAwait(false) lets the rest of the method run without returning to the
                // caller's context, such as the UI thread.
                ret = await Task.Run(() =>
                {
                    return IScanConnectCommandFunc(true);
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Connects the iScan tracker by running the same connect helper with false on a thread
        /// pool task.
        /// </summary>
        public async Task<ErrorCode> IScanLiteTrackerConnect()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = await Task.Run(() =>
                {
                    return IScanConnectCommandFunc(false);
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Starts an iScan scan off the calling thread; the mode is cast to emScanningObject by its
        /// underlying value, so both enums must agree.
        /// </summary>
        public async Task<ErrorCode> IScanLiteStartScan(IScanLiteScanMode mode)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = await Task.Run(() =>
                {
                    return IScanStartScanCommandFunc((emScanningObject)mode);
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }
        #endregion //Public Class Functions
    }
}
