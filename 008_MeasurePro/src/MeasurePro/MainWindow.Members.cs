using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using API.Globals;
using AvalonDock.Layout;
using MeasurePro.LicenseHandle;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Win32;

namespace MeasurePro
{
    public partial class MainWindow
    {
        #region Window, model and panels

        private static MainWindow _instance;

        /// <summary>
        /// The one main window. The first use (the splash shows it) builds it; the constructor
        /// stores it before anything else, so code run while the window is built finds it too.
        /// </summary>
        public static MainWindow Instance => _instance ?? new MainWindow();

        /// <summary>
        /// Set only by the support code (UpdateInternalMode); it opens the internal options.
        /// </summary>
        public static bool APIInternalMode { get; private set; }

        /// <summary>
        /// Set by the model when the registry enables the engineering options.
        /// </summary>
        public static bool APIEngineeringProductionMode;

        /// <summary>
        /// False until the window has loaded, so the panels skip work meant for a running program.
        /// </summary>
        public static bool MeasureProLoaded { get; private set; }

        public MainWindowM MainWinM { get; private set; }

        internal FeatureWindow FeatureWindow;
        internal FilterWindow FilterWindow;
        internal SelectWindow SelectWindow;
        internal AlignmentWindow BestFitAlignWindow;
        internal FeaturePropertiesWindow FeaturePropertiesWindow;
        internal PathDetailWindow PathDetailWindow;
        internal MeshDetailsWindow MeshDetailsWindow;
        internal GeometryControlsWindow GeometryControlsWindow;
        internal ToolGrid HoopsWindow;
        internal DataTreeGrid DataTreeGridWindow;
        internal Dialogues.MeasureProSettings MeasrureProSettings;

        /// <summary>
        /// The DRO panels of the instruments and dialogs, by title, docked beside the geometry
        /// controls.
        /// </summary>
        private readonly Dictionary<string, LayoutAnchorable> DROWindows = new Dictionary<string, LayoutAnchorable>();

        /// <summary>
        /// Builds the window, then its model, and puts each view into its dock panel. The view
        /// models the model builds fetch the feature, filter and feature properties panels, so
        /// those three exist before the model; the other views need the model.
        /// </summary>
        public MainWindow()
        {
            _instance = this;
            // The settings of the last run (MPConfig.config; written back on closing) before anything reads them.
            DialoguesModels.MeasureProSetting.ReadConfigFile();
            InitializeComponent();
            // EnableDisableRibbonTab finds the fixed tabs by name, as an x:Name would give it.
            HomeTab.Name = nameof(HomeTab);
            FeatureWindowGrid.Children.Add(FeatureWindow = new FeatureWindow());
            FilterWindowGrid.Children.Add(FilterWindow = new FilterWindow());
            FeaturePropertiesWindowGrid.Children.Add(FeaturePropertiesWindow = new FeaturePropertiesWindow());
            DataContext = MainWinM = new MainWindowM(this);
            DataTreeWindow.Children.Add(DataTreeGridWindow = new DataTreeGrid(MainWinM));
            ScriptWindow.Children.Add(new ScriptGrid(MainWinM));
            SelectWindowGrid.Children.Add(SelectWindow = new SelectWindow(MainWinM));
            AlignmentWindowGrid.Children.Add(BestFitAlignWindow = new AlignmentWindow(MainWinM));
            PathDetailWindowGrid.Children.Add(PathDetailWindow = new PathDetailWindow(MainWinM));
            MeshDetailsWindowGrid.Children.Add(MeshDetailsWindow = new MeshDetailsWindow(MainWinM));
            GeometryControlsGrid.Children.Add(GeometryControlsWindow = new GeometryControlsWindow(MainWinM));
            VisualizeWindow.Children.Add(HoopsWindow = new ToolGrid(MainWinM));
            MainWinM.SetToolGrid(HoopsWindow);
            LoadingAnimationModel.Instance.SetLoadingAnimationModel(LoadingDialogStackpanel, RibbonWin, DataTreeGridWindow);
            MainWinM.InitializeRecentListMenu();
            RecentFiles.ItemsSource = MainWinM.RecentFilesList;
            BindRibbonToModel();
            StatusMessageBar.SetBinding(ContentProperty, nameof(MainWindowM.MainWinMessage));
            StatusMessageBar.SetBinding(ForegroundProperty, nameof(MainWindowM.MessageColor));
            MainMessageToggle.IsChecked = true;
            Closing += MainWinM.OnWindowClosing;
            // The model listens for licence updates from its constructor on, so the check starts after it.
            APILicense.Initialise(DialoguesModels.MeasureProSetting.MPSettings.MPLanguage.ToEnumString(), APIInternalMode);
            // The start check: without a valid licence the UI is disabled and shows the licence message.
            MainWinM.EnableDisableUI(APILicense.IsLicenseValid());
        }

        private void OnLoaded(object sender, RoutedEventArgs e)
        {
            try
            {
                InitializeKeyBinding();
                // TreeModel keeps the recent list in the registry; the menu is filled from there.
                var files = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\API Metrology\MeasurePro\RecentFiles")?.GetValue("Files") as string;
                MainWinM.TreeModel.RecentFiles = (files ?? string.Empty).Split(new[] { ';' }, StringSplitOptions.RemoveEmptyEntries).Take(Constants.NumberOfFilesForRecentFiles).ToList();
                UpdateRecentProjectHeaders(MainWinM.TreeModel.RecentFiles.ToArray());
                MeasureProLoaded = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Once the window shows, the model restores the instruments of the last run and runs the
        /// startup script behind the loading animation.
        /// </summary>
        private void Window_ContentRendered(object sender, EventArgs e)
        {
            MainWinM.StartupSequence();
        }

        public void StartMPAndLoadFile(string fileName)
        {
            MainWinM.StartMPAndLoadFileStart(fileName);
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // Closing runs the model's OnWindowClosing, which asks to save and shuts down.
            Close();
        }

        public void UpdateInternalMode(bool internalMode)
        {
            APIInternalMode = internalMode;
            if (internalMode)
                MainWinM.EnableAPIInternalMode();
        }

        public void MinimizeOrRestoreWindow(ApplicationWindowState applicationWindowState)
        {
            if (applicationWindowState == ApplicationWindowState.Hidden)
            {
                Hide();
                return;
            }
            Show();
            WindowState = applicationWindowState == ApplicationWindowState.Minimized ? WindowState.Minimized
                : applicationWindowState == ApplicationWindowState.Maximized ? WindowState.Maximized : WindowState.Normal;
        }

        /// <summary>
        /// Does what a click on the compact mode toggle does, for code that leaves or enters
        /// compact mode.
        /// </summary>
        public void VirtualClickCompactModeButton(bool compactMode)
        {
            RibbonButtonCompactMode.IsChecked = compactMode;
            (compactMode ? MainWinM.CompactModeEnableCommand : MainWinM.CompactModeDisableCommand).Execute(null);
        }

        /// <summary>
        /// Binds each shortcut of the model's table to its command. Called again after the
        /// shortcuts are edited, so the old bindings are dropped first. The data tree handles its
        /// own shortcuts (dragging, show/hide, collapse/expand).
        /// </summary>
        public void InitializeKeyBinding()
        {
            var commands = new Dictionary<string, ICommand>
            {
                { "NewProject", MainWinM.NewProjectCommand },
                { "OpenProject", MainWinM.OpenProjectCommand },
                { "SaveProject", MainWinM.SaveProjectCommand },
                { "ToggleCartesianAndSphericalInLiveData", MainWinM.CartesianOrSphericalRTGridToggleCommand },
                { "TogglePointCloudsTrueColor", MainWinM.ToggleTrueColorKeyBoardShortcut },
                { "OpenParameterDirectoryInExplorer", MainWinM.OpenParameterDirectoryCommand },
                { "GenerateMPSupportFile", MainWinM.GenerateMPSupportFileCommand },
                { "OpenLogs", MainWinM.ShowLogCommandShortcut },
                { "MuteSounds", MainWinM.MuteSoundsCommand },
                { "HideShowAnnotations", MainWinM.ShowOrHideAnnotationShortcut },
                { "ReverseSelectedPointClouds", MainWinM.ReverseSelectionCommand },
                { "FitViewWithEverythingInVisualiztion", MainWinM.FitViewCommand },
                { "HideShowScannablePartOfCADAfterAlignment", MainWinM.ShowScanablePartOnCADCommand },
                { "FrameSizeIncrease", MainWinM.FrameIncreaseSizeCommand },
                { "FrameSizeDecrease", MainWinM.FrameDecreaseSizeCommand },
                { "OpenLicenseInfo", MainWinM.OpenLicenseInfoCommand },
                { "EnableDisableSelectionMode", MainWinM.PCSelectionCommand },
                { "EnableDisableCADMove", MainWinM.MoveCADToggleCommand },
            };
            InputBindings.Clear();
            foreach (var shortcut in MainWinM.ShortcutsHandleM.ShortcutGesturesPair)
            {
                // Without a valid licence (EnableUI off) only the licence shortcut stays, as only the help tab does.
                if (commands.TryGetValue(shortcut.Key, out ICommand command) && command != null && (MainWinM.EnableUI || shortcut.Key == "OpenLicenseInfo"))
                    InputBindings.Add(new KeyBinding(command, shortcut.Value.KeyGesture));
            }
        }

        /// <summary>
        /// Shows or hides the resource monitor that HOOPS draws over the view.
        /// </summary>
        public void ToggleHoopsSystemDebugInfo()
        {
            var debugging = ToolGrid.HoopsSprocketControl.Canvas.GetWindowKey().GetDebuggingControl();
            debugging.ShowResourceMonitor(out bool shown);
            debugging.SetResourceMonitor(!shown);
            ToolGrid.HoopsSprocketControl.Canvas.Update();
        }

        /// <summary>
        /// The part of source after start, e.g. the display name in a control name that starts
        /// with the button's kind; empty when start is not in source.
        /// </summary>
        private static string getBetween(string source, string start)
        {
            int index = source.IndexOf(start, StringComparison.Ordinal);
            return index < 0 ? string.Empty : source.Substring(index + start.Length);
        }
        #endregion

        #region Dock panels

        /// <summary>
        /// The tool panels open on demand through the Display...Tab methods; the start layout
        /// shows the data tree and the script.
        /// </summary>
        private void DockManager_Loaded(object sender, RoutedEventArgs e)
        {
            foreach (var panel in new[] { FeaturesContent, FilterContent, SelectionContent, AlignmentWindowContent, FeaturePropertiesContent, PathDetailContent, MeshDetailsContent })
                panel.Hide();
            RestoreDock();
        }

        /// <summary>
        /// Brings back the panels of the start layout that were closed.
        /// </summary>
        public void RestoreDock()
        {
            DataTreeContent.Show();
            Script_Window.Show();
            DisplayGeometryControlsTab(MainWinM.GeometryControlsVisible);
            DataTreeContent.IsActive = true;
        }

        /// <summary>
        /// Shows a panel, also one that was closed, and brings its tab to the front.
        /// </summary>
        private static void DisplayTab(LayoutAnchorable content)
        {
            content.Show();
            content.IsActive = true;
        }

        public void DisplayFeaturesTab() => DisplayTab(FeaturesContent);
        public void DisplayFilterTab() => DisplayTab(FilterContent);
        public void DisplaySelectionTab() => DisplayTab(SelectionContent);
        public void DisplayBestFitAlignTab() => DisplayTab(AlignmentWindowContent);
        public void DisplayFeaturePropertiesTab() => DisplayTab(FeaturePropertiesContent);
        public void DisplayPathDetailTab() => DisplayTab(PathDetailContent);
        public void DisplayMeshDetailsTab() => DisplayTab(MeshDetailsContent);

        public void DisplayGeometryControlsTab(bool visible)
        {
            if (visible)
                DisplayTab(GeometryControlsContent);
            else
                GeometryControlsContent.Hide();
        }

        /// <summary>
        /// Switches the data tree panel between its tabs (0 is the data tree).
        /// </summary>
        public void ChangeTreeDataIndex(int index)
        {
            DataTreeGridWindow.DataFeatureIndex = index;
        }

        /// <summary>
        /// Adds a DRO panel, hidden until its instrument connects or its dialog shows it. A panel
        /// of the same title is replaced.
        /// </summary>
        public void AddDROWindow(object content, string title, double width, double height)
        {
            DeleteDROWindow(title);
            var dro = new LayoutAnchorable { Title = title, Content = content, FloatingWidth = width, FloatingHeight = height };
            DROWindows.Add(title, dro);
            LayoutAnchorableHorizontalPane.Children.Add(dro);
            dro.Hide();
        }

        public void DeleteDROWindow(string title)
        {
            if (DROWindows.TryGetValue(title, out LayoutAnchorable dro))
            {
                DROWindows.Remove(title);
                dro.Close();
            }
        }

        public void ShowOrHideDROWindow(string title, bool show)
        {
            if (!DROWindows.TryGetValue(title, out LayoutAnchorable dro))
                return;
            if (show)
                dro.Show();
            else
                dro.Hide();
        }

        /// <summary>
        /// Shows or hides every DRO panel (the Show Instrument DRO toggle).
        /// </summary>
        public void ShowOrHideDROWindow(bool show)
        {
            foreach (string title in DROWindows.Keys)
                ShowOrHideDROWindow(title, show);
        }

        private void MainMessageToggle_Click(object sender, RoutedEventArgs e)
        {
            StatusMessageBar.Visibility = MainMessageToggle.IsChecked == true ? Visibility.Visible : Visibility.Collapsed;
        }
        #endregion

        #region Recent files

        /// <summary>
        /// The header loads the recent files; clicks on the entries below bubble up here too and
        /// are left to RecentFiles_Click.
        /// </summary>
        private void RecentFilesParent_Click(object sender, RoutedEventArgs e)
        {
            if (e.OriginalSource == RecentFiles)
                MainWinM.LoadRecentFilesCommand.Execute(null);
        }

        /// <summary>
        /// Opens the file of a recent list entry; its tooltip holds the path.
        /// </summary>
        public void RecentFiles_Click(object sender, RoutedEventArgs e)
        {
            if ((sender as RibbonApplicationMenuItem)?.ToolTip is string path && path.Length > 0)
                MainWinM.Import(path);
            e.Handled = true;
        }

        public void UpdateRecentProjectHeaders(string[] recentFiles)
        {
            UpdateRecentProjectHeaders(recentFiles.Select(file => new RecentFileListHeaderImages(file, string.Empty)).ToList());
        }

        /// <summary>
        /// Writes the recent files into the menu entries: the name as header, the path as tooltip
        /// (the model loads from the tooltip). Entries past the list are emptied.
        /// </summary>
        public void UpdateRecentProjectHeaders(List<RecentFileListHeaderImages> recentFiles)
        {
            for (int i = 0; i < Constants.NumberOfFilesForRecentFiles && i < MainWinM.RecentFilesList.Count; i++)
            {
                var file = i < recentFiles.Count ? recentFiles[i] : null;
                MainWinM.RecentFilesList[i].Header = file == null ? string.Empty : Path.GetFileName(file.FilePath);
                MainWinM.RecentFilesList[i].ToolTip = file?.FilePath ?? string.Empty;
                MainWinM.RecentFilesList[i].ImageSource = string.IsNullOrEmpty(file?.ImagePath) ? null : new BitmapImage(new Uri(file.ImagePath, UriKind.RelativeOrAbsolute));
            }
        }
        #endregion

        #region Fixed ribbon

        /// <summary>
        /// Gives the buttons that BuildRibbon makes the model's commands, and binds the labels,
        /// checked states, visibilities and enabled states the model keeps for them. A toggle
        /// bound two-way writes its state into the model before its command runs (the command
        /// reads it); one bound one-way shows the state its command sets. Toggles that have an
        /// enable and a disable command run the one for the state the click gives, as
        /// VirtualClickCompactModeButton does. RecentFiles and Exit keep their Click handlers.
        /// </summary>
        private void BindRibbonToModel()
        {
            var m = MainWinM;
            foreach (var (control, command) in new (Control, ICommand)[]
            {
                (RibbonApplicationMenuNewProject, m.NewProjectCommand), (RibbonApplicationMenuOpenProject, m.OpenProjectCommand),
                (RibbonApplicationMenuSaveProject, m.SaveProjectCommand), (RibbonApplicationMenuSaveProjectAs, m.SaveProjectAsCommand),
                (RibbonApplicationMenuImportAllData, m.ImportAllData), (RibbonApplicationMenuOpenGPUInfo, m.GPUInfoCommand),
                (RibbonApplicationMenuOpenMPPreferences, m.MPSettingsCommand),
                (RibbonButtonAddLADAR, m.AddLADARInstrumentCommand), (RibbonButtonRadian, m.AddLaserTrackerInstrumentCommand),
                (RibbonButtonAddRapidScan, m.AddRapidScanInstrumentCommand), (RibbonButtonAddMultiInstruments, m.AddComboInstrumentCommand),
                (RibbonButtonAddProGage, m.AddProGageInstrumentCommand), (RibbonButtonAddIScan, m.AddIScanInstrumentCommand),
                (RibbonButtonAddRobot, m.AddRobotInstrumentCommand), (RibbonButtonAddLinearRail, m.AddLinearRailInstrumentCommand),
                (RibbonButtonAddI360Head, m.AddI360HeadInstrumentCommand), (RibbonButtonAddPLC, m.AddPLCInstrumentCommand),
                (RibbonButtonAddSPC, m.AddSPCInstrumentCommand),
                (RibbonButtonNewProject, m.NewProjectCommand), (RibbonButtonOpenProject, m.OpenProjectCommand),
                (RibbonButtonSaveProject, m.SaveProjectCommand), (RibbonButtonSaveProjectAs, m.SaveProjectAsCommand),
                (RibbonButtonOpenProjectSettings, m.ProjectSettingsCommand),
                (RibbonButtonDeleteSelection, m.DeleteSelectionCommand), (RibbonButtonReverseSelection, m.ReverseSelectionCommand),
                (RibbonButtonSaveSelection, m.SaveSelectionCommand), (RibbonButtonCopySelection, m.CreateNewFromSelectionCommand),
                (RibbonButtonSelectionMode, m.PCSelectionCommand),
                (RibbonButtonAnnotationProperties, m.EditAnnotationTemplatesCommand), (RibbonButtonShowHideGeometryControls, m.ShowHideGeometryControlsCommand),
                (RibbonButtonRobotConnect, m.ConnectRobotCommand), (RibbonButtonRobotHome, m.RobotGoHomeCommand),
                (RibbonButtonRobotSettings, m.RobotSettingCommand), (RibbonButtonRobotRTData, m.RobotRealTimeDataCommand),
                (RibbonButtonRobotGetWorldFrame, m.GetRobotFrameCommand), (RibbonButtonRobotGetJoints, m.GetRobotJointsCommand),
                (RibbonButtonRobotGetRotationAngles, m.GetRobotLocRotCommand), (RibbonButtonRobotLoadProgram, m.RobotLoadProgramCommand),
                (RibbonButtonRobotStartProgram, m.RobotStartProgramCommand), (RibbonButtonRobotStepRun, m.RobotStepRunCommand),
                (RibbonButtonRobotStopProgram, m.RobotStopRunningProgramCommand),
                (RibbonButtonRSConnect, m.RSConnectCommand), (RibbonButtonRSConstruct, m.RSReconstructAloneCommand),
                (RibbonButtonRSConstructAndStitch, m.RSReconstructIxtevioCommand), (RibbonButtonRSSettings, m.RSSettingCommand),
                (RibbonButtonRSCheckAllParts, m.CheckAllPartsCommand), (RibbonButtonRSCheckTrackerTeach, m.CheckTrackerTeachCommand),
                (RibbonButtonProGageConnect, m.ProGageConnectCommand), (RibbonButtonProGageProbing, m.ProGageContinuousProbingCommand),
                (RibbonButtonProGageScan, m.ProGageScanCommand), (RibbonButtonProGageCalib, m.ProGageCalibrateCommand),
                (RibbonButtonProGageConfiguration, m.ProGageConfigurationCommand),
                // The split buttons' own parts undo what their drop-down entries start.
                (RibbonButtonIScanConnect, m.IScanDisconnectCommand), (RibbonButtonIScanConnectTracker, m.IScanTrackerConnectCommand),
                (RibbonButtonIScanConnectHandheld, m.IScanHandheldConnectCommand), (RibbonButtonIScanHandheldScan, m.IScanStopScanCommand),
                (RibbonButtonIScanScanMarkPoint, m.IScanScanMarkPointCommand), (RibbonButtonIScanScanLaserPoint, m.IScanScanLaserCommand),
                (RibbonButtonIScanConfiguration, m.IScanConfigurationCommand), (RibbonButtonIScanShowHideMarkPoints, m.IScanShowHideMarkPointsCommand),
                (RibbonButtonIScanClearMarkPoints, m.IScanClearMarkPointsCommand),
                // A tracker-held iScan scans laser lines; a second click stops the scan.
                (RibbonButtonIScanTrackerScan, m.IScanScanLaserCommand),
                (RibbonButtonPLCConnect, m.ConnectPLCCommand), (RibbonButtonPLCSettings, m.PLCSettingCommand),
                (RibbonButtonSPCConnect, m.ConnectSPCCommand), (RibbonButtonSPCSettings, m.SPCSettingCommand),
                (RibbonButtonLinearRailConnect, m.ConnectLinearRailCommand), (RibbonButtonLinearRailSettings, m.LinearRailSettingCommand),
                (RibbonButtonLinearRailRTData, m.LinearRailRTDataCommand), (RibbonButtonLinearRailHome, m.LinearRailHomeCommand),
                (RibbonButtonLinearRailEnableDisableUser, m.LinearRailEnableDisableUserCommand),
                (RibbonButtonI360HeadConnect, m.ConnectI360HeadCommand), (RibbonButtonI360HeadSettings, m.I360HeadSettingCommand),
                (RibbonButtonI360HeadRTData, m.I360HeadRTDataCommand),
                (RibbonButtonScriptOfflineDialog, m.OfflineScriptingCommand), (RibbonButtonScriptLoad, m.LoadScriptCommand),
                (RibbonButtonScriptSave, m.SaveScriptCommand), (RibbonButtonScriptFullRun, m.RunScriptCommand),
                (RibbonButtonScriptStepRun, m.RunOneLineScriptCommand), (RibbonButtonScriptStop, m.StopScriptCommand),
                (RibbonButtonScriptSettings, m.ScriptSettingsCommand),
                // Calibration tab
                (RibbonButtonCalibCapture, m.CalibCaptureCommand), (RibbonButtonCalibReconstruct, m.CalibReconstructCommand),
                (RibbonButtonCalibBoardMeasure, m.CalibBoardMeasureCommand), (RibbonButtonCalibScannerCalculation, m.RSScannerCaliCalculationCommand),
                (RibbonButtonCalibCalculate, m.RSCalibCommand), (RibbonButtonStereoCalAuto, m.StereoCalAutoCommand),
                (RibbonButtonStereoCalStep, m.StereoCalStepCommand), (RibbonButtonCalibPreviousStep, m.CalibPreviousStepCommand),
                (RibbonButtonCalibNextStep, m.CalibNextStepCommand), (RibbonButtonCalibGuideDetails, m.CalibGuideDetailsCommand),
                (RibbonButtonRsInfieldCalMeasure, m.RsInfieldCalMeasureCommand), (RibbonButtonRsInfieldCalScan, m.RsInfieldCalScanCommand),
                (RibbonButtonRsInfieldCalCalculate, m.RsInfieldCalCalCommand),
                (RibbonButtonCalibMeasureSinglePoint, m.CalibMeasureSinglePointCommand), (RibbonButtonCalibSMRCalculation, m.RSScannerSMRCaliCalculationCommand),
                (RibbonButtonCalibResetIndex, m.CalibrationResetIndexAndDirectory), (RibbonButtonCalibStartOver, m.CalibStartOverCommand),
                (RibbonButtonCalibExtTubeMeasure, m.CalibExtTubeMeasureCommand), (RibbonButtonCalibExtTubeCalculation, m.RSExtenTubeCaliCalculationCommand),
                (RibbonButtonInspectionFeaturesConstruct, m.ConstructFeatureWindowOpen), (RibbonButtonInspectionFeaturesPickFromCAD, m.PickFeaturesFromCADCommand),
                (RibbonButtonInspectionFeaturesExtract, m.ExtractFeaturesFromPointcloudsCommand), (RibbonButtonInspectionFeaturesProbing, m.ProbeFeatureWindowOpen),
                (RibbonButtonInspectionFeaturesInspect, m.CADInspectionCommand),
                (RibbonButtonInspectionRelationshipDistance, m.MeaDisCommand), (RibbonButtonInspectionRelationshipAngle, m.MeaAngCommand),
                (RibbonButtonInspectionGDTCircularity, m.CalcCircCommand), (RibbonButtonInspectionGDTCylindricity, m.CalcCylCommand),
                (RibbonButtonInspectionGDTFlatness, m.CalcFlatCommand), (RibbonButtonInspectionGDTStraightness, m.CalcStraCommand),
                (RibbonButtonInspectionGDTParallelism, m.CalcParaCommand), (RibbonButtonInspectionGDTPerpendicularity, m.CalcPerpCommand),
                (RibbonButtonInspectionGDTAngularity, m.CalcAngCommand), (RibbonButtonInspectionGDTPosition, m.CalcPosCommand),
                (RibbonButtonScaleBarCheck, m.ScaleBarCheckCommand),
                (RibbonButtonAlignmentMatrixAlign, m.AlignMatrixCommand), (RibbonButtonAlignmentFeaturesAlign, m.AlignFeatureCommand),
                (RibbonButtonAlignmentBestFitPcCADNew, m.AlignPCCADNewCommand), (RibbonButtonAlignmentBestFitPointsToPoints, m.FitPointCloudsCommand),
                (RibbonButtonAlignmentBestFit, m.AlignPCCADNewCommand), (RibbonButtonAlignmentFeaturesAlignCADGroup, m.Align321CADGroupCommand),
                (RibbonButtonAlignment321Align, m.Align321Command), (RibbonButtonAlignmentPLPAlign, m.AlignPlaneLinePointCommand),
                (RibbonButtonConstructFrame, m.ConstructFrameCommand), (RibbonButtonConstructFrameWithMatrix, m.ConstructFrameWithMatrixCommand),
                (RibbonButtonMiscPolyWorksSendPC, m.PolyWorksSendPointsCommand), (RibbonButtonMiscPolyWorksRunScript, m.PolyWorksRunScriptsCommand),
                (RibbonButtonHelpInformationSWHWInfo, m.OpenInformationCommand), (RibbonButtonHelpInformationShortcuts, m.OpenShotcutsWindowCommand),
                (RibbonButtonHelpInformationLicense, m.OpenLicenseInfoCommand), (RibbonButtonHelpInformationReleaseNotes, m.OpenReleaseNotesCommand),
                (RibbonButtonHelpInformationUserManual, m.OpenUserManualCommand), (RibbonButtonHelpDebugSupportFile, m.GenerateMPSupportFileCommand),
                (RibbonButtonHelpInformationMiscInfo, m.HoopsDebugInfo),
                (RibbonButtonHelpDebugRecoverProject, m.RecoverCorruptedProjectCommand),
            })
            {
                if (control is ButtonBase button)
                    button.Command = command;
                else if (control is MenuItem item)
                    item.Command = command;
                else
                    ((RibbonSplitButton)control).Command = command;
            }

            foreach (var (toggle, enable, disable) in new (RibbonToggleButton, ICommand, ICommand)[]
            {
                (RibbonButtonCompactMode, m.CompactModeEnableCommand, m.CompactModeDisableCommand),
                (RibbonButtonWireFrame, m.WireFrameEnableCommand, m.WireFrameDisableCommand),
                (RibbonButtonMoveCAD, m.MoveCADEnableCommand, m.MoveCADDisableCommand),
            })
                toggle.Click += (sender, e) => (toggle.IsChecked == true ? enable : disable).Execute(null);

            const BindingMode oneWay = BindingMode.OneWay, twoWay = BindingMode.TwoWay;
            foreach (var (element, property, path, mode) in new (FrameworkElement, DependencyProperty, string, BindingMode)[]
            {
                (RibbonButtonRobotConnect, RibbonButton.LabelProperty, nameof(m.RobotConnectionLabel), oneWay),
                (RibbonButtonRobotProgramText, TextBox.TextProperty, nameof(m.RobotProgramText), twoWay),
                (RibbonButtonRSConnect, RibbonButton.LabelProperty, nameof(m.RSConnectionLabel), oneWay),
                (RibbonButtonProGageConnect, RibbonButton.LabelProperty, nameof(m.ProGageConnectionLabel), oneWay),
                (RibbonButtonProGageProbing, RibbonButton.LabelProperty, nameof(m.ProGageContinuousProbingLabel), oneWay),
                (RibbonButtonProGageScan, RibbonButton.LabelProperty, nameof(m.ProGageScanLabel), oneWay),
                (RibbonButtonIScanConnect, RibbonMenuButton.LabelProperty, nameof(m.IScanConnectionLabel), oneWay),
                (RibbonButtonIScanHandheldScan, RibbonMenuButton.LabelProperty, nameof(m.IScanScanLabel), oneWay),
                (RibbonButtonPLCConnect, RibbonButton.LabelProperty, nameof(m.PLCConnectionLabel), oneWay),
                (RibbonButtonSPCConnect, RibbonButton.LabelProperty, nameof(m.SPCConnectionLabel), oneWay),
                (RibbonButtonLinearRailConnect, RibbonButton.LabelProperty, nameof(m.LinearRailConnectionLabel), oneWay),
                (RibbonButtonLinearRailEnableDisableUser, RibbonToggleButton.LabelProperty, nameof(m.LinearRailEnableDisableUserLabel), oneWay),
                (RibbonButtonI360HeadConnect, RibbonButton.LabelProperty, nameof(m.I360HeadConnectionLabel), oneWay),
                (RibbonButtonSelectionMode, ToggleButton.IsCheckedProperty, nameof(m.SelectionModeChecked), oneWay),
                (RibbonButtonMoveAnnotation, ToggleButton.IsCheckedProperty, nameof(m.MoveAnnotationMode), twoWay),
                (RibbonButtonShowHideGeometryControls, ToggleButton.IsCheckedProperty, nameof(m.GeometryControlsVisible), twoWay),
                (RibbonButtonRSNewPartGuide, ToggleButton.IsCheckedProperty, nameof(m.NewPartGuideChecked), twoWay),
                (RibbonButtonIScanScanMarkPoint, ToggleButton.IsCheckedProperty, nameof(m.IScanScanningMarkPoint), oneWay),
                (RibbonButtonIScanScanLaserPoint, ToggleButton.IsCheckedProperty, nameof(m.IScanScanningLaser), oneWay),
                (RibbonButtonLinearRailEnableDisableUser, ToggleButton.IsCheckedProperty, nameof(m.LinearRailEnableUserChecked), twoWay),
                (RibbonButtonScriptRecord, ToggleButton.IsCheckedProperty, nameof(m.RecordScript), twoWay),
                (RibbonButtonScriptRepeat, ToggleButton.IsCheckedProperty, nameof(m.RepeatScript), twoWay),
                (RibbonButtonInspectionFeaturesInspect, ToggleButton.IsCheckedProperty, nameof(m.CADInspectionModeChecked), twoWay),
                // An instrument's tab or group shows once it is added; its controls are off while it is busy.
                (InstrumentRobotTab, VisibilityProperty, nameof(m.RobotMenuVisibility), oneWay),
                (RobotGroup, IsEnabledProperty, nameof(m.RobotEnable), oneWay),
                (RobotGroupMovement, IsEnabledProperty, nameof(m.RobotEnable), oneWay),
                (InstrumentRapidScanTab, VisibilityProperty, nameof(m.RapidScanMenuVisibility), oneWay),
                (RapidScanGroup, IsEnabledProperty, nameof(m.RapidScanEnable), oneWay),
                (NewPart, IsEnabledProperty, nameof(m.RapidScanEnable), oneWay),
                (InstrumentProGageTab, VisibilityProperty, nameof(m.ProGageMenuVisibility), oneWay),
                (ProGageGroup, IsEnabledProperty, nameof(m.ProGageEnable), oneWay),
                (InstrumentIScanTab, VisibilityProperty, nameof(m.IScanMenuVisibility), oneWay),
                (IScanInstrumentGroup, IsEnabledProperty, nameof(m.IScanEnable), oneWay),
                (InstrumentOtherInstruments, VisibilityProperty, nameof(m.OtherInstrumentsMenuVisibility), oneWay),
                (PLCInstrumentGroup, VisibilityProperty, nameof(m.PLCInstrumentGroupMenuVisibility), oneWay),
                (PLCInstrumentGroup, IsEnabledProperty, nameof(m.PLCEnable), oneWay),
                (SPCInstrumentGroup, VisibilityProperty, nameof(m.SPCInstrumentGroupMenuVisibility), oneWay),
                (SPCInstrumentGroup, IsEnabledProperty, nameof(m.SPCEnable), oneWay),
                (LinearRailInstrumentGroup, VisibilityProperty, nameof(m.LinearRailInstrumentGroupMenuVisibility), oneWay),
                (LinearRailInstrumentGroup, IsEnabledProperty, nameof(m.LinearRailEnable), oneWay),
                (I360HeadInstrumentGroup, VisibilityProperty, nameof(m.I360HeadInstrumentGroupMenuVisibility), oneWay),
                (I360HeadInstrumentGroup, IsEnabledProperty, nameof(m.I360HeadEnable), oneWay),
                // Without a valid licence (EnableDisableUI) only the help tab, Exit and GPU info stay
                // usable; the fixed instrument tabs are switched by EnableDisableAllInstrumentsRibbonTab,
                // the added ones are bound in AddInstrumentRibbonTab.
                (HomeTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (ViewTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (ScriptTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RSCalibTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (InspectionTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (ProcessingTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (ReportTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (DevelopmentTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (MiscellaneousTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (TestTab, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RibbonApplicationMenuNewProject, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RibbonApplicationMenuOpenProject, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RibbonApplicationMenuSaveProject, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RibbonApplicationMenuSaveProjectAs, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RibbonApplicationMenuImportAllData, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RibbonApplicationMenuOpenMPPreferences, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (RecentFiles, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                // So do the data tree and the script panel, wherever they are docked or floated. A disabled element opens no
                // context menu (ContextMenuService.ShowOnDisabled is false), so the trees' right-click menus stay shut too.
                (DataTreeWindow, IsEnabledProperty, nameof(m.EnableUI), oneWay), (ScriptWindow, IsEnabledProperty, nameof(m.EnableUI), oneWay),
                (InfoTab, IsEnabledProperty, nameof(m.EnableHelpTab), oneWay),
            })
                element.SetBinding(property, new Binding(path) { Source = m, Mode = mode, UpdateSourceTrigger = UpdateSourceTrigger.PropertyChanged });
            // The shortcuts follow EnableUI too (InitializeKeyBinding keeps only the licence one while it is off).
            m.PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(m.EnableUI))
                    Dispatcher.Invoke(InitializeKeyBinding);
            };
        }
        #endregion

        #region Instrument ribbon tabs and status labels

        private RibbonTab FindInstrumentRibbonTab(string displayName) =>
            RibbonWin.Items.OfType<RibbonTab>().FirstOrDefault(tab => tab.Name == "InstrumentTab" + displayName);

        /// <summary>
        /// The tab and its controls are named as UpdateLTRibbonButtons and UpdateLDRibbonButtons
        /// look them up: "InstrumentTab", the group or button kind, each followed by the display
        /// name. The header is the display name, which the buttons pass to their commands. The
        /// instrument also gets its connection label in the status bar.
        /// </summary>
        private void AddInstrumentRibbonTab(string displayName, params RibbonGroup[] groups)
        {
            if (FindInstrumentRibbonTab(displayName) != null)
                return;
            var tab = new RibbonTab { Name = "InstrumentTab" + displayName, Header = displayName };
            // Tabs added after the licence check (as at start, re-adding the last run's instruments) follow it as the fixed tabs do.
            tab.SetBinding(IsEnabledProperty, new Binding(nameof(MainWinM.EnableUI)) { Source = MainWinM, Mode = BindingMode.OneWay });
            AddItems(tab, groups);
            RibbonWin.Items.Add(tab);
            StackPanelDevicesAdded.Children.Add(new Label { Content = displayName, Background = Brushes.Red });
        }

        private static RibbonGroup InstrumentRibbonGroup(string displayName, object name, string header, Visibility visibility, params Control[] items)
        {
            var group = new RibbonGroup { Name = name + displayName, Header = header, Visibility = visibility };
            AddItems(group, items);
            return group;
        }

        private static RibbonButton InstrumentButton(string displayName, object name, string label, ICommand command) =>
            new RibbonButton { Name = name + displayName, Label = label, Command = command, CommandParameter = displayName };

        private static RibbonToggleButton InstrumentToggle(string displayName, object name, string label, ICommand command) =>
            new RibbonToggleButton { Name = name + displayName, Label = label, Command = command, CommandParameter = displayName };

        public void AddLaserTrackerRibbonTab(string displayName)
        {
            var cameraSearch = InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTCameraSearch, "Camera Search", null);
            cameraSearch.Checked += RibbonButtonLTCameraSearch_Checked;
            cameraSearch.Unchecked += RibbonButtonLTCameraSearch_Unchecked;
            AddInstrumentRibbonTab(displayName,
                InstrumentRibbonGroup(displayName, LTRibbonTabGroupNames.RibbonGroupBasic, "Basic", Visibility.Visible,
                    InstrumentButton(displayName, LTRibbonTabNames.RibbonButtonConnect, Properties.Resources.Connect, MainWinM.LaserTrackerConnectCommand),
                    InstrumentButton(displayName, "RibbonButtonLTHome", Properties.Resources.Home, MainWinM.LaserTrackerHomeCommand),
                    cameraSearch,
                    InstrumentButton(displayName, "RibbonButtonLTJog", Properties.Resources.Jog, MainWinM.LaserTrackerJogCommand),
                    InstrumentButton(displayName, "RibbonButtonLTSettings", Properties.Resources.Settings, MainWinM.LaserTrackerSettingsCommand),
                    InstrumentButton(displayName, "RibbonButtonLTRealtimeData", "Realtime Data", MainWinM.LaserTrackerDiagnosticCommand),
                    InstrumentButton(displayName, "RibbonButtonLTVirtualLevel", "Virtual Level", MainWinM.LaserTrackerVirtualLevelCommand),
                    InstrumentButton(displayName, "RibbonButtonLTLevelPlane", "Level Plane", MainWinM.LaserTrackerVirtualLevelPlaneCommand),
                    InstrumentButton(displayName, "RibbonButtonLTFSBS", "FSBS Check", MainWinM.LaserTrackerFSBSCheck),
                    InstrumentButton(displayName, "RibbonButtonLTQVC", "QVC", MainWinM.LaserTrackerQVC),
                    InstrumentButton(displayName, "RibbonButtonLTWireless", "Wireless Configuration", MainWinM.LaserTrackerWirelessConfiguration),
                    InstrumentButton(displayName, "RibbonButtonLTixteVio", "ixteVio", MainWinM.LaserTrackerixteVioCommand)),
                // UpdateLTRibbonButtons takes the first toggle of the SMR group as the stable point one.
                InstrumentRibbonGroup(displayName, LTRibbonTabGroupNames.RibbonGroupSMR, "SMR", Visibility.Visible,
                    InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTSMRStablePoint, Properties.Resources.StableDataCollection, MainWinM.LaserTrackerStableProbingCommand),
                    InstrumentButton(displayName, "RibbonButtonLTSinglePoint", "Single Point", MainWinM.LaserTrackerSinglePointMeasureCommand),
                    new RibbonSplitButton { Name = LTRibbonTabNames.RibbonSplitButtonLTSMRProbing + displayName, Command = MainWinM.LaserTrackerStopProbingCommand, CommandParameter = displayName },
                    InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTTTLMeasurement, Properties.Resources.StartTTLMeasurement, MainWinM.LaserTrackerTTLCommand),
                    InstrumentButton(displayName, "RibbonButtonLTixteVioMultiSMR", "ixteVio Multi SMR", MainWinM.LaserTrackerTriggerIxtevioMultiSMRCommand)),
                InstrumentRibbonGroup(displayName, LTRibbonTabGroupNames.RibbonGroupSTS, "STS", Visibility.Visible,
                    InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTSTSDynaCollection, Properties.Resources.StartDynamicDataSTS, MainWinM.LaserTrackerStartStopSTSDynamicCommand),
                    InstrumentButton(displayName, "RibbonButtonLTSTSSinglePoint", "STS Single Point", MainWinM.LaserTrackerSTSSinglePointCommand)),
                InstrumentRibbonGroup(displayName, LTRibbonTabGroupNames.RibbonGroupProbe, "Probe", Visibility.Visible,
                    InstrumentButton(displayName, "RibbonButtonLTProbeSinglePoint", "Single Point Trigger", MainWinM.LaserTrackerTriggerSinglePointProbeCommand),
                    InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTContiProbing, Properties.Resources.SinglePointProbing, MainWinM.LaserTrackerStartStopProbeContiProbingCommand),
                    InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTProbeScanning, Properties.Resources.ContinuousProbing, MainWinM.LaserTrackerStartStopProbeScanCommand),
                    InstrumentButton(displayName, "RibbonButtonLTProbeIFC", "Probe Calibration", MainWinM.LaserTrackerProbeIFCCommand)),
                InstrumentRibbonGroup(displayName, LTRibbonTabGroupNames.RibbonGroupIscan3D, "iScan3D", Visibility.Visible,
                    InstrumentToggle(displayName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, Properties.Resources.StartScan, MainWinM.LaserTrackeriScan3DStartStopScanningCommand)));
            // The probing split button gets its label and its Temporal and Spatial entries as after a stop.
            UpdateLTRibbonButtons(displayName, LTRibbonTabNames.RibbonButtonLTStopProbing, LTRibbonTabGroupNames.RibbonGroupSMR);
        }

        public void AddLADARRibbonTab(string displayName)
        {
            var dump = InstrumentToggle(displayName, LDRibbonTabNames.RibbonToggleButtonInternalDebugStartStopDump, "Start Dump", null);
            // Click, not Checked: UpdateLDRibbonButtons unchecks it after a stop without stopping again.
            dump.Click += (sender, e) => (dump.IsChecked == true ? MainWinM.StartLDDebugDataDumpCommand : MainWinM.StopLDDebugDataDumpCommand).Execute(displayName);
            AddInstrumentRibbonTab(displayName,
                InstrumentRibbonGroup(displayName, LDRibbonTabGroupNames.RibbonGroupBasic, "Basic", Visibility.Visible,
                    InstrumentButton(displayName, LDRibbonTabNames.RibbonButtonConnect, Properties.Resources.Connect, MainWinM.LRConnectionCommand),
                    InstrumentButton(displayName, LDRibbonTabNames.RibbonButtonStartStopScan, Properties.Resources.StartScan, MainWinM.LRStartScanCommand),
                    InstrumentButton(displayName, LDRibbonTabNames.RibbonButtonIdleServoMode, "Idle Mode", MainWinM.LRModeChange),
                    InstrumentButton(displayName, "RibbonButtonLDHome", Properties.Resources.Home, MainWinM.LRHomeCommand),
                    InstrumentButton(displayName, "RibbonButtonLDGetPoint", "Get Point", MainWinM.LDGetPointCommand),
                    InstrumentButton(displayName, "RibbonButtonLDAutoFocus", "Auto Focus", MainWinM.LRAutoFocusCommand),
                    InstrumentButton(displayName, "RibbonButtonLDSettings", Properties.Resources.Settings, MainWinM.LRSettingsCommand),
                    InstrumentButton(displayName, "RibbonButtonLDDiagnostic", Properties.Resources.Diagnostic, MainWinM.LRDiagnosticCommand),
                    InstrumentButton(displayName, "RibbonButtonLDixteVio", "ixteVio", MainWinM.LROpenPlanWindowCommand),
                    InstrumentButton(displayName, "RibbonButtonLDVirtualLevel", "Virtual Level", MainWinM.LRVirtualLevelCommand),
                    InstrumentButton(displayName, "RibbonButtonLDShowVirtualLevel", "Show Virtual Level", MainWinM.LRShowVirtualLevelCommand),
                    InstrumentButton(displayName, "RibbonButtonLDLevelPlane", "Level Plane", MainWinM.LRVirtualLevelPlaneCommand),
                    InstrumentButton(displayName, "RibbonButtonLDFSBS", "FSBS Check", MainWinM.LDFSBSCheck),
                    InstrumentButton(displayName, "RibbonButtonLDFlipFSBS", "Flip FSBS", MainWinM.LDFlipFSBS),
                    InstrumentButton(displayName, "RibbonButtonLDRestorePark", "Restore Park", MainWinM.LDRestorePark),
                    InstrumentButton(displayName, "RibbonButtonLDContourPath", "Contour Path From CAD", MainWinM.LDGenerateContourScanPathFromCAD),
                    InstrumentButton(displayName, "RibbonButtonLDScaleBar", "Scale Bar Scan", MainWinM.LRStartScaleBarScanCommand)),
                // Only a LADAR in a combo shows the i360 calibration (UpdateLDRibbonButtons with a Visibility).
                InstrumentRibbonGroup(displayName, LDRibbonTabGroupNames.RibbonGroupCalibration, "Calibration", Visibility.Collapsed,
                    InstrumentButton(displayName, LDRibbonTabNames.RibbonButtoni360Cali, Properties.Resources.i360IFC, MainWinM.LDI360IFCCommand)),
                InstrumentRibbonGroup(displayName, LDRibbonTabGroupNames.RibbonGroupInternalDebug, "Internal Debug", APIInternalMode ? Visibility.Visible : Visibility.Collapsed,
                    dump,
                    InstrumentButton(displayName, LDRibbonTabNames.RibbonButtonInternalDebugDumpRejectionAnalysis, "Rejection Analysis", MainWinM.LDDumpRejectionAnalysis)));
        }

        /// <summary>
        /// The LADAR counterpart of UpdateLTRibbonButtons. The first extra argument is a Visibility
        /// for the whole group, a bool (connected, scanning, dumping) for the connect, scan and
        /// dump controls, or the InstrumentServoMode the head reports. A failure is only logged.
        /// </summary>
        public void UpdateLDRibbonButtons(string displayName, LDRibbonTabNames ldRibbonTabNames, LDRibbonTabGroupNames ldRibbonTabGroupNames, params object[] inputDependingOnOperationAndRibbonButton)
        {
            try
            {
                var ribbonGroup = FindInstrumentRibbonTab(displayName)?.Items.OfType<RibbonGroup>().FirstOrDefault(group => group.Name == ldRibbonTabGroupNames.ToString() + displayName);
                object input = inputDependingOnOperationAndRibbonButton[0];
                if (ribbonGroup == null)
                    return;
                if (input is Visibility visibility)
                {
                    ribbonGroup.Visibility = visibility;
                    return;
                }
                var control = ribbonGroup.Items.OfType<FrameworkElement>().FirstOrDefault(item => item.Name == ldRibbonTabNames.ToString() + displayName);
                if (control is RibbonToggleButton dumpToggle)
                {
                    dumpToggle.IsChecked = (bool)input;
                    dumpToggle.Label = (bool)input ? "Stop Dump" : "Start Dump";
                }
                else if (control is RibbonButton button)
                {
                    if (ldRibbonTabNames == LDRibbonTabNames.RibbonButtonConnect)
                        button.Label = (bool)input ? Properties.Resources.Disconnect : Properties.Resources.Connect;
                    else if (ldRibbonTabNames == LDRibbonTabNames.RibbonButtonStartStopScan)
                        button.Label = (bool)input ? Properties.Resources.StopScan : Properties.Resources.StartScan;
                    else if (ldRibbonTabNames == LDRibbonTabNames.RibbonButtonIdleServoMode)
                        button.Label = input + " Mode";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// tabName is a tab field's name (HomeTab) or an instrument's display name.
        /// </summary>
        public void EnableDisableRibbonTab(string tabName, bool enable)
        {
            // SetCurrentValue keeps the Home tab's EnableUI binding.
            foreach (var tab in RibbonWin.Items.OfType<RibbonTab>().Where(tab => tab.Name == tabName || tab.Name == "InstrumentTab" + tabName))
                tab.SetCurrentValue(IsEnabledProperty, enable);
        }

        /// <summary>
        /// The licence check switches the instrument tabs, the fixed and the added ones, with this.
        /// </summary>
        public void EnableDisableAllInstrumentsRibbonTab(bool enable)
        {
            var fixedTabs = new[] { InstrumentRobotTab, InstrumentRapidScanTab, InstrumentProGageTab, InstrumentIScanTab, InstrumentOtherInstruments };
            foreach (var tab in RibbonWin.Items.OfType<RibbonTab>().Where(tab => tab.Name.StartsWith("InstrumentTab") || fixedTabs.Contains(tab)))
                tab.IsEnabled = enable;
        }

        public void DeleteRibbonTab(string displayName)
        {
            var tab = FindInstrumentRibbonTab(displayName);
            if (tab != null)
                RibbonWin.Items.Remove(tab);
            DeleteStatusLabel(displayName);
        }

        public void DeleteAllInstrumentRibbonTab()
        {
            foreach (var tab in RibbonWin.Items.OfType<RibbonTab>().Where(tab => tab.Name.StartsWith("InstrumentTab")).ToList())
                RibbonWin.Items.Remove(tab);
            StackPanelDevicesAdded.Children.Clear();
        }

        /// <summary>
        /// The robot's status label shows once a robot is added (the tab follows RobotMenuVisibility).
        /// </summary>
        public void AddOrHideRobotGrid(bool add)
        {
            SupportingInstConnectionStatusRobot.Visibility = add ? Visibility.Visible : Visibility.Collapsed;
        }

        private Label StatusLabel(string text) =>
            StackPanelDevicesAdded.Children.OfType<Label>().FirstOrDefault(label => text.Equals(label.Content));

        private void SetStatusLabelColor(string text, bool green)
        {
            var label = StatusLabel(text);
            if (label != null)
                label.Background = green ? Brushes.Green : Brushes.Red;
        }

        private void DeleteStatusLabel(string text)
        {
            var label = StatusLabel(text);
            if (label != null)
                StackPanelDevicesAdded.Children.Remove(label);
        }

        public void SetInstrumentConnectionStatusLabelColor(string displayName, bool connected) => SetStatusLabelColor(displayName, connected);

        /// <summary>
        /// A combo's label is green once its LADAR is stitched to its tracker.
        /// </summary>
        public void AddComboStitchingStatusLabel(string displayName) =>
            StackPanelDevicesAdded.Children.Add(new Label { Content = displayName + " Stitching", Background = Brushes.Red });

        public void SetComboStitchingStatusLabelColor(string displayName, bool stitched) => SetStatusLabelColor(displayName + " Stitching", stitched);

        public void DeleteComboStitchingLabel(string displayName) => DeleteStatusLabel(displayName + " Stitching");
        #endregion
    }
}
