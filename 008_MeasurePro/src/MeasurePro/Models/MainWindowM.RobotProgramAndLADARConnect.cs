/*
 * Command handlers for a robot and for LADAR instruments, called by the rest of MainWindowM and
 * reported back through MeasureProCommandManager.CommandFinished. Each robot handler first checks
 * that RobotControl exists and is connected. If not, it shows a message box and returns
 * MP_INSTRUMENT_NOT_CONNECTED; otherwise it forwards the request to RobotControl and maps the
 * outcome to an MPError.ErrorCode. LADAR connect and disconnect go through LRConnectCommandFunc,
 * which runs LRConnect or LRDisconnect on a worker task. Both keep the LADARConnectionStatus
 * dictionary, keyed by display name, in step through the two GUI update helpers, and they send
 * ribbon and label changes to the UI through InvokeUIAction. Most handlers catch exceptions, log
 * the message and stack trace, and return whatever ret held at that point.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RobotInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.IO.Ports;
using System.Linq;
using System.Numerics;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Set Robot Type
        /// </summary>
        /// <param name="settings"></param>
        /// <returns></returns>
        public MPError.ErrorCode RobotSetting(RobotSettings settings)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Settings can be stored before any connection exists: a RobotM bound to this
                // model is created on the first call and reused by later calls.
                if (RobotControl is null)
                {
                    RobotControl = new RobotM(this);
                }
                // The existing RobotSettings object is kept and only these five fields are
                // overwritten, so any other fields it carries keep their current values.
                RobotControl.RobotViewModel.RobotSettings.RobotIP = settings.RobotIP;
                RobotControl.RobotViewModel.RobotSettings.RobotPort = settings.RobotPort;
                RobotControl.RobotViewModel.RobotSettings.RobotType = settings.RobotType;
                RobotControl.RobotViewModel.RobotSettings.RobotCartesianMoveStepValue = settings.RobotCartesianMoveStepValue;
                RobotControl.RobotViewModel.RobotSettings.RobotJointMoveStepValue = settings.RobotJointMoveStepValue;

                // Success is reported under the "RB Settings" command name only after every field
                // has been copied; an exception part-way through reports failure instead.
                MeasureProCommandManager.CommandFinished("RB Settings", true);
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("RB Settings", false);
            }

            return ret;
        }

        public MPError.ErrorCode RobotRunStep()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // If the controller is missing or disconnected, the method exits here with
                // MP_INSTRUMENT_NOT_CONNECTED, and RobotEnable and ret are left untouched.
                if ((RobotControl == null) || (RobotControl.IsDeviceConnected == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "Robot", Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProCommandManager.CommandFinished("RB Step Run", false);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Robot controls are disabled while the step is sent. If RobotRunStep throws, the
                // catch turns them back on.
                RobotEnable = false;

                // The controller call returns a bool; only true turns ret into success, and false
                // leaves it as MP_TASK_FAILED.
                if (RobotControl.RobotRunStep())
                {
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // Controls are re-enabled as soon as the step command returns, before any waiting
                // for motion, and whatever the result was.
                RobotEnable = true;

                // For KUKA, ZALRELIN and STAUBLI the method returns right after the step command,
                // without polling for motion to finish.
                if (RobotControl.RobotViewModel.RobotSettings.RobotType == RobotType.KUKA ||
                    RobotControl.RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN ||
                    RobotControl.RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    MeasureProCommandManager.CommandFinished("RB Step Run", ret);
                    return ret;
                }

                // Motion is polled only when the step command succeeded; a failed step falls
                // straight through to the final CommandFinished with MP_TASK_FAILED.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    //wait for robot motion to complete
                    int RobotStatus = 1;
                    // The poll runs every 100 ms, so 1800 polls cap the wait at roughly 180
                    // seconds plus the time spent in the status calls.
                    int waitCountMax = 1800;
                    int waitCount = 0;

                    // A status of 1 keeps the loop running; any other value ends it early. For
                    // example, a status of 0 on the third poll ends the wait after about 300 ms.
                    while (RobotStatus == 1 && waitCount < waitCountMax)
                    {
                        System.Threading.Thread.Sleep(100);
                        RobotStatus = RobotControl.RobotInterface.GetRobotStatus();
                        waitCount++;
                    }

                    // short pause before checking the final status
                    System.Threading.Thread.Sleep(50);
                    // The status is read once more after the short pause, so a robot that finishes
                    // just as the loop runs out is not reported as timed out.
                    RobotStatus = RobotControl.RobotInterface.GetRobotStatus();
                    if(RobotStatus == 1)
                    {
                        // For example, if the status is still 1 after all 1800 polls and the extra
                        // read, the step counts as MP_TASK_TIMEOUT rather than success.
                        ret = MPError.ErrorCode.MP_TASK_TIMEOUT;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // The catch sets RobotEnable back to true in case the exception came between
                // disabling and re-enabling the controls.
                RobotEnable = true;
            }

            // This single report covers the success, failure, timeout and exception paths alike;
            // the not-connected and early-return paths have already reported.
            MeasureProCommandManager.CommandFinished("RB Step Run", ret);

            return ret;
        }

        public MPError.ErrorCode RobotStartProgram(string program_name = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if ((RobotControl == null) || (RobotControl.IsDeviceConnected == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "Robot", Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProCommandManager.CommandFinished("Start Program", false);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // An empty name falls back to the text loaded by RobotLoadProgramFunc. That text
                // is used only by robot types that are not KUKA, ZALRELIN or STAUBLI.
                if (program_name == "")
                {
                    program_name = RobotProgramText;
                }

                // KUKA, ZALRELIN and STAUBLI run the program taught in MeasurePro and ignore
                // program_name. Every other type starts the named offline program in the
                // controller.
                if (RobotControl.RobotViewModel.RobotSettings.RobotType == RobotType.KUKA ||
                    RobotControl.RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN||
                    RobotControl.RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    // Both start calls return an int, and only 0 is treated as success; any other
                    // value leaves ret as MP_TASK_FAILED.
                    if(RobotControl.StartMeasureProTaughtProgram() == 0)
                    {
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
                else
                {
                    if (RobotControl.StartOfflineRobotProgramInController(program_name) == 0)
                    {
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        public MPError.ErrorCode RobotGoHome()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if((RobotControl == null) || (RobotControl.IsDeviceConnected == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "Robot",
                        Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProCommandManager.CommandFinished("RB Go Home", false);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Robot controls stay disabled from here until the home wait finishes, an early
                // return happens, or the catch runs.
                RobotEnable = false;

                // The home command is sent before RobotInterface is checked, so robot types
                // without an interface still reach their own handling of the request.
                RobotControl.RobotGoHome();

                // KUKA, STAUBLI and ZALRELIN have no RobotInterface: RobotGoHome only logs that home is not supported.
                if (RobotControl.RobotInterface == null)
                {
                    RobotEnable = true;
                    MeasureProCommandManager.CommandFinished("RB Go Home", false);

                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                //wait for robot motion to complete
                int RobotStatus = 1;

                //Wait for up to 15s before returning
                int waitCountMax = 15 * 2;
                int waitCount = 0;


                // Polls run every 500 ms, so the 30 polls give the 15 s ceiling; the loop stops as
                // soon as the status is anything other than 1.
                while (RobotStatus == 1 && waitCount < waitCountMax)
                {
                    System.Threading.Thread.Sleep(500);
                    RobotStatus = RobotControl.RobotInterface.GetRobotStatus();
                    waitCount++;
                }

                // Unlike RobotRunStep, there is no timeout check here: the method returns success
                // even if the status is still 1 after 15 s.
                RobotEnable = true;

                // On success the command is reported twice, once as "RB Go Home" with true and
                // once more below as "Go Home" with ret.
                MeasureProCommandManager.CommandFinished("RB Go Home", true);

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Controls are re-enabled here because an exception can occur while they are
                // disabled. The catch path reports only the "Go Home" name below.
                RobotEnable = true;
            }

            MeasureProCommandManager.CommandFinished("Go Home", ret);

            return ret;
        }

        public MPError.ErrorCode RobotLoadProgramFunc(string file_path = "")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if((RobotControl == null) || (RobotControl.IsDeviceConnected == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "Robot",
                        Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProCommandManager.CommandFinished("RB Load Program", false);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // file_path is passed by ref, so the callee can replace it. The value after the
                // call is the one logged on error and passed to CommandFinished. The returned text
                // is kept in RobotProgramText and is used by RobotStartProgram when it is given no
                // name.
                RobotProgramText = RobotControl.ReadAllPositionsFunc(ref file_path);
                // IsNullOrWhiteSpace also covers null and empty, so null, "" or all-space text is
                // rejected as MP_INPUTS_INVALID_PARAMETER. RobotProgramText still holds that blank
                // value afterwards.
                if(String.IsNullOrEmpty(RobotProgramText) || String.IsNullOrWhiteSpace(RobotProgramText))
                {
                    MeasureProCommandManager.CommandFinished("RB Load Program", false);

                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Input Details: File Path: " + file_path);

                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // The resolved file path is passed to the command manager as the command's argument
            // list, together with the result code.
            MeasureProCommandManager.CommandFinished("RB Load Program", new object[] { file_path }, ret);

            return ret;
        }

        public MPError.ErrorCode RobotStopRunningProgramFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if ((RobotControl == null) || (RobotControl.IsDeviceConnected == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "Robot",
                        Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Success means only that StopRobotTask returned without throwing; no return value
                // or robot status is checked.
                RobotControl.StopRobotTask();

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        public MPError.ErrorCode RobotPowerOnOffFunc(bool OnOrOff) //true = Turn On, false = Turn Off
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if((RobotControl == null) || (RobotControl.IsDeviceConnected == false))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "Robot",
                        Properties.Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The label shows the next available action: after a successful power-on it reads
                // "Power Off", and after a power-off it reads "Power On". A false return from the
                // controller leaves the label unchanged.
                if (RobotControl.RobotPowerOnOff(OnOrOff))
                {
                    if (OnOrOff)
                        PowerOnOffRobot = "Power Off";
                    else
                        PowerOnOffRobot = "Power On";

                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Connects to LADAR if not connected else disconnects from LADAR
        /// </summary>
        /// <param name="displayName"></param>
        /// <returns></returns>
        public async Task<MPError.ErrorCode> LRConnectCommandFunc(string displayName = "LADAR", ConnectionType connectionType = ConnectionType.Toggle)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // With Toggle, the action depends on the current entry in LADARConnectionStatus. A
                // display name with no entry throws in the indexer, which the catch turns into
                // MP_TASK_FAILED. Any status other than Connected or NotConnected does nothing and
                // returns MP_TASK_FAILED.
                if (connectionType == ConnectionType.Toggle)
                {
                    if (LADARConnectionStatus[displayName] == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        // Task.Run moves the blocking disconnect off the caller's thread.
                        // ConfigureAwait(false) lets the method resume on any thread, which is why
                        // LRDisconnect sends its own UI work through InvokeUIAction.
                        ret = await Task.Run(() => LRDisconnect(displayName)).ConfigureAwait(false);
                    }
                    else if (LADARConnectionStatus[displayName] == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        ret = await Task.Run(() => LRConnect(displayName)).ConfigureAwait(false);
                    }
                }
                else if (connectionType == ConnectionType.Connect)
                {
                    // Connect and Disconnect skip the status lookup entirely, so they work even
                    // when LADARConnectionStatus has no entry for the name.
                    ret = await Task.Run(() => LRConnect(displayName)).ConfigureAwait(false);
                }
                else if (connectionType == ConnectionType.Disconnect)
                {
                    ret = await Task.Run(() => LRDisconnect(displayName)).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        public MPError.ErrorCode LRConnect(string displayName = "LADAR")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // A null result means no LADAR with this display name is available. The user is
                // told in both a message box and the status bar, and the method returns
                // MP_INSTRUMENT_NOT_FOUND.
                LADARHandle LRinstrument = GetLADARInstrument(displayName);
                if (LRinstrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + Properties.Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "LRConnect");
                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else if (SimulationModeON == false)
                {
                    // The IP conflict check runs before any UI change. A conflict returns here
                    // directly, which skips the CommandFinished call, the completion event and
                    // HideAnimation at the end.
                    MPError.ErrorCode retCode = TreeModel.CheckForIPConflict(InstrumentType.LADAR);
                    if(retCode != MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        LogError.logger.Warn("Connection Cancelled: " + retCode.ToEnumString());
                        return retCode;
                    }

                    // Listeners are told that a connection is in progress, and the instrument's
                    // ribbon tab is disabled so it cannot be used while ConnectDevice blocks.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress, InstrumentType.LADAR));
                        MainWin.EnableDisableRibbonTab(displayName, false);
                    });

                    Views.LoadingAnimationModel.Instance.ShowAnimation();

                    MPError.ErrorCode lrConnectCode = LRinstrument.ConnectDevice();
                    // MP_INSTRUMENT_ALREADY_CONNECTED counts as success, so the GUI and
                    // LADARConnectionStatus are brought into line with a device that was already
                    // connected.
                    if (lrConnectCode == MPError.ErrorCode.MP_TASK_SUCCESS || lrConnectCode == MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED)
                    {
                        LRConnectGUIUpdates(displayName);
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    // The tab is re-enabled whatever ConnectDevice returned; the shared tail below
                    // enables it again in every case, including after an exception.
                    MeasureProUtilities.InvokeUIAction(() => MainWin.EnableDisableRibbonTab(displayName, true));

                }
                else //SimulationModeON == true
                {
                    // In simulation no device is contacted: the view model is marked connected
                    // with the "Simulation" label, and its simulated position starts at the fixed
                    // simulated home point.
                    LRinstrument.LADARViewModel.LRConnected("Simulation");
                    LRinstrument.LADARViewModel.SimulatedCurrentPositionOfDevice = new Point3D(Constants.LDSimulatedHome);

                    LRConnectGUIUpdates(displayName);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                    // The animation is shown after the work in simulation and hidden again almost
                    // at once at the end of the method.
                    Views.LoadingAnimationModel.Instance.ShowAnimation();
                }             

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // All paths except the IP conflict return reach this tail, which reports the command,
            // raises a completion event and hides the animation.
            MeasureProCommandManager.CommandFinished("LD Connect", ret);
            MeasureProUtilities.InvokeUIAction(() =>
            {
                // The completion event carries a bool, true only when ret is MP_TASK_SUCCESS,
                // unlike the status value sent at the start of the connection.
                InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(ret == MPError.ErrorCode.MP_TASK_SUCCESS, InstrumentType.LADAR));
                MainWin.EnableDisableRibbonTab(displayName, true);
            });

            Views.LoadingAnimationModel.Instance.HideAnimation();

            return ret;
        }

        public void LRConnectGUIUpdates(string displayName)
        {
            try
            {
                // The label colour, the ribbon Connect button and the "<displayName> DRO" window
                // are all switched to the connected state on the UI thread.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    this.MainWin.SetInstrumentConnectionStatusLabelColor(displayName, true);
                    MainWin.UpdateLDRibbonButtons(displayName, API.Globals.LDRibbonTabNames.RibbonButtonConnect, API.Globals.LDRibbonTabGroupNames.RibbonGroupBasic, true);
                    MainWin.ShowOrHideDROWindow($"{displayName} DRO", true);

                });
                // The status entry is written on the calling thread. Once it says Connected, the
                // next Toggle through LRConnectCommandFunc will disconnect instead of connecting
                // again.
                LADARConnectionStatus[displayName] = InstrumentConnectionStatus.InstrumentStatus_Connected;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        public MPError.ErrorCode LRDisconnect(string displayName = "LADAR")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            // With simulation on, no instrument lookup or device call happens; the disconnect
            // simply succeeds and the shared GUI reset below runs.
            if (SimulationModeON == false)
            {
                try
                {
                    LADARHandle LRinstrument = GetLADARInstrument(displayName);
                    if (LRinstrument == null)
                    {
                        LogError.logger.Info("LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound);
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + Properties.Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "LRDisconnect");

                        ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    }
                    else
                    {
                        // A known but disconnected instrument returns MP_INSTRUMENT_NOT_CONNECTED,
                        // and the GUI is still reset to the disconnected state.
                        if (LRinstrument.IsDeviceConnected == false)
                        {
                            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + Properties.Resources.NotConnected, StatusBarMessage.Failed, 10000, "LRDisconnect");

                            LogError.logger.Info("LADAR " + Properties.Resources.NotConnected);

                            if (SimulationModeON == false)
                            {
                                ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                            }
                            else
                            {
                                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                            }

                            LRDisconnectGUIUpdates(displayName);
                        }
                        else
                        {
                            // While a scan is running, the user is asked first. Yes stops the scan
                            // and goes on to disconnect. No reports the command with
                            // MP_TASK_FAILED and returns, leaving the connection, the GUI and the
                            // status entry unchanged.
                            if (IScanScanning)
                            {
                                if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpDoYouWishToStopScanningBeforeDisconnect, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk) == MessageBoxResult.Yes)
                                {
                                    LRinstrument.StopScan();
                                }
                                else
                                {
                                    MeasureProCommandManager.CommandFinished("LD Disconnect", ret);
                                    return ret;
                                }
                            }

                            Views.LoadingAnimationModel.Instance.ShowAnimation();

                            // ret is whatever code DisconnectDevice returns. The GUI reset below
                            // runs whether or not that code is success.
                            ret = LRinstrument.DisconnectDevice();
                        }
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
            else
            {
                Views.LoadingAnimationModel.Instance.ShowAnimation();
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }

            // Every path that reaches here, including instrument not found, not connected, a
            // failed disconnect or an exception, marks this display name as NotConnected in the
            // GUI and in LADARConnectionStatus.
            LRDisconnectGUIUpdates(displayName);

            MeasureProCommandManager.CommandFinished("LD Disconnect", ret);
            MeasureProUtilities.InvokeUIAction(() =>
            {
                // The event always reports NotConnected, whatever ret is, which matches the GUI
                // reset just above.
                InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected, InstrumentType.LADAR));
            });

            Views.LoadingAnimationModel.Instance.HideAnimation();
            return ret;
        }


        public void LRDisconnectGUIUpdates(string displayName)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // This mirrors LRConnectGUIUpdates with false, so the label, the Connect
                    // button and the DRO window all return to the disconnected state.
                    MainWin.SetInstrumentConnectionStatusLabelColor(displayName, false);
                    MainWin.UpdateLDRibbonButtons(displayName, API.Globals.LDRibbonTabNames.RibbonButtonConnect, API.Globals.LDRibbonTabGroupNames.RibbonGroupBasic,false);
                    MainWin.ShowOrHideDROWindow($"{displayName} DRO", false);
                });

                // Setting NotConnected makes the next Toggle through LRConnectCommandFunc attempt
                // a connection.
                LADARConnectionStatus[displayName] = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public MPError.ErrorCode LDOpenixteVioWindow(string displayName = "LADAR")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The same two guards as the connect path apply: a missing instrument returns
                // MP_INSTRUMENT_NOT_FOUND, and a disconnected one returns
                // MP_INSTRUMENT_NOT_CONNECTED. Each one also shows a message box and posts a
                // status bar message.
                LADARHandle LRinstrument = GetLADARInstrument(displayName);
                if (LRinstrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + Properties.Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "LDOpenixteVioWindow");

                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    return ret;
                }

                if (LRinstrument.IsDeviceConnected == false)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + "LADAR", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("LADAR " + Properties.Resources.NotConnected, StatusBarMessage.Failed, 10000, "LDOpenixteVioWindow");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Success means only that the instrument call returned without throwing; it
                // returns no result that is checked here.
                LRinstrument.OpenixteVio();

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }
    }
}
