/*
 * Runs laser radar SDK checks (automatic QVC calibration, front-sight/back-sight verification and
 * flip, scale-bar calibration and verification) and handles the SDK's real-time, weather-station
 * and scan-line callbacks. Most calibration methods follow one pattern: clear a completion flag
 * and reset its event, start the SDK routine, then block for up to 300 seconds on the event. After
 * the wait the flag, not the wait's return value, decides success. A nonzero SDK code is shown in
 * a message box and passed to SetInstrumentErrorMessageForScript. Scan lines are queued by
 * GetScanData, and GetScanDataUpdate turns a line into point cloud tree entries using scanIndex,
 * ScannedData, ScannedLineCount and numberOfPointsToUpdateInVisualize, which carry state from one
 * call to the next.
 */
using log4net;
using LadarInterfaceCSharpWrapper;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Windows;
using API.Globals;
using System.IO;

namespace MeasurePro.Models
{
    #region LADARHandle

    public partial class LADARHandle : Instrument
    {
        #region Automatic QVC Implementation

        ///  <param name="positions">multiple points in LADAR coordinate system</param>
        /// <param name="ignore_warmup"> false means that the routines will not run unless the instrument is warmed up</param>
        public MPError.ErrorCode AutoQVC(List<Vector3> positions, bool ignore_warmup = false, string reportPath = "")
        {
            // Starting at MP_TASK_FAILED means every early return, declined prompt, SDK error,
            // timeout or caught exception reports failure; only a confirmed completion flag sets
            // success.
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The flag and event are cleared before the SDK call so a completion signal left
                // over from an earlier run cannot satisfy this run's wait.
                IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                // A null or empty list returns before the animation is shown, so there is nothing
                // to hide on this path.
                if (positions == null || positions.Count < 1)
                {
                    return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                // Stays -1 when the device is not connected; that path skips everything and
                // returns MP_TASK_FAILED without logging.
                int rtnCode = -1;
                if (IsDeviceConnected == true)
                {
                    // A script caller that supplies an existing directory skips the folder dialog;
                    // an empty or nonexistent path makes the user choose one.
                    if (string.IsNullOrEmpty(reportPath) || !System.IO.Directory.Exists(reportPath))//added no report for the Script mode, which uses CommandManager outsise the GUI
                        reportPath = CFileHandle.GetSaveDirectory("Choose Directory To Save QVC Calibration Parameters in HTML format.");

                    // From here on every path hides the animation again: the declined warm-up
                    // prompt, the normal end below and the catch block.
                    LoadingAnimationModel.Instance.ShowAnimation(true, false);
                    // Run QVC Calibration
                    rtnCode = laserRadarDevice.PerformFullQvcCalibration(ignore_warmup, positions.ToArray(),
                                                                         (uint)(positions.Count), LADARViewModel.LRToolBallRadiusValue, true, reportPath);
                    // SDK code 55 means the instrument is not warmed up. If the user agrees to
                    // continue, the same call is repeated with the warm-up check ignored.
                    // Declining returns MP_TASK_FAILED after the animation is hidden.
                    if (rtnCode == 55)// instrument not warmed up
                    {
                        // The script error message is recorded before the prompt, so it stays set
                        // even when the user chooses to continue.
                        SetInstrumentErrorMessageForScript(rtnCode);
                        // Only a Yes answer repeats the calibration, with the warm-up check forced
                        // off; the point array is rebuilt from the same list.
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpLadarIsNotWarmedUpYet + " " + MeasurePro.Properties.Resources.GenericMessDoYouWishToContinue, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.YesNo, MessageBoxImage.Information, false, "AutoQVC") == MessageBoxResult.Yes)
                            rtnCode = laserRadarDevice.PerformFullQvcCalibration(true, positions.ToArray(), (uint)(positions.Count), LADARViewModel.LRToolBallRadiusValue, true, reportPath);
                        else
                        {
                            LoadingAnimationModel.Instance.HideAnimation();
                            return result;
                        }
                    }
                    // Any nonzero code lands here, including a code returned by the repeated call
                    // after a Yes answer.
                    if (rtnCode != 0)
                    {
                        // The SDK writes its text for the code into this buffer, sized by
                        // MAX_ERRORSTRING_LENGTH.
                        StringBuilder error = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(rtnCode, error);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAutomaticQVCFailedWithError + ": " + rtnCode + "\n" + error, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AutoQVC");
                        SetInstrumentErrorMessageForScript(rtnCode);
                        result = MPError.ErrorCode.MP_TASK_FAILED;
                    }
                    else
                    {
                        // A zero return only means the routine started; completion is reported
                        // later through the event and IsQvcStepCompleted.
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Performing Auto QVC. Please Wait!", StatusBarMessage.Information, 300000, "AutoQVC");
                        // The return value of WaitOne is ignored; on a timeout the flag is still
                        // false and the failure branch runs.
                        QvcStepCompleted.WaitOne(TimeSpan.FromSeconds(300));// wait 300 seconds for the function to send another callback.
                        if (!IsQvcStepCompleted)
                        {                            
                            // The success and failure branches show the same text and differ only
                            // in the status type.
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Auto QVC Finshed.", StatusBarMessage.Failed, 10000, "AutoQVC");

                        }
                        else
                        {
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Auto QVC Finshed.", StatusBarMessage.Successful, 10000, "AutoQVC");
                            result = MPError.ErrorCode.MP_TASK_SUCCESS;
                        }
                       
                    }
                    LoadingAnimationModel.Instance.HideAnimation();
                }

            }
            catch (Exception exp)
            {
                // Exceptions are logged and swallowed; the method returns whatever result held
                // when the exception was thrown.
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
            return result;
        }                        
        #endregion

        #region FSBS Implementation
        /// <summary>
        /// A negative toolBallRadius (the default -1) means use the view model's tool-ball radius.
        /// The result reflects only the SDK start code, not whether the callback arrived within the
        /// wait or whether the values were within tolerance.
        /// </summary>
        public MPError.ErrorCode FSBSCheck(double toolBallRadius = -1, bool displayResult = true)
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            // The callback event is reset at the top of the try so an earlier signal cannot end
            // this run's wait at once.
            try
            {   FSBSCallBackReceived.Reset();
                int rtnCode = -1;
                if (laserRadarDevice != null && IsDeviceConnected == true)
                {
                    // Only negative values are replaced; a radius of 0 is passed to the SDK as 0.
                    if (toolBallRadius<0)
                    {
                        toolBallRadius = LADARViewModel.LRToolBallRadiusValue;
                    }
                    rtnCode = laserRadarDevice.FrontSightBackSightVerification((float)(toolBallRadius));
                    LogError.logger.Info("SDK Returned: " + rtnCode.ToString());
                    if (rtnCode == 0)
                    {
                        // WaitOne is evaluated before displayResult, so the call blocks for up to
                        // 60000 ms even when no result display is wanted.
                        if (FSBSCallBackReceived.WaitOne(60000) && displayResult)
                        {
                            FSBSCheckDisplayResult();
                        }
                    }
                    else
                    {
                        SetInstrumentErrorMessageForScript(rtnCode);
                    }
                   
                }
                else
                    LogError.logger.Info("Device is not connected or device is null");
                // A timeout on the callback still returns success when the SDK start code was 0; a
                // null or disconnected device leaves rtnCode at -1 and gives failure.
                result = (rtnCode == 0) ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_FAILED;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
            // This cleanup runs after every path, including exceptions: the event is reset,
            // IsFSBSSuccessful is cleared so a later display needs a fresh successful callback,
            // and the command manager is told the command finished with the final result.
            FSBSCallBackReceived.Reset();
            IsFSBSSuccessful = false;
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("LD Frontsight Backsight", result);
            return result;
        }
        
        /// <summary>
        /// Does nothing unless IsFSBSSuccessful is true; that flag is set outside this method and
        /// cleared by FSBSCheck after each run.
        /// </summary>
        public void FSBSCheckDisplayResult()
        {
            try
            {
                if (IsFSBSSuccessful == true)
                {
                    float diffAz, diffEl;
                    bool isWithinTolerance;
                    // Reads the azimuth and elevation differences and the tolerance verdict from
                    // the last verification.
                    int rtnCode = laserRadarDevice.GetFrontSightBackSightVerificationResults(out diffAz,
                                                                                             out diffEl,
                                                                                             out isWithinTolerance);
                    LogError.logger.Info("SDK Returned: " + rtnCode.ToString());
                    if (rtnCode == 0)
                    {
                        // The message box is raised through InvokeUIAction, and the text lists
                        // both differences and the tolerance verdict on separate lines.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            string msg = string.Format("Az Diff: {0}\n" + "El Diff: {1}\n" + "Values Within Tolerance: {2}\n",
                                                       diffAz, diffEl, isWithinTolerance);
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                msg, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Information, false, "FSBSCheckDisplayResult");
                        });
                    }
                    else
                    {
                        // A failing result read is recorded for scripts only; no message box is
                        // shown in that case.
                        SetInstrumentErrorMessageForScript(rtnCode);
                    }
                }
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// One SDK call with no callback wait: a zero code gives success, and a null or
        /// disconnected device gives failure with an info log.
        /// </summary>
        public MPError.ErrorCode FlipFrontsideBackside()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                int rtnCode = -1;
                if (laserRadarDevice != null && IsDeviceConnected == true)
                {
                    rtnCode = laserRadarDevice.FlipFrontSightBackSight();
                    LogError.logger.Info("SDK Returned: " + rtnCode.ToString());
                    if (rtnCode != 0)
                    {
                        SetInstrumentErrorMessageForScript(rtnCode);
                    }
                    result = (rtnCode == 0) ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_FAILED;
                }
                else
                    LogError.logger.Info("Device is not connected or device is null");
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }

            return result;
        }
        #endregion

        #region Calibration Based On Scale Bar

        /// <summary>
        ///  Our code internally will calculate nominal length between end points hence it is user responsibility to give actual nominal length
        /// </summary>
        /// <param name="positions">This method requires</param>
        /// <param name="nominalLength">The nominal length (i.e., distance computed from measured coordinates and reported by default
        /// certification metrology) between measured the pair of scalebar fiducial centers. 
        /// This length can can span over a range of up to ~100 m depending on instrument range limits.</param>
        public MPError.ErrorCode ScaleBarCalibrationTest(List<Vector3> positions, double nominalLength = 0, bool ignore_warmup = false)
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                IsScalebarCaliCompleted = false;
                ScalebarCaliCompleted.Reset();
                // Points must come in pairs: 4 points make 2 scale-bar placements, while 3 points
                // or an empty list return MP_INPUTS_SIZE_NOT_SAME.
                if (positions == null || positions.Count < 1 || positions.Count % 2 != 0)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME.ToString());
                    return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                int rtnCode = -1;
                if (IsDeviceConnected == true)
                {
                    // Only an exact 0 is replaced by the view model's nominal length; other
                    // values, including negatives, are passed on unchanged.
                    if (nominalLength == 0)
                    //Since this is IFC TEST 
                    {
                        nominalLength = LADARViewModel.LDSBCaliTestNominalLengthValue;
                    }

                    List<ScaleBarEndpoints> scaleBarEndpoints = new List<ScaleBarEndpoints>();
                    // Each pass consumes two points because both initializers increment i in
                    // order. With 4 points: i=0 gives pair (0,1), i=2 gives pair (2,3), and i=4
                    // ends the loop. Every pair gets the same nominal length and
                    // ScanParamsToolBall.radius, not the view model radius that AutoQVC uses.
                    for (int i = 0; i < positions.Count - 1;)//Assigning two points at more time
                    {
                        scaleBarEndpoints.Add(new ScaleBarEndpoints()
                        {
                            first_toolball_point = positions[i++],
                            second_toolball_point = positions[i++],
                            nominal_scalebar_length = (float)nominalLength,
                            toolball_radius = ScanParamsToolBall.radius,
                        });
                    }
                    LoadingAnimationModel.Instance.ShowAnimation(true, false);
                    // Run QVC Calibration
                    rtnCode = laserRadarDevice.PerformCalibrationBasedOnScaleBar(scaleBarEndpoints.ToArray(), scaleBarEndpoints.Count, ignore_warmup);
                    // Same warm-up handling as AutoQVC: a Yes answer repeats the call with the
                    // warm-up check forced off, while No hides the animation and returns failure.
                    if (rtnCode == 55)// instrument not warmed up
                    {
                        SetInstrumentErrorMessageForScript(rtnCode);
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpLadarIsNotWarmedUpYet + " " + MeasurePro.Properties.Resources.GenericMessDoYouWishToContinue, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.YesNo, MessageBoxImage.Information, false, "ScaleBarCalibrationTest") == MessageBoxResult.Yes)
                            rtnCode = laserRadarDevice.PerformCalibrationBasedOnScaleBar(scaleBarEndpoints.ToArray(), scaleBarEndpoints.Count, true);
                        else
                        {
                            LoadingAnimationModel.Instance.HideAnimation();
                            return result;
                        }
                    }
                    if (rtnCode != 0)
                    {
                        StringBuilder error = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(rtnCode, error);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpLADARScalebarIFCFailedWith + ": " + rtnCode + "\n" + error, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ScaleBarCalibrationTest");
                        SetInstrumentErrorMessageForScript(rtnCode);
                        result = MPError.ErrorCode.MP_TASK_FAILED;
                    }
                    else
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Performing Scalebar IFC. Please Wait!", StatusBarMessage.Information, 300000, "ScaleBarCalibrationTest");
                        // As in AutoQVC, the wait's return value is ignored and
                        // IsScalebarCaliCompleted alone decides success.
                        ScalebarCaliCompleted.WaitOne(TimeSpan.FromSeconds(300));// wait 300 seconds for the function to send another callback.
                        if (!IsScalebarCaliCompleted)
                        {
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Scalebar IFC Failed.", StatusBarMessage.Failed, 10000, "ScaleBarCalibrationTest");
                        }
                        else
                        {
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Scalebar IFC Finshed Successfully.", StatusBarMessage.Successful, 10000, "ScaleBarCalibrationTest");
                            result = MPError.ErrorCode.MP_TASK_SUCCESS;
                        }

                    }
                    LoadingAnimationModel.Instance.HideAnimation();
                }
                else
                    LogError.logger.Warn("LD Not Connected");
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }

            return result;
        }

        /// <summary>
        /// Checks one scale-bar placement and shares IsScalebarCaliCompleted and
        /// ScalebarCaliCompleted with ScaleBarCalibrationTest, resetting both at the start. Success
        /// means only that the completion flag was set; the tolerance verdict is logged but does
        /// not change the result.
        /// </summary>
        public MPError.ErrorCode ScaleBarVerification(List<Vector3> positions, double nominalLength = 0)
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                IsScalebarCaliCompleted = false;
                ScalebarCaliCompleted.Reset();
                // Exactly two points are accepted, one per fiducial end; the calibration method
                // takes any even count.
                if (positions == null || positions.Count != 2)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME.ToString());
                    return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                int rtnCode = -1;
                if (IsDeviceConnected == true)
                {
                    if (nominalLength == 0)
                    //Since this is IFC TEST 
                    {
                        nominalLength = LADARViewModel.LDSBCaliTestNominalLengthValue;
                    }

                    var scaleBarEndpoints = new ScaleBarEndpoints()
                        {
                            first_toolball_point = positions[0],
                            second_toolball_point = positions[1],
                            nominal_scalebar_length = (float)nominalLength,
                            toolball_radius = ScanParamsToolBall.radius,
                        };
                    LoadingAnimationModel.Instance.ShowAnimation(true, false);
                    // Run Scale Bar Verification
                    rtnCode = laserRadarDevice.PerformVerificationBasedOnScaleBar(scaleBarEndpoints);
                    if (rtnCode != 0)
                    {
                        StringBuilder error = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(rtnCode, error);
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpLADARScalebarIFCFailedWith + ": " + rtnCode + "\n" + error, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ScaleBarVerification");
                        SetInstrumentErrorMessageForScript(rtnCode);
                        result = MPError.ErrorCode.MP_TASK_FAILED;
                    }
                    else
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Performing Scalebar IFC Verification. Please Wait!", StatusBarMessage.Information, 300000, "ScaleBarVerification");
                        ScalebarCaliCompleted.WaitOne(TimeSpan.FromSeconds(300));// wait 300 seconds for the function to send another callback.
                        if (!IsScalebarCaliCompleted)
                        {
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Scalebar IFC Verification Failed.", StatusBarMessage.Failed, 10000, "ScaleBarVerification");
                        }
                        else
                        {
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Scalebar IFC Verification Finshed Successfully.", StatusBarMessage.Successful, 10000, "ScaleBarVerification");
                            float measuredLength = 0.0f, measurementError = 0.0f,
                                  tolerance = 0.0f;
                            bool withinTolerance = false;
                            // The results are read only after a confirmed completion, and the four
                            // values go to the info log rather than to a message box.
                            laserRadarDevice.GetScaleBarVerificationResults(out measuredLength,
                                                                            out measurementError,
                                                                            out tolerance,
                                                                            out withinTolerance);
                            LogError.logger.Info("Verification Results: Measured Length - " + measuredLength.ToString()
                                + " Measurement Error - " + measurementError.ToString()
                                + " Tolerance - " + tolerance.ToString()
                                + " Within Tolerance - " + withinTolerance.ToString());

                            result = MPError.ErrorCode.MP_TASK_SUCCESS;
                        }

                    }
                    LoadingAnimationModel.Instance.HideAnimation();
                }
                else
                    LogError.logger.Warn("LD Not Connected");
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }

            return result;
        }        
        #endregion

        #region LDI360

        /// <summary>
        /// Clears the stitch transformation matrix.
        /// </summary>
        private void ResetLDI360TransformationFrame()
        {
            try
            {
                // Exceptions from clearing are logged and not rethrown, so callers continue even
                // if the clear fails.
                MeasureProUtilities.StitchTransformationMatrix.Clear();//Clear the older values                
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        #endregion //LDI360

        private void DisplayRealTime(RealTimeData rTData)
        {
            try
            {
                // Callbacks that arrive before the view model exists are dropped.
                if (LADARViewModel == null)
                    return;
                if (IsDeviceConnected == true)
                {
                    // The raw SDK data is wrapped for display and handed to the view model; no UI
                    // dispatch happens here, unlike the weather-station handler.
                    var LADARRealTimeDataForDisplayInstance = new LADARRealTimeDataForDisplay(rTData);

                    LADARViewModel.UpdateLADARRealTimeInfo(LADARRealTimeDataForDisplayInstance);

                }
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        private void DisplayRealTimeWeatherStation(WeatherStationData ws_data)
        {
            try
            {
                if (LADARViewModel == null)
                    return;
                if (IsDeviceConnected == true)
                {

                    // All six readings are written inside one UI action as text with two decimals,
                    // for example 45.678 becomes "45.68". GetScanDataUpdate later parses the air
                    // fields back with double.Parse when a scan starts.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        LADARViewModel.LrAirHumidityText = ws_data.air_humidity.ToString("F2");
                        LADARViewModel.LrAirPressureText = ws_data.air_pressure.ToString("F2");
                        LADARViewModel.LrAirTempText = ws_data.air_temperature.ToString("F2");
                        LADARViewModel.LrMatTemp1Text = ws_data.material_temperature_1.ToString("F2");
                        LADARViewModel.LrMatTemp2Text = ws_data.material_temperature_2.ToString("F2");
                        LADARViewModel.LrMatTemp3Text = ws_data.material_temperature_3.ToString("F2");                      
                    });
                }
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        private void GetScanData(ref ScanLine scanResults, IntPtr ptr)
        {
            try
            {
                // The callback only enqueues the line; no point conversion or tree update happens
                // inside it.
                scannedPointCloudsQueue.Enqueue(scanResults);
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        private void GetScanDataUpdate(ScanLine scanResults)
        {
            // A line with no points returns before any counter, sound or tree update, so it does
            // not advance scanIndex.
            if (scanResults.size_of_the_array < 1)
                return;
            try
            {
                // maker sure we have enough space to copy the structures into, not sure if this ia safe copy or not. 
                // this does not look like the best to access the variable
                List<PointInPointCloud> scannedPointCloud = new List<PointInPointCloud>((int)scanResults.size_of_the_array);

                // Counts only points that are kept (intensity not NaN), so it can be lower than
                // size_of_the_array.
                int count = 0;

                // With fewer than two active scans, the running total grows by the full array size
                // (NaN points included) and is shown grouped, for example 1234567 as "1,234,567";
                // with two or more scans a generic scanning text is shown instead. The += runs
                // inside the UI action.
                if (NumberOfScansActive < 2)
                {
                    MeasureProUtilities.InvokeUIAction(()=>MainWinM.PointCloudCount = (TotalNumberOfScannedPoints += scanResults.size_of_the_array).ToString("#,##"), false);
                    
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(() =>MainWinM.PointCloudCount = MeasurePro.Properties.Resources.GenericScanning, false);
                }

                for (int i = 0; i < (long)scanResults.size_of_the_array; i++)
                {
                    // Points with a NaN intensity are skipped and logged one by one at debug
                    // level.
                    if (!double.IsNaN(scanResults.points[i].intensity))
                    {
                        var point = new Point3D(scanResults.points[i].x, scanResults.points[i].y, scanResults.points[i].z);

                        // When an LDI360 frame is available, each kept point is passed to
                        // StitchPoint with this instrument's display name before it is stored.
                        if (this.I360FrameAvailable())
                            MeasureProUtilities.StitchPoint(point, DisplayName);

                        // A nonzero SDK flag adds each point's RGB colour; otherwise only the
                        // intensity is kept.
                        if (scanSettings.color_point_cloud != 0)// 0 is false from the SDK
                        {
                            scannedPointCloud.Add(new PointInPointCloud()
                            {
                                CoordinatePoint = point,
                                PointExtraDetails = new PointExtraDetails(scanResults.points[i].intensity),
                                PointCloudColors = new PointColor(scanResults.points[i].color_r, scanResults.points[i].color_g, scanResults.points[i].color_b)
                            });
                        }
                        else
                        {
                            scannedPointCloud.Add(new PointInPointCloud()
                            {
                                CoordinatePoint = point,
                                PointExtraDetails = new PointExtraDetails(scanResults.points[i].intensity)
                            });
                        }

                        count++;
                    }
                    else
                        LogError.logger.Debug("NaN encountered in intensity");
                }
                // The line count records the full array size, not the number of kept points.
                ScannedLineCount.Add((int)scanResults.size_of_the_array);
                // Plays the sound on every fifth line (scanIndex 0, 5, 10, and so on), as long as
                // more than one point was kept.
                if (scanIndex % 5 == 0 && scannedPointCloud.Count > 1)
                {
                    PlaySoundcontinuously();
                }
                if (MeasureProSetting.MPSettings.CalculateNormalDuringScan)
                {
                    // With normals enabled, copies of this line's points are appended to
                    // ScannedData; a null ScannedData is treated as empty.
                    ScannedData = (ScannedData ?? Enumerable.Empty<PointInPointCloud>()).Concat(scannedPointCloud.ConvertAll(x => new PointInPointCloud(x))).ToList();
                }
                LogError.logger.Debug("2");
                // scanIndex 0 is the first line of a scan. It creates the tree entry without
                // visualising it, stores a weather snapshot, clears the line counts and gathered
                // lines and returns before any append, so this line is never appended a second
                // time. Its count is still carried into numberOfPointsToUpdateInVisualize for the
                // first refresh.
                if (scanIndex == 0)
                {
                    numberOfPointsToUpdateInVisualize += count;
                    treeCurrentInternalName = MainWinM.TreeModel.CreatePointCloudWithoutViz(scannedPointCloud,
                                                            defaultPointCloudsScanName_,"",
                                                            DisplayName,
                                                            PointCloudType.PointCloudType_Surface, true, 0, null, ScannedLineCount, InstrumentType.LADAR);
                    var pcg = MainWinM.TreeModel.GetPointCloud(treeCurrentInternalName);
                    // Parses the view model's body, air temperature, pressure and humidity texts.
                    // If a parse throws, the catch logs it, scanIndex stays 0 and the next line
                    // goes through this branch again.
                    var pointWeatherdata = new PointWeatherData(double.Parse(LADARViewModel.LrBodyTempText), 
                                                                double.Parse(LADARViewModel.LrAirTempText), double.Parse(LADARViewModel.LrAirPressureText), 
                                                                double.Parse(LADARViewModel.LrAirHumidityText), MaterialTemp);
                    pcg.PointCloudDetails.WeatherData.Add(pointWeatherdata);
                    MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(treeCurrentInternalName, PointCloudGeneratedInstrument.LADAR);
                    if (this.I360FrameAvailable())
                    {
                        // Marks the new cloud as being in the laser tracker frame whenever an
                        // LDI360 frame is available.
                        MainWinM.TreeModel.GetPointCloud(treeCurrentInternalName).InLaserTrackerFrame = true;
                    }
                    scanIndex++;
                    this.ScannedLineCount.Clear();
                    this.ScannedData.Clear();
                    return;
                }
                if (MeasureProSetting.MPSettings.CalculateNormalDuringScan)
                {
                    // When normals are calculated, appends happen only every (scanVizUpdateRate -
                    // 2) lines, using ScannedData. ScannedData gathers a copy of each line on every
                    // call, so at the moment of the append it holds every line since the previous
                    // append. The divisor is zero when scanVizUpdateRate is 2; the
                    // modulo then throws and the catch below logs it, which drops the line.
                    if (scanIndex % (this.scanVizUpdateRate - 2) == 0)
                    {
                        // With scanVizUpdateRate 10 the divisor is 8, so appends run at scanIndex
                        // 8, 16, 24, while the visualization refreshes below run at 10, 20, 30.
                        MainWinM.TreeModel.AppendPointCloud(ScannedData.ToList<PointInPointCloud>(),
                                                            treeCurrentInternalName,
                                                            MeasureProSetting.MPSettings.CalculateNormalDuringScan, this.ScannedLineCount);
                        this.ScannedData.Clear();
                        this.ScannedLineCount.Clear();
                    }
                }
                else
                {
                    // Without normals, each line is appended at once, and the line-count list
                    // holds only this line's size before it is cleared.
                    MainWinM.TreeModel.AppendPointCloud(scannedPointCloud.ToList<PointInPointCloud>(),
                                                        treeCurrentInternalName,
                                                        MeasureProSetting.MPSettings.CalculateNormalDuringScan, this.ScannedLineCount);
                    this.ScannedLineCount.Clear();
                }
                numberOfPointsToUpdateInVisualize += count;
                if (scanIndex % this.scanVizUpdateRate == 0)
                {
                    MainWinM.TreeModel.UpdateVisualization(treeCurrentInternalName,
                                                                   numberOfPointsToUpdateInVisualize,
                                                                   0.1f);
                    numberOfPointsToUpdateInVisualize = 0;
                }
                // scanIndex advances only after a line finishes without an exception; a line that
                // throws leaves it unchanged for the next line.
                scanIndex++;

                scannedPointCloud.Clear();
                scannedPointCloud = null;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }



    }
    #endregion
}
