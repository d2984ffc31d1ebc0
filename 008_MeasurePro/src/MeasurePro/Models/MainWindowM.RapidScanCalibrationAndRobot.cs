/*
 * Routes calibration, RapidScan settings and robot commands from MainWindowM to the objects that
 * do the work: CalibrationGuideControl for guided calibration steps, RSCalibration for scanner,
 * SMR and extension-tube calibration, RapidScanControl for device settings, and RobotControl for
 * the robot. Almost every entry point first checks its target for null or disconnection. Each
 * catches exceptions, writes the message and stack trace to LogError.logger and, on most paths,
 * reports the outcome to MeasureProCommandManager.CommandFinished under a command name.
 * Calibration entry points either start a new thread and return at once, or run on the caller's
 * thread and switch RapidScanEnable or RobotEnable off around the work. Robot connect and
 * disconnect run through Task.Run and post ribbon changes to the UI thread with InvokeUIAction,
 * while RobotConnectionStatus records which way the next toggle goes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Diagnostics;
using System.Linq;
using System.Security.Principal;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Ink;
using System.Windows.Markup;
using MeasurePro.CommandManager;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Starts CalRSCalibThread on a new thread, which is a foreground thread by default, and
        /// returns at once. The caller learns nothing of the outcome; that reaches listeners only
        /// through the "RSCalibCommand" report made on the worker thread. This catch only covers a
        /// failure to create or start the thread.
        /// </summary>
        public void CalculateRSCalib()
        {
            try
            {
                var ThreadRSCalibCommand = new System.Threading.Thread(new ThreadStart(CalRSCalibThread));
                ThreadRSCalibCommand.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Worker body for CalculateRSCalib. Every exit reports "RSCalibCommand": false when there
        /// is no CalibrationGuideControl or when CalRSCalib throws, and the one-argument form once
        /// CalRSCalib has returned.
        /// </summary>
        private void CalRSCalibThread()
        {
            try
            {
                if (CalibrationGuideControl is null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    MeasureProCommandManager.CommandFinished("RSCalibCommand", false);
                    return;
                }

                // Runs synchronously on this worker thread, so the report below fires only after
                // the calibration has returned.
                CalibrationGuideControl.CalRSCalib();
                MeasureProCommandManager.CommandFinished("RSCalibCommand");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("RSCalibCommand", false);
            }
        }



        /// <summary>
        /// Same pattern as CalculateRSCalib, but it starts TubeCalibThread, whose outcome is
        /// reported under "TubeCalibCommand".
        /// </summary>
        public void CalculateTubeCalib()
        {
            try
            {
                var ThreadTubeCalibCommand = new System.Threading.Thread(new ThreadStart(TubeCalibThread));
                ThreadTubeCalibCommand.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// One of three in-field entry points (center, scan, calculate), each of which hands a
        /// CalibrationGuideControl method straight to a new thread. Only this one reports a missing
        /// control, as a failed "RSCalibCommand".
        /// </summary>
        public void RsInfieldCalCenter()
        {
            try
            {
                if (CalibrationGuideControl == null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    MeasureProCommandManager.CommandFinished("RSCalibCommand", false);
                    return;
                }
                // The delegate is bound to the CalibrationGuideControl instance read at this
                // moment, so replacing that property later does not redirect the thread that is
                // already running.
                var ThreadTubeCalibCommand = new System.Threading.Thread(new ThreadStart(CalibrationGuideControl.RsInfieldCalMeasureSphereCenter));
                ThreadTubeCalibCommand.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Starts RsInfieldCalStartSphereScan on a new thread. A missing control is only logged as
        /// a warning, and this method makes no CommandFinished call of its own.
        /// </summary>
        public void RsInfieldCalScan()
        {
            try
            {
                if (CalibrationGuideControl == null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    return;
                }
                var ThreadTubeCalibCommand = new System.Threading.Thread(new ThreadStart(CalibrationGuideControl.RsInfieldCalStartSphereScan));
                ThreadTubeCalibCommand.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Starts RsInfieldCalStartCalculation on a new thread, with the same null handling as
        /// RsInfieldCalScan: a warning and no report from here.
        /// </summary>
        public void RsInfieldCalCalculate()
        {
            try
            {
                if (CalibrationGuideControl == null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    return;
                }
                var ThreadTubeCalibCommand = new System.Threading.Thread(new ThreadStart(CalibrationGuideControl.RsInfieldCalStartCalculation));
                ThreadTubeCalibCommand.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Worker body for CalculateTubeCalib. With no CalibrationGuideControl it logs a warning
        /// and returns without calling CommandFinished. Otherwise the tube calibration runs on this
        /// thread, and a normal return or an exception is reported under "TubeCalibCommand".
        /// </summary>
        private void TubeCalibThread()
        {
            try
            {
                if (CalibrationGuideControl is null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    return;
                }

                CalibrationGuideControl.CalTubeCalib();
                MeasureProCommandManager.CommandFinished("TubeCalibCommand");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("TubeCalibCommand", false);
            }
        }

        public void RSCalibCaptureThread()
        { 
        }

        public void RSCalibBoardThread()
        {
        }

        public void RSCalibTubeThread()
        {
        }

        /// <summary>
        /// Runs CalibrationGuideControl.CalMeasure on the calling thread, so the caller blocks
        /// until the measurement returns. Its result is reported under the same "TubeCalibCommand"
        /// name that TubeCalibThread uses.
        /// </summary>
        public void AutoCalMeasure()
        {
            try
            {
                if (CalibrationGuideControl is null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    return;
                }

                CalibrationGuideControl.CalMeasure();
                MeasureProCommandManager.CommandFinished("TubeCalibCommand");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("TubeCalibCommand", false);
            }
        }

        /// <summary>
        /// Runs one StepMeasure call on the calling thread. A missing control or an exception is
        /// only logged, and nothing is reported to MeasureProCommandManager.
        /// </summary>
        public void StepCalMeasure()
        {
            try
            {
                if (CalibrationGuideControl is null)
                {
                    LogError.logger.Warn("CalibrationGuideControl is Null");
                    return;
                }

                CalibrationGuideControl.StepMeasure();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void RepeatAutoMeasureThread()
        {

            try
            {
                do
                {

                }while (RepeatTestChecked);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void ConnectionStatusInitiation()
        {
        }

        /// <summary>
        /// Runs the scanner calibration on the calling thread. It returns MP_TASK_SUCCESS only when
        /// RunScannerCalibration returns true; a false return or an exception leaves
        /// MP_TASK_FAILED. Hiding the animation and reporting "RS Scanner Calibration" come after
        /// the try/catch, so both happen on every path.
        /// </summary>
        public MPError.ErrorCode RSScannerCaliCalculationCommandFunc()
        {
            // Starts as failed, so every path that does not reach the success assignment, the
            // catch included, returns and reports a failure.
            MPError.ErrorCode errCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // RSCalibration is created on first use and kept on this instance, so the scanner,
                // SMR and tube calibration functions all work through one object.
                if (RSCalibration == null)
                {
                    RSCalibration = new RSCalibration(this);
                }
                // RapidScanEnable stays off for the length of the calibration and is switched back
                // on whether the run succeeds, fails or throws.
                RapidScanEnable = false;
                LoadingAnimationModel.Instance.ShowAnimation();
                if (RSCalibration.RunScannerCalibration())
                {
                    RapidScanEnable = true;
                    errCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                RapidScanEnable = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                RapidScanEnable = true;
            }
            // The animation is hidden before the report is sent, so listeners reacting to
            // CommandFinished see it already gone.
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("RS Scanner Calibration", errCode);
            return errCode;
        }

        /// <summary>
        /// Same flow as RSScannerCaliCalculationCommandFunc, but it calls RunSMRCalibration. It
        /// reports under the same "RS Scanner Calibration" name, so listeners see both calibrations
        /// under one command name.
        /// </summary>
        public MPError.ErrorCode RSScannerSMRCaliCalculationCommandFunc()
        {
            MPError.ErrorCode errCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RSCalibration == null)
                {
                    RSCalibration = new RSCalibration(this);
                }
                RapidScanEnable = false;
                LoadingAnimationModel.Instance.ShowAnimation();
                if (RSCalibration.RunSMRCalibration())
                {
                    RapidScanEnable = true;
                    errCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                RapidScanEnable = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                RapidScanEnable = true;
            }
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("RS Scanner Calibration", errCode);
            return errCode;
        }

        /// <summary>
        /// Extension-tube variant of the same flow, reported as "RS Tube Calibration". Here the
        /// animation is shown before RapidScanEnable is cleared, the reverse of the order in the
        /// two scanner functions.
        /// </summary>
        public MPError.ErrorCode RSExtenTubeCaliCalculationCommandFunc()
        {
            MPError.ErrorCode errCode = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RSCalibration == null)
                {
                    RSCalibration = new RSCalibration(this);
                }
                LoadingAnimationModel.Instance.ShowAnimation();
                RapidScanEnable = false;
                if (RSCalibration.RunExtensionTubeCalibration())
                {
                    RapidScanEnable = true;
                    errCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                RapidScanEnable = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                RapidScanEnable = true;
            }
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("RS Tube Calibration", errCode);
            return errCode;
        }

        /// <summary>
        /// Reads the device's configuration parameters and sends them back to the SDK client.
        /// </summary>
        public MPError.ErrorCode GetRapidScanSettingsParametersSDK()
        {
            // Stays failed unless the WCF send below returns true; a device read error returns
            // this value early.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Returns MP_INSTRUMENT_NOT_CONNECTED to the caller, while CommandFinished
                // receives a plain false and so does not get that specific code.
                if (RapidScanControl is null || RapidScanControl.IsRSDeviceConnected() == false)
                {
                    MeasureProCommandManager.CommandFinished("GetRapidScanSettingsParametersSDK", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                RapidScanInterfaceCSharpWrapper.ConfigurationParameters configParams = new();
                // The device fills configParams through ref. Any int result other than
                // MP_TASK_SUCCESS ends the command as failed before anything is sent.
                if (RapidScanControl.RapidScanDevice.GetConfigurationParameters(ref configParams) != (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProCommandManager.CommandFinished("GetRapidScanSettingsParametersSDK", false);
                    return ret;
                }
                // The parameters are wrapped in the API type and pushed through the WCF API
                // client. The result of this send alone decides ret, which is then what
                // CommandFinished reports.
                if (Communication.WcfCommunication.MeasureProWcfApiComm.ApiClient.SendRapidScanSettingsParametersSDK(new API.Globals.RapidScanSettingsParametersSDK(configParams)))
                {
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                MeasureProCommandManager.CommandFinished("GetRapidScanSettingsParametersSDK", ret);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("GetRapidScanSettingsParametersSDK", false);
            }
            return ret;
        }

        /// <summary>
        /// Applies settings coming from the SDK. It starts from the configuration that
        /// RapidScanControl.GetConfigurationParameters returns, lets the argument overwrite its
        /// values, then writes the whole set to the device in one call. Not connected returns
        /// MP_INSTRUMENT_NOT_CONNECTED.
        /// </summary>
        public MPError.ErrorCode SetRapidScanSettingsParametersSDK(API.Globals.RapidScanSettingsParametersSDK rapidScanSettingsParametersSDK)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RapidScanControl is null || RapidScanControl.IsRSDeviceConnected() == false)
                {
                    MeasureProCommandManager.CommandFinished("SetRapidScanSettingsParametersSDK", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                RapidScanInterfaceCSharpWrapper.ConfigurationParameters configParams = new();
                configParams = RapidScanControl.GetConfigurationParameters(); // read out all the default configuration parameters
                // Exposure is set separately through SetRSCameraExposure before the other values
                // are copied in. That call sends its own "SetRSCameraExposure" report, so one SDK
                // set can produce two CommandFinished reports.
                SetRSCameraExposure(rapidScanSettingsParametersSDK.CameraExposure);
                rapidScanSettingsParametersSDK.PopulateValuesToRSSDK(ref configParams);
                // Success is reported once this call returns without throwing; its return value
                // does not affect ret.
                RapidScanControl.RapidScanDevice.SetConfigurationParameters(configParams);

                MeasureProCommandManager.CommandFinished("SetRapidScanSettingsParametersSDK");
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("SetRapidScanSettingsParametersSDK", false);
            }
            return ret;
        }

        /// <summary>
        /// Sets the exposure by assigning RapidScanControl.ExpSliderValue through InvokeUIAction.
        /// It returns nothing, so callers see the outcome, including a missing or disconnected
        /// device, only through the "SetRSCameraExposure" report.
        /// </summary>
        public void SetRSCameraExposure(float exp_value)
        {
            try
            {
                if (RapidScanControl is null || RapidScanControl.IsRSDeviceConnected() == false)
                {
                    MeasureProCommandManager.CommandFinished("SetRSCameraExposure", false);
                    return;
                }
                MeasureProUtilities.InvokeUIAction(() => { RapidScanControl.ExpSliderValue = exp_value; });
                MeasureProCommandManager.CommandFinished("SetRSCameraExposure");
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("SetRSCameraExposure", false);
            }
        }

        /// <summary>
        /// Selects an exposure entry by casting the RSExposureItem enum to its int value and
        /// assigning it to RapidScanControl.ExpItem through InvokeUIAction, so ExpItem receives the
        /// enum's number as it is.
        /// </summary>
        public MPError.ErrorCode SetRSExposureItem(API.Globals.RSExposureItem rSExposureItem)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RapidScanControl is null || RapidScanControl.IsRSDeviceConnected() == false)
                {
                    MeasureProCommandManager.CommandFinished("SetRSExposureItem", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                MeasureProUtilities.InvokeUIAction(() => { RapidScanControl.ExpItem = (int)rSExposureItem; });
                MeasureProCommandManager.CommandFinished("SetRSExposureItem");
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("SetRSExposureItem", false);
            }
            return ret;
        }
        /// <summary>
        /// Runs the part's robot program (RobotProgramText, which the new-part guide sets).
        /// </summary>
        public void AutoMeasure()
        {
            ExecuteUICommand("RB Start Program", new object[] { RobotProgramText });
        }

        /// <summary>
        /// Stops the robot program through the "RB Stop Program" UI command, which takes no
        /// arguments, as AutoMeasure starts one through "RB Start Program".
        /// </summary>
        public void AbortAutoMeasure()
        {
            ExecuteUICommand("RB Stop Program", null);
        }

        public void AutoCalibration()
        {
        }

        /// <summary>
        /// Reads the robot frame through RobotControl with RobotEnable off during the call. It
        /// sends no CommandFinished report on any path, whether not connected, successful or
        /// throwing.
        /// </summary>
        public MPError.ErrorCode GetRobotFrame()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RobotControl is null || RobotControl.IsDeviceConnected == false)
                {
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // RobotEnable is set straight from the calling thread here, not through
                // InvokeUIAction; if GetRobotFrame throws, the catch turns it back on.
                RobotEnable = false;
                RobotControl.GetRobotFrame();
                RobotEnable = true;
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                RobotEnable = true;
            }
            return ret;
        }

        public MPError.ErrorCode GetRobotJoints()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RobotControl is null || RobotControl.IsDeviceConnected == false)
                {
                    MeasureProCommandManager.CommandFinished("Get Robot Joints", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // If GetRobotJointsPositions throws, the catch turns RobotEnable back on and the
                // command is reported as failed. The joints read are listed as Get Robot Rotation
                // lists its pose.
                RobotEnable = false;
                List<double> joints = RobotControl.GetRobotJointsPositions();
                RobotEnable = true;
                // A null list leaves ret failed and RobotPosition untouched. An empty list still
                // counts as success and replaces the display with an empty collection.
                if (joints != null)
                {
                    // Each joint becomes one line, numbered from 1, with the format "F" plus
                    // DisplayPrecision. For example, a first joint of 12.3456 with precision 3
                    // gives "J1: 12.346". The new collection replaces RobotPosition instead of
                    // being edited in place.
                    RobotControl.RobotViewModel.RobotPosition = new ObservableCollection<string>(joints.Select((joint, i) =>
                        "J" + (i + 1) + @": " + joint.ToString(@"F" + DialoguesModels.MeasureProSetting.MPSettings.DisplayPrecision.ToString())));
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                RobotEnable = true;
            }
            // Placed after the try/catch, so every path past the connection check sends exactly
            // one "Get Robot Joints" result, whether it failed or succeeded.
            MeasureProCommandManager.CommandFinished("Get Robot Joints", ret);     
            return ret;
        }

        /// <summary>
        /// Same read pattern as GetRobotFrame, but the result is reported as "Get Robot Rotation".
        /// A missing or disconnected robot returns before any report is sent.
        /// </summary>
        public MPError.ErrorCode GetRobotLocRot()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RobotControl is null || RobotControl.IsDeviceConnected == false)
                {
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                RobotEnable = false;
                RobotControl.GetRobotLocRot();
                RobotEnable = true;
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                RobotEnable = true;
            }
            MeasureProCommandManager.CommandFinished("Get Robot Rotation", ret);
            return ret;
        }
        /// <summary>
        /// Calls RobotControl.RobotEmergencyStop directly, without switching RobotEnable or showing
        /// the loading animation. The result is reported as "Emergency Stop", except for a missing
        /// or disconnected robot, which returns early without a report.
        /// </summary>
        public MPError.ErrorCode RobotEmergencyStop()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RobotControl is null || RobotControl.IsDeviceConnected == false)
                {
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                RobotControl.RobotEmergencyStop();
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Emergency Stop", ret);
            return ret;
        }

        /// <summary>
        /// Backs "RB Connect Toggle", the robot's connect button. ConfigureAwait(false) means the
        /// code after each await may run on a pool thread, which is why the ribbon updates inside
        /// ConnectRobot and DisConnectRobot go through InvokeUIAction.
        /// </summary>
        public async Task<MPError.ErrorCode> RobotConnectCommandFunc(API.Globals.ConnectionType connectionType = API.Globals.ConnectionType.Toggle)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try 
            { 
                // Toggle picks the opposite of RobotConnectionStatus. Any status other than
                // connected or not connected leaves ret failed without calling either method,
                // though "RobotConnectionStatus" is still reported.
                if (connectionType == API.Globals.ConnectionType.Toggle)
                {
                    if (RobotConnectionStatus == API.Globals.InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        // Task.Run keeps the blocking device work off the caller's thread.
                        // ConnectRobot always reports "RB Connect" itself; DisConnectRobot reports
                        // "RB Disconnect" unless the robot was not connected. Those reports come
                        // before this method's "RobotConnectCommandFunc" report.
                        ret = await Task.Run(DisConnectRobot).ConfigureAwait(false);
                    }
                    else if (RobotConnectionStatus == API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        ret = await Task.Run(ConnectRobot).ConfigureAwait(false);
                    }
                }
                else if (connectionType == API.Globals.ConnectionType.Connect)
                {
                    ret = await Task.Run(ConnectRobot).ConfigureAwait(false);
                }
                else if (connectionType == API.Globals.ConnectionType.Disconnect)
                {
                    ret = await Task.Run(DisConnectRobot).ConfigureAwait(false);
                }
            }
            catch (Exception e)
            { 
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("RobotConnectCommandFunc", ret);
            return ret;
        }
        /// <summary>
        /// Creates RobotM on first use, disables the robot controls, then runs ConnectDevice on a
        /// separate task so the wait can be bounded. MP_INSTRUMENT_ALREADY_CONNECTED counts as
        /// success, so connecting twice still leaves the ribbon connected and returns
        /// MP_TASK_SUCCESS.
        /// </summary>
        public MPError.ErrorCode ConnectRobot()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try 
            {
                if (RobotControl is null)
                {
                    RobotControl = new RobotM(this);
                }
                MeasureProUtilities.InvokeUIAction(()=>
                {
                    RobotEnable = false;
                });
                LoadingAnimationModel.Instance.ShowAnimation();
                var deviceConnectTask = System.Threading.Tasks.Task.Factory.StartNew(() => { return RobotControl.ConnectDevice(); });
                // The wait is bounded by DeviceConnectionTimeout; a connect that does not return in
                // time is treated as failed. An exception thrown by ConnectDevice surfaces here as an
                // AggregateException and is logged by the catch.
                MPError.ErrorCode result = deviceConnectTask.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? deviceConnectTask.Result : MPError.ErrorCode.MP_TASK_FAILED;
                if ((result == MPError.ErrorCode.MP_TASK_SUCCESS) || (result == MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED))
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The ribbon button now offers the opposite action: disconnect image and
                        // label, the connect flag cleared, a green colour and a "Power Off"
                        // caption.
                        RobotConnectionImage = "..\\Images\\RibbonIcons\\RobotTab\\disconnect.png";
                        RobotConnectionLabel = Properties.Resources.Disconnect;
                        RobotButtonConnect = false;
                        PowerOnOffRobot = "Power Off";
                        RobotColor = "DarkGreen";
                    });
                    // Set only on success, and set from this thread rather than inside
                    // InvokeUIAction. RobotConnectCommandFunc reads it to choose the next toggle
                    // direction.
                    RobotConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_Connected;
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Runs on every path, including a timeout or an exception, so the robot controls
            // always come back on before "RB Connect" is reported.
            MeasureProUtilities.InvokeUIAction(() => { RobotEnable = true; });
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("RB Connect", ret);
            return ret;
        }

        /// <summary>
        /// With nothing to disconnect, returns MP_INSTRUMENT_NOT_CONNECTED with a status-bar
        /// message, before the animation is shown and without any report. Otherwise ret is whatever
        /// DisconnectDevice returns, and the ribbon and RobotConnectionStatus switch to
        /// disconnected whatever that value is.
        /// </summary>
        public MPError.ErrorCode DisConnectRobot()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try 
            {
                if (RobotControl is null || RobotControl.IsDeviceConnected==false)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Robot Not Connected", API.Globals.StatusBarMessage.Failed);
                    LogError.logger.Info("Robot Not Connected");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                MeasureProUtilities.InvokeUIAction(() => { RobotEnable = false; });
                LoadingAnimationModel.Instance.ShowAnimation();
                ret = RobotControl.DisconnectDevice();
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Restores the connect image, label and button flag, re-enables the controls
                    // and turns the indicator red, all in one UI-thread action.
                    RobotConnectionImage = "..\\Images\\RibbonIcons\\RobotTab\\connect.png";
                    RobotConnectionLabel = Properties.Resources.Connect;
                    RobotButtonConnect = true;
                    RobotEnable = true;
                    RobotColor = "Red";
                });
                RobotConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // An exception still marks the robot as not connected, so the next toggle tries to
                // connect. The ribbon image and label are left as they were.
                RobotConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                MeasureProUtilities.InvokeUIAction(() => { RobotEnable = true; });
            }
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("RB Disconnect", ret);
            return ret;
        }

        public MPError.ErrorCode RobotSetting()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The settings are chosen before the first connect, so the robot model is made
                // here as ConnectRobot makes it.
                if (RobotControl is null)
                {
                    RobotControl = new RobotM(this);
                }
                // Opens the robot settings dialog. Success only means the call returned without
                // throwing, and nothing is reported to MeasureProCommandManager.
                RobotControl.RobotSettingsDialog();
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Shows a fresh RobotGrid window on the UI thread, closing any grid this model opened
        /// earlier so that only one is open from here. Returns MP_TASK_SUCCESS even when
        /// RobotControl is null and no window is opened.
        /// </summary>
        public MPError.ErrorCode RobotRealTimeDataCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (RobotControl != null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        if (RobotGrid != null)
                        {
                            // The old window is closed and the field cleared before the new
                            // RobotGrid is built, so the field never points at a closed window
                            // once this action ends.
                            RobotGrid.Close();
                            RobotGrid = null;
                        }
                        RobotGrid = new RobotGrid(this);
                        RobotGrid.Show();
                    });
                }

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }
    }
}
