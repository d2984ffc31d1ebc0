/*
 * Drives probe measurements on a laser tracker through the SDK's tracker interface and turns the
 * results into tree content in the main window model. The start methods (single point, triggered
 * single point, continuous scan) pass MeasurementCallbackProbeFunc to the SDK and set TrackerMode,
 * ApplyOffset and the scan counters. The add methods read that shared state to decide where each
 * result goes: a point feature, a point-cloud append, or a LADAR stitching update. StopMeasurement
 * and the triggered path reset the mode and offset flag, so a later session starts from a clean
 * state. Stable-point results are filtered by RMS into scannedPointCloudsQueue.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using api_csharp.lt;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    /// <summary>
    /// Handle class for Laser Tracker. This class handles all interaction with SDK for Laser Tracker
    /// </summary>
    public partial class LaserTrackerHandle : Instruments.Instrument
    {
        /// <summary>
        /// Handles the stable data collection results during a probe smr data collection sequence
        /// </summary>
        /// <param name="result"></param>
        private void AppendStableDataCollectionData(api_csharp.lt.MeasurementResult result)
        {
            try
            {
                // Every callback is logged first, even one that is then ignored, so the state
                // sequence the SDK reports can be rebuilt from the log.
                ErrorHandle.LogError.logger.Info("CallBack From SDK returned Error Code" + result.error_code.ToString() + ", result.stable_point_collection_state: " + result.stable_point_collection_state.ToString());

                // Any state other than NO_POINTS or COLLECTION_COMPLETE is an intermediate
                // collection state; NO_POINTS falls through both branches and is ignored.
                if ((result.stable_point_collection_state != api_csharp.lt.StablePointCollectionState.STABLEPOINT_NO_POINTS) && (result.stable_point_collection_state != api_csharp.lt.StablePointCollectionState.STABLEPOINT_COLLECTION_COMPLETE))
                {
                    // StablePointCollectionStateEvent is set only when the state actually changes,
                    // so a waiter is signalled once per transition and not once per repeated
                    // callback.
                    if (StablePointCollectionState != result.stable_point_collection_state)
                    {
                        StablePointCollectionState = result.stable_point_collection_state;
                        this.StablePointCollectionStateEvent.Set();
                    }
                }
                else if (result.stable_point_collection_state == api_csharp.lt.StablePointCollectionState.STABLEPOINT_COLLECTION_COMPLETE)
                {
                    // A completed collection is used only when the SDK reports BSTATUS_OK; any
                    // error code other than LTDriver_ERR_ALIGNMENT_OFF is logged above and
                    // otherwise dropped.
                    if (result.error_code == api_csharp.lt.ErrorType.BSTATUS_OK)
                    {
                        // The comparison is strict: with a threshold of 0.05, an RMS of 0.03 is
                        // queued but an RMS of exactly 0.05 is rejected with the failure sound.
                        double RMS = Convert.ToDouble(result.rms_error);
                        if (RMS < this.LaserTrackerViewModel.PointDeviationThreshold)
                        {
                            // Only the measured point is queued; the RMS and error code are not
                            // carried along, so consumers of the queue see only points that passed
                            // the threshold.
                            scannedPointCloudsQueue.Enqueue(new API.Globals.Point3D(result.measured_point));
                        }
                        else
                        {
                            this.PlaySound(API.Globals.PlaySound.DataCollectionFailed);
                            ErrorHandle.LogError.logger.Warn("Stable Point RMS: " + RMS.ToString() + ", MP Threshold: " + this.LaserTrackerViewModel.PointDeviationThreshold.ToString());
                        }
                    }
                    else if (result.error_code == api_csharp.lt.ErrorType.LTDriver_ERR_ALIGNMENT_OFF)
                    {
                        // The stop runs on a separate task, so this callback does not wait for it,
                        // and the stop can proceed while the modal message box below is open.
                        Task t = new Task(() =>
                        {
                            // Stop Measurement
                            MainWinM.LaserTrackerStopProbingFunc(this.DisplayName);
                        });
                        t.Start();

                        this.trackerInterface.GetErrorMessage(result.error_code, out string ErrorMessage);
                        // The text shown is built from the error code and resource strings; the
                        // ErrorMessage returned by GetErrorMessage is not part of it.
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpSMRMeasurementFailedWithError + ": " + result.error_code.ToString() + "\n" + MeasurePro.Properties.Resources.PopUpMeasurementStopped, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed so a failure here never propagates back into
                // the SDK callback.
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a single probe point to the tree. 
        /// </summary>
        /// <param name="measurementResultProbe"></param>
        private void AddProbeSinglePoint(api_csharp.lt.MeasurementResultProbe measurementResultProbe)
        {
            try
            {
                // The SDK direction vector becomes the point's normal and, when ApplyOffset is
                // set, the direction along which the tip is shifted by the stylus radius.
                API.Globals.Vector3D unit_normal = new API.Globals.Vector3D(measurementResultProbe.direction_vector);
                string pointName = MeasurePro.Properties.Resources.ProbePoint;

                float stylus_diameter = this.ProbeStylusDetails.diameter;
                // The radius is stored on the feature as its radial offset even when ApplyOffset
                // is false and the tip position itself is not moved.
                float Radial_Offset = stylus_diameter / 2.0f;
                API.Globals.Point3D points = new API.Globals.Point3D(measurementResultProbe.tip_position.x, measurementResultProbe.tip_position.y, measurementResultProbe.tip_position.z);

                // When a connected LADAR is named in ComboLADARInstrumentName, the probe reading
                // is used only to stitch that LADAR; no point feature is created and ApplyOffset
                // is left unchanged.
                LADARHandle ladar = this.MainWinM.TreeModel.GetInstrument(this.ComboLADARInstrumentName) as LADARHandle;
                if (ladar != null && ladar != null && ladar.IsDeviceConnected)
                {
                    // Pose = [R T;0 0 0 1]
                    // R - is the 3x3 Rotation Matrix
                    // T - is the 3x1 Translation vector that makes up the columns of the transformation matrix representing the translation in the X, Y and Z Axes
                    //     Matrix4x4 doesn't have a way to set a column, only rows. The input to the function takes rows, hence the transpose happening here

                    List<double> transformationMatrixColumnMajorOrder = new List<double>() {
                        measurementResultProbe.rotation_matrix[0], measurementResultProbe.rotation_matrix[1], measurementResultProbe.rotation_matrix[2], points.X,
                        measurementResultProbe.rotation_matrix[3], measurementResultProbe.rotation_matrix[4], measurementResultProbe.rotation_matrix[5], points.Y,
                        measurementResultProbe.rotation_matrix[6], measurementResultProbe.rotation_matrix[7], measurementResultProbe.rotation_matrix[8], points.Z,
                        0, 0, 0, 1
                    };

                    // send to LADAR to update LDCoord -> LTCoord matrix.
                    // This is done for stitching
                    ErrorHandle.LogError.logger.Info("Updating LADAR transformation matrix.: " + transformationMatrixColumnMajorOrder.ToString2(","));
                    // Success or failure is only reported on the status bar and in the log; in
                    // both cases the success sound plays and the method returns.
                    if (ladar.MultiplyLD2LTAccMatrixWithLTAccMatrix(transformationMatrixColumnMajorOrder) == ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Probe Stitching Successful!", API.Globals.StatusBarMessage.Successful, 1000000, "AddProbeSinglePoint");
                        ErrorHandle.LogError.logger.Info("Probe Stitching Successful!");
                    }
                    else
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Probe Stitching Unsuccessful!", API.Globals.StatusBarMessage.Failed, 1000000, "AddProbeSinglePoint");
                        ErrorHandle.LogError.logger.Info("Probe Stitching Unsuccessful!");
                    }
                    this.PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                    return;
                }

                // The tip is moved by a vector of length stylus radius along the normal:
                // unitCoefficient is radius divided by the normal's length. Example: diameter 6,
                // normal (0,0,2), tip (10,20,30) give coefficient 1.5, shift (0,0,3), point
                // (10,20,33).
                if (ApplyOffset)
                {
                    API.Globals.Vector3f tipMathData = new API.Globals.Vector3f(unit_normal.x, unit_normal.y, unit_normal.z);
                    API.Globals.Vector3f LTTipPosition = new API.Globals.Vector3f(measurementResultProbe.tip_position.x, measurementResultProbe.tip_position.y, measurementResultProbe.tip_position.z);
                    double unitCoefficient = (((stylus_diameter / 2) / Math.Sqrt((Math.Pow((double)tipMathData.x, 2) + Math.Pow((double)tipMathData.y, 2) + Math.Pow((double)tipMathData.z, 2)))));
                    API.Globals.Vector3f calDir = new API.Globals.Vector3f((float)(unitCoefficient * tipMathData.x), (float)(unitCoefficient * tipMathData.y), (float)(unitCoefficient * tipMathData.z));
                    points = new API.Globals.Point3D((double)(measurementResultProbe.tip_position.x + calDir.x), (double)(measurementResultProbe.tip_position.y + calDir.y), (double)(measurementResultProbe.tip_position.z + calDir.z));
                }

                // generate a point feature
                API.Globals.PointFeature newpt = new API.Globals.PointFeature(new API.Globals.FeatureDetails(pointName, API.Globals.FeatureType.Point, API.Globals.FeatureNominalType.Measured), points);
                // The radial offset records the stylus radius on the feature whether or not the
                // coordinates above were shifted.
                newpt.FeatureProperties.UpdateRadialOffset(Radial_Offset);
                newpt.DeviceUsed = API.Globals.InstrumentType.LaserTracker;

                // make sure we do not create a subnode
                if (TrackerMode == API.Globals.TrackerMode.ProbeSingle)
                {
                    // In ProbeSingle mode the group name is empty so the point is not placed under
                    // a subnode; other modes file it under ActivePointGroup.
                    newpt.PointGroupNameInTree = string.Empty;
                }
                else
                {
                    newpt.PointGroupNameInTree = ActivePointGroup;
                }
                newpt.UpdateNormal(new API.Globals.SpatialVector3d(unit_normal));

                // update weather data
                API.Globals.PointWeatherData weatherDataFromLT = new API.Globals.PointWeatherData(
                                                                                            Double.Parse(this.LaserTrackerViewModel.TrackerBodyTemp),
                                                                                            Double.Parse(this.LaserTrackerViewModel.TrackerAirTemp),
                                                                                            Double.Parse(this.LaserTrackerViewModel.TrackerAirPressure),
                                                                                            Double.Parse(this.LaserTrackerViewModel.TrackerAirHumidity),
                                                                                            this.MaterialTemp
                                                                                            );
                newpt.WeatherData.Add(weatherDataFromLT);


                // now insert geometry
                string ret = this.MainWinM.TreeModel.InsertPointFromInstrument(newpt, this.CoordinateFrame, this.DisplayName);
                PointsCollected.Add(ret);
                this.PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                // The offset is applied to one inserted point only; later points use the raw tip
                // position unless ApplyOffset is set again. The LADAR path above returns before
                // this line.
                ApplyOffset = false;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This method adds points that are scanned consecutively to the tree
        /// </summary>
        /// <param name="measurementResultProbe"></param>
        public ErrorHandle.MPError.ErrorCode AddProbeScanData(api_csharp.lt.MeasurementResultProbe measurementResultProbe)
        {
            // returnValue is only replaced on the first point of a scan, which returns
            // MP_TASK_SUCCESS directly; every later point that gets past the catch returns this
            // initial value.
            ErrorHandle.MPError.ErrorCode returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                API.Globals.Point3D points = new API.Globals.Point3D(measurementResultProbe.tip_position.x, measurementResultProbe.tip_position.y, measurementResultProbe.tip_position.z);
                API.Globals.Vector3D unit_normal = new API.Globals.Vector3D(measurementResultProbe.direction_vector);
                List<API.Globals.PointInPointCloud> ptList = new List<API.Globals.PointInPointCloud>();
                double stylus_diameter = this.ProbeStylusDetails.diameter;

                // The scanning sound is refreshed every 15th reading, at scanIndex 0, 15, 30 and
                // so on.
                if (scanIndex % 15 == 0)
                {
                    this.PlaySoundcontinuously();

                }

                // Same radius shift as for single points, but ApplyOffset is not cleared here, so
                // in a scan it applies to every reading until StopMeasurement resets it.
                if (ApplyOffset)
                {
                    API.Globals.Vector3f tipMathData = new API.Globals.Vector3f(unit_normal.x, unit_normal.y, unit_normal.z);
                    API.Globals.Vector3f LTTipPosition = new API.Globals.Vector3f((float)points.X, points.Y, points.Z);
                    double unitCoefficient = (((stylus_diameter / 2) / Math.Sqrt((Math.Pow((double)tipMathData.x, 2) + Math.Pow((double)tipMathData.y, 2) + Math.Pow((double)tipMathData.z, 2)))));
                    API.Globals.Vector3f calDir = new API.Globals.Vector3f((float)(unitCoefficient * tipMathData.x), (float)(unitCoefficient * tipMathData.y), (float)(unitCoefficient * tipMathData.z));
                    ptList.Add(new API.Globals.PointInPointCloud(points.X + calDir.x, points.Y + calDir.y, points.Z + calDir.z));
                }
                else
                {
                    ptList.Add(new API.Globals.PointInPointCloud(points));
                }

                // First Point Creates A New Point Cloud
                // All others appened to the one created by the first point.
                if (scanIndex == 0)
                {
                    // scanIndex is reset to 0 by StartProbeContinuousMeasurement, so the first
                    // reading of each scan creates a new cloud. Its internal name is kept in
                    // treeCurrentInternalName for the appends that follow, and the stylus radius
                    // and first normal go with it.
                    this.treeCurrentInternalName = this.MainWinM.TreeModel.CreatePointCloudWithoutViz(ptList, this.DefaultPointCloudsScanName, "", this.DisplayName, API.Globals.PointCloudType.PointCloudType_Surface, false, stylus_diameter / 2.0, unit_normal, null, API.Globals.InstrumentType.LaserTracker);
                    this.MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(this.treeCurrentInternalName, API.Globals.PointCloudGeneratedInstrument.TRACKER);
                    API.Globals.APIPointClouds currentPointCloud = this.MainWinM.TreeModel.GetPointCloud(this.treeCurrentInternalName);

                    API.Globals.PointWeatherData weatherDataFromLT = new API.Globals.PointWeatherData(
                                                                                                Double.Parse(this.LaserTrackerViewModel.TrackerBodyTemp),
                                                                                                Double.Parse(this.LaserTrackerViewModel.TrackerAirTemp),
                                                                                                Double.Parse(this.LaserTrackerViewModel.TrackerAirPressure),
                                                                                                Double.Parse(this.LaserTrackerViewModel.TrackerAirHumidity),
                                                                                                this.MaterialTemp
                                                                                                );

                    // Weather data is attached once per cloud, from the readings at the time of
                    // the first point; later points do not add more.
                    currentPointCloud.PointCloudDetails.WeatherData.Add(weatherDataFromLT);

                    this.scanIndex += 1;
                    return ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                // Points are appended without visualization; the display is refreshed in batches
                // below.
                this.MainWinM.TreeModel.AppendPointCloud(ptList.ToList<API.Globals.PointInPointCloud>(), this.treeCurrentInternalName, false);



                // Example with a rate of 10: the refresh at scanIndex 10 passes 9 (readings 1–9
                // were counted), and each refresh at 20, 30… passes 10. The rate must be non-zero,
                // since the modulo of an int by zero throws.
                if (scanIndex % this.ScanVizUpdateRate == 0)
                {
                    this.MainWinM.TreeModel.UpdateVisualization(this.treeCurrentInternalName, this.NumberOfPointsToUpdateInVisualize);
                    this.NumberOfPointsToUpdateInVisualize = 0;
                }
                // Both counters advance only after a successful append; if AppendPointCloud
                // throws, the catch skips them and the next reading reuses the same index.
                this.scanIndex += 1;
                this.NumberOfPointsToUpdateInVisualize += 1;
                ptList.Clear();
                ptList = null;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Starts probe single point probing. This function called when user clicks 'Start Single Point' 
        /// on the gui and is most useful for doing as-built flange measurements
        /// </summary>
        /// <returns></returns>
        public ErrorHandle.MPError.ErrorCode StartProbeSinglePointProbing(bool applyOffset = false)
        {
            // Stays MP_TASK_FAILED if an exception is thrown before the success assignment at the
            // end.
            ErrorHandle.MPError.ErrorCode returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ErrorType sdkret = ErrorType.BSTATUS_FAIL;
                if (IsDeviceConnected == false)
                {
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    return returnValue;
                }

                // A fresh list for each session, so PointsCollected holds only the points from
                // this probing run.
                PointsCollected = new List<string>();

                // start single probing
                sdkret = trackerInterface.StartSinglePointProbeMeasurement(this.LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, MeasurementCallbackProbeFunc, null);
                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    this.SetInstrumentErrorMessageForScript(sdkret);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    trackerInterface.GetErrorMessage(sdkret, out string ErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.GenericOperationFailedWithError + ": " + sdkret.ToString() + "\n" + ErrorMessage, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return returnValue;
                }

                // ApplyOffset and the mode are set only after the SDK accepted the start, so a
                // failed start leaves the previous state in place.
                ApplyOffset = applyOffset;

                // update GUI
                this.DROInformation.Mode = TrackerMode = API.Globals.TrackerMode.ProbeSingle;

                // create point cloud for single probing
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // A new measured point group is created on the UI dispatcher, and its name is
                    // stored as ActivePointGroup.
                    this.ActivePointGroup = this.MainWinM.TreeModel.TreeViewModel.AddAPointGroup(MeasurePro.Properties.Resources.SinglePointGroup, API.Globals.FeatureNominalType.Measured
                      );
                }, true, System.Windows.Threading.DispatcherPriority.Background);
                returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Single probe point used for collecting a probe point that is away from the body of the tracker. This function
        /// requires that the tracker be locked on to the probe.
        /// </summary>
        /// <param name="applyOffset"></param>
        /// <returns></returns>
        public ErrorHandle.MPError.ErrorCode TriggerSingleProbePoint(bool applyOffset = false)
        {
            ErrorHandle.MPError.ErrorCode returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ErrorType sdkret = ErrorType.BSTATUS_FAIL;
                // Connection, real-time data and lock-on are checked before any animation is
                // shown, so these early returns have nothing to hide.
                if (IsDeviceConnected == false)
                {
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    return returnValue;
                }

                sdkret = trackerInterface.GetRealTimeData(out api_csharp.lt.RealTimeInfo realTimeInfo);
                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    this.SetInstrumentErrorMessageForScript(sdkret);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return returnValue;
                }

                // The triggered measurement needs the tracker locked on to the probe; without it
                // the user is told and no SDK measurement is started.
                if (!realTimeInfo.vp2_info.is_locked_on)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpMessPleaseLockOnToProbeToContinue, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_LASER_TRACKER_NOT_LOCKED_ON_TO_PROBE;
                    return returnValue;
                }

                // start loading animation and let "Instinct" control the amount of time the SMR is measured
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MeasurePro.Views.LoadingAnimationModel.Instance.ShowAnimation(false, false);
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // Resetting the event first means the wait below reacts only to a signal raised
                // after this measurement starts, not to one left over from an earlier trigger.
                ProbeSinglePointTriggerAutoEvent.Reset();

                // start single probing
                sdkret = trackerInterface.StartSinglePointProbeMeasurement(this.LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, MeasurementCallbackProbeFunc, null);
                // Each failure after the animation is shown hides it explicitly, because these
                // early returns skip the HideAnimation call at the end of the method.
                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    trackerInterface.GetErrorMessage(sdkret, out string ErrorMessage);
                    // The message uses returnValue, which is still MP_TASK_FAILED at this point,
                    // next to the SDK's own error text.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.GenericOperationFailedWithError + ": " + returnValue.ToString() + "\n" + ErrorMessage, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    this.SetInstrumentErrorMessageForScript(sdkret);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
                    return returnValue;
                }

                // trigger probe measurement
                sdkret = trackerInterface.TriggerProbeMeasurement();
                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("TriggerProbeMeasurement failed. SDK Returned: " + sdkret.ToString());
                    this.SetInstrumentErrorMessageForScript(sdkret);

                    // stop measurement if running
                    sdkret = trackerInterface.StopMeasurement();
                    ErrorHandle.LogError.logger.Info("Stopping Measurement SDK Returned: " + sdkret.ToString());

                    MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return returnValue;
                }

                // ApplyOffset is set after the trigger succeeded, and the mode is set to
                // ProbeContiProbing for the length of the wait.
                ApplyOffset = applyOffset;

                // update GUI
                this.DROInformation.Mode = this.TrackerMode = API.Globals.TrackerMode.ProbeContiProbing;

                // wait for result
                int timeAttempts = 0;
                const int MAX_TIME_ATTEMPTS = 2;
                bool callbackReceived;
                // WaitOne runs up to three times, each for MeasurementAverageTime milliseconds,
                // with two 10 ms sleeps between. Example: 1000 ms gives about 3020 ms before
                // giving up; the loop stops as soon as the event is signalled.
                while (!(callbackReceived = this.ProbeSinglePointTriggerAutoEvent.WaitOne(TimeSpan.FromMilliseconds(this.LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime))) && timeAttempts < MAX_TIME_ATTEMPTS)
                {
                    timeAttempts++;
                    System.Threading.Thread.Sleep(10);
                }


                // A missing signal is reported only as MP_INSTR_SDK_FAILED in the log and return
                // value; the measurement is still stopped below.
                if (!callbackReceived)
                {
                    ErrorHandle.LogError.logger.Info("GetSingleProbePoint failed to return a callback");
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                else
                {
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // stop measurement
                sdkret = trackerInterface.StopMeasurement();
                this.DROInformation.Mode = this.TrackerMode = API.Globals.TrackerMode.None;
                ErrorHandle.LogError.logger.Info("Stopping Measurement. SDK Returned: " + sdkret.ToString());

            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // destroy loading animation
            MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
            return returnValue;
        }

        /// <summary>
        /// Starts probe scan
        /// </summary>
        /// <returns></returns>
        public ErrorHandle.MPError.ErrorCode StartProbeContinuousMeasurement(bool applyOffset = false)
        {
            ErrorHandle.MPError.ErrorCode returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ErrorType sdkret = ErrorType.BSTATUS_FAIL;
                if (IsDeviceConnected == false)
                {
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    // This early exit is reported to the command manager under "LT Start SMR
                    // Spatial Probing"; the other returns here are not.
                    MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("LT Start SMR Spatial Probing", returnValue);
                    return returnValue;
                }

                PointsCollected = new List<string>();

                // DynSMRProbingSpatial is handed to the SDK as the spatial setting for dynamic
                // probing, and results arrive through MeasurementCallbackProbeFunc.
                sdkret = trackerInterface.StartSpatialDynamicProbeMeasurement(this.LaserTrackerViewModel.TrackerSettings.DynSMRProbingSpatial, MeasurementCallbackProbeFunc, null);

                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    this.SetInstrumentErrorMessageForScript(sdkret);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return returnValue;
                }


                ApplyOffset = applyOffset;

                this.MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Visible;
                this.MainWinM.PointCloudCount = "Probing";

                // init some counters for scanning
                this.TotalPointCloudCount = 0;
                // Resetting scanIndex makes the next scan reading create a new point cloud instead
                // of appending to the previous one.
                this.scanIndex = 0;

                // play sound
                this.PlaySound(API.Globals.PlaySound.Scanning);


                // The view-update timer runs for the whole scan and is stopped only by the
                // ProbeScan branch of StopMeasurement.
                MeasurePro.Hoops.VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50);

                // TrackerMode is set last, after the counters and UI are ready, and
                // StopMeasurement uses it to decide which cleanup to run.
                this.DROInformation.Mode = this.TrackerMode = API.Globals.TrackerMode.ProbeScan;

                returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Stops any active tracker measurement. If probe scanning then stop measurement
        /// </summary>
        /// <returns></returns>
        public ErrorHandle.MPError.ErrorCode StopMeasurement()
        {
            ErrorHandle.MPError.ErrorCode returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ErrorType sdkret = ErrorType.BSTATUS_FAIL;
                if (IsDeviceConnected == false)
                {
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    return returnValue;
                }

                // stop measurement
                sdkret = trackerInterface.StopMeasurement();
                // If the SDK stop fails, the method returns before the cleanup below, so
                // TrackerMode, ApplyOffset and the scan timer keep their values.
                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    this.SetInstrumentErrorMessageForScript(sdkret);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return returnValue;
                }

                // Scan cleanup hides the counter, stops the view timer, resets the counters and
                // finalises the cloud named in treeCurrentInternalName.
                if (TrackerMode == API.Globals.TrackerMode.ProbeScan)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Hidden;
                        this.MainWinM.IScanScanning = false;
                        this.MainWinM.PointCloudCount = "";
                    }, true, System.Windows.Threading.DispatcherPriority.Normal);


                    MeasurePro.Hoops.VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    // reset counters
                    this.TotalPointCloudCount = 0;
                    this.scanIndex = 0;

                    this.MainWinM.TreeModel.FinishScanAndUpdate(this.treeCurrentInternalName, true);
                }
                else if (TrackerMode == API.Globals.TrackerMode.ProbeContiProbing)
                {
                    // Clearing the group name means later points are not added to the group used
                    // by the previous probing run.
                    this.ActivePointGroup = "";


                }

                // Every successful stop ends in mode None with the offset flag cleared, whatever
                // mode was active before.
                this.TrackerMode = API.Globals.TrackerMode.None;
                ApplyOffset = false;

                returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            }
            return returnValue;
        }

        public ErrorHandle.MPError.ErrorCode OpenProbeCalWindow()
        {
            ErrorHandle.MPError.ErrorCode returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ErrorType sdkret = ErrorType.BSTATUS_FAIL;
                if (IsDeviceConnected == false)
                {
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    return returnValue;
                }

                // open probe cal window
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // sdkret is assigned inside the lambda; the check below reads whatever value
                    // it left there, and it stays BSTATUS_FAIL if the action has not run.
                    sdkret = trackerInterface.OpenProbeCalibrationWindow();
                }, true, System.Windows.Threading.DispatcherPriority.Normal);
                if (sdkret != ErrorType.BSTATUS_OK)
                {
                    ErrorHandle.LogError.logger.Warn("SDK Returned: " + sdkret.ToString());
                    this.SetInstrumentErrorMessageForScript(sdkret);
                    returnValue = ErrorHandle.MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    trackerInterface.GetErrorMessage(sdkret, out string ErrorMessage);
                    // As in TriggerSingleProbePoint, the message shows returnValue, now
                    // MP_INSTR_SDK_FAILED, with the SDK's error text.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.GenericOperationFailedWithError + ": " + returnValue.ToString() + "\n" + ErrorMessage, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return returnValue;
                }

                returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                returnValue = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            }
            return returnValue;
        }
    }
}
