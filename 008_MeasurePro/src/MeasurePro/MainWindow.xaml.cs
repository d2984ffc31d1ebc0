/*
 * Builds the main window entirely in code: a fixed-height ribbon on top, an AvalonDock docking
 * area in the middle and a status bar at the bottom, with a collapsed loading overlay laid over
 * all three rows. InitializeComponent drives the work, calling BuildRibbon, BuildDockLayout and
 * BuildStatusBar in turn and placing what each returns or assigns into its grid row. Each builder
 * creates controls, stores most of them in the internal fields declared below and nests them with
 * the small AddItems helper, so those fields stay null until InitializeComponent has run. Apart
 * from subscribing a handful of Click, Loaded and ContentRendered handlers, the builders only
 * create and arrange controls. A nested converter maps booleans onto Visible and Collapsed.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Controls.Ribbon;
using AvalonDock;
using AvalonDock.Layout;
using MeasurePro.Models;
using MeasurePro.Views;
namespace MeasurePro
{
    public partial class MainWindow : Window
    {
        #region Layout

        /// <summary>
        /// The ribbon's grid row, fixed at 138 device-independent pixels; held in a field, unlike
        /// the other two rows, so the ribbon row's height stays reachable after InitializeComponent
        /// returns.
        /// </summary>
        internal RowDefinition RibbonGridHeight138;
        /// <summary>
        /// Assigned by BuildRibbon; like the other layout fields it is null until
        /// InitializeComponent has run, so code that touches it earlier gets a
        /// NullReferenceException.
        /// </summary>
        internal Ribbon RibbonWin;
        internal RibbonApplicationMenuItem RibbonApplicationMenuNewProject;
        internal RibbonApplicationMenuItem RibbonApplicationMenuOpenProject;
        internal RibbonApplicationMenuItem RibbonApplicationMenuSaveProject;
        internal RibbonApplicationMenuItem RibbonApplicationMenuSaveProjectAs;
        /// <summary>
        /// A split item rather than a plain menu item: its own part raises Click, and it can also
        /// carry sub-items, though none are added to it here.
        /// </summary>
        internal RibbonApplicationSplitMenuItem RecentFiles;
        internal RibbonApplicationMenuItem RibbonApplicationMenuImportAllData;
        internal RibbonApplicationMenuItem RibbonApplicationMenuOpenGPUInfo;
        internal RibbonApplicationMenuItem RibbonApplicationMenuOpenMPPreferences;
        internal RibbonApplicationMenuItem RibbonApplicationMenuMPExit;
        internal RibbonTab HomeTab;
        internal RibbonGroup InstrumentGroup;
        /// <summary>
        /// The eleven RibbonMenuItem fields from here down are the drop-down entries of the Add
        /// Instrument menu button, which is itself not kept in a field.
        /// </summary>
        internal RibbonMenuItem RibbonButtonAddLADAR;
        internal RibbonMenuItem RibbonButtonRadian;
        internal RibbonMenuItem RibbonButtonAddRapidScan;
        internal RibbonMenuItem RibbonButtonAddMultiInstruments;
        internal RibbonMenuItem RibbonButtonAddProGage;
        internal RibbonMenuItem RibbonButtonAddIScan;
        internal RibbonMenuItem RibbonButtonAddRobot;
        internal RibbonMenuItem RibbonButtonAddLinearRail;
        internal RibbonMenuItem RibbonButtonAddI360Head;
        internal RibbonMenuItem RibbonButtonAddPLC;
        internal RibbonMenuItem RibbonButtonAddSPC;
        internal RibbonButton RibbonButtonNewProject;
        internal RibbonButton RibbonButtonOpenProject;
        internal RibbonButton RibbonButtonSaveProject;
        internal RibbonButton RibbonButtonSaveProjectAs;
        internal RibbonButton RibbonButtonOpenProjectSettings;
        internal RibbonButton RibbonButtonDeleteSelection;
        internal RibbonButton RibbonButtonReverseSelection;
        internal RibbonButton RibbonButtonSaveSelection;
        internal RibbonButton RibbonButtonCopySelection;
        internal RibbonToggleButton RibbonButtonSelectionMode;
        internal RibbonToggleButton RibbonButtonCompactMode;
        internal RibbonTab ViewTab;
        internal RibbonToggleButton RibbonButtonWireFrame;
        internal RibbonToggleButton RibbonButtonMoveCAD;
        internal RibbonToggleButton RibbonButtonMoveAnnotation;
        internal RibbonButton RibbonButtonAnnotationProperties;
        internal RibbonToggleButton RibbonButtonShowHideGeometryControls;
        internal RibbonTab InstrumentRobotTab;
        internal RibbonGroup RobotGroup;
        internal RibbonButton RibbonButtonRobotConnect;
        internal RibbonButton RibbonButtonRobotHome;
        internal RibbonButton RibbonButtonRobotSettings;
        internal RibbonButton RibbonButtonRobotRTData;
        internal RibbonButton RibbonButtonRobotGetWorldFrame;
        internal RibbonButton RibbonButtonRobotGetJoints;
        internal RibbonButton RibbonButtonRobotGetRotationAngles;
        internal RibbonGroup RobotGroupMovement;
        internal RibbonTextBox RibbonButtonRobotProgramText;
        internal RibbonButton RibbonButtonRobotLoadProgram;
        internal RibbonButton RibbonButtonRobotStartProgram;
        internal RibbonButton RibbonButtonRobotStepRun;
        internal RibbonButton RibbonButtonRobotStopProgram;
        internal RibbonTab InstrumentRapidScanTab;
        internal RibbonGroup RapidScanGroup;
        internal RibbonButton RibbonButtonRSConnect;
        internal RibbonButton RibbonButtonRSConstruct;
        internal RibbonButton RibbonButtonRSConstructAndStitch;
        internal RibbonButton RibbonButtonRSSettings;
        internal RibbonGroup NewPart;
        internal RibbonToggleButton RibbonButtonRSNewPartGuide;
        internal RibbonButton RibbonButtonRSCheckAllParts;
        internal RibbonButton RibbonButtonRSCheckTrackerTeach;
        internal RibbonTab InstrumentProGageTab;
        internal RibbonGroup ProGageGroup;
        internal RibbonButton RibbonButtonProGageConnect;
        internal RibbonButton RibbonButtonProGageProbing;
        internal RibbonButton RibbonButtonProGageScan;
        internal RibbonButton RibbonButtonProGageCalib;
        internal RibbonButton RibbonButtonProGageConfiguration;
        internal RibbonTab InstrumentIScanTab;
        internal RibbonGroup IScanInstrumentGroup;
        /// <summary>
        /// Split button whose drop-down holds the tracker and handheld connect buttons declared
        /// just below it.
        /// </summary>
        internal RibbonSplitButton RibbonButtonIScanConnect;
        internal RibbonButton RibbonButtonIScanConnectTracker;
        internal RibbonButton RibbonButtonIScanConnectHandheld;
        /// <summary>
        /// Split button whose drop-down holds the two toggle buttons below, so each scan mode keeps
        /// its own checked state.
        /// </summary>
        internal RibbonSplitButton RibbonButtonIScanHandheldScan;
        internal RibbonToggleButton RibbonButtonIScanScanMarkPoint;
        internal RibbonToggleButton RibbonButtonIScanScanLaserPoint;
        internal RibbonButton RibbonButtonIScanTrackerScan;
        internal RibbonButton RibbonButtonIScanConfiguration;
        internal RibbonButton RibbonButtonIScanShowHideMarkPoints;
        internal RibbonButton RibbonButtonIScanClearMarkPoints;
        internal RibbonTab InstrumentOtherInstruments;
        internal RibbonGroup PLCInstrumentGroup;
        internal RibbonButton RibbonButtonPLCConnect;
        internal RibbonButton RibbonButtonPLCSettings;
        internal RibbonGroup SPCInstrumentGroup;
        internal RibbonButton RibbonButtonSPCConnect;
        internal RibbonButton RibbonButtonSPCSettings;
        internal RibbonGroup LinearRailInstrumentGroup;
        internal RibbonButton RibbonButtonLinearRailConnect;
        internal RibbonButton RibbonButtonLinearRailSettings;
        internal RibbonButton RibbonButtonLinearRailRTData;
        internal RibbonButton RibbonButtonLinearRailHome;
        internal RibbonToggleButton RibbonButtonLinearRailEnableDisableUser;
        internal RibbonGroup I360HeadInstrumentGroup;
        internal RibbonButton RibbonButtonI360HeadConnect;
        internal RibbonButton RibbonButtonI360HeadSettings;
        internal RibbonButton RibbonButtonI360HeadRTData;
        internal RibbonTab ScriptTab;
        internal RibbonGroup ScriptGroup;
        internal RibbonButton RibbonButtonScriptOfflineDialog;
        internal RibbonButton RibbonButtonScriptLoad;
        internal RibbonButton RibbonButtonScriptSave;
        internal RibbonToggleButton RibbonButtonScriptRecord;
        internal RibbonButton RibbonButtonScriptFullRun;
        internal RibbonButton RibbonButtonScriptStepRun;
        internal RibbonButton RibbonButtonScriptStop;
        internal RibbonToggleButton RibbonButtonScriptRepeat;
        internal RibbonButton RibbonButtonScriptSettings;
        internal RibbonTab RSCalibTab;
        internal RibbonGroup CalibrationScannerGroup;
        internal RibbonGroup CalbrationTopSMRGroup;
        internal RibbonGroup ResetCalibration;
        internal RibbonGroup ClibrationExtensionTubeGroup;
        // The calibration commands of the model, one group each (BuildRibbon's Calibration block).
        internal RibbonButton RibbonButtonCalibCapture, RibbonButtonCalibReconstruct, RibbonButtonCalibBoardMeasure, RibbonButtonCalibScannerCalculation,
            RibbonButtonCalibCalculate, RibbonButtonStereoCalAuto, RibbonButtonStereoCalStep, RibbonButtonCalibPreviousStep, RibbonButtonCalibNextStep,
            RibbonButtonCalibGuideDetails, RibbonButtonRsInfieldCalMeasure, RibbonButtonRsInfieldCalScan, RibbonButtonRsInfieldCalCalculate;
        /// <summary>
        /// The Top SMR group's two buttons; these and the pairs below are assigned inside the
        /// AddItems calls at the end of BuildRibbon's Calibration block.
        /// </summary>
        internal RibbonButton RibbonButtonCalibMeasureSinglePoint, RibbonButtonCalibSMRCalculation;
        /// <summary>
        /// The Reset group's two buttons.
        /// </summary>
        internal RibbonButton RibbonButtonCalibResetIndex, RibbonButtonCalibStartOver;
        /// <summary>
        /// The Extension Tube group's two buttons.
        /// </summary>
        internal RibbonButton RibbonButtonCalibExtTubeMeasure, RibbonButtonCalibExtTubeCalculation;
        internal RibbonTab InspectionTab;
        internal RibbonButton RibbonButtonInspectionFeaturesConstruct;
        internal RibbonButton RibbonButtonInspectionFeaturesPickFromCAD;
        internal RibbonButton RibbonButtonInspectionFeaturesExtract;
        internal RibbonButton RibbonButtonInspectionFeaturesProbing;
        internal RibbonToggleButton RibbonButtonInspectionFeaturesInspect;
        internal RibbonButton RibbonButtonInspectionRelationshipDistance;
        internal RibbonButton RibbonButtonInspectionRelationshipAngle;
        internal RibbonButton RibbonButtonInspectionGDTCircularity;
        internal RibbonButton RibbonButtonInspectionGDTCylindricity;
        internal RibbonButton RibbonButtonInspectionGDTFlatness;
        internal RibbonButton RibbonButtonInspectionGDTStraightness;
        internal RibbonButton RibbonButtonInspectionGDTParallelism;
        internal RibbonButton RibbonButtonInspectionGDTPerpendicularity;
        internal RibbonButton RibbonButtonInspectionGDTAngularity;
        internal RibbonButton RibbonButtonInspectionGDTPosition;
        internal RibbonButton RibbonButtonScaleBarCheck;
        internal RibbonTab ProcessingTab;
        internal RibbonButton RibbonButtonAlignmentMatrixAlign;
        internal RibbonButton RibbonButtonAlignmentFeaturesAlign;
        internal RibbonSplitButton RibbonButtonAlignmentBestFit;
        internal RibbonButton RibbonButtonAlignmentBestFitPcCADNew;
        internal RibbonButton RibbonButtonAlignmentBestFitPointsToPoints;
        internal RibbonButton RibbonButtonAlignment321Align;
        internal RibbonButton RibbonButtonAlignmentPLPAlign;
        internal RibbonButton RibbonButtonConstructFrame;
        internal RibbonButton RibbonButtonConstructFrameWithMatrix;
        internal RibbonButton RibbonButtonAlignmentFeaturesAlignCADGroup;
        internal RibbonTab ReportTab;
        internal RibbonTab DevelopmentTab;
        internal RibbonTab MiscellaneousTab;
        internal RibbonGroup PolyworksGroup;
        internal RibbonButton RibbonButtonMiscPolyWorksSendPC;
        internal RibbonButton RibbonButtonMiscPolyWorksRunScript;
        internal RibbonTab InfoTab;
        internal RibbonButton RibbonButtonHelpInformationSWHWInfo;
        internal RibbonButton RibbonButtonHelpInformationShortcuts;
        internal RibbonButton RibbonButtonHelpInformationLicense;
        internal RibbonButton RibbonButtonHelpInformationMiscInfo;
        internal RibbonButton RibbonButtonHelpInformationReleaseNotes;
        internal RibbonButton RibbonButtonHelpInformationUserManual;
        internal RibbonButton RibbonButtonHelpDebugSupportFile;
        internal RibbonButton RibbonButtonHelpDebugRecoverProject;
        /// <summary>
        /// Created with a header only; no groups are added to it.
        /// </summary>
        internal RibbonTab TestTab;
        /// <summary>
        /// Root of the docking area; BuildDockLayout creates it, gives it a Layout and subscribes
        /// DockManager_Loaded to its Loaded event.
        /// </summary>
        internal DockingManager DockManager;
        /// <summary>
        /// The left-hand pane; nine LayoutAnchorable tool windows are added to it, so they share
        /// one panel as tabs.
        /// </summary>
        internal LayoutAnchorablePane LayoutAnchorablePane;
        internal LayoutAnchorable DataTreeContent;
        internal Grid DataTreeWindow;
        internal LayoutAnchorable Script_Window;
        internal Grid ScriptWindow;
        internal LayoutAnchorable FeaturesContent;
        internal Grid FeatureWindowGrid;
        internal LayoutAnchorable FilterContent;
        internal Grid FilterWindowGrid;
        internal LayoutAnchorable SelectionContent;
        internal Grid SelectWindowGrid;
        internal LayoutAnchorable AlignmentWindowContent;
        internal Grid AlignmentWindowGrid;
        internal LayoutAnchorable FeaturePropertiesContent;
        internal Grid FeaturePropertiesWindowGrid;
        internal LayoutAnchorable PathDetailContent;
        internal Grid PathDetailWindowGrid;
        internal LayoutAnchorable MeshDetailsContent;
        internal Grid MeshDetailsWindowGrid;
        /// <summary>
        /// The central LayoutDocument titled "Visualize"; its content is the VisualizeWindow grid,
        /// which starts empty.
        /// </summary>
        internal LayoutDocument Hoops_Window;
        internal Grid VisualizeWindow;
        /// <summary>
        /// The second anchorable pane, placed below the document pane; it holds only the Geometry
        /// Controls window.
        /// </summary>
        internal LayoutAnchorablePane LayoutAnchorableHorizontalPane;
        internal LayoutAnchorable GeometryControlsContent;
        internal Grid GeometryControlsGrid;
        /// <summary>
        /// The first item of the status bar and the only one there that gets a caption and a Click
        /// handler.
        /// </summary>
        internal ToggleButton MainMessageToggle;
        internal Label StatusMessageBar;
        internal Label InstrumentConnectionStatusRSReconstruction;
        /// <summary>
        /// Fixed at 100 by 14 pixels by BuildStatusBar.
        /// </summary>
        internal ProgressBar InstrumentConnectionStatusRSReconstructionProgressBar;
        internal Label InstrumentConnectionStatusRSConstructionInfo;
        /// <summary>
        /// A horizontal StackPanel inside the status bar, created with no children.
        /// </summary>
        internal StackPanel StackPanelDevicesAdded;
        internal Label StatusScriptRecording1;
        internal Label StatusUnits;
        internal Label offlineSimulationStatusBar;
        internal Label SupportingInstConnectionStatusRobot;
        internal Label SupportingInstConnectionStatusLinearRail;
        internal Label SupportingInstConnectionStatusI360Head;
        /// <summary>
        /// Overlay panel centred over the whole window; it starts Collapsed, so it takes no space
        /// and shows nothing until its Visibility is changed.
        /// </summary>
        internal StackPanel LoadingDialogStackpanel;
        /// <summary>
        /// The single child of the loading overlay panel.
        /// </summary>
        internal LoadingAnimation UCLoading;

        /// <summary>
        /// Subscribes the window's Loaded and ContentRendered events, then lays out a three-row
        /// root grid: row 0 is fixed at 138 pixels for the ribbon, row 1 takes the remaining height
        /// through star sizing for the dock manager, and row 2 sizes to the status bar's content.
        /// Each builder runs before its result is placed, because Grid.SetRow and Children.Add are
        /// handed RibbonWin and DockManager, which those builders assign. The overlay is added last
        /// with a row span of 3, so it covers every row and, as the latest child, draws above the
        /// others once shown.
        /// </summary>
        public void InitializeComponent()
        {
            Loaded += OnLoaded;
            ContentRendered += Window_ContentRendered;

            var rootGrid = new Grid();
            RibbonGridHeight138 = new RowDefinition { Height = new GridLength(138) };
            rootGrid.RowDefinitions.Add(RibbonGridHeight138);
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = new GridLength(1, GridUnitType.Star) });
            rootGrid.RowDefinitions.Add(new RowDefinition { Height = GridLength.Auto });

            BuildRibbon();
            Grid.SetRow(RibbonWin, 0);
            rootGrid.Children.Add(RibbonWin);

            BuildDockLayout();
            Grid.SetRow(DockManager, 1);
            rootGrid.Children.Add(DockManager);

            var statusBar = BuildStatusBar();
            Grid.SetRow(statusBar, 2);
            rootGrid.Children.Add(statusBar);

            LoadingDialogStackpanel = new StackPanel
            {
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
                Visibility = Visibility.Collapsed
            };
            UCLoading = new LoadingAnimation();
            LoadingDialogStackpanel.Children.Add(UCLoading);
            Grid.SetRowSpan(LoadingDialogStackpanel, 3);
            rootGrid.Children.Add(LoadingDialogStackpanel);

            Content = rootGrid;
        }

        /// <summary>
        /// Appends the items to parent.Items in argument order, and that order becomes the display
        /// order in the ribbon, menu, group, tab or status bar. Typing the items as object lets
        /// groups, buttons, text boxes, labels and panels go through one helper, since
        /// ItemsControl.Items accepts any object. With nothing after parent the params array is
        /// empty and nothing is added. Example: AddItems(HomeTab, InstrumentGroup, projectGroup,
        /// selectionGroup, displayGroup) gives Home four groups, left to right in that order.
        /// </summary>
        private static void AddItems(ItemsControl parent, params object[] items)
        {
            // Add appends, so items already in the parent stay ahead of the new ones.
            foreach (var item in items)
                parent.Items.Add(item);
        }

        /// <summary>
        /// Creates the ribbon, its application menu and sixteen tabs. Most controls go into fields,
        /// while some containers (projectGroup, viewGroup, featuresGroup and others) stay local and
        /// are reachable afterwards only through the control tree. For most tabs the buttons are
        /// built first, then the groups that hold them, then the tab; the tabs are all attached to
        /// RibbonWin in one call at the end, so that final list sets the tab order.
        /// </summary>
        private void BuildRibbon()
        {
            // RibbonWin has to exist before the closing AddItems attaches the tabs and before
            // InitializeComponent places it in row 0.
            RibbonWin = new Ribbon();

            // The menu is assigned to the ribbon's ApplicationMenu property rather than added to
            // Items, so it appears as the ribbon's application-menu drop-down and not as a tab.
            var applicationMenu = new RibbonApplicationMenu();
            RibbonApplicationMenuNewProject = new RibbonApplicationMenuItem { Header = "New Project" };
            RibbonApplicationMenuOpenProject = new RibbonApplicationMenuItem { Header = "Open Project" };
            RibbonApplicationMenuSaveProject = new RibbonApplicationMenuItem { Header = "Save Project" };
            RibbonApplicationMenuSaveProjectAs = new RibbonApplicationMenuItem { Header = "Save Project As" };
            RecentFiles = new RibbonApplicationSplitMenuItem { Header = "Recent Files" };
            // Of the nine application-menu entries, this method gives a Click handler only to
            // RecentFiles and the Exit item; the other seven are created without one.
            RecentFiles.Click += RecentFilesParent_Click;
            RibbonApplicationMenuImportAllData = new RibbonApplicationMenuItem { Header = "Import All Data" };
            RibbonApplicationMenuOpenGPUInfo = new RibbonApplicationMenuItem { Header = "GPU Info" };
            RibbonApplicationMenuOpenMPPreferences = new RibbonApplicationMenuItem { Header = "Preferences" };
            RibbonApplicationMenuMPExit = new RibbonApplicationMenuItem { Header = "Exit" };
            RibbonApplicationMenuMPExit.Click += Exit_Click;
            // Listed order is menu order from top to bottom, with Recent Files fifth and Exit
            // last.
            AddItems(applicationMenu,
                RibbonApplicationMenuNewProject,
                RibbonApplicationMenuOpenProject,
                RibbonApplicationMenuSaveProject,
                RibbonApplicationMenuSaveProjectAs,
                RecentFiles,
                RibbonApplicationMenuImportAllData,
                RibbonApplicationMenuOpenGPUInfo,
                RibbonApplicationMenuOpenMPPreferences,
                RibbonApplicationMenuMPExit);
            RibbonWin.ApplicationMenu = applicationMenu;

            // Home
            HomeTab = new RibbonTab { Header = "Home" };
            // The Instrument group holds one menu button whose drop-down lists eleven instrument
            // kinds; these entries are RibbonMenuItems, so they take a Header rather than a Label.
            InstrumentGroup = new RibbonGroup { Header = "Instrument" };
            // Kept local: only the menu items are stored in fields, and the button itself is
            // reached through InstrumentGroup.Items.
            var addInstrumentMenu = new RibbonMenuButton { Label = "Add Instrument" };
            RibbonButtonAddLADAR = new RibbonMenuItem { Header = "LADAR" };
            RibbonButtonRadian = new RibbonMenuItem { Header = "Radian" };
            RibbonButtonAddRapidScan = new RibbonMenuItem { Header = "RapidScan" };
            RibbonButtonAddMultiInstruments = new RibbonMenuItem { Header = "Multi Instruments" };
            RibbonButtonAddProGage = new RibbonMenuItem { Header = "ProGage" };
            RibbonButtonAddIScan = new RibbonMenuItem { Header = "iScan" };
            RibbonButtonAddRobot = new RibbonMenuItem { Header = "Robot" };
            RibbonButtonAddLinearRail = new RibbonMenuItem { Header = "Linear Rail" };
            RibbonButtonAddI360Head = new RibbonMenuItem { Header = "I360 Head" };
            RibbonButtonAddPLC = new RibbonMenuItem { Header = "PLC" };
            RibbonButtonAddSPC = new RibbonMenuItem { Header = "SPC" };
            AddItems(addInstrumentMenu,
                RibbonButtonAddLADAR,
                RibbonButtonRadian,
                RibbonButtonAddRapidScan,
                RibbonButtonAddMultiInstruments,
                RibbonButtonAddProGage,
                RibbonButtonAddIScan,
                RibbonButtonAddRobot,
                RibbonButtonAddLinearRail,
                RibbonButtonAddI360Head,
                RibbonButtonAddPLC,
                RibbonButtonAddSPC);
            InstrumentGroup.Items.Add(addInstrumentMenu);

            // These New, Open, Save and Save As buttons are separate objects from the
            // application-menu items with the same names, so a handler attached to one set does
            // not reach the other.
            var projectGroup = new RibbonGroup { Header = "Project" };
            RibbonButtonNewProject = new RibbonButton { Label = "New" };
            RibbonButtonOpenProject = new RibbonButton { Label = "Open" };
            RibbonButtonSaveProject = new RibbonButton { Label = "Save" };
            RibbonButtonSaveProjectAs = new RibbonButton { Label = "Save As" };
            RibbonButtonOpenProjectSettings = new RibbonButton { Label = "Settings" };
            AddItems(projectGroup,
                RibbonButtonNewProject,
                RibbonButtonOpenProject,
                RibbonButtonSaveProject,
                RibbonButtonSaveProjectAs,
                RibbonButtonOpenProjectSettings);

            // Four plain buttons and one toggle; Selection Mode keeps a checked state between
            // clicks, the others do not.
            var selectionGroup = new RibbonGroup { Header = "Selection" };
            RibbonButtonDeleteSelection = new RibbonButton { Label = "Delete" };
            RibbonButtonReverseSelection = new RibbonButton { Label = "Reverse" };
            RibbonButtonSaveSelection = new RibbonButton { Label = "Save" };
            RibbonButtonCopySelection = new RibbonButton { Label = "Copy" };
            RibbonButtonSelectionMode = new RibbonToggleButton { Label = "Selection Mode" };
            AddItems(selectionGroup,
                RibbonButtonDeleteSelection,
                RibbonButtonReverseSelection,
                RibbonButtonSaveSelection,
                RibbonButtonCopySelection,
                RibbonButtonSelectionMode);

            // The Display group holds only the Compact Mode toggle.
            var displayGroup = new RibbonGroup { Header = "Display" };
            RibbonButtonCompactMode = new RibbonToggleButton { Label = "Compact Mode" };
            displayGroup.Items.Add(RibbonButtonCompactMode);

            // Home's groups in left-to-right order: Instrument, Project, Selection, Display.
            AddItems(HomeTab, InstrumentGroup, projectGroup, selectionGroup, displayGroup);

            // View
            ViewTab = new RibbonTab { Header = "View" };
            // Four of the five View controls are toggles that hold a checked state; Annotation
            // Properties is a plain button.
            var viewGroup = new RibbonGroup { Header = "View" };
            RibbonButtonWireFrame = new RibbonToggleButton { Label = "Wire Frame" };
            RibbonButtonMoveCAD = new RibbonToggleButton { Label = "Move CAD" };
            RibbonButtonMoveAnnotation = new RibbonToggleButton { Label = "Move Annotation" };
            RibbonButtonAnnotationProperties = new RibbonButton { Label = "Annotation Properties" };
            RibbonButtonShowHideGeometryControls = new RibbonToggleButton { Label = "Geometry Controls" };
            AddItems(viewGroup,
                RibbonButtonWireFrame,
                RibbonButtonMoveCAD,
                RibbonButtonMoveAnnotation,
                RibbonButtonAnnotationProperties,
                RibbonButtonShowHideGeometryControls);
            ViewTab.Items.Add(viewGroup);

            // Robot
            InstrumentRobotTab = new RibbonTab { Header = "Robot" };
            // The Robot tab has two groups: the one built here for connection, settings and
            // queries, and Movement for the program text box and its run buttons.
            RobotGroup = new RibbonGroup { Header = "Robot" };
            RibbonButtonRobotConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonRobotHome = new RibbonButton { Label = "Home" };
            RibbonButtonRobotSettings = new RibbonButton { Label = "Settings" };
            RibbonButtonRobotRTData = new RibbonButton { Label = "RT Data" };
            RibbonButtonRobotGetWorldFrame = new RibbonButton { Label = "World Frame" };
            RibbonButtonRobotGetJoints = new RibbonButton { Label = "Joints" };
            RibbonButtonRobotGetRotationAngles = new RibbonButton { Label = "Rotation Angles" };
            AddItems(RobotGroup,
                RibbonButtonRobotConnect,
                RibbonButtonRobotHome,
                RibbonButtonRobotSettings,
                RibbonButtonRobotRTData,
                RibbonButtonRobotGetWorldFrame,
                RibbonButtonRobotGetJoints,
                RibbonButtonRobotGetRotationAngles);
            RobotGroupMovement = new RibbonGroup { Header = "Movement" };
            // A RibbonTextBox rather than a button, so code reading the program name goes through
            // its Text property.
            RibbonButtonRobotProgramText = new RibbonTextBox { Label = "Program" };
            RibbonButtonRobotLoadProgram = new RibbonButton { Label = "Load" };
            RibbonButtonRobotStartProgram = new RibbonButton { Label = "Start" };
            RibbonButtonRobotStepRun = new RibbonButton { Label = "Step" };
            RibbonButtonRobotStopProgram = new RibbonButton { Label = "Stop" };
            AddItems(RobotGroupMovement,
                RibbonButtonRobotProgramText,
                RibbonButtonRobotLoadProgram,
                RibbonButtonRobotStartProgram,
                RibbonButtonRobotStepRun,
                RibbonButtonRobotStopProgram);
            AddItems(InstrumentRobotTab, RobotGroup, RobotGroupMovement);

            // RapidScan
            InstrumentRapidScanTab = new RibbonTab { Header = "RapidScan" };
            RapidScanGroup = new RibbonGroup { Header = "RapidScan" };
            RibbonButtonRSConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonRSConstruct = new RibbonButton { Label = "Construct" };
            RibbonButtonRSConstructAndStitch = new RibbonButton { Label = "Construct and Stitch" };
            RibbonButtonRSSettings = new RibbonButton { Label = "Settings" };
            AddItems(RapidScanGroup,
                RibbonButtonRSConnect,
                RibbonButtonRSConstruct,
                RibbonButtonRSConstructAndStitch,
                RibbonButtonRSSettings);
            // The New Part group mixes one toggle (New Part Guide) with two plain check buttons.
            NewPart = new RibbonGroup { Header = "New Part" };
            RibbonButtonRSNewPartGuide = new RibbonToggleButton { Label = "New Part Guide" };
            RibbonButtonRSCheckAllParts = new RibbonButton { Label = "Check All Parts" };
            RibbonButtonRSCheckTrackerTeach = new RibbonButton { Label = "Check Tracker Teach" };
            AddItems(NewPart,
                RibbonButtonRSNewPartGuide,
                RibbonButtonRSCheckAllParts,
                RibbonButtonRSCheckTrackerTeach);
            // RapidScan's two groups, left to right: RapidScan, then New Part.
            AddItems(InstrumentRapidScanTab, RapidScanGroup, NewPart);

            // ProGage
            InstrumentProGageTab = new RibbonTab { Header = "ProGage" };
            ProGageGroup = new RibbonGroup { Header = "ProGage" };
            RibbonButtonProGageConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonProGageProbing = new RibbonButton { Label = "Probing" };
            RibbonButtonProGageScan = new RibbonButton { Label = "Scan" };
            RibbonButtonProGageCalib = new RibbonButton { Label = "Calibration" };
            RibbonButtonProGageConfiguration = new RibbonButton { Label = "Configuration" };
            AddItems(ProGageGroup,
                RibbonButtonProGageConnect,
                RibbonButtonProGageProbing,
                RibbonButtonProGageScan,
                RibbonButtonProGageCalib,
                RibbonButtonProGageConfiguration);
            InstrumentProGageTab.Items.Add(ProGageGroup);

            // iScan
            InstrumentIScanTab = new RibbonTab { Header = "iScan" };
            IScanInstrumentGroup = new RibbonGroup { Header = "iScan" };
            // AddItems accepts this split button because RibbonSplitButton derives from
            // ItemsControl; its two sub-buttons appear in its drop-down.
            RibbonButtonIScanConnect = new RibbonSplitButton { Label = "Connect" };
            RibbonButtonIScanConnectTracker = new RibbonButton { Label = "Connect Tracker" };
            RibbonButtonIScanConnectHandheld = new RibbonButton { Label = "Connect Handheld" };
            AddItems(RibbonButtonIScanConnect,
                RibbonButtonIScanConnectTracker,
                RibbonButtonIScanConnectHandheld);
            // The drop-down holds two toggles; nothing here makes them exclusive, so both can be
            // checked at once.
            RibbonButtonIScanHandheldScan = new RibbonSplitButton { Label = "Handheld Scan" };
            RibbonButtonIScanScanMarkPoint = new RibbonToggleButton { Label = "Mark Points" };
            RibbonButtonIScanScanLaserPoint = new RibbonToggleButton { Label = "Laser Points" };
            AddItems(RibbonButtonIScanHandheldScan,
                RibbonButtonIScanScanMarkPoint,
                RibbonButtonIScanScanLaserPoint);
            RibbonButtonIScanTrackerScan = new RibbonButton { Label = "Tracker Scan" };
            RibbonButtonIScanConfiguration = new RibbonButton { Label = "Configuration" };
            RibbonButtonIScanShowHideMarkPoints = new RibbonButton { Label = "Show/Hide Mark Points" };
            RibbonButtonIScanClearMarkPoints = new RibbonButton { Label = "Clear Mark Points" };
            // The two split buttons enter the group like any other item, and their sub-buttons
            // reach the group only through them.
            AddItems(IScanInstrumentGroup,
                RibbonButtonIScanConnect,
                RibbonButtonIScanHandheldScan,
                RibbonButtonIScanTrackerScan,
                RibbonButtonIScanConfiguration,
                RibbonButtonIScanShowHideMarkPoints,
                RibbonButtonIScanClearMarkPoints);
            InstrumentIScanTab.Items.Add(IScanInstrumentGroup);

            // Other instruments
            InstrumentOtherInstruments = new RibbonTab { Header = "Other Instruments" };
            // One tab packs four small groups, PLC, SPC, Linear Rail and I360 Head, added left to
            // right in that order.
            PLCInstrumentGroup = new RibbonGroup { Header = "PLC" };
            RibbonButtonPLCConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonPLCSettings = new RibbonButton { Label = "Settings" };
            AddItems(PLCInstrumentGroup, RibbonButtonPLCConnect, RibbonButtonPLCSettings);
            SPCInstrumentGroup = new RibbonGroup { Header = "SPC" };
            RibbonButtonSPCConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonSPCSettings = new RibbonButton { Label = "Settings" };
            AddItems(SPCInstrumentGroup, RibbonButtonSPCConnect, RibbonButtonSPCSettings);
            LinearRailInstrumentGroup = new RibbonGroup { Header = "Linear Rail" };
            RibbonButtonLinearRailConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonLinearRailSettings = new RibbonButton { Label = "Settings" };
            RibbonButtonLinearRailRTData = new RibbonButton { Label = "RT Data" };
            RibbonButtonLinearRailHome = new RibbonButton { Label = "Home" };
            // The Linear Rail group's only toggle; its four neighbours are plain buttons.
            RibbonButtonLinearRailEnableDisableUser = new RibbonToggleButton { Label = "Enable/Disable" };
            AddItems(LinearRailInstrumentGroup,
                RibbonButtonLinearRailConnect,
                RibbonButtonLinearRailSettings,
                RibbonButtonLinearRailRTData,
                RibbonButtonLinearRailHome,
                RibbonButtonLinearRailEnableDisableUser);
            I360HeadInstrumentGroup = new RibbonGroup { Header = "I360 Head" };
            RibbonButtonI360HeadConnect = new RibbonButton { Label = "Connect" };
            RibbonButtonI360HeadSettings = new RibbonButton { Label = "Settings" };
            RibbonButtonI360HeadRTData = new RibbonButton { Label = "RT Data" };
            AddItems(I360HeadInstrumentGroup,
                RibbonButtonI360HeadConnect,
                RibbonButtonI360HeadSettings,
                RibbonButtonI360HeadRTData);
            AddItems(InstrumentOtherInstruments,
                PLCInstrumentGroup,
                SPCInstrumentGroup,
                LinearRailInstrumentGroup,
                I360HeadInstrumentGroup);

            // Script
            ScriptTab = new RibbonTab { Header = "Script" };
            // The Script tab has this single group of nine controls.
            ScriptGroup = new RibbonGroup { Header = "Script" };
            RibbonButtonScriptOfflineDialog = new RibbonButton { Label = "Offline" };
            RibbonButtonScriptLoad = new RibbonButton { Label = "Load" };
            RibbonButtonScriptSave = new RibbonButton { Label = "Save" };
            // Record and Repeat are toggles whose state persists between clicks; Load, Save, Run,
            // Step, Stop, Offline and Settings are plain buttons.
            RibbonButtonScriptRecord = new RibbonToggleButton { Label = "Record" };
            RibbonButtonScriptFullRun = new RibbonButton { Label = "Run" };
            RibbonButtonScriptStepRun = new RibbonButton { Label = "Step" };
            RibbonButtonScriptStop = new RibbonButton { Label = "Stop" };
            RibbonButtonScriptRepeat = new RibbonToggleButton { Label = "Repeat" };
            RibbonButtonScriptSettings = new RibbonButton { Label = "Settings" };
            AddItems(ScriptGroup,
                RibbonButtonScriptOfflineDialog,
                RibbonButtonScriptLoad,
                RibbonButtonScriptSave,
                RibbonButtonScriptRecord,
                RibbonButtonScriptFullRun,
                RibbonButtonScriptStepRun,
                RibbonButtonScriptStop,
                RibbonButtonScriptRepeat,
                RibbonButtonScriptSettings);
            ScriptTab.Items.Add(ScriptGroup);

            // Calibration
            RSCalibTab = new RibbonTab { Header = "Calibration" };
            // The four calibration groups are attached to RSCalibTab before they are filled; since
            // the tab holds references to the groups, buttons added to them afterwards still
            // appear under the tab.
            CalibrationScannerGroup = new RibbonGroup { Header = "Scanner" };
            CalbrationTopSMRGroup = new RibbonGroup { Header = "Top SMR" };
            ResetCalibration = new RibbonGroup { Header = "Reset" };
            ClibrationExtensionTubeGroup = new RibbonGroup { Header = "Extension Tube" };
            AddItems(RSCalibTab,
                CalibrationScannerGroup,
                CalbrationTopSMRGroup,
                ResetCalibration,
                ClibrationExtensionTubeGroup);
            // Each argument assigns a field and passes the same button in one expression, because
            // a C# assignment evaluates to the value assigned. The Scanner group therefore ends up
            // with thirteen buttons in the listed order, from Capture to Infield Calculate, and
            // each field refers to the very control placed in the ribbon.
            AddItems(CalibrationScannerGroup,
                RibbonButtonCalibCapture = new RibbonButton { Label = "Capture" },
                RibbonButtonCalibReconstruct = new RibbonButton { Label = "Reconstruct" },
                RibbonButtonCalibBoardMeasure = new RibbonButton { Label = "Board Measure" },
                RibbonButtonCalibScannerCalculation = new RibbonButton { Label = "Scanner Calibration" },
                RibbonButtonCalibCalculate = new RibbonButton { Label = "Calculate" },
                RibbonButtonStereoCalAuto = new RibbonButton { Label = "Auto Measure" },
                RibbonButtonStereoCalStep = new RibbonButton { Label = "Step Measure" },
                RibbonButtonCalibPreviousStep = new RibbonButton { Label = "Previous Step" },
                RibbonButtonCalibNextStep = new RibbonButton { Label = "Next Step" },
                RibbonButtonCalibGuideDetails = new RibbonButton { Label = "Guide Details" },
                RibbonButtonRsInfieldCalMeasure = new RibbonButton { Label = "Infield Sphere Centre" },
                RibbonButtonRsInfieldCalScan = new RibbonButton { Label = "Infield Scan" },
                RibbonButtonRsInfieldCalCalculate = new RibbonButton { Label = "Infield Calculate" });
            // Same pattern: two buttons for the Top SMR group.
            AddItems(CalbrationTopSMRGroup,
                RibbonButtonCalibMeasureSinglePoint = new RibbonButton { Label = "Measure SMR" },
                RibbonButtonCalibSMRCalculation = new RibbonButton { Label = "SMR Calibration" });
            // Two buttons for the Reset group.
            AddItems(ResetCalibration,
                RibbonButtonCalibResetIndex = new RibbonButton { Label = "Reset Index" },
                RibbonButtonCalibStartOver = new RibbonButton { Label = "Start Over" });
            // Two buttons for the Extension Tube group.
            AddItems(ClibrationExtensionTubeGroup,
                RibbonButtonCalibExtTubeMeasure = new RibbonButton { Label = "Tube Measure" },
                RibbonButtonCalibExtTubeCalculation = new RibbonButton { Label = "Tube Calibration" });

            // Inspection
            InspectionTab = new RibbonTab { Header = "Inspection" };
            // The Features group's fifth control, Inspect, is a toggle; the other four are plain
            // buttons.
            var featuresGroup = new RibbonGroup { Header = "Features" };
            RibbonButtonInspectionFeaturesConstruct = new RibbonButton { Label = "Construct" };
            RibbonButtonInspectionFeaturesPickFromCAD = new RibbonButton { Label = "Pick From CAD" };
            RibbonButtonInspectionFeaturesExtract = new RibbonButton { Label = "Extract" };
            RibbonButtonInspectionFeaturesProbing = new RibbonButton { Label = "Probing" };
            RibbonButtonInspectionFeaturesInspect = new RibbonToggleButton { Label = "Inspect" };
            AddItems(featuresGroup,
                RibbonButtonInspectionFeaturesConstruct,
                RibbonButtonInspectionFeaturesPickFromCAD,
                RibbonButtonInspectionFeaturesExtract,
                RibbonButtonInspectionFeaturesProbing,
                RibbonButtonInspectionFeaturesInspect);
            var relationshipGroup = new RibbonGroup { Header = "Relationship" };
            RibbonButtonInspectionRelationshipDistance = new RibbonButton { Label = "Distance" };
            RibbonButtonInspectionRelationshipAngle = new RibbonButton { Label = "Angle" };
            AddItems(relationshipGroup,
                RibbonButtonInspectionRelationshipDistance,
                RibbonButtonInspectionRelationshipAngle);
            // The header is a plain CLR string, so the ampersand is taken literally and needs none
            // of the escaping that XAML markup would require.
            var gdtGroup = new RibbonGroup { Header = "GD&T" };
            RibbonButtonInspectionGDTCircularity = new RibbonButton { Label = "Circularity" };
            RibbonButtonInspectionGDTCylindricity = new RibbonButton { Label = "Cylindricity" };
            RibbonButtonInspectionGDTFlatness = new RibbonButton { Label = "Flatness" };
            RibbonButtonInspectionGDTStraightness = new RibbonButton { Label = "Straightness" };
            RibbonButtonInspectionGDTParallelism = new RibbonButton { Label = "Parallelism" };
            RibbonButtonInspectionGDTPerpendicularity = new RibbonButton { Label = "Perpendicularity" };
            RibbonButtonInspectionGDTAngularity = new RibbonButton { Label = "Angularity" };
            RibbonButtonInspectionGDTPosition = new RibbonButton { Label = "Position" };
            AddItems(gdtGroup,
                RibbonButtonInspectionGDTCircularity,
                RibbonButtonInspectionGDTCylindricity,
                RibbonButtonInspectionGDTFlatness,
                RibbonButtonInspectionGDTStraightness,
                RibbonButtonInspectionGDTParallelism,
                RibbonButtonInspectionGDTPerpendicularity,
                RibbonButtonInspectionGDTAngularity,
                RibbonButtonInspectionGDTPosition);
            // A group holding the single Scale Bar Check button.
            var checkGroup = new RibbonGroup { Header = "Check" };
            RibbonButtonScaleBarCheck = new RibbonButton { Label = "Scale Bar Check" };
            checkGroup.Items.Add(RibbonButtonScaleBarCheck);
            // Inspection's groups, left to right: Features, Relationship, GD&T, Check.
            AddItems(InspectionTab, featuresGroup, relationshipGroup, gdtGroup, checkGroup);

            // Processing
            ProcessingTab = new RibbonTab { Header = "Processing" };
            var alignmentGroup = new RibbonGroup { Header = "Alignment" };
            RibbonButtonAlignmentMatrixAlign = new RibbonButton { Label = "Matrix Align" };
            RibbonButtonAlignmentFeaturesAlign = new RibbonButton { Label = "Features Align" };
            // Best Fit is a split button: its own part opens the best-fit alignment, its drop-down
            // offers both choices.
            RibbonButtonAlignmentBestFit = new RibbonSplitButton { Label = "Best Fit" };
            // Both drop-down choices are plain RibbonButtons, added to the split button with
            // AddItems just below.
            RibbonButtonAlignmentBestFitPcCADNew = new RibbonButton { Label = "Point Cloud to CAD" };
            RibbonButtonAlignmentBestFitPointsToPoints = new RibbonButton { Label = "Points to Points" };
            AddItems(RibbonButtonAlignmentBestFit,
                RibbonButtonAlignmentBestFitPcCADNew,
                RibbonButtonAlignmentBestFitPointsToPoints);
            RibbonButtonAlignment321Align = new RibbonButton { Label = "3-2-1 Align" };
            RibbonButtonAlignmentPLPAlign = new RibbonButton { Label = "PLP Align" };
            // The Best Fit split button sits third, between Features Align and 3-2-1 Align.
            AddItems(alignmentGroup,
                RibbonButtonAlignmentMatrixAlign,
                RibbonButtonAlignmentFeaturesAlign,
                RibbonButtonAlignmentBestFit,
                RibbonButtonAlignment321Align,
                RibbonButtonAlignmentPLPAlign);
            // RibbonButtonAlignmentFeaturesAlignCADGroup is placed in this Frame group, not in the
            // Alignment group above.
            var frameGroup = new RibbonGroup { Header = "Frame" };
            RibbonButtonConstructFrame = new RibbonButton { Label = "Construct Frame" };
            RibbonButtonConstructFrameWithMatrix = new RibbonButton { Label = "Frame With Matrix" };
            RibbonButtonAlignmentFeaturesAlignCADGroup = new RibbonButton { Label = "Align CAD Group" };
            AddItems(frameGroup,
                RibbonButtonConstructFrame,
                RibbonButtonConstructFrameWithMatrix,
                RibbonButtonAlignmentFeaturesAlignCADGroup);
            AddItems(ProcessingTab, alignmentGroup, frameGroup);

            // ReportTab and DevelopmentTab get headers but no groups, so they appear as empty
            // tabs.
            ReportTab = new RibbonTab { Header = "Report" };
            DevelopmentTab = new RibbonTab { Header = "Development" };

            // Miscellaneous
            MiscellaneousTab = new RibbonTab { Header = "Miscellaneous" };
            // The Miscellaneous tab's single group, holding two buttons.
            PolyworksGroup = new RibbonGroup { Header = "PolyWorks" };
            RibbonButtonMiscPolyWorksSendPC = new RibbonButton { Label = "Send Point Cloud" };
            RibbonButtonMiscPolyWorksRunScript = new RibbonButton { Label = "Run Script" };
            AddItems(PolyworksGroup,
                RibbonButtonMiscPolyWorksSendPC,
                RibbonButtonMiscPolyWorksRunScript);
            MiscellaneousTab.Items.Add(PolyworksGroup);

            // Info
            InfoTab = new RibbonTab { Header = "Info" };
            // Six plain buttons, added in the order they are created.
            var informationGroup = new RibbonGroup { Header = "Information" };
            RibbonButtonHelpInformationSWHWInfo = new RibbonButton { Label = "SW/HW Info" };
            RibbonButtonHelpInformationShortcuts = new RibbonButton { Label = "Shortcuts" };
            RibbonButtonHelpInformationLicense = new RibbonButton { Label = "License" };
            RibbonButtonHelpInformationMiscInfo = new RibbonButton { Label = "Misc Info" };
            RibbonButtonHelpInformationReleaseNotes = new RibbonButton { Label = "Release Notes" };
            RibbonButtonHelpInformationUserManual = new RibbonButton { Label = "User Manual" };
            AddItems(informationGroup,
                RibbonButtonHelpInformationSWHWInfo,
                RibbonButtonHelpInformationShortcuts,
                RibbonButtonHelpInformationLicense,
                RibbonButtonHelpInformationMiscInfo,
                RibbonButtonHelpInformationReleaseNotes,
                RibbonButtonHelpInformationUserManual);
            // Second Info group with two buttons; InfoTab shows Information first, then Debug.
            var debugGroup = new RibbonGroup { Header = "Debug" };
            RibbonButtonHelpDebugSupportFile = new RibbonButton { Label = "Support File" };
            RibbonButtonHelpDebugRecoverProject = new RibbonButton { Label = "Recover Project" };
            AddItems(debugGroup,
                RibbonButtonHelpDebugSupportFile,
                RibbonButtonHelpDebugRecoverProject);
            AddItems(InfoTab, informationGroup, debugGroup);

            // TestTab, like ReportTab and DevelopmentTab, is created with no groups.
            TestTab = new RibbonTab { Header = "Test" };

            // Sixteen tabs in display order from Home to Test; a tab left out of this list is
            // built but not added to RibbonWin by this method.
            AddItems(RibbonWin,
                HomeTab,
                ViewTab,
                InstrumentRobotTab,
                InstrumentRapidScanTab,
                InstrumentProGageTab,
                InstrumentIScanTab,
                InstrumentOtherInstruments,
                ScriptTab,
                RSCalibTab,
                InspectionTab,
                ProcessingTab,
                ReportTab,
                DevelopmentTab,
                MiscellaneousTab,
                InfoTab,
                TestTab);
        }

        /// <summary>
        /// Builds the AvalonDock model: a horizontal root panel with the nine-window side pane on
        /// the left and, on the right, a vertical panel that stacks the Visualize document pane
        /// above the Geometry Controls pane. Each tool window is a LayoutAnchorable whose content
        /// is an empty Grid kept in a field, so the layout model and the content stay separate
        /// objects. The LayoutRoot is handed to DockManager.Layout last, once the whole tree is
        /// built.
        /// </summary>
        private void BuildDockLayout()
        {
            // Loaded fires once the control joins the live visual tree, which is after this method
            // has set Layout, so DockManager_Loaded sees the finished layout.
            DockManager = new DockingManager();
            DockManager.Loaded += DockManager_Loaded;

            // The nine anchorables added below share this pane, so they appear as tabs of one
            // panel in the order added, starting with Data Tree.
            LayoutAnchorablePane = new LayoutAnchorablePane();

            // The same three steps repeat for each tool window: create the LayoutAnchorable with
            // its title, create an empty Grid, set it as Content, then add the anchorable to the
            // pane.
            DataTreeContent = new LayoutAnchorable { Title = "Data Tree" };
            DataTreeWindow = new Grid();
            DataTreeContent.Content = DataTreeWindow;
            LayoutAnchorablePane.Children.Add(DataTreeContent);

            Script_Window = new LayoutAnchorable { Title = "Script" };
            ScriptWindow = new Grid();
            Script_Window.Content = ScriptWindow;
            LayoutAnchorablePane.Children.Add(Script_Window);

            FeaturesContent = new LayoutAnchorable { Title = "Features" };
            FeatureWindowGrid = new Grid();
            FeaturesContent.Content = FeatureWindowGrid;
            LayoutAnchorablePane.Children.Add(FeaturesContent);

            FilterContent = new LayoutAnchorable { Title = "Filter" };
            FilterWindowGrid = new Grid();
            FilterContent.Content = FilterWindowGrid;
            LayoutAnchorablePane.Children.Add(FilterContent);

            SelectionContent = new LayoutAnchorable { Title = "Selection" };
            SelectWindowGrid = new Grid();
            SelectionContent.Content = SelectWindowGrid;
            LayoutAnchorablePane.Children.Add(SelectionContent);

            AlignmentWindowContent = new LayoutAnchorable { Title = "Alignment" };
            AlignmentWindowGrid = new Grid();
            AlignmentWindowContent.Content = AlignmentWindowGrid;
            LayoutAnchorablePane.Children.Add(AlignmentWindowContent);

            FeaturePropertiesContent = new LayoutAnchorable { Title = "Feature Properties" };
            FeaturePropertiesWindowGrid = new Grid();
            FeaturePropertiesContent.Content = FeaturePropertiesWindowGrid;
            LayoutAnchorablePane.Children.Add(FeaturePropertiesContent);

            PathDetailContent = new LayoutAnchorable { Title = "Path Detail" };
            PathDetailWindowGrid = new Grid();
            PathDetailContent.Content = PathDetailWindowGrid;
            LayoutAnchorablePane.Children.Add(PathDetailContent);

            MeshDetailsContent = new LayoutAnchorable { Title = "Mesh Details" };
            MeshDetailsWindowGrid = new Grid();
            MeshDetailsContent.Content = MeshDetailsWindowGrid;
            LayoutAnchorablePane.Children.Add(MeshDetailsContent);

            // A LayoutDocument in a document pane rather than an anchorable, so the visualization
            // sits in the central document area instead of among the tool windows.
            Hoops_Window = new LayoutDocument { Title = "Visualize" };
            VisualizeWindow = new Grid();
            Hoops_Window.Content = VisualizeWindow;
            // The document pane has only the Hoops_Window document.
            var documentPane = new LayoutDocumentPane();
            documentPane.Children.Add(Hoops_Window);

            // A separate pane for Geometry Controls, so it docks below the documents instead of
            // tabbing with the side windows.
            LayoutAnchorableHorizontalPane = new LayoutAnchorablePane();
            GeometryControlsContent = new LayoutAnchorable { Title = "Geometry Controls" };
            GeometryControlsGrid = new Grid();
            GeometryControlsContent.Content = GeometryControlsGrid;
            LayoutAnchorableHorizontalPane.Children.Add(GeometryControlsContent);

            // Vertical orientation stacks children top to bottom: the document pane above,
            // Geometry Controls below.
            var centerPanel = new LayoutPanel { Orientation = Orientation.Vertical };
            centerPanel.Children.Add(documentPane);
            centerPanel.Children.Add(LayoutAnchorableHorizontalPane);

            // Horizontal orientation puts the side pane to the left of the center panel, in the
            // order the children are added.
            var rootPanel = new LayoutPanel { Orientation = Orientation.Horizontal };
            rootPanel.Children.Add(LayoutAnchorablePane);
            rootPanel.Children.Add(centerPanel);

            // The root panel is complete at this point, so assigning the LayoutRoot hands
            // DockManager the whole tree in one step.
            var layoutRoot = new LayoutRoot { RootPanel = rootPanel };
            DockManager.Layout = layoutRoot;
        }

        /// <summary>
        /// Creates twelve status-bar items, stores each in a field and adds them in one ordered
        /// call, so the order of that call is the left-to-right order in the bar. The labels start
        /// with no content; only MainMessageToggle gets a caption and a handler here, and the
        /// progress bar gets a fixed size. The caller places the returned bar in the grid's
        /// Auto-sized bottom row.
        /// </summary>
        private StatusBar BuildStatusBar()
        {
            var statusBar = new StatusBar();

            // A ToggleButton, so it holds a checked state that MainMessageToggle_Click can read.
            MainMessageToggle = new ToggleButton { Content = "Messages" };
            MainMessageToggle.Click += MainMessageToggle_Click;
            StatusMessageBar = new Label();
            InstrumentConnectionStatusRSReconstruction = new Label();
            // The explicit Width and Height fix its size at 100 by 14 pixels; range and value keep
            // the ProgressBar defaults of 0 to 100 and 0.
            InstrumentConnectionStatusRSReconstructionProgressBar = new ProgressBar { Width = 100, Height = 14 };
            InstrumentConnectionStatusRSConstructionInfo = new Label();
            // Horizontal orientation lines up whatever is later added to its Children side by side
            // inside the bar.
            StackPanelDevicesAdded = new StackPanel { Orientation = Orientation.Horizontal };
            StatusScriptRecording1 = new Label();
            StatusUnits = new Label();
            offlineSimulationStatusBar = new Label();
            SupportingInstConnectionStatusRobot = new Label();
            SupportingInstConnectionStatusLinearRail = new Label();
            SupportingInstConnectionStatusI360Head = new Label();

            // Twelve items in display order, from the Messages toggle on the left to the I360 Head
            // status label on the right.
            AddItems(statusBar,
                MainMessageToggle,
                StatusMessageBar,
                InstrumentConnectionStatusRSReconstruction,
                InstrumentConnectionStatusRSReconstructionProgressBar,
                InstrumentConnectionStatusRSConstructionInfo,
                StackPanelDevicesAdded,
                StatusScriptRecording1,
                StatusUnits,
                offlineSimulationStatusBar,
                SupportingInstConnectionStatusRobot,
                SupportingInstConnectionStatusLinearRail,
                SupportingInstConnectionStatusI360Head);

            // Returned rather than stored in a field; InitializeComponent sets its row to 2 and
            // adds it to the root grid.
            return statusBar;
        }
        #endregion

        #region Converters

        /// <summary>
        /// Nested in MainWindow, so code outside the window refers to it as
        /// MainWindow.BooleanToVisibilityConverter. It shares its name with WPF's
        /// System.Windows.Controls.BooleanToVisibilityConverter, and inside MainWindow the simple
        /// name resolves to this nested class rather than to the imported one.
        /// </summary>
        public sealed class BooleanToVisibilityConverter : BooleanConverter<Visibility>
        {
            /// <summary>
            /// Passes Visibility.Visible and then Visibility.Collapsed to the generic base;
            /// Collapsed, unlike Hidden, also gives up the element's layout space.
            /// </summary>
            public BooleanToVisibilityConverter() : base(Visibility.Visible, Visibility.Collapsed) { }
        }
        #endregion
        
    }
}
