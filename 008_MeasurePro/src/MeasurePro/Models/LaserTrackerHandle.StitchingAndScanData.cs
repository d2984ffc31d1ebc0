/*
 * Runs laser-tracker workflows: measuring a list of target positions and handing them to a
 * connected LADAR instrument for stitching, jogging the tracker, saving its virtual level matrix
 * to the registry, and polling real-time and weather data into the view model on the UI thread.
 * ScanDataThread drains the shared concurrent queue scannedPointCloudsQueue in one of two modes
 * chosen at entry: stable mode inserts each point into the tree, and dynamic mode waits for motion
 * then stability via EnterMovingFilter before sending points in batches to GetScanDataUpdate.
 * Flags such as StablePointCollection, IsScanning and IsDynamicMeasurementOn control how long the
 * loops run. Events such as PointToCallBackReceivedEvent, StablePointCollectionStateEvent and
 * MultiSMRDataCollectionCompletedEvent coordinate the loops with other threads.
 */
using API.Globals;
using System;
using System.Windows.Controls;
using api_csharp.lt;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Dialogues;
using System.Windows;
using MeasurePro.CommandManager;
using System.Collections.Generic;
using Microsoft.Win32;
using System.Threading;
using System.Linq;
using System.Collections.Concurrent;

namespace MeasurePro.Models
{
    /// <summary>
    /// Tracker class will all device communication abstraction
    /// </summary>
    public partial class LaserTrackerHandle : Instruments.Instrument
    {
        #region TrackerPublicInterface
        /// <summary>
        /// For each requested position it aborts any running procedure, points the tracker there,
        /// waits for the pointing callback and takes one averaged measurement. A point is accepted
        /// only if the SDK reports no error and the deviation is below the view model threshold.
        /// Stitching is tried only when every requested point was accepted; for example, 3
        /// requested and 2 accepted returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION without
        /// stitching. An empty list gives 0 == 0 and so calls the stitching step with no points.
        /// </summary>
        public MPError.ErrorCode CollectSMRsForLDStitchingMeasurement(List<API.Globals.Point3D> points, bool saveDataToTree = false)
        {
            // The result stays failed when all points are accepted but no connected LADARHandle is
            // found, because the stitching branch is then skipped.
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Thread.Sleep(20);

                if (!IsDeviceConnected)
                {
                    ret = MPError.ErrorCode.MP_LT_NOT_CONNECTED;
                    // This early return bypasses the CommandFinished call at the end, so
                    // completion is reported here as well.
                    MeasureProCommandManager.CommandFinished("LT Collect SMR For LD Stitching", new object[] { points, saveDataToTree }, ret);
                    return ret;
                }
                var collectedData = new List<API.Globals.Point3D>();
                foreach (var point in points)
                {
                    // Resetting before the new PointTo call means the wait below can only be
                    // released by this point's callback, not by a signal left over from an earlier
                    // point.
                    PointToCallBackReceivedEvent.Reset();
                    trackerInterface.AbortProcedure();

                    // A point whose PointTo call fails is skipped, so collectedData ends up
                    // shorter than points and stitching is not attempted.
                    if (PointTo(point, null) == MPError.ErrorCode.MP_TASK_FAILED)
                    {
                        continue;
                    }
                    // The wait is capped at 3000 ms and its result is ignored, so the measurement
                    // is still taken if the callback never arrives.
                    PointToCallBackReceivedEvent.WaitOne(3000);
                    Vector3 point_out = new();
                    float point_dev = 0.0f;

                    Thread.Sleep(20);
                    // Averages over MeasurementAverageTime, truncated to int. point_dev receives
                    // the deviation that is checked against the threshold below.
                    var ErrType = trackerInterface.GetSinglePointMeasurement((int)LaserTrackerViewModel.TrackerSettings.MeasurementAverageTime, ref point_out, ref point_dev);
                    // On an SDK error the point is dropped. The error text goes to script
                    // listeners and a message box is shown, and the loop moves on to the next
                    // position.
                    if (ErrType != ErrorType.NO_ERROR)
                    {
                        LogError.logger.Warn("SDK Returned: " + ErrType.ToString());
                        SetInstrumentErrorMessageForScript(ErrType);
                        string errMsg;
                        trackerInterface.GetErrorMessage(ErrType, out errMsg);
                        MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $"{MeasurePro.Properties.Resources.GenericOperationFailedWithError}: {ErrType}\n{errMsg}",
                            MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "CollectSMRsForLDStitchingMeasurement");
                    }
                    else if (Convert.ToDouble(point_dev) < LaserTrackerViewModel.PointDeviationThreshold)
                    {
                        // This branch runs only when the deviation is strictly below the
                        // threshold; a deviation equal to the threshold takes the failure branch.
                        PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                        // Points saved to the tree are also added to collectedData for the
                        // stitching step below.
                        if (saveDataToTree)
                        {
                            // Builds the tree point from the measured coordinates with a zero
                            // normal. The same coordinates are added to collectedData at the end
                            // of this block.
                            API.Globals.Point3D tempPoint = new(point_out.x, point_out.y, point_out.z);
                            API.Globals.Vector3f tempNormal = new(0, 0, 0);
                            var size = LaserTrackerViewModel.SMRSize;
                            // The radial offset depends on SMRSize: 1 gives 11.1125, 2 gives 6.35,
                            // and 0 or any other value keeps 19.05.
                            float offset = 19.05f;
                            switch (size)
                            {
                                case 0:
                                    break;
                                case 1:
                                    offset = 11.1125f;
                                    break;
                                case 2:
                                    offset = 6.35f;
                                    break;
                            }
                            var fe = new API.Globals.PointFeature(new API.Globals.FeatureDetails($"SMR {MeasurePro.Properties.Resources.Point}", FeatureType.Point, FeatureNominalType.Measured), tempPoint);
                            fe.FeatureProperties.UpdateRadialOffset(offset);
                            fe.DeviceUsed = API.Globals.InstrumentType.LaserTracker;
                            fe.UpdateNormal(new API.Globals.SpatialVector3d(tempNormal));
                            fe.InstrumentName = DisplayName;
                            // The feature is inserted in this tracker's CoordinateFrame under its
                            // DisplayName.
                            MainWinM.TreeModel.InsertPointFromInstrument(fe, CoordinateFrame, DisplayName, true);
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Get Single Point:  " + tempPoint.ToString());
                            collectedData.Add(tempPoint);
                        }
                        else
                        {
                            collectedData.Add(new API.Globals.Point3D(point_out.x, point_out.y, point_out.z));
                        }
                    }
                    else
                    {
                        // A deviation at or above the threshold plays the failure sound and logs
                        // both values; the point is not added to collectedData.
                        PlaySound(API.Globals.PlaySound.DataCollectionFailed);
                        LogError.logger.Warn($"RMS: {point_dev}, MP Threshold: {LaserTrackerViewModel.PointDeviationThreshold}");
                    }
                }

                LogError.logger.Info("collectedData.Count : " + collectedData.Count.ToString() + ", points.Count): " + points.Count.ToString());
                // Stitching requires exactly one accepted measurement per requested position.
                if (collectedData.Count == points.Count)
                {
                    // The `as` cast yields null when the named instrument is not a LADARHandle. In
                    // that case, or when it is disconnected, ret keeps its failed value.
                    LADARHandle ladarInstrument = MainWinM.TreeModel.GetInstrument(ComboLADARInstrumentName) as LADARHandle;
                    if (ladarInstrument is not null && ladarInstrument is not null && ladarInstrument.IsDeviceConnected)
                    {
                        // ret now takes the stitching result, and the final status message below
                        // depends on it.
                        ret = ladarInstrument.MultiplyLD2LT2SMRMatrixWithLT2SMRMatrix(collectedData);
                        if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                        {
                            MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("SMR Stitching Successful!", StatusBarMessage.Successful, 1000000, "CollectSMRsForLDStitchingMeasurement");
                            LogError.logger.Info("SMR Stitching Successful!");
                        }
                        else
                        {
                            MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("SMR Stitching Unsuccessful!", StatusBarMessage.Failed, 1000000, "CollectSMRsForLDStitchingMeasurement");
                            LogError.logger.Info("SMR Stitching Unsuccessful!");
                        }
                    }
                }
                else
                {
                    ret = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // The final status message reflects ret after every branch. On a stitching
                // attempt, two status messages are sent in a row; with too few points or no LADAR,
                // only the unsuccessful one here is sent.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("3 SMR Stitching Successful!", StatusBarMessage.Successful, 1000000, "CollectSMRsForLDStitchingMeasurement");
                }
                else
                {
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("3 SMR Stitching Unsuccessful!", StatusBarMessage.Failed, 1000000, "CollectSMRsForLDStitchingMeasurement");
                }

            }
            catch (Exception ex)
            {
                // Any exception is logged and shown to the user, and the result is forced to
                // failed before the shared CommandFinished call below.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{MeasurePro.Properties.Resources.PopUpSMRDataCollectionFailedWithError}: {ex.Message}", MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "CollectSMRsForLDStitchingMeasurement");
                ret = MPError.ErrorCode.MP_TASK_FAILED;
            }
            // Every path except the not-connected early return reports completion here with the
            // same command name and arguments.
            MeasureProCommandManager.CommandFinished("LT Collect SMR For LD Stitching", new object[] { points, saveDataToTree }, ret);
            return ret;
        }

        /// <summary>
        /// The four jog methods pass JogByValue to LaserTrackerJog. Up and down change only the
        /// second argument, positive for up and negative for down. Left and right change only the
        /// first, positive for left and negative for right. Each does nothing when disconnected and
        /// only logs exceptions.
        /// </summary>
        public void TrackerJogByUp()
        {
            try
            {
                if (!IsDeviceConnected) return;
                LaserTrackerJog(0, LaserTrackerViewModel.JogByValue);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        public void TrackerJogByDown()
        {
            try
            {
                if (!IsDeviceConnected) return;
                // Same as jogging up, with the value negated.
                LaserTrackerJog(0, -LaserTrackerViewModel.JogByValue);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        public void TrackerJogByLeft()
        {
            try
            {
                if (!IsDeviceConnected) return;
                // Horizontal jog with the positive value, leaving the second axis at zero.
                LaserTrackerJog(LaserTrackerViewModel.JogByValue, 0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        public void TrackerJogByRight()
        {
            try
            {
                if (!IsDeviceConnected) return;
                // Horizontal jog with the negated value.
                LaserTrackerJog(-LaserTrackerViewModel.JogByValue, 0);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Sets the Part ID from the control box.
        /// </summary>
        /// <param name="sArg">The part number.</param>
        public void SetPartID(string sArg)
        {
            int value = 0;

            try
            {
                // Int32.Parse throws on null, non-numeric or out-of-range text. The catch then
                // logs the input and leaves the part number unchanged. Parsing normalises the
                // stored text; for example, " 007" becomes "7".
                value = Int32.Parse(sArg);
                LaserTrackerViewModel.TrackerPartNumber = value.ToString();

                // The loaded part ID is reset to -1 only after a successful parse.
                MainWinM.RapidScanControl.PartIDLoaded = -1;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Input Details: string sArg{sArg}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Sets the target offset to the driver and sets the current target driver address the user selects.
        /// </summary>
        /// <param name="targetadmoffset">The target adm target_offset.</param>
        public void ActiveTargetOffsetFun(float targetadmoffset)
        {
            try
            {
                if (!IsDeviceConnected) return;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Save the virtual level frame that the device computed.
        /// </summary>
        public void SaveVirtualLevelFrame()
        {
            try
            {
                // The capacity of 9 only reserves space; the string below is built from whatever
                // elements the list holds after GetVirtualLevelMatrix returns.
                List<float> vlMatrix = new List<float>(9);
                if (trackerInterface.GetVirtualLevelMatrix(vlMatrix) == ErrorType.NO_ERROR)
                {
                    string vlString = "";
                    int i = 0;
                    foreach (var el in vlMatrix)
                    {
                        // The first eight elements are followed by a comma and later ones are not.
                        // Nine elements give nine values with four decimals each, separated by
                        // eight commas.
                        if (i < 8)
                        {
                            vlString += el.ToString("F4") + ",";
                        }
                        else
                        {
                            vlString += el.ToString("F4");
                        }

                        i++;
                    }


                    vlString.TrimEnd(',');


                    // One registry key per tracker serial number under the current user. The key
                    // is opened for writing if it exists and created otherwise, and in both cases
                    // the string is stored as the "VL" value.
                    var keystring = @"SOFTWARE\API Metrology\VirtualLevel\" + LTDevice.serial_number;
                    var key = Registry.CurrentUser.OpenSubKey(keystring, true);
                    if (key != null)
                    {
                        key.SetValue("VL", vlString);
                        key.Close();
                    }
                    else
                    {
                        key = Registry.CurrentUser.CreateSubKey(keystring, true);
                        if (key != null)
                        {
                            key.SetValue("VL", vlString);
                            key.Close();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #endregion
        #region TrackerPrivateFunctions
        /// <summary>
        /// Timer callback for the runtime display to update the real time data display.
        /// </summary>
        /// <param name="objectSender">The object sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void RealTimeDisplayTimerElapsed(Object objectSender, EventArgs e)
        {
            try
            {
                // Skips the poll when disconnected. Otherwise it reads into the shared RTData
                // field and passes that field by reference to DisplayTkrData.
                if (!IsDeviceConnected) return;
                trackerInterface.GetRealTimeData(out RTData);
                DisplayTkrData(ref RTData);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Timer callback for the weather station display to get and refresh the update.
        /// </summary>
        /// <param name="objectSender">The object sender.</param>
        /// <param name="e">The <see cref="EventArgs"/> instance containing the event data.</param>
        private void DisplayRealTimeDataWeatherStationElapsed(Object objectSender, EventArgs e)
        {
            try
            {
                if (!IsDeviceConnected) return;
                // Fills the shared WeatherStationInfo field on the timer thread, then hands it to
                // the view model on the UI thread. The null check on the view model runs inside
                // the UI action.
                trackerInterface.GetWeatherStationData(ref WeatherStationInfo);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (LaserTrackerViewModel != null)
                    {
                        LaserTrackerViewModel.DisplayRealTimeWeatherStation(WeatherStationInfo);
                    }
                });
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Updates the Real Time Tracker Info box with the RT data
        /// </summary>
        /// <param name="TrackerData">The tracker RT data</param>
        /// <returns></returns>
        private bool DisplayTkrData(ref RealTimeInfo TrackerData)
        {
            RealTimeInfo TkrInfoData;
            try
            {
                // A ref parameter cannot be captured by a lambda, so the data is copied to a local
                // that the UI action can use.
                TkrInfoData = TrackerData;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (LaserTrackerViewModel != null)
                    {
                        LaserTrackerViewModel.UpdateRadianRealTimeInfo(TkrInfoData);
                    }
                });
                // LockedOn fires when the mode changes into TRACK while is_tracking is true. If
                // TRACK arrives without tracking, previousLockOn is not updated, so the event
                // fires on a later TRACK sample once tracking starts. For example, IDLE, TRACK(not
                // tracking), TRACK(tracking) fires once on the third sample. Later TRACK samples
                // equal previousLockOn and take the else branch.
                if (TkrInfoData.operation_mode != previousLockOn && TkrInfoData.operation_mode == OperationMode.TRACK)
                {
                    if (TkrInfoData.is_tracking == true)
                    {
                        previousLockOn = TkrInfoData.operation_mode;
                        LockedOn?.Invoke(this, EventArgs.Empty);
                    }
                }
                else
                {
                    previousLockOn = TkrInfoData.operation_mode;
                }
                return true;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return false;
        }


        /// <summary>
        /// Turns an SDK error code into its message text and raises InstrumentSDKErrorUpdateEvent
        /// with it for script listeners.
        /// </summary>
        private void SetInstrumentErrorMessageForScript(ErrorType errorCode)
        {
            try
            {
                var errMsg = "";
                trackerInterface.GetErrorMessage(errorCode, out errMsg); // Get the error from the error code

                var updateEvent = new InstrumentSDKErrorUpdateArgs(errMsg.ToString());
                InstrumentSDKErrorUpdateEvent?.Invoke(this, updateEvent);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }


        /// <summary>
        /// Classifies tracker motion from a sliding window of positions. Until MovingWindowSize
        /// samples are queued, it returns UnStable without judging. After that, each call drops the
        /// oldest sample, adds the new one, and combines the per-axis max-min spreads into a
        /// Euclidean length. Above the moving criterion gives Moving, below the stable criterion
        /// gives Stable, and anything in between or equal to either gives UnStable. For example,
        /// spreads of 0.03, 0.04 and 0 give 0.05.
        /// </summary>
        private LTStableCriteria EnterMovingFilter(float currentX, float currentY, float currentZ)
        {
            var temp = LTStableCriteria.UnStable;
            try
            {
                // MovingWindowIndex stops growing once it reaches the window size, so every later
                // call takes the sliding path.
                if (MovingWindowIndex < MovingWindowSize)
                {
                    StableDCXBuffer.Enqueue(currentX);
                    StableDCYBuffer.Enqueue(currentY);
                    StableDCZBuffer.Enqueue(currentZ);
                    MovingWindowIndex++;
                    return temp;
                }
                else
                {
                    // The three buffers are shifted together so they always hold the same number
                    // of samples.
                    _ = StableDCXBuffer.Dequeue();
                    _ = StableDCYBuffer.Dequeue();
                    _ = StableDCZBuffer.Dequeue();
                    StableDCXBuffer.Enqueue(currentX);
                    StableDCYBuffer.Enqueue(currentY);
                    StableDCZBuffer.Enqueue(currentZ);

                    double currentMovingX = Math.Abs(StableDCXBuffer.Max() - StableDCXBuffer.Min());
                    double currentMovingY = Math.Abs(StableDCYBuffer.Max() - StableDCYBuffer.Min());
                    double currentMovingZ = Math.Abs(StableDCZBuffer.Max() - StableDCZBuffer.Min());
                    var currentMoving = Math.Sqrt(currentMovingX * currentMovingX + currentMovingY * currentMovingY + currentMovingZ * currentMovingZ);
                    if (currentMoving > LaserTrackerViewModel.DataCollectionMovingCriteria)
                    {
                        temp = LTStableCriteria.Moving;
                    }
                    else if (currentMoving < LaserTrackerViewModel.DataCollectionStableCriteria)
                    {
                        temp = LTStableCriteria.Stable;
                    }
                    else
                    {
                        temp = LTStableCriteria.UnStable;
                    }
                    return temp;
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return temp;
        }

        /// <summary>
        /// Chooses its mode once, from StablePointCollection at entry. Stable mode inserts each
        /// queued point into the tree while that flag stays set. Dynamic mode waits for the target
        /// to move and then settle, streams points in batches until IsScanning clears, then drains
        /// the queue and finishes the tree scan entry. Exceptions end the thread after being
        /// logged.
        /// </summary>
        private void ScanDataThread()
        {

            try
            {
                //Stable Data Collection
                if (StablePointCollection)
                {
                    while (StablePointCollection)
                    {
                        Thread.Sleep(2);
                        // Polls the queue every 2 ms; the inner loop then empties it before the
                        // flag is checked again.
                        if (scannedPointCloudsQueue.Count() < 1) continue;

                        while (scannedPointCloudsQueue.Count() > 0)
                        {
                            if (scannedPointCloudsQueue.TryDequeue(out var scannedPoint))
                            {
                                var tempPoint = new API.Globals.Point3D(scannedPoint);
                                API.Globals.Vector3f tempNormal = new(0, 0, 0);
                                var size = LaserTrackerViewModel.SMRSize;
                                float offset = 19.05f;
                                switch (size)
                                {
                                    case 0:
                                        break;
                                    case 1:
                                        offset = 11.1125f;
                                        break;
                                    case 2:
                                        offset = 6.35f;
                                        break;
                                }
                                var fe = new API.Globals.PointFeature(new API.Globals.FeatureDetails("SMR Point", FeatureType.Point, FeatureNominalType.Measured), tempPoint);
                                // Stable-mode points go into ActivePointGroup, and each inserted
                                // name is kept in PointsCollected so the displayed count follows
                                // it.
                                fe.PointGroupNameInTree = ActivePointGroup;
                                fe.UpdateNormal(new API.Globals.SpatialVector3d(tempNormal));
                                fe.FeatureProperties.UpdateRadialOffset(offset);
                                fe.DeviceUsed = API.Globals.InstrumentType.LaserTracker;
                                fe.InstrumentName = DisplayName;
                                var insertedName = MainWinM.TreeModel.InsertPointFromInstrument(fe, CoordinateFrame, DisplayName, true);
                                PointsCollected.Add(insertedName);
                                // The "#,##" format groups thousands, so 1234 shows as "1,234".
                                MainWinM.PointCloudCount = PointsCollected.Count.ToString("#,##");
                                PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                                // After a point is stored in the DataCollected state, the dialog
                                // switches to the waiting-for-move text.
                                // StableDataCollectionUIUpdateThread changes this same dialog's
                                // text when the state event fires.
                                if (StablePointCollectionState == StablePointCollectionState.DataCollected)
                                {
                                    DataCollectionPogressDialog.UpdateText(StableCriteriaPopUpText.DataCollectedWaitingForMove);
                                }
                            }
                        }
                    }
                }
                else
                {
                    LTStableCriteria status = LTStableCriteria.Stable;
                    // Marks dynamic measurement as on. While waiting for movement below, clearing
                    // this flag is the only way out of the loop other than reaching a stable
                    // reading after motion.
                    IsDynamicMeasurementOn = true;
                    bool isMoving = false;
                    bool isStableStarted = false;
                    ProgressDialog tempProgressDialog = null;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The dialog is created and shown through the UI dispatcher and assigned
                        // to a local that this worker thread then uses.
                        tempProgressDialog = new ProgressDialog(MainWinM.MainWin, MeasurePro.Properties.Resources.DialogueWaitingForMove, MeasurePro.Properties.Resources.DialogueSMRStabilityProgressDialog, false, false);
                        tempProgressDialog.Show();
                    }, true);
                    while (!isStableStarted)
                    {
                        // Removes at most one queued point per pass; points removed during the
                        // wait are not recorded.
                        scannedPointCloudsQueue.TryDequeue(out _);

                        if (trackerInterface.GetRealTimeData(out var trackerData) == ErrorType.NO_ERROR)
                        {
                            // Collection starts only after Moving has been seen and then a Stable
                            // reading follows. A target that is stable from the start, or that
                            // reads UnStable while the window fills, does not start it.
                            status = EnterMovingFilter(trackerData.x, trackerData.y, trackerData.z);
                            if (status == LTStableCriteria.Moving)
                            {
                                isMoving = true;
                                tempProgressDialog.UpdateText(MeasurePro.Properties.Resources.DialogueMovingWaitingForStable);
                            }
                            if (isMoving && status == LTStableCriteria.Stable)
                            {
                                isStableStarted = true;
                                tempProgressDialog.UpdateText(MeasurePro.Properties.Resources.DialogueStartingDataCollectionNow);
                                // Waits 500 ms after stability is reached before leaving the wait
                                // loop and closing the dialog.
                                Thread.Sleep(500);
                            }
                            Thread.Sleep(2);
                        }
                        // This check runs even when the real-time read fails, so clearing the flag
                        // still closes the dialog and ends the thread without scanning.
                        if (IsDynamicMeasurementOn == false)
                        {
                            LogError.logger.Warn("Dynamic Measurement stopped");
                            if (tempProgressDialog is not null)
                            {
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    tempProgressDialog.Close();
                                }, true);
                            }
                            return;
                        }
                    }
                    if (tempProgressDialog is not null)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            tempProgressDialog.Close();
                        }, true);
                    }
                    //Dynamic Data Collection
                    List<API.Globals.Point3D> tempList = new List<API.Globals.Point3D>();
                    var lastFilterTime = DateTime.Now;
                    // Restarts the view refresh timer at 50 and sets downsampling to 1 for the
                    // duration of the scan.
                    MeasurePro.Hoops.VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    MeasurePro.Hoops.VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50);
                    MeasurePro.Hoops.VisualizeUtilities.DownsampleValueWhileScanning = 1;
                    while (IsScanning)
                    {
                        Thread.Sleep(1);
                        if (scannedPointCloudsQueue.Count() < 1) continue;

                        while (scannedPointCloudsQueue.Count() > 0)
                        {
                            if (scannedPointCloudsQueue.TryDequeue(out var scannedPoint))
                            {
                                // The post-increment shows the count from before this point. The
                                // first point shows an empty string, because 0 formatted with
                                // "#,##" is empty, and the second shows "1".
                                MainWinM.PointCloudCount = (TotalPointCloudCount++).ToString("#,##");
                                tempList.Add(scannedPoint);

                                var currentTime = DateTime.Now;
                                var timeDiffSpan = currentTime - lastFilterTime;
                                // Buffered points go out to GetScanDataUpdate in batches at most
                                // about every 20 ms, not one per point. Points still in tempList
                                // when IsScanning turns false are sent after the loop.
                                if (timeDiffSpan.TotalMilliseconds > 20)
                                {
                                    lastFilterTime = currentTime;
                                    GetScanDataUpdate(tempList);
                                    tempList.Clear();
                                }
                            }
                        }
                    }

                    List<API.Globals.PointInPointCloud> allList = new List<API.Globals.PointInPointCloud>();

                    // After scanning stops, points still queued are drained with a 1 ms pause each
                    // and added to the final batch.
                    while (!(scannedPointCloudsQueue.IsEmpty))
                    {
                        if (scannedPointCloudsQueue.TryDequeue(out var scannedPoint))
                        {
                            allList.Add(new API.Globals.PointInPointCloud()
                            {
                                CoordinatePoint = new API.Globals.Point3D(scannedPoint),
                                PointExtraDetails = new API.Globals.PointExtraDetails()
                            });
                            tempList.Add(scannedPoint);
                            Thread.Sleep(1);
                        }
                    }
                    // Sends the points left from the last partial batch, then the tree scan entry
                    // named by treeCurrentInternalName is finished.
                    if (tempList.Count > 0)
                    {
                        GetScanDataUpdate(tempList);
                        tempList.Clear();
                    }

                    MainWinM.TreeModel.FinishScanAndUpdate(treeCurrentInternalName);

                    ////Clear memory if over 2M pointsCollected
                    if (TotalPointCloudCount > 2000000)
                    {
                        // Above 2,000,000 points, the large object heap is set to compact on the
                        // next collection and a blocking full collection is forced. CompactOnce
                        // returns to the default after that one collection.
                        System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        LogError.logger.Info("GC Cleared Memory.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// While StablePointCollection is set, it waits on StablePointCollectionStateEvent with a 3
        /// s timeout, so the flag is rechecked at least every 3 s and a timeout changes nothing.
        /// DataCollected maps to the starting-collection text and Moving to the waiting-for-stable
        /// text. Other states leave the dialog text as it is.
        /// </summary>
        private void StableDataCollectionUIUpdateThread()
        {
            try
            {
                LogError.logger.Info("Started. StablePointCollection: " + StablePointCollection.ToString());
                if (StablePointCollection)
                {
                    while (StablePointCollection)
                    {
                        if (StablePointCollectionStateEvent.WaitOne(3000))
                        {
                            LogError.logger.Info("StablePointCollectionStateEvent Set. StablePointCollectionState: " + StablePointCollectionState.ToString());
                            Console.WriteLine("StablePointCollectionStateEvent Set. StablePointCollectionState: " + StablePointCollectionState.ToString());
                            if (StablePointCollectionState == StablePointCollectionState.DataCollected)
                            {
                                DataCollectionPogressDialog.UpdateText(StableCriteriaPopUpText.StartingDataCollectionNow);
                            }
                            else if (StablePointCollectionState == StablePointCollectionState.Moving)
                            {
                                DataCollectionPogressDialog.UpdateText(StableCriteriaPopUpText.MovingWaitingForStable);
                            }
                        }
                    }
                }
                LogError.logger.Info("Exited. StablePointCollection: " + StablePointCollection.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        private MPError.ErrorCode StopStablePointProbing()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Delegates to the main window model using this tracker's DisplayName; an
                // exception leaves the result as failed.
                ret = MainWinM.LaserTrackerStableProbingFunc(DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Inserts each multi-SMR point into the tree with the SMRSize radial offset. It then tries
        /// stitching with the selected LADAR when one is connected, and clears the collected list.
        /// Points are inserted and the list is cleared even when no LADAR is connected.
        /// </summary>
        private void AddMultiSMRCollectedData()
        {
            try
            {
                // A new list is made so the Clear at the end does not empty
                // LastMultiSMRMeasurement.
                LastMultiSMRMeasurement = new List<API.Globals.Point3D>(MuliSMRCollectedData);
                foreach (var data in MuliSMRCollectedData)
                {
                    API.Globals.Vector3f tempNormal = new(0, 0, 0);
                    var size = LaserTrackerViewModel.SMRSize;
                    float offset = 19.05f;
                    switch (size)
                    {
                        case 0:
                            break;
                        case 1:
                            offset = 11.1125f;
                            break;
                        case 2:
                            offset = 6.35f;
                            break;
                    }
                    var fe = new API.Globals.PointFeature(new API.Globals.FeatureDetails("SMR Point", FeatureType.Point, FeatureNominalType.Measured), data);
                    fe.PointGroupNameInTree = ActivePointGroup;
                    fe.UpdateNormal(new API.Globals.SpatialVector3d(tempNormal));
                    fe.FeatureProperties.UpdateRadialOffset(offset);
                    fe.DeviceUsed = API.Globals.InstrumentType.LaserTracker;
                    fe.InstrumentName = DisplayName;
                    MainWinM.TreeModel.InsertPointFromInstrument(fe, CoordinateFrame, DisplayName, true);
                }

                LADARHandle ladarInstrument = MainWinM.TreeModel.GetInstrument(ComboLADARInstrumentName) as LADARHandle;
                if (ladarInstrument is not null && ladarInstrument is not null && ladarInstrument.IsDeviceConnected)
                {
                    var ret = ladarInstrument.MultiplyLD2LT2SMRMatrixWithLT2SMRMatrix(MuliSMRCollectedData);
                    if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("SMR Stitching Successful!", StatusBarMessage.Successful, 1000000, "AddMultiSMRCollectedData");
                        LogError.logger.Info("SMR Stitching Successful!");
                    }
                    else
                    {
                        MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("SMR Stitching Unsuccessful!", StatusBarMessage.Failed, 1000000, "AddMultiSMRCollectedData");
                        LogError.logger.Info("SMR Stitching Unsuccessful!");
                    }
                }

                // The Clear is skipped if an exception occurs earlier, so the collected points
                // then stay in the list.
                MuliSMRCollectedData.Clear();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // Signalled after the catch, so waiters on MultiSMRDataCollectionCompletedEvent are
            // released whether or not the insertion and stitching succeeded.
            MultiSMRDataCollectionCompletedEvent.Set();
        }
        #endregion

    }
}
