using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using api_csharp.lt;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace MeasurePro.Models
{
    public partial class LaserTrackerHandle : Instruments.Instrument
    {
        #region STS
        #region API
        /// <summary>
        /// Takes one probe measurement and returns the matrix that
        /// ProbeSinglePointTransformationMatrix holds once the wait ends. It checks the connection
        /// and probe lock, starts a single-point probe measurement with
        /// MeasurementCallbackProbeFunc, triggers it, and waits on ProbeSinglePointMatrixAutoEvent.
        /// The out matrix stays null on every early return and on an exception, and an exception
        /// leaves the result at MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode GetProbeSinglePointMeasurementMatrix(out List<double> transformation_matrix)
        {
            // Starts as failure so the catch block can return it without setting a code.
            var ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            transformation_matrix = null;
            try
            {
                var error = ErrorType.NO_ERROR;

                if (!IsDeviceConnected)
                {
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                // Real-time data is read only to check that the probe is locked on before any
                // measurement starts.
                error = trackerInterface.GetRealTimeData(out var real_time_info);
                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);
                    ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return ret_val;
                }

                // Without a lock the user is shown a message box and no measurement is started, so
                // the tracker mode is left unchanged.
                if (!real_time_info.vp2_info.is_locked_on)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpMessPleaseLockOnToProbeToContinue, Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "GetProbeSinglePointMeasurementMatrix", true);
                    ret_val = MPError.ErrorCode.MP_INSTRUMENT_LASER_TRACKER_NOT_LOCKED_ON_TO_PROBE;
                    return ret_val;
                }
                // The event is reset before the measurement starts, so a signal left over from an
                // earlier measurement cannot end the wait below at once.
                ProbeSinglePointMatrixAutoEvent.Reset();

                // Both the readout mode and the handle's own mode are set before the SDK starts
                // the measurement.
                DROInformation.Mode = API.Globals.TrackerMode.SinglePointSTS;
                TrackerMode = API.Globals.TrackerMode.SinglePointSTS;

                error = trackerInterface.StartSinglePointProbeMeasurement(LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, MeasurementCallbackProbeFunc, null);
                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);
                    ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return ret_val;
                }

                // The measurement is started first and then triggered; if the trigger fails, the
                // started measurement is stopped so it is not left running.
                error = trackerInterface.TriggerProbeMeasurement();

                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"TriggerProbeMeasurement failed. SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);

                    error = trackerInterface.StopMeasurement();
                    LogError.logger.Info($"Stopping Measurement SDK Returned: {error}");
                    ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return ret_val;
                }

                // Each wait lasts one averaging time. A wait that times out adds one retry and
                // sleeps 10 ms, and the loop breaks once retries has reached 2. With an averaging
                // time of 500, that allows three waits, about 1.5 s plus two 10 ms sleeps, before
                // it gives up.
                var retries = 0;
                while (ProbeSinglePointMatrixAutoEvent.WaitOne(TimeSpan.FromMilliseconds(LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime)) == false)
                {
                    if (retries >= 2)
                    {
                        break;
                    }
                    retries++;
                    System.Threading.Thread.Sleep(10);
                }

                // A retries count of 2 is reported as an SDK failure; any smaller count means the
                // event was set within the waits.
                if (retries >= 2)
                {
                    LogError.logger.Info("GetSingleProbePoint failed to return a callback");
                    ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                else
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;

                // The measurement is stopped on both outcomes, and the matrix is copied out after
                // that.
                error = trackerInterface.StopMeasurement();
                LogError.logger.Info($"GetSingleProbePoint failed to return a callback. Stopping Measurement SDK Returned: {error}");
                transformation_matrix = ProbeSinglePointTransformationMatrix;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret_val;
        }
        #endregion API
        #endregion STS

        #region STS Dynamic Data Collection
        #region API
        /// <summary>
        /// Adds one 6D result (position and pitch, yaw, roll) to the cloud of the current dynamic
        /// collection. The first result, at scanIndex 0, creates the cloud without drawing it.
        /// Later results are appended to the cloud named in treeCurrentInternalName. It depends on
        /// StartSTSDynamicDataCollection having set scanIndex to 0 first.
        /// </summary>
        public MPError.ErrorCode AddSTSScanData(MeasurementResult6D measurementResult6D)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // A one-item list is built because the tree model's create and append calls take
                // lists of points.
                List<API.Globals.PointInPointCloud> point = new List<API.Globals.PointInPointCloud>();

                // The continuous sound plays at scanIndex 0, 15, 30 and so on, not on every
                // result.
                if (scanIndex % 15 == 0)
                {
                    PlaySoundcontinuously();
                }
                point.Add(new API.Globals.PointInPointCloud(new API.Globals.Point3D(measurementResult6D.position.x, measurementResult6D.position.y, measurementResult6D.position.z),
                    new API.Globals.RPW(measurementResult6D.orientation.pitch, measurementResult6D.orientation.yaw, measurementResult6D.orientation.roll)));

                // The first result creates the cloud and returns at once, so it skips the count
                // and visualization updates below.
                if (scanIndex == 0)
                {
                    treeCurrentInternalName = MainWinM.TreeModel.CreatePointCloudWithoutViz(point, DefaultPointCloudsScanName, "", DisplayName, API.Globals.PointCloudType.PointCloudType_Surface, false, 0, null, null, API.Globals.InstrumentType.LaserTracker);
                    scanIndex++;
                    MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(treeCurrentInternalName, API.Globals.PointCloudGeneratedInstrument.TRACKER);
                    var pc = MainWinM.TreeModel.GetPointCloud(treeCurrentInternalName);
                    // The weather values are parsed from the view model's strings. Text that is
                    // not a number throws, and the catch block returns failure, after the cloud
                    // has already been created and scanIndex has been moved to 1.
                    API.Globals.PointWeatherData weather_data = new API.Globals.PointWeatherData(double.Parse(LaserTrackerViewModel.TrackerBodyTemp), double.Parse(LaserTrackerViewModel.TrackerAirTemp),
                        double.Parse(LaserTrackerViewModel.TrackerAirPressure), double.Parse(LaserTrackerViewModel.TrackerAirHumidity), MaterialTemp);
                    pc.PointCloudDetails.WeatherData.Add(weather_data);
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MainWinM.TreeModel.AppendPointCloud(point.ToList(), treeCurrentInternalName);

                // The cloud is redrawn only when scanIndex is a multiple of ScanVizUpdateRate;
                // with a rate of 10, that happens at scanIndex 10, 20, 30 and so on, each time
                // passing the pending count, which is then reset.
                if (scanIndex % ScanVizUpdateRate == 0)
                {
                    MainWinM.TreeModel.UpdateVisualization(treeCurrentInternalName, NumberOfPointsToUpdateInVisualize, 0);
                    NumberOfPointsToUpdateInVisualize = 0;
                }

                scanIndex++;
                NumberOfPointsToUpdateInVisualize++;

                point.Clear();
                point = null;

                // The count shown uses group separators, so 1234 is shown as "1,234".
                MainWinM.PointCloudCount = scanIndex.ToString("#,##");
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret_val;
        }
        #endregion API
        #region UI Functions
        //Tracker
        public MPError.ErrorCode StartSTSDynamicDataCollection()
        {
            // Starts continuous 6D collection. A running scan, or any other mode that is not None,
            // is stopped first. The counters are then reset, so the next result received starts a
            // new cloud. The mode and the point-count display change only after the SDK reports
            // success.
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (IsDeviceConnected)
                {
                    if (TrackerMode == API.Globals.TrackerMode.iScanDynamic)
                    {
                        // A running scan is stopped through its own stop method, so its worker
                        // thread is joined before the new collection begins.
                        StopIScan3DMeasurement();
                    }
                    else if (TrackerMode != API.Globals.TrackerMode.None)
                    {
                        StopSTSDynamicDataCollection();
                    }
                    // The counters are reset before the SDK start, because AddSTSScanData treats
                    // scanIndex 0 as the start of a new cloud.
                    scanIndex = 0;
                    NumberOfPointsToUpdateInVisualize = 0;

                    var error = trackerInterface.Start6DDynamicMeasurement(10, MeasurementCallBack6DFunc, null);

                    if (error != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn($"SDK Returned: {error}");
                        SetInstrumentErrorMessageForScript(error);
                        ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                        // The SDK's message for the error code is added to the message box text,
                        // next to the code itself.
                        trackerInterface.GetErrorMessage(error, out var error_message);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpLTStartSTSDynamicDataCollectionFailed + ": " + error + "\n" + error_message, Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartSTSDynamicDataCollection", true);
                        return ret_val;
                    }

                    DROInformation.Mode = API.Globals.TrackerMode.STSDynamic;
                    TrackerMode = API.Globals.TrackerMode.STSDynamic;

                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;

                    MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Visible;
                    MainWinM.PointCloudCount = "0";
                }
                else
                {
                    LogError.logger.Warn("Device Not Connected");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret_val;
        }
        /// <summary>
        /// Stops the running measurement and returns the handle to mode None. The SDK result is
        /// only logged, so success is returned even when the stop call reports an error. The
        /// counters and the count display are reset, so the next collection starts a fresh cloud.
        /// </summary>
        public MPError.ErrorCode StopSTSDynamicDataCollection()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (IsDeviceConnected)
                {
                    var error = trackerInterface.StopMeasurement();
                    LogError.logger.Warn($"SDK Returned: {error}");
                    DROInformation.Mode = API.Globals.TrackerMode.None;
                    TrackerMode = API.Globals.TrackerMode.None;
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                    MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Collapsed;
                    MainWinM.PointCloudCount = "0";
                    scanIndex = 0;
                    NumberOfPointsToUpdateInVisualize = 0;
                    return ret_val;
                }
                else
                {
                    LogError.logger.Warn("Device Not Connected");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret_val;
        }
        /// <summary>
        /// Takes one averaged 6D point from the tracker and inserts it into the tree as a measured
        /// point named "STS Point". It needs a connected device and active tracking on the target,
        /// and it keeps the point only when its RMS error is below the view model's threshold.
        /// Failures are reported to the user with a message box and a sound.
        /// </summary>
        public MPError.ErrorCode SinglePointSTSMeasurement()
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    return MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                }

                var error = trackerInterface.GetRealTimeData(out var real_time_info);
                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                // Here tracking is checked in the sts_info part of the real-time data, not the
                // probe lock used by GetProbeSinglePointMeasurementMatrix, but a failed check
                // returns the same not-locked code.
                if (!real_time_info.sts_info.is_sts_tracking)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpMessPleaseLockOnToSTSToContinue, Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "SinglePointSTSMeasurement", true);
                    return MPError.ErrorCode.MP_INSTRUMENT_LASER_TRACKER_NOT_LOCKED_ON_TO_PROBE;
                }

                Vector3 point = new Vector3();
                RotationAngles angles = new RotationAngles();
                float rmsError = 0;
                // The SDK fills point, angles and rmsError through ref, averaging over the
                // configured time.
                error = trackerInterface.Get6DSinglePointMeasurement(LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, ref point, ref angles, ref rmsError);
                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);
                    trackerInterface.GetErrorMessage(error, out var error_message);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpLTSTSSinglePoint6DDataCollectionFailed + ": " + error + "\n" + error_message, Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "SinglePointSTSMeasurement", true);
                    return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                }
                else
                {
                    // The test is strict: with a threshold of 0.05, an RMS of 0.049 is accepted
                    // and an RMS of 0.05 is rejected with MP_INSTR_RMS_ERROR.
                    if (Convert.ToDouble(rmsError) < LaserTrackerViewModel.PointDeviationThreshold)
                    {
                        PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                        API.Globals.Point3D pos = new API.Globals.Point3D(point.x, point.y, point.z);
                        API.Globals.RPW orien = new API.Globals.RPW(angles.pitch, angles.yaw, angles.roll);
                        API.Globals.PointFeature point_to_send = new API.Globals.PointFeature(new API.Globals.FeatureDetails("STS Point", API.Globals.FeatureType.Point, API.Globals.FeatureNominalType.Measured), pos, orien);
                        point_to_send.DeviceUsed = API.Globals.InstrumentType.LaserTracker;
                        // The point is inserted in the handle's CoordinateFrame, with the
                        // instrument marked as the laser tracker.
                        MainWinM.TreeModel.InsertPointFromInstrument(point_to_send, CoordinateFrame, DisplayName, true);
                        LogError.logger.Info($"Get STS Single Point:  {pos}, {orien}");
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    else
                    {
                        PlaySound(API.Globals.PlaySound.DataCollectionFailed);
                        LogError.logger.Warn($"Get Single Point RMS: {rmsError}, MP Threshold: {LaserTrackerViewModel.PointDeviationThreshold}");
                        return MPError.ErrorCode.MP_INSTR_RMS_ERROR;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // Unlike the other methods, an exception here is also shown to the user, before
                // failure is returned.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpSMRDataCollectionFailedWithError + ": " + ex.Message, Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "SinglePointSTSMeasurement", true);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }
        #endregion UI Functions
        #endregion STS Dynamic Data Collection

        #region iScan3d
        private void STSDynamicDataAdditionThread()
        {

        }

        /// <summary>
        /// Runs on the worker thread started by StartIScan3DMeasurement. While IsScanning is true,
        /// it takes scan lines from IScanScannedData and turns each point into a cloud point with
        /// the line's direction vector. Lines are buffered in Iscan3DScannedData, with their point
        /// counts in IScan3DScannedLineCount. After IsScanning turns false, it empties what is left
        /// in the queue, appends it, resets the counters and finishes the cloud.
        /// </summary>
        private void AddIscanData()
        {
            try
            {
                var current_addition = 0;
                while (IsScanning)
                {
                    if (IScanScannedData.Count() < 1)
                    {
                        // With an empty queue the outer loop goes straight back to checking
                        // IsScanning, so the thread keeps running until the flag changes.
                        continue;
                    }
                    while (IScanScannedData.Count() > 0)
                    {
                        if (IScanScannedData.TryDequeue(out var scan_line))
                        {
                            // Lines with no points are skipped, so they add no entry to the
                            // line-count list and do not advance TotalScannedlinesCloudCount.
                            if (scan_line.points_size < 1)
                            {
                                LogError.logger.Info($"ScanLineDataCallbackFunc dequeue scan_line.points_size < 1 IScanScannedData.Count(): {IScanScannedData.Count()}");
                                continue;
                            }
                            for (int i = 0; i < scan_line.points_size; i++)
                            {
                                Iscan3DScannedData.Add(new API.Globals.PointInPointCloud(new API.Globals.Point3D(scan_line.points[i].x, scan_line.points[i].y, scan_line.points[i].z),
                                    null, new API.Globals.Vector3D(scan_line.direction_vector.x, scan_line.direction_vector.y, scan_line.direction_vector.z)));
                            }

                            // One count is kept per line, in the same order as the points, so the
                            // tree model can split the buffered points back into lines.
                            IScan3DScannedLineCount.Add(scan_line.points_size);
                            // The first non-empty line creates the cloud, with its line counts and
                            // direction vectors. The data list and the line-count list are both
                            // cleared here.
                            if (TotalScannedlinesCloudCount == 0)
                            {
                                // The first line's points are counted as pending for drawing
                                // before the cloud is created and drawn.
                                NumberOfPointsToUpdateInVisualize_ += scan_line.points_size;
                                TreeCurrentInternalNamePC = MainWinM.TreeModel.CreatePointCloudWithoutViz(Iscan3DScannedData, ScanDataName, "", DisplayName, API.Globals.PointCloudType.PointCloudType_Surface, true, 0.0, null, IScan3DScannedLineCount, API.Globals.InstrumentType.LaserTracker);
                                MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(TreeCurrentInternalNamePC, API.Globals.PointCloudGeneratedInstrument.ISCAN3D);
                                MainWinM.TreeModel.GetPointCloud(TreeCurrentInternalNamePC).IsNormalDirectionVectorsAvailable = true;
                                TotalScannedlinesCloudCount++;
                                Iscan3DScannedData.Clear();
                                IScan3DScannedLineCount.Clear();

                                var val = MainWinM.TreeModel.UpdateVisualization(TreeCurrentInternalNamePC, NumberOfPointsToUpdateInVisualize_, 0.1f);
                                if (val != 0)
                                {
                                    // When the redraw returns nonzero, the pending count is kept
                                    // so those points are included in the next redraw.
                                    continue;
                                }
                                NumberOfPointsToUpdateInVisualize_ = 0;
                                continue;
                            }

                            current_addition += scan_line.points_size;
                            NumberOfPointsToUpdateInVisualize_ += scan_line.points_size;
                            // The redraw runs whenever the line counter is a multiple of
                            // ScanVizUpdateRate_. As in the first-line case, the pending count is
                            // cleared only when the call returns 0.
                            if (TotalScannedlinesCloudCount % ScanVizUpdateRate_ == 0)
                            {
                                var val = MainWinM.TreeModel.UpdateVisualization(TreeCurrentInternalNamePC, NumberOfPointsToUpdateInVisualize_, 0.1f);
                                if (val == 0)
                                {
                                    NumberOfPointsToUpdateInVisualize_ = 0;
                                }
                            }

                            if (TotalScannedlinesCloudCount % 5 == 0)
                            {
                                MainWinM.TreeModel.AppendPointCloud(Iscan3DScannedData.ToList(), TreeCurrentInternalNamePC, MeasureProSetting.MPSettings.CalculateNormalDuringScan, IScan3DScannedLineCount);
                                Iscan3DScannedData.Clear();
                                IScan3DScannedLineCount.Clear();
                            }

                            TotalScannedlinesCloudCount++;
                        }
                        // After each attempt to take a line, the thread sleeps 1 ms before it
                        // checks the queue again.
                        System.Threading.Thread.Sleep(1);
                    }
                }

                #region clear left over scanlines

                // The view-update timer started by StartIScan3DMeasurement is stopped once the
                // scanning loop ends.
                Hoops.VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                LogError.logger.Info($"Scanning Stopped. Addng remaining data.  IScanScannedData.Count(): {IScanScannedData.Count()}");
                // Lines still queued when scanning stops are buffered without any redraw or
                // periodic append, so they all reach the cloud in one final append.
                while (IScanScannedData.Count() > 0)
                {
                    var current_addition_ = 0;
                    if (IScanScannedData.TryDequeue(out var scan_line) && scan_line.points_size >= 1)
                    {
                        for (int i = 0; i < scan_line.points_size; i++)
                        {
                            Iscan3DScannedData.Add(new API.Globals.PointInPointCloud(new API.Globals.Point3D(scan_line.points[i].x, scan_line.points[i].y, scan_line.points[i].z),
                                null, new API.Globals.Vector3D(scan_line.direction_vector.x, scan_line.direction_vector.y, scan_line.direction_vector.z)));
                            current_addition_++;
                        }

                        IScan3DScannedLineCount.Add(scan_line.points_size);
                        current_addition += current_addition_;
                        TotalScannedlinesCloudCount++;
                    }
                }
                // The final append runs only when the buffer holds more than one point.
                if (Iscan3DScannedData.Count > 1)
                {
                    MainWinM.TreeModel.AppendPointCloud(Iscan3DScannedData.ToList(), TreeCurrentInternalNamePC, MeasureProSetting.MPSettings.CalculateNormalDuringScan, IScan3DScannedLineCount);
                }

                Iscan3DScannedData.Clear();
                IScan3DScannedLineCount.Clear();
                #endregion clear left over scanlines

                // The counters go back to zero so the next scan starts by creating a new cloud.
                TotalScannedlinesCloudCount = 0;
                NumberOfPointsToUpdateInVisualize_ = 0;
                // FinishScanAndUpdate is called on the cloud last, after every remaining line has
                // been appended.
                MainWinM.TreeModel.FinishScanAndUpdate(TreeCurrentInternalNamePC, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        #region API
        /// <summary>
        /// Starts a scan with the stored exposure value and registers ScanLineDataCallbackFunc with
        /// the SDK. On success it sets IsScanning, resets the line buffers and counters, and starts
        /// the AddIscanData worker. It also shows a "Scanning" status and starts a view-update
        /// timer with the value 400. StopIScan3DMeasurement must be called to end the worker.
        /// </summary>
        public MPError.ErrorCode StartIScan3DMeasurement()
        {
            var ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var error = ErrorType.NO_ERROR;

                if (!IsDeviceConnected)
                {
                    ret_val = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    // When the device is not connected, the command manager is told the command
                    // finished with the not-connected code before returning.
                    CommandManager.MeasureProCommandManager.CommandFinished("LT Start SMR Spatial Probing", ret_val);
                    return ret_val;
                }
                var settings = new ScanSettings();
                // The exposure is read from settings that SetIscan3DExposure writes, so a change
                // takes effect at the next start.
                settings.camera_exposure_value = (float)LaserTrackerViewModel.TrackerSettings.IScan3DManualExposureValue;
                error = trackerInterface.StartIscan3dScanning(settings, ScanLineDataCallbackFunc, null);
                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);
                    ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    trackerInterface.GetErrorMessage(error, out var error_message);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpStartScanFailedWithError + ": " + error + "\n" + error_message, Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartIScan3DMeasurement", true);
                    return ret_val;
                }

                // IsScanning is set before the worker starts, because AddIscanData runs its main
                // loop only while this flag is true.
                IsScanning = true;

                // The line-count buffer and both counters are reset before the thread starts, so
                // the first line the worker takes creates a new cloud.
                IScan3DScannedLineCount.Clear();
                TotalScannedlinesCloudCount = 0;
                NumberOfPointsToUpdateInVisualize_ = 0;

                AddIscanThread = new System.Threading.Thread(AddIscanData);
                AddIscanThread.Start();

                MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Visible;
                MainWinM.PointCloudCount = "Scanning";
                TotalPointCloudCount = 0;
                scanIndex = 0;

                PlaySound(API.Globals.PlaySound.Scanning);
                // The timer is stopped and then started again, with 400 as its argument.
                Hoops.VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                Hoops.VisualizeUtilities.StartTimerForViewUpdateWhileScanning(400);

                DROInformation.Mode = API.Globals.TrackerMode.iScanDynamic;
                TrackerMode = API.Globals.TrackerMode.iScanDynamic;

                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return ret_val;
        }

        /// <summary>
        /// Stops the SDK scan, then ends the worker if the handle is in scan mode. Joining the
        /// thread blocks the caller until AddIscanData has emptied the queue and finished the
        /// cloud. The status display is changed through InvokeUIAction, and the mode is set to None
        /// whenever the SDK stop succeeds.
        /// </summary>
        public MPError.ErrorCode StopIScan3DMeasurement()
        {
            var ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var error = ErrorType.NO_ERROR;

                if (!IsDeviceConnected)
                {
                    ret_val = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    return ret_val;
                }

                // The SDK scan is stopped before the flag is cleared; if the SDK stop fails, the
                // worker keeps running and the mode is left unchanged.
                error = trackerInterface.StopIscan3dScanning();
                if (error != ErrorType.NO_ERROR)
                {
                    LogError.logger.Warn($"SDK Returned: {error}");
                    SetInstrumentErrorMessageForScript(error);
                    ret_val = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return ret_val;
                }
                // The worker is joined only in scan mode, because only StartIScan3DMeasurement
                // sets this mode and starts AddIscanThread.
                if (TrackerMode == API.Globals.TrackerMode.iScanDynamic)
                {
                    IsScanning = false;
                    AddIscanThread.Join();
                    MeasureProUtilities.InvokeUIAction(() => { MainWinM.PointCloudCountVisibility = System.Windows.Visibility.Hidden; MainWinM.IScanScanning = false; MainWinM.PointCloudCount = ""; });
                    TotalPointCloudCount = 0;
                    scanIndex = 0;
                }

                TrackerMode = API.Globals.TrackerMode.None;
                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            }

            return ret_val;
        }
        #endregion API

        #region UI functions
        /// <summary>
        /// Stores the exposure choice in the view model, and stores the manual value only when
        /// manual exposure is on. If manual is on and no value is given, the default of -1 is
        /// stored. StartIScan3DMeasurement reads the stored value at the next start.
        /// </summary>
        public MPError.ErrorCode SetIscan3DExposure(bool manualExposureOnOrOff, double manualExposure = -1)
        {
            var ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerViewModel.LaserTrackerEnableIScan3DExposureChecked = manualExposureOnOrOff;

                if (manualExposureOnOrOff)
                {
                    LaserTrackerViewModel.TrackerSettings.IScan3DManualExposureValue = manualExposure;
                }

                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            }

            return ret_val;
        }
        #endregion UI functions
        #endregion iScan3d
    }
}
