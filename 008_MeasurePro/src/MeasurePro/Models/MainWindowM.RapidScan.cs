/*
 * Drives the RapidScan instrument from the main window model. It connects and disconnects the
 * device, edits its configuration, sets exposure, captures images, reconstructs scans and runs
 * calibration steps, and it passes ribbon actions on to the new part and calibration guides. Most
 * device entry points first check that RapidScanControl exists, often also that its device reports
 * connected, then lower RapidScanEnable and either do the work directly or start a Task or Thread
 * and return MP_TASK_STARTED. Results reach the command layer through
 * MeasureProCommandManager.CommandFinished, called either by the entry point or by the background
 * method it started. Connection state is shown in the ribbon through bindable properties updated
 * via InvokeUIAction, and one lazily created RSCalibration object is shared by all the calibration
 * commands.
 */
using API.Globals;
using RapidScanSettings = MeasurePro.Dialogues.RapidScanSettings;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using RapidScanInterfaceCSharpWrapper;
using System;
using System.Collections.Generic;
using System.Configuration;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Created on first use by whichever calibration command first passes its connection check,
        /// then kept, so every later calibration command works on that same object rather than a
        /// fresh one.
        /// </summary>
        private RSCalibration RSCalibration { get; set; }

        #region Properties

        #endregion Properties

        #region Commands

        #endregion

        #region New Part Guide Properties

        /// <summary>
        /// Static, so one value is shared by every MainWindowM instance; FinishNewPart sets it to
        /// true just before restarting the new part guide.
        /// </summary>
        public static bool bFinishNewPartDefinition = false;

        #endregion

        #region Rapid Scan Control UI

        /// <summary>
        /// Property for RS refresh list 
        /// </summary>
        /// <value>True if the button is enabled and false if it is disabled.</value>
        public bool RapidScanEnable
        {
            get { return _RapidScanEnable; }
            set
            {
                // The setter compares first, so bindings get PropertyChanged only when the enabled
                // state really changes; long-running commands set it false when they start and the
                // connect, disconnect, capture and reconstruct paths set it back to true.
                if (_RapidScanEnable != value)
                {
                    _RapidScanEnable = value;
                    RaisedPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Property for RS connection image 
        /// </summary>
        /// <value>RapidScan connection image</value>
        public string RSConnectionImage
        {
            get { return _RSConnectionImage; }
            set
            {
                // Set to a relative ribbon icon path by the connect and disconnect GUI updates;
                // setting the same path again raises no notification.
                if (_RSConnectionImage != value)
                {
                    _RSConnectionImage = value;
                    RaisedPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Property for RS connection label 
        /// </summary>
        /// <value>RapidScan connection label</value>
        public string RSConnectionLabel
        {
            get { return _RSConnectionLabel; }
            set
            {
                // Holds the localised Connect or Disconnect resource string, switched by
                // RSConnectGUIUpdates and RSDisconnectGUIUpdates to match the current icon.
                if (_RSConnectionLabel != value)
                {
                    _RSConnectionLabel = value;
                    RaisedPropertyChanged();
                }
            }
        }

        /// <summary>
        /// Property for RS color 
        /// </summary>
        /// <value>RapidScan connection color</value>
        private string _RSColor = null;

        /// <summary>
        /// A named colour string: "DarkGreen" after a successful connect and "Red" after a
        /// disconnect; it stays null until one of those two updates has run.
        /// </summary>
        public string RapidScanColor
        {
            get { return _RSColor; }
            set
            {
                if (_RSColor != value)
                {
                    _RSColor = value;
                    RaisedPropertyChanged();
                }
            }
        }

        #endregion

        #region RSConnect

        /// <summary>
        /// This function updates the ribbon. The Connect button becomes disabled and the disconnect button becomes enabled.
        /// </summary>
        private void RSConnectGUIUpdates()
        {
            try
            {
                // The ribbon-bound properties are changed inside the action handed to
                // InvokeUIAction with a DispatcherPriority, so the update goes through the UI
                // dispatcher even when the connect call comes from a worker.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    RapidScanColor = "DarkGreen";
                    RSConnectionImage = @"..\Images\RibbonIcons\RapidScanTab\DisconnectRS.png";
                    RSConnectionLabel = Properties.Resources.Disconnect;
                    RsButtonConnect = false;
                }, true, DispatcherPriority.Normal);
                // The connection status is assigned after the UI action has been handed over and
                // outside it; an exception from either step is only logged, and RSConnect still
                // reports success.
                RapidScanConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_Connected;
            }
            catch (Exception ex)
            {
                // Exceptions are logged as the message followed by the stack trace and not
                // rethrown, the same pattern used by every method in this class.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region RSDisconnect

        /// <summary>
        /// This function updates the ribbon. The Connect button becomes enabled and the disconnect button becomes disabled.
        /// </summary>
        private void RSDisconnectGUIUpdates()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    RapidScanColor = "Red";

                    // This is where the controls come back on after RSDisconnect lowered
                    // RapidScanEnable before calling DisconnectDevice.
                    RapidScanEnable = true;
                    RSConnectionImage = @"..\Images\RibbonIcons\RapidScanTab\ConnectRS.png";
                    RSConnectionLabel = Properties.Resources.Connect;
                    RsButtonConnect = true;

                }, true, DispatcherPriority.Normal);
                // Marks the instrument as not connected on every call, whether or not a device was
                // actually connected before.
                RapidScanConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        /// <summary>
        /// This function connects the RapidScan and updates the GUI.
        /// </summary>
        /// <returns>Execute result return as an Error Code</returns>
        public MPError.ErrorCode RSConnect()
        {
            // Starts as MP_TASK_FAILED; becomes MP_INSTRUMENT_NOT_CONNECTED when a new RapidScanM
            // is created below, and MP_TASK_SUCCESS only when ConnectDevice succeeds or reports
            // that the device is already connected.
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if(RapidScanControl == null)
                {
                    // The first call builds the controller with this model and an empty string,
                    // later calls reuse it. Example: with a fresh controller and a failed
                    // ConnectDevice the method returns MP_INSTRUMENT_NOT_CONNECTED; with an
                    // existing controller and the same failure it returns MP_TASK_FAILED.
                    RapidScanControl = new RapidScanM(this, "");
                    eRet = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    RapidScanEnable = false;
                }, true, DispatcherPriority.Normal);
                // The loading animation is shown before the possibly slow ConnectDevice call and
                // hidden after the try/catch, so it is removed on success, on failure and after an
                // exception alike.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                MPError.ErrorCode eTempRet = RapidScanControl.ConnectDevice();
                // MP_INSTRUMENT_ALREADY_CONNECTED counts as success, so pressing Connect on a
                // device that is already connected still moves the ribbon into the connected look
                // and returns MP_TASK_SUCCESS.
                if ((eTempRet == MPError.ErrorCode.MP_TASK_SUCCESS) || (eTempRet == MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED))
                {
                    RSConnectGUIUpdates();
                    eRet = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                // The controls are re-enabled here on the normal path and again in the catch
                // block, so an exception from ConnectDevice does not leave the RapidScan ribbon
                // locked.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    RapidScanEnable = true;
                }, true, DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    RapidScanEnable = true;
                }, true, DispatcherPriority.Normal);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            // Reported once per call with the final code, whichever path was taken, and only after
            // the animation has been hidden.
            MeasureProCommandManager.CommandFinished("RS Connect", eRet);
            return eRet;
        }

        /// <summary>
        /// This function updates the ribbon. The Connect button becomes enabled and the disconnect button becomes disabled. The color of the RS button turns red.
        /// </summary>
        /// <returns>Execute result return as an Error Code</returns>
        public MPError.ErrorCode RSDisconnect()
        {
            // Stays MP_TASK_FAILED only when an exception is thrown; otherwise it ends as
            // MP_INSTRUMENT_NOT_CONNECTED or as whatever DisconnectDevice returns.
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Short-circuit evaluation means IsRSDeviceConnected is never called on a null
                // controller; both the missing controller case and the disconnected case take the
                // status bar message path.
                if ((RapidScanControl == null) || (RapidScanControl.IsRSDeviceConnected() == false))
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("RapidScan Not Connected", StatusBarMessage.Failed, 10000, "RSDisconnect");
                    LogError.logger.Info("RapidScan Not Connected");
                    eRet = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        RapidScanEnable = false;
                    }, true, DispatcherPriority.Normal);
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);
                    // The controls lowered just above are raised again by RSDisconnectGUIUpdates
                    // after the try/catch, not here in this branch.
                    eRet = RapidScanControl.DisconnectDevice();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs on every path, including not connected, a failed DisconnectDevice and an
            // exception, so the ribbon always ends in the red disconnected look with Connect
            // active and the status set to not connected.
            RSDisconnectGUIUpdates();
            MeasureProCommandManager.CommandFinished("RS Disconnect", eRet);
            LoadingAnimationModel.Instance.HideAnimation();
            return eRet;
        }

        /// <summary>
		/// Opens up the RapidScan Settings window
		/// </summary>
		/// <returns></returns>
		public MPError.ErrorCode RSSetting()
        {
            var eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The null test comes first so RapidScanDevice is only touched on an existing
                // controller; when the device is not connected the user gets a message box and the
                // method returns before any parameters are read or the dialog opens.
                if (RapidScanControl == null || (RapidScanControl.RapidScanDevice.IsDeviceConnected() == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSSetting", waitForCompletion: true);
                    eRet = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    return eRet;
                }
                // A fresh ConfigurationParameters is filled from the device by ref; the SDK call
                // returns an int that is compared with the numeric value of MP_TASK_SUCCESS, and
                // any other value ends the method with MP_INSTR_SDK_FAILED.
                ConfigurationParameters stConfigurationParameters = new ConfigurationParameters();
                if (RapidScanControl.RapidScanDevice.GetConfigurationParameters(ref stConfigurationParameters) != (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    eRet = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    return eRet;
                }

                // The dialog starts from the device's current values and is shown modally with the
                // main window as owner, so execution waits on ShowDialog until the user closes it.
                RapidScanSettings stRapidScanSettingsDialog = new RapidScanSettings(stConfigurationParameters, this);
                stRapidScanSettingsDialog.Owner = MainWindow.Instance as Window;
                stRapidScanSettingsDialog.ShowDialog();

                // Only after OK are the edited values read back into the same variable and sent to
                // the device; after Cancel the device is left as it was, and in both cases the
                // method returns MP_TASK_SUCCESS.
                if (stRapidScanSettingsDialog.GetDialogClickOkConfirmation())
                {
                    stRapidScanSettingsDialog.GetRapidscanSettings(ref stConfigurationParameters);
                    // RSSetConfigurationParameters reports the outcome of applying the values
                    // through its own CommandFinished call.
                    RSSetConfigurationParameters(stConfigurationParameters);
                }
                eRet = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return eRet;
        }

        /// <summary>
        /// Set RapidScan's configuration parameters. Don't send this command during measurement. Use on the next capture is all needed.
        /// </summary>
        /// <param name="configurationParameters">Prepared struct with device's current configuration parameters</param>
        public MPError.ErrorCode RSSetConfigurationParameters(ConfigurationParameters configurationParameters)
        {
            // The command is reported under two names: "RSSetting" with false when there is no
            // controller or an exception occurs, and "RSSetConfigurationParameters" with the
            // parameters and a success flag when the controller call completes.
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RapidScanControl == null)
                {
                    MeasureProCommandManager.CommandFinished("RSSetting", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The controller returns an int that must equal the numeric value of
                // MP_TASK_SUCCESS; any other value leaves eRet at MP_TASK_FAILED and is reported
                // to the command manager as false.
                if (RapidScanControl.RSSetConfigurationParameters(configurationParameters) == (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    eRet = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                MeasureProCommandManager.CommandFinished("RSSetConfigurationParameters", new object[] { configurationParameters }, eRet == MPError.ErrorCode.MP_TASK_SUCCESS);
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("RSSetting", false);
            }
            return eRet;
        }

        //RapidScan Capture

        /// <summary>
        /// This function starts the RapidScan capture thread.
        /// </summary>
        public MPError.ErrorCode RSCapture()
        {
            // Describes only whether the worker could be started; the result of the capture itself
            // is reported later by RSCaptureThread.
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Assigned directly on the calling thread, unlike the connect and disconnect
                // paths, which change it through InvokeUIAction.
                RapidScanEnable = false;

                // Creating the Task and calling Start schedules RSCaptureThread and returns at
                // once, so MP_TASK_STARTED means queued, not captured.
                Task rsCaptureThread = new Task(() => RSCaptureThread());
                rsCaptureThread.Start();

                eRet = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            return eRet;
        }

        /// <summary>
        /// Captures one image set into a time-stamped folder of the capture path, as a
        /// reconstruction keeps its images; RapidScanCapture turns the controls back on.
        /// </summary>
        public void RSCaptureThread()
        {
            // The value -1 is reported as failure; it stays -1 when there is no controller or when
            // building the folder or the capture throws.
            int ret = -1;
            try
            {
                if (RapidScanControl == null)
                {
                    // With no controller nothing is captured; the controls are simply turned back
                    // on, and CommandFinished below reports false.
                    RapidScanEnable = true;
                }
                else
                {
                    // The folder name is the current local time formatted as yyyyMMdd_HHmmss with
                    // a trailing backslash, so two captures started within the same second write
                    // into the same folder.
                    string capturePath = System.IO.Path.Combine(RapidScanControl.RSCapturePath, string.Format("{0:yyyyMMdd_HHmmss}\\", DateTime.Now));
                    // CreateDirectory also creates any missing parent folders and does nothing if
                    // the folder already exists.
                    System.IO.Directory.CreateDirectory(capturePath);
                    // A return value of 0 is the only result treated as success when the command
                    // is reported below.
                    ret = RapidScanControl.RapidScanCapture(capturePath, 1);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached on every path, including after a caught exception, so each capture started
            // by RSCapture is reported exactly once.
            MeasureProCommandManager.CommandFinished("Capture", ret == 0);
        }

        /// <summary>
        /// starts a thread to reconstruct
        /// </summary>
        public MPError.ErrorCode RSReconstructAlone()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // On a missing controller or disconnected device it shows a message, reports
                // "Reconstruct Alone" as false and returns before the controls are lowered.
                if (RapidScanControl == null || RapidScanControl.RapidScanDevice.IsDeviceConnected() == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSReconstructAlone", waitForCompletion: true);
                    MeasureProCommandManager.CommandFinished("Reconstruct Alone", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                RapidScanEnable = false;

                // The reconstruction runs in a Task, so this returns MP_TASK_STARTED as soon as
                // the work is scheduled.
                Task rsReconstructThread = new Task(() => ReconstructAloneThread());
                rsReconstructThread.Start();

                ret = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Reconstruct Alone", false);
            }
            return ret;
        }
        /// <summary>
        /// This function is used as a thread to reconstruct the scan without triggering the event to be exported.
        /// </summary>
        public void ReconstructAloneThread()
        {
            try
            {
                // RapidScanControl is read when the task actually runs, not when it was started;
                // if it has become null by then, the NullReferenceException is caught and logged
                // like any other exception.
                RapidScanControl.RapidScanReconstructAlone();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This function calls the RapidScan reconstruction and triggers the event to export the scan.
        /// </summary>
        ///<param name="sReconstruct">Flag saying whether it needs to reconstruct</param>
        public MPError.ErrorCode RSReconstructIxtevio(bool sReconstruct = true)
        {
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Same connection guard as the other reconstruct and calibration starters: a
                // message box, "Reconstruct Ixtevio" reported as false and an early return before
                // anything is disabled.
                if (RapidScanControl == null || RapidScanControl.RapidScanDevice.IsDeviceConnected() == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSReconstructIxtevio", waitForCompletion: true);
                    MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                RapidScanEnable = false;
                // The flag is captured by the lambda and handed to ReconstructIxtevioThread when
                // the task runs.
                Task rsReconstructThread = new Task(() => ReconstructIxtevioThread(sReconstruct));
                rsReconstructThread.Start();
                eRet = MPError.ErrorCode.MP_TASK_STARTED;

            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Reconstruct Ixtevio", false);
            }
            return eRet;
        }

        /// <summary>
        /// This function calls the RapidScan photogrammetry reconstructions
        /// </summary>
        public void RSRecontructPhotogrammetry()
        {
            try
            {
                // Lowers the controls on the calling thread before the worker starts.
                RapidScanEnable = false;
                // A dedicated Thread is used here rather than a Task; when it runs,
                // ReconstructPhotogrammetryThread reports "RSRecontructPhotogrammetry" to the
                // command manager as false.
                Thread RSphotoRecontructionThread = new Thread(ReconstructPhotogrammetryThread);
				RSphotoRecontructionThread.Start();

			}
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

		public void RSPhotoGrammetryTesting()
        {
		}

		/// <summary>
		/// Reports the photogrammetry reconstruction command as finished.
		/// </summary>
		public void ReconstructPhotogrammetryThread()
        {
            MeasureProCommandManager.CommandFinished("RSRecontructPhotogrammetry", false);
		}


        /// <summary>
        /// This function starts a thread to call the function to reconstruct the Rapid Scan data for Ivsion. This is what needs to be called after the bracelet is done measureing
        /// </summary>
        /// <param name="bReconstruct">Flag saying whether it needs to reconstruct</param>
        public void ReconstructIxtevioThread(bool bReconstruct)
        {
            try
            {
                // Re-enabling follows the call, so it happens only when
                // RapidScanReconstructIxtevio returns without throwing; an exception is logged and
                // skips it.
                RapidScanControl.RapidScanReconstructIxtevio();
                RapidScanEnable = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// when the ribbon button is clicked, it opens a thread for the function to Get RapidScan Position
        /// </summary>
        public void RSGetPosition()
        {
            try
            {
                // The app setting is upper-cased before the comparison, so any casing of basler
                // skips the position request; if the key is missing the AppSettings indexer
                // returns null, ToUpper throws, the catch logs it, and no thread is started
                // either.
                if (ConfigurationManager.AppSettings["RapidScanCamera"].ToUpper() == "BASLER")
                {
                    return;
                }

                // Controls are lowered before the worker thread starts.
                RapidScanEnable = false;
                // The started thread only reports "RSGetPosCommand" as finished with success.
                Thread GetLTrackerPositionThread = new Thread(GetRapidScanPositionThread);
                GetLTrackerPositionThread.Start();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reports the diagnostics command as succeeded at once, without contacting the device.
        /// </summary>
        public void RSDiag()
        {
            MeasureProCommandManager.CommandFinished("RSDiagCommand", true);
        }

        /// <summary>
        /// Set rapidscan exposure based on input.
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode SetRSExposure(List<string> val)
        {
            var eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // With no controller the result is MP_INSTRUMENT_NOT_CONNECTED; a non-success code
                // from the controller leaves MP_TASK_FAILED, and both are reported as false by the
                // check after the try block.
                if (RapidScanControl != null)
                {
                    // The list is passed to the controller unchanged, and on success it is also
                    // handed to CommandFinished as the argument of the command.
                    if (RapidScanControl.SetRSExposure(val) == (int)MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProCommandManager.CommandFinished("SetRSExposure", new object[] { val }, true);
                        eRet = MPError.ErrorCode.MP_TASK_SUCCESS;

                    }
                }
                else
                {
                    eRet = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs after the try block on every path except a successful report above.
            if (eRet != MPError.ErrorCode.MP_TASK_SUCCESS)
                MeasureProCommandManager.CommandFinished("SetRSExposure", false);
            return eRet;
        }

        /// <summary>
		/// Reports the get position command as finished.
		/// </summary>
		public void GetRapidScanPositionThread()
        {
            MeasureProCommandManager.CommandFinished("RSGetPosCommand", true);
        }

        #region New Part Guide functions
        public void AddPart(bool bNeedRobotPathInput)
        {
            try
            {
                // Each new part guide action returns without doing anything when
                // NewPartGuideControl is null and logs exceptions instead of passing them on to
                // the caller.
                if (NewPartGuideControl == null)
                    return;

                // The robot path flag is forwarded unchanged to the guide.
                NewPartGuideControl.AddPart(bNeedRobotPathInput);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void RobotSkipStepDefine()
        {
            try
            {
                if (NewPartGuideControl == null)
                    return;

                // The skipped step is defined before the guide advances; if DefineSkippedStep
                // throws, NextStep is not reached and the guide stays on the current step.
                NewPartGuideControl.DefineSkippedStep();
                NewPartGuideControl.NextStep();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void ConfirmPartAutoMeasure()
        {
            try
            {
                if (NewPartGuideControl == null)
                    return;

                NewPartGuideControl.ConfirmPartAutoMeasure();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void CheckTrackerTeach(bool bInGuide)
        {
            try
            {
                if (NewPartGuideControl == null)
                    return;

                NewPartGuideControl.TrackerTeach();
                // Advances the guide only when called from inside it; otherwise the tracker teach
                // runs without moving to the next step.
                if (bInGuide)
                {
                    NewPartGuideControl.NextStep();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void InspecParamChange()
        {
            try
            {
                if (NewPartGuideControl == null)
                    return;

                NewPartGuideControl.AdjustParams();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void InspecScriptChange()
        {
            try
            {
                if (NewPartGuideControl == null)
                    return;

                NewPartGuideControl.InspecScript();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void FinishNewPart()
        {
            try
            {
                if (NewPartGuideControl == null)
                    return;

                // The static flag is raised before StartOver runs, so code reached from StartOver
                // can already see that the definition finished; NewPartGuideChecked is cleared
                // last.
                bFinishNewPartDefinition = true;
                NewPartGuideControl.StartOver();
                NewPartGuideChecked = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Calibration Guide Functions
        public void CalibPreviousStep()
        {
            try
            {
                // Each calibration guide action forwards to CalibrationGuideControl, does nothing
                // when it is null, and logs exceptions without rethrowing them.
                if (CalibrationGuideControl == null)
                    return;

                CalibrationGuideControl.PreviousStep();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void CalibNextStep()
        {
            try
            {
                if (CalibrationGuideControl == null)
                    return;

                CalibrationGuideControl.NextStep();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void CalibStartOver()
        {
            try
            {
                if (CalibrationGuideControl == null)
                    return;

                CalibrationGuideControl.StartOver();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void ShowCalibGuideDetails()
        {
            try
            {
                if (CalibrationGuideControl == null)
                    return;

                CalibrationGuideControl.ShowDetails();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        /// <summary>
        /// Starts calibration image capture on a Task after the usual connection guard;
        /// MP_TASK_STARTED is returned once the Task is scheduled, and failures before that are
        /// reported as "Calibration Capture" false.
        /// </summary>
        public MPError.ErrorCode RSCalibrationImageCapture()
        {
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RapidScanControl == null || RapidScanControl.RapidScanDevice.IsDeviceConnected() == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSCalibrationImageCapture", waitForCompletion: true);
                    MeasureProCommandManager.CommandFinished("Calibration Capture", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Lazily created and stored in the property, so the capture, reconstruct, single
                // point and reset commands share one instance.
                if (RSCalibration == null)
                    RSCalibration = new RSCalibration(this);

                RapidScanEnable = false;

                // The lambda reads the RSCalibration property when the Task runs, not when it is
                // created.
                Task rsCalibrationImageCaptureThread = new Task(() => RSCalibration.RapidScanImageCapture());
                rsCalibrationImageCaptureThread.Start();

                eRet = MPError.ErrorCode.MP_TASK_STARTED;
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Calibration Capture", false);
            }
            return eRet;
        }

        /// <summary>
        /// Same pattern as the capture starter: connection guard, shared RSCalibration, controls
        /// lowered, then a background Task.
        /// </summary>
        public MPError.ErrorCode RSCalibrationReconstruct()
        {
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RapidScanControl == null || RapidScanControl.RapidScanDevice.IsDeviceConnected() == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSCalibrationReconstruct", waitForCompletion: true);
                    MeasureProCommandManager.CommandFinished("Calibration Reconstruct", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                if (RSCalibration == null)
                    RSCalibration = new RSCalibration(this);

                RapidScanEnable = false;
				// The Task runs RSCalibration.RapidScanCalibrationCapture, and MP_TASK_STARTED is
				// returned as soon as it is scheduled.
				Task rsCalibrationReconstructThread = new Task(() => RSCalibration.RapidScanCalibrationCapture());
				rsCalibrationReconstructThread.Start();

                eRet = MPError.ErrorCode.MP_TASK_STARTED;
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Calibration Reconstruct", false);
            }
            return eRet;
        }

        public MPError.ErrorCode RSCalibrationMeasureSinglePoint()
        {
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RapidScanControl == null || RapidScanControl.RapidScanDevice.IsDeviceConnected() == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSCalibrationMeasureSinglePoint", waitForCompletion: true);
                    MeasureProCommandManager.CommandFinished("Calibration Measure Single Point", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (RSCalibration == null)
                    RSCalibration = new RSCalibration(this);
                // Unlike the capture and reconstruct starters, this one leaves RapidScanEnable as
                // it is before starting the task.
                var task = new Task(() => RSCalibration.CalibMeasureSinglePointCommandFunc());
                task.Start();

                eRet = MPError.ErrorCode.MP_TASK_STARTED;

            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Calibration Measure Single Point", false);
            }
            return eRet;
        }

        public MPError.ErrorCode RSCalibrationResetIndexAndDirectory()
        {
            MPError.ErrorCode eRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (RapidScanControl == null || RapidScanControl.RapidScanDevice.IsDeviceConnected() == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "RapidScan", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, functionName: "RSCalibrationResetIndexAndDirectory", waitForCompletion: true);
                    MeasureProCommandManager.CommandFinished("RSCalibration Reset Index", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (RSCalibration == null)
                    RSCalibration = new RSCalibration(this);
                // Runs on the calling thread, so MP_TASK_SUCCESS is returned only after the reset
                // has finished without throwing.
                RSCalibration.CalibrationResetIndexAndDirectory();

                eRet = MPError.ErrorCode.MP_TASK_SUCCESS;

            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Failure is reported through CommandFinished on the guard path and the exception
                // path.
                MeasureProCommandManager.CommandFinished("RSCalibration Reset Index", false);
            }
            return eRet;
        }

		public void CalibrationBoardMeasure()
        {
			try
			{
				// Called directly rather than on a new thread, so the caller waits until
				// RSCalibBoardThread returns; any exception it throws is logged here.
				RSCalibBoardThread();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public MPError.ErrorCode RSCalibrationTubeMeasure()
		{
			return MPError.ErrorCode.MP_TASK_FAILED;
		}
	}
}
