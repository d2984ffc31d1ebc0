/*
 * Point-feature commands for the tree model: LADAR QVC and scale bar runs, linking and annotating
 * points after a project loads, showing point properties, automatic extraction, batch laser
 * tracker SMR collection, point duplication, and inserting generated LADAR paths. The LADAR
 * routines share one pattern. Each resolves the active LADAR handle, turns named point centers
 * from PointFeatureContainer into SDK vectors, calls the device and reports through
 * MeasureProCommandManager.CommandFinished. Each public wrapper checks the name count, starts a
 * Task running the matching ...Th method and returns MP_TASK_STARTED at once, so the device result
 * arrives only through CommandFinished. Path insertion stores each path in LadarPathContainer
 * under a name, draws it under that name and aligns the drawing to a frame of its device position.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters;
using System.Security.Cryptography;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using Newtonsoft.Json;
using LadarInterfaceCSharpWrapper;
using MeasurePro;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using RobotInterface;
using System.Windows.Input;
using System.Windows.Markup;
using System.Windows.Automation.Text;
using System.ComponentModel;
using AvalonDock;
using System.Reflection;
using Application = System.Windows.Application;
using MessageBox = System.Windows.MessageBox;
using Excel = Microsoft.Office.Interop.Excel;
using Path = System.IO.Path;
using Newtonsoft.Json.Linq;
using System.Linq.Expressions;
using API.Globals;
using Microsoft.Win32;
using ScottPlot;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Runs synchronously. The caller decides which thread it runs on. An unknown point name is
        /// skipped rather than rejected. The result is reported under "LD Auto QVC".
        /// </summary>
        public MPError.ErrorCode DoAutoQVCTh(List<string> pointNames, bool ignoreWarmup = false, string reportPath = "")
        {
            // retVal starts as MP_TASK_FAILED and only the device call changes it, so a missing or
            // disconnected LADAR, or any exception, ends in a failed report.
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LADARHandle ladarHandle = MainWindowModel.TreeModel.GetActiveInstrument(API.Globals.InstrumentType.LADAR) as LADARHandle;

                if (ladarHandle != null && ladarHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("Input Details: " + "Names: " + pointNames.ToString2());

                    List<LadarInterfaceCSharpWrapper.Vector3> targetVectorForLadar = new List<LadarInterfaceCSharpWrapper.Vector3>();

                    // Points whose Center fails GetLadarSDKVector3 are dropped without notice,
                    // just like unknown names, so the list handed to AutoQVC can be shorter than
                    // pointNames or even empty.
                    foreach (string name in pointNames)
                    {
                        LadarInterfaceCSharpWrapper.Vector3 pointForLadar;
                        if (PointFeatureContainer.IsDataPresent(name))
                        {
                            // An entry that is not a PointFeature makes the as-cast yield null,
                            // and the exception that follows lands in the catch block below.
                            if ((PointFeatureContainer.GetData(name) as PointFeature).Center.GetLadarSDKVector3(out pointForLadar))
                            {
                                targetVectorForLadar.Add(pointForLadar);
                            }
                        }
                    }
                    retVal = ladarHandle.AutoQVC(targetVectorForLadar, ignoreWarmup, reportPath);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                  "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                  Properties.Resources.PopUpMeasureProLADARHandle,
                                  MessageBoxButton.OK, MessageBoxImage.Hand, false, "DoAutoQVCTh");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Names: " + pointNames.ToString2());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // This sits after the try/catch, so the command is reported on every path: success, no
            // usable LADAR, or exception.
            MeasureProCommandManager.CommandFinished("LD Auto QVC", retVal);
            return retVal;
        }

        public MPError.ErrorCode GroupNominalAndMeasuredPointsAfterProjectLoad()
        {
            MPError.ErrorCode retval = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // An empty container only logs a warning here and does not return, unlike
                // UpdateAnnotationsForPointsAfterProjectLoad.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Point Features available");
                }

                // Only nominal points with at least one correspondence are linked, and only the
                // first corresponding key is used. The link goes both ways: nominal N1 listing M1
                // gets M1 as its measured feature, and M1 gets N1 back.
                foreach (API.Globals.APIFeatureBase feat in PointFeatureContainer.GetAllData())
                {
                    if (feat.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                        feat.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        feat.AddOrUpdateMeasuredFeature(PointFeatureContainer.GetData(feat.CorrespondingNominalOrMeasuredFeatures.First().Key));
                        PointFeatureContainer.GetData(feat.CorrespondingNominalOrMeasuredFeatures.First().Key).AddOrUpdateMeasuredFeature(feat);
                    }
                }
                // Success is reached only if every pair links without an exception. An exception
                // partway through leaves earlier pairs linked and returns MP_TASK_FAILED.
                retval = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retval;
        }

        public MPError.ErrorCode UpdateAnnotationsForPointsAfterProjectLoad()
        {
            MPError.ErrorCode retval = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null or empty container ends the call with
                // MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION instead of MP_TASK_FAILED.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Point Features available ");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }


                foreach (APIFeatureBase feat in PointFeatureContainer.GetAllData())
                {
                    // Each feature's annotation is refreshed with the flag true. An exception
                    // stops the loop, so later features stay unrefreshed and the result stays
                    // MP_TASK_FAILED.
                    VisualizeUtilities.UpdateNewAnnotation(feat ,true);
                }

                retval = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retval;
        }

        public MPError.ErrorCode PlanarPointSubSampling(Plane3d planeFeature, float sampleSpacing, ref Point3D[] pointsOut)
        {
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        public MPError.ErrorCode LDScalebarCalibrationTest(List<string> pointNames, double nominalLength, bool ignoreWarmup = false)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The name count must be even: 4 passes, 3 is rejected and 0 also passes.
                if (pointNames.Count % 2 != 0)
                {
                    LogError.logger.Warn("Inaput size is not valid.  Input Details: " + pointNames.ToString2());
                    // This early return does not call CommandFinished, so a rejected input is
                    // reported only through the return value.
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                // The work runs on a new Task and this method does not wait. The value
                // LDScalebarCalibrationTestTh returns is discarded, so its outcome reaches callers
                // only through CommandFinished.
                Task task = new Task(() =>
                {
                    LDScalebarCalibrationTestTh(pointNames, nominalLength, ignoreWarmup);
                });
                task.Start();
                retVal = MPError.ErrorCode.MP_TASK_STARTED;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Names: " + pointNames.ToString2());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        public MPError.ErrorCode LDScalebarCalibrationTestTh(List<string> pointNames, double nominalLength, bool ignoreWarmup = false)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LADARHandle ladarHandle = MainWindowModel.TreeModel.GetActiveInstrument(API.Globals.InstrumentType.LADAR) as LADARHandle;

                if (ladarHandle != null && ladarHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("Input Details: " + "Names: " + pointNames.ToString2());

                    List<LadarInterfaceCSharpWrapper.Vector3> targetVectorForLadar = new List<LadarInterfaceCSharpWrapper.Vector3>();

                    // The conversion matches DoAutoQVCTh. Because unknown or unconvertible names
                    // are skipped, the list can end up with an odd length even after the wrapper's
                    // even-count check.
                    foreach (string name in pointNames)
                    {
                        LadarInterfaceCSharpWrapper.Vector3 pointForLadar;
                        if (PointFeatureContainer.IsDataPresent(name))
                        {
                            if ((PointFeatureContainer.GetData(name) as PointFeature).Center.GetLadarSDKVector3(out pointForLadar))
                            {
                                targetVectorForLadar.Add(pointForLadar);
                            }
                        }
                    }

                    // ignoreWarmup and nominalLength go straight to the device call. retVal takes
                    // whatever code ScaleBarCalibrationTest returns.
                    retVal = ladarHandle.ScaleBarCalibrationTest(targetVectorForLadar, nominalLength, ignoreWarmup);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                Properties.Resources.PopUpMeasureProLADARHandle,
                                MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDScalebarCalibrationTestTh");
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Names: " + pointNames.ToString2());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // The command is reported under "LD Scalebar Calibration" on every path, including a
            // missing LADAR and exceptions.
            MeasureProCommandManager.CommandFinished("LD Scalebar Calibration", retVal);
            return retVal;
        }

        public MPError.ErrorCode LDScalebarVerificationTest(List<string> pointNames, double nominalLength)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Integer division makes this accept exactly 2 or 3 names: 2/2 and 3/2 both give
                // 1, while 1/2 gives 0 and 4/2 gives 2.
                if (pointNames.Count / 2 != 1)
                {
                    LogError.logger.Warn("Inaput size is not valid.  Input Details: " + pointNames.ToString2());
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                // Starts the verification without waiting. The caller gets MP_TASK_STARTED, and
                // the device result is reported only by LDScalebarVerificationTestTh through
                // CommandFinished.
                Task task = new Task(() =>
                {
                    LDScalebarVerificationTestTh(pointNames, nominalLength);
                });
                task.Start();
                retVal = MPError.ErrorCode.MP_TASK_STARTED;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Names: " + pointNames.ToString2());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        public MPError.ErrorCode LDScalebarVerificationTestTh(List<string> pointNames, double nominalLength)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LADARHandle ladarHandle = MainWindowModel.TreeModel.GetActiveInstrument(API.Globals.InstrumentType.LADAR) as LADARHandle;


                if (ladarHandle != null && ladarHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("Input Details: " + "Names: " + pointNames.ToString2());

                    List<LadarInterfaceCSharpWrapper.Vector3> targetVectorForLadar = new List<LadarInterfaceCSharpWrapper.Vector3>();

                    // Unknown names and points that fail conversion are skipped here too, so
                    // ScaleBarVerification can receive fewer than the 2 or 3 names the wrapper
                    // accepted.
                    foreach (string name in pointNames)
                    {
                        LadarInterfaceCSharpWrapper.Vector3 pointForLadar;
                        if (PointFeatureContainer.IsDataPresent(name))
                        {
                            if ((PointFeatureContainer.GetData(name) as PointFeature).Center.GetLadarSDKVector3(out pointForLadar))
                            {
                                targetVectorForLadar.Add(pointForLadar);
                            }
                        }
                    }

                    // Unlike the calibration call, no warmup flag is passed to the verification.
                    retVal = ladarHandle.ScaleBarVerification(targetVectorForLadar, nominalLength);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                  "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                                  Properties.Resources.PopUpMeasureProLADARHandle,
                                  MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDScalebarVerificationTestTh");
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Names: " + pointNames.ToString2());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            // The command is reported under "LD Scalebar Verification" on every path, with
            // MP_TASK_FAILED unless the device call returned something else.
            MeasureProCommandManager.CommandFinished("LD Scalebar Verification", retVal);
            return retVal;
        }

        public MPError.ErrorCode DisplayPointProperties(string internal_name, string display_name)
        {
            APIFeatureBase feature_details;

            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The feature is looked up by internal name. display_name is used only when the
                // properties panel shows the feature.
                feature_details = PointFeatureContainer.GetData(internal_name);

                // Work on the properties panel is marshalled to the UI thread, and the command is
                // reported finished once the panel shows the point.
                bool shown = false;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // DisplayFeatureProperties returns a value that is cast to MPError.ErrorCode.
                    // The properties tab is brought forward only when that value is
                    // MP_TASK_SUCCESS.
                    if ((MPError.ErrorCode)MainWindowModel.FeaturesModel.DisplayFeatureProperties(feature_details, display_name) == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MainWindowModel.MainWin.DisplayFeaturePropertiesTab();
                        shown = true;
                    }
                });

                retVal = MPError.ErrorCode.MP_TASK_STARTED;
                // shown holds whatever the UI callback had set when this line runs. retVal is
                // MP_TASK_STARTED whether or not the panel accepted the feature.
                MeasureProCommandManager.CommandFinished("Point Property Menu", shown);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: " + "Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        public MPError.ErrorCode AutoPointExtraction(string featureInternalName)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null container or an unknown name is reported as a failed "Extract Measured"
                // and returns MP_PROJECT_INPUT_NOT_EXIST, with no message box.
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(featureInternalName))
                {
                    LogError.logger.Warn("No Features available or " + featureInternalName + " not found.");
                    MeasureProCommandManager.CommandFinished("Extract Measured", false);
                    return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                }

                if (PointCloudContainer == null || PointCloudContainer.Count < 1)
                {
                    LogError.logger.Warn("No point cloud available.");
                    // Only the missing-cloud case shows a message box. It then reports failure and
                    // returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                    "No point clouds found.",
                                    "MeasurePro Feature Extraction Handle",
                                    MessageBoxButton.OK, MessageBoxImage.Hand, false, "AutoPointExtraction");
                    MeasureProCommandManager.CommandFinished("Extract Measured", false);
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                var point = PointFeatureContainer.GetData(featureInternalName);
                // The loading animation is shown with the flag false before the background
                // extraction starts.
                LoadingAnimationModel.Instance.ShowAnimation(false);


                Task task = new Task(() =>
                {
                    // Failures before this point are reported as "Extract Measured", while this
                    // task reports the AutoFeatureExtractionTh result under "Auto Point
                    // Extraction" once extraction has run.
                    MeasureProCommandManager.CommandFinished("Auto Point Extraction", AutoFeatureExtractionTh(point));
                });
                task.Start();

                retVal = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // An exception while setting up also reports "Extract Measured" as failed and
                // returns MP_TASK_FAILED.
                MeasureProCommandManager.CommandFinished("Extract Measured", false);
            }
            return retVal;
        }

        public MPError.ErrorCode CollectSMRsBatchMeasurementForLDLTCombo(List<string> names, bool savePointToTree = false)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null or empty names list returns MP_TASK_FAILED without calling
                // CommandFinished. An empty container does report a failed "LT Batch Single Point
                // Measurement".
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Error("Input names list is empty.");
                    return retVal;
                }

                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Error("Points container is empty.");
                    MeasureProCommandManager.CommandFinished("LT Batch Single Point Measurement", false);
                    return retVal;
                }

                LogError.logger.Info("Input Details: " + "Names: " + names.ToString2());


                Dictionary<string, List<Point3D>> result = new Dictionary<string, List<Point3D>>();

                foreach (string name in names)
                {
                    if (PointFeatureContainer.IsDataPresent(name))
                    {
                        PointFeature point = PointFeatureContainer.GetData(name) as PointFeature;
                        // Each point goes to the laser tracker named on the point. If
                        // GetInstrument gives nothing usable as a LaserTrackerHandle, the active
                        // laser tracker and its name are used instead.
                        LaserTrackerHandle instrumentHandle = this.GetInstrument(point.InstrumentName) as LaserTrackerHandle;
                        string trackerName = point.InstrumentName;

                        if (instrumentHandle == null)
                        {
                            LogError.logger.Warn("No Instrument Found By this name. " + point.InstrumentName + " using active laser tracker");
                            instrumentHandle = this.GetActiveInstrument(API.Globals.InstrumentType.LaserTracker) as LaserTrackerHandle;
                            trackerName = this.GetActiveInstrumentName(API.Globals.InstrumentType.LaserTracker);
                        }

                        // A disconnected tracker is only logged. The point is still converted and
                        // queued for that tracker.
                        if (!instrumentHandle.IsDeviceConnected)
                        {
                            LogError.logger.Warn("Instrument " + point.InstrumentName + " is not connected");
                        }

                        // The center is wrapped in a new Point3D, which the frame conversions
                        // below act on.
                        Point3D currentPoint = new Point3D(point.Center);

                        LogError.logger.Info("Current Point " + point.DisplayName + " center: " + currentPoint.ToString());

                        // Nominal points that were turned from measured into nominal are converted
                        // by the inverse of the alignment frame recorded at that time. If that
                        // frame is not found, the active frame of the active device position is
                        // used. Every other point uses the active frame.
                        if (point.FeatureDetails.FeatureNominalType == API.Globals.FeatureNominalType.Nominal &&
                            point.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            AlignmentFrame frame = GetDevicePositionAlignmentFrame(point.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (frame != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + point.DisplayName + " to this Frame: " +
                                                frame.DisplayName + ". New Center: " + currentPoint.ToString());
                            }
                            else
                            {
                                frame = GetActiveFrameInActiveDevicePosition();
                                LogError.logger.Info("Converted Nominal Point " + point.DisplayName + " to this Frame: " +
                                frame.DisplayName + ". Since " + point.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + currentPoint.ToString()
                                );
                            }

                            currentPoint.ConvertToFrameInverse(frame);
                        }
                        else
                        {
                            AlignmentFrame frame = GetActiveFrameInActiveDevicePosition();
                            currentPoint.ConvertToFrameInverse(frame);
                            LogError.logger.Info("Converted Measured Point " + point.DisplayName + " to this Frame: " + frame.DisplayName + " . New Center: " + currentPoint.ToString());

                        }

                        Point3D pointWithoutCorrections;

                        // InversePoint turns the frame-converted point into the value queued for
                        // the tracker, using the point's own InstrumentName.
                        MeasureProUtilities.InversePoint(currentPoint, out pointWithoutCorrections, point.InstrumentName);

                        // Points are grouped per tracker name so each tracker gets one list. For
                        // example, P1 and P2 on T1 and P3 on T2 give {T1: [P1, P2], T2: [P3]}.
                        if (!result.ContainsKey(trackerName))
                        {
                            result.Add(trackerName, new List<Point3D>() { pointWithoutCorrections });
                        }
                        else
                        {
                            result[trackerName].Add(pointWithoutCorrections);
                        }
                    }
                }

                foreach (KeyValuePair<string, List<Point3D>> val in result)
                {
                    LaserTrackerHandle trackerHandle = this.GetInstrument(val.Key) as LaserTrackerHandle;

                    // In API internal mode, savePointToTree is forced to true for every group,
                    // whatever the caller passed.
                    if (MainWindow.APIInternalMode)
                    {
                        savePointToTree = true;
                    }

                    // One Task per tracker group is started without waiting, and each lambda
                    // captures this iteration's trackerHandle and val. retVal becomes
                    // MP_TASK_STARTED only if at least one named point was found.
                    Task task = new Task(() =>
                    {
                        trackerHandle.CollectSMRsForLDStitchingMeasurement(val.Value, savePointToTree);
                    });
                    task.Start();
                    retVal = MPError.ErrorCode.MP_TASK_STARTED;
                }

                return retVal;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return retVal;
        }


        public MPError.ErrorCode GetSelectedPoints()
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Every selected PointsLeafNode is passed to StoreVariable under the same variable
                // name "Points", one call per node. Other node types are ignored, and no matches
                // still returns success.
                foreach (TreeNode tn in TreeViewModel.SelectedNodes)
                {
                    if (tn.TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                    {
                        MainWindowModel.ScriptHandle.StoreVariable("Points", tn.TreeNodeDetails.DisplayName);
                    }
                }
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        public MPError.ErrorCode CreateDuplicatePointFeature(string displayName)
        {
            MPError.ErrorCode retVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Point Feature Available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // The given name is used directly as the container key.
                if (!PointFeatureContainer.IsDataPresent(displayName))
                {
                    LogError.logger.Warn(displayName + " does not exist or is not a plane.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                // The clone gets FeatureName + "-Copy" as both its DisplayName and FeatureName, so
                // "P1" becomes "P1-Copy". It is then inserted through InsertPoint under the
                // source's device position and instrument.
                PointFeature PF = PointFeatureContainer.GetDataDeepClone(displayName) as PointFeature;
                PF.DisplayName = PF.FeatureDetails.FeatureName = PF.FeatureDetails.FeatureName + "-Copy";
                this.InsertPoint(PF, PF.DevicePositionName, PF.InstrumentName);
                retVal = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }


        #region Generated path

        
        /// <summary>
        /// Insert the generated path from a measurement
        /// </summary>
        public string InsertPath(GeneratedPath val, InstrumentType path_type, string ref_point_name = "", string Display_name = "")
        {
            try
            {
                // The container is created on first use, so either insert method can be called
                // first.
                if (this.LadarPathContainer == null)
                {
                    this.LadarPathContainer = new DataContainer<GeneratedPath>();
                }

                // A null path returns an empty string, the same value the catch block returns.
                if (val == null)
                {
                    LogError.logger.Warn("Input path is null.");
                    return "";
                }

                // generate internal name
                string internalName = "";

                // The internal name comes from the tree view on the UI thread. It becomes the
                // path's DisplayName, its LadarPathContainer key, its drawn segment name and its
                // device-position entry.
                MeasureProUtilities.InvokeUIAction(() =>
                 {
                     internalName = TreeViewModel.AddLADARGeneratedPaths(Display_name);
                 });


                // add data to tree

                val.DisplayName = internalName;

                this.LadarPathContainer.Add(internalName, val);
                // The path is drawn in the instrument's CoordinateFrame, using the GetPath result
                // taken before UpdatePointsToPathFrame runs below.
                VisualizeUtilities.AddPath(val.GetPath(), internalName, this.GetInstrument(val.InstrumentName).CoordinateFrame);

                // Convert points to the tree frame

                AlignmentFrame frame = GetActiveFrameInDevicePosition(this.GetInstrument(val.InstrumentName).ActiveDevicePositionName).Copy();

                // The frame is a copy of the active frame of the instrument's active device
                // position. Its name is stored on the path, and InsertPathFromProject looks up a
                // frame by this name.
                val.AlignmentFrameName = frame.DisplayName;
                // After the points are converted, the drawn segment is given the frame's
                // transposed transformation matrix, so the drawing is aligned to the same frame.
                val.UpdatePointsToPathFrame(frame);

                // Apply transform

                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, internalName, frame.GetTransformationMatrixTranspose());

                // update data inside the device positions

                this.UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add,
                    API.Globals.MPDataType.GENERATED_PATH,
                    val.DevicePositionName,
                    internalName);

                // Persistence runs last, after the container, drawing and device position all hold
                // the path under internalName.
                SavePathDetails(internalName);

                SaveTreeDetails();



                // The caller gets the internal name, which is the key for later lookups in
                // LadarPathContainer.
                return internalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any exception returns an empty string. Steps that completed before the failure,
                // such as the container entry or the drawing, are kept.
                return "";

            }
        }

        /// <summary>
        /// Insert a generated path loaded from a project
        /// </summary>
        public void InsertPathFromProject(GeneratedPath path, string currentProjectDirectoryBeingLoaded = "")
        {
            try
            {
                if (this.LadarPathContainer == null)
                {
                    this.LadarPathContainer = new DataContainer<GeneratedPath>();
                }

                // Every change below acts on the DeepCopyAClass.DeepClone result, never on path
                // directly. A null result returns without adding anything.
                GeneratedPath val = DeepCopyAClass.DeepClone(path);

                if (val == null)
                {
                    LogError.logger.Warn("Input path is null.");
                    return;
                }

                // A path whose device position is not found is logged and skipped, so it is
                // neither drawn nor stored.
                DevicePosition devicePos = this.DevicePositionsContainer.GetData(val.DevicePositionName);

                if (devicePos == null)
                {
                    LogError.logger.Warn("Could not find DevicePosition: " + val.DevicePositionName);
                    return;
                }

                bool wasInstrumentEmpty = false;

                string DisplayName = val.AlignmentFrameName;

                // When the saved path has no instrument, the device position's instrument is used,
                // or failing that the active LADAR's name. wasInstrumentEmpty then makes
                // UpdatePathsProjectFile run for this path at the end.
                if (string.IsNullOrEmpty(val.InstrumentName))
                {
                    // try to find a value from deviceposition... after that try to pull the active instrument from given type. 
                    if (!string.IsNullOrEmpty(devicePos.InstrumentName))
                    {
                        val.InstrumentName = devicePos.InstrumentName;
                    }
                    else
                    {
                        val.InstrumentName = this.GetActiveInstrumentName(API.Globals.InstrumentType.LADAR);
                        LogError.logger.Info("Instrument Name And Device Position Associated Instrument Name Were Null. Settings the Instrument Name to Active Instrument" + val.InstrumentName);
                    }
                    wasInstrumentEmpty = true;
                }

                AlignmentFrame frame = null;
                // The saved AlignmentFrameName is used if the device position still has that
                // frame. An empty name or a missing frame falls back to a copy of the active
                // frame, and the chosen frame's name replaces the stored one.
                if (string.IsNullOrEmpty(DisplayName) || devicePos.GetFrame(DisplayName) == null)
                {
                    frame = devicePos.GetActiveFrame().Copy();
                }
                else
                {
                    frame = devicePos.GetFrame(DisplayName).Copy();
                }
                val.AlignmentFrameName = DisplayName = frame.DisplayName;

                LogError.logger.Debug("Point Current Frame" + frame);

                // The inverse is built from a further copy, so frame itself stays as it is for the
                // second conversion and the log lines.
                AlignmentFrame frameInv = frame.Copy().Inverse();

                LogError.logger.Debug("Point Current Frame Inverse" + frameInv);

                // The points are moved with the inverse frame before AddPath and with the frame
                // again right after. The drawing is built from the first result, while the stored
                // path keeps the second.
                val.UpdatePointsToFrame(frameInv, frame, true, false);

                VisualizeUtilities.AddPath(val.GetPath(), val.DisplayName, this.GetInstrument(val.InstrumentName).CoordinateFrame);
                val.UpdatePointsToFrame(frame, frameInv, false, false);

                // The drawn segment gets the transposed transformation matrix of the frame that
                // devicePos holds under the name chosen above.
                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, val.DisplayName,
                   devicePos.GetFrame(DisplayName).GetTransformationMatrixTranspose());

                // Unlike InsertPath, the path keeps its saved DisplayName as its key. This method
                // makes no UpdateMeasuredDataInDevicePositions, SavePathDetails or SaveTreeDetails
                // call.
                this.LadarPathContainer.Add(val.DisplayName, val);

                if (wasInstrumentEmpty)
                {
                    // UpdatePathsProjectFile runs with the directory of the project being loaded,
                    // and only when the instrument name was filled in above.
                    UpdatePathsProjectFile(val.DisplayName, currentProjectDirectoryBeingLoaded);
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed. Any drawing added before the failure stays
                // in place, and the path may be missing from LadarPathContainer.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return;

            }
        }


        #endregion

    }
}
