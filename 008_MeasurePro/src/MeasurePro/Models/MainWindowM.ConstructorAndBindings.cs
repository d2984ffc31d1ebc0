/*
 * Builds the main window's model: it sets up the ribbon's starting state, creates the sub-models
 * and commands, and hooks the events that later change the UI. The constructor first makes every
 * instrument menu group visible and then, inside an inner try, collapses them again. Only API
 * internal mode shows some of them again here; license updates pass through
 * APILicense_LicenseUpdateEvent to EnableDisableUI. In between, it stores the window, calls
 * InitializeBinding to create the commands, builds the feature, probing, GDT, tree, script and
 * compact-mode models with this instance, and starts the API and WCF communication hosts. Each
 * stage catches and logs its own exceptions, so construction returns even when a step fails.
 */
using AvalonDock;
using AvalonDock.Layout;
using IxMilia.Iges.Entities;
using log4net;
using API.Globals;
using MeasurePro.Communication;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.LicenseHandle;
using MeasurePro.Models;
using MeasurePro.MpRobotSimulation;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MessagePack;
using Microsoft.Win32;
using Newtonsoft.Json;
using RapidScanInterfaceCSharpWrapper;
using RobotInterface;
using ScottPlot;
using SuperSimpleTcp;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows.Controls.Ribbon;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.IO;
using System.Linq;
using System.Windows.Media.Media3D;
using System.Windows.Media;
using System.Threading;
using System.Windows.Controls.Primitives;
using System.Windows.Threading;
using System.Diagnostics;
using System.Windows.Media.Animation;
using App = System.Windows.Application;
using MeasurePro.Views;
using Image = System.Windows.Controls.Image;
using ListView = System.Windows.Controls.ListView;
using GroupBox = System.Windows.Controls.GroupBox;
using TabControl = System.Windows.Controls.TabControl;
using TextBox = System.Windows.Controls.TextBox;
using System.Runtime.CompilerServices;
using Microsoft.Owin.Hosting;
using Owin;
using System.IO.Compression;
using Unity;
using System.Collections;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region Properties

        #region NonCoreFunctions

        /// <summary>
        /// These models have public setters and are not assigned by the constructor, so they stay
        /// null until something sets them.
        /// </summary>
        public Align321PickHandle Align321PickHandle { get; set; }
        public AlignPlaneLinePointModel AlignPlaneLinePointModel { get; set; }
        public ConstructFrameModel ConstructFrameModel { get; set; }
        public CADInspectionModel CADInspectionModel { get; set; }
        #endregion

        public bool AllowScriptUIUpdate { get; set; } = true;

        #region Keyboard Shortcut Mode Window
        /// <summary>
        /// Created in the constructor before InitializeBinding runs; the private setter means only
        /// this class can replace it.
        /// </summary>
        public ShortcutsHandleM ShortcutsHandleM { get; private set; }
        public CompactModeWindow CompactModeWindow { get; private set; }
        /// <summary>
        /// Built after TreeModel and ScriptHandle and handed this instance, so it can reach the
        /// models created just before it.
        /// </summary>
        public CompactModeViewModel CompactModeViewModel { get; private set; }
        public LinearRailRotaryTableGrid LinearRailRotaryTableGrid { get; set; }
        public I360HeadRTDataAndControlGrid I360HeadRTDataAndControlGrid { get; set; }
        public ScaleBarCheck ScaleBarCheckWindow { get; set; }
        /// <summary>
        /// Both mode flags have private setters, so only this class switches point-cloud selection
        /// or CAD move mode on and off.
        /// </summary>
        public bool PointCloudSelectionModeOn { get; private set; }
        public bool MoveCADModeOn { get; private set; }
        /// <summary>
        /// Starts true; the toggle shortcuts for auto-extracted CAD feature visibility are bound in
        /// InitializeBinding.
        /// </summary>
        private bool ToogleAutoExtractedCADFeatures { get; set; } = true;
        #endregion
        #region InstrumentConnectionStatuses
        /// <summary>
        /// Each instrument starts as NotInitialized; InitializeInstConnectionStatuses is called at
        /// the end of the constructor's inner try.
        /// </summary>
        private InstrumentConnectionStatus RapidScanConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus RobotConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus PLCInstrumentConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus SPCInstrumentConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus LinearRailInstrumentConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus ProGageConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus I360HeadInstrumentConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        private InstrumentConnectionStatus IScanConnectionStatus { get; set; } = InstrumentConnectionStatus.InstrumentStatus_NotInitialized;
        #endregion


        private string AccProbePreviousInfo = "";
        #endregion
        /// <summary>
        /// Created with the object rather than later, so the recent-files menu always has a
        /// collection to bind to, even before any file is added.
        /// </summary>
        private ObservableCollection<RibbonApplicationMenuItem> _RecentFilesList = new ObservableCollection<RibbonApplicationMenuItem>();
        #region Constructor
        /// <summary>
        /// Expects to be created with the main window, which is stored in MainWin before any
        /// sub-model or command is built.
        /// </summary>
        public MainWindowM(MainWindow mainWin)
        {
            // The outer try makes the constructor return normally whatever fails; the error is
            // only logged.
            try
            {
                #region Setting Visibilities
                // Every menu group starts Visible. If anything before the inner try throws, the
                // outer catch ends construction with these groups still Visible, because the
                // collapse block below never runs.
                this.LaserRadarMenuVisibility = Visibility.Visible;
                this.RapidScanMenuVisibility = Visibility.Visible;
                this.RobotMenuVisibility = Visibility.Visible;
                this.TrackerMenuVisibility = Visibility.Visible;
                this.LaserTrackerMenuVisibility = Visibility.Visible;
                this.IscanMenuVisibility = Visibility.Visible;
                this.STSMenuVisibility = Visibility.Visible;
                this.VProbeMenuVisibility = Visibility.Visible;
                this.IscanEmcMenuVisibility = Visibility.Visible;
                this.RobotStopVisibility = Visibility.Visible;
                this.IscanMenuVisibility = Visibility.Visible;
                this.STSMenuVisibility = Visibility.Visible;
                this.VProbeMenuVisibility = Visibility.Visible;
                this.ProGageMenuVisibility = Visibility.Visible;
                this.IScanMenuVisibility = Visibility.Visible;
                this.OtherInstrumentsMenuVisibility = Visibility.Visible;
                this.PLCInstrumentGroupMenuVisibility = Visibility.Visible;
                this.SPCInstrumentGroupMenuVisibility = Visibility.Visible;
                this.LinearRailInstrumentGroupMenuVisibility = Visibility.Visible;
                this.I360HeadInstrumentGroupMenuVisibility = Visibility.Visible;
                this.EngineeringVisibility = Visibility.Visible;
                #endregion
                // Set outside the collapse block, and the inner try never collapses it, so it
                // stays Visible after construction.
                this.SoftwareTeamDevelopmentVisibility = Visibility.Visible;
                // The license event is static. This instance stays subscribed, and therefore
                // reachable from it, for as long as the handler is attached; each update goes to
                // EnableDisableUI.
                MeasurePro.LicenseHandle.APILicense.LicenseUpdateEvent += new LicenseHandle.LicenseUpdateDelegate(APILicense_LicenseUpdateEvent);

                GetGPUInfoString();
                // Records the managed thread ID of the thread running the constructor, so other
                // code can later tell whether it is on that same thread.
                MainThreadID = System.Threading.Thread.CurrentThread.ManagedThreadId;
                // Each connection button starts in its not-connected form: a connect icon, the
                // Connect label and its ButtonConnect flag set to true. The image paths are
                // relative.
                this.RSConnectionImage = @"..\Images\RibbonIcons\RapidScanTab\ConnectRS.png";
                this.RSConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.RsButtonConnect = true;
                this.RobotConnectionImage = @"..\Images\RibbonIcons\RobotTab\connect.png";
                this.RobotConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.RobotButtonConnect = true;
                this.TrackerConnectionImage = @"..\Images\RibbonIcons\RadianTab\connect.png";
                this.LaserTrackerConnectionImage = @"..\Images\RibbonIcons\RadianTab\connect.png";
                this.TrackerConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.LaserTrackerConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.RadianProHeader = MeasurePro.Properties.Resources.RadianPro;
                this.RadianPlusHeader = MeasurePro.Properties.Resources.RadianPlus;
                this.iLTHeader = MeasurePro.Properties.Resources.iLT;
                this.TrackerButtonConnect = true;
                // Unlike the other labels, this one and the teach-mode label are literal English
                // strings rather than resource strings, so they do not follow the UI language.
                this.IScanEmcConnectionImage = @"..\Images\ConnectTracker.png";
                this.IScanEmcConnectionLabel = "Connect Devices";
                this.IScanEmcButtonConnect = true;
                this.DefaultTeachLabel = "Normal Mode";
                // The diagnostics panel, the colour bar and the warning start hidden.
                this.RsDiagVisibility = Visibility.Collapsed;
                this.ColorBarVis = Visibility.Collapsed;
                this.RSWarningVisibility = Visibility.Collapsed;
                this.PLCConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.PLCConnectionImage = @"..\Images\RibbonIcons\OtherInstrumentsTab\PLCInstrument\connect.png";
                this.SPCConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.SPCConnectionImage = @"..\Images\RibbonIcons\OtherInstrumentsTab\SPCInstrument\connect.png";
                this.LinearRailConnectionImage = @"..\Images\RibbonIcons\OtherInstrumentsTab\LinearRailInstrument\connect.png";
                this.LinearRailConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.ProGageConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.ProGageConnectionImage = @"..\Images\RibbonIcons\RadianTab\connect.png";
                this.ProGageContinuousProbingLabel = MeasurePro.Properties.Resources.StartContinuousProbing;
                this.ProGageScanLabel = MeasurePro.Properties.Resources.StartScan;
                this.I360HeadConnectionImage = @"..\Images\RibbonIcons\OtherInstrumentsTab\I360HeadInstrument\connect.png";
                this.I360HeadConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.IScanConnectionLabel = MeasurePro.Properties.Resources.Connect;
                this.IScanConnectionImage = @"..\Images\RibbonIcons\RadianTab\connect.png";
                this.IScanScanLabel = MeasurePro.Properties.Resources.StartScan;
                this.IScanMarkPointsVisible = false;

                // MainWin and MainWinM are assigned before InitializeBinding and before the
                // sub-models are built, so any of them that reach back to the window or the model
                // during their own construction find these set.
                MainWin = mainWin;
                MainWinM = this;
                this.ShortcutsHandleM = new ShortcutsHandleM();
                // Runs before FeaturesModel, TreeModel, ScriptHandle and the other models below
                // are created. Calls it makes, such as GetAllModel, UnitsChanged and
                // PrecisionChanged, therefore run while this constructor has not yet assigned
                // those models; moving this call changes what they see.
                InitializeBinding();
                // Each sub-model is handed this instance so it can reach shared state and the
                // window.
                this.FeaturesModel = new FeaturesModel(this);
                this.FeatureProbingModel = new FeatureProbingModel(this);
                ConstructFeaturesModel = new ConstructFeaturesModels(this);
                GDTModel = new GDTModel(this);
                this.TreeModel = new TreeModel(this);
                this.ScriptHandle = new ScriptHandle(this);
                CompactModeViewModel = new CompactModeViewModel(this);
                // The API and WCF hosts are started only after the feature, GDT, tree and script
                // models exist, so requests arriving through them can reach those models.
                MeasurePro.Communication.APICommunication.APIStartUp.InitAPI(this);
                MeasurePro.Communication.WcfCommunication.MeasureProWcfApiComm.InitCommHost(this);
                StartStopIScanChecked = false;
                // The red status colours match the not-connected buttons set up above.
                RapidScanColor = "Red";
                RobotColor = "Red";
                LinearRailConnectionStatusColor = "Red";
                RobotConnection = MeasurePro.Properties.Resources.RobotCaps;
                // Failures in this inner block are logged here, and EnableUI and the visualiser
                // font below are still set.
                try
                {
                    RobotControl = null;
                    this.shortcutsDialog = null;
                    #region Disable UI while license is invalid
                    // Collapses every instrument group made visible at the top.
                    // SoftwareTeamDevelopmentVisibility is the only one of those first settings
                    // left Visible. The groups stay collapsed until internal mode below or a later
                    // license update through EnableDisableUI shows them again.
                    this.RapidScanMenuVisibility = Visibility.Collapsed;
                    this.RobotMenuVisibility = Visibility.Collapsed;
                    this.TrackerMenuVisibility = Visibility.Collapsed;
                    this.LaserTrackerMenuVisibility = Visibility.Collapsed;
                    this.IscanMenuVisibility = Visibility.Collapsed; ;
                    this.STSMenuVisibility = Visibility.Collapsed;
                    this.VProbeMenuVisibility = Visibility.Collapsed;
                    this.LaserRadarMenuVisibility = Visibility.Collapsed;
                    this.IscanEmcMenuVisibility = Visibility.Collapsed;
                    this.RobotStopVisibility = Visibility.Collapsed;
                    this.EngineeringVisibility = Visibility.Collapsed;
                    this.IscanMenuVisibility = Visibility.Collapsed;
                    this.STSMenuVisibility = Visibility.Collapsed;
                    this.VProbeMenuVisibility = Visibility.Collapsed;
                    this.ProGageMenuVisibility = Visibility.Collapsed;
                    this.IScanMenuVisibility = Visibility.Collapsed;
                    this.OtherInstrumentsMenuVisibility = Visibility.Collapsed;
                    this.PLCInstrumentGroupMenuVisibility = Visibility.Collapsed;
                    this.SPCInstrumentGroupMenuVisibility = Visibility.Collapsed;
                    this.LinearRailInstrumentGroupMenuVisibility = Visibility.Collapsed;
                    this.I360HeadInstrumentGroupMenuVisibility = Visibility.Collapsed;
                    // The user-enable check for the linear rail also starts off, along with its
                    // hidden group.
                    this.LinearRailEnableUserChecked = false;
                    #endregion
                    // In internal mode only these three groups are shown again before
                    // EnableAPIInternalMode runs, and the engineering registry options are not
                    // read. Otherwise the registry is read and all groups stay collapsed.
                    if (MainWindow.APIInternalMode)
                    {
                        this.IscanMenuVisibility = Visibility.Visible; ;
                        this.STSMenuVisibility = Visibility.Visible;
                        this.VProbeMenuVisibility = Visibility.Visible;
                        EnableAPIInternalMode();
                    }
                    else
                    {
                        ReadEngineeringOptionsRegistry();
                    }
                    // A static event: any code raising UpdateBottomMessageEvent changes this
                    // window's bottom message through MainWindowM_UpdateBottomMessageEvent.
                    MeasureProUtilities.UpdateBottomMessageEvent += new UpdateBottomMessageDelegate(MainWindowM_UpdateBottomMessageEvent);
                    // Hiding passes CancelEventArgs, so CloseFilterWindow can cancel the hide of
                    // the filter pane.
                    MainWin.FilterContent.Hiding += new EventHandler<System.ComponentModel.CancelEventArgs>(CloseFilterWindow);
                    // The script function list, the auto-save timer and the instrument statuses
                    // are set up last. A failure in any of them skips the ones after it but not
                    // the code after the inner catch.
                    InitializeScriptFunctionsList();
                    SetAutoSaveFrequencyTimer();
                    InitializeInstConnectionStatuses();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
                // Reached even when the inner try failed, because that failure is caught above. It
                // is not reached if the outer try threw first.
                this.EnableUI = true;
                VizStepsContentFontForeground = System.Windows.Media.Brushes.LightGoldenrodYellow;
                VizStepsContentSize = 16;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        #endregion

        #region License Update
        /// <summary>
        /// Passes the new license validity straight to EnableDisableUI, which decides which menus
        /// to show or hide. Exceptions are logged here so they do not reach the code that raised
        /// the license event.
        /// </summary>
        private void APILicense_LicenseUpdateEvent(LicenseUpdate e)
        {
            try
            {
                EnableDisableUI(e.LicenseValid);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// A first-chance handler runs for every exception as it is thrown, including ones that are
        /// caught later, so anything subscribed to it logs all of them. The constructor does not
        /// subscribe it.
        /// </summary>
        private void CurrentDomain_FirstChanceException(object sender, System.Runtime.ExceptionServices.FirstChanceExceptionEventArgs e)
        {
            LogError.logger.Error("Exception Message: " + e.Exception.Message);
            LogError.logger.Error("Exception Stack Trace: " + e.Exception.StackTrace);
        }
        #endregion

        /// <summary>
        /// Unpacks the event arguments into ChangeBottomMessage: the message, the status-bar
        /// message and whether to clear the timer.
        /// </summary>
        private void MainWindowM_UpdateBottomMessageEvent(object sender, ChangeBottomMessageArgs e)
        {
            try
            {
                ChangeBottomMessage(e.Message, e.StatusBarMessage, e.ClearTimer);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #region Feature Measure Event Methods
        /// <summary>
        /// Method that handles the addition of a new point via PPF to be fit
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="name"></param>
        public void AddProbingItemEvent(object sender, string name)
        {
            try
            {
                // Points are taken only while the feature probing control reports that probing has
                // begun; at any other time the point name is ignored.
                if (MainWin.FeatureWindow.GetFeatureProbeUserControl().ProbingBegun)
                {
                    // Every new point refits the feature using all the names collected so far. For
                    // example, the third point brings FittingInfo.Count to 3, triggers a fit over
                    // three points and sets the displayed count to "3".
                    FeatureProbingModel.FittingInfo.Add(name);
                    FeatureProbingModel.Fit();
                    this.PointCloudCountVisibility = Visibility.Visible;
                    this.PointCloudCount = FeatureProbingModel.FittingInfo.Count.ToString();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Method that deals with locking and unlocking the laser tracker for PPF capture
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        public void TrackerLockedOnEvent(object sender, EventArgs e)
        {
            try
            {
                // Lock-on changes matter only during probing; outside it the event is ignored.
                if (MainWin.FeatureWindow.GetFeatureProbeUserControl().ProbingBegun)
                {
                    // Only a LaserTrackerHandle sender is accepted, because its DisplayName tells
                    // the probing model which tracker changed; any other sender is logged as a
                    // warning.
                    LaserTrackerHandle tracker = sender as LaserTrackerHandle;
                    if (tracker != null)
                    {
                        FeatureProbingModel.TrackerLockOnChange(tracker.DisplayName);
                    }
                    else
                    {
                        LogError.logger.Warn("Sender Is Not LasertTracker");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Bindings

        #region Commands Initialize 
        /// <summary>
        /// Creates the command objects that the window's controls bind to, resets the display
        /// state, and finally calls each ribbon tab's own binding initializer.
        /// </summary>
        private void InitializeBinding()
        {
            try
            {
                // Most commands here only pass a fixed name, and sometimes an argument array, to
                // ExecuteUICommand, so the text of each string decides which action runs.
                _SelectNoneCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Select None");
                });
                _ResetTeachCommand = new DelegateCommand(() =>
                {
                    // Arguments are sent as an object array, even for a single value such as this
                    // false flag.
                    ExecuteUICommand("LT Reset Teach", new List<object>() { false }.ToArray());
                });
                // Auto measure can run only when RobotProgramText is not empty; an empty or null
                // program disables the command.
                _AutoMeasureCommand = new DelegateCommand(() => { AutoMeasure(); }, nameof(AutoMeasure), () => !String.IsNullOrEmpty(this.RobotProgramText));
                _AbortAutoMeasureCommand = new DelegateCommand(() => { AbortAutoMeasure(); }, nameof(AbortAutoMeasure));
                // Despite its "CheckAllParts" label, this command runs AddPart(false).
                _CheckAllPartsCommand = new DelegateCommand(() => { AddPart(false); }, "CheckAllParts");
                _CheckTrackerTeachCommand = new DelegateCommand(() => { CheckTrackerTeach(false); });
                _ShowLicenseDialogCommandShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Open License Menu");
                });
                _ShowSupportLicenseDialogCommandShortcut = new DelegateCommand(() => { ShowSupportLicenseDialogCommandShortcutFunc(); });
                _GPUInfoCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("GPU Info");
                });
                _ImportAllData = new DelegateCommand(() => { ImportAllDataFunc(); });
                _ImportPointCloudCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Import Pointcloud", new List<object>() { "" }.ToArray());
                });
                _ImportCADCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Import CAD Model", new List<object>() { "" }.ToArray());
                });
                _ImportRobotModelCommand = new DelegateCommand(() => { ImportRobotModel(); }, nameof(ImportRobotModel));
                _ImportPhotoGrammetryCommand = new DelegateCommand(() => { ImportPhotoGrammetry(""); }, nameof(ImportPhotoGrammetry));
                _FitViewCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Fit View");
                });
                _MPSettingsCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Open MeasurePro Settings Menu");
                });
                _DeletePointCommand = new DelegateCommand(() => { DeleteAllParts(); }, nameof(DeleteAllParts));
                _RestoreWindowsCommand = new DelegateCommand(() => { RestoreWindows(); });
                _ExitCurrentMode = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Exit Current Mode", new List<object>() { false }.ToArray());
                });

                // Both test commands run TestFunc2; only the first one has a name.
                _Test1Command = new DelegateCommand(() => TestFunc2(), "SerialTest");
                _Test2Command = new DelegateCommand(() => TestFunc2());
                // Called after the command fields above exist, with this instance, so the command
                // manager is given the model while its commands are in place.
                MeasureProCommandManager.GetAllModel(this);
                // The scan device status starts as Normal.
                RapidScanUtility.appStatus = DeviceStatusCode.Normal;
                this.NewPartGuideVisibility = Visibility.Collapsed;
                this.CalibrationGuideVisibility = Visibility.Collapsed;
                ShowInstumentDRO = false;
                this.TipAnimationVis = Visibility.Collapsed;
                this.TipTextVis = Visibility.Visible;
                this.MainMesLogVisibility = Visibility.Collapsed;
                // "+" is the toggle text shown while the main message log is collapsed.
                this.MainMesToggleInfo = "+";
                this.RbtDragVisibility = Visibility.Collapsed;

                this.PointCloudCountVisibility = Visibility.Collapsed;
                // The point count is a display string; it starts at "0" and is replaced in
                // AddProbingItemEvent with the number of fitted points.
                this.PointCloudCount = "0";
                this.MainMesLogs = "";

                // The simulated robot models start as an empty dictionary keyed by integer;
                // curSimRobotIdx is set to -1 further down.
                this.RobotSimModel = new Dictionary<int, MpRobotModel>();

                _HoopsDebugInfo = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Hoops Debug Info");
                });
                _CartesianOrSphericalRTGridToggleCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Switch Cartesian/Spherical", new List<object>() { false }.ToArray());
                });
                _OpenInformationCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Information Menu");
                });
                _FrameIncreaseSizeCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Increase Frame Size");
                });
                _FrameDecreaseSizeCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Decrease Frame Size");
                });
                _OpenThirdPartySoftwaresCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Open Thirdparty Software");
                });
                _ToggleTrueColorKeyBoardShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("True Color Toggle Shortcut");
                });
                _ToggleVisibilityAutoCADFeaturesShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Toggle CAD Feature Visibility");
                });
                _ToggleVisibilityAutoCADFeaturesSphereShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Toggle CAD Sphere Feature Visibility");
                });
                _ToggleVisibilityAutoCADFeaturesCircleShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Toggle CAD Circle Feature Visibility");
                });
                _ToggleVisibilityAutoCADFeaturesCylinderShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Toggle CAD Cylinder Feature Visibility");
                });
                _ToggleVisibilityAutoCADFeaturesConeShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Toggle CAD Cone Feature Visibility");
                });
                _ShowScanablePartOnCADCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Show Scannable Part On CAD");
                });
                _ShowOrHideAnnotationShortcut = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Toggle Annotation Shortcut");
                });
                _RecentFilesListClearAllCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Clear Recent Files");
                });
                _LoadRecentFilesCommand = new DelegateCommand(() =>
                {
                    // Loading recent files passes index 0 as its only argument.
                    ExecuteUICommand("Load Recent Files", new List<object>() { 0 }.ToArray());
                });
                _OpenTempAutoSaveDirectoryCommand = new DelegateCommand(() => { OpenTempAutoSaveDirectoryCommandFunc(); });
                _ResetLoadingPopUPCommand = new DelegateCommand(() => { ResetLoadingPopUPCommandFunc(); });
                _OpenParameterDirectoryCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Open Parameter Directory");
                });
                _MuteSoundsCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Mute Sounds");
                });
                _ConnectPLCCommand = new DelegateCommand(() =>
                {
                    // The PLC and SPC connect buttons pass ConnectionType.Toggle rather than an
                    // explicit connect or disconnect value.
                    ExecuteUICommand("PLC Connection", new List<object>() { API.Globals.ConnectionType.Toggle }.ToArray());
                });
                _PLCSettingCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("PLC Settings Menu");
                });
                _ConnectSPCCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("SPC Connection", new List<object>() { API.Globals.ConnectionType.Toggle }.ToArray());
                });
                _SPCSettingCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("SPC Settings Menu");
                });
                // Run after the commands exist so that the values derived from units and precision
                // are set before the per-tab initializers below.
                UnitsChanged();
                PrecisionChanged();
                this.LDTaskInfoWindow = null;
                this.LaserTrackerJogDataWindow = null;
                this.curSimRobotIdx = -1;

                // Unit_ starts at 0 and the robot power label offers "Power On".
                this.Unit_ = 0;
                this.PowerOnOffRobot = "Power On";
                _TestingButton = new DelegateCommand(() => TestingButtonFunction());
                _TestingButton2 = new DelegateCommand(() => TestingButtonFunction2());
                _DumpVisualizerSegmentKeys = new DelegateCommand(() => DumpVisualizerSegmentKeysFunc());
                ScriptRecrordingInProgressVisibility = System.Windows.Visibility.Collapsed;
                ScriptRecrordingStatusButtonVisibility = System.Windows.Visibility.Collapsed;
                _HideLoadingAnimation = new DelegateCommand(() => { HideLoadingAnimationCommand(); });
                // The project window starts selected, not the script window.
                this.ProjectWindowSelected = true;
                this.ScriptWindowSelected = false;
                LRModeChangeLabel = MeasurePro.Properties.Resources.ModeIdle;
                LRModeChangeImage = @"..\Images\RibbonIcons\LadarTab\idle.png";
                // The selected calibration index is stored as the string "1", not a number.
                this.CalibIndexSelected = "1";
                VizOverlayContentVis = Visibility.Collapsed;
                ExitCurrentModeVisibility = Visibility.Collapsed;
                SelectionModeVisibility = Visibility.Collapsed;
                SelectionModeChecked = false;
                this.OfflineSimulationVisibility = Visibility.Collapsed;
                this.WelleraPLCInstrumentVisibility = Visibility.Collapsed;
                // The configuration file is read here; the Wellera PLC instrument stays collapsed
                // unless its flag is exactly true.
                if (MeasurePro.DialoguesModels.MeasureProSetting.ReadConfigurationFile().EnableWelleraPLCInstrument == true)
                {
                    this.WelleraPLCInstrumentVisibility = Visibility.Visible;
                }
                // The per-tab initializers run last, in this order, after the shared state above
                // is set. Because one try covers the whole method, an exception in any of them
                // skips every initializer after it.
                InitializeBindingLD();
                InitializeBindingLT();
                InitializeBindingRB();
                InitializeBindingRS();
                InitializeBindingLR();
                InitializeBindingi360();
                InitializeBindingProgage();
                InitializeBindingiScanLite();
                InitializeBindingHome();
                InitializeBindingView();
                InitializeBindingScripting();
                InitializeBindingInspection();
                InitializeBindingDataAlignment();
                InitializeBindingReport();
                InitializeBindingMiscellaneous();
                InitializeBindingHelp();
                InitializeBindingDevelopment();
            }
            catch (Exception ex)
            {
                // The catch keeps the constructor running after a binding failure; any command not
                // created before the exception remains unset.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
        #endregion
    }
}
