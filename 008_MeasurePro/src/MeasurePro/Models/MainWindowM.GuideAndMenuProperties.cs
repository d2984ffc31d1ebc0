/*
 * Holds the bindable view-model state behind the new-part and calibration guide panels, the ribbon
 * menus for several instruments, the offline-simulation status bar, and a few developer test
 * helpers. Almost every setter writes its backing field and then calls RaisedPropertyChanged, so
 * WPF bindings re-read the value. Some setters also drive other properties: EnableUI always
 * re-enables the help tab, OfflineSimulation sets SimulationModeON and the status bar colour, and
 * OfflineSimulationVisibility can switch simulation off. Command properties have no setter, so
 * their backing fields must be assigned within the class before bindings read them. Two setters
 * route work through MeasureProUtilities.InvokeUIAction at DispatcherPriority.Normal rather than
 * acting on the calling line.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.IO.Compression;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MathNet.Numerics.LinearAlgebra;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using MeasurePro.Dialogues;
using System.Xml.Linq;
using MeasurePro.Hoops;

using UserBoundayNameType = System.String;
using ITrackerBoundayType = System.Tuple<double[], double[]>;
using BoundaryPointType = System.Tuple<double[], double[]>;
using MeshDataType = System.Tuple<System.Byte[], System.Byte[]>;
using log4net.Repository.Hierarchy;
using System.Diagnostics;
using System.Windows.Interop;
using System.ServiceModel.Channels;
using Unity;
using System.Windows.Forms;
using MessagePack;


using MessageBox = System.Windows.MessageBox;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Unlike the sibling setters, the field write and the notification both happen inside the
        /// action handed to InvokeUIAction, with false and Normal priority. They therefore happen
        /// together under whatever dispatch that helper applies. The field is not written on the
        /// caller's line itself.
        /// </summary>
        public string PointCloudCount
        {
            get { return _PointCloudCount; }
            set
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    _PointCloudCount = value;
                    RaisedPropertyChanged(nameof(PointCloudCount));
                }, false, DispatcherPriority.Normal);
            }
        }

        /// <summary>
        /// Raises a notification on every set, even when the value is unchanged. Compare the
        /// guarded menu-visibility setters further down.
        /// </summary>
        public Visibility ScriptRecrordingStatusButtonVisibility
        {
            get { return _ScriptRecrordingStatusButtonVisibility; }
            set
            {
                _ScriptRecrordingStatusButtonVisibility = value;
                RaisedPropertyChanged(nameof(ScriptRecrordingStatusButtonVisibility));
            }
        }

        /// <summary>
        /// Kept as a plain string and passed to bindings unchanged. Nothing here checks that it
        /// names an existing resource.
        /// </summary>
        public string SciptStatusButtonImage
        {
            get { return _SciptStatusButtonImage; }
            set
            {
                _SciptStatusButtonImage = value;
                RaisedPropertyChanged(nameof(SciptStatusButtonImage));
            }
        }

        /// <summary>
        /// The guide panel's visibility and the seven step visibilities below are independent.
        /// Setting one step visible does not hide the others, so a caller moving between steps must
        /// set each affected step itself.
        /// </summary>
        public Visibility NewPartGuideVisibility
        {
            get { return _NewPartGuideVisibility; }
            set { _NewPartGuideVisibility = value; RaisedPropertyChanged(nameof(NewPartGuideVisibility)); }
        }

        public Visibility Step1Visibility
        {
            get { return _Step1Visibility; }
            set { _Step1Visibility = value; RaisedPropertyChanged(nameof(Step1Visibility)); }
        }

        public Visibility Step2Visibility
        {
            get { return _Step2Visibility; }
            set { _Step2Visibility = value; RaisedPropertyChanged(nameof(Step2Visibility)); }
        }

        public Visibility Step3Visibility
        {
            get { return _Step3Visibility; }
            set { _Step3Visibility = value; RaisedPropertyChanged(nameof(Step3Visibility)); }
        }

        public Visibility Step4Visibility
        {
            get { return _Step4Visibility; }
            set { _Step4Visibility = value; RaisedPropertyChanged(nameof(Step4Visibility)); }
        }

        public Visibility Step5Visibility
        {
            get { return _Step5Visibility; }
            set { _Step5Visibility = value; RaisedPropertyChanged(nameof(Step5Visibility)); }
        }

        public Visibility Step6Visibility
        {
            get { return _Step6Visibility; }
            set { _Step6Visibility = value; RaisedPropertyChanged(nameof(Step6Visibility)); }
        }

        public Visibility Step7Visibility
        {
            get { return _Step7Visibility; }
            set { _Step7Visibility = value; RaisedPropertyChanged(nameof(Step7Visibility)); }
        }

        /// <summary>
        /// The new-part guide width set (ExtensionWidth, Max, Min, Normal) accepts any int. Nothing
        /// here keeps Min &lt;= Normal &lt;= Max, and every set raises a notification.
        /// </summary>
        public int ExtensionWidth
        {
            get { return _ExtensionWidth; }
            set { _ExtensionWidth = value; RaisedPropertyChanged(nameof(ExtensionWidth)); }
        }

        public int NewPartGuideMaxWidth
        {
            get { return _NewPartGuideMaxWidth; }
            set { _NewPartGuideMaxWidth = value; RaisedPropertyChanged(nameof(NewPartGuideMaxWidth)); }
        }

        public int NewPartGuideMinWidth
        {
            get { return _NewPartGuideMinWidth; }
            set { _NewPartGuideMinWidth = value; RaisedPropertyChanged(nameof(NewPartGuideMinWidth)); }
        }

        public int NewPartGuideNormalWidth
        {
            get { return _NewPartGuideNormalWidth; }
            set { _NewPartGuideNormalWidth = value; RaisedPropertyChanged(nameof(NewPartGuideNormalWidth)); }
        }

        /// <summary>
        /// The collection reference can only be replaced inside the class, and doing so raises no
        /// property notification. Adding or removing items is reported by ObservableCollection's
        /// own change events.
        /// </summary>
        public ObservableCollection<string> StereoCalSteps { get; private set; }

        /// <summary>
        /// The calibration guide has its own visibility and three step visibilities. Like the
        /// new-part steps, they do not hide each other.
        /// </summary>
        public Visibility CalibrationGuideVisibility
        {
            get { return _CalibrationGuideVisibility; }
            set { _CalibrationGuideVisibility = value; RaisedPropertyChanged(nameof(CalibrationGuideVisibility)); }
        }

        public Visibility CalibStep1Visibility
        {
            get { return _CalibStep1Visibility; }
            set { _CalibStep1Visibility = value; RaisedPropertyChanged(nameof(CalibStep1Visibility)); }
        }

        public Visibility CalibStep2Visibility
        {
            get { return _CalibStep2Visibility; }
            set { _CalibStep2Visibility = value; RaisedPropertyChanged(nameof(CalibStep2Visibility)); }
        }

        public Visibility CalibStep3Visibility
        {
            get { return _CalibStep3Visibility; }
            set { _CalibStep3Visibility = value; RaisedPropertyChanged(nameof(CalibStep3Visibility)); }
        }

        /// <summary>
        /// Selected calibration, tube and tube-measurement indices are stored as strings. No
        /// parsing or range check happens here.
        /// </summary>
        public string CalibIndexSelected
        {
            get { return _CalibIndexSelected; }
            set { _CalibIndexSelected = value; RaisedPropertyChanged(nameof(CalibIndexSelected)); }
        }

        public string TubeIndexSelected
        {
            get { return _TubeIndexSelected; }
            set { _TubeIndexSelected = value; RaisedPropertyChanged(nameof(TubeIndexSelected)); }
        }

        public string TubeMeaIndexSelected
        {
            get { return _TubeMeaIndexSelected; }
            set { _TubeMeaIndexSelected = value; RaisedPropertyChanged(nameof(TubeMeaIndexSelected)); }
        }

        public bool TubeIndexEnabled
        {
            get { return _TubeIndexEnabled; }
            set { _TubeIndexEnabled = value; RaisedPropertyChanged(nameof(TubeIndexEnabled)); }
        }

        /// <summary>
        /// Not tied to StereoCalSteps: nothing checks that the selected text is one of the
        /// collection's items.
        /// </summary>
        public string StereoCalStepSelected
        {
            get { return _StereoCalStepSelected; }
            set { _StereoCalStepSelected = value; RaisedPropertyChanged(nameof(StereoCalStepSelected)); }
        }

        public string CalibrationMessage
        {
            get { return _CalibrationMessage; }
            set { _CalibrationMessage = value; RaisedPropertyChanged(nameof(CalibrationMessage)); }
        }

        /// <summary>
        /// This is the calibration guide's width set, separate from the new-part guide widths
        /// above. Changing one set never touches the other, and again no ordering between Max,
        /// Normal and Min is enforced.
        /// </summary>
        public int ExtensionWidth2
        {
            get { return _ExtensionWidth2; }
            set { _ExtensionWidth2 = value; RaisedPropertyChanged(nameof(ExtensionWidth2)); }
        }
        public int CalibrationGuideMaxWidth
        {
            get { return _CalibrationGuideMaxWidth; }
            set { _CalibrationGuideMaxWidth = value; RaisedPropertyChanged(nameof(CalibrationGuideMaxWidth)); }
        }
        public int CalibrationGuideNormalWidth
        {
            get { return _CalibrationGuideNormalWidth; }
            set { _CalibrationGuideNormalWidth = value; RaisedPropertyChanged(nameof(CalibrationGuideNormalWidth)); }
        }
        public int CalibrationGuideMinWidth
        {
            get { return _CalibrationGuideMinWidth; }
            set { _CalibrationGuideMinWidth = value; RaisedPropertyChanged(nameof(CalibrationGuideMinWidth)); }
        }

        /// <summary>
        /// Stored unclamped; any range limit comes from the control bound to it.
        /// </summary>
        public int CalProgressValue { get => _CalProgressValue; set { _CalProgressValue = value; RaisedPropertyChanged(nameof(CalProgressValue)); } }

        public string RsInfieldCalIndexSelected
        {
            get { return _RsInfieldCalIndexSelected; }
            set { _RsInfieldCalIndexSelected = value; RaisedPropertyChanged(nameof(RsInfieldCalIndexSelected)); }
        }

        public Visibility RsDiagVisibility
        {
            get { return _RsDiagVisibility; }
            set { _RsDiagVisibility = value; RaisedPropertyChanged(nameof(RsDiagVisibility)); }
        }

        public bool TestWithCamera
        {
            get { return _TestWithCamera; }
            set { _TestWithCamera = value; RaisedPropertyChanged(nameof(TestWithCamera)); }
        }

        /// <summary>
        /// Guard: unless RapidScanConnection is exactly the string "NO RS" (ordinal, case-sensitive
        /// comparison), the method shows a blocking message and returns without opening anything.
        /// </summary>
        public void TestFunc1()
        {
            if (RapidScanConnection != "NO RS")
            {
                // MethodBase.GetCurrentMethod().Name evaluates to "TestFunc1", so the message
                // helper receives the same caller name that nameof(TestFunc1) supplies later in
                // the call.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"Disconnect RapidScan first to test communication.", Properties.Resources.PopUpMeasureProRapidScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(TestFunc1), true);
                return;
            }

            // Setting Owner to the main window keeps the dialog above it and minimises it with it.
            // ShowDialog then blocks this method until the communication test window closes.
            CommTestWindow commTestWindow = new CommTestWindow(MainWinM) { Owner = MainWindow.Instance };
            commTestWindow.ShowDialog();
        }
        public void TestFunc2()
        {

        }


        /// <summary>
        /// Only stores and notifies; starting or stopping the scan is not triggered from this
        /// setter.
        /// </summary>
        public bool StartStopIScanChecked
        {
            get { return _StartStopIScanChecked; }
            set { _StartStopIScanChecked = value; RaisedPropertyChanged(nameof(StartStopIScanChecked)); }
        }

        /// <summary>
        /// VizStepsContent, its size and its foreground brush (further down) are independent
        /// properties. Changing the text leaves size and colour as they were.
        /// </summary>
        public string VizStepsContent { get { return _VizStepsContent; } set { _VizStepsContent = value; RaisedPropertyChanged(nameof(VizStepsContent)); } }

        public int VizStepsContentSize { get { return _VizStepsContentSize; } set { _VizStepsContentSize = value; RaisedPropertyChanged(nameof(VizStepsContentSize)); } }

        /// <summary>
        /// Assigning a new collection replaces the whole list and notifies. Edits to the existing
        /// collection rely on ObservableCollection's own events instead.
        /// </summary>
        public ObservableCollection<RibbonApplicationMenuItem> RecentFilesList { get => _RecentFilesList; set { _RecentFilesList = value; RaisedPropertyChanged(nameof(RecentFilesList)); } }

        public ICommand CADInspectionCommand { get { return _CADInspectionCommand; } }

        public ICommand ExtractFeaturesFromPointcloudsCommand { get { return _ExtractFeaturesFromPointcloudsCommand; } }

        public ICommand ConstructFeatureWindowOpen { get { return _ConstructFeatureWindowOpen; } }
        public ICommand ProbeFeatureWindowOpen { get { return _ProbeFeatureWindowOpen; } }

        public ICommand PickFeaturesFromCADCommand { get { return _PickFeaturesFromCADCommand; } }

        public ICommand RecentFilesListClearAllCommand { get { return _RecentFilesListClearAllCommand; } }

        public Visibility EngineeringVisibility { get { return _EngineeringVisibility; } set { _EngineeringVisibility = value; RaisedPropertyChanged(nameof(EngineeringVisibility)); } }

        public Visibility SoftwareTeamDevelopmentVisibility { get { return _SoftwareTeamDevelopmentVisibility; } set { _SoftwareTeamDevelopmentVisibility = value; RaisedPropertyChanged(nameof(SoftwareTeamDevelopmentVisibility)); } }

        public ICommand OpenZippedLogFileCommand { get { return _OpenZippedLogFileCommand; } }

        public ICommand RecoverCorruptedProjectCommand { get { return _RecoverCorruptedProjectCommand; } }

        /// <summary>
        /// Every set, true or false, also forces EnableHelpTab to true. So disabling the UI leaves
        /// the help tab usable. To disable the help tab too, set EnableHelpTab after EnableUI,
        /// because the reverse order is overwritten.
        /// </summary>
        public bool EnableUI { get { return _EnableUI; } set { _EnableUI = value; RaisedPropertyChanged(nameof(EnableUI)); EnableHelpTab = true; } }  //MSUI_01.02 (ennable disable IHM)

        public bool EnableHelpTab { get { return _EnableHelpTab; } set { _EnableHelpTab = value; RaisedPropertyChanged(nameof(EnableHelpTab)); } }

        public Brush VizStepsContentFontForeground { get => _VizStepsContentFontForeground; set { _VizStepsContentFontForeground = value; RaisedPropertyChanged(nameof(VizStepsContentFontForeground)); } }

        public ICommand MuteSoundsCommand { get { return _MuteSoundsCommand; } } //MSUI_2.03 Mute Sounds

        /// <summary>
        /// Equality guard: assigning the current value returns before notifying. The PLC, SPC,
        /// linear-rail, ProGage, IScan and I360 head group visibilities follow the same rule.
        /// </summary>
        public Visibility OtherInstrumentsMenuVisibility { get => _OtherInstrumentsMenuVisibility; set { if (_OtherInstrumentsMenuVisibility == value) return; _OtherInstrumentsMenuVisibility = value; RaisedPropertyChanged(nameof(OtherInstrumentsMenuVisibility)); } }

        public bool SelectionModeChecked { get => _SelectionModeChecked; set { _SelectionModeChecked = value; RaisedPropertyChanged(nameof(SelectionModeChecked)); } }

        public bool CADInspectionModeChecked { get => _CADInspectionModeChecked; set { _CADInspectionModeChecked = value; RaisedPropertyChanged(nameof(CADInspectionModeChecked)); } }

        /// <summary>
        /// Three separate commands let the UI enable, disable or toggle CAD moving. Their backing
        /// fields decide how they interact.
        /// </summary>
        public ICommand MoveCADEnableCommand { get { return _MoveCADEnableCommand; } }
        public ICommand MoveCADDisableCommand { get { return _MoveCADDisableCommand; } }
        public ICommand MoveCADToggleCommand { get { return _MoveCADToggleCommand; } }

        public ICommand EditAnnotationTemplatesCommand { get { return _EditAnnotationTemplatesCommand; } }

        public ICommand ShowHideGeometryControlsCommand { get { return _ShowHideGeometryControlsCommand; } }

        /// <summary>
        /// Has no backing field. It reads and writes MeasureProSetting.DisplaySettings directly, so
        /// the brush is shared with the settings object. Every get writes an Info log line, so each
        /// binding read adds a log entry. A change made straight to the setting does not raise this
        /// property's notification.
        /// </summary>
        public Brush RectangleStrokeBrush { get { ErrorHandle.LogError.logger.Info("Test RectangleStrokeBrush "); return MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor; } set { MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value; RaisedPropertyChanged(nameof(RectangleStrokeBrush)); } }

        /// <summary>
        /// Normally driven from OfflineSimulationVisibility, which copies its value here on every
        /// set.
        /// </summary>
        public Visibility OfflineSimulationStatusBarVisibility { get { return _OfflineSimulationStatusBarVisibility; } set { _OfflineSimulationStatusBarVisibility = value; RaisedPropertyChanged(nameof(OfflineSimulationStatusBarVisibility)); } }

        /// <summary>
        /// Holds a colour name as a string. OfflineSimulation writes "DarkGreen" when turned on and
        /// "Red" when turned off.
        /// </summary>
        public string OfflineSimulationStatusBarColor { get { return _OfflineSimulationStatusBarColor; } set { _OfflineSimulationStatusBarColor = value; RaisedPropertyChanged(nameof(OfflineSimulationStatusBarColor)); } }

        public ICommand OpenTempAutoSaveDirectoryCommand { get => _OpenTempAutoSaveDirectoryCommand; }

        public ICommand ResetLoadingPopUPCommand { get => _ResetLoadingPopUPCommand; }
        public ICommand StartLDDebugDataDumpCommand { get { return _StartLDDebugDataDumpCommand; } }

        public ICommand StopLDDebugDataDumpCommand { get { return _StopLDDebugDataDumpCommand; } }

        public ICommand LDDumpRejectionAnalysis { get { return _LDDumpRejectionAnalysis; } }

        /// <summary>
        /// PLC menu block: a guarded group visibility, an enable flag, connection image and label
        /// strings, and connect and settings commands. The SPC, linear-rail and I360 head blocks
        /// use the same shape.
        /// </summary>
        public Visibility PLCInstrumentGroupMenuVisibility { get => _PLCInstrumentGroupMenuVisibility; set { if (_PLCInstrumentGroupMenuVisibility == value) return; _PLCInstrumentGroupMenuVisibility = value; RaisedPropertyChanged(nameof(PLCInstrumentGroupMenuVisibility)); } }
        public bool PLCEnable { get { return _PLCEnable; } set { _PLCEnable = value; RaisedPropertyChanged(nameof(PLCEnable)); } }
        public string PLCConnectionImage { get { return _PLCConnectionImage; } set { _PLCConnectionImage = value; RaisedPropertyChanged(nameof(PLCConnectionImage)); } }
        public string PLCConnectionLabel { get { return _PLCConnectionLabel; } set { _PLCConnectionLabel = value; RaisedPropertyChanged(nameof(PLCConnectionLabel)); } }
        public ICommand ConnectPLCCommand { get { return _ConnectPLCCommand; } }
        public ICommand PLCSettingCommand { get { return _PLCSettingCommand; } }
        /// <summary>
        /// No equality guard here, unlike the PLC group visibility above, so repeated equal sets
        /// still notify.
        /// </summary>
        public Visibility WelleraPLCInstrumentVisibility { get { return _WelleraPLCInstrumentVisibility; } set { _WelleraPLCInstrumentVisibility = value; RaisedPropertyChanged(nameof(WelleraPLCInstrumentVisibility)); } }

        public Visibility SPCInstrumentGroupMenuVisibility { get => _SPCInstrumentGroupMenuVisibility; set { if (_SPCInstrumentGroupMenuVisibility == value) return; _SPCInstrumentGroupMenuVisibility = value; RaisedPropertyChanged(nameof(SPCInstrumentGroupMenuVisibility)); } }
        public bool SPCEnable { get { return _SPCEnable; } set { _SPCEnable = value; RaisedPropertyChanged(nameof(SPCEnable)); } }
        public string SPCConnectionImage { get { return _SPCConnectionImage; } set { _SPCConnectionImage = value; RaisedPropertyChanged(nameof(SPCConnectionImage)); } }
        public string SPCConnectionLabel { get { return _SPCConnectionLabel; } set { _SPCConnectionLabel = value; RaisedPropertyChanged(nameof(SPCConnectionLabel)); } }
        public ICommand ConnectSPCCommand { get { return _ConnectSPCCommand; } }
        public ICommand SPCSettingCommand { get { return _SPCSettingCommand; } }

        public Visibility LinearRailInstrumentGroupMenuVisibility { get => _LinearRailInstrumentGroupMenuVisibility; set { if (_LinearRailInstrumentGroupMenuVisibility == value) return; _LinearRailInstrumentGroupMenuVisibility = value; RaisedPropertyChanged(nameof(LinearRailInstrumentGroupMenuVisibility)); } }
        public bool LinearRailEnable { get { return _LinearRailEnable; } set { _LinearRailEnable = value; RaisedPropertyChanged(nameof(LinearRailEnable)); } }
        public string LinearRailConnectionImage { get { return _LinearRailConnectionImage; } set { _LinearRailConnectionImage = value; RaisedPropertyChanged(nameof(LinearRailConnectionImage)); } }
        public string LinearRailConnectionLabel { get { return _LinearRailConnectionLabel; } set { _LinearRailConnectionLabel = value; RaisedPropertyChanged(nameof(LinearRailConnectionLabel)); } }
        /// <summary>
        /// The label describes the action the next click performs. For example, setting true stores
        /// true and then sets LinearRailEnableDisableUserLabel to Resources.DisableUser, while
        /// false picks Resources.EnableUser. The label's own notification fires before this
        /// property's.
        /// </summary>
        public bool LinearRailEnableUserChecked
        {
            get { return _LinearRailEnableUserChecked; }
            set
            {
                _LinearRailEnableUserChecked = value;
                if (value)
                    LinearRailEnableDisableUserLabel = Properties.Resources.DisableUser;
                else
                    LinearRailEnableDisableUserLabel = Properties.Resources.EnableUser;
                RaisedPropertyChanged(nameof(LinearRailEnableUserChecked));
            }
        }
        public string LinearRailEnableDisableUserLabel { get { return _LinearRailEnableDisableUserLabel; } set { _LinearRailEnableDisableUserLabel = value; RaisedPropertyChanged(nameof(LinearRailEnableDisableUserLabel)); } }
        public ICommand ConnectLinearRailCommand { get { return _ConnectLinearRailCommand; } }
        public ICommand LinearRailSettingCommand { get { return _LinearRailSettingCommand; } }
        public ICommand LinearRailRTDataCommand { get { return _LinearRailRTDataCommand; } }
        public ICommand LinearRailHomeCommand { get { return _LinearRailHomeCommand; } }
        public ICommand LinearRailEnableDisableUserCommand { get { return _LinearRailEnableDisableUserCommand; } }

        /// <summary>
        /// ProGage block: guarded visibility, enable flag, commands for connect, continuous
        /// probing, scan, calibrate and configuration, and separate label and image strings. This
        /// model does not update those strings when the commands run.
        /// </summary>
        public Visibility ProGageMenuVisibility { get => _ProGageMenuVisibility; set { if (_ProGageMenuVisibility == value) return; _ProGageMenuVisibility = value; RaisedPropertyChanged(nameof(ProGageMenuVisibility)); } }
        public bool ProGageEnable { get { return _ProGageEnable; } set { _ProGageEnable = value; RaisedPropertyChanged(nameof(ProGageEnable)); } }
        public ICommand ProGageConnectCommand { get { return _ProGageConnectCommand; } }
        public ICommand ProGageContinuousProbingCommand { get { return _ProGageContinuousProbingCommand; } }
        public ICommand ProGageScanCommand { get { return _ProGageScanCommand; } }
        public ICommand ProGageCalibrateCommand { get { return _ProGageCalibrateCommand; } }
        public ICommand ProGageConfigurationCommand { get { return _ProGageConfigurationCommand; } }
        public string ProGageConnectionLabel { get { return _ProGageConnectionLabel; } set { _ProGageConnectionLabel = value; RaisedPropertyChanged(nameof(ProGageConnectionLabel)); } }
        public string ProGageConnectionImage { get { return _ProGageConnectionImage; } set { _ProGageConnectionImage = value; RaisedPropertyChanged(nameof(ProGageConnectionImage)); } }
        public string ProGageContinuousProbingLabel { get { return _ProGageContinuousProbingLabel; } set { _ProGageContinuousProbingLabel = value; RaisedPropertyChanged(nameof(ProGageContinuousProbingLabel)); } }
        public string ProGageScanLabel { get { return _ProGageScanLabel; } set { _ProGageScanLabel = value; RaisedPropertyChanged(nameof(ProGageScanLabel)); } }

        /// <summary>
        /// IScan block: guarded visibility, enable flag and the tracker/handheld/disconnect and
        /// scan commands, then label, image and state flags.
        /// </summary>
        public Visibility IScanMenuVisibility { get => _IScanMenuVisibility; set { if (_IScanMenuVisibility == value) return; _IScanMenuVisibility = value; RaisedPropertyChanged(nameof(IScanMenuVisibility)); } }
        public bool IScanEnable { get { return _IScanEnable; } set { _IScanEnable = value; RaisedPropertyChanged(nameof(IScanEnable)); } }
        public ICommand IScanTrackerConnectCommand { get { return _IScanTrackerConnectCommand; } }
        public ICommand IScanHandheldConnectCommand { get { return _IScanHandheldConnectCommand; } }
        public ICommand IScanDisconnectCommand { get { return _IScanDisconnectCommand; } }
        public ICommand IScanScanLaserCommand { get { return _IScanScanLaserCommand; } }
        public ICommand IScanScanMarkPointCommand { get { return _IScanScanMarkPointCommand; } }
        public ICommand IScanStopScanCommand { get { return _IScanStopScanCommand; } }
        public ICommand IScanConfigurationCommand { get { return _IScanConfigurationCommand; } }
        public ICommand IScanShowHideMarkPointsCommand { get { return _IScanShowHideMarkPointsCommand; } }
        public ICommand IScanClearMarkPointsCommand { get { return _IScanClearMarkPointsCommand; } }
        public string IScanConnectionLabel { get { return _IScanConnectionLabel; } set { _IScanConnectionLabel = value; RaisedPropertyChanged(nameof(IScanConnectionLabel)); } }
        public string IScanConnectionImage { get { return _IScanConnectionImage; } set { _IScanConnectionImage = value; RaisedPropertyChanged(nameof(IScanConnectionImage)); } }
        public string IScanScanLabel { get { return _IScanScanLabel; } set { _IScanScanLabel = value; RaisedPropertyChanged(nameof(IScanScanLabel)); } }
        /// <summary>
        /// These four state flags are independent setters. Nothing here prevents laser scanning and
        /// mark-point scanning from both being true.
        /// </summary>
        public bool IScanMarkPointsVisible { get { return _IScanMarkPointsVisible; } set { _IScanMarkPointsVisible = value; RaisedPropertyChanged(nameof(IScanMarkPointsVisible)); } }
        public bool IScanHandheldConnected { get { return _IScanHandheldConnected; } set { _IScanHandheldConnected = value; RaisedPropertyChanged(nameof(IScanHandheldConnected)); } }
        public bool IScanScanningLaser { get { return _IScanScanningLaser; } set { _IScanScanningLaser = value; RaisedPropertyChanged(nameof(IScanScanningLaser)); } }
        public bool IScanScanningMarkPoint { get { return _IScanScanningMarkPoint; } set { _IScanScanningMarkPoint = value; RaisedPropertyChanged(nameof(IScanScanningMarkPoint)); } }

        public ICommand FitViewCommand { get { return _FitViewCommand; } }

        /// <summary>
        /// The field is stored at once, while the actual show or hide of the DRO window goes
        /// through InvokeUIAction with true and Normal priority. The notification is raised after
        /// that call returns. The lambda captures the value parameter, so a later set cannot change
        /// what this call applies.
        /// </summary>
        public bool ShowInstumentDRO
        {
            get { return _ShowInstumentDRO; }
            set
            {
                _ShowInstumentDRO = value;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWin.ShowOrHideDROWindow(value);
                }, true, DispatcherPriority.Normal);
                RaisedPropertyChanged(nameof(ShowInstumentDRO));
            }
        }

        public ICommand SelectNoneCommand { get { return _SelectNoneCommand; } }

        /// <summary>
        /// The visibility of the exit-mode button and the ExitCurrentMode command are separate
        /// members. Showing the button does not enable or alter the command.
        /// </summary>
        public Visibility ExitCurrentModeVisibility { get { return _ExitCurrentModeVisibility; } set { _ExitCurrentModeVisibility = value; RaisedPropertyChanged(nameof(ExitCurrentModeVisibility)); } }
        public ICommand ExitCurrentMode { get { return _ExitCurrentMode; } }

        public Visibility SelectionModeVisibility { get { return _SelectionModeVisibility; } set { _SelectionModeVisibility = value; RaisedPropertyChanged(nameof(SelectionModeVisibility)); } }

        /// <summary>
        /// Besides storing the flag, this copies it into SimulationModeON and picks the status bar
        /// colour: true gives "DarkGreen", false gives "Red". The colour's notification is raised
        /// before OfflineSimulation's own.
        /// </summary>
        public bool OfflineSimulation
        {
            get { return _OfflineSimulation; }
            set
            {
                _OfflineSimulation = value;
                SimulationModeON = value;
                if (value)
                    OfflineSimulationStatusBarColor = "DarkGreen";
                else
                    OfflineSimulationStatusBarColor = "Red";
                RaisedPropertyChanged(nameof(OfflineSimulation));
            }
        }

        /// <summary>
        /// Only Collapsed switches simulation off; Hidden leaves it as it is. For example, setting
        /// Collapsed sets OfflineSimulation to false, which makes the colour "Red" and
        /// SimulationModeON false, and then the status bar visibility becomes Collapsed. Any value
        /// is mirrored to OfflineSimulationStatusBarVisibility.
        /// </summary>
        public Visibility OfflineSimulationVisibility
        {
            get { return _OfflineSimulationVisibility; }
            set
            {
                _OfflineSimulationVisibility = value;
                if (value == Visibility.Collapsed)
                    OfflineSimulation = false;
                OfflineSimulationStatusBarVisibility = value;
                RaisedPropertyChanged(nameof(OfflineSimulationVisibility));
            }
        }

        public Visibility I360HeadInstrumentGroupMenuVisibility { get => _I360HeadInstrumentGroupMenuVisibility; set { if (_I360HeadInstrumentGroupMenuVisibility == value) return; _I360HeadInstrumentGroupMenuVisibility = value; RaisedPropertyChanged(nameof(I360HeadInstrumentGroupMenuVisibility)); } }
        public bool I360HeadEnable { get { return _I360HeadEnable; } set { _I360HeadEnable = value; RaisedPropertyChanged(nameof(I360HeadEnable)); } }
        public string I360HeadConnectionImage { get { return _I360HeadConnectionImage; } set { _I360HeadConnectionImage = value; RaisedPropertyChanged(nameof(I360HeadConnectionImage)); } }
        public string I360HeadConnectionLabel { get { return _I360HeadConnectionLabel; } set { _I360HeadConnectionLabel = value; RaisedPropertyChanged(nameof(I360HeadConnectionLabel)); } }
        public ICommand ConnectI360HeadCommand { get { return _ConnectI360HeadCommand; } }
        public ICommand I360HeadSettingCommand { get { return _I360HeadSettingCommand; } }
        public ICommand I360HeadRTDataCommand { get { return _I360HeadRTDataCommand; } }

        public ICommand DumpVisualizerSegmentKeys { get { return _DumpVisualizerSegmentKeys; } }

        public ICommand TestingButton { get { return _TestingButton; } }

        /// <summary>
        /// Any exception from the segment dump is logged, message first and then stack trace, and
        /// then swallowed. The command caller never sees a failure.
        /// </summary>
        public void DumpVisualizerSegmentKeysFunc()
        {
            try
            {
                Hoops.VisualizeUtilities.DumpAllTheSegmentsInTheViz();
            }
            catch (Exception exp)
            {
                LogError.logger.Error($"Exception Message: {exp.Message}");
                LogError.logger.Error($"Exception Stack Trace: {exp.StackTrace}");
            }
        }

        /// <summary>
        /// Runs TestConstructFrame3Points directly, with no exception handling of its own.
        /// </summary>
        public void TestingButtonFunction()
        {
            TestConstructFrame3Points();
        }

        public ICommand TestingButton2 { get { return _TestingButton2; } }
        /// <summary>
        /// Runs TestMoveLDtoVLFixture directly, with no exception handling of its own.
        /// </summary>
        public void TestingButtonFunction2()
        {
            TestMoveLDtoVLFixture();
        }

        /// <summary>
        /// Prompts for one line in the form "Name;X;Y;Z". If the dialog is cancelled (ShowDialog
        /// not true) nothing happens.
        /// </summary>
        private void AddASinglePointInViz()
        {
            RenamePopUpDialog RenamePopUpDialogInstance = new RenamePopUpDialog();
            RenamePopUpDialogInstance.SetHeadlineText("Enter Name;X;Y;Z");
            if (RenamePopUpDialogInstance.ShowDialog() == true)
            {
                String[] pointString = RenamePopUpDialogInstance.ResponseText.Split(';');
                // Only exactly four ';'-separated fields are accepted. "P1;1;2;3" passes, while
                // "P1;1;2" or a name containing ';' is silently ignored. The coordinates are not
                // parsed here; both the split array and the raw text are handed on.
                if (pointString.Length == 4)
                {
                    VisualizeUtilities.AddPointText(pointString, RenamePopUpDialogInstance.ResponseText);
                }
            }
        }


        /// <summary>
        /// Reads comma-separated cylinder rows from "cylinder_complete.txt", a relative path
        /// resolved against the process's current directory. Each valid row is sent to
        /// VisualizeUtilities.AddCylinderTest.
        /// </summary>
        private void TestCylinderAdd()
        {
            String line;
            Int32 cc = 0;
            // The using block disposes the reader even if an exception escapes. A missing file
            // throws from the constructor, outside the per-line try, so the exception leaves the
            // method.
            using (var file = new System.IO.StreamReader(@"cylinder_complete.txt"))
            {
                while ((line = file.ReadLine()) != null)
                {
                    // RemoveEmptyEntries drops empty fields, so "1,,2" yields two values; doubled
                    // or trailing commas do not count towards the eight required.
                    var values = line.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries);

                    // A row must have exactly eight values: two 3D points and then two floats. For
                    // example, "0,0,0,0,0,10,2,2" gives the points (0,0,0) and (0,0,10) and the
                    // floats [2,2]. Rows with any other count are skipped.
                    if (values.Length == 8)
                    {
                        // A float.Parse failure or an error from AddCylinderTest is caught and
                        // discarded for that row only, and reading continues with the next line.
                        try
                        {
                            HPS.Point[] pointArray = { new HPS.Point(float.Parse(values[0]), float.Parse(values[1]), float.Parse(values[2])),
                                                   new HPS.Point(float.Parse(values[3]), float.Parse(values[4]), float.Parse(values[5]))};
                            float[] floatArray = { float.Parse(values[6]), float.Parse(values[7]) };
                            VisualizeUtilities.AddCylinderTest($"testcyli" + cc, pointArray,
                                            floatArray, @$"test1");
                        }
                        catch (Exception)
                        {
                        }
                    }
                }
            }
        }
    }
}
