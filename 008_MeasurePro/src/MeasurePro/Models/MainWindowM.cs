/*
 * Keeps the state of the main window model: a connection flag per instrument, label and image
 * strings and Visibility values for menus, panels and status indicators, one command field per
 * menu or toolbar action, links to the other models and views the window uses, and static events
 * that report unit, precision, coordinate-system and instrument-connection changes. Nothing here
 * runs by itself. Until a constructor or method of the class assigns them, the fields hold their
 * CLR defaults: false, 0, null, and Visibility.Visible, whose underlying value is 0. Because the
 * class is partial, all of its parts share this one set of fields. The static events belong to the
 * type rather than to an instance, so one subscription hears a raise from any instance.
 */
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.Views;
using System.Collections.Generic;
using System.IO.Compression;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Media;

namespace MeasurePro.Models
{
    /// <summary>
    /// This part of MainModel class routines the commands and properties that will be used
    /// to manage the Main Window State. (connect, disconnect, import/export/reconstruct data, etc.)
    /// </summary>
    public partial class MainWindowM : WithNotification
    {
        #region Fields

        /// <summary>
        /// Private flag for the Rs connect button; like the other bool fields it is false when the
        /// object is built and changes only when code in this class assigns it.
        /// </summary>
        private bool RsButtonConnect;
        private bool RobotButtonConnect;
        private bool TrackerButtonConnect;
        /// <summary>
        /// Unlike its private neighbours, this flag is a public field. Outside code can read and
        /// overwrite it directly, and such a write runs no code in the class, so nothing is
        /// notified of the change.
        /// </summary>
        public bool LrButtonConnect;
        private bool IScanEmcButtonConnect;
        /// <summary>
        /// Also a public field, so it shares the rule above: a direct write from outside bypasses
        /// any logic the class would run when the value changes.
        /// </summary>
        public bool IScanScanning;
        /// <summary>
        /// Public int that starts at 0. Its declaration puts no limit on its range, so any bounds
        /// check lies with the code that reads it.
        /// </summary>
        public int curSimRobotIdx;
        /// <summary>
        /// Public int named with a trailing underscore; it starts at 0 and can be written from
        /// outside the class with no checks.
        /// </summary>
        public int Unit_;
        /// <summary>
        /// Being readonly, it can be assigned only in a field initializer or in a constructor of
        /// this class. No initializer is given here, so its value is set during construction and
        /// cannot change after that.
        /// </summary>
        private readonly int MainThreadID;
        /// <summary>
        /// The connection indicators come as an image string and a label string for each
        /// instrument. Strings start as null, so a read before the first assignment gets null, not
        /// an empty string.
        /// </summary>
        private string _RSConnectionImage;
        private string _RSConnectionLabel;
        private string _RobotConnectionImage;
        private string _RobotConnectionLabel;
        private string _TrackerConnectionImage;
        private string _LaserTrackerConnectionImage;
        private string _TrackerConnectionLabel;
        private string _LaserTrackerConnectionLabel;
        /// <summary>
        /// Header text for three instrument kinds, held as strings. Each stays null until assigned.
        /// </summary>
        private string _RadianProHeader;
        private string _RadianPlusHeader;
        private string _iLTHeader;
        private string _IScanEmcConnectionLabel;
        private string _IScanEmcConnectionImage;
        /// <summary>
        /// The main window message and its colour are both stored as strings. By contrast,
        /// _VizStepsContentFontForeground further down holds an actual Brush object.
        /// </summary>
        private string _MainWinMessage;
        private string _MessageColor;
        /// <summary>
        /// A group index stored as a string, not a number, so no numeric range applies to it here.
        /// </summary>
        private string _GroupIndex;
        /// <summary>
        /// System.Windows.Visibility has three values: Visible, Hidden and Collapsed. Hidden keeps
        /// the element's layout space, while Collapsed gives it up. An unassigned field of this
        /// type reads Visible, because that member's value is 0.
        /// </summary>
        private System.Windows.Visibility _InstrumentVis;
        private System.Windows.Visibility _RobotVis;
        private System.Windows.Visibility _TrackerVis;
        private System.Windows.Visibility _VizOverlayContentVis;
        private System.Windows.Visibility _ToolVis;
        private System.Windows.Visibility _LoadVisibility;
        /// <summary>
        /// One Visibility field per instrument menu. Each reads Visible until assigned, so showing
        /// only some menus depends on the others being set to Hidden or Collapsed.
        /// </summary>
        private System.Windows.Visibility _RapidScanMenuVisibility;
        private System.Windows.Visibility _RobotMenuVisibility;
        private System.Windows.Visibility _TrackerMenuVisibility;
        private System.Windows.Visibility _LaserTrackerMenuVisibility;
        private System.Windows.Visibility _IscanMenuVisibility;
        private System.Windows.Visibility _STSMenuVisibility;
        private System.Windows.Visibility _VProbeMenuVisibility;
        private System.Windows.Visibility _LaserRadarMenuVisibility;
        private System.Windows.Visibility _IscanEmcMenuVisibility;
        /// <summary>
        /// Visibility of the robot stop control and of the main message log. Like the other
        /// Visibility fields, both start as Visible.
        /// </summary>
        private System.Windows.Visibility _RobotStopVisibility;
        private System.Windows.Visibility _MainMesLogVisibility;
        /// <summary>
        /// Show and enable flags for the Rs and robot parts of the window. Each starts false.
        /// </summary>
        private bool _RSShow;
        private bool _RobotShow;
        private bool _AccInfoShow;
        private bool _RapidScanEnable;
        private bool _RobotEnable;
        /// <summary>
        /// Checked states for toggle items such as teach mode, repeat test, the two guides, script
        /// repeat and script recording. Every one starts unchecked (false).
        /// </summary>
        private bool _TeachModeChecked;
        private bool _RepeatTestChecked;
        private bool _NewPartGuideChecked;
        private bool _CalibGuideChecked;
        private bool _CalibIxteVioChecked;
        private bool _RepeatScript;
        private bool _RecordScript;
        private bool _MainMesLogChecked;
        private bool _GeometryControlsVisible;
        /// <summary>
        /// The selected length unit is kept here as a string. It is a separate field from the
        /// enum-typed _LengthSelectedValue below, so assigning one leaves the other unchanged.
        /// </summary>
        private string _LengthUnitSelected;
        /// <summary>
        /// Connection text and colour pairs for the rapid scan and the robot, followed by status
        /// colours for the linear rail, ProGage, I360 and IScan. All are strings, null until set.
        /// </summary>
        private string _RapidScanConnection;
        private string _RapidScanColor;
        private string _RobotConnection;
        private string _RobotColor;
        private string _LinearRailConnectionStatusColor;
        private string _ProGageConnectionStatusColor;
        private string _I360ConnectionStatusColor;
        private string _IScanConnectionStatusColor;
        /// <summary>
        /// Text for the default teach label and for the robot power on/off control.
        /// </summary>
        private string _DefaultTeachLabel;
        private string _PowerOnOffRobot;
        private bool _LRFlashLight;
        /// <summary>
        /// The main message log text, an int focus value that starts at 0, and the toggle-info text
        /// for the log panel.
        /// </summary>
        private string _MainMesLogs;
        private int _MainMesLogsFocus;
        private string _MainMesToggleInfo;
        /// <summary>
        /// A string that selects between Cartesian and spherical for the real-time grid. No enum
        /// restricts it, so any text can be stored.
        /// </summary>
        private string _CartesianOrSphericalRTGrid;
        /// <summary>
        /// Index of the left data pane, starting at 0, plus two flags for whether the project
        /// window or the script window is selected.
        /// </summary>
        private int _LeftDataPaneIndex;
        private bool _ProjectWindowSelected;
        private bool _ScriptWindowSelected;
        private string _ILTConnection;
        private string _ILTColor;
        /// <summary>
        /// Declared with the type API.Globals.TemperatureUnitType. The fully qualified name ties it
        /// to that namespace whatever other namespaces are imported. An unassigned enum field holds
        /// the member whose value is 0.
        /// </summary>
        private API.Globals.TemperatureUnitType _LengthSelectedValue;
        /// <summary>
        /// Command fields start here. Each one is null until the class assigns it, so reading one
        /// earlier yields null rather than a command object.
        /// </summary>
        private DelegateCommand _HelpCommand;
        private DelegateCommand _ConnectAllInstrumentsCommand;
        private DelegateCommand _ImportAllData;
        private DelegateCommand _ImportPointCloudCommand;
        private DelegateCommand _ImportCADCommand;
        private DelegateCommand _ImportRobotModelCommand;
        private DelegateCommand _ImportPhotoGrammetryCommand;
        private DelegateCommand _NewProjectCommand;
        private DelegateCommand _OpenProjectCommand;
        private DelegateCommand _SaveProjectCommand;
        private DelegateCommand _SaveProjectAsCommand;
        private DelegateCommand _ProjectSettingsCommand;
        /// <summary>
        /// Commands for the Rs group: capture, connect, settings, three reconstruction modes,
        /// photogrammetry testing, get position and diagnostics.
        /// </summary>
        private DelegateCommand _RSCaptureCommand;
        private DelegateCommand _RSConnectCommand;
        private DelegateCommand _RSSettingCommand;
        private DelegateCommand _RSReconstructAloneCommand;
        private DelegateCommand _RSReconstructIxtevioCommand;
        private DelegateCommand _RSRecontructPhotogrammetryCommand;
        private DelegateCommand _RSPhotoGrammetryTestingCommand;
        private DelegateCommand _RSGetPosCommand;
        private DelegateCommand _RSDiagCommand;
        /// <summary>
        /// Robot commands covering connection, settings, real-time data, motion, program control,
        /// frame and joint queries, emergency stop and power.
        /// </summary>
        private DelegateCommand _ConnectRobotCommand;
        private DelegateCommand _RobotSettingCommand;
        private DelegateCommand _RobotRealTimeDataCommand;
        private DelegateCommand _RobotGoHomeCommand;
        private DelegateCommand _RobotStepRunCommand;
        private DelegateCommand _RobotStartProgramCommand;
        private DelegateCommand _GetRobotFrameCommand;
        private DelegateCommand _GetRobotJointsCommand;
        private DelegateCommand _GetRobotLocRotCommand;
        private DelegateCommand _RobotEmergencyStopCommand;
        private DelegateCommand _RobotLoadProgramCommand;
        /// <summary>
        /// Robot program loading has three fields of three different command types: DelegateCommand
        /// above, then RelayCommand and DelegateCommandTest. They are separate objects, so
        /// assigning or running one does not affect the other two.
        /// </summary>
        private RelayCommand _RobotLoadProgramCommandTest;
        private DelegateCommandTest _RobotLoadProgramCommandTest2;
        private DelegateCommand _RobotStopRunningProgramCommand;
        private DelegateCommand _RobotPowerOnCommand;
        private DelegateCommand _RobotPowerOffCommand;
        /// <summary>
        /// Tracker commands: connect, the two Radian connect variants with a shared disconnect,
        /// home, camera search on and off, virtual level, modes, settings, measure, diagnostics and
        /// jog.
        /// </summary>
        private DelegateCommand _TrackerConnectCommand;
        private DelegateCommand _RadianDisconnectCommand;
        private DelegateCommand _RadianProConnectCommand;
        private DelegateCommand _RadianPlusConnectCommand;
        private DelegateCommand _TrackerHomeCommand;
        private DelegateCommand _EnableSingleSMRCameraSearchCommand;
        private DelegateCommand _DisableSingleSMRCameraSearchCommand;
        private DelegateCommand _VirtualLevelCommand;
        private DelegateCommand _VirtualLevelPlaneCommand;
        private DelegateCommand _StartIxteVioCommand;
        private DelegateCommand _TrackerTeachModeCommand;
        private DelegateCommand _TrackerNormalModeCommand;
        private DelegateCommand _TrackerSettingsCommand;
        private DelegateCommand _TrackerMeasureCommand;
        private DelegateCommand _TrackerDiagnosticCommand;
        private DelegateCommand _TrackerJogCommand;
        /// <summary>
        /// Probing and scanning start and stop commands. Each start has its own field, distinct
        /// from its matching stop, so the two are created and assigned independently.
        /// </summary>
        private DelegateCommand _StartProbing;
        private DelegateCommand _StopProbing;
        private DelegateCommand _StartDynSMRSpatialProbing;
        private DelegateCommand _StartSMRStableDataCollectionCommand;
        private DelegateCommand _StopSMRStableDataCollectionCommand;
        private DelegateCommand _StartIScanCommand;
        private DelegateCommand _StopIScanCommand;
        private DelegateCommand _StartIProbeContinuousCommand;
        private DelegateCommand _StartIProbeSingleCommand;
        private DelegateCommand _GetIProbeSingleCommand;
        private DelegateCommand _StartvProbeContinous;
        private DelegateCommand _StartvProbeScan;
        private DelegateCommand _vProbeCal;
        private DelegateCommand _StopIProbeCommand;
        private DelegateCommand _IScanSingleTriggerCommand;
        private DelegateCommand _StartIScanSoftTriggerCommand;
        /// <summary>
        /// Commands for the IScanEmc device: connect, start, stop and settings. Its connect flag
        /// and label and image strings are declared near the top of the field list.
        /// </summary>
        private DelegateCommand _IScanEmcConnectCommand;
        private DelegateCommand _StartIScanEmcCommand;
        private DelegateCommand _StopIScanEmcCommand;
        private DelegateCommand _IScanEmcSettingsCommand;
        /// <summary>
        /// Laser tracker commands. They are declared separately from the Tracker commands above, so
        /// the two groups do not share command objects.
        /// </summary>
        private DelegateCommand _LaserTrackerConnectCommand;
        private DelegateCommand _LaserTrackerHomeCommand;
        private DelegateCommand _LaserTrackerSettingsCommand;
        private DelegateCommand _LaserTrackerVirtualLevelCommand;
        private DelegateCommand _LaserTrackerVirtualLevelPlaneCommand;
        private DelegateCommand _LaserTrackerixteVioCommand;
        private DelegateCommand _LaserTrackerDiagnosticCommand;
        private DelegateCommand _LaserTrackerJogCommand;
        private DelegateCommand _LaserTrackerCameraSearchCommand;
        private DelegateCommand _DisableLaserTrackerCameraSearchCommand;
        private DelegateCommand _EnableLaserTrackerCameraSearchCommand;
        private DelegateCommand _LaserTrackerSinglePointMeasureCommand;
        private DelegateCommand _LaserTrackerStopProbingCommand;
        private DelegateCommand _LaserTrackerTemporalProbingCommand;
        private DelegateCommand _LaserTrackerSpacialProbingCommand;
        private DelegateCommand _LaserTrackerStableProbingCommand;
        private DelegateCommand _LaserTrackerFSBSCheck;
        private DelegateCommand _LaserTrackerQVC;
        private DelegateCommand _LaserTrackerWirelessConfiguration;
        private DelegateCommand _LaserTrackerStartSTSDynamicCommand;
        private DelegateCommand _LaserTrackerStopSTSDynamicCommand;
        private DelegateCommand _LaserTrackerStartStopSTSDynamicCommand;
        private DelegateCommand _LaserTrackerSTSSinglePointCommand;
        private DelegateCommand _LaserTrackerTriggerSinglePointProbeCommand;
        private DelegateCommand _LaserTrackerStartStopProbeContiProbingCommand;
        private DelegateCommand _LaserTrackerStartStopProbeScanCommand;
        private DelegateCommand _LaserTrackerProbeIFCCommand;
        private DelegateCommand _LaserTrackeriScan3DStartStopScanningCommand;
        /// <summary>
        /// Pipe reconnect, teach resets, part and step ID changes, system setup, and automatic
        /// measurement along with its abort.
        /// </summary>
        private DelegateCommand _ReconnectPipeCommand;
        private DelegateCommand _ResetTeachCommand;
        private DelegateCommand _TubeResetTeachCommand;
        private DelegateCommand _ChangePartIDCommand;
        private DelegateCommand _ChangeStepIDCommand;
        private DelegateCommand _SystemSetupCommand;
        private DelegateCommand _AutoMeasureCommand;
        private DelegateCommand _AbortAutoMeasureCommand;
        private DelegateCommand _CheckAllPartsCommand;
        private DelegateCommand _CheckTrackerTeachCommand;
        /// <summary>
        /// Script commands: run, run one line, save, load, offline run, stop and settings.
        /// </summary>
        private DelegateCommand _RunScriptCommand;
        private DelegateCommand _RunOneLineScriptCommand;
        private DelegateCommand _SaveScriptCommand;
        private DelegateCommand _LoadScriptCommand;
        private DelegateCommand _OfflineScriptCommand;
        private DelegateCommand _StopScriptCommand;
        private DelegateCommand _ScriptSettingsCommand;
        /// <summary>
        /// Calibration commands for automatic calibration, capture, reconstruction, single-point
        /// and board measurement, extension tube measurement and the related calculation steps.
        /// </summary>
        private DelegateCommand _AutoCalibCommand;
        private DelegateCommand _CalibCaptureCommand;
        private DelegateCommand _CalibReconstructCommand;
        private DelegateCommand _CalibMeasureSinglePointCommand;
        private DelegateCommand _CalibrationResetIndexAndDirectory;
        private DelegateCommand _CalibBoardMeasureCommand;
        private DelegateCommand _CalibExtTubeMeasureCommand;
        private DelegateCommand _RSScannerCaliCalculationCommand;
        private DelegateCommand _RSScannerSMRCaliCalculationCommand;
        private DelegateCommand _RSExtenTubeCaliCalculationCommand;
        private DelegateCommand _RSCalibCommand;
        private DelegateCommand _TubeCalibCommand;
        /// <summary>
        /// Three commands for Rs in-field calibration: measure, scan and calculate. Their selected
        /// index is kept as a string further down.
        /// </summary>
        private DelegateCommand _RsInfieldCalMeasureCommand;
        private DelegateCommand _RsInfieldCalScanCommand;
        private DelegateCommand _RsInfieldCalCalCommand;
        /// <summary>
        /// Shortcut commands for the log and licence dialogs, followed by GPU info, point deletion,
        /// window restore and settings.
        /// </summary>
        private DelegateCommand _ShowLogCommandShortcut;
        private DelegateCommand _ShowLicenseDialogCommandShortcut;
        private DelegateCommand _ShowSupportLicenseDialogCommandShortcut;
        private DelegateCommand _GPUInfoCommand;
        private DelegateCommand _DeletePointCommand;
        private DelegateCommand _RestoreWindowsCommand;
        private DelegateCommand _MPSettingsCommand;
        /// <summary>
        /// Two general test commands. They are private, so only code in this class can create or
        /// invoke them through these fields.
        /// </summary>
        private DelegateCommand _Test1Command;
        private DelegateCommand _Test2Command;
        /// <summary>
        /// Step navigation for the new-part guide and the calibration guide. Each guide has its own
        /// previous, next, start-over and details commands.
        /// </summary>
        private DelegateCommand _NewPartPreviousStepCommand;
        private DelegateCommand _NewPartNextStepCommand;
        private DelegateCommand _NewPartStartOverCommand;
        private DelegateCommand _NewPartGuideDetailsCommand;
        private DelegateCommand _CalibPreviousStepCommand;
        private DelegateCommand _CalibNextStepCommand;
        private DelegateCommand _CalibStartOverCommand;
        private DelegateCommand _CalibGuideDetailsCommand;
        private DelegateCommand _StartRoboDKCommand;
        /// <summary>
        /// Commands bound to numbered steps of a guided flow (steps 2, 4, 5, 6 and 7). They match
        /// the seven step Visibility fields declared further down.
        /// </summary>
        private DelegateCommand _Step2TransferPathCommand;
        private DelegateCommand _Step2LoadPathCommand;
        private DelegateCommand _Step4AddPartCommand;
        private DelegateCommand _Step4SkipStepDefineCommand;
        private DelegateCommand _ConfirmPartAutoMeasureCommand;
        private DelegateCommand _Step5CheckTrackerTeachCommand;
        private DelegateCommand _Step6AdjustParamCommand;
        private DelegateCommand _Step6InspScriptCommand;
        private DelegateCommand _Step7FinishCommand;
        private DelegateCommand _StereoCalAutoCommand;
        private DelegateCommand _StereoCalStepCommand;
        /// <summary>
        /// Commands that act on the current selection: delete, reverse, save, smooth, and create
        /// new from it.
        /// </summary>
        private DelegateCommand _DeleteSelectionCommand;
        private DelegateCommand _ReverseSelectionCommand;
        private DelegateCommand _SaveSelectionCommand;
        private DelegateCommand _SmoothSelectionCommand;
        /// <summary>
        /// Alignment commands by matrix, point cloud to CAD, feature, 3-2-1 and plane-line-point,
        /// then frame construction with and without a matrix.
        /// </summary>
        private DelegateCommand _AlignMatrixCommand;
        private DelegateCommand _AlignPCCADCommand;
        private DelegateCommand _AlignPCCADNewCommand;
        private DelegateCommand _AlignFeatureCommand;
        private DelegateCommand _Align321Command;
        private DelegateCommand _AlignPlaneLinePointCommand;
        private DelegateCommand _ConstructFrameCommand;
        private DelegateCommand _ConstructFrameWithMatrixCommand;
        private DelegateCommand _CreateNewFromSelectionCommand;
        private DelegateCommand _PCAreaVolumeSelectionCommand;
        private DelegateCommand _PC2DSelectionCommand;
        /// <summary>
        /// The only command field declared public. Outside code can read or replace it directly,
        /// and such a replacement runs no code in this class.
        /// </summary>
        public DelegateCommand _PCSelectionCommand;
        private DelegateCommand _FitPointCloudsCommand;
        private DelegateCommand _EditReportControlTemplatesCommand;
        private DelegateCommand _EditDefaultReportDetailsCommand;
        private DelegateCommand _ReportStatAnalysisCommand;
        /// <summary>
        /// Alignment variants that apply to a CAD group, plus alignment of device position using a
        /// feature.
        /// </summary>
        private DelegateCommand _AlignMatrixCADGroupCommand;
        private DelegateCommand _AlignDevicePostionUsingFeatureCommand;
        private DelegateCommand _AlignPCCADCADGroupCommand;
        private DelegateCommand _Align321CADGroupCommand;
        /// <summary>
        /// Paired enable and disable commands for wireframe and compact mode. Each state change has
        /// its own command object, not one toggle.
        /// </summary>
        private DelegateCommand _WireFrameEnableCommand;
        private DelegateCommand _WireFrameDisableCommand;
        private DelegateCommand _CompactModeEnableCommand;
        private DelegateCommand _CompactModeDisableCommand;
        /// <summary>
        /// One fitting command per geometry type: point, plane, circle, sphere, rectangle, line,
        /// cylinder, cone, and several edge kinds.
        /// </summary>
        private DelegateCommand _FittingCommand;
        private DelegateCommand _FitPointCommand;
        private DelegateCommand _FitPlaneCommand;
        private DelegateCommand _FitCircleCommand;
        private DelegateCommand _FitSphereCommand;
        private DelegateCommand _FitRectCommand;
        private DelegateCommand _FitLineCommand;
        private DelegateCommand _FitCylinderCommand;
        private DelegateCommand _FitConeCommand;
        private DelegateCommand _FitBevelEdgeCommand;
        private DelegateCommand _FitLinearEdgeCommand;
        private DelegateCommand _FitInnerEdgeCommand;
        private DelegateCommand _FitOuterEdgeCommand;
        private DelegateCommand _FitCurvedOuterEdgeCommand;
        private DelegateCommand _FitCurvedInnerEdgeCommand;
        /// <summary>
        /// Compound feature commands that project or intersect geometry.
        /// </summary>
        private DelegateCommand _CompoundFeatureProjectGeometry;
        private DelegateCommand _CompoundFeatureIntersectGeometry;
        /// <summary>
        /// Measure commands for distance and angle, then calculation commands for circularity,
        /// cylindricity, flatness, straightness, parallelism, perpendicularity, angularity and
        /// position.
        /// </summary>
        private DelegateCommand _MeaDisCommand;
        private DelegateCommand _MeaAngCommand;
        private DelegateCommand _CalcCircCommand;
        private DelegateCommand _CalcCylCommand;
        private DelegateCommand _CalcFlatCommand;
        private DelegateCommand _CalcStraCommand;
        private DelegateCommand _CalcParaCommand;
        private DelegateCommand _CalcPerpCommand;
        private DelegateCommand _CalcAngCommand;
        private DelegateCommand _CalcPosCommand;
        /// <summary>
        /// Outlier definition and recording, shot combining, an inspection test, and two commands
        /// that send points or run scripts through PolyWorks.
        /// </summary>
        private DelegateCommand _DefineOutlierCommand;
        private DelegateCommand _RecordOutlierCommand;
        private DelegateCommand _CombineShotsCommand;
        private DelegateCommand _InspectionTestCommand;
        private DelegateCommand _PolyWorksSendPointsCommand;
        private DelegateCommand _PolyWorksRunScriptsCommand;
        private DelegateCommand _OfflineTestCommand;
        private DelegateCommand _TransMatrixProcessCommand;
        private DelegateCommand _ApplyScaleCommand;
        /// <summary>
        /// Commands for the LR group: plane mode, diagnostics, connection, path tests, scans, auto
        /// focus, settings, home, virtual level and mode change.
        /// </summary>
        private DelegateCommand _LRPlaneModeCommand;
        private DelegateCommand _LRDiagnosticCommand;
        private DelegateCommand _LRConnectionCommand;
        private DelegateCommand _LRPathTestCommand;
        private DelegateCommand _LRStartScanCommand;
        private DelegateCommand _LRToolBallStartScanCommand;
        private DelegateCommand _LRSpherePathCommand;
        private DelegateCommand _LRCirclePathCommand;
        private DelegateCommand _LROpenPlanWindowCommand;
        private DelegateCommand _LRAutoFocus;
        private DelegateCommand _LDGetPoint;
        private DelegateCommand _LRSettingsCommand;
        private DelegateCommand _LRHomeCommand;
        private DelegateCommand _LRVirtualLevelCommand;
        private DelegateCommand _LRModeChange;
        private DelegateCommand _LRStartScaleBarScanCommand;
        private DelegateCommand _LRShowVirtualLevelCommand;
        private DelegateCommand _LRVirtualLevelPlaneCommand;
        /// <summary>
        /// Commands prefixed LD for I360 IFC, contour scan path generation from CAD, park restore
        /// and FSBS check and flip.
        /// </summary>
        private DelegateCommand _LDI360IFCCommand;
        private DelegateCommand _LDGenerateContourScanPathFromCAD;
        private DelegateCommand _LDRestorePark;
        private DelegateCommand _LDFSBSCheck;
        private DelegateCommand _LDFlipFSBS;
        private DelegateCommand _HoopsDebugInfo;
        /// <summary>
        /// Commands for the real-time grid. The Cartesian-or-spherical toggle works with the string
        /// field _CartesianOrSphericalRTGrid declared earlier.
        /// </summary>
        private DelegateCommand _RealTimeGridCartesianSpherical;
        private DelegateCommand _CartesianOrSphericalRTGridToggleCommand;
        private DelegateCommand _ShowScanablePartOnCAD;
        /// <summary>
        /// Help-menu commands that open the about page, shortcuts, licence info, general
        /// information, release notes, third-party software list and user manual.
        /// </summary>
        private DelegateCommand _AboutPageCommand;
        private DelegateCommand _OpenShotcutsWindowCommand;
        private DelegateCommand _OpenLicenseInfoCommand;
        private DelegateCommand _OpenInformationCommand;
        private DelegateCommand _OpenReleaseNotesCommand;
        private DelegateCommand _OpenThirdPartySoftwaresCommand;
        private DelegateCommand _HideLoadingAnimation;
        private DelegateCommand _OpenUserManualCommand;
        /// <summary>
        /// Keyboard shortcut commands that resize frames, toggle true colour, toggle visibility of
        /// automatic CAD features by kind, and show or hide annotations.
        /// </summary>
        private DelegateCommand _FrameIncreaseSizeCommand;
        private DelegateCommand _FrameDecreaseSizeCommand;
        private DelegateCommand _ToggleTrueColorKeyBoardShortcut;
        private DelegateCommand _ToggleVisibilityAutoCADFeaturesShortcut;
        private DelegateCommand _ToggleVisibilityAutoCADFeaturesSphereShortcut;
        private DelegateCommand _ToggleVisibilityAutoCADFeaturesCircleShortcut;
        private DelegateCommand _ToggleVisibilityAutoCADFeaturesCylinderShortcut;
        private DelegateCommand _ToggleVisibilityAutoCADFeaturesConeShortcut;
        private DelegateCommand _ShowOrHideAnnotationShortcut;
        private DelegateCommand _ShowScanablePartOnCADCommand;
        private DelegateCommand _LoadRecentFilesCommand;
        private DelegateCommand _OpenParameterDirectoryCommand;
        private DelegateCommand _GenerateMPSupportFileCommand;
        /// <summary>
        /// One add-instrument command for each instrument kind the window offers, plus a general
        /// add-instrument command.
        /// </summary>
        private DelegateCommand _AddInstrumentCommand;
        private DelegateCommand _AddLADARInstrumentCommand;
        private DelegateCommand _AddRadianInstrumentCommand;
        private DelegateCommand _AddLaserTrackerInstrumentCommand;
        private DelegateCommand _AddRadianProInstrumentCommand;
        private DelegateCommand _AddRadianPlusInstrumentCommand;
        private DelegateCommand _AddRapidScanInstrumentCommand;
        private DelegateCommand _AddRobotInstrumentCommand;
        private DelegateCommand _AddComboInstrumentCommand;
        private DelegateCommand _AddPLCInstrumentCommand;
        private DelegateCommand _AddSPCInstrumentCommand;
        private DelegateCommand _AddLinearRailInstrumentCommand;
        private DelegateCommand _AddProGageInstrumentCommand;
        private DelegateCommand _AddI360HeadInstrumentCommand;
        private DelegateCommand _AddIScanInstrumentCommand;
        /// <summary>
        /// Scale bar check, laser tracker TTL, and a multi-SMR trigger for the laser tracker.
        /// </summary>
        private DelegateCommand _ScaleBarCheckCommand;
        private DelegateCommand _LaserTrackerTTLCommand;
        private DelegateCommand _LaserTrackerTriggerIxtevioMultiSMRCommand;
        /// <summary>
        /// Label and image text for the LR mode-change control. Both are null until assigned.
        /// </summary>
        private string _LRModeChangeLabel;
        private string _LRModeChangeImage;
        /// <summary>
        /// Text shown for the robot program. It starts null.
        /// </summary>
        private string _RobotProgramText;
        /// <summary>
        /// Colour bar state: a Visibility value, six scale strings (positive, negative, three
        /// intermediate scales and a unit label), and five colour strings running from positive
        /// through zero to negative.
        /// </summary>
        private System.Windows.Visibility _ColorBarVis;
        private string _ColorBarScalePos;
        private string _ColorBarScaleNeg;
        private string _ColorBarScale2;
        private string _ColorBarScale3;
        private string _ColorBarScale4;
        private string _ColorBarScaleUnitLabel;
        private string _ColorBarColorPos;
        private string _ColorBarColorHalfPos;
        private string _ColorBarColorZero;
        private string _ColorBarColorHalfNeg;
        private string _ColorBarColorNeg;
        /// <summary>
        /// Reconstruction wait flag (false at start) and the info text shown for the
        /// reconstruction.
        /// </summary>
        private bool _ReconstructWaiting;
        private string _ReconstructInfo;
        /// <summary>
        /// Rs warning text, its colour string and its Visibility. Since the Visibility starts as
        /// Visible, the warning's visibility has to be set explicitly to keep it from showing.
        /// </summary>
        private string _RSWarning;
        private string _RSWarningColor;
        private System.Windows.Visibility _RSWarningVisibility;
        /// <summary>
        /// Target-tip indication and accessory pitch, yaw and roll, all kept as text rather than
        /// numbers, so no numeric range or unit is enforced here.
        /// </summary>
        private string _TargetTipIndication;
        private string _AccPitch;
        private string _AccYaw;
        private string _AccRoll;
        private string _AccProbeInfo;
        /// <summary>
        /// The tip animation width is a string, while its opacity is a double that starts at 0.0.
        /// If that double feeds a WPF Opacity, 0.0 is fully transparent until a value is set.
        /// </summary>
        private string _TipAnimationWidth;
        private double _TipAnimationOpacity;
        private System.Windows.Visibility _TipAnimationVis;
        private System.Windows.Visibility _TipTextVis;
        /// <summary>
        /// Robot drag indicators: Visibility for drag, simulated rotation and simulated move, plus
        /// the drag axis, deviation and colour as strings.
        /// </summary>
        private System.Windows.Visibility _RbtDragVisibility;
        private System.Windows.Visibility _RbtSimRotVisibility;
        private System.Windows.Visibility _RbtSimMovVisibility;
        private string _RbtDragAxis;
        private string _RbtDragDeviation;
        private string _RbtDragColor;
        /// <summary>
        /// Point cloud count and script recording status. The count is held as display text, not as
        /// a number.
        /// </summary>
        private System.Windows.Visibility _PointCloudCountVisibility;
        private System.Windows.Visibility _ScriptRecrordingInProgressVisibility;
        private string _PointCloudCount;
        private string _ScriptUpdateText;
        private string _SciptImage;
        private System.Windows.Visibility _ScriptRecrordingStatusButtonVisibility;
        private string _SciptStatusButtonImage;
        /// <summary>
        /// Visibility for the new-part guide and its seven steps. All eight read Visible until
        /// assigned, so showing one step at a time needs the others set to Hidden or Collapsed.
        /// </summary>
        private System.Windows.Visibility _NewPartGuideVisibility;
        private System.Windows.Visibility _Step1Visibility;
        private System.Windows.Visibility _Step2Visibility;
        private System.Windows.Visibility _Step3Visibility;
        private System.Windows.Visibility _Step4Visibility;
        private System.Windows.Visibility _Step5Visibility;
        private System.Windows.Visibility _Step6Visibility;
        private System.Windows.Visibility _Step7Visibility;
        /// <summary>
        /// Guide width values as ints, all starting at 0 until assigned: an extension width and the
        /// maximum, normal and minimum widths.
        /// </summary>
        private int _ExtensionWidth;
        private int _NewPartGuideMaxWidth;
        private int _NewPartGuideNormalWidth;
        private int _NewPartGuideMinWidth;
        /// <summary>
        /// Selected calibration and tube indices are strings. A separate bool controls whether the
        /// tube index can be chosen.
        /// </summary>
        private string _CalibIndexSelected;
        private string _TubeIndexSelected;
        private string _TubeMeaIndexSelected;
        private bool _TubeIndexEnabled;
        /// <summary>
        /// Calibration guide Visibility and its three step Visibility values, together with a
        /// second extension width and the maximum, normal and minimum widths. The ints start at 0.
        /// </summary>
        private System.Windows.Visibility _CalibrationGuideVisibility;
        private System.Windows.Visibility _CalibStep1Visibility;
        private System.Windows.Visibility _CalibStep2Visibility;
        private System.Windows.Visibility _CalibStep3Visibility;
        private int _ExtensionWidth2;
        private int _CalibrationGuideMaxWidth;
        private int _CalibrationGuideNormalWidth;
        private int _CalibrationGuideMinWidth;
        /// <summary>
        /// Calibration message text, the selected stereo-calibration step as a string, and a
        /// progress value that starts at 0.
        /// </summary>
        private string _CalibrationMessage;
        private string _StereoCalStepSelected;
        private int _CalProgressValue;
        /// <summary>
        /// Selected in-field calibration index as a string, plus the Visibility of the Rs
        /// diagnostics.
        /// </summary>
        private string _RsInfieldCalIndexSelected;
        private System.Windows.Visibility _RsDiagVisibility;
        /// <summary>
        /// Camera test flag and IScan start/stop checked state. Both start false.
        /// </summary>
        private bool _TestWithCamera;
        private bool _StartStopIScanChecked;
        /// <summary>
        /// Visualizer step text and an int size that starts at 0. The matching foreground is the
        /// Brush field further down.
        /// </summary>
        private string _VizStepsContent;
        private int _VizStepsContentSize;
        /// <summary>
        /// CAD inspection, feature extraction from point clouds, construct and probe feature
        /// windows, picking features from CAD, and clearing the recent-files list.
        /// </summary>
        private DelegateCommand _CADInspectionCommand;
        private DelegateCommand _ExtractFeaturesFromPointcloudsCommand;
        private DelegateCommand _ConstructFeatureWindowOpen;
        private DelegateCommand _ProbeFeatureWindowOpen;
        private DelegateCommand _PickFeaturesFromCADCommand;
        private DelegateCommand _RecentFilesListClearAllCommand;
        /// <summary>
        /// Visibility for engineering items and for development items. Both read Visible until the
        /// class assigns them.
        /// </summary>
        private System.Windows.Visibility _EngineeringVisibility;
        private System.Windows.Visibility _SoftwareTeamDevelopmentVisibility;
        /// <summary>
        /// Commands that open a zipped log file and recover a corrupted project.
        /// </summary>
        private DelegateCommand _OpenZippedLogFileCommand;
        private DelegateCommand _RecoverCorruptedProjectCommand;
        /// <summary>
        /// UI and help-tab enable flags. Both start false, so anything that depends on them stays
        /// disabled until they are set.
        /// </summary>
        private bool _EnableUI;
        private bool _EnableHelpTab;
        /// <summary>
        /// A WPF Brush, unlike the colour strings above. An unfrozen Brush can be used only on the
        /// thread that created it, so sharing it across threads requires freezing it first.
        /// </summary>
        private Brush _VizStepsContentFontForeground;
        private DelegateCommand _MuteSoundsCommand;
        private System.Windows.Visibility _OtherInstrumentsMenuVisibility;
        /// <summary>
        /// Selection mode and CAD inspection mode checked states, each false at start.
        /// </summary>
        private bool _SelectionModeChecked;
        private bool _CADInspectionModeChecked;
        /// <summary>
        /// Separate enable, disable and toggle commands for moving CAD.
        /// </summary>
        private DelegateCommand _MoveCADEnableCommand;
        private DelegateCommand _MoveCADDisableCommand;
        private DelegateCommand _MoveCADToggleCommand;
        private DelegateCommand _EditAnnotationTemplatesCommand;
        private DelegateCommand _ShowHideGeometryControlsCommand;
        /// <summary>
        /// Status bar Visibility and colour string for offline simulation, along with the auto-save
        /// directory, loading pop-up reset and LD debug dump commands.
        /// </summary>
        private System.Windows.Visibility _OfflineSimulationStatusBarVisibility;
        private string _OfflineSimulationStatusBarColor;
        private DelegateCommand _OpenTempAutoSaveDirectoryCommand;
        private DelegateCommand _ResetLoadingPopUPCommand;
        private DelegateCommand _StartLDDebugDataDumpCommand;
        private DelegateCommand _StopLDDebugDataDumpCommand;
        private DelegateCommand _LDDumpRejectionAnalysis;
        /// <summary>
        /// PLC group state: menu Visibility, an enable flag, connection image and label, connect
        /// and settings commands, and a second Visibility for another PLC instrument.
        /// </summary>
        private System.Windows.Visibility _PLCInstrumentGroupMenuVisibility;
        private bool _PLCEnable;
        private string _PLCConnectionImage;
        private string _PLCConnectionLabel;
        private DelegateCommand _ConnectPLCCommand;
        private DelegateCommand _PLCSettingCommand;
        private System.Windows.Visibility _WelleraPLCInstrumentVisibility;
        /// <summary>
        /// SPC group state, following the same pattern as the PLC group: Visibility, enable flag,
        /// connection strings, and connect and settings commands.
        /// </summary>
        private System.Windows.Visibility _SPCInstrumentGroupMenuVisibility;
        private bool _SPCEnable;
        private string _SPCConnectionImage;
        private string _SPCConnectionLabel;
        private DelegateCommand _ConnectSPCCommand;
        private DelegateCommand _SPCSettingCommand;
        /// <summary>
        /// Linear rail group state, including a separate user enable/disable flag with its own
        /// label and command next to the connection enable flag.
        /// </summary>
        private System.Windows.Visibility _LinearRailInstrumentGroupMenuVisibility;
        private bool _LinearRailEnable;
        private string _LinearRailConnectionImage;
        private string _LinearRailConnectionLabel;
        private bool _LinearRailEnableUserChecked;
        private string _LinearRailEnableDisableUserLabel;
        private DelegateCommand _ConnectLinearRailCommand;
        private DelegateCommand _LinearRailSettingCommand;
        private DelegateCommand _LinearRailRTDataCommand;
        private DelegateCommand _LinearRailHomeCommand;
        private DelegateCommand _LinearRailEnableDisableUserCommand;
        /// <summary>
        /// ProGage state: menu Visibility, enable flag, commands for connect, continuous probing,
        /// scan, calibrate and configure, and label text for the connection and the two probing
        /// modes.
        /// </summary>
        private System.Windows.Visibility _ProGageMenuVisibility;
        private bool _ProGageEnable;
        private DelegateCommand _ProGageConnectCommand;
        private DelegateCommand _ProGageContinuousProbingCommand;
        private DelegateCommand _ProGageScanCommand;
        private DelegateCommand _ProGageCalibrateCommand;
        private DelegateCommand _ProGageConfigurationCommand;
        private string _ProGageConnectionLabel;
        private string _ProGageConnectionImage;
        private string _ProGageContinuousProbingLabel;
        private string _ProGageScanLabel;
        /// <summary>
        /// IScan state with separate tracker and handheld connect commands. Laser scanning and
        /// mark-point scanning are held in two independent bools.
        /// </summary>
        private System.Windows.Visibility _IScanMenuVisibility;
        private bool _IScanEnable;
        private DelegateCommand _IScanTrackerConnectCommand;
        private DelegateCommand _IScanHandheldConnectCommand;
        private DelegateCommand _IScanDisconnectCommand;
        private DelegateCommand _IScanScanLaserCommand;
        private DelegateCommand _IScanScanMarkPointCommand;
        private DelegateCommand _IScanStopScanCommand;
        private DelegateCommand _IScanConfigurationCommand;
        private DelegateCommand _IScanShowHideMarkPointsCommand;
        private DelegateCommand _IScanClearMarkPointsCommand;
        private string _IScanConnectionLabel;
        private string _IScanConnectionImage;
        private string _IScanScanLabel;
        private bool _IScanMarkPointsVisible;
        private bool _IScanHandheldConnected;
        private bool _IScanScanningLaser;
        private bool _IScanScanningMarkPoint;
        /// <summary>
        /// Fit-view and select-none commands, with a flag for showing the instrument DRO, whose
        /// name is kept as spelled.
        /// </summary>
        private DelegateCommand _FitViewCommand;
        private bool _ShowInstumentDRO;
        private DelegateCommand _SelectNoneCommand;
        /// <summary>
        /// Visibility and command for leaving the current mode, and Visibility for selection mode.
        /// </summary>
        private System.Windows.Visibility _ExitCurrentModeVisibility;
        private DelegateCommand _ExitCurrentMode;
        private System.Windows.Visibility _SelectionModeVisibility;
        /// <summary>
        /// Offline simulation flag (false at start) and its own Visibility, which starts as Visible
        /// independently of the flag.
        /// </summary>
        private bool _OfflineSimulation;
        private System.Windows.Visibility _OfflineSimulationVisibility;
        /// <summary>
        /// I360 head group state: Visibility, enable flag, connection strings, and connect,
        /// settings and real-time data commands.
        /// </summary>
        private System.Windows.Visibility _I360HeadInstrumentGroupMenuVisibility;
        private bool _I360HeadEnable;
        private string _I360HeadConnectionImage;
        private string _I360HeadConnectionLabel;
        private DelegateCommand _ConnectI360HeadCommand;
        private DelegateCommand _I360HeadSettingCommand;
        private DelegateCommand _I360HeadRTDataCommand;
        /// <summary>
        /// Development commands: dumping visualizer segment keys and two testing buttons.
        /// </summary>
        private DelegateCommand _DumpVisualizerSegmentKeys;
        private DelegateCommand _TestingButton;
        private DelegateCommand _TestingButton2;
        private System.Windows.Visibility _DevelopmentItemsVisibility;

        #endregion      //fields

        #region Properties

        /// <summary>
        /// Typed as the declaring class itself. Its public get and private set mean other code can
        /// read the reference but only this class can assign it.
        /// </summary>
        public MainWindowM MainWinM { get; private set; }

        /// <summary>
        /// Reference to the main window view. It is null until this class assigns it.
        /// </summary>
        public MainWindow MainWin { get; private set; }

        /// <summary>
        /// Sub-model and guide references have a public get and a private set, so outside code can
        /// use these objects but only this class can swap them.
        /// </summary>
        public RapidScanM RapidScanControl { get; private set; }

        public RobotM RobotControl { get; private set; }

        public NewPartGuide NewPartGuideControl { get; private set; }

        public CalibrationGuide CalibrationGuideControl { get; private set; }

        public ScriptHandle ScriptHandle { get; private set; }

        /// <summary>
        /// Models for the tree, features, feature probing, construct features and GDT. They follow
        /// the same read-outside, assign-inside rule.
        /// </summary>
        public TreeModel TreeModel { get; private set; }

        public FeaturesModel FeaturesModel { get; private set; }

        public FeatureProbingModel FeatureProbingModel { get; private set; }

        public ConstructFeaturesModels ConstructFeaturesModel { get; private set; }

        public API.Globals.GDTModel GDTModel { get; private set; }

        /// <summary>
        /// The tool grid view reference, also settable only from within the class.
        /// </summary>
        public MeasurePro.Views.ToolGrid ToolGrid { get; private set; }

        /// <summary>
        /// Unlike its neighbours, this property has a public setter, so any caller can replace the
        /// view model it holds.
        /// </summary>
        public MeasurePro.ViewModels.RelationshipViewModel MeasurementViewModel { get; set; }

        /// <summary>
        /// Public get and set. A caller can replace the whole dictionary. It is null until
        /// assigned, and its indexer throws KeyNotFoundException for an absent key, while
        /// TryGetValue returns false instead.
        /// </summary>
        public Dictionary<int, MeasurePro.MpRobotSimulation.MpRobotModel> RobotSimModel { get; set; }

        /// <summary>
        /// Private window and dialog references. Each is null until created, so code must check for
        /// null before using one.
        /// </summary>
        private MeasurePro.Views.LadarDiagnosticTaskInformation LDTaskInfoWindow { get; set; }

        private MeasurePro.Views.LaserTrackerTaskInformation LaserTrackerInfoWindow { get; set; }

        private MeasurePro.Dialogues.LaserTrackerJogDataWindow LaserTrackerJogDataWindow { get; set; }

        /// <summary>
        /// Private shortcuts dialog reference, named with a lower-case initial. It is null until
        /// assigned.
        /// </summary>
        private MeasurePro.Dialogues.ShortcutsDialog shortcutsDialog { get; set; }

        private MeasurePro.Views.RobotGrid RobotGrid { get; set; }

        /// <summary>
        /// Starts false. Only this class can set it, because the setter is private.
        /// </summary>
        public bool CloseMeasureProWithoutConfirmation { get; private set; }

        /// <summary>
        /// Written fully qualified because both System.Threading and System.Timers are imported and
        /// each declares a Timer, so the short name would not compile. By default, its Elapsed
        /// event runs on a thread-pool thread, so WPF objects must be reached through the
        /// Dispatcher.
        /// </summary>
        private System.Timers.Timer SaveTimer { get; set; }

        /// <summary>
        /// Connection status keyed by string. With the default comparer, keys are ordinal and
        /// case-sensitive, a null key throws ArgumentNullException, and reading an absent key
        /// through the indexer throws KeyNotFoundException.
        /// </summary>
        private Dictionary<string, API.Globals.InstrumentConnectionStatus> LADARConnectionStatus { get; set; }

        /// <summary>
        /// A separate dictionary for laser trackers. It follows the same key rules, and entries in
        /// it are independent of the LADAR dictionary above.
        /// </summary>
        private Dictionary<string, API.Globals.InstrumentConnectionStatus> LaserTrackerConnectionStatus { get; set; }

        /// <summary>
        /// Starts false. It has a public get and a private set, so other code can read it but only
        /// this class can change it.
        /// </summary>
        public bool IsCADScanablePathShow { get; private set; }

        #endregion      //properties

        #region UI Update Events

        /// <summary>
        /// Static, so one invocation list serves every instance. It is null while there are no
        /// handlers, and it keeps each handler's target object alive until that handler is removed.
        /// </summary>
        public static event UnitsUpdatedDelegate UnitsUpdateEvent;

        /// <summary>
        /// Static precision-change event. It follows the same lifetime and null rules as the units
        /// event above.
        /// </summary>
        public static event PrecisionUpdatedDelegate PrecisionUpdateEvent;

        /// <summary>
        /// Static coordinate-system event. Handlers added here are called only when this event is
        /// raised, not the unit or precision events.
        /// </summary>
        public static event CoordinateSystemUpdatedDelegate CoordinateSystemUpdatedEvent;

        /// <summary>
        /// Two separate static events for instrument and supporting-instrument connection updates.
        /// Each has its own invocation list, so a handler on one does not receive the other.
        /// </summary>
        public static event InstrumentConnectionTaskUpdateDelegate InstrumentConnectionTaskUpdateEvent;
        public static event SupportingInstrumentConnectionTaskUpdateDelegate SupportingInstrumentConnectionTaskUpdateEvent;

        #endregion      //UI updation
    }
}
