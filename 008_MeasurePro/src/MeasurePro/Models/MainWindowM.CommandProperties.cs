/*
 * Publishes the main window model's commands as read-only System.Windows.Input.ICommand
 * properties, so views and other callers can reach them by name. The commands are grouped by area:
 * project and import, scanner and robot, trackers and probing, scripting, calibration, selection
 * and view, alignment, fitting and calculation, guided step sequences, and the LR-prefixed group.
 * Every getter returns its matching underscore-prefixed field unchanged. None creates a command,
 * none has a setter and none raises a notification, so a caller sees whatever the field holds at
 * the moment of the read. The public names are the contract: a binding path or caller must spell
 * each one exactly as declared here.
 */
namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region Command Implementation
        
        /// <summary>
        /// Like every property below, this getter only reads its backing field. It builds nothing
        /// lazily, caches nothing and raises no PropertyChanged. If _ConnectAllInstrumentsCommand
        /// is replaced after a binding has read this property, the binding keeps the old object
        /// unless a change notification for this name is raised separately. If the field was never
        /// assigned, callers get null, because that is a reference field's default.
        /// </summary>
        public System.Windows.Input.ICommand ConnectAllInstrumentsCommand
        {
            get { return _ConnectAllInstrumentsCommand; }
        }
        /// <summary>
        /// This name has no Command suffix, unlike most of its neighbours, and the property and its
        /// field share the same stem. Anything that refers to it by string, such as a binding path,
        /// must use ImportAllData exactly. Renaming it moves what that string resolves to.
        /// </summary>
        public System.Windows.Input.ICommand ImportAllData
        {
            get { return _ImportAllData; }
        }

        /// <summary>
        /// The point cloud, CAD, robot model and photogrammetry import commands each read a
        /// separate field. Changing which object one field holds leaves the other three properties
        /// untouched.
        /// </summary>
        public System.Windows.Input.ICommand ImportPointCloudCommand
        {
            get { return _ImportPointCloudCommand; }
        }

        public System.Windows.Input.ICommand ImportCADCommand
        {
            get { return _ImportCADCommand; }
        }
        public System.Windows.Input.ICommand ImportRobotModelCommand
        {
            get { return _ImportRobotModelCommand; }
        }

        public System.Windows.Input.ICommand ImportPhotoGrammetryCommand
        {
            get { return _ImportPhotoGrammetryCommand; }
        }

        /// <summary>
        /// With no setters on these properties, outside code can neither replace nor clear the
        /// project lifecycle commands. Only code inside the class can change what the New, Open,
        /// Save and SaveAs properties return, by assigning their fields.
        /// </summary>
        public System.Windows.Input.ICommand NewProjectCommand
        {
            get { return _NewProjectCommand; }
        }
        public System.Windows.Input.ICommand OpenProjectCommand
        {
            get { return _OpenProjectCommand; }
        }

        public System.Windows.Input.ICommand SaveProjectCommand
        {
            get { return _SaveProjectCommand; }
        }

        /// <summary>
        /// SaveProjectAs has its own field, _SaveProjectAsCommand, separate from
        /// _SaveProjectCommand. The two properties return the same object only if that same object
        /// is stored in both fields.
        /// </summary>
        public System.Windows.Input.ICommand SaveProjectAsCommand
        {
            get { return _SaveProjectAsCommand; }
        }

        public System.Windows.Input.ICommand ProjectSettingsCommand
        {
            get { return _ProjectSettingsCommand; }
        }

        /// <summary>
        /// The RS-prefixed group runs from here through RSDiagCommand. Each property keeps the
        /// prefix in its field name as well, so searching for _RS finds the backing field of every
        /// member of this group.
        /// </summary>
        public System.Windows.Input.ICommand RSCaptureCommand
        {
            get { return _RSCaptureCommand; }
        }

        public System.Windows.Input.ICommand RSConnectCommand
        {
            get { return _RSConnectCommand; }
        }

        public System.Windows.Input.ICommand RSSettingCommand
        {
            get { return _RSSettingCommand; }
        }

        public System.Windows.Input.ICommand RSReconstructAloneCommand
        {
            get { return _RSReconstructAloneCommand; }
        }

        public System.Windows.Input.ICommand RSReconstructIxtevioCommand
        {
            get { return _RSReconstructIxtevioCommand; }
        }

        /// <summary>
        /// The property and its field share this exact spelling, which differs from the spelling in
        /// RSReconstructAloneCommand and RSReconstructIxtevioCommand above. Code or markup that
        /// names this command must match it letter for letter; C# member lookup is case- and
        /// spelling-exact.
        /// </summary>
        public System.Windows.Input.ICommand RSRecontructPhotogrammetryCommand
        {
            get { return _RSRecontructPhotogrammetryCommand; }
        }

        public System.Windows.Input.ICommand RSPhotoGrammetryTestingCommand
        {
            get { return _RSPhotoGrammetryTestingCommand; }
        }
        /// <summary>
        /// This getter does not query any position. It hands back the command object stored in
        /// _RSGetPosCommand, and any work happens only when a caller invokes that command.
        /// </summary>
        public System.Windows.Input.ICommand RSGetPosCommand
        {
            get { return _RSGetPosCommand; }
        }

        public System.Windows.Input.ICommand RSDiagCommand
        {
            get { return _RSDiagCommand; }
        }

        /// <summary>
        /// The robot group runs from here through RobotPowerOffCommand. Connecting, settings,
        /// real-time data, the three getter commands for frame, joints and location/rotation,
        /// motion control and power each read their own field.
        /// </summary>
        public System.Windows.Input.ICommand ConnectRobotCommand
        {
            get { return _ConnectRobotCommand; }
        }

        public System.Windows.Input.ICommand RobotSettingCommand
        {
            get { return _RobotSettingCommand; }
        }

        public System.Windows.Input.ICommand RobotRealTimeDataCommand
        {
            get { return _RobotRealTimeDataCommand; }
        }

        public System.Windows.Input.ICommand GetRobotFrameCommand
        {
            get { return _GetRobotFrameCommand; }
        }

        public System.Windows.Input.ICommand GetRobotJointsCommand
        {
            get { return _GetRobotJointsCommand; }
        }

        public System.Windows.Input.ICommand GetRobotLocRotCommand
        {
            get { return _GetRobotLocRotCommand; }
        }

        /// <summary>
        /// The emergency stop is exposed exactly like every other command, with nothing here that
        /// orders or prioritises it. Whatever it does happens only when a caller invokes the object
        /// held in _RobotEmergencyStopCommand; this getter adds no behaviour.
        /// </summary>
        public System.Windows.Input.ICommand RobotEmergencyStopCommand
        {
            get { return _RobotEmergencyStopCommand; }
        }

        /// <summary>
        /// Step-run, start-program, go-home, load-program and stop-running-program are five
        /// separate properties over five separate fields. Nothing in these getters ties one to
        /// another or enforces that a program is loaded before it is started.
        /// </summary>
        public System.Windows.Input.ICommand RobotStepRunCommand
        {
            get { return _RobotStepRunCommand; }
        }

        public System.Windows.Input.ICommand RobotStartProgramCommand
        {
            get { return _RobotStartProgramCommand; }
        }

        public System.Windows.Input.ICommand RobotGoHomeCommand
        {
            get { return _RobotGoHomeCommand; }
        }

        public System.Windows.Input.ICommand RobotLoadProgramCommand
        {
            get { return _RobotLoadProgramCommand; }
        }

        public System.Windows.Input.ICommand RobotStopRunningProgramCommand
        {
            get { return _RobotStopRunningProgramCommand; }
        }

        /// <summary>
        /// Power on and power off are two properties over two fields rather than one toggle. A view
        /// that shows both buttons binds each to its own command object.
        /// </summary>
        public System.Windows.Input.ICommand RobotPowerOnCommand
        {
            get { return _RobotPowerOnCommand; }
        }

        public System.Windows.Input.ICommand RobotPowerOffCommand
        {
            get { return _RobotPowerOffCommand; }
        }

        /// <summary>
        /// There are two connect commands, Pro and Plus, but a single disconnect command. Whichever
        /// connect was used, _RadianDisconnectCommand is the only disconnect exposed in this group.
        /// </summary>
        public System.Windows.Input.ICommand RadianProConnectCommand
        {
            get { return _RadianProConnectCommand; }
        }

        public System.Windows.Input.ICommand RadianPlusConnectCommand
        {
            get { return _RadianPlusConnectCommand; }
        }

        public System.Windows.Input.ICommand RadianDisconnectCommand
        {
            get { return _RadianDisconnectCommand; }
        }

        /// <summary>
        /// The Tracker-prefixed group runs through TrackerHomeCommand. It parallels the
        /// LaserTracker-prefixed group further down (settings, diagnostic, jog, home), but the two
        /// groups read different fields, so binding to one never reaches the other's command.
        /// </summary>
        public System.Windows.Input.ICommand TrackerTeachModeCommand
        {
            get { return _TrackerTeachModeCommand; }
        }

        public System.Windows.Input.ICommand TrackerNormalModeCommand
        {
            get { return _TrackerNormalModeCommand; }
        }

        public System.Windows.Input.ICommand TrackerSettingsCommand
        {
            get { return _TrackerSettingsCommand; }
        }

        public System.Windows.Input.ICommand TrackerDiagnosticCommand
        {
            get { return _TrackerDiagnosticCommand; }
        }

        public System.Windows.Input.ICommand TrackerJogCommand
        {
            get { return _TrackerJogCommand; }
        }

        public System.Windows.Input.ICommand TrackerMeasureCommand
        {
            get { return _TrackerMeasureCommand; }
        }

        public System.Windows.Input.ICommand TrackerHomeCommand
        {
            get { return _TrackerHomeCommand; }
        }

        /// <summary>
        /// Single-SMR camera search is exposed as an enable/disable pair of fields rather than one
        /// toggle. The LaserTracker group later exposes its own camera search command together with
        /// a separate enable/disable pair.
        /// </summary>
        public System.Windows.Input.ICommand EnableSingleSMRCameraSearchCommand
        {
            get { return _EnableSingleSMRCameraSearchCommand; }
        }

        public System.Windows.Input.ICommand DisableSingleSMRCameraSearchCommand
        {
            get { return _DisableSingleSMRCameraSearchCommand; }
        }

        /// <summary>
        /// Virtual level exists in three variants in this class: this one,
        /// LaserTrackerVirtualLevelCommand and LRVirtualLevelCommand. Each reads its own field, so
        /// they are interchangeable only if the same object is stored in all three.
        /// </summary>
        public System.Windows.Input.ICommand VirtualLevelCommand
        {
            get { return _VirtualLevelCommand; }
        }

        public System.Windows.Input.ICommand VirtualLevelPlaneCommand
        {
            get { return _VirtualLevelPlaneCommand; }
        }

        /// <summary>
        /// StartIxteVioCommand reads _StartIxteVioCommand. The similarly named
        /// LaserTrackerixteVioCommand and RSReconstructIxtevioCommand each have their own field
        /// with its own capitalisation, and C# treats these as distinct identifiers.
        /// </summary>
        public System.Windows.Input.ICommand StartIxteVioCommand
        {
            get { return _StartIxteVioCommand; }
        }

        public System.Windows.Input.ICommand ReconnectPipeCommand
        {
            get { return _ReconnectPipeCommand; }
        }

        /// <summary>
        /// ResetTeachCommand and TubeResetTeachCommand are separate fields, so resetting through
        /// one command object does not imply anything about the other.
        /// </summary>
        public System.Windows.Input.ICommand ResetTeachCommand
        {
            get { return _ResetTeachCommand; }
        }

        public System.Windows.Input.ICommand TubeResetTeachCommand
        {
            get { return _TubeResetTeachCommand; }
        }

        /// <summary>
        /// Changing the part ID and the step ID are two independent commands. The getters only
        /// expose them and carry no link between part and step.
        /// </summary>
        public System.Windows.Input.ICommand ChangePartIDCommand
        {
            get { return _ChangePartIDCommand; }
        }

        public System.Windows.Input.ICommand ChangeStepIDCommand
        {
            get { return _ChangeStepIDCommand; }
        }

        /// <summary>
        /// StartProbing and StartDynSMRSpatialProbing have no Command suffix. Their fields use the
        /// same bare names, _StartProbing and _StartDynSMRSpatialProbing.
        /// </summary>
        public System.Windows.Input.ICommand StartProbing
        {
            get { return _StartProbing; }
        }

        public System.Windows.Input.ICommand StartDynSMRSpatialProbing
        {
            get { return _StartDynSMRSpatialProbing; }
        }

        /// <summary>
        /// SMR stable data collection uses separate start and stop fields. A view binds two
        /// buttons, one to each, rather than one toggle.
        /// </summary>
        public System.Windows.Input.ICommand StartSMRStableDataCollectionCommand
        {
            get { return _StartSMRStableDataCollectionCommand; }
        }

        public System.Windows.Input.ICommand StopSMRStableDataCollectionCommand
        {
            get { return _StopSMRStableDataCollectionCommand; }
        }

        /// <summary>
        /// The IScan group offers a start, a soft-trigger start and a single stop, each on its own
        /// field. The single-trigger command is exposed later as IScanSingleTriggerCommand, and the
        /// Emc variant after that.
        /// </summary>
        public System.Windows.Input.ICommand StartIScanCommand
        {
            get { return _StartIScanCommand; }
        }

        public System.Windows.Input.ICommand StartIScanSoftTriggerCommand
        {
            get { return _StartIScanSoftTriggerCommand; }
        }

        public System.Windows.Input.ICommand StopIScanCommand
        {
            get { return _StopIScanCommand; }
        }

        /// <summary>
        /// The IProbe commands offer continuous and single start, a get-single and one shared stop,
        /// StopIProbeCommand. A caller that started either mode reaches that same stop property.
        /// </summary>
        public System.Windows.Input.ICommand StartIProbeContinuousCommand
        {
            get { return _StartIProbeContinuousCommand; }
        }
        public System.Windows.Input.ICommand StartIProbeSingleCommand
        {
            get { return _StartIProbeSingleCommand; }
        }

        public System.Windows.Input.ICommand GetIProbeSingleCommand
        {
            get { return _GetIProbeSingleCommand; }
        }

        /// <summary>
        /// These vProbe names begin with a lowercase v, and StartvProbeContinous and
        /// StartvProbeScan carry no Command suffix. Property and field spellings match exactly, and
        /// callers must use them as written.
        /// </summary>
        public System.Windows.Input.ICommand StartvProbeContinous
        {
            get { return _StartvProbeContinous; }
        }

        public System.Windows.Input.ICommand StartvProbeScan
        {
            get { return _StartvProbeScan; }
        }

        /// <summary>
        /// Here the property name and the field name differ: vProbeCalCommand returns _vProbeCal. A
        /// search for a field named _vProbeCalCommand finds nothing, so a maintainer tracing this
        /// command must follow the getter.
        /// </summary>
        public System.Windows.Input.ICommand vProbeCalCommand
        {
            get { return _vProbeCal; }
        }

        public System.Windows.Input.ICommand StopIProbeCommand
        {
            get { return _StopIProbeCommand; }
        }

        public System.Windows.Input.ICommand IScanSingleTriggerCommand
        {
            get { return _IScanSingleTriggerCommand; }
        }

        /// <summary>
        /// The IScanEmc set has connect, start, stop and settings on four fields. It is apart from
        /// the plain IScan start and stop above, though the names overlap.
        /// </summary>
        public System.Windows.Input.ICommand IScanEmcConnectCommand
        {
            get { return _IScanEmcConnectCommand; }
        }

        public System.Windows.Input.ICommand StartIScanEmcCommand
        {
            get { return _StartIScanEmcCommand; }
        }

        public System.Windows.Input.ICommand StopIScanEmcCommand
        {
            get { return _StopIScanEmcCommand; }
        }

        public System.Windows.Input.ICommand IScanEmcSettingsCommand
        {
            get { return _IScanEmcSettingsCommand; }
        }

        /// <summary>
        /// The LaserTracker-prefixed group runs through LaserTrackerTriggerIxtevioMultiSMRCommand.
        /// It is the largest block here, and every member still follows the same pattern of reading
        /// one same-named underscore field.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerConnectCommand
        {
            get { return _LaserTrackerConnectCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerHomeCommand
        {
            get { return _LaserTrackerHomeCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerSettingsCommand
        {
            get { return _LaserTrackerSettingsCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerVirtualLevelCommand
        {
            get { return _LaserTrackerVirtualLevelCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerVirtualLevelPlaneCommand
        {
            get { return _LaserTrackerVirtualLevelPlaneCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerixteVioCommand
        {
            get { return _LaserTrackerixteVioCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerDiagnosticCommand
        {
            get { return _LaserTrackerDiagnosticCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerJogCommand
        {
            get { return _LaserTrackerJogCommand; }
        }

        /// <summary>
        /// Camera search appears three times for the laser tracker: a plain command plus a separate
        /// disable and enable. These read three different fields and can hold three different
        /// command objects.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerCameraSearchCommand
        {
            get { return _LaserTrackerCameraSearchCommand; }
        }

        public System.Windows.Input.ICommand DisableLaserTrackerCameraSearchCommand
        {
            get { return _DisableLaserTrackerCameraSearchCommand; }
        }

        public System.Windows.Input.ICommand EnableLaserTrackerCameraSearchCommand
        {
            get { return _EnableLaserTrackerCameraSearchCommand; }
        }

        /// <summary>
        /// Single-point measure, stop probing, and temporal, spacial and stable probing each read a
        /// field whose name matches the property, spelling included. One stop command sits among
        /// several probing starts here.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerSinglePointMeasureCommand
        {
            get { return _LaserTrackerSinglePointMeasureCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerStopProbingCommand
        {
            get { return _LaserTrackerStopProbingCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerTemporalProbingCommand
        {
            get { return _LaserTrackerTemporalProbingCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerSpacialProbingCommand
        {
            get { return _LaserTrackerSpacialProbingCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerStableProbingCommand
        {
            get { return _LaserTrackerStableProbingCommand; }
        }

        /// <summary>
        /// LaserTrackerFSBSCheck, LaserTrackerQVC and LaserTrackerWirelessConfiguration have no
        /// Command suffix. Their field names match them with a leading underscore, and callers must
        /// use these names as written.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerFSBSCheck
        {
            get { return _LaserTrackerFSBSCheck; }
        }

        public System.Windows.Input.ICommand LaserTrackerQVC
        {
            get { return _LaserTrackerQVC; }
        }

        public System.Windows.Input.ICommand LaserTrackerWirelessConfiguration
        {
            get { return _LaserTrackerWirelessConfiguration; }
        }

        /// <summary>
        /// STS dynamic is exposed three ways: start, stop, and a combined start/stop. The combined
        /// property reads its own field, so a view can bind one toggle button or a pair of buttons
        /// without them sharing an object unless the fields are set to do so.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerStartSTSDynamicCommand
        {
            get { return _LaserTrackerStartSTSDynamicCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerStopSTSDynamicCommand
        {
            get { return _LaserTrackerStopSTSDynamicCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerStartStopSTSDynamicCommand
        {
            get { return _LaserTrackerStartStopSTSDynamicCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerSTSSinglePointCommand
        {
            get { return _LaserTrackerSTSSinglePointCommand; }
        }

        /// <summary>
        /// The trigger single-point probe and the combined start/stop continuous probing and probe
        /// scan commands are separate fields. Each StartStop name is one property covering both
        /// directions, with no separate stop property next to it.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerTriggerSinglePointProbeCommand
        {
            get { return _LaserTrackerTriggerSinglePointProbeCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerStartStopProbeContiProbingCommand
        {
            get { return _LaserTrackerStartStopProbeContiProbingCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerStartStopProbeScanCommand
        {
            get { return _LaserTrackerStartStopProbeScanCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackeriScan3DStartStopScanningCommand
        {
            get { return _LaserTrackeriScan3DStartStopScanningCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerProbeIFCCommand
        {
            get { return _LaserTrackerProbeIFCCommand; }
        }

        /// <summary>
        /// The probe IFC and TTL commands are two more separate fields in the laser tracker group.
        /// The getters give no hint of what either command does when executed.
        /// </summary>
        public System.Windows.Input.ICommand LaserTrackerTTLCommand
        {
            get { return _LaserTrackerTTLCommand; }
        }

        public System.Windows.Input.ICommand LaserTrackerTriggerIxtevioMultiSMRCommand
        {
            get { return _LaserTrackerTriggerIxtevioMultiSMRCommand; }
        }

        /// <summary>
        /// System setup, auto-measure and its abort are grouped here. Abort has its own field, so
        /// it can be reached while auto-measure runs, provided the object held in
        /// _AbortAutoMeasureCommand allows it.
        /// </summary>
        public System.Windows.Input.ICommand SystemSetupCommand
        {
            get { return _SystemSetupCommand; }
        }

        public System.Windows.Input.ICommand AutoMeasureCommand
        {
            get { return _AutoMeasureCommand; }
        }

        public System.Windows.Input.ICommand AbortAutoMeasureCommand
        {
            get { return _AbortAutoMeasureCommand; }
        }

        /// <summary>
        /// CheckAllPartsCommand and CheckTrackerTeachCommand are distinct from
        /// Step5CheckTrackerTeachCommand further down. Each of the three reads its own field.
        /// </summary>
        public System.Windows.Input.ICommand CheckAllPartsCommand
        {
            get { return _CheckAllPartsCommand; }
        }

        public System.Windows.Input.ICommand CheckTrackerTeachCommand
        {
            get { return _CheckTrackerTeachCommand; }
        }

        /// <summary>
        /// Script commands cover run, stop, settings, run-one-line, load, save and offline
        /// scripting. Run and stop are separate fields, as elsewhere in this class.
        /// </summary>
        public System.Windows.Input.ICommand RunScriptCommand
        {
            get { return _RunScriptCommand; }
        }

        public System.Windows.Input.ICommand StopScriptCommand
        {
            get { return _StopScriptCommand; }
        }

        public System.Windows.Input.ICommand ScriptSettingsCommand
        {
            get { return _ScriptSettingsCommand; }
        }

        public System.Windows.Input.ICommand RunOneLineScriptCommand
        {
            get { return _RunOneLineScriptCommand; }
        }

        public System.Windows.Input.ICommand LoadScriptCommand
        {
            get { return _LoadScriptCommand; }
        }

        public System.Windows.Input.ICommand SaveScriptCommand
        {
            get { return _SaveScriptCommand; }
        }

        /// <summary>
        /// The property is OfflineScriptingCommand but its field is _OfflineScriptCommand.
        /// Searching by the property's stem will not find the field.
        /// </summary>
        public System.Windows.Input.ICommand OfflineScriptingCommand
        {
            get { return _OfflineScriptCommand; }
        }

        /// <summary>
        /// The calibration group runs from here to RsInfieldCalCalCommand. It covers capture,
        /// reconstruct, single-point, board and extension-tube measurement, and several calculation
        /// commands.
        /// </summary>
        public System.Windows.Input.ICommand AutoCalibCommand
        {
            get { return _AutoCalibCommand; }
        }

        public System.Windows.Input.ICommand CalibCaptureCommand
        {
            get { return _CalibCaptureCommand; }
        }

        public System.Windows.Input.ICommand CalibReconstructCommand
        {
            get { return _CalibReconstructCommand; }
        }

        public System.Windows.Input.ICommand CalibMeasureSinglePointCommand
        {
            get { return _CalibMeasureSinglePointCommand; }
        }

        /// <summary>
        /// CalibrationResetIndexAndDirectory has no Command suffix. Its field is
        /// _CalibrationResetIndexAndDirectory, and callers must use the bare name.
        /// </summary>
        public System.Windows.Input.ICommand CalibrationResetIndexAndDirectory
        {
            get { return _CalibrationResetIndexAndDirectory; }
        }

        public System.Windows.Input.ICommand CalibBoardMeasureCommand
        {
            get { return _CalibBoardMeasureCommand; }
        }

        public System.Windows.Input.ICommand CalibExtTubeMeasureCommand
        {
            get { return _CalibExtTubeMeasureCommand; }
        }

        /// <summary>
        /// Three RS calibration calculations follow (scanner, scanner SMR and extension tube), then
        /// RSCalibCommand and TubeCalibCommand. Each reads its own field.
        /// </summary>
        public System.Windows.Input.ICommand RSScannerCaliCalculationCommand
        {
            get { return _RSScannerCaliCalculationCommand; }
        }

        public System.Windows.Input.ICommand RSScannerSMRCaliCalculationCommand
        {
            get { return _RSScannerSMRCaliCalculationCommand; }
        }

        public System.Windows.Input.ICommand RSExtenTubeCaliCalculationCommand
        {
            get { return _RSExtenTubeCaliCalculationCommand; }
        }

        public System.Windows.Input.ICommand RSCalibCommand
        {
            get { return _RSCalibCommand; }
        }

        public System.Windows.Input.ICommand TubeCalibCommand
        {
            get { return _TubeCalibCommand; }
        }

        /// <summary>
        /// This in-field calibration trio uses the prefix Rs, not RS. C# identifiers are
        /// case-sensitive, so RsInfieldCalMeasureCommand and a name spelled
        /// RSInfieldCalMeasureCommand would be different members.
        /// </summary>
        public System.Windows.Input.ICommand RsInfieldCalMeasureCommand
        {
            get { return _RsInfieldCalMeasureCommand; }
        }

        public System.Windows.Input.ICommand RsInfieldCalScanCommand
        {
            get { return _RsInfieldCalScanCommand; }
        }

        public System.Windows.Input.ICommand RsInfieldCalCalCommand
        {
            get { return _RsInfieldCalCalCommand; }
        }

        /// <summary>
        /// These three properties end in CommandShortcut rather than Command. Property and field
        /// share the full name.
        /// </summary>
        public System.Windows.Input.ICommand ShowLogCommandShortcut
        {
            get { return _ShowLogCommandShortcut; }
        }

        public System.Windows.Input.ICommand ShowLicenseDialogCommandShortcut
        {
            get { return _ShowLicenseDialogCommandShortcut; }
        }

        public System.Windows.Input.ICommand ShowSupportLicenseDialogCommandShortcut
        {
            get { return _ShowSupportLicenseDialogCommandShortcut; }
        }

        /// <summary>
        /// The blank line inside this accessor changes nothing; the getter still only returns
        /// _GPUInfoCommand.
        /// </summary>
        public System.Windows.Input.ICommand GPUInfoCommand
        {
            get{ return _GPUInfoCommand; }

        }

        public System.Windows.Input.ICommand MPSettingsCommand
        {
            get { return _MPSettingsCommand; }
        }

        public System.Windows.Input.ICommand DeletePointCommand
        {
            get { return _DeletePointCommand; }
        }

        /// <summary>
        /// RestoreWindowsCommand sits among view-related commands but, like the rest, is only a
        /// pass-through read of its field.
        /// </summary>
        public System.Windows.Input.ICommand RestoreWindowsCommand
        {
            get { return _RestoreWindowsCommand; }
        }

        /// <summary>
        /// The selection commands cover delete, reverse, save, create-new-from, smooth, and the two
        /// selection modes, PC and PC2D. DeletePointCommand above is a separate field from
        /// DeleteSelectionCommand.
        /// </summary>
        public System.Windows.Input.ICommand DeleteSelectionCommand
        {
            get { return _DeleteSelectionCommand; }
        }

        public System.Windows.Input.ICommand ReverseSelectionCommand
        {
            get { return _ReverseSelectionCommand; }
        }

        public System.Windows.Input.ICommand SaveSelectionCommand
        {
            get { return _SaveSelectionCommand; }
        }

        public System.Windows.Input.ICommand CreateNewFromSelectionCommand
        {
            get { return _CreateNewFromSelectionCommand; }
        }

        public System.Windows.Input.ICommand PCSelectionCommand
        {
            get { return _PCSelectionCommand; }
        }

        public System.Windows.Input.ICommand PC2DSelectionCommand
        {
            get { return _PC2DSelectionCommand; }
        }

        /// <summary>
        /// Wireframe and compact mode are each an enable/disable pair on two fields. A view shows
        /// the current mode only through whatever the command objects themselves do; these getters
        /// hold no mode state.
        /// </summary>
        public System.Windows.Input.ICommand WireFrameEnableCommand
        {
            get { return _WireFrameEnableCommand; }
        }
        public System.Windows.Input.ICommand WireFrameDisableCommand
        {
            get { return _WireFrameDisableCommand; }
        }

        public System.Windows.Input.ICommand CompactModeEnableCommand
        {
            get { return _CompactModeEnableCommand; }
        }
        public System.Windows.Input.ICommand CompactModeDisableCommand
        {
            get { return _CompactModeDisableCommand; }
        }

        public System.Windows.Input.ICommand SmoothSelectionCommand
        {
            get { return _SmoothSelectionCommand; }
        }

        /// <summary>
        /// The alignment group runs through Align321CADGroupCommand. AlignPCCADCommand and
        /// AlignPCCADNewCommand are two separate fields, so both variants stay reachable side by
        /// side.
        /// </summary>
        public System.Windows.Input.ICommand AlignMatrixCommand
        {
            get { return _AlignMatrixCommand; }
        }

        public System.Windows.Input.ICommand AlignPCCADCommand
        {
            get { return _AlignPCCADCommand; }
        }

        public System.Windows.Input.ICommand AlignPCCADNewCommand
        {
            get { return _AlignPCCADNewCommand; }
        }

        public System.Windows.Input.ICommand FitPointCloudsCommand
        {
            get { return _FitPointCloudsCommand; }
        }

        public System.Windows.Input.ICommand AlignFeatureCommand
        {
            get { return _AlignFeatureCommand; }
        }

        public System.Windows.Input.ICommand Align321Command
        {
            get { return _Align321Command; }
        }

        public System.Windows.Input.ICommand AlignPlaneLinePointCommand
        {
            get { return _AlignPlaneLinePointCommand; }
        }

        /// <summary>
        /// Construct frame has a plain form and a WithMatrix form. They are independent fields, as
        /// with every other pair in this class.
        /// </summary>
        public System.Windows.Input.ICommand ConstructFrameCommand
        {
            get { return _ConstructFrameCommand; }
        }

        public System.Windows.Input.ICommand ConstructFrameWithMatrixCommand
        {
            get { return _ConstructFrameWithMatrixCommand; }
        }

        /// <summary>
        /// The CADGroup variants of the matrix, PCCAD and 321 alignments each have their own field,
        /// separate from the non-group versions above. A view must bind to the variant it intends.
        /// </summary>
        public System.Windows.Input.ICommand AlignMatrixCADGroupCommand
        {
            get { return _AlignMatrixCADGroupCommand; }
        }

        public System.Windows.Input.ICommand AlignDevicePostionUsingFeatureCommand
        {
            get { return _AlignDevicePostionUsingFeatureCommand; }
        }

        public System.Windows.Input.ICommand AlignPCCADCADGroupCommand
        {
            get { return _AlignPCCADCADGroupCommand; }
        }

        public System.Windows.Input.ICommand Align321CADGroupCommand
        {
            get { return _Align321CADGroupCommand; }
        }

        /// <summary>
        /// The report commands cover template editing, default report details and statistical
        /// analysis, each on its own field.
        /// </summary>
        public System.Windows.Input.ICommand EditReportControlTemplatesCommand
        {
            get { return _EditReportControlTemplatesCommand; }
        }

        public System.Windows.Input.ICommand EditDefaultReportDetailsCommand
        {
            get { return _EditDefaultReportDetailsCommand; }
        }

        public System.Windows.Input.ICommand ReportStatAnalysisCommand
        {
            get { return _ReportStatAnalysisCommand; }
        }

        /// <summary>
        /// FittingCommand is a general entry beside the per-shape fit commands that follow: point,
        /// plane, circle, sphere, line, cylinder, cone, edge types and rect. Each per-shape command
        /// reads its own field, and FitRectCommand comes after the compound feature commands.
        /// </summary>
        public System.Windows.Input.ICommand FittingCommand
        {
            get { return _FittingCommand; }
        }

        public System.Windows.Input.ICommand FitPointCommand
        {
            get { return _FitPointCommand; }
        }

        public System.Windows.Input.ICommand FitPlaneCommand
        {
            get { return _FitPlaneCommand; }
        }

        public System.Windows.Input.ICommand FitCircleCommand
        {
            get { return _FitCircleCommand; }
        }

        public System.Windows.Input.ICommand FitSphereCommand
        {
            get { return _FitSphereCommand; }
        }

        public System.Windows.Input.ICommand FitLineCommand
        {
            get { return _FitLineCommand; }
        }

        public System.Windows.Input.ICommand FitCylinderCommand
        {
            get { return _FitCylinderCommand; }
        }

        public System.Windows.Input.ICommand FitConeCommand
        {
            get { return _FitConeCommand; }
        }

        public System.Windows.Input.ICommand FitBevelEdgeCommand
        {
            get { return _FitBevelEdgeCommand; }
        }

        public System.Windows.Input.ICommand FitLinearEdgeCommand
        {
            get { return _FitLinearEdgeCommand; }
        }

        public System.Windows.Input.ICommand FitInnerEdgeCommand
        {
            get { return _FitInnerEdgeCommand; }
        }

        public System.Windows.Input.ICommand FitOuterEdgeCommand
        {
            get { return _FitOuterEdgeCommand; }
        }

        public System.Windows.Input.ICommand FitCurvedOuterEdgeCommand
        {
            get { return _FitCurvedOuterEdgeCommand; }
        }

        public System.Windows.Input.ICommand FitCurvedInnerEdgeCommand
        {
            get { return _FitCurvedInnerEdgeCommand; }
        }

        /// <summary>
        /// The compound feature project and intersect properties have no Command suffix. Their
        /// fields use the same bare names.
        /// </summary>
        public System.Windows.Input.ICommand CompoundFeatureProjectGeometry
        {
            get { return _CompoundFeatureProjectGeometry; }
        }

        public System.Windows.Input.ICommand CompoundFeatureIntersectGeometry
        {
            get { return _CompoundFeatureIntersectGeometry; }
        }

        public System.Windows.Input.ICommand FitRectCommand
        {
            get { return _FitRectCommand; }
        }

        /// <summary>
        /// MeaDisCommand and MeaAngCommand are kept in abbreviated form, as are the Calc commands
        /// that follow. Property and field names match exactly, and callers must use them as
        /// written.
        /// </summary>
        public System.Windows.Input.ICommand MeaDisCommand
        {
            get { return _MeaDisCommand; }
        }

        public System.Windows.Input.ICommand MeaAngCommand
        {
            get { return _MeaAngCommand; }
        }

        /// <summary>
        /// The Calc commands run from CalcCircCommand to CalcPosCommand, one field each. No getter
        /// here computes a value; computation happens only when the returned command is executed.
        /// </summary>
        public System.Windows.Input.ICommand CalcCircCommand
        {
            get { return _CalcCircCommand; }
        }

        public System.Windows.Input.ICommand CalcCylCommand
        {
            get { return _CalcCylCommand; }
        }

        public System.Windows.Input.ICommand CalcFlatCommand
        {
            get { return _CalcFlatCommand; }
        }

        public System.Windows.Input.ICommand CalcStraCommand
        {
            get { return _CalcStraCommand; }
        }

        public System.Windows.Input.ICommand CalcParaCommand
        {
            get { return _CalcParaCommand; }
        }

        public System.Windows.Input.ICommand CalcPerpCommand
        {
            get { return _CalcPerpCommand; }
        }

        public System.Windows.Input.ICommand CalcAngCommand
        {
            get { return _CalcAngCommand; }
        }

        public System.Windows.Input.ICommand CalcPosCommand
        {
            get { return _CalcPosCommand; }
        }

        

        /// <summary>
        /// Define outlier and record outlier are separate commands on separate fields, followed by
        /// combine shots and an inspection test command.
        /// </summary>
        public System.Windows.Input.ICommand DefineOutlierCommand
        {
            get { return _DefineOutlierCommand; }
        }

        public System.Windows.Input.ICommand RecordOutlierCommand
        {
            get { return _RecordOutlierCommand; }
        }

        public System.Windows.Input.ICommand CombineShotsCommand
        {
            get { return _CombineShotsCommand; }
        }

        public System.Windows.Input.ICommand InspectionTestCommand
        {
            get { return _InspectionTestCommand; }
        }

        public System.Windows.Input.ICommand Test1Command
        {
            get { return _Test1Command; }
        }

        public System.Windows.Input.ICommand Test2Command
        {
            get { return _Test2Command; }
        }

        /// <summary>
        /// The NewPart guide has previous, next, start-over and details commands. These getters do
        /// not track which step is current; any ordering between steps is up to the command objects
        /// and the code that uses them.
        /// </summary>
        public System.Windows.Input.ICommand NewPartPreviousStepCommand
        {
            get { return _NewPartPreviousStepCommand; }
        }

        public System.Windows.Input.ICommand NewPartNextStepCommand
        {
            get { return _NewPartNextStepCommand; }
        }

        public System.Windows.Input.ICommand NewPartStartOverCommand
        {
            get { return _NewPartStartOverCommand; }
        }

        /// <summary>
        /// StartRoboDKCommand is exposed among the NewPart guide commands but reads its own field,
        /// _StartRoboDKCommand, independent of them.
        /// </summary>
        public System.Windows.Input.ICommand StartRoboDKCommand
        {
            get { return _StartRoboDKCommand; }
        }

        public System.Windows.Input.ICommand NewPartGuideDetailsCommand
        {
            get { return _NewPartGuideDetailsCommand; }
        }

        /// <summary>
        /// The Calib guide mirrors the NewPart guide with its own previous, next, start-over and
        /// details fields, so navigating one guide's commands does not reach the other's objects.
        /// </summary>
        public System.Windows.Input.ICommand CalibPreviousStepCommand
        {
            get { return _CalibPreviousStepCommand; }
        }

        public System.Windows.Input.ICommand CalibNextStepCommand
        {
            get { return _CalibNextStepCommand; }
        }

        public System.Windows.Input.ICommand CalibStartOverCommand
        {
            get { return _CalibStartOverCommand; }
        }

        public System.Windows.Input.ICommand CalibGuideDetailsCommand
        {
            get { return _CalibGuideDetailsCommand; }
        }

        /// <summary>
        /// The Step2 to Step7 commands skip Step1 and Step3, and ConfirmPartAutoMeasureCommand
        /// carries no step prefix. Nothing in these getters enforces the order the numbers suggest;
        /// each command is readable at any time.
        /// </summary>
        public System.Windows.Input.ICommand Step2TransferPathCommand
        {
            get { return _Step2TransferPathCommand; }
        }

        public System.Windows.Input.ICommand Step2LoadPathCommand
        {
            get { return _Step2LoadPathCommand; }
        }

        public System.Windows.Input.ICommand Step4AddPartCommand
        {
            get { return _Step4AddPartCommand; }
        }

        public System.Windows.Input.ICommand Step4SkipStepDefineCommand
        {
            get { return _Step4SkipStepDefineCommand; }
        }

        public System.Windows.Input.ICommand ConfirmPartAutoMeasureCommand
        {
            get { return _ConfirmPartAutoMeasureCommand; }
        }

        public System.Windows.Input.ICommand Step5CheckTrackerTeachCommand
        {
            get { return _Step5CheckTrackerTeachCommand; }
        }

        public System.Windows.Input.ICommand Step6AdjustParamCommand
        {
            get { return _Step6AdjustParamCommand; }
        }

        public System.Windows.Input.ICommand Step6InspScriptCommand
        {
            get { return _Step6InspScriptCommand; }
        }

        public System.Windows.Input.ICommand Step7FinishCommand
        {
            get { return _Step7FinishCommand; }
        }

        

        /// <summary>
        /// Stereo calibration has an automatic and a stepwise command on separate fields.
        /// </summary>
        public System.Windows.Input.ICommand StereoCalAutoCommand
        {
            get { return _StereoCalAutoCommand; }
        }

        public System.Windows.Input.ICommand StereoCalStepCommand
        {
            get { return _StereoCalStepCommand; }
        }

        /// <summary>
        /// The two commands here, for sending points and running scripts, are separate fields like
        /// the rest. Each is only returned here, not executed.
        /// </summary>
        public System.Windows.Input.ICommand PolyWorksSendPointsCommand
        {
            get { return _PolyWorksSendPointsCommand; }
        }

        public System.Windows.Input.ICommand PolyWorksRunScriptsCommand
        {
            get { return _PolyWorksRunScriptsCommand; }
        }
        /// <summary>
        /// OfflineTestCommand is separate from OfflineScriptingCommand above, and from the
        /// transform matrix and apply-scale commands that follow.
        /// </summary>
        public System.Windows.Input.ICommand OfflineTestCommand
        {
            get { return _OfflineTestCommand; }
        }

        public System.Windows.Input.ICommand TransMatrixProcessCommand
        {
            get { return _TransMatrixProcessCommand; }
        }

        public System.Windows.Input.ICommand ApplyScaleCommand
        {
            get { return _ApplyScaleCommand; }
        }

        /// <summary>
        /// The LR-prefixed group runs to the end of the class, with the exception of
        /// LDGetPointCommand. It covers plane mode, settings, diagnostic, connection, path test,
        /// two scans, the sphere and circle path commands, the plan window, auto focus, home and
        /// virtual level.
        /// </summary>
        public System.Windows.Input.ICommand LRPlaneModeCommand
        {
            get { return _LRPlaneModeCommand; }
        }

        public System.Windows.Input.ICommand LRSettingsCommand
        {
            get { return _LRSettingsCommand; }
        }

        public System.Windows.Input.ICommand LRDiagnosticCommand
        {
            get { return _LRDiagnosticCommand; }
        }

        public System.Windows.Input.ICommand LRConnectionCommand
        {
            get { return _LRConnectionCommand; }
        }

        public System.Windows.Input.ICommand LRPathTestCommand
        {
            get { return _LRPathTestCommand; }
        }

        public System.Windows.Input.ICommand LRStartScanCommand
        {
            get { return _LRStartScanCommand; }
        }

        public System.Windows.Input.ICommand LRToolBallStartScanCommand
        {
            get { return _LRToolBallStartScanCommand; }
        }

        public System.Windows.Input.ICommand LRSpherePathCommand
        {
            get { return _LRSpherePathCommand; }
        }

        public System.Windows.Input.ICommand LRCirclePathCommand
        {
            get { return _LRCirclePathCommand; }
        }

        public System.Windows.Input.ICommand LROpenPlanWindowCommand
        {
            get { return _LROpenPlanWindowCommand; }
        }

        /// <summary>
        /// The property is LRAutoFocusCommand but the field is _LRAutoFocus, without the suffix. A
        /// maintainer tracing this command must follow the getter rather than search by the
        /// property name.
        /// </summary>
        public System.Windows.Input.ICommand LRAutoFocusCommand
        {
            get { return _LRAutoFocus; }
        }

        /// <summary>
        /// This property uses the LD prefix rather than LR, and its field _LDGetPoint drops the
        /// Command suffix. Callers must use LDGetPointCommand exactly, and the field is found under
        /// its own shorter name.
        /// </summary>
        public System.Windows.Input.ICommand LDGetPointCommand
        {
            get { return _LDGetPoint; }
        }

        public System.Windows.Input.ICommand LRHomeCommand
        {
            get { return _LRHomeCommand; }
        }

        public System.Windows.Input.ICommand LRVirtualLevelCommand
        {
            get { return _LRVirtualLevelCommand; }
        }

        /// <summary>
        /// LRShowVirtualLevelCommand and LRVirtualLevelCommand read two different fields. Showing
        /// and performing the virtual level are therefore separate command objects, both
        /// independent of the other two virtual level commands in this class.
        /// </summary>
        public System.Windows.Input.ICommand LRShowVirtualLevelCommand
        {
            get { return _LRShowVirtualLevelCommand; }
        }

        #endregion
    }
}
