/*
 * Keeps the project's data and imports files into it. The constructor sets the temp and autosave
 * folders, creates one container per kind of project item, builds the view models and hooks report
 * callbacks and instrument events. Import runs in three stages on background threads. ImportData
 * starts ImportDataSortFileTypeTh, which sorts dropped paths into project loads, scripts, zip
 * contents and single files. It waits on ProjectLoadWaitEvent if a project load was started, then
 * hands the queued files to ImportAllData. ImportAllData calls ImportDataThread once per file,
 * using the ImportingFileDetails field so a single OK-to-all choice covers the rest of that import
 * session.
 */
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using UIListView = System.Windows.Controls.ListView;
using UIWindow = System.Windows.Window;
using System.ComponentModel.Design;
using MeasurePro.Wrappers.PointCloudProcessor;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Properties

        #region DataContainers
        /// <summary>
        /// Each container holds one kind of project item. The constructor creates all twelve, so
        /// they are non-null once construction gets past them.
        /// </summary>
        private DataContainer<CoordinateFrame> CoordinateFramesContainer { get; set; }

        private DataContainer<DevicePosition> DevicePositionsContainer { get; set; }

        private DataContainer<APIPointClouds> PointCloudContainer { get; set; }

        /// <summary>
        /// Holds the same item type as FeatureContainer, but point features are kept apart from
        /// other features in their own container.
        /// </summary>
        private DataContainer<APIFeatureBase> PointFeatureContainer { get; set; }

        private DataContainer<GeneratedPath> LadarPathContainer { get; set; }

        private DataContainer<APIFeatureBase> FeatureContainer { get; set; }

        private DataContainer<RelationshipDetails> RelationshipContainer { get; set; }

        private DataContainer<CAD> CadContainer { get; set; }

        private DataContainer<Instrument> InstrumentsContainer { get; set; }

        private DataContainer<ReportModel> ReportsContainer { get; set; }

        private DataContainer<ColorMap> ColorMapContainer { get; set; }

        private DataContainer<MeshData> MeshDataContainer { get; set; }

        #endregion

        /// <summary>
        /// Static, so every TreeModel instance shares it; each constructor call resets it to the
        /// global coordinate system.
        /// </summary>
        public static CoordinateFrame ActiveCoordinateFrame { get; private set; }

        private string latest_reference_point_;   // stores ID of latest PLC reference point created. Really just used to avoid recreating duplicates of the same point.
    
        #region Handlers

        public TreeViewModel TreeViewModel { get; private set; }

        private MainWindowM MainWindowModel { get; set; }

        /// <summary>
        /// Created in the constructor, which also points it at the "API\Others" folder next to the
        /// entry executable before anything else uses it.
        /// </summary>
        private IPointCloudProcessingInterface pointcloud_processing_;

        /// <summary>
        /// Created as a ConcurrentDictionary in the constructor, so tasks keyed by int can be added
        /// and removed from several threads without a separate lock.
        /// </summary>
        private IDictionary<int, Task> ThreadPoolForPointsSave { get; set; }

        #endregion

        #region Properties
        public string ActiveReportInternalName { get; private set; } = string.Empty;

        public string ProjectDirectory { get; private set; }

        public bool ProjectLoaded { get; private set; }

        public static bool ProjectLoadingInProgress { get; private set; }

        /// <summary>
        /// Starts signalled. Import resets it just before or after starting a project load, and
        /// waits on it before importing the remaining files. Because it is an AutoResetEvent, one
        /// successful WaitOne clears it again.
        /// </summary>
        public AutoResetEvent ProjectLoadWaitEvent { get; private set; } = new AutoResetEvent(true);

        public bool ProjectSavingInProgress { get; private set; }

        private bool Update_already;    // Has "Update location by DFR" been already done at least once
        public int NumberOfPointCLoudFilesInSavedProject = 0;

        public List<string> RecentFiles { get; set; } = new List<string>();

        public List<RecentFileListHeaderImages> RecentFilesWithImages { get; set; } = new List<RecentFileListHeaderImages>();

        public string ProjectName { get; private set; }

        /// <summary>
        /// This and the two mutexes below are created in the constructor. A Mutex belongs to the
        /// thread that acquires it, so it must be released on that same thread.
        /// </summary>
        private Mutex project_details_file_lock_;

        private Mutex cad_file_lock_;

        public Mutex append_pointcloud_lock_;

        public bool CloseWithOutSaving { get; set; }

        /// <summary>
        /// Null means the next file in an import session shows the full import dialog. It is set
        /// when the user picks OK to all, so later files reuse those settings, and ImportAllData
        /// sets it back to null at the start of each session.
        /// </summary>
        private ImportingFileDetails ImportingFileDetails { get; set; }

        public static MPOperationMode MPCurrentOperationMode { get; set; }

        private string LatestMeasureFeatureAddedInternalName = "";

        public FeaturesViewModel FeaturesViewModel { get; set; }

        public RelationshipViewModel RelationshipViewModel { get; set; }

        public GDTViewModel GDTViewModel { get; set; }

        public ConstructFeaturesViewModel ConstructViewModel { get; set; }

        public PickFeaturesFromCADViewModel PickFeaturesFromCADViewModel { get; set; }

        public PointCloudDetailsAndFilteringViewModel PCDetailsViewModel { get; set; }

        public ColormapDetailsAndFilteringViewModel ColorMapDetailsViewModel { get; set; }

        public FeatureProbingViewModel FeatureProbingViewModel { get; set; }

        public ReportSettingsViewModel ReportViewModel { get; set; }

        public ReportStatisticsViewModel ReportStatisticsViewModel { get; set; }

        public AnnotationPropertiesViewModel AnnotationPropertiesViewModel { get; set; }

        #endregion Properties
        #endregion Properties

        #region Events

        /// <summary>
        /// Event to reflect and update on any coordinate frame change
        /// </summary>
        public static event ActiveFrameChangedDelegate ActiveFrameChangedEvent;
        /// <summary>
        /// Event to reflect and update on any coordinate frame added/deleted
        /// </summary>
        public static event CoordinateFrameAddedDeletedDelegate CoordinateFrameAddedDeletedDelegate;
        /// <summary>
        /// Event to reflect and update on any point feature added
        /// </summary>
        public static event PointFeatureAddedDelegate PointFeatureAddedEvent;
        /// <summary>
        /// Event to reflect and update on any feature added
        /// </summary>
        public static event FeatureAddedDelegate FeatureAddedEvent;
        /// <summary>
        /// Event to reflect and update on any point-cloud added
        /// </summary>
        public static event PointCloudAddedDelegate PointCloudAddedEvent;
        /// <summary>
        /// Event to reflect and update on any CAD file included in project
        /// </summary>
        public static event CADAddedDelegate CADAddedEvent;
        /// <summary>
        /// Event to reflect and update on any new relationship that is added
        /// </summary>
        public static event RelationshipAddedDelegate RelationshipAddedEvent;
        /// <summary>
        /// Event to reflect and update on any PtC/Feature edited
        /// </summary>
        public static event FeatureEditedDelegate FeatureEditedEvent;
        /// <summary>
        /// Event to reflect and update on any PtC/Feature deleted
        /// </summary>
        public static event TreeItemDeletedDelegate TreeItemDeletedEvent;
        /// <summary>
        /// Event to reflect and update on any renaming of tree items
        /// </summary>
        public static event TreeItemRenamedDelegate TreeItemRenamedEvent;
        /// <summary>
        /// Event to be triggered when user selects feature on Viz
        /// </summary>
        public static event FeatureSelectedOnVizDelegate FeatureSelectedOnVizEvent;

        /// <summary>
        /// Event to be triggered when data is modified and task id update is required to keep track of operations for undo/redo
        /// </summary>
        public static event DataModifiedTaskUpdateDelegate DataModifiedTaskUpdateEvent;

        #endregion Events

        #region Variables

        private Task WaitForPLCTask { get; set; }

        private Task WaitForSPCTask { get; set; }

        private CancellationTokenSource PLCCancellationTokenSource = new CancellationTokenSource();

        private CancellationTokenSource SPCCancellationTokenSource = new CancellationTokenSource();

        /// <summary>
        /// Holds one unsignalled AutoResetEvent under each of the keys "PLC" and "SPC", created in
        /// the constructor.
        /// </summary>
        private Dictionary<string, AutoResetEvent> InstrumentsAutoResetEventDict { get; set; }

        private bool SetDevicePositionCalledFromScript { get; set; }

        private DateTime SaveTime { get; set; } = DateTime.Now;

        private string current_segment_for_filter_ = "";

        private FilterDataType current_filter_type_ = FilterDataType.None;

        private List<double> current_values_for_filtering = new List<double>();

        private char[] delimiters = new char[] { ',', ';', ' ', '\t' };

        /// <summary>
        /// Some Apps are calling Export Feature either from Probing or Spiral or RapidPlane/CircularPlane.
        /// These Apps need not be saved in Dump until Project is saved
        /// </summary>
        private bool ExportFeatureCalledFromScript;

        private Task CADHoveredFeatureDisplayThread;

        private bool CADHoveredFeatureDisplayRun;
        private bool CancelProjectLoading { get; set; }

        private int MaxNumberOfThreadsForLoadingPC { get; set; } = 8;

        private List<string> PointCloudLoadingErrors { get; set; } = new List<string>();

        private Mutex MutexForCalculatingNormalsAfterScanFinish;

        private int MaxNumberOfThreadsForLoadingOthers { get; set; } = 25;

        #endregion Variables

        #region Constructors

        /// <summary>
        /// Builds an empty, untitled project whose working folder is a per-process autosave
        /// directory. It creates every container and view model and links the static report
        /// callbacks and instrument update events to this instance.
        /// </summary>
        public TreeModel(MainWindowM main_window)
        {
            // Any exception is only logged, so the object is still returned. Members assigned
            // after the failing step keep their default values, which is null for the containers.
            try
            {
                CloseWithOutSaving = false;

                // Check if the temp folder specified in settings has write permissions. If not, set to the default temp path
                if (!CFileHandle.CheckDirectoryAccessibleOrNot(DialoguesModels.MeasureProSetting.MPSettings.MeasureProTempDirectory))
                {
                    // If the configured temp folder cannot be used, the system temp path replaces
                    // it in the shared settings, and that change is seen by everything that reads
                    // the setting afterwards.
                    LogError.logger.Warn(DialoguesModels.MeasureProSetting.MPSettings.MeasureProTempDirectory + " Is Inaccessible for AutoSave. Setting " + System.IO.Path.GetTempPath() + " As new temp directory");
                    DialoguesModels.MeasureProSetting.MPSettings.MeasureProTempDirectory = System.IO.Path.GetTempPath();
                }
                // The process id keeps concurrent instances apart; for example, process 4242
                // autosaves into "<temp>\MPAutoSave4242".
                AutoSaveDirectory = System.IO.Path.Combine(DialoguesModels.MeasureProSetting.MPSettings.MeasureProTempDirectory, "MPAutoSave" + System.Diagnostics.Process.GetCurrentProcess().Id.ToString());
                API.Globals.Constants.MPSupportFilesTempDirectory = System.IO.Path.Combine(DialoguesModels.MeasureProSetting.MPSettings.MeasureProTempDirectory, "MPSupportFiles");

                ThreadPoolForPointsSave = new System.Collections.Concurrent.ConcurrentDictionary<int, Task>();
                project_details_file_lock_ = new Mutex();
                cad_file_lock_ = new Mutex();
                append_pointcloud_lock_ = new Mutex();
                // An untitled project lives in the autosave folder until it is saved or loaded
                // elsewhere.
                ProjectDirectory = AutoSaveDirectory;
                ProjectName = Properties.Resources.TreeUntitledProject;
                PointCloudContainer = new DataContainer<APIPointClouds>();
                MainWindowModel = main_window;
                latest_reference_point_ = "";

                pointcloud_processing_ = new PointCloudProcessing();

                string export_library_dir_path = System.Reflection.Assembly.GetEntryAssembly().Location;
                // The text after the last backslash is cut off and "\API\Others" is appended; for
                // example, "C:\App\MeasurePro.exe" becomes "C:\App\API\Others".
                export_library_dir_path = export_library_dir_path.Substring(0, export_library_dir_path.LastIndexOf('\\')) + @"\API\Others";
                pointcloud_processing_.SetDllDirectory(export_library_dir_path);

                PointFeatureContainer = new DataContainer<APIFeatureBase>();
                LadarPathContainer = new DataContainer<GeneratedPath>();
                FeatureContainer = new DataContainer<APIFeatureBase>();
                RelationshipContainer = new DataContainer<RelationshipDetails>();
                CadContainer = new DataContainer<CAD>();

                CoordinateFramesContainer = new DataContainer<CoordinateFrame>();
                InstrumentsContainer = new DataContainer<Instrument>();
                ReportsContainer = new DataContainer<ReportModel>();
                DevicePositionsContainer = new DataContainer<DevicePosition>();
                ColorMapContainer = new DataContainer<ColorMap>();
                MeshDataContainer = new DataContainer<MeshData>();
                // Resets the static active frame, which is shared with any other instance, to the
                // global coordinate system.
                ActiveCoordinateFrame = CoordinateFrame.GlobalCS();
                ProjectLoaded = false;


                InitializeScriptFunctionsList();
                FeaturesViewModel = new FeaturesViewModel(main_window);
                RelationshipViewModel = new RelationshipViewModel(main_window);
                GDTViewModel = new GDTViewModel(main_window);
                ConstructViewModel = new ConstructFeaturesViewModel(main_window);
                FeatureProbingViewModel = new FeatureProbingViewModel(main_window);
                PickFeaturesFromCADViewModel = new PickFeaturesFromCADViewModel(main_window);
                ReportViewModel = new ReportSettingsViewModel(main_window);
                ReportStatisticsViewModel = new ReportStatisticsViewModel(main_window);
                AnnotationPropertiesViewModel = new AnnotationPropertiesViewModel(main_window);

                // These are static members set to this instance's methods, so a TreeModel
                // constructed later replaces them.
                ReportModel.DialogClosedAction = ReportClosedAction;
                ReportDetails.DetailsDialogClosedAction = ReportDetailsClosedAction;
                ReportModel.GetObjectUpdated = GetReportObjectUpdated;

                // Both events start unsignalled, so a WaitOne on either one blocks until something
                // sets it.
                InstrumentsAutoResetEventDict = new Dictionary<string, AutoResetEvent>()
                {
                    {"PLC",new AutoResetEvent(false) },
                    {"SPC",new AutoResetEvent(false) },
                };

                // Both are subscribed on the types themselves, so the handlers run for updates
                // from either handle, whichever object raises them.
                PLCHandleWelleraM.PLCCommUpdateEvent += PLCHandleM_PLCCommUpdateEvent;
                SPCHandleM.SPCCommUpdateEvent += SPCHandleM_PLCCommUpdateEvent;
                MutexForCalculatingNormalsAfterScanFinish = new Mutex();
                LogError.logger.Debug("Constructor");
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        #endregion Constructors

        #region Functions

        /// <summary>
        /// Stores the tree view model and returns 0. It returns -1 only if the assignment throws,
        /// in which case the exception is logged.
        /// </summary>
        public int SetTreeViewModel(TreeViewModel tree_view)
        {
            try
            {
                TreeViewModel = tree_view;
                return 0;
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                return -1;
            }
        }

        #region Script Function List
        /// <summary>
        /// Function to fill the function list
        /// </summary>
        private void InitializeScriptFunctionsList()
        {
            // Registers the script category names, each used as both key and value. An exception
            // from any Add stops the remaining additions and is only logged.
            try
            {
                // Function Category Dictionary
                MethodDictionary.CategoryList.Add("Treeview", "Treeview");
                MethodDictionary.CategoryList.Add("Alignment", "Alignment");
                MethodDictionary.CategoryList.Add("Extract", "Extract");
                MethodDictionary.CategoryList.Add("Report", "Report");
                MethodDictionary.CategoryList.Add("Measure", "Measure");
                MethodDictionary.CategoryList.Add("Colormap", "Colormap");
                MethodDictionary.CategoryList.Add("Create Features", "Create Features");
                MethodDictionary.CategoryList.Add("Linear Rail", "Linear Rail");

                LogError.logger.Debug("Successful");
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        #endregion

        #region Import

        /// <summary>
        /// Returns right away: sorting and importing run on a new thread, because that work can
        /// show modal prompts and block while a project loads. A null array is only logged.
        /// </summary>
        public void ImportData( string[] file_names )
        {
            if (file_names != null)
            {
                new Thread(() => ImportDataSortFileTypeTh(file_names)).Start();
            }
            else
            {
                LogError.logger.Warn("file_names is null");
            }
        }


        /// <summary>
        /// Sorts the dropped paths into work. Project folders and .apimp files start a project
        /// load, .apispt files are loaded as scripts, and .zip files are extracted and then treated
        /// as project folders or as files. Folders and all other files are queued. Once any project
        /// load has finished, the queued files go to ImportAllData.
        /// </summary>
        private void ImportDataSortFileTypeTh(string[] file_names)
        {
            try
            {
                var import_indiviual_filenames = new List<string>();
                // All extraction goes under "<temp>\MPUnzip". Clearing it first lets a zip with
                // the same name extract again, since ExtractToDirectory fails when a target file
                // already exists. On success the folder is left in place because the queued paths
                // point into it.
                string project_dir_path = Path.Combine(Path.GetTempPath(), "MPUnzip");
                // If a directory is present carrying the same name then, delete the directory to avoid conflict with new unzip directory
                if (Directory.Exists(project_dir_path))
                {
                    Directory.Delete(project_dir_path, true);
                }
                string extension = string.Empty;
                // Set when any project load is started, so the queued files wait for it before
                // they are imported.
                bool is_project_load_called = false;
                foreach (string file_name in file_names)
                {
                    // Null entries are skipped with a warning; the rest of the array is still
                    // handled.
                    if (file_name == null)
                    {
                        LogError.logger.Warn("file_name is null");
                        continue;
                    }

                    if (MeasureProUtilities.CheckIfPathIsDirectoryOrNot(file_name)) // if you find any directory
                    {
                        // Searches the folder for a file with the project extension; an empty
                        // result means it is not a project folder, and the path then goes through
                        // the extension checks below.
                        string mp_file_name_if_found = MeasureProUtilities.GetDirectoryPathWhereInputFileIsLocated(file_name, ".apimp");
                        // if project extension file is present in the directory
                        if (!string.IsNullOrEmpty(mp_file_name_if_found))
                        {
                            if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpLooksLikeAMPProjectDirectory, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ImportDataSortFileTypeTh") == MessageBoxResult.Yes)
                            {
                                // Accepting starts the load and moves on to the next path.
                                // Declining returns at once and drops the whole drop, including
                                // files already queued, and no import starts.
                                new Task(() => { Load(mp_file_name_if_found); }).Start();
                                ProjectLoadWaitEvent.Reset();
                                is_project_load_called = true;
                                continue;
                            }
                            else
                            {
                                return;
                            }
                        }
                    }

                    extension = Path.GetExtension(file_name);
                    // A path with no extension is treated as a folder and all its files are queued
                    // recursively. If enumeration fails it is logged, and the other paths still
                    // continue.
                    if (string.IsNullOrEmpty(extension))
                    {
                        try
                        {
                            import_indiviual_filenames.AddRange(Directory.EnumerateFiles(file_name, "*", SearchOption.AllDirectories).ToList());
                        }
                        catch (Exception E)
                        {
                            LogError.logger.Error("Exception Message: " + E.Message);
                            LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                        }
                    }
                    else if (string.Equals(extension, ".apimp", StringComparison.OrdinalIgnoreCase))
                    {
                        var msgbox_result = MessageBoxResult.Yes;
                        // The overwrite warning appears only if a project is already loaded or a
                        // previous autosave is found. Declining skips just this file, unlike the
                        // project-folder prompt above, which ends the whole drop.
                        if (ProjectLoaded || CheckPreviousAutoSaveProjectPresent(false))
                        {
                            msgbox_result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpNewProjectWillOverwriteUnsavedData, Properties.Resources.PopUpMeasureProProjectHandle,
                                MessageBoxButton.YesNo,
                                MessageBoxImage.Warning, false, "ImportDataSortFileTypeTh");
                        }
                        if (msgbox_result == MessageBoxResult.Yes)
                        {
                            // Individual files queued in the same drop wait until this project
                            // finishes loading.
                            ProjectLoadWaitEvent.Reset();
                            new Thread(() => Load(file_name)).Start();
                            is_project_load_called = true;
                        }
                    }
                    else if (!extension.Contains(".apimp")) // just in case the file is .apimp1 etc
                    {
                        // Scripts are loaded right away on this thread and are not queued for
                        // import.
                        if (string.Equals(extension, ".apispt", StringComparison.OrdinalIgnoreCase))
                        {
                            // this is s a script file
                            MainWindowModel.LoadScript(file_name);
                            LogError.logger.Info("Loading as MeasurePro Script " + file_name);

                        }
                        else if (string.Equals(extension, ".zip", StringComparison.OrdinalIgnoreCase))
                        {
                            try
                            {
                                // The zip is extracted into "MPUnzip\<zip name without
                                // extension>"; for example, "scan.zip" goes to
                                // "<temp>\MPUnzip\scan". The loading animation is only shown while
                                // extraction runs.
                                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                                LogError.logger.Info("Loading as zip file " + file_name);
                                System.IO.Compression.ZipFile.ExtractToDirectory(file_name, Path.Combine(project_dir_path, Path.GetFileNameWithoutExtension(file_name)));
                                string unzip_folder_path = Path.Combine(project_dir_path, Path.GetFileNameWithoutExtension(file_name));
                                LoadingAnimationModel.Instance.HideAnimation();
                                // The extraction target is always a folder. If it holds no project
                                // file, its files are queued, and the else branch below is not
                                // reached.
                                if (MeasureProUtilities.CheckIfPathIsDirectoryOrNot(unzip_folder_path)) // if it is a directory
                                {
                                    string mp_file_name_if_found = MeasureProUtilities.GetDirectoryPathWhereInputFileIsLocated(unzip_folder_path, ".apimp");
                                    // if project extension file is present in the directory
                                    if (!string.IsNullOrEmpty(mp_file_name_if_found))
                                    {
                                        // Same choice as for a dropped project folder: accepting
                                        // loads the project found inside the zip, and declining
                                        // abandons the rest of the drop.
                                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpLooksLikeAMPProjectDirectory, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ImportDataSortFileTypeTh") == MessageBoxResult.Yes)
                                        {
                                            new Task(() => { Load(mp_file_name_if_found); }).Start();
                                            ProjectLoadWaitEvent.Reset();
                                            is_project_load_called = true;
                                        }
                                        else
                                        {
                                            return;
                                        }
                                    }
                                    else
                                    {
                                        // Files from a zip without a project file are queued with
                                        // their paths inside the extracted folder.
                                        import_indiviual_filenames.AddRange(Directory.EnumerateFiles(unzip_folder_path, "*", SearchOption.AllDirectories).ToList());
                                    }

                                }
                                else
                                {
                                    var files_in_dir_path = System.IO.Directory.EnumerateFileSystemEntries(Path.Combine(project_dir_path, Path.GetFileNameWithoutExtension(file_name)));
                                    import_indiviual_filenames.AddRange(files_in_dir_path.ToList());
                                }

                            }
                            catch (Exception E)
                            {
                                LogError.logger.Error("Exception Message: " + E.Message);
                                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                            }

                        }
                        else
                        {
                            // All other files are queued as they are; the import dialog decides
                            // later how to read them.
                            import_indiviual_filenames.Add(file_name);
                        }
                    }
                }

                // Wait for the project loading to finish before importing
                if (is_project_load_called)
                {
                    // Blocks this background thread until another thread sets ProjectLoadWaitEvent
                    // again, so the files are not imported while the project is still loading.
                    ProjectLoadWaitEvent.WaitOne();
                }
                // Next level of import 
                if (import_indiviual_filenames.Count > 0)
                {
                    // ImportAllData runs on its own thread; this method returns once that thread
                    // has started.
                    Thread import_all_data = new Thread(() => ImportAllData(import_indiviual_filenames));
                    import_all_data.Start();
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                // If sorting fails, the extraction folder is removed so files from this drop are
                // not left behind.
                if (Directory.Exists(Path.Combine(Path.GetTempPath(), "MPUnzip")))
                {
                    Directory.Delete(Path.Combine(Path.GetTempPath(), "MPUnzip"), true);
                }

            }
        }

        /// <summary>
        /// Imports the files one after another and reports the command as finished once at least
        /// one import returned a result other than -1. It is async void, so callers cannot await
        /// it; its exceptions are caught and logged here.
        /// </summary>
        public async void ImportAllData(List<string> file_names)
        {
            try
            {
                LogError.logger.Info("Input Details: Names: " + file_names.ToString(","));
                int number_of_files_imported = 0;
                // Clearing the saved OK-to-all settings makes the first file of this session show
                // the full import dialog again.
                ImportingFileDetails = null; //resetting for each import session
                foreach (var file_name in file_names)
                {
                    // Project files are never imported as data; an extension containing ".apimp",
                    // such as ".apimp1", is skipped here as well.
                    if (Path.GetExtension(file_name).Contains(".apimp"))
                        continue;

                    int return_value;
                    // Result codes: 1 repeats the same file, -2 (cancel all) stops the loop, -1
                    // (cancelled or failed) goes on without counting the file, and any other value
                    // counts as imported. The file_names.Count passed in also counts any skipped
                    // project files.
                    do
                    {
                        return_value = await ImportDataThread(file_name, file_names.Count).ConfigureAwait(false);
                    } while (return_value == 1);
                    if (return_value == -2)//return type cancel all
                    {
                        break;
                    }
                    if (return_value != -1)//return type success
                    {
                        number_of_files_imported++;
                    }
                }
                // Files cancelled with cancel all are not counted, because the loop breaks before
                // the count is taken.
                if (number_of_files_imported > 0)
                {
                    if (number_of_files_imported > 0)
                        MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("ImportAllData", new object[] { file_names }, true);
                    else MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("ImportAllData", false);
                }
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Imports one file and returns 0 when done, -1 when the user cancels this file or an error
        /// occurs, and -2 when the user cancels all. CAD files are imported directly. Other files
        /// go through ImportDialog, and their data is then processed on a pool thread.
        /// </summary>
        private async Task<int> ImportDataThread(string file_name, int numberOfFilesInImportingQueue = 1)
        {
            try
            {
                // The extension is the text after the last dot, in lower case; "part.v2.STEP"
                // gives "step". With no dot, LastIndexOf returns -1, so the whole lowercased path
                // is used.
                string extension = file_name.Substring(file_name.LastIndexOf('.') + 1).ToLower();
                string type = "";
                string import_name = Path.GetFileName(file_name);
                
                LogError.logger.Info("Importing: " + import_name);
                // The import name stops at the first dot, so "part.v2.STEP" is imported as "part".
                import_name = import_name.Split('.').First();
                bool is_cancelled = false;
                // Formats in the supported CAD format list skip the import dialog and go to
                // ImportCAD below.
                if (Constants.HoopsExchangeSupportedCADFormats.Contains(extension))
                {
                    type = "cad";
                }
                else
                {
                    ImportingFileDetails parsed_details = new ImportingFileDetails();
                    int return_value = 0;
                    ImportDialog import_dialog = null;
                    bool cancel_all = false;
                    try
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The dialog runs on the UI thread. Without saved settings it is shown
                            // modally, with the multi-file options turned on when more than one
                            // path is queued and the device position names offered.
                            if (ImportingFileDetails == null)
                            {
                                import_dialog = new ImportDialog(file_name, numberOfFilesInImportingQueue > 1, GetDevicePositionNames());
                                import_dialog.ShowDialog();
                            }
                            else
                            {
                                // With saved OK-to-all settings the dialog is only built from
                                // those settings and is not shown, so it is not cancelled and
                                // import continues without asking the user.
                                import_dialog = new ImportDialog(file_name, ImportingFileDetails);
                            }
                            

                        });

                        is_cancelled = import_dialog.WindowCancelled;
                        cancel_all = import_dialog.CancelAll;
                        // Saving the settings here makes every later file in this session take the
                        // silent path above.
                        if (import_dialog.OkToAll)
                        {
                            ImportingFileDetails = import_dialog.GetParsingDetails();// will reset to null when this import session is finished overall and we need a new dialog first time to select the desired settings
                        }
                        parsed_details = import_dialog.GetParsingDetails();
                    }
                    catch (UnauthorizedAccessException UAE)
                    {
                        return_value = -1;
                        LogError.logger.Error("UnauthorizedAccessException Message: " + UAE.Message);
                        LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + UAE.StackTrace);
                    }

                    // Only an UnauthorizedAccessException sets a non-zero value here; other
                    // exceptions reach the outer catch and also give -1.
                    if (return_value != 0)
                    {
                        return return_value;
                    }
                    if (!is_cancelled)
                    {
                        LoadingAnimationModel.Instance.ShowAnimation(false, false);
                        // Processing runs on a thread pool thread and is awaited, so the next file
                        // is not started until this one has been processed.
                        await Task.Run(() =>ProcessImportData(import_dialog, parsed_details, import_name, file_name)).ConfigureAwait(false);
                        return 0;
                    }
                    else
                    {
                        // Cancel without cancel all skips only this file (-1); cancel all gives
                        // -2, which stops ImportAllData's loop.
                        if (is_cancelled && !cancel_all)
                        {
                            return_value = -1;
                            LogError.logger.Info("Import Canceled by User");
                        }
                        else if (is_cancelled & cancel_all)
                        {
                            return_value = -2;
                            LogError.logger.Info("Import All Canceled by User");
                        }
                        return return_value;
                    }
                }


                if (type.Contains("cad"))
                {
                    // After the CAD import, the file is recorded in the recent-file registry
                    // entries.
                    ImportCAD(file_name, import_name, extension);
                    UpdateRegistrywithRecentProjectLoad(file_name);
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
        /// Imports files for a script, using the given settings instead of asking the user. It
        /// returns MP_TASK_SUCCESS only if every file was processed. It reports the result through
        /// CommandFinished in every case, including when the settings are null.
        /// </summary>
        public MPError.ErrorCode ImportDataScript(List<string> file_names, ImportingFileDetails ImportingFileDetails)
        {
            MPError.ErrorCode return_value = MPError.ErrorCode.MP_TASK_FAILED;
            LogError.logger.Info("Input Details: Names: " + file_names.ToString(","));
            try
            {
                // With null settings nothing is imported and the result stays MP_TASK_FAILED.
                if (ImportingFileDetails != null)
                {
                    foreach (var file_name in file_names)
                    {
                        string import_name = Path.GetFileName(file_name);
                        LogError.logger.Info("Importing: " + import_name);

                        import_name = import_name.Split('.').First();
                        bool is_cancelled = false;
                        ImportDialog import_dialog = null;
                        // The dialog is built from the given settings on the UI thread and is not
                        // shown.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            import_dialog = new ImportDialog(file_name, ImportingFileDetails);
                        });
                        is_cancelled = import_dialog.WindowCancelled;
                        var cancel_all = import_dialog.CancelAll;
                        if (import_dialog.OkToAll)
                        {
                            // The parameter has the same name as the ImportingFileDetails
                            // property, so this assignment changes only the local parameter and
                            // not the settings saved for interactive imports.
                            ImportingFileDetails = import_dialog.GetParsingDetails();
                        }

                        // The path and name are written into the shared settings object before
                        // each file, so it describes the current file; the object passed by the
                        // caller is changed unless OK to all replaced it.
                        ImportingFileDetails.FilePath = file_name;
                        ImportingFileDetails.FileName = import_name;

                        // Runs on the calling thread. An exception stops the loop, later files are
                        // not processed, and MP_TASK_FAILED is reported.
                        ProcessImportData(import_dialog, ImportingFileDetails, import_name, file_name);
                    }

                    return_value = MPError.ErrorCode.MP_TASK_SUCCESS;
                }

            }
            catch (UnauthorizedAccessException UAE)
            {
                LogError.logger.Error("UnauthorizedAccessException Message: " + UAE.Message);
                LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + UAE.StackTrace);
                return_value = MPError.ErrorCode.MP_TASK_FAILED;
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                return_value = MPError.ErrorCode.MP_TASK_FAILED;
            }

            // Reported under the name "Import All Data", which differs from the "ImportAllData"
            // name the interactive path reports.
            CommandManager.MeasureProCommandManager.CommandFinished("Import All Data", new object[] { file_names }, return_value);
            return return_value;
        }

        #endregion Import
        #endregion Functions
    }
}
