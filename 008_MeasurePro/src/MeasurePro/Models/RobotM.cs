/*
 * Drives one robot: connect and disconnect, homing, program steps, pose readout, and teaching,
 * saving and replaying positions. Most actions branch on RobotViewModel.RobotSettings.RobotType
 * into one of three back ends: a RobotControl object for KUKA and STAUBLI, static Nrc calls for
 * ZALRELIN, and a RobotInterface object for FANUC, ZALVIRIO, SIASUN and ABB. For the
 * RobotInterface types, several methods call ConnectDevice on demand, but only while bAutoConnect
 * is set. For the other types, a timer started at connect polls joint and Cartesian values and
 * posts strings to the view model through MeasureProUtilities.InvokeUIAction. For those types,
 * RobotRunStep replays the taught RobotMovePositions list one entry per call.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Threading;
using API.Globals;
using api.robot_control;
using log4net;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.MpRobotSimulation;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using ZalreLin;
using RobotInterface;

namespace MeasurePro.Models
{
    /// <summary>
    /// The class is marked serializable, but every field tagged NonSerialized, including the
    /// backing fields of the three properties below, is left out of that state.
    /// ZalreLinDllsDirectory is the one field here without the tag.
    /// </summary>
    [Serializable]
    public class RobotM : Instrument, INotifyPropertyChanged
    {
        /// <summary>
        /// Set true only when StartOfflineRobotProgramInController loads a program through
        /// RobotInterface. It is cleared in the RobotInterface branch of ConnectDevice.
        /// RobotRunStep refuses to step a RobotInterface robot while it is false.
        /// </summary>
        [field: NonSerialized]
        public bool IsRobotOfflineProgramStarted { get; set; }

        /// <summary>
        /// Used only for FANUC, ZALVIRIO, SIASUN and ABB. ConnectDevice creates it only when it is
        /// null, so a later connect reuses the same object. DisconnectDevice sets it back to null
        /// for those four types.
        /// </summary>
        [field: NonSerialized]
        public RobotInterface.RobotInterface RobotInterface { get; private set; }

        /// <summary>
        /// Used only for KUKA and STAUBLI. It is created on first connect and reused while not
        /// null. DisconnectDevice disconnects it, frees its library and drops it, so the next
        /// connect builds a new one.
        /// </summary>
        [field: NonSerialized]
        public RobotControlInterface RobotControl { get; private set; }

        /// <summary>
        /// Created in the constructor around this instance. Its RobotSettings.RobotType picks the
        /// branch in nearly every method. Its string properties are what the UI shows: joint and
        /// Cartesian readouts, the robot position rows and the taught position list.
        /// </summary>
        [field: NonSerialized]
        public RobotViewModel RobotViewModel { get; private set; }


        /// <summary>
        /// Main window model. RobotProgramText is the program name that
        /// StartOfflineRobotProgramInController uses, and RobotSimModel with curSimRobotIdx selects
        /// the simulated robot.
        /// </summary>
        [NonSerialized]
        private MainWindowM _mainWinM;
        [NonSerialized]
        private RobotErrorCode _errorCode;
        /// <summary>
        /// Set true only by a successful RobotInterface connect and cleared by DisconnectDevice.
        /// RobotGoHome, GetRobotFrame, GetRobotLocRot, RobotRunStep and GetRobotJointsPositions
        /// return early for RobotInterface types while it is false, which also stops their
        /// on-demand reconnect.
        /// </summary>
        [NonSerialized]
        public bool bAutoConnect;
        [NonSerialized]
        public bool IsMoving;
        /// <summary>
        /// Set true only when RobotGoHome's first GoHome call succeeds. It is set false on a
        /// RobotInterface connect and after any step that passes RobotRunStep's connection checks.
        /// </summary>
        [NonSerialized]
        public bool IsHome;
        /// <summary>
        /// Set to "HOME" after homing and to null on disconnect. It is only written to log
        /// messages, never sent to the robot.
        /// </summary>
        [NonSerialized]
        private string _robotProgramName;
        /// <summary>
        /// Created anew on each successful KUKA, STAUBLI or ZALRELIN connect. DisconnectDevice
        /// stops it but keeps the reference, so an old stopped timer is simply replaced by the next
        /// connect.
        /// </summary>
        [NonSerialized]
        private System.Timers.Timer RealTimeDisplayTimer;
        /// <summary>
        /// Taught positions in playback order. Each key records whether its values are joint angles
        /// or a Cartesian pose. SetCurrentRobotPositionFunc appends, UndoPrevRobotPositionFunc and
        /// DeletePosition remove, ReadPositionsFromFile replaces the whole list and
        /// SavePositionsToFile writes it out.
        /// </summary>
        [NonSerialized]
        private List<KeyValuePair<TabSelectedInRobotGrid, List<double>>> RobotMovePositions;

        /// <summary>
        /// Set only by ReadAllPositionsFunc: true when the file produced at least one entry.
        /// Positions taught live do not set it, so RobotRunStep and StartMeasureProTaughtProgram
        /// act only on a list that came from a file.
        /// </summary>
        [NonSerialized]
        private bool _isRobotProgramLoaded;

        /// <summary>
        /// Index of the next RobotMovePositions entry RobotRunStep will play. It is reset to 0 by
        /// file loads and by StartMeasureProTaughtProgram, and wraps to 0 once it passes the end of
        /// the list.
        /// </summary>
        [NonSerialized]
        private int _robotProgramCounter;

        /// <summary>
        /// Folder of the entry assembly plus Others\nrc. For an entry assembly at X\App.exe this
        /// gives X\Others\nrc. ConnectDevice passes it to Nrc.SetDllDirectory before the first
        /// ZALRELIN call.
        /// </summary>
        private string ZalreLinDllsDirectory = System.Reflection.Assembly.GetEntryAssembly().Location.Substring(0, System.Reflection.Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + @"\Others\nrc";

        [NonSerialized]
        private Mutex mutex = new Mutex();

        /// <summary>
        /// While false, its default, RobotGoHome, RobotRunStep and TryClearError skip their
        /// error-recovery loops.
        /// </summary>
        [NonSerialized]
        private bool bClearRobotError;

        [NonSerialized]
        private ObservableCollection<string> _currentPositionList = new ObservableCollection<string>();

        /// <summary>
        /// The single position-list window. ViewAllPositionsFunc closes any previous window before
        /// it opens a new one.
        /// </summary>
        [NonSerialized]
        private PopUpDialogWithTextBoxList PopUpDialogShowingSavedPositions;

        /// <summary>
        /// The display name and the Robot instrument type go to the base Instrument. The
        /// constructor starts in a disconnected, not-homed state with no program loaded and both
        /// move panels visible. Exceptions are only logged, so a throw part way through leaves an
        /// object with only some fields set.
        /// </summary>
        public RobotM(MainWindowM MainWinM_, string display_name = "") : base(display_name, SupportingInstrumentType.Robot)
        {
            try
            {
                _mainWinM = MainWinM_;
                RobotViewModel = new RobotViewModel(this);
                _errorCode = RobotErrorCode.ERROR_NONE;
                RobotInterface = null;
                RobotControl = null;

                IsDeviceConnected = false;
                bAutoConnect = false;
                IsMoving = false;
                IsHome = false;
                _robotProgramName = "";
                RealTimeDisplayTimer = null;
                RobotMovePositions = new List<KeyValuePair<TabSelectedInRobotGrid, List<double>>>();
                _isRobotProgramLoaded = false;
                IsRobotOfflineProgramStarted = false;
                _robotProgramCounter = 0;

                // The main window's program text starts as "HOME".
                // StartOfflineRobotProgramInController runs that text when it is given no name.
                _mainWinM.RobotProgramText = "HOME";
                _errorCode = RobotErrorCode.ERROR_NONE;

                RobotViewModel.JointsMoveVisibility = Visibility.Visible;
                RobotViewModel.CartesianMoveVisibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handler for a units-updated event. It only rebuilds the robot grid labels, so the values
        /// already shown are left as they are.
        /// </summary>
        private void UnitsChangedUpdate(object sender, UnitsUpdatedArgs e)
        {
            try
            {

                RobotViewModel.UpdateRobotGridLabels();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void PrecisionChangedUpdate(object sender, PrecisionUpdatedArgs e)
        {
        }

        /// <summary>
        /// ConnectDevice pings the configured IP first, then connects by robot type. KUKA and
        /// STAUBLI load a library into RobotControl and connect; ZALRELIN sets the DLL folder,
        /// connects through Nrc and powers the servo. Both of these start the readout timer. Other
        /// types connect through RobotInterface and set bAutoConnect. It returns MP_TASK_SUCCESS,
        /// or a code for a declined ping, missing libraries, a refused connect or an exception.
        /// Blocking dialogs and sleeps run on the caller's thread.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            // Returned when ConnectRobot or RobotInterface.Connect refuses the connection.
            MPError.ErrorCode ret_precheck = MPError.ErrorCode.MP_INSTRUMENT_CONNECTION_FAILED;
            try
            {
                LogError.logger.Info("RobotConnect: IP: " + RobotViewModel.RobotSettings.RobotIP + " Port Number: " + RobotViewModel.RobotSettings.RobotPort + " Robot Type: " + RobotViewModel.RobotSettings.RobotType.ToString());
                MPError.ErrorCode ret_ping = MPError.ErrorCode.MP_TASK_FAILED;
                // A failed ping does not stop the connect by itself. Yes goes on to connect
                // anyway, and only No returns MP_IP_NOT_VALID.
                if ((ret_ping = MeasureProUtilities.PingHost(RobotViewModel.RobotSettings.RobotIP)) != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString(ret_ping) + " " + RobotViewModel.RobotSettings.RobotIP + ". " + Resources.GenericMessDoYouWishToContinue ,
                        Resources.PopUpMeasureProRobotHandle, MessageBoxButton.YesNo, MessageBoxImage.Hand) == MessageBoxResult.No)
                    {
                        return MPError.ErrorCode.MP_IP_NOT_VALID;
                    }
                }
                var as_enum_string = RobotViewModel.RobotSettings.RobotType.ToString();
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA)
                {
                    // Library base name handed to LoadRobotLibrary, with an empty path. The
                    // StringBuilders wrap values only because the RobotControl calls take that
                    // type.
                    var kuka_file = new StringBuilder("libkukarobotcontrol");
                    var kuka_path = new StringBuilder("");
                    var ip_addr = new StringBuilder(RobotViewModel.RobotSettings.RobotIP);
                    var port_no = new StringBuilder(RobotViewModel.RobotSettings.RobotPort);
                    // An existing RobotControl is reused. DisconnectDevice nulls it, so after a
                    // disconnect a fresh one is built here.
                    if (RobotControl == null)
                    {
                        RobotControl = new RobotControl();
                    }
                    if (RobotControl.LoadRobotLibrary(kuka_file, kuka_path))
                    {
                        // ConnectRobot reports success as 0. Any other value returns
                        // MP_INSTRUMENT_CONNECTION_FAILED without starting the timer.
                        if (RobotControl.ConnectRobot(ip_addr, port_no) == 0)
                        {
                            IsDeviceConnected = true;
                            RobotConnectedStatus();

                            // A 100 ms auto-resetting timer calls RealTimeDataDisplayElapsed on
                            // every tick until DisconnectDevice stops it.
                            RealTimeDisplayTimer = new System.Timers.Timer(100);
                            RealTimeDisplayTimer.Elapsed += new System.Timers.ElapsedEventHandler(RealTimeDataDisplayElapsed);
                            RealTimeDisplayTimer.AutoReset = true;
                            RealTimeDisplayTimer.Enabled = true;

                            ret_precheck = MPError.ErrorCode.MP_TASK_SUCCESS;
                        }
                        else
                        {
                            return ret_precheck;
                        }
                    }
                    else
                    {
                        return MPError.ErrorCode.MP_INSTRUMENT_DLLS_NOT_FOUND;
                    }

                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    // The STAUBLI path matches the KUKA path, except for the library name. The
                    // kuka_ variable names are reused as they stand.
                    var kuka_file = new StringBuilder("libstaublirobotcontrol");
                    var kuka_path = new StringBuilder("");
                    var ip_addr = new StringBuilder(RobotViewModel.RobotSettings.RobotIP);
                    var port_no = new StringBuilder(RobotViewModel.RobotSettings.RobotPort);
                    if (RobotControl == null)
                    {
                        RobotControl = new RobotControl();
                    }
                    if (RobotControl.LoadRobotLibrary(kuka_file, kuka_path))
                    {
                        if (RobotControl.ConnectRobot(ip_addr, port_no) == 0)
                        {
                            IsDeviceConnected = true;
                            RobotConnectedStatus();

                            RealTimeDisplayTimer = new System.Timers.Timer(100);
                            RealTimeDisplayTimer.Elapsed += new System.Timers.ElapsedEventHandler(RealTimeDataDisplayElapsed);
                            RealTimeDisplayTimer.AutoReset = true;
                            RealTimeDisplayTimer.Enabled = true;

                            ret_precheck = MPError.ErrorCode.MP_TASK_SUCCESS;
                        }
                        else
                        {
                            return ret_precheck;
                        }
                    }
                    else
                    {
                        return MPError.ErrorCode.MP_INSTRUMENT_DLLS_NOT_FOUND;
                    }

                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    var ip_addr = new StringBuilder(RobotViewModel.RobotSettings.RobotIP);

                    // The DLL directory is set before the first Nrc call so that its native
                    // libraries are looked up in ZalreLinDllsDirectory.
                    Nrc.SetDllDirectory(ZalreLinDllsDirectory);

                    // A false return from connect_robot is only logged. The code below still
                    // powers the servo and reports success.
                    if(!Nrc.connect_robot(ip_addr.ToString()))
                    {
                        LogError.logger.Warn("ZalreLin.Nrc.connect_robot Returned: false");
                    }
                    // Two seconds pass before servo_power_on. The caller's thread is blocked for
                    // that time.
                    System.Threading.Thread.Sleep(2000);
                    Nrc.servo_power_on();
                    LogError.logger.Info("Power ON");
                    IsDeviceConnected = true;
                    RobotConnectedStatus();

                    // ZALRELIN is polled every 50 ms, twice as often as KUKA and STAUBLI.
                    RealTimeDisplayTimer = new System.Timers.Timer(50);
                    RealTimeDisplayTimer.Elapsed += new System.Timers.ElapsedEventHandler(RealTimeDataDisplayElapsed);
                    RealTimeDisplayTimer.AutoReset = true;
                    RealTimeDisplayTimer.Enabled = true;

                    ret_precheck = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // Covers FANUC, ZALVIRIO, SIASUN and ABB. These types get no readout timer;
                    // their values are read on demand.
                    IsRobotOfflineProgramStarted = false;
                    // An interface object is built only when none exists. Any robot type outside
                    // the four listed leaves it null, and the Connect call below then lands in the
                    // general catch, which returns MP_INSTRUMENT_CONNECTION_FAILED.
                    if (RobotInterface == null)
                    {
                        if (RobotViewModel.RobotSettings.RobotType == RobotType.FANUC)
                        {
                            RobotInterface = new FanucRobotInterface();
                        }
                        else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALVIRIO)
                        {
                            RobotInterface = new EldeDorInterface();
                        }
                        else if (RobotViewModel.RobotSettings.RobotType == RobotType.SIASUN)
                        {
                            RobotInterface = new SiasunRobotInterface();
                        }
                        else if (RobotViewModel.RobotSettings.RobotType == RobotType.ABB)
                        {
                            // ABB is given a SiasunRobotInterface, the same class as SIASUN.
                            RobotInterface = new SiasunRobotInterface();
                        }
                    }

                    // A successful Connect sets bAutoConnect. That flag lets the RobotInterface
                    // methods below reconnect by themselves after a later drop of
                    // IsDeviceConnected.
                    if (RobotInterface.Connect(RobotViewModel.RobotSettings.RobotIP))
                    {
                        bAutoConnect = true;
                        IsDeviceConnected = true;
                        IsHome = false;
                        RobotConnectedStatus();
                        if (RobotViewModel.RobotSettings.RobotType == RobotType.SIASUN)
                        {
                            // Only SIASUN shows the main window's stop control. DisconnectDevice
                            // collapses it again for SIASUN.
                            _mainWinM.RobotStopVisibility = Visibility.Visible;
                        }
                        if (!RobotInterface.HasError())
                        {
                        }
                    }
                    else
                    {
                        // On failure, _errorCode records ERROR_ROBOT_UNCONNECTED, and the caller
                        // gets MP_INSTRUMENT_CONNECTION_FAILED.
                        IsDeviceConnected = false;
                        RobotErrorStatus();
                        _errorCode = RobotErrorCode.ERROR_ROBOT_UNCONNECTED;
                        return ret_precheck;
                    }
                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (DllNotFoundException ex)
            {
                // A DllNotFoundException, raised when a robot library or one of its dependencies
                // cannot be loaded, gets its own message and the MP_INSTRUMENT_DLLS_NOT_FOUND
                // code.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUPRequiredSDKDllsOrItsDependenciesNotFound +
                    Resources.PleaseContactAPISupport, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error("DllNotFoundException Message: " + ex.Message);
                LogError.logger.Error("DllNotFoundException Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_INSTRUMENT_DLLS_NOT_FOUND;
            }
            catch (Exception ex)
            {
                // Any other exception is shown with its message and reported as a failed
                // connection.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.ConnectionFailedWithError + ": " + ex.Message, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Question);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_INSTRUMENT_CONNECTION_FAILED;
            }
        }

        /// <summary>
        /// There is no robot-specific data to release, so this reports success.
        /// </summary>
        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// DisconnectDevice releases the per-type handle. SIASUN is disconnected explicitly; FANUC,
        /// ZALVIRIO and ABB only drop the reference; KUKA and STAUBLI disconnect and free the
        /// library. It then stops the readout timer and clears IsDeviceConnected. An exception
        /// still leaves IsDeviceConnected false, but returns MP_TASK_FAILED.
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode ret_precheck = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // When nothing is connected, the method returns the code shown and changes no
                // state. ChangeRobot relies on this when it calls it unconditionally.
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED);
                    return MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
                }
                // Clearing bAutoConnect stops the RobotInterface methods from reconnecting on
                // their own until ConnectDevice succeeds again.
                bAutoConnect = false;
                _robotProgramName = null;

                if (RobotViewModel.RobotSettings.RobotType == RobotType.FANUC)
                {
                    RobotInterface = null;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALVIRIO)
                {
                    RobotInterface = null;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.SIASUN)
                {
                    RobotInterface.Disconnect();
                    RobotInterface = null;
                    _mainWinM.RobotStopVisibility = Visibility.Collapsed;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ABB)
                {
                    RobotInterface = null;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    // DisconnectRobot runs before FreeRobotLibrary, and the object is dropped so
                    // that the next connect starts from LoadRobotLibrary again.
                    RobotControl.DisconnectRobot();
                    RobotControl.FreeRobotLibrary();
                    RobotControl = null;
                }
                // The timer is stopped but kept. Disconnecting a ZalreLin makes no Nrc call in
                // this method.
                if (RealTimeDisplayTimer != null)
                {
                    if (RealTimeDisplayTimer.Enabled)
                    {
                        RealTimeDisplayTimer.Stop();
                    }
                }
                // IsDeviceConnected goes false on every normal exit, whichever branch ran above.
                IsDeviceConnected = false;
                ret_precheck = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                IsDeviceConnected = false;
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret_precheck;
        }

        /// <summary>
        /// RobotGoHome applies only to RobotInterface types. After the auto-connect and reconnect
        /// checks it calls GoHome("HOME"), shows a box if that fails, waits, and, when recovery is
        /// enabled, retries clear-and-home up to five times. Exceptions show a homing-failed box.
        /// </summary>
        public void RobotGoHome()
        {
            try
            {
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI || RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    LogError.logger.Warn("Home not supported for: " + RobotViewModel.RobotSettings.RobotType.ToString());
                }
                else
                {
                    // The reconnect below is reached only while bAutoConnect is still true.
                    if (!bAutoConnect)
                    {
                        LogError.logger.Debug("RobotGoHome: Robot Auto Connect Not Selected.");
                        return;
                    }
                    if (!IsDeviceConnected)
                    {
                        // Success, or the already-connected code, lets homing proceed. Any other
                        // result from ConnectDevice logs a warning and returns.
                        switch (ConnectDevice())
                        {
                            case MPError.ErrorCode.MP_TASK_SUCCESS:
                                break;
                            case MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED:
                                break;
                            default:
                                LogError.logger.Warn("Robot Not Connected.");
                                return;
                        }
                    }
                    int error_count = 0;
                    // IsHome and _robotProgramName change only on this first call's success. The
                    // retry calls below do not update them.
                    if (!RobotInterface.GoHome(@"HOME"))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Robot " + Resources.PopUpHomingFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        IsHome = true;
                        _robotProgramName = "HOME";
                        LogError.logger.Info("Robot is at home position");
                    }
                    // A 500 ms pause lets the controller raise an error before HasError is read.
                    System.Threading.Thread.Sleep(500);

                    if (bClearRobotError)
                    {
                        // Each round runs TryClearError, then GoHome again. Example: an error
                        // still present after 5 rounds leaves error_count at 5, and the failure
                        // box shows. An error gone after 2 rounds leaves it at 2, with no box.
                        while (RobotInterface.HasError() && error_count < 5)
                        {
                            TryClearError();
                            error_count++;
                            RobotInterface.GoHome(@"HOME");
                        }
                    }
                    if (error_count >= 5)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Robot " + Resources.PopUpHomingFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }


                }
            }
            catch (Exception ex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpHomingFailedWithError + ": " + ex.Message, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The settings dialog is created with the main window as owner and shown modally through
        /// InvokeUIAction. The RobotSetting command is then reported finished with true, whatever
        /// the dialog's result.
        /// </summary>
        public void RobotSettingsDialog()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    Dialogues.RobotSettings robotsetting_ = new Dialogues.RobotSettings(this)
                    {
                        Owner = MainWindow.Instance
                    };
                    robotsetting_.ShowDialog();
                    return;
                }, false);
                MeasureProCommandManager.CommandFinished(@"RobotSetting", true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// GetRobotFrame reads the robot's transform for RobotInterface types as four 3-element
        /// arrays (x, y, z and origin). It shows them as a 4x4 matrix in
        /// RobotViewModel.RobotPosition and reports the command finished. A read failure only shows
        /// a message box; an exception shows one and reports the command as failed.
        /// </summary>
        public void GetRobotFrame()
        {
            try
            {
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI || RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    LogError.logger.Warn("Function not supported for: " + RobotViewModel.RobotSettings.RobotType.ToString());
                    return;
                }
                else
                {
                    if (!bAutoConnect)
                    {
                        return;
                    }
                    if (!IsDeviceConnected)
                    {
                        switch (ConnectDevice())
                        {
                            case MPError.ErrorCode.MP_TASK_SUCCESS:
                                break;
                            case MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED:
                                break;
                            default:
                                {
                                    // When reconnecting fails, the position display is replaced by
                                    // a single prompt row.
                                    RobotViewModel.RobotPosition = new ObservableCollection<string>(
                                    new List<string>()
                                    {
                                    "Connect the robot first"
                                    });
                                    LogError.logger.Warn("Robot Not Connected.");
                                    return;
                                }
                        }
                    }

                    double[] dbl_locaray_x = new double[3];
                    double[] dbl_locaray_y = new double[3];
                    double[] dbl_locaray_z = new double[3];
                    double[] dbl_locaray_org = new double[3];

                    // GetTransMatrix fills the four arrays in place through ref, and returns false
                    // on failure.
                    if (!RobotInterface.GetTransMatrix(ref dbl_locaray_x, ref dbl_locaray_y, ref dbl_locaray_z, ref dbl_locaray_org))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGetCurrentPositionFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    } else
                    {
                        // Each array becomes one column: row i is x[i], y[i], z[i], org[i].
                        // Example with DisplayPrecision 3, identity axes and origin (10, 20, 30):
                        // row 0 is "1.000, 0.000, 0.000, 10.000".
                        var strings = new string[4];
                        for (int i = 0; i < 3; i++)
                        {
                            strings[i] = dbl_locaray_x[i].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + @", " +
                            dbl_locaray_y[i].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + @", " +
                            dbl_locaray_z[i].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + @", " +
                            dbl_locaray_org[i].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        }
                        // The bottom row is the fixed homogeneous row, always written with three
                        // decimals whatever DisplayPrecision is.
                        strings[3] = @"0.000, 0.000, 0.000, 1.000";
                        RobotViewModel.RobotPosition = new ObservableCollection<string>(
                        new List<string>()
                        {
                            strings[0],
                            strings[1],
                            strings[2],
                            strings[3]
                        });
                        // CommandFinished is reported true only here. The failure box path above
                        // reports nothing.
                        MeasureProCommandManager.CommandFinished(@"Get Robot Frame", true);
                    }
                }
            }
            catch (Exception ex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGetCurrentPositionFailed + ": " + ex.Message, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished(@"Get Robot Frame", false);
            }
        }

        /// <summary>
        /// GetRobotLocRot reads location and rotation for RobotInterface types into an 8-slot
        /// buffer, and shows the first six values as labelled rows in RobotViewModel.RobotPosition.
        /// The control flow and reporting match GetRobotFrame.
        /// </summary>
        public void GetRobotLocRot()
        {
            try
            {
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI || RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    LogError.logger.Warn("Not supported for: " + RobotViewModel.RobotSettings.RobotType.ToString());
                    return;
                }
                else
                {
                    if (!bAutoConnect)
                    {
                        LogError.logger.Debug("Robot Auto Connect Not Selected.");
                        return;
                    }
                    if (!IsDeviceConnected)
                    {
                        switch (ConnectDevice())
                        {
                            case MPError.ErrorCode.MP_TASK_SUCCESS:
                                break;
                            case MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED:
                                break;
                            default:
                                LogError.logger.Warn("Robot Not Connected.");
                                return;
                        }
                    }

                    // The buffer has 8 slots, but only indexes 0 to 5 are shown.
                    var joints = new double[8];

                    if (!RobotInterface.GetLocationAndRotation(ref joints))
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGetCurrentPositionAndRotationFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        // Each row pairs a label with a value formatted to DisplayPrecision.
                        // Example: precision 2 and joints[3] = 90 give "Yaw: 90.00".
                        var strings = new string[6];
                        var temp = new string[] { "X", "Y", "Z", "Yaw", "Pitch", "Roll" };
                        for (int i = 0; i < 6; i++)
                        {
                            strings[i] = temp[i] + @": " + joints[i].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        }
                        RobotViewModel.RobotPosition = new ObservableCollection<string>(
                        new List<string>()
                        {
                            strings[0],
                            strings[1],
                            strings[2],
                            strings[3],
                            strings[4],
                            strings[5]
                        });
                        MeasureProCommandManager.CommandFinished(@"Get Robot Rotation", true);
                    }
                }
            }
            catch (Exception ex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGetCurrentPositionAndRotationFailed + ": " + ex.Message, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished(@"Get Robot Rotation", false);
            }
        }

        /// <summary>
        /// The program named by name, or by the current RobotProgramText when name is null or
        /// empty, is started on the controller. For ZALRELIN it switches mode if needed and calls
        /// run_job. For KUKA and STAUBLI it only shows an unsupported box. For other types it loads
        /// the program through RobotInterface and sets IsRobotOfflineProgramStarted. It returns 0,
        /// or -1 when the load fails or an exception is thrown.
        /// </summary>
        public int StartOfflineRobotProgramInController(string name)
        {
            try
            {
                // A non-empty name replaces the main window's program text. It then stays as the
                // default for later calls that pass no name.
                if ((name != null) && (name != ""))
                {
                    _mainWinM.RobotProgramText = name;
                }

                LogError.logger.Debug("Inside RunRobotProgramInController Robot program name:  " + _robotProgramName);

                if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    if (_mainWinM.RobotProgramText != null)
                    {
                        // GetCurrentOperationMode returns -1 when disconnected or on error. That
                        // also triggers this switch, which SetCurrentOperationMode then skips with
                        // a warning.
                        if (GetCurrentOperationMode() != 2)
                        {
                            SetCurrentOperationMode(RobotOperationMode.Run);
                            LogError.logger.Info(RobotViewModel.RobotSettings.RobotType.ToString() + @" Robot. Mode set to: " + 2.ToString());
                        }
                        // The StringBuilder round trip passes the program text to run_job
                        // unchanged. Whether the job starts is not checked, and the method returns
                        // 0.
                        Nrc.run_job(new StringBuilder(_mainWinM.RobotProgramText).ToString());

                    }
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    Resources.PopUpRunningProgramFromControllerIsNotCurrentlySupportedFor + RobotViewModel.RobotSettings.RobotType.ToString(),
                    Resources.PopUpMeasureProRobotHandle,
                    MessageBoxButton.YesNo, MessageBoxImage.Hand);
                }
                else
                {
                    // A failed load puts a message in the status bar, logs, and returns -1 without
                    // setting IsRobotOfflineProgramStarted.
                    if (!RobotInterface.LoadRobotProgram(_mainWinM.RobotProgramText))
                    {
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Load Robot Program failed.", StatusBarMessage.Failed, 10000, @"StartOfflineRobotProgramInController");
                        LogError.logger.Warn(@"Start Program " + _robotProgramName + @" Failed for Robot: " + RobotViewModel.RobotSettings.RobotType.ToString());
                        return -1;
                    }
                    // Unlocks RobotRunStep for RobotInterface types.
                    IsRobotOfflineProgramStarted = true;
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Only rewinds replay of a file-loaded position list, so that the next RobotRunStep plays
        /// entry 0. It returns 0 on success, or -1 when no file list is loaded or the list is
        /// empty. No robot motion happens here.
        /// </summary>
        public int StartMeasureProTaughtProgram()
        {
            try
            {
                if (_isRobotProgramLoaded && RobotMovePositions.Count > 0)
                {
                    _robotProgramCounter = 0;
                    LogError.logger.Info(@"Robot Program Restarted.");
                    return 0;
                }
                return -1;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Two behaviours. For KUKA, STAUBLI and ZALRELIN, each call plays the next entry of the
        /// file-loaded RobotMovePositions and returns that move's result. For the other types, each
        /// call asks the controller to run one step of the program started earlier, retries through
        /// error recovery when that is enabled, and returns true only if the step went through.
        /// </summary>
        public bool RobotRunStep()
        {
            try
            {
                var retval = false;
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI || RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    try
                    {
                        if (_isRobotProgramLoaded)
                        {
                            // The wrap is checked before the emptiness check. Example: 3 entries
                            // with the counter at 3 reset it to 0, play entry 0 and leave the
                            // counter at 1. An empty list resets the counter and returns false.
                            if (_robotProgramCounter >= RobotMovePositions.Count())
                            {
                                _robotProgramCounter = 0;
                            }
                            if (RobotMovePositions.Count() < 1)
                            {
                                LogError.logger.Warn(@"Robot Program not loaded or is empty.");
                                return retval;
                            }
                            var joints = RobotMovePositions.ElementAt(_robotProgramCounter);
                            // The key stored with the entry picks the move. Any key other than
                            // JointsMove is sent to MoveCartesianSpace.
                            if (joints.Key == TabSelectedInRobotGrid.JointsMove)
                            {
                                retval = MoveJointsSpace(joints.Value);
                                LogError.logger.Info("Move Joint Returned: " + retval.ToString());
                            }
                            else
                            {
                                retval = MoveCartesianSpace(joints.Value);
                                LogError.logger.Info("Move TCP Returned: " + retval.ToString());
                            }
                            // The counter advances even when the move returned false, so the next
                            // call moves on to the following entry instead of retrying.
                            _robotProgramCounter++;
                        }
                        return retval;
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return retval;
                    }
                }
                else
                {
                    // The controller program must have been loaded by
                    // StartOfflineRobotProgramInController first. Otherwise the user is told to
                    // start it.
                    if (!IsRobotOfflineProgramStarted)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseClickOnStartProgramAndThenClickRunSingleStep,
                                            Resources.PopUpMeasureProRobotHandle,
                                            MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        return retval;
                    }
                    if (!bAutoConnect)
                    {
                        LogError.logger.Warn(@"RobotRunStep: Robot Auto Connect Not Selected.");
                        return false;
                    }
                    if (!IsDeviceConnected)
                    {
                        switch (ConnectDevice())
                        {
                            case MPError.ErrorCode.MP_TASK_SUCCESS:
                                break;
                            case MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED:
                                break;
                            default:
                                LogError.logger.Warn("Robot Not Connected.");
                                return false;
                        }
                    }
                    // Counts recovery rounds. 2 is the limit that marks recovery as failed.
                    int run_loop = 0;
                    try
                    {
                        retval = RobotInterface.StepRun();
                        if (!retval)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpStepRunFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        }
                        else
                        {
                            RobotConnectedStatus();
                            run_loop = 0;
                            _errorCode = RobotErrorCode.ERROR_NONE;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return false;
                    }
                    // A 500 ms pause lets the controller report an error before HasError is read.
                    Thread.Sleep(500);
                    try
                    {
                        if (bClearRobotError)
                        {
                            // At most two rounds of TryClearError followed by another StepRun.
                            // Example: the error persists, run_loop reaches 2, the recovery-failed
                            // box shows and the step returns false. The error clears after one
                            // round: retval is the result of that retried StepRun.
                            while (RobotInterface.HasError() && run_loop < 2)
                            {
                                _errorCode = RobotErrorCode.ERROR_ROBOT_RECOVERING;
                                TryClearError();
                                run_loop++;
                                retval = RobotInterface.StepRun();
                                if (!retval)
                                {
                                    LogError.logger.Debug(@"RobotRunStep: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString() + @" Retrying step run count: " + run_loop.ToString());
                                }
                                Thread.Sleep(10);
                            }
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return false;
                    }
                    // _errorCode and the status calls follow the recovery outcome, not the first
                    // StepRun's result.
                    if (run_loop >= 2)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpRobotAutoRecoveryFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                        RobotErrorStatus();
                        _errorCode = RobotErrorCode.ERROR_ROBOT_ERRORSTATUS;
                    }
                    else
                    {
                        RobotConnectedStatus();
                        run_loop = 0;
                        _errorCode = RobotErrorCode.ERROR_NONE;
                    }
                    // Any step that gets this far leaves the robot away from home. It returns
                    // true only when the last step run was accepted and recovery did not fail.
                    IsHome = false;
                    retval = retval && run_loop < 2;
                }

                return retval;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// StopRobotTask stops the running job on a connected robot: Nrc.stop_job for ZALRELIN,
        /// StopCurProgram for RobotInterface types. For KUKA and STAUBLI it only logs. All failures
        /// are logged and swallowed.
        /// </summary>
        public void StopRobotTask()
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(@"Robot Not Connected.");
                    return;
                }

                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    LogError.logger.Warn(@"Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + @" Not Supported.");
                    return;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    try
                    {
                        Nrc.stop_job();
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return;
                    }
                }
                else
                {
                    try
                    {
                        RobotInterface.StopCurProgram();
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The robot_settings argument is used only for its RobotType, which is compared with the
        /// current settings. This method does not copy it into RobotViewModel. It returns true when
        /// the change may proceed, and false when the user declines or an exception is thrown.
        /// </summary>
        public bool ChangeRobot(API.Globals.RobotSettings robot_settings)
        {
            try
            {
                // While connected, a change of robot type asks for confirmation. Yes disconnects
                // the current robot, No keeps it. The disconnect and reset below run only when
                // nothing is connected.
                if (IsDeviceConnected)
                {
                    if (robot_settings.RobotType != RobotViewModel.RobotSettings.RobotType)
                    {
                        var ret = MessageBoxResult.No;

                        // The answer is read after InvokeUIAction returns. If the box has not run
                        // by then, ret keeps No and the change is refused.
                        MeasureProUtilities.InvokeUIAction(delegate
                        {
                            ret = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpARobotOfDifferentTypeIsAlreadyConnectedCurrentConnectionWillBeDisconnected + Resources.GenericMessDoYouWishToContinue,
                            Resources.PopUpMeasureProRobotHandle,
                            MessageBoxButton.YesNo, MessageBoxImage.Question);
                        }, true);
                        if (ret == MessageBoxResult.No)
                        {
                            LogError.logger.Info(RobotViewModel.RobotSettings.ToString());
                            return false;
                        }
                        DisconnectDevice();
                    }
                    LogError.logger.Info(RobotViewModel.RobotSettings.ToString());
                    return true;
                }
                else
                {
                    // Nothing is connected here, so DisconnectDevice and StopRobotTask both return
                    // at their connection checks. In effect this branch resets the status to
                    // unconnected and sets the Cartesian panel visibility.
                    DisconnectDevice();
                    StopRobotTask();
                    RobotInitiateStatus();
                    // The Cartesian move panel is hidden for STAUBLI, judged by the type already
                    // held in RobotViewModel.RobotSettings.
                    if (RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                    {
                        RobotViewModel.CartesianMoveVisibility = Visibility.Collapsed;
                    }
                    else
                    {
                        RobotViewModel.CartesianMoveVisibility = Visibility.Visible;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// For RobotInterface types only, loads planName as the controller program. The 0 or -1
        /// result from StartOfflineRobotProgramInController is dropped.
        /// </summary>
        public void SetPlan(string planName)
        {
            try
            {
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI || RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    LogError.logger.Warn("Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Supported.");
                    return;
                }
                else
                {
                    StartOfflineRobotProgramInController(planName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the program name that the next StartOfflineRobotProgramInController call without a
        /// name will use, and reports the command finished.
        /// </summary>
        public void ChangeProgramName(string strProgramName)
        {
            try
            {
                _mainWinM.RobotProgramText = strProgramName;
                MeasureProCommandManager.CommandFinished(@"ChangeRobotProgram", true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// All six simulation joint strings are set to "0", and UpdateSimulationRobot applies them,
        /// so the simulated robot goes to all-zero joint angles.
        /// </summary>
        public void HomeSimulationRobot()
        {
            try
            {
                RobotViewModel.RobotSimJoint1 = "0";
                RobotViewModel.RobotSimJoint2 = "0";
                RobotViewModel.RobotSimJoint3 = "0";
                RobotViewModel.RobotSimJoint4 = "0";
                RobotViewModel.RobotSimJoint5 = "0";
                RobotViewModel.RobotSimJoint6 = "0";
                UpdateSimulationRobot();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// UpdateSimulationRobot parses the six joint strings from the view model and checks them
        /// against the limits of the selected simulation model. When all are in range, it moves the
        /// model's parts and redraws its frames. Any out-of-range joint shows one box per joint,
        /// and the model is left unmoved.
        /// </summary>
        public void UpdateSimulationRobot()
        {
            try
            {
                // double.Parse uses the current culture. A value of "NA", written when readout
                // fails, throws, and the exception is logged with no change to the model.
                double angle1 = double.Parse(RobotViewModel.RobotSimJoint1);
                double angle2 = double.Parse(RobotViewModel.RobotSimJoint2);
                double angle3 = double.Parse(RobotViewModel.RobotSimJoint3);
                double angle4 = double.Parse(RobotViewModel.RobotSimJoint4);
                double angle5 = double.Parse(RobotViewModel.RobotSimJoint5);
                double angle6 = double.Parse(RobotViewModel.RobotSimJoint6);
                double[] angles = { angle1, angle2, angle3, angle4, angle5, angle6 };
                // The simulated robot is the one at curSimRobotIdx in the main window's
                // RobotSimModel list.
                MpRobotModel model = _mainWinM.RobotSimModel[_mainWinM.curSimRobotIdx];
                bool[] bInRange;
                bool bandIsInRange = model.CheckJointInLimit(angles, out bInRange);
                if (!bandIsInRange)
                {
                    for (int i = 0; i < bInRange.Length; i++)
                    {
                        if (!bInRange[i])
                        {
                            // Joints are numbered from 1 in the message. Example: index 0 at 190
                            // gives "Joint 1 Angle Of 190.000 Is Not With In Joint Limits".
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            string.Format("Joint {0} Angle Of {1:F3} Is Not With In Joint Limits", i + 1, angles[i]),
                            Resources.PopUpMeasureProRobotHandle,
                                MessageBoxButton.OK, MessageBoxImage.Hand);
                        }
                    }
                    return;
                }
                // The new angles are set first, so the desired matrices read in the loop below
                // reflect them.
                model.ChangeJoints(angles, false);
                // Each pair's Key goes to RotateDefinedModel, and its Value selects the current
                // and desired matrices. UpdateCurrentMatrix runs only after the loop, so every
                // part rotates from the matrices held before this update.
                foreach (KeyValuePair<int, int> pair in model.robotPartJoint)
                {
                    VisualizeUtilities.RotateDefinedModel(model.robotName, pair.Key, model.GetCurrentMatrix(pair.Value), model.GetDesiredMatrix(pair.Value));
                }
                model.UpdateCurrentMatrix();
                model.ShowRobotFrames(model.robotName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Loads a positions file into RobotMovePositions, opening a file dialog when filename is
        /// null or does not exist. filename comes back as the path actually read. The method sets
        /// the loaded flag from the new count, rewinds replay and refreshes the list text. It
        /// returns the file name up to its first dot; for example "probe.run.csv" gives "probe". On
        /// error it returns an empty string.
        /// </summary>
        public string ReadAllPositionsFunc(ref string filename)
        {
            try
            {
                if (RobotMovePositions == null)
                {
                    RobotMovePositions = new List<KeyValuePair<TabSelectedInRobotGrid, List<double>>>();
                }
                var ret = ReadPositionsFromFile(ref filename);

                // This follows whatever the list holds after the read: old entries when the file
                // never opened, or a partial list when a line failed to parse.
                if (RobotMovePositions.Count > 0)
                {
                    _isRobotProgramLoaded = true;
                }
                else
                {
                    _isRobotProgramLoaded = false;
                }
                // Replay of the new list always starts at its first entry.
                _robotProgramCounter = 0;
                UpdatePositionsOnPopUp();

                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return "";
            }
        }

        public bool RobotPowerOnOff(bool OnOff)
        {
            try
            {
                // Servo power is only switched for a connected ZalreLin. Every other case returns
                // false.
                if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN && IsDeviceConnected)
                {
                    if (OnOff)
                    {
                        Nrc.servo_power_on();
                        LogError.logger.Info("Servo powered on");
                    }
                    else
                    {
                        Nrc.servo_power_off();
                        LogError.logger.Info("Servo powered off");
                    }
                    return true;
                }
                else
                {
                    LogError.logger.Warn("Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Supported.");
                    return false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Marks the robot unconnected with ERROR_ROBOT_UNCONNECTED. Handles, the timer and
        /// bAutoConnect are not touched.
        /// </summary>
        public void RobotInitiateStatus()
        {
            try
            {
                IsDeviceConnected = false;
                _errorCode = RobotErrorCode.ERROR_ROBOT_UNCONNECTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return;
            }
        }

        public void RobotConnectedStatus()
        {
        }

        public void RobotErrorStatus()
        {
        }

        /// <summary>
        /// RobotEmergencyStop powers the servo off for ZALRELIN without checking the connection.
        /// For a connected RobotInterface robot it calls EmergencyStop and tells the user the
        /// result. KUKA and STAUBLI return before any command report. A disconnected RobotInterface
        /// robot gets no stop, but the command is still reported finished with true.
        /// </summary>
        public void RobotEmergencyStop()
        {
            try
            {
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    LogError.logger.Warn("Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Supported.");
                    return;
                }
                
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    try
                    {
                        Nrc.servo_power_off();
                        LogError.logger.Info("Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + "Powered Off Servo.");
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                else if (IsDeviceConnected)
                {
                    // After a successful stop, the message asks the user to reconnect.
                    // IsDeviceConnected is left as it is here.
                    if (RobotInterface.EmergencyStop() == false)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpEmergencyStopFailed, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpRobotEmergencyStopReconnectTheRobot, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk);
                    }
                }
                MeasureProCommandManager.CommandFinished(@"Emergency Stop", true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished(@"Emergency Stop", false);
            }
        }

        /// <summary>
        /// GetRobotJointsPositions returns six joint values, or null on failure. KUKA and STAUBLI
        /// read through RobotControl and ZALRELIN through Nrc, with no connection check.
        /// RobotInterface types use the auto-connect and reconnect checks before GetJointsAngle.
        /// The readout timer calls this on every tick.
        /// </summary>
        public List<double> GetRobotJointsPositions()
        {
            try
            {
                // Every branch fills this 6-slot buffer in place, so a non-null result always has
                // six entries.
                var joints = new double[6];
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                {
                    try
                    {
                        // The return value of GetActualjointPositions is not examined. With
                        // RobotControl null after a disconnect, the call throws and the method
                        // returns null.
                        RobotControl.GetActualjointPositions(joints);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return null;
                    }
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    try
                    {
                        // The second argument to get_current_position differs between this joint
                        // read and the Cartesian read in GetRobotCartPositions.
                        Nrc.get_current_position(joints, 0);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return null;
                    }
                }
                else
                {
                    // The auto-connect and reconnect checks apply only to RobotInterface types. A
                    // failed reconnect returns null.
                    if (!bAutoConnect)
                    {
                        LogError.logger.Debug("GetRobotJoints: Robot Auto Connect Not Selected.");
                        return null;
                    }
                    if (!IsDeviceConnected)
                    {
                        switch (ConnectDevice())
                        {
                            case MPError.ErrorCode.MP_TASK_SUCCESS:
                                break;
                            case MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED:
                                break;
                            default:
                                LogError.logger.Warn("Robot Not Connected.");
                                return null;
                        }
                    }
                    try
                    {
                        if (!RobotInterface.GetJointsAngle(ref joints))
                        {
                            LogError.logger.Warn("Could Not Get Joint Angles GetJointsAngle");
                            return null;
                        }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return null;
                    }
                }
                return joints.ToList();
            }
            catch (Exception ex)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpGetCurrentJointPositionFailed + ": " + ex.Message, Resources.PopUpMeasureProRobotHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// GetRobotCartPositions returns six Cartesian values read through Nrc for ZALRELIN. For
        /// every other type it returns six zeros, because nothing fills the buffer. It returns null
        /// only when a read throws.
        /// </summary>
        public List<double> GetRobotCartPositions()
        {
            try
            {
                var joints = new double[6];
                if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    try
                    {
                        Nrc.get_current_position(joints, 1);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return null;
                    }
                }
                return joints.ToList();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// MoveJointsSpace moves a connected robot to the given joint angles. KUKA and STAUBLI use
        /// RobotControl.MoveJ, where 0 means success. ZALRELIN switches to Teach mode if needed,
        /// issues robot_movj and blocks until the robot stops. Other types return false. The
        /// calling thread is blocked for the whole move.
        /// </summary>
        public bool MoveJointsSpace(List<double> joints)
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(@"Robot " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Connected.");
                    return false;
                }
                else
                {
                    if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI)
                    {
                        try
                        {
                            return RobotControl.MoveJ(joints.ToArray()) == 0;
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }
                    else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                    {
                        // Mode 0 is left as it is. Any other reading, including -1 from a failed
                        // read, leads to Teach mode and a servo power cycle.
                        if (GetCurrentOperationMode() != 0)
                        {
                            SetCurrentOperationMode(RobotOperationMode.Teach);
                            Thread.Sleep(500);
                            // The servo is powered off and back on, with 500 ms pauses around each
                            // step. This adds about 1.5 s before the move.
                            RobotPowerOnOff(false);
                            Thread.Sleep(500);
                            RobotPowerOnOff(true);
                            Thread.Sleep(500);
                            LogError.logger.Info("Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + " Mode set to " + 0.ToString() + " and powered on");
                        }
                        // The joint list goes through JointPos.TranArray before being sent to
                        // robot_movj.
                        JointPos _jointPos_ = new JointPos(joints.ToArray());
                        Nrc.robot_movj(_jointPos_.TranArray(), 20, 0);

                        // The 200 ms pause, plus the wait on the task, keeps this method from
                        // returning until the controller's running state reads 0.
                        // RobotMovedToPosition has no await, so it runs to its end inside the task
                        // before Wait returns.
                        Thread.Sleep(200);
                        var task1 = new Task(() =>
                        {
                            RobotMovedToPosition();
                        });
                        task1.Start();
                        task1.Wait(); // Wait for task 1 to finish.
                        string jointsStr = "";
                        // The log line reads indexes 0 to 5. A list shorter than six throws here,
                        // and the method returns false after the move was already sent.
                        for (int i = 0; i < 6; i++)
                        {
                            jointsStr += joints[i].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + @",";
                        }
                        LogError.logger.Info("Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + " Moved To " + jointsStr);
                    }
                    else
                    {
                        LogError.logger.Warn("Robot " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Connected.");
                        return false;
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// MoveCartesianSpace sends a connected ZALRELIN robot on a linear move to the given
        /// Cartesian pose, using the same mode and power steps and the same wait as
        /// MoveJointsSpace. Other types only log a warning, and the method returns true for them. A
        /// disconnected robot or an exception gives false.
        /// </summary>
        public bool MoveCartesianSpace(List<double> cartesian)
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(@"Robot " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Connected.");
                    return false;
                }
                else
                {
                    if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                    {
                        if (GetCurrentOperationMode() != 0)
                        {
                            SetCurrentOperationMode(RobotOperationMode.Teach);
                            Thread.Sleep(500);
                            RobotPowerOnOff(false);
                            Thread.Sleep(500);
                            RobotPowerOnOff(true);
                            Thread.Sleep(500);
                            LogError.logger.Info("Mode set to " + 0.ToString() + " and powered on");
                        }
                        JointPos _jointPos_ = new JointPos(cartesian.ToArray());
                        // The Cartesian values are sent through JointPos.TranArray, the same
                        // conversion the joint move uses.
                        Nrc.robot_movl(_jointPos_.TranArray(), 20, 1);
                        Thread.Sleep(200);
                        var task1 = new Task(() =>
                        {
                            RobotMovedToPosition();
                        });
                        task1.Start();
                        task1.Wait(); // Wait for task 1 to finish.
                        string posStr = "";
                        for (int i = 0; i < 6; i++)
                        {
                            // The log uses three fixed decimals, not DisplayPrecision.
                            posStr += cartesian[i].ToString(@"F3") + @",";
                        }
                        LogError.logger.Info("Moved to " + posStr);
                    }
                    else
                    {
                        LogError.logger.Warn("Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Supported");
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Debug("Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + " Threw Exception:" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// Runs on each readout-timer tick. It reads joints, then Cartesian values, and posts them
        /// as formatted strings to the view model. Each read has its own try. A missing or short
        /// result writes "NA" values and returns, so a joint failure also skips the Cartesian read
        /// on that tick.
        /// </summary>
        private void RealTimeDataDisplayElapsed(object sender, ElapsedEventArgs e)
        {
            try
            {
                try
                {
                    // For ZALRELIN, Nrc is called twice per tick: once here and once in
                    // GetRobotCartPositions below.
                    var joints_data = GetRobotJointsPositions();
                    if (joints_data == null)
                    {
                        LogError.logger.Warn(@"Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + @" GetRobotJoints() returned null.");
                        UpdateRobotJointsValuesWithDefault();
                        return;
                    }
                    // Only a six-value result fills the six joint fields. Any other count falls
                    // back to "NA".
                    if (joints_data.Count != 6)
                    {
                        LogError.logger.Warn(@"Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + @" GetRobotJoints() returned insufficient data: Length is " + joints_data.Count.ToString());
                        UpdateRobotJointsValuesWithDefault();
                        return;
                    }

                    // Values are formatted with the current DisplayPrecision; for example
                    // precision 2 turns 12.3456 into "12.35". The view model is written only
                    // inside InvokeUIAction.
                    MeasureProUtilities.InvokeUIAction(delegate
                    {
                        RobotViewModel.RobotSimJoint1 = joints_data[0].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimJoint2 = joints_data[1].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimJoint3 = joints_data[2].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimJoint4 = joints_data[3].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimJoint5 = joints_data[4].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimJoint6 = joints_data[5].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                    }, false);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    UpdateRobotJointsValuesWithDefault();
                }
                try
                {
                    // For KUKA and STAUBLI this gives six zeros, which the Cartesian fields then
                    // show.
                    var cart_data = GetRobotCartPositions();
                    if (cart_data == null)
                    {
                        LogError.logger.Warn(@"Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + @" GetRobotCartPositions() returned null.");
                        UpdateRobotCartesianValuesWithDefault();
                        return;
                    }
                    if (cart_data.Count != 6)
                    {
                        LogError.logger.Warn(@"Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + @" GetRobotCartPositions() returned insufficient data: Length is " + cart_data.Count.ToString());
                        UpdateRobotCartesianValuesWithDefault();
                        return;
                    }

                    MeasureProUtilities.InvokeUIAction(delegate
                    {
                        RobotViewModel.RobotSimCartX = cart_data[0].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimCartY = cart_data[1].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimCartZ = cart_data[2].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimCartRX = cart_data[3].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimCartRY = cart_data[4].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                        RobotViewModel.RobotSimCartRZ = cart_data[5].ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString());
                    }, false);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    UpdateRobotCartesianValuesWithDefault();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// "NA" marks the joints as unknown. If these strings later reach UpdateSimulationRobot,
        /// its parse fails and the model is not moved.
        /// </summary>
        private void UpdateRobotJointsValuesWithDefault()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    RobotViewModel.RobotSimJoint1 = "NA";
                    RobotViewModel.RobotSimJoint2 = "NA";
                    RobotViewModel.RobotSimJoint3 = "NA";
                    RobotViewModel.RobotSimJoint4 = "NA";
                    RobotViewModel.RobotSimJoint5 = "NA";
                    RobotViewModel.RobotSimJoint6 = "NA";
                }, false);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same as the joint fallback, for the six Cartesian fields.
        /// </summary>
        private void UpdateRobotCartesianValuesWithDefault()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    RobotViewModel.RobotSimCartX = "NA";
                    RobotViewModel.RobotSimCartY = "NA";
                    RobotViewModel.RobotSimCartZ = "NA";
                    RobotViewModel.RobotSimCartRX = "NA";
                    RobotViewModel.RobotSimCartRY = "NA";
                    RobotViewModel.RobotSimCartRZ = "NA";
                }, false);
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Raises PropertyChanged for the named property. Without subscribers, the null-conditional
        /// call does nothing.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        public void SetCurrentRobotPositionFunc()
        {
            try
            {
                // Appends the robot's current pose in the space of the tab shown in the robot grid:
                // its joints on the joints tab, its Cartesian pose on the Cartesian tab.
                var moveType = (TabSelectedInRobotGrid)RobotViewModel.TabSelectedIndex;
                // The tab index is cast straight to TabSelectedInRobotGrid, so the grid's tab
                // order must match the enum. On the Cartesian tab, non-ZALRELIN robots record six
                // zeros, since GetRobotCartPositions reads only ZALRELIN.
                var joints = moveType == TabSelectedInRobotGrid.JointsMove ? GetRobotJointsPositions() : GetRobotCartPositions();
                if (joints == null)
                {
                    LogError.logger.Warn(@"Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + @" Current Position Was Null");
                    return;
                }
                // The stored key decides later whether RobotRunStep plays this entry with
                // MoveJointsSpace or MoveCartesianSpace. Teaching does not set
                // _isRobotProgramLoaded.
                RobotMovePositions.Add(new KeyValuePair<TabSelectedInRobotGrid, List<double>>(moveType, joints));
                UpdatePositionsOnPopUp();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the numbered text list shown in the position window from RobotMovePositions,
        /// and replaces the view model's list with a new collection.
        /// </summary>
        private void UpdatePositionsOnPopUp()
        {
            try
            {
                var positions = new ObservableCollection<string>();
                int i = 1;
                foreach (var temp in RobotMovePositions)
                {
                    // Entries are numbered from 1. Example: the first entry, JointsMove with
                    // values 10 and 20.5 at precision 2, becomes "1:   JointsMove:   10.00  20.50
                    // ".
                    var str = i.ToString() + @":   " + temp.Key.ToString() + @":   ";
                    foreach (var j in temp.Value)
                    {
                        str += j.ToString(@"F" + MeasureProSetting.MPSettings.DisplayPrecision.ToString()) + @"  ";
                    }
                    positions.Add(str);
                    i++;
                }
                RobotViewModel.PopUpDialogListItemSource = positions;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the most recently added position, then refreshes the list text. An empty list
        /// only logs.
        /// </summary>
        public void UndoPrevRobotPositionFunc()
        {
            try
            {
                if (RobotMovePositions.Count < 1)
                {
                    LogError.logger.Warn(@"Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + @"Nothing to Undo.");
                    return;
                }
                // Remove deletes the first entry equal to the last one. Every entry holds its own
                // List instance, so that is the last entry.
                RobotMovePositions.Remove(RobotMovePositions.Last());
                UpdatePositionsOnPopUp();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Removes the entry at the index selected in the view model. An index outside 0 to Count-1
        /// throws, which is logged, and the list stays unchanged.
        /// </summary>
        public void DeletePosition()
        {
            try
            {
                if (RobotMovePositions.Count < 1)
                {
                    LogError.logger.Warn(@"Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + @"Nothing to Delete.");
                    return;
                }
                RobotMovePositions.RemoveAt(RobotViewModel.ListItemSelected);
                UpdatePositionsOnPopUp();
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Writes the taught list to a file only when the robot is connected and the list is not
        /// empty; otherwise it logs and returns.
        /// </summary>
        public void SaveAllPositionsFunc()
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(@"Robot " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Connected.");
                    return;
                }
                if (RobotMovePositions.Count < 1)
                {
                    LogError.logger.Warn(@"Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + @"Nothing to Save.");
                    return;
                }

                SavePositionsToFile();

            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the current position list in a non-modal window, closing any window opened
        /// earlier. If closing the old window throws, no new window opens.
        /// </summary>
        public void ViewAllPositionsFunc()
        {
            try
            {
                if (PopUpDialogShowingSavedPositions != null)
                {
                    try
                    {
                    PopUpDialogShowingSavedPositions.Close();
                    PopUpDialogShowingSavedPositions = null;
                    }catch (Exception ex)
                    {
                        LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return;
                    }
                }
                // The dialog lists its DataContext, so it is given the positions list itself.
                PopUpDialogShowingSavedPositions = new PopUpDialogWithTextBoxList(RobotViewModel.PopUpDialogListItemSource, "Robot Positions");
                PopUpDialogShowingSavedPositions.Show();

            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// TryClearError tries to clear a RobotInterface error when recovery is enabled. It returns
        /// true when no error remains, or when recovery is off or the type is unsupported. It
        /// returns false after two rounds or when an exception is thrown.
        /// </summary>
        private bool TryClearError()
        {
            try
            {
                if (RobotViewModel.RobotSettings.RobotType == RobotType.KUKA || RobotViewModel.RobotSettings.RobotType == RobotType.STAUBLI || RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    LogError.logger.Warn("Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Supported.");
                    return true;
                }
                else
                {
                    if (bClearRobotError)
                    {
                        // Example: an error present once gives one ClearError and a 1 s wait;
                        // HasError then reads false, and the method returns true. An error still
                        // present after that runs StopAllPrograms with a 1.5 s wait, then
                        // ClearError again; run_loop becomes 2, and the method returns false at
                        // once.
                        int run_loop = 0;
                        while (RobotInterface.HasError())
                        {
                            try
                            {
                                if (run_loop > 0)
                                {
                                    RobotInterface.StopAllPrograms();
                                    System.Threading.Thread.Sleep(1500);
                                }

                                RobotInterface.ClearError();
                                System.Threading.Thread.Sleep(1000);
                                run_loop++;
                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                return false;
                            }                            

                            if (run_loop >= 2)
                            {
                                LogError.logger.Warn(@"Robot Type " + RobotViewModel.RobotSettings.RobotType.ToString() + " Reset Robot Failed.");
                                return false;
                            }
                        }
                    }
                }
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Returns the ZALRELIN controller's operation mode from Nrc. It returns -1 when
        /// disconnected, for any other robot type, or when the read throws. Callers compare the
        /// result with 0 or 2.
        /// </summary>
        private int GetCurrentOperationMode()
        {
            int Mode = -1;
            try
            {
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(@"Robot " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Connected.");
                    return Mode;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    Mode = Nrc.get_current_mode();
                    LogError.logger.Info("Robot: " + RobotViewModel.RobotSettings.RobotType.ToString() + @" Operation Mode: " + Mode);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return Mode;
        }

        /// <summary>
        /// For a connected ZALRELIN robot, sends the enum's integer value to Nrc.set_current_mode.
        /// Otherwise it does nothing beyond a warning when disconnected.
        /// </summary>
        private void SetCurrentOperationMode(RobotOperationMode Mode)
        {
            try
            {
                if (!IsDeviceConnected)
                {
                    LogError.logger.Warn(@"Robot " + RobotViewModel.RobotSettings.RobotType.ToString() + " Not Connected.");
                    return;
                }
                else if (RobotViewModel.RobotSettings.RobotType == RobotType.ZALRELIN)
                {
                    Nrc.set_current_mode((int)Mode);
                    LogError.logger.Info("Operation Mode " + Mode.ToString() + " Set");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// SavePositionsToFile writes one line per taught entry to a file chosen through a save
        /// dialog, overwriting it. The line holds the key as an integer, then the values, all
        /// separated by ';'. It returns false after an IO error or any other exception.
        /// </summary>
        private bool SavePositionsToFile()
        {
            try
            {
                using (StreamWriter sw = new StreamWriter(CFileHandle.GetFileSaveLocation("MeasureProFile", "csv files (*.csv)|*.csv|All files (*.*)|*.*", false), false))
                {
                    foreach (var temp in RobotMovePositions)
                    {
                        string stringJoints;
                        // Example: an entry with key value n and values 1.5 and 2 becomes
                        // "n;1.5;2" after the trailing ';' is trimmed. Numbers use the current
                        // culture, which ReadPositionsFromFile must match to parse them back.
                        stringJoints = ((int)temp.Key).ToString() + ";";

                        foreach (var i in temp.Value)
                        {
                            stringJoints += i.ToString() + ";";
                        }
                        stringJoints = stringJoints.TrimEnd(new char[] { ';' });

                        sw.WriteLine(stringJoints);
                    }
                }
                return true;
            }
            catch (IOException ioex)
            {
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    "IO Exception while saving. Exception Message: " + ioex.Message,
                    Resources.PopUpMeasureProRobotHandle,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                }, true);
                LogError.logger.Error(@"IOException Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("IOException Message: " + ioex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                return false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// ReadPositionsFromFile parses a file of "key;value;value..." lines into
        /// RobotMovePositions. It uses file_loc when that file exists, otherwise a file dialog. On
        /// success it writes the chosen path back to file_loc and returns the file name up to its
        /// first dot. An IO error shows a box and returns an empty string; any other error only
        /// logs and returns an empty string.
        /// </summary>
        private string ReadPositionsFromFile(ref string file_loc)
        {
            try
            {
                string file_name = "";

                if (file_loc != null && File.Exists(file_loc))
                {
                    file_name = file_loc;
                }
                else
                {
                    file_name = CFileHandle.OpenFileDialogCSVGetFullFileLocation("Choose Robot Positions Files");
                }
                // The existing positions are cleared only once the file has opened, so a cancelled
                // dialog or a file that fails to open keeps them. A file that fails to parse leaves
                // the list partly filled up to the failing line.
                using (StreamReader sr = new StreamReader(file_name))
                {
                    RobotMovePositions.Clear();
                    string singleLine = "";
                    while ((singleLine = sr.ReadLine()) != null)
                    {
                        // Runs of whitespace are collapsed by Constants.Whitespace, and
                        // double.Parse and int.Parse accept the leading or trailing blanks that
                        // remain around a value.
                        singleLine = Constants.Whitespace.Replace(singleLine, " ");
                        // Empty pieces are dropped, so doubled or trailing ';' do not produce
                        // extra values.
                        var single_elements = singleLine.Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
                        // Blank lines and lines holding only a key are skipped. Example:
                        // "0;1.5;2.0" gives key (TabSelectedInRobotGrid)0 with values [1.5, 2.0].
                        if (single_elements.Length > 1)
                        {
                            List<double> temp_double = new List<double>();
                            for (int i = 1; i < single_elements.Length; i++)
                            {
                                temp_double.Add(double.Parse(single_elements[i]));
                            }
                            RobotMovePositions.Add(new KeyValuePair<TabSelectedInRobotGrid, List<double>>(
                                (TabSelectedInRobotGrid)(int.Parse(single_elements[0])), temp_double));
                        }
                    }
                }
                // file_loc is updated only after the whole file has been read without an
                // exception.
                file_loc = file_name;
                return Path.GetFileName(file_name).Split(new char[] { '.' }).First();
            }
            catch (IOException ioex)
            {
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    Resources.ProjectSaveFailed + ". Message: " + ioex.Message,
                    Resources.PopUpMeasureProRobotHandle,
                    MessageBoxButton.OK, MessageBoxImage.Hand);
                }, true);
                LogError.logger.Error(@"IOException Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("IOException Message: " + ioex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                return "";
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// After 200 ms, it polls Nrc.get_robot_running_state every 100 ms until it reads 0, then
        /// returns true. The wait has no time limit. An exception returns false. The move methods
        /// call it inside a Task and block on Wait.
        /// </summary>
        async Task<bool> RobotMovedToPosition()
        {
            bool retVal = false;
            try
            {
                System.Threading.Thread.Sleep(200);
                int mode = Nrc.get_robot_running_state();
                LogError.logger.Debug("Robot State: " + ((ZALRELIN_JOGGING_MODE)mode).ToString());
                while (mode != 0)
                {
                    System.Threading.Thread.Sleep(100);
                    mode = Nrc.get_robot_running_state();
                }
                retVal = true;
                LogError.logger.Debug("After Move Robot State: " + ((ZALRELIN_JOGGING_MODE)Nrc.get_robot_running_state()).ToString());
                return retVal;
            }
            catch (Exception ex)
            {
                LogError.logger.Error(@"Exception Details: Robot type " + RobotViewModel.RobotSettings.RobotType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return retVal;
            }
        }
    }
}
