/*
 * Backs the MeasurePro settings dialog: nearly every public property reads and writes straight
 * through to the shared MeasureProSetting.MPSettings object, raises a change notification through
 * RaisedPropertyChanged and logs the new value. Construction first settles the parameter
 * directory: it resets the path to the default when needed, copies the Documents\MeasurePro
 * folder, ensures the instrument subfolders exist and points the log file into MPLogs. Only after
 * that are commands, labels and dropdown sources wired up. Some setters push changes on at once to
 * the main window, tree model or visualizer, while normals display, typed background colours and
 * mesh normals wait for an explicit command or a Yes in a prompt. OK persists the whole settings
 * object to the config file.
 */
using API.Globals;

using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

using System;
using System.Collections.ObjectModel;
using System.IO;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// View model bound by the settings dialog. Change notifications come from the WithNotification
    /// base through RaisedPropertyChanged. Because the setters write into the shared static
    /// settings, edits are live in memory as soon as they are made, before OK or Cancel is pressed.
    /// </summary>
    public class MeasureProSettingsViewModel : WithNotification
    {
        /// <summary>
        /// Main window model that receives unit, precision, coordinate system and auto-save timer
        /// updates, and that exposes the TreeModel used for annotations, normals and true colours.
        /// It is assigned first in the constructor, and any setter that uses it relies on that.
        /// </summary>
        public MainWindowM Mainwindow;

        /// <summary>
        /// Setup runs in a fixed order: parameter directory, subfolders, log path, commands, text
        /// boxes and labels, then the dropdown source. Everything sits in one try block, so an
        /// exception at any step is only logged, and every later step is skipped for that instance,
        /// including the command assignments.
        /// </summary>
        public MeasureProSettingsViewModel(MainWindowM _Mainwindow)
        {
            try
            {
                Mainwindow = _Mainwindow;

                // The command opens the folder picker and moves the parameter directory. It is
                // created before any directory work, so it exists even when a later step throws.
                _ParameterDirectoryChooseSettings = new DelegateCommand(ParameterDirectoryChooseSettingsFunc, "ParameterDirectoryChooseSettingsFunc");

                // SpecialFolder.Personal resolves to the user's Documents folder, so this is
                // <Documents>\MeasurePro. It is the source folder that is copied into the
                // parameter directory whenever that directory does not exist yet.
                var originalParmaDirectory = System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MeasurePro");

                // Gives 0 when the stored path names the Documents folder. GetFullPath normalises
                // both paths, TrimEnd drops a trailing backslash and the comparison ignores case.
                // For example "C:\Docs\MeasurePro\" and "c:\docs\measurepro" compare as 0. An
                // empty setting short-circuits to -1 without calling GetFullPath.
                var compareResultValue = string.IsNullOrEmpty(MeasureProSetting.MPSettings.ParameterDirectorySettings) ? -1 : string.Compare(System.IO.Path.GetFullPath(MeasureProSetting.MPSettings.ParameterDirectorySettings).TrimEnd('\\'), System.IO.Path.GetFullPath(originalParmaDirectory).TrimEnd('\\'), StringComparison.InvariantCultureIgnoreCase);

                // Because && binds tighter than ||, the path resets to DefaultParamPath when it is
                // empty, or when it equals the Documents folder and the first-start-after-install
                // flag is set. A custom path, or the Documents path on a later start, is kept as
                // it is.
                if (string.IsNullOrEmpty(MeasureProSetting.MPSettings.ParameterDirectorySettings) || (compareResultValue == 0) && Properties.Settings.Default.FirstTimeStartAfterInstallation )
                    MeasureProSetting.MPSettings.ParameterDirectorySettings = MeasureProSetting.DefaultParamPath;

                // Runs only when the target directory is missing and the Documents folder exists.
                // DirectoryCopy is then called, and the block runs only when that call returns
                // nonzero. If the target already exists, or there is nothing to copy from, neither
                // the copy nor this block runs, and the later existence checks create any folders
                // still missing.
                if (!Directory.Exists(MeasureProSetting.MPSettings.ParameterDirectorySettings) && Directory.Exists(originalParmaDirectory) && MeasureProUtilities.DirectoryCopy(originalParmaDirectory, MeasureProSetting.MPSettings.ParameterDirectorySettings, true) != 0)
                {
                    try
                    {
                        // CreateDirectory succeeds without error when a folder already exists, so
                        // calling it after a partial copy is harmless. Each subfolder is combined
                        // onto the current parameter path.
                        Directory.CreateDirectory(MeasureProSetting.MPSettings.ParameterDirectorySettings);
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "iScanLite"));

                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        // Fallback path: if creating the folders under the chosen path throws, the
                        // setting is switched to DefaultParamPath and the same structure is built
                        // there. Exceptions thrown here are not caught locally and reach the outer
                        // catch, which skips the rest of the constructor.
                        MeasureProSetting.MPSettings.ParameterDirectorySettings = MeasureProSetting.DefaultParamPath;
                        Directory.CreateDirectory(MeasureProSetting.MPSettings.ParameterDirectorySettings);
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "iScanLite"));
                    }

                }

                // Runs on every construction, whatever the branches above did, so each of the five
                // subfolders exists under the final parameter directory. A failure here is only
                // logged, and setup continues to the log path.
                try
                {
                    if (!Directory.Exists(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan")))
                    {
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));
                    }
                    if (!Directory.Exists(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar")))
                    {
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                    }
                    if (!Directory.Exists(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker")))
                    {
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
                    }
                    if (!Directory.Exists(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs")))
                    {
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs"));
                    }
                    if (!Directory.Exists(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "iScanLite")))
                    {
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "iScanLite"));
                    }
                }
                catch (Exception exDicCreation)
                {
                    LogError.logger.Error("Exception Creating Log Directories Message: " + exDicCreation.Message);
                    LogError.logger.Error("Exception Creating Log Directories Stack Trace: " + exDicCreation.StackTrace);
                }

                MeasureProSetting.MPSettings.LogFilePath = Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs") + @"\MeasurePro.log";
                LogError.SetLogPath(MeasureProSetting.MPSettings.LogFilePath);

                // Commands for the background colour pickers, the text-box apply step and the
                // text-change flag. They are bound by the view and call the private handlers
                // below.
                _VizBackgroundColor1Button = new DelegateCommand(VizBackgroundColor1ButtonFunc, "VizBackgroundColor1Button");

                _VizBackgroundColor2Button = new DelegateCommand(VizBackgroundColor2ButtonFunc, "VizBackgroundColor2Button");

                _VizBackgroundColorUpdateButton = new DelegateCommand(VizBackgroundColorUpdateButtonFunc, "VizBackgroundColorUpdateButton");

                _VizBackgroundTextBoxsUpdated = new DelegateCommand(VizBackgroundTextBoxsUpdatedFunc, "VizBackgroundTextBoxsUpdated");

                // The text boxes show the stored colours through PointColor.ToString. They are the
                // text that VizBackgroundColorUpdateButtonFunc later splits on commas when the
                // user has typed into them.
                VizBackgroundColor1TextBox = MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor1.ToString();
                VizBackgroundColor2TextBox = MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor2.ToString();

                // Assigning through the property rather than the backing field also sets
                // NormalLinesLengthVisibility, so the length input starts shown or hidden to match
                // the stored display mode.
                PointCloudNormalsDisplaySettings = (int)MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;

                // The apply command for the normals display mode and line length, which asks for
                // confirmation before touching the tree.
                _NormaVizsUpdate = new DelegateCommand(NormaVizsUpdateFunc, "NormaVizsUpdate");

                _PolyWorksEXEDirectoryChooseSettings = new DelegateCommand(PolyWorksEXEDirectoryChooseSettingsFunc);

                _PythonEXEDirectoryChooseSettings = new DelegateCommand(PythonEXEDirectoryChooseSettingsFunc);

                _PointCloudDefaultColorButton = new DelegateCommand(PointCloudDefaultColorButtonFunc);

                // Label text comes from the localized resources, so the labels follow the language
                // active at startup.
                GDTToleranceLabel = Properties.Resources.PrefGDTTolerance;
                GDTToleranceAngleLabel = Properties.Resources.PrefToleranceAngle;
                CADInspectionColorMapLabel = Properties.Resources.PrefCADInspectionColorMapMinMaxThresholds;
                MinimumFeatureSizeLabel = Properties.Resources.MinimumFeatureSize;
                SharpnessAngleLabel = Properties.Resources.SharpnessAngle;
                // A chained assignment gives the same search-radius text to all three labels.
                PCNormalsSearchRadiusLabel = MeshSearchRadiusLabel = GridSearchRadiusLabel = Properties.Resources.SearchRadius;
                AutoFeatureExtractPointCloudSelectionConstraintLabel = Properties.Resources.AutoFeatureExtractPointCloudSelectionConstraint;

                // The second colour box starts shown only when a gradient background is enabled.
                // GradientBackgroundCheckBox keeps the two in step afterwards.
                VizBackgroundColor2BoxVisiility = MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundGradientColor;
                LangaugeSelectionVisibility = Visibility.Visible;

                // Fills the dropdown list of point-cloud selection types last, after the labels.
                PopulateFeaturePropertiesAutoExtractPointCloudSelectionTypeSourceList();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a new list with one localized string per AutoFeatureExtractPCSelectionType value.
        /// The view indexes into this list through AutoExtractPointCloudSelectionTypeIndex. A
        /// failure part-way leaves a list holding only the entries added so far.
        /// </summary>
        private void PopulateFeaturePropertiesAutoExtractPointCloudSelectionTypeSourceList()
        {
            try
            {
                _AutoExtractPointCloudSelectionTypeSource = new ObservableCollection<string>();

                // Enum.GetValues returns the values sorted by their numeric value, so list
                // position n holds the nth smallest value. Each value is cast back to the enum so
                // it can be converted to a string.
                foreach (int value in Enum.GetValues(typeof(API.Globals.AutoFeatureExtractPCSelectionType)))
                {
                    string pcSelectionTypeString = PCSelectionTypeToString((API.Globals.AutoFeatureExtractPCSelectionType)value);
                    _AutoExtractPointCloudSelectionTypeSource.Add(pcSelectionTypeString);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Maps each of the four listed selection types to its resource string. Any other value
        /// falls through to return null, and that null is still added to the list by the caller.
        /// </summary>
        private string PCSelectionTypeToString(API.Globals.AutoFeatureExtractPCSelectionType type)
        {
            try
            {
                switch (type)
                {
                    case API.Globals.AutoFeatureExtractPCSelectionType.BoundaryPoints: return Properties.Resources.BoundaryPoints;
                    case API.Globals.AutoFeatureExtractPCSelectionType.SurfacePoints: return Properties.Resources.SurfacePoints;
                    case API.Globals.AutoFeatureExtractPCSelectionType.AllPointCloudsInVicinity: return Properties.Resources.AllPointCloudsInVicinity;
                    case API.Globals.AutoFeatureExtractPCSelectionType.SpecificPC: return Properties.Resources.SpecificPC;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached for values without a case and after a logged exception.
            return null;
        }

        /// <summary>
        /// Refreshes both unit and precision displays in the main window. The caller decides when;
        /// the property setters instead call only the matching refresh on a real change.
        /// </summary>
        public void Update()
        {
            try
            {
                Mainwindow.UnitsChanged();
                Mainwindow.PrecisionChanged();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Persists the in-memory settings to the config file. All the edits were already written
        /// to MeasureProSetting.MPSettings by the setters, so this step only saves them. A write
        /// failure is logged and not reported to the caller.
        /// </summary>
        public void OkClickedCommand()
        {
            try
            {
                MeasureProSetting.WriteConfigFileNewVersion();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Nothing is undone here: values already written by the setters stay in the shared
        /// settings object for the rest of the session.
        /// </summary>
        public void CancelClickedCommand()
        {
        }

        #region General Setting

        /// <summary>
        /// Asks for a base folder, appends "MeasurePro" to it, stores the result, then copies the
        /// old directory's contents across. For example, choosing D:\Data sets the parameter
        /// directory to D:\Data\MeasurePro.
        /// </summary>
        private void ParameterDirectoryChooseSettingsFunc()
        {
            try
            {
                string parmDirectory = CFileHandle.GetSaveDirectory(Resources.PopUpChooseDirectoryToUseAsParameterDirectoryForMeasureProANewMeasureProDirectoryWillBeCreated);

                // An empty result means the picker was cancelled, and the method returns without
                // changing anything.
                if (!string.IsNullOrEmpty(parmDirectory))
                    parmDirectory = System.IO.Path.Combine(parmDirectory, "MeasurePro");
                else
                    return;

                // The old path has to be captured before the setter overwrites the shared setting,
                // because the copy step reads the new path from that same setting.
                var oldParmaListValue = ParameterDirectorySettings;

                ParameterDirectorySettings = parmDirectory;

                // Copies only when the new folder does not exist yet.
                CopyFilesFromOLDParamDirectoryToNew(oldParmaListValue);

                LogError.logger.Info("ParameterDirectorySettings: " + ParameterDirectorySettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Copies oldParmaDirectory into the current setting only when the new directory is missing
        /// and the old one exists. If the new directory already exists, nothing is copied and its
        /// contents are left as they are. When DirectoryCopy returns nonzero, the base folder and
        /// the RapidScan, LaserRadar, LaserTracker and MPLogs subfolders are created.
        /// </summary>
        private void CopyFilesFromOLDParamDirectoryToNew(string oldParmaDirectory)
        {
            try
            {
                if (!Directory.Exists(MeasureProSetting.MPSettings.ParameterDirectorySettings) && Directory.Exists(oldParmaDirectory) && MeasureProUtilities.DirectoryCopy(oldParmaDirectory, MeasureProSetting.MPSettings.ParameterDirectorySettings, true) != 0)
                {
                    try
                    {
                        Directory.CreateDirectory(MeasureProSetting.MPSettings.ParameterDirectorySettings);
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs"));

                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        // If folder creation fails, the setting falls back to DefaultParamPath and
                        // the folders are built there. Any exception from this fallback is caught
                        // by the outer handler.
                        MeasureProSetting.MPSettings.ParameterDirectorySettings = MeasureProSetting.DefaultParamPath;
                        Directory.CreateDirectory(MeasureProSetting.MPSettings.ParameterDirectorySettings);
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "RapidScan"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserTracker"));
                        Directory.CreateDirectory(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "MPLogs"));
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Pass-through for the depth-of-field value in the shared settings. No range check is
        /// applied.
        /// </summary>
        public float DepthOfField
        {
            get
            {
                return MeasureProSetting.MPSettings.GetDeptOfFieldValue;
            }

            set
            {
                MeasureProSetting.MPSettings.GetDeptOfFieldValue = value;

                RaisedPropertyChanged("DeapthOfField");
                LogError.logger.Debug("DeapthOfField: " + value.ToString());
            }
        }

        public bool DeptOfFieldChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.IsDeptOfFieldAvailable;
            }

            set
            {
                MeasureProSetting.MPSettings.IsDeptOfFieldAvailable = value;

                RaisedPropertyChanged("DeptOfFieldChecked");
                LogError.logger.Debug("DeptOfFieldChecked: " + value.ToString());
            }
        }

        public bool DifferentPCColorChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.UseDifferentColorForPC;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.UseDifferentColorForPC = value;
               
                RaisedPropertyChanged("DifferentPCColorChecked");
                LogError.logger.Debug("DifferentPCColorChecked: " + value.ToString());
            }
        }

        /// <summary>
        /// Storing the flag first matters, because the tree call reads it back through the getter
        /// to show or hide the point clouds' true colours.
        /// </summary>
        public bool TrueColorForPointCloudsSettings
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings = value;

                RaisedPropertyChanged("TrueColorForPointCloudsSettings");
                LogError.logger.Debug("TrueColorForPointCloudsSettings: " + value.ToString());

                Mainwindow.TreeModel.ShowOrHideTrueColorsOfPointClouds(TrueColorForPointCloudsSettings, true);
            }
        }

        #endregion

        #region UnitPRef

        /// <summary>
        /// The int is the index of the selected unit and is cast to TemperatureUnitType without
        /// validation. The old value is captured so the main window refreshes its units only on an
        /// actual change. Setting the same unit again just raises the notification.
        /// </summary>
        public int TempUnit
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.TempUnit;
            }

            set
            {
                var exOpt = MeasureProSetting.MPSettings.TempUnit;

                MeasureProSetting.MPSettings.TempUnit = (TemperatureUnitType)value;
                RaisedPropertyChanged("TempUnit");
                // Comparing against the stored value skips the refresh when the view writes back
                // the value it already had.
                if (exOpt != MeasureProSetting.MPSettings.TempUnit)
                {
                    Mainwindow.UnitsChanged();
                }

                LogError.logger.Debug("TempUnit: " + value.ToString());
            }
        }

        public int LengthUnit
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.LengthUnit;
            }

            set
            {
                var exOpt = MeasureProSetting.MPSettings.LengthUnit;
                MeasureProSetting.MPSettings.LengthUnit = (LengthUnitType)value;
                RaisedPropertyChanged("LengthUnit");
                if (exOpt != MeasureProSetting.MPSettings.LengthUnit)
                {
                    Mainwindow.UnitsChanged();
                }

                LogError.logger.Debug("LengthUnit: " + value.ToString());
            }
        }

        public int AngleUnit
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.AngleUnit;
            }

            set
            {
                var exOpt = MeasureProSetting.MPSettings.AngleUnit;
                MeasureProSetting.MPSettings.AngleUnit = (AngleUnitType)value;
                RaisedPropertyChanged("AngleUnit");
                if (exOpt != MeasureProSetting.MPSettings.AngleUnit)
                {
                    Mainwindow.UnitsChanged();
                }

                LogError.logger.Debug("AngleUnit: " + value.ToString());
            }
        }

        /// <summary>
        /// A changed coordinate system makes the main window switch its Cartesian/spherical grid.
        /// Setting the same value does nothing beyond the notification.
        /// </summary>
        public int CoordinateSystem
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.CoordinateSystem;
            }

            set
            {
                var exOpt = MeasureProSetting.MPSettings.CoordinateSystem;

                MeasureProSetting.MPSettings.CoordinateSystem = (CoordinateSystem)value;
                RaisedPropertyChanged("CoordinateSystem");

                if (exOpt != MeasureProSetting.MPSettings.CoordinateSystem)
                {
                    Mainwindow.SwitchCartesianShpericalRTGrid(true);
                }

                LogError.logger.Debug("CoordinateSystem: " + value.ToString());
            }
        }

        /// <summary>
        /// Accepts only 1 through 14 decimal places. A value of 0, 15 or a negative number is
        /// dropped without storing, logging or notification, so the stored precision stays as it
        /// was. For example, setting 15 leaves 3 as 3.
        /// </summary>
        public int DisplayPrecision
        {
            get
            {
                return MeasureProSetting.MPSettings.DisplayPrecision;
            }

            set
            {
                if ((value > 0) && (value < 15))
                {
                    var exOpt = MeasureProSetting.MPSettings.DisplayPrecision;

                    MeasureProSetting.MPSettings.DisplayPrecision = value;
                    RaisedPropertyChanged("DisplayPrecision");

                    if (exOpt != MeasureProSetting.MPSettings.DisplayPrecision)
                    {
                        Mainwindow.PrecisionChanged();
                    }

                    LogError.logger.Debug("DisplayPrecision: " + value.ToString());
                }
            }
        }

        /// <summary>
        /// Same 1–14 rule and refresh-on-change behaviour as DisplayPrecision, applied to angles.
        /// </summary>
        public int DisplayPrecisionAngle
        {
            get
            {
                return MeasureProSetting.MPSettings.DisplayPrecisionAngle;
            }

            set
            {
                if ((value > 0) && (value < 15))
                {
                    var exOpt = MeasureProSetting.MPSettings.DisplayPrecisionAngle;

                    MeasureProSetting.MPSettings.DisplayPrecisionAngle = value;
                    RaisedPropertyChanged("DisplayPrecisionAngle");

                    if (exOpt != MeasureProSetting.MPSettings.DisplayPrecisionAngle)
                    {
                        Mainwindow.PrecisionChanged();
                    }

                    LogError.logger.Debug("DisplayPrecisionAngle: " + value.ToString());
                }
            }
        }

        /// <summary>
        /// Same 1–14 rule and refresh-on-change behaviour as DisplayPrecision, applied to
        /// orientations.
        /// </summary>
        public int DisplayPrecisionOrientation
        {
            get
            {
                return MeasureProSetting.MPSettings.DisplayPrecisionOrientation;
            }

            set
            {
                if ((value > 0) && (value < 15))
                {
                    var exOpt = MeasureProSetting.MPSettings.DisplayPrecisionOrientation;

                    MeasureProSetting.MPSettings.DisplayPrecisionOrientation = value;
                    RaisedPropertyChanged("DisplayPrecisionOrientation");

                    if (exOpt != MeasureProSetting.MPSettings.DisplayPrecisionOrientation)
                    {
                        Mainwindow.PrecisionChanged();
                    }

                    LogError.logger.Debug("DisplayPrecisionOrientation: " + value.ToString());
                }
            }
        }

        #endregion

        #region VisualizerPref

        /// <summary>
        /// The int is cast to PCColorMapTypes and stored. Nothing is redrawn here.
        /// </summary>
        public int PointCloudColorMapSettings
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.PointCloudColorMapOptions = (PCColorMapTypes)value;

                RaisedPropertyChanged("PointCloudColorMapSettings");
                LogError.logger.Debug("PointCloudColorMapOptions: " + value.ToString());
            }
        }

        private string _CADInspectionColorMapLabel;
        public string CADInspectionColorMapLabel
        {
            get
            {
                return _CADInspectionColorMapLabel;
            }

            set
            {
                _CADInspectionColorMapLabel = value;

                RaisedPropertyChanged("CADInspectionColorMapLabel");
                    
            }
        }

        /// <summary>
        /// The minimum and maximum are stored independently, and neither setter checks them against
        /// the other.
        /// </summary>
        public double CADInspectionColorMapMin
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMin;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMin = value;

                RaisedPropertyChanged("CADInspectionColorMapMin");
                LogError.logger.Debug("CADInspectionColorMapMin: " + value.ToString());
            }
        }

        public double CADInspectionColorMapMax
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMax;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMax = value;

                RaisedPropertyChanged("CADInspectionColorMapMax");
                LogError.logger.Debug("CADInspectionColorMapMax: " + value.ToString());
            }
        }

        /// <summary>
        /// Stores the string as given and logs it.
        /// </summary>
        public string PolyWorksVersionSettings
        {
            get
            {
                return MeasureProSetting.MPSettings.PolyWorksVersionSettings;
            }

            set
            {
                MeasureProSetting.MPSettings.PolyWorksVersionSettings = value;

                LogError.logger.Debug("PolyWorksVersionSettings: " + value);
            }
        }

        public bool DisableAutoFitViewWhileScanning
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewWhileScanningSettings;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewWhileScanningSettings = value;

                RaisedPropertyChanged("DisableAutoFitViewWhileScanning");
                LogError.logger.Debug("DisableAutoFitViewWhileScanning: " + value.ToString());
            }
        }

        public bool DisableAutoFitViewEntirely
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewEntirelySettings;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.DisableAutoFitViewEntirelySettings = value;

                RaisedPropertyChanged("DisableAutoFitViewEntirely");
                LogError.logger.Debug("DisableAutoFitViewEntirely: " + value.ToString());
            }
        }

        #endregion

        #region FeaturePrefSetting

        /// <summary>
        /// Writes the shared setting directly. ParameterDirectoryChooseSettingsFunc reads the
        /// previous value before calling this, because the old value is lost once the setter runs.
        /// </summary>
        public string ParameterDirectorySettings
        {
            get
            {
                return MeasureProSetting.MPSettings.ParameterDirectorySettings;
            }

            set
            {
                MeasureProSetting.MPSettings.ParameterDirectorySettings = value;

                LogError.logger.Warn("ParameterDirectorySettings: " + value);

                RaisedPropertyChanged("ParameterDirectorySettings");
            }
        }

        /// <summary>
        /// Turning detailed logging on needs a Yes in the prompt, and a No stores false. The
        /// log4net root level is set to Debug on Yes and to Info when the option is turned off.
        /// RaiseConfigurationChanged tells log4net listeners that the hierarchy changed.
        /// </summary>
        public bool EnableDisableDetailedLogs
        {
            get
            {
                return MeasureProSetting.MPSettings.EnableDisableDetailedLogs;
            }

            set
            {
                bool tempVal = value;
                if (tempVal)
                {
                    // tempVal carries the outcome of the prompt. On No, the log level is left
                    // untouched and false is stored and notified, so the checkbox is reset.
                    if (MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopUpEnablingTheDetailedLogsMightAffectMeasureProPerformanceThisChangeWillBeRevertedOnceMeasureProStarts + Resources.GenericMessDoYouWishToContinue, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "EnableDisableDetailedLogs", true) == MessageBoxResult.No)
                    {
                        tempVal = false;
                    }
                    else
                    {
                        ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Debug;
                        ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).RaiseConfigurationChanged(EventArgs.Empty);
                    }
                }
                else
                {
                    ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).Root.Level = log4net.Core.Level.Info;
                    ((log4net.Repository.Hierarchy.Hierarchy)log4net.LogManager.GetRepository()).RaiseConfigurationChanged(EventArgs.Empty);

                }
                // Logged at Warn so that the record appears at both the Info and Debug levels.
                LogError.logger.Warn("Detailed Log: " + tempVal.ToString());
                MeasureProSetting.MPSettings.EnableDisableDetailedLogs = tempVal;

                RaisedPropertyChanged("EnableDisableDetailedLogs");
            }
        }

        /// <summary>
        /// Pass-through flag; the setter only stores, logs and notifies.
        /// </summary>
        public bool MeasureProCheckUnSavedProjectAfterStart
        {
            get
            {
                return MeasureProSetting.MPSettings.MeasureProCheckUnSavedProjectAfterStart;
            }

            set
            {
                MeasureProSetting.MPSettings.MeasureProCheckUnSavedProjectAfterStart = value;
                LogError.logger.Warn("MeasureProCheckUnSavedProjectAfterStart set to: " + value.ToString());

                RaisedPropertyChanged("MeasureProCheckUnSavedProjectAfterStart");
            }
        }

        private ICommand _ParameterDirectoryChooseSettings;
        public ICommand ParameterDirectoryChooseSettings
        {
            get
            {
                return _ParameterDirectoryChooseSettings;
            }
        }

        /// <summary>
        /// Keeps the second colour box in step with the gradient flag. Unchecking hides the box,
        /// and VizBackgroundColorUpdateButtonFunc then skips parsing the second colour.
        /// </summary>
        public bool GradientBackgroundCheckBox
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundGradientColor;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundGradientColor = value;
                VizBackgroundColor2BoxVisiility = value;

                RaisedPropertyChanged("GradientBackgroundCheckBox");
            }
        }

        private ICommand _VizBackgroundColor1Button;
        public ICommand VizBackgroundColor1Button
        {
            get
            {
                return _VizBackgroundColor1Button;
            }
        }

        /// <summary>
        /// Shows a Windows Forms colour dialog. On OK it stores the picked 8-bit RGB as the first
        /// background colour and refreshes the text box. Cancel only logs. The viewer itself
        /// changes only when the apply command runs ChangeHoopsBackgroundColor.
        /// </summary>
        private void VizBackgroundColor1ButtonFunc()
        {
            try
            {
                System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();

                if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    // SetRGB8Bit takes the dialog's byte channels, 0–255 each.
                    PointColor veizBackgroundColor1 = new PointColor();
                    veizBackgroundColor1.SetRGB8Bit(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                    MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor1 = veizBackgroundColor1;
                    VizBackgroundColor1TextBox = MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor1.ToString();
                }
                else
                {
                    LogError.logger.Warn("User Cancelled The Dialog");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Holds the text shown and edited for the first colour, expected as "R,G,B". It is parsed
        /// only by VizBackgroundColorUpdateButtonFunc, and only after VizBackgroundTextBoxsUpdated
        /// has set the edit flag.
        /// </summary>
        private string _VizBackgroundColor1TextBox;
        public string VizBackgroundColor1TextBox
        {
            get
            {
                return _VizBackgroundColor1TextBox;
            }

            set
            {
                _VizBackgroundColor1TextBox = value;
                RaisedPropertyChanged("VizBackgroundColor1TextBox");
            }
        }

        private ICommand _VizBackgroundColor2Button;
        public ICommand VizBackgroundColor2Button
        {
            get
            {
                return _VizBackgroundColor2Button;
            }
        }

        /// <summary>
        /// Same flow as the first colour picker, writing VizBackgroundColor2 and its text box.
        /// </summary>
        private void VizBackgroundColor2ButtonFunc()
        {
            try
            {
                System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();

                if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PointColor veizBackgroundColor2 = new PointColor();
                    veizBackgroundColor2.SetRGB8Bit(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                    MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor2 = veizBackgroundColor2;

                    VizBackgroundColor2TextBox = MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor2.ToString();
                }
                else
                {
                    LogError.logger.Warn("User Cancelled The Dialog");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private string _VizBackgroundColor2TextBox;
        public string VizBackgroundColor2TextBox
        {
            get
            {
                return _VizBackgroundColor2TextBox;
            }

            set
            {
                _VizBackgroundColor2TextBox = value;
                RaisedPropertyChanged("VizBackgroundColor2TextBox");
            }
        }

        /// <summary>
        /// Shows or hides the second colour input. Set from the gradient flag at construction and
        /// by GradientBackgroundCheckBox.
        /// </summary>
        private bool _VizBackgroundColor2BoxVisiility;
        public bool VizBackgroundColor2BoxVisiility
        {
            get
            {
                return _VizBackgroundColor2BoxVisiility;
            }

            set
            {
                _VizBackgroundColor2BoxVisiility = value;
                RaisedPropertyChanged("VizBackgroundColor2BoxVisiility");
            }
        }

        private ICommand _VizBackgroundColorUpdateButton;
        public ICommand VizBackgroundColorUpdateButton
        {
            get
            {
                return _VizBackgroundColorUpdateButton;
            }
        }

        /// <summary>
        /// Applies the background. When the text boxes were edited, it first parses them into the
        /// stored colours, then calls ChangeHoopsBackgroundColor. Without edits it simply reapplies
        /// the stored colours, such as those picked through the dialogs.
        /// </summary>
        private void VizBackgroundColorUpdateButtonFunc()
        {
            if (_VizColorValueUpdatedFromTextBoxes)
            {

                // Split gives one string per comma. float.TryParse allows leading and trailing
                // spaces, so "255, 128, 0" gives 255, 128 and 0, while "255,128" gives only two
                // parts and fails.
                var colorValues = VizBackgroundColor1TextBox.Split(',');
                float colorR, colorG, colorB;
                if (colorValues.Length == 3 && float.TryParse(colorValues[0], out colorR) && float.TryParse(colorValues[1], out colorG) && float.TryParse(colorValues[2], out colorB))
                {
                    // float.TryParse is culture-sensitive. Non-numeric text shows the same error
                    // as a wrong count.
                    MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor1 = new PointColor(colorR, colorG, colorB, ColorFormat.EightBitImage);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseEnterColorValuesInRGBFormatAndValuesRangingZeroToTwoFiveFive, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "VizBackgroundColorUpdateButtonFunc", true);
                    return;
                }

                // The second colour is parsed only for a gradient background. If it fails after
                // the first one succeeded, the first colour has already been stored, and the
                // method returns before redrawing.
                if (GradientBackgroundCheckBox)
                {
                    colorValues = VizBackgroundColor2TextBox.Split(',');
                    if (colorValues.Length == 3 && float.TryParse(colorValues[0], out colorR) && float.TryParse(colorValues[1], out colorG) && float.TryParse(colorValues[2], out colorB))
                    {
                        MeasureProSetting.MPSettings.VisualizeSettings.VizBackgroundColor2 = new PointColor(colorR, colorG, colorB, ColorFormat.EightBitImage);
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseEnterColorValuesInRGBFormatAndValuesRangingZeroToTwoFiveFive, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "VizBackgroundColorUpdateButtonFunc", true);
                        return;
                    }
                }

                // The flag is cleared only after every needed colour has parsed. After an error it
                // stays set, so the next apply parses the text again.
                _VizColorValueUpdatedFromTextBoxes = false;
            }

            // Redraws the viewer background from the stored settings. It is reached only when
            // parsing succeeded or no text edit was pending.
            VisualizeUtilities.ChangeHoopsBackgroundColor();
        }

        /// <summary>
        /// Set by the text-changed command and cleared after a successful parse. It marks that the
        /// text boxes, rather than the stored colours, are the source to apply.
        /// </summary>
        private bool _VizColorValueUpdatedFromTextBoxes;
        private ICommand _VizBackgroundTextBoxsUpdated;
        public ICommand VizBackgroundTextBoxsUpdated
        {
            get
            {
                return _VizBackgroundTextBoxsUpdated;
            }
        }

        /// <summary>
        /// Only sets the flag. Parsing is deferred to the apply command, so typing in the boxes
        /// does not change the background.
        /// </summary>
        public void VizBackgroundTextBoxsUpdatedFunc()
        {
            _VizColorValueUpdatedFromTextBoxes = true;
        }

        /// <summary>
        /// Stores the style enum cast from the view index. The tree annotations refresh only when
        /// AnnotationStyleChanged is called.
        /// </summary>
        public int AnnotationStyle
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle = (AnnotationDisplaySettings)value;

                RaisedPropertyChanged("AnnotationStyle");
            }
        }

        /// <summary>
        /// Stores the size, updates the annotation scale factors and notifies. The annotations in
        /// the tree are resized only when AnnotationSizeChanged is called afterwards.
        /// </summary>
        public int AnnotationSize
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.VisualizeSettings.AnnotationSize;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.AnnotationSize = (AnnotationSizeSettings)value;

                // Maps the size choice to a scale: Small 0.012, Medium 0.016, Large 0.020. Any
                // other value leaves sizeScale at its previous value.
                switch (MeasureProSetting.MPSettings.VisualizeSettings.AnnotationSize)
                {
                    case AnnotationSizeSettings.Small:
                        VisualizeUtilities.AnnotationFormat.sizeScale = 0.012f;
                        break;
                    case AnnotationSizeSettings.Medium:
                        VisualizeUtilities.AnnotationFormat.sizeScale = 0.016f;
                        break;
                    case AnnotationSizeSettings.Large:
                        VisualizeUtilities.AnnotationFormat.sizeScale = 0.020f;
                        break;
                }
                // The scale in use is multiplied by GeometryControlsScale while geometry controls
                // are visible, and by 1 otherwise. For example, Large with the controls hidden
                // gives 0.020 × 1 = 0.020.
                VisualizeUtilities.AnnotationFormat.currentScale = VisualizeUtilities.AnnotationFormat.sizeScale * (MeasureProSetting.MPSettings.VisualizeSettings.GeometryControlsVisible ? VisualizeUtilities.GeometryControlsScale : 1.0f);

                RaisedPropertyChanged("AnnotationSize");
            }
        }

        /// <summary>
        /// Rebuilds every feature annotation in the tree. It is called separately from the
        /// AnnotationStyle setter, so the style must be stored before this runs.
        /// </summary>
        public void AnnotationStyleChanged()
        {
            Mainwindow.TreeModel.UpdateAllFeatureAnnotations(AnnotationUpdateType.UpdateAll);
        }

        /// <summary>
        /// Requests a size-only refresh. It relies on the AnnotationSize setter having set
        /// currentScale first.
        /// </summary>
        public void AnnotationSizeChanged()
        {
            Mainwindow.TreeModel.UpdateAllFeatureAnnotations(AnnotationUpdateType.UpdateSize);
        }

        /// <summary>
        /// Stores the flag, then shows or hides all annotations in the tree at once.
        /// </summary>
        public bool EnableFeatureAnnotions
        {
            get
            {
                return MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;
            }

            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations = value;
                
                LogError.logger.Warn("EnableFeatureAnnotions set to: " + value.ToString());

                Mainwindow.TreeModel.ShowOrHideAllAnnotations(value);
                RaisedPropertyChanged("EnableFeatureAnnotions");
            }
        }

        /// <summary>
        /// The int is cast to FittingType for automatic feature extraction.
        /// </summary>
        public int AutoFeaExtFitType
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractFittingType;
            }

            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractFittingType = (FittingType)value;

                RaisedPropertyChanged("AutoFeaExtFitType");
                LogError.logger.Debug("AutoFeaExtFitType: " + value.ToString());
            }
        }

        private string _GDTToleranceLabel;

        public string GDTToleranceLabel
        {
            get
            {
                return _GDTToleranceLabel;
            }

            set
            {
                _GDTToleranceLabel = value;

                RaisedPropertyChanged("GDTToleranceLabel");

            }
        }

        /// <summary>
        /// The length tolerance is stored as given, with no range check.
        /// </summary>
        public double GDTToleranceValue
        {
            get
            {
                return MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength;
            }

            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceLength = value;

                RaisedPropertyChanged("GDTTolerance");
                LogError.logger.Debug("GDTTolerance: " + value.ToString());
            }
        }

        private string _GDTToleranceAngleLabel;

        public string GDTToleranceAngleLabel
        {
            get
            {
                return _GDTToleranceAngleLabel;
            }

            set
            {
                _GDTToleranceAngleLabel = value;

                RaisedPropertyChanged("GDTToleranceAngleLabel");

            }
        }

        public double GDTToleranceAngleValue
        {
            get
            {
                return MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle;
            }

            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.GDTToleranceAngle = value;

                RaisedPropertyChanged("GDTToleranceAngleValue");
                LogError.logger.Debug("GDTToleranceAngleValue: " + value.ToString());
            }
        }

        private string _AutoFeatureExtractPointCloudSelectionConstraintLabel;

        public string AutoFeatureExtractPointCloudSelectionConstraintLabel
        {
            get
            {
                return _AutoFeatureExtractPointCloudSelectionConstraintLabel;
            }

            set
            {
                _AutoFeatureExtractPointCloudSelectionConstraintLabel = value;

                RaisedPropertyChanged("AutoFeatureExtractPointCloudSelectionConstraintLabel");

            }
        }

        public double AutoFeatureExtractPointCloudSelectionConstraintValue
        {
            get
            {
                return MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint;
            }

            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractPointCloudSelectionConstraint = value;

                RaisedPropertyChanged("AutoFeatureExtractPointCloudSelectionConstraintValue");
                LogError.logger.Debug("AutoFeatureExtractPointCloudSelectionConstraintValue: " + value.ToString());
            }
        }

        private ObservableCollection<string> _AutoExtractPointCloudSelectionTypeSource;

        /// <summary>
        /// The dropdown source built by
        /// PopulateFeaturePropertiesAutoExtractPointCloudSelectionTypeSourceList. Replacing the
        /// list raises a notification so the view rebinds.
        /// </summary>
        public ObservableCollection<string> AutoExtractPointCloudSelectionTypeSource
        {
            get
            {
                return _AutoExtractPointCloudSelectionTypeSource;
            }

            set
            {
                _AutoExtractPointCloudSelectionTypeSource = value;

                RaisedPropertyChanged("AutoExtractPointCloudSelectionTypeSource");

            }
        }

        /// <summary>
        /// The selected dropdown index is used directly as the enum's integer value. It matches the
        /// list position only while the enum values run 0, 1, 2, … in order, because the list is
        /// built in value order.
        /// </summary>
        public int AutoExtractPointCloudSelectionTypeIndex
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractPCSelectionType;
            }

            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.AutoFeatureExtractPCSelectionType = (API.Globals.AutoFeatureExtractPCSelectionType)value;

                RaisedPropertyChanged("AutoExtractPointCloudSelectionTypeIndex");
                LogError.logger.Debug("AutoExtractPointCloudSelectionTypeIndex: " + value.ToString());
            }
        }

        /// <summary>
        /// Inverted mapping: a true stored flag collapses the bound element, and false shows it.
        /// </summary>
        public System.Windows.Visibility MetricOnlyVisibility
        {
            get
            {
                if (MeasureProSetting.MPSettings.MetricOnlyVisibility)
                    return System.Windows.Visibility.Collapsed;
                else
                    return System.Windows.Visibility.Visible;
            }
            set
            {
                // Only Visible stores false. Collapsed and Hidden both store true, so reading back
                // after Hidden gives Collapsed.
                if (value == System.Windows.Visibility.Visible)
                    MeasureProSetting.MPSettings.MetricOnlyVisibility = false;
                else
                    MeasureProSetting.MPSettings.MetricOnlyVisibility = true;

                RaisedPropertyChanged("MetricOnlyVisibility");
            }

        }

        /// <summary>
        /// The pending normals display mode is kept locally and is not written to settings until
        /// NormaVizsUpdateFunc gets a Yes. A No leaves it pending here while the stored mode stays
        /// unchanged.
        /// </summary>
        private int _PointCloudNormalsDisplaySettings;

        public int PointCloudNormalsDisplaySettings
        {
            get
            {
                return _PointCloudNormalsDisplaySettings;
            }

            set
            {
                _PointCloudNormalsDisplaySettings = value;

                // The length input is shown only for the normal-lines mode, because other modes do
                // not use a line length.
                if (_PointCloudNormalsDisplaySettings == (int)NormalLinesDisplaySettings.NormalLines)
                {
                    NormalLinesLengthVisibility = Visibility.Visible;
                }
                else
                {
                    NormalLinesLengthVisibility = Visibility.Collapsed;
                }
                RaisedPropertyChanged("PointCloudNormalsDisplaySettings");

                LogError.logger.Debug("PointCloudNormalsDisplaySettings: " + value.ToString());
            }
        }

        private Visibility _NormalLinesLengthVisibility;

        public Visibility NormalLinesLengthVisibility
        {
            get
            {
                return _NormalLinesLengthVisibility;
            }

            set
            {
                _NormalLinesLengthVisibility = value;

                RaisedPropertyChanged("NormalLinesLengthVisibility");
            }
        }

        /// <summary>
        /// A field initializer, so it reads the stored length before the constructor body runs.
        /// Edits stay local until NormaVizsUpdateFunc stores them.
        /// </summary>
        private float _NormalLinesLength = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength;
        public float NormalLinesLength
        {
            get
            {
                return _NormalLinesLength;
            }

            set
            {
                _NormalLinesLength = value;

                RaisedPropertyChanged("NormalLinesLength");

                LogError.logger.Debug("NormalLinesLength: " + value.ToString());
            }
        }

        private ICommand _NormaVizsUpdate;
        public ICommand NormaVizsUpdate
        {
            get
            {
                return _NormaVizsUpdate;
            }
        }

        /// <summary>
        /// Confirms and applies the pending normals mode and line length. Both values are written
        /// to settings only on Yes, and the tree is then told to update its normals.
        /// </summary>
        public void NormaVizsUpdateFunc()
        {
            try
            {
                string displayMessage = Properties.Resources.PopUpChnagingNormalTypeLongOperation + "\n\n" + Properties.Resources.GenericMessDoYouWishToContinue;
                bool normaLineFlag = false;
                // A changed length adds a second warning to the prompt. normaLineFlag is true only
                // when the length changed and the mode is normal lines. For example, length 5 to 8
                // in normal-lines mode gives true, and the same change in another mode gives
                // false.
                if(MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength != _NormalLinesLength)
                {
                    displayMessage = Properties.Resources.PopUpChnagingNormalTypeLongOperation + "\n\n" + Properties.Resources.PopUpChnagingNormalLineLenghtLongOperation + "\n\n" +Properties.Resources.GenericMessDoYouWishToContinue;
                    if (PointCloudNormalsDisplaySettings == (int)NormalLinesDisplaySettings.NormalLines)
                    {
                        normaLineFlag = true;
                    }
                }

                // The prompt is shown even when neither value changed. Answering No keeps the
                // pending values in the view model only.
                if (MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, displayMessage, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "NormaVizsUpdateFunc", true) == MessageBoxResult.Yes)
                {
                    MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings = (NormalLinesDisplaySettings)PointCloudNormalsDisplaySettings;
                    MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesVizLength = _NormalLinesLength;
                    Mainwindow.TreeModel.UpdateNormalsType(normaLineFlag);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Pass-through flag logged at Warn; nothing else reacts here.
        /// </summary>
        public bool MeasureProMuteSounds
        {
            get
            {
                return MeasureProSetting.MPSettings.MuteSounds;
            }

            set
            {
                MeasureProSetting.MPSettings.MuteSounds = value;
                LogError.logger.Warn("MeasureProMuteSounds set to: " + value.ToString());

                RaisedPropertyChanged("MeasureProMuteSounds");
            }
        }

        public bool CompactModeOnStartupChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.CompactModeOnStartupChecked;
            }

            set
            {
                MeasureProSetting.MPSettings.CompactModeOnStartupChecked = value;
                LogError.logger.Warn("CompactModeOnStartupChecked set to: " + value.ToString());

                RaisedPropertyChanged("CompactModeOnStartupChecked");
            }
        }


        public string PolyWorksEXEDirectorySettings
        {
            get
            {
                return MeasureProSetting.MPSettings.PolyWorksExeLocation;
            }

            set
            {
                MeasureProSetting.MPSettings.PolyWorksExeLocation = value;

                LogError.logger.Warn("PolyWorksEXEDirectorySettings: " + value);

                RaisedPropertyChanged("PolyWorksEXEDirectorySettings");
            }
        }

        private ICommand _PolyWorksEXEDirectoryChooseSettings;
        public ICommand PolyWorksEXEDirectoryChooseSettings
        {
            get
            {
                return _PolyWorksEXEDirectoryChooseSettings;
            }
        }

        /// <summary>
        /// Opens a file dialog that starts at the current executable setting. A cancel gives an
        /// empty string and returns at once.
        /// </summary>
        private void PolyWorksEXEDirectoryChooseSettingsFunc()
        {
            try
            {
                string polyworksExeDirectory = CFileHandle.OpenFileDialogGetFullFileLocation(Resources.PopUpChooseIminspectEXEInsidePolyWorksDirectory, "exe files (*.exe)|*.exe|All files (*.*)|*.*", false, PolyWorksEXEDirectorySettings);
                
                if (string.IsNullOrEmpty(polyworksExeDirectory))
                    return;

                // A typed path that does not exist triggers a message and leaves the stored path
                // unchanged.
                if(!File.Exists(polyworksExeDirectory))
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopUpCouldNotFindPolyWorksiminspectexeChosenDirectoryIs + ": " + polyworksExeDirectory, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.OK, MessageBoxImage.Question, false, "PolyWorksEXEDirectoryChooseSettingsFunc", true);
                    return;
                }

                PolyWorksEXEDirectorySettings = polyworksExeDirectory;

                LogError.logger.Info("PolyWorksEXEDirectorySettings: " + PolyWorksEXEDirectorySettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public string PythonEXEDirectorySettings
        {
            get
            {
                return MeasureProSetting.MPSettings.PythonEXEDirectorySettings;
            }

            set
            {
                MeasureProSetting.MPSettings.PythonEXEDirectorySettings = value;

                LogError.logger.Warn("PythonEXEDirectorySettings: " + value);

                RaisedPropertyChanged("PythonEXEDirectorySettings");
            }
        }

        private ICommand _PythonEXEDirectoryChooseSettings;
        public ICommand PythonEXEDirectoryChooseSettings
        {
            get
            {
                return _PythonEXEDirectoryChooseSettings;
            }
        }

        /// <summary>
        /// Same flow as the PolyWorks picker: cancel returns, a missing file shows a message, and
        /// only an existing file is stored.
        /// </summary>
        private void PythonEXEDirectoryChooseSettingsFunc()
        {
            try
            {
                string pythonExeDirectory = CFileHandle.OpenFileDialogGetFullFileLocation(Resources.PopUpChoosepythonEXEFromInstalledDirectory, "exe files (*.exe)|*.exe|All files (*.*)|*.*", false, PythonEXEDirectorySettings);
                
                if (string.IsNullOrEmpty(pythonExeDirectory))
                    return;

                if (!File.Exists(pythonExeDirectory))
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopUpCouldNotFindPythonExeChosenDirectoryIs + ": " + pythonExeDirectory, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.OK, MessageBoxImage.Question, false, "PythonEXEDirectoryChooseSettingsFunc", true);
                    return;
                }

                PythonEXEDirectorySettings = pythonExeDirectory;

                LogError.logger.Info("PythonEXEDirectorySettings: " + PythonEXEDirectorySettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Boundary calculation flag in the scan parameter settings. Minimum feature size and
        /// sharpness angle below it are stored without range checks.
        /// </summary>
        public bool CalculateBoundaryChecked
        {
            get {
                return MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.CalculateBoundary; 
            }
            set
            {
                MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.CalculateBoundary = value;

                RaisedPropertyChanged("CalculateBoundaryChecked");
                LogError.logger.Debug("CalculateBoundaryChecked: " + value.ToString());
            }
        }

        private string _MinimumFeatureSizeLabel;
        public string MinimumFeatureSizeLabel
        {
            get
            {
                return _MinimumFeatureSizeLabel;
            }

            set
            {
                _MinimumFeatureSizeLabel = value;

                RaisedPropertyChanged("MinimumFeatureSizeLabel");

            }
        }
        public double MinimumFeatureSize
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.MinimumFeatureSize; 
            }
            set
            {
                MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.MinimumFeatureSize = value;

                RaisedPropertyChanged("MinimumFeatureSize");
                LogError.logger.Debug("MinimumFeatureSize: " + value.ToString());
            }
        }
        private string _SharpnessAngleLabel;

        public string SharpnessAngleLabel
        {
            get
            {
                return _SharpnessAngleLabel;
            }

            set
            {
                _SharpnessAngleLabel = value;

                RaisedPropertyChanged("SharpnessAngleLabel");

            }
        }
        public double SharpnessAngle
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.SharpnessAngle; 
            }
            set
            {
                MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.SharpnessAngle = value;

                RaisedPropertyChanged("SharpnessAngle");
                LogError.logger.Debug("SharpnessAngle: " + value.ToString());
            }
        }

        private ICommand _PointCloudDefaultColorButton;
        public ICommand PointCloudDefaultColorButton
        {
            get
            {
                return _PointCloudDefaultColorButton;
            }
        }

        /// <summary>
        /// A field initializer, so it reads the stored default colour before the constructor body
        /// runs. The colour button refreshes it afterwards.
        /// </summary>
        private string _PointCloudDefaultColorTextBox = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudDefaultColor.ToString();
        public string PointCloudDefaultColorTextBox
        {
            get
            {
                return _PointCloudDefaultColorTextBox;
            }

            set
            {
                _PointCloudDefaultColorTextBox = value;

                RaisedPropertyChanged("PointCloudDefaultColorTextBox");
            }
        }

        /// <summary>
        /// Same dialog flow as the background pickers: OK stores the 8-bit RGB default point cloud
        /// colour and refreshes the text. No viewer refresh is done here.
        /// </summary>
        private void PointCloudDefaultColorButtonFunc()
        {
            try
            {
                System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();

                if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                {
                    PointColor pointCloudDefaultColor = new PointColor();
                    pointCloudDefaultColor.SetRGB8Bit(colorDialog.Color.R, colorDialog.Color.G, colorDialog.Color.B);
                    MeasureProSetting.MPSettings.VisualizeSettings.PointCloudDefaultColor = pointCloudDefaultColor;
                    
                    PointCloudDefaultColorTextBox = MeasureProSetting.MPSettings.VisualizeSettings.PointCloudDefaultColor.ToString();
                }
                else
                {
                    LogError.logger.Warn("User Cancelled The Dialog");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Mesh calculation flag. GridInterpolationForMeshChecked reads it to decide whether its
        /// own setter stores anything.
        /// </summary>
        public bool CalculateMeshChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.CalculateMesh;
            }
            set
            {
                MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.CalculateMesh = value;

                RaisedPropertyChanged("CalculateMeshChecked");
                LogError.logger.Debug("CalculateMeshChecked: " + value.ToString());
            }
        }

        /// <summary>
        /// After storing, the laser line display in the visualizer is shown or hidden right away.
        /// </summary>
        public bool DisplayInstrumentLaserLineViz
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.DisplayInstrumentLaserLineInViz = value;

                RaisedPropertyChanged("DisplayInstrumentLaserLineInViz");
                LogError.logger.Debug("DisplayInstrumentLaserLineInViz: " + value.ToString());
                VisualizeUtilities.ShowOrHideLaserLineDisplay(value, "");
            }
        }

        /// <summary>
        /// Stores the flag, then shows or hides the floor in the visualizer immediately.
        /// </summary>
        public bool DisplayFloorInViz
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.DisplayFloorInViz;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.DisplayFloorInViz = value;

                RaisedPropertyChanged("DisplayFloorInViz");
                LogError.logger.Debug("DisplayFloorInViz: " + value.ToString());
                
                VisualizeUtilities.ShowOrHideFloor(value);
            }
        }

        /// <summary>
        /// Reads and writes the border brush in MeasureProSetting.DisplaySettings, not in
        /// MPSettings, so it is outside what OK writes through WriteConfigFileNewVersion here.
        /// </summary>
        public Brush RectangleStrokeBrush
        {
            get
            {
                return MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
            }

            set
            {
                MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;

                RaisedPropertyChanged("RectangleStrokeBrush");
            }
        }

        /// <summary>
        /// The prompt runs inside the setter. On Yes, the tree shows or hides the mesh normals
        /// before the flag is stored.
        /// </summary>
        public bool DisplayMeshNormalsChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.DisplayMeshNormals;
            }
            set
            {
                string displayMessage = Properties.Resources.PopUpMeshNormalsLongOperation+ "\n\n" + Properties.Resources.GenericMessDoYouWishToContinue;

                if (MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, displayMessage, Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "DisplayMeshNormalsChecked", true) == MessageBoxResult.Yes)
                {
                    Mainwindow.TreeModel.ShowOrHideMeshDataNormals(value, null);
                }
                else
                {
                    // On No, the setter returns before storing or notifying, so the stored flag
                    // keeps its old value.
                    return;
                }

                MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.DisplayMeshNormals = value;

                RaisedPropertyChanged("DisplayMeshNormalsChecked");
                LogError.logger.Debug("DisplayMeshNormalsChecked: " + value.ToString());
            }
        }

        /// <summary>
        /// Accepts 0 through 100 inclusive. Values outside that range are ignored without notice.
        /// </summary>
        public int MeshSamplePointsPercent
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.SamplePercentage;
            }
            set
            {
                if (value < 0 || value > 100)
                    return;

                MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.SamplePercentage = value;

                RaisedPropertyChanged("MeshSamplePointsPercent");
                LogError.logger.Debug("MeshSamplePointsPercent: " + value.ToString());
            }
        }

        /// <summary>
        /// The timer is reset after the flag is stored, so SetAutoSaveFrequencyTimer reads the new
        /// state.
        /// </summary>
        public bool AutoSaveEnable
        {
            get
            {
                return MeasureProSetting.MPSettings.AutoSaveEnable;
            }

            set
            {
                MeasureProSetting.MPSettings.AutoSaveEnable = value;
                Mainwindow.SetAutoSaveFrequencyTimer();
                LogError.logger.Info("AutoSaveEnable set to: " + value.ToString());

                RaisedPropertyChanged("AutoSaveEnable");
            }
        }

        /// <summary>
        /// The view binds a string. ToEnumString and ToEnum convert between it and the
        /// AutoSaveFrequency enum, and the timer is reset after storing so the new frequency takes
        /// effect.
        /// </summary>
        public string AutoSaveFrequency
        {
            get
            {
                return MeasureProUtilities.ToEnumString<AutoSaveFrequency>(MeasureProSetting.MPSettings.AutoSaveFreq);
            }

            set
            {
                MeasureProSetting.MPSettings.AutoSaveFreq = MeasureProUtilities.ToEnum<AutoSaveFrequency>(value);
                Mainwindow.SetAutoSaveFrequencyTimer();

                LogError.logger.Info("AutoSaveFrequency set to: " + MeasureProUtilities.ToEnum<AutoSaveFrequency>(value).ToString());

                RaisedPropertyChanged("AutoSaveFrequency");
            }
        }

        private string _PCNormalsSearchRadiusLabel;

        public string PCNormalsSearchRadiusLabel
        {
            get
            {
                return _PCNormalsSearchRadiusLabel;
            }

            set
            {
                _PCNormalsSearchRadiusLabel = value;

                RaisedPropertyChanged("PCNormalsSearchRadiusLabel");

            }
        }

        /// <summary>
        /// Accepts radii from 0 to 100 inclusive, so a value such as 150 is ignored without notice.
        /// </summary>
        public double PCNormalsKDTreeSearchRadius
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.PCNormalCalculationSettings.KDTreeSearchRadius; 
            }
            set
            {
                if (value < 0 || value > 100)
                {
                    return;
                }
                MeasureProSetting.MPSettings.ScanParameterSettings.PCNormalCalculationSettings.KDTreeSearchRadius = value;

                RaisedPropertyChanged("PCNormalsKDTreeSearchRadius");
                LogError.logger.Debug("PCNormalsKDTreeSearchRadius: " + value.ToString());
            }
        }

        /// <summary>
        /// Accepts 0 to 1000 inclusive, although it is typed as a double, so fractional counts are
        /// stored as given.
        /// </summary>
        public double PCNormalsNumberOfNeighbors
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.PCNormalCalculationSettings.NumberOfNeighbors;
            }
            set
            {
                if (value < 0 || value > 1000)
                {
                    return;
                }
                MeasureProSetting.MPSettings.ScanParameterSettings.PCNormalCalculationSettings.NumberOfNeighbors = value;

                RaisedPropertyChanged("PCNormalsNumberOfNeighbors");
                LogError.logger.Debug("PCNormalsNumberOfNeighbors: " + value.ToString());
            }
        }

        private string _MeshSearchRadiusLabel;

        public string MeshSearchRadiusLabel
        {
            get
            {
                return _MeshSearchRadiusLabel;
            }

            set
            {
                _MeshSearchRadiusLabel = value;

                RaisedPropertyChanged("MeshSearchRadiusLabel");

            }
        }

        /// <summary>
        /// Mesh search radius, with the same 0–100 inclusive rule as the point-cloud radius.
        /// </summary>
        public double MeshKDTreeSearchRadius
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.KDTreeSearchRadius; 
            }
            set
            {
                if (value < 0 || value > 100)
                {
                    return;
                }
                MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.KDTreeSearchRadius = value;

                RaisedPropertyChanged("MeshKDTreeSearchRadius");
                LogError.logger.Debug("MeshKDTreeSearchRadius: " + value.ToString());
            }
        }

        /// <summary>
        /// Mesh neighbour count, with the same 0–1000 inclusive rule.
        /// </summary>
        public double MeshNumberOfNeighbors
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.NumberOfNeighbors;
            }
            set
            {
                if (value < 0 || value > 1000)
                {
                    return;
                }
                MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.NumberOfNeighbors = value;

                RaisedPropertyChanged("MeshNumberOfNeighbors");
                LogError.logger.Debug("MeshNumberOfNeighbors: " + value.ToString());
            }
        }

        /// <summary>
        /// Starts as Visible, the zero value of Visibility, until something sets it.
        /// </summary>
        private Visibility _GridForMeshGroupBoxVisibility;

        public Visibility GridForMeshGroupBoxVisibility
        {
            get
            {
                return _GridForMeshGroupBoxVisibility;
            }
            set
            {
                _GridForMeshGroupBoxVisibility = value;
                RaisedPropertyChanged("GridForMeshGroupBoxVisibility");
            }
        }

        public bool CalculateGridForMeshChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.CalculateGridForMesh;
            }
            set
            {
                MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.CalculateGridForMesh = value;

                RaisedPropertyChanged("CalculateGridForMeshChecked");
                LogError.logger.Debug("CalculateGridForMeshChecked: " + value.ToString());
            }
        }

        /// <summary>
        /// Stored only while CalculateMeshChecked is true. Otherwise the value is dropped without
        /// storing or notifying, and the grid interpolation flag keeps its old value.
        /// </summary>
        public bool GridInterpolationForMeshChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.GridInterpolate;
            }
            set
            {
                if (CalculateMeshChecked)
                {
                    MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.GridInterpolate = value;
                    RaisedPropertyChanged("GridInterpolationForMeshChecked");
                    LogError.logger.Debug("GridInterpolationForMeshChecked: " + value.ToString());
                }
            }
        }

        /// <summary>
        /// Accepts cell sizes from 0 to 100 inclusive.
        /// </summary>
        public double GridCellSize
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.GridCellSize;
            }
            set
            {
                if (value < 0 || value > 100)
                {
                    return;
                }
                MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.GridCellSize = value;

                RaisedPropertyChanged("GridCellSize");
                LogError.logger.Debug("GridCellSize: " + value.ToString());
            }
        }

        private string _GridSearchRadiusLabel;

        public string GridSearchRadiusLabel
        {
            get
            {
                return _GridSearchRadiusLabel;
            }

            set
            {
                _GridSearchRadiusLabel = value;

                RaisedPropertyChanged("GridSearchRadiusLabel");

            }
        }

        /// <summary>
        /// Accepts 0 to 1000 inclusive, a wider range than the 0–100 point-cloud and mesh radii.
        /// </summary>
        public double GridSearchRadius
        {
            get
            {
                return MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.GridSearchRadius; 
            }
            set
            {
                if (value < 0 || value > 1000)
                {
                    return;
                }
                MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.GridSearchRadius = value;

                RaisedPropertyChanged("GridSearchRadius");
                LogError.logger.Debug("GridSearchRadius: " + value.ToString());
            }
        }

        /// <summary>
        /// Set to Visible in the constructor, so the language choice is shown.
        /// </summary>
        private Visibility _LangaugeSelectionVisibility;

        public Visibility LangaugeSelectionVisibility
        {
            get
            {
                return _LangaugeSelectionVisibility;
            }

            set
            {
                try
                {
                    _LangaugeSelectionVisibility = value;

                    RaisedPropertyChanged("LangaugeSelectionVisibility");
                }
                catch(Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }

        public int LangauageSelected
        {
            get
            {
                return (int)MeasureProSetting.MPSettings.MPLanguage;
            }

            set
            {
                try
                {
                    // Reselecting the current language returns early, so the restart notice
                    // appears only on a real change.
                    if((int)MeasureProSetting.MPSettings.MPLanguage == value)
                        return;

                    // The message only informs the user, with an OK button, and the new language
                    // is stored whatever is clicked. It takes effect after a restart.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpARestartOfMeasureProIsRequiredForTheLanguageChngeToBeAppliedSelectedNewLanguage + " " + ((MPLanguage)value).ToString(), Properties.Resources.PopUpMeasureProSettingsHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "LangauageSelected", true);
                    MeasureProSetting.MPSettings.MPLanguage = (MPLanguage)value;

                    LogError.logger.Info("LangauageSelected: "+value.ToString()+". MPLanguage: " + MeasureProSetting.MPSettings.MPLanguage.ToString());


                    RaisedPropertyChanged("LangauageSelected");
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
        }

        public bool AutoExtractFeaturesChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.CADImportSettings.AutoExtractFeatures; 
            }
            set
            {
                MeasureProSetting.MPSettings.CADImportSettings.AutoExtractFeatures = value;

                RaisedPropertyChanged("AutoExtractFeaturesChecked");
                LogError.logger.Debug("AutoExtractFeatures: " + value.ToString());
            }
        }

        public bool ExtractTessellationChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.CADImportSettings.ExtractTessellation;
            }
            set
            {
                MeasureProSetting.MPSettings.CADImportSettings.ExtractTessellation = value;

                RaisedPropertyChanged("ExtractTessellationChecked");
                LogError.logger.Debug("ExtractTessellation: " + value.ToString());
            }
        }

        /// <summary>
        /// Chord lengths from 0 to 1000 inclusive are stored, and anything else is ignored.
        /// </summary>
        public double TessellationChordLength
        {
            get
            {
                return MeasureProSetting.MPSettings.CADImportSettings.TessellationChordLength;
            }
            set
            {
                if (value < 0 || value > 1000)
                {
                    return;
                }
                MeasureProSetting.MPSettings.CADImportSettings.TessellationChordLength = value;
                RaisedPropertyChanged("TessellationChordLength");
                LogError.logger.Debug("TessellationChordLength: " + value.ToString());
            }
        }

        public bool SaveVisualizerCameraLocationWithProject
        {
            get
            {
                return MeasureProSetting.MPSettings.VisualizeSettings.SaveVisualizerCameraLocationWithProject;
            }

            set
            {
                MeasureProSetting.MPSettings.VisualizeSettings.SaveVisualizerCameraLocationWithProject = value;
                RaisedPropertyChanged("SaveVisualizerCameraLocationWithProject");
                LogError.logger.Debug("SaveVisualizerCameraLocationWithProject: " + value.ToString());
            }
        }

        /// <summary>
        /// Feature normal vector display flag. Nothing is redrawn here.
        /// </summary>
        public bool ShowFeatureNormalsInVizChecked
        {
            get
            {
                return MeasureProSetting.MPSettings.FeatureProperties.DisplayNormalVectorViz;
            }
            set
            {
                MeasureProSetting.MPSettings.FeatureProperties.DisplayNormalVectorViz = value;
                RaisedPropertyChanged("ShowFeatureNormalsInVizChecked");
                LogError.logger.Debug("ShowFeatureNormalsInVizChecked: " + value.ToString());
            }
        }

        #endregion
    }
}
