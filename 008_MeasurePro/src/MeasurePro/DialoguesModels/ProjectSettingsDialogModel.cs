/*
 * Backs a project settings dialog. It copies two temp directory paths, a retain-previous-project
 * flag and a retention choice for each data category out of the shared
 * MeasureProSetting.MPSettings into bindable properties, then writes them back when OnClickOk is
 * called. On load, each category's NewProjectDataRetentionEnum value is split into a Nominal and a
 * Measured checkbox flag, and on OK the two flags are combined into one enum value again. Two
 * commands open a directory picker to replace either path. The Device Position and Instrument
 * Nominal setters stop Device Position from being kept nominally without Instrument. The
 * constructor, Initialize, both picker handlers and OnClickOk catch and log exceptions instead of
 * throwing them.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows.Input;
using System.Windows.Media;
using API.Globals;
using System.Windows;
using MeasurePro.Models;
using System.Reflection;
using MeasurePro.Utilities;
using static MeasurePro.Utilities.MeasureProUtilities;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// ModelView Classes for the <see cref="ProjectSettingsDialog"/>
    /// </summary>
    public class ProjectSettingsDialogModel : WithNotification
    {
        #region Fields

        /// <summary>
        /// Directory for unsaved projects. Initialize fills it from settings, and it goes back into
        /// settings only in OnClickOk.
        /// </summary>
        private string _TempSaveLocDirectoryTextBox;
        /// <summary>
        /// Directory for new projects. Unlike the field above, its property setter also writes the
        /// value into settings straight away.
        /// </summary>
        private string _TempNewProjectSaveLocDirectoryTextBox;
        /// <summary>
        /// Mirrors RetainDataFromPreviousProject of the retention policy. It is loaded in
        /// Initialize and written back in OnClickOk.
        /// </summary>
        private bool _RetainProjectChecked;
        /// <summary>
        /// Visibility of the Nominal checkboxes. Initialize sets it to Visible.
        /// </summary>
        private Visibility _NominalCheckboxVisibility;
        /// <summary>
        /// Visibility of the Measured checkboxes. Initialize sets it to Collapsed, so they start
        /// out hidden.
        /// </summary>
        private Visibility _MeasuredCheckboxVisibility;
        /// <summary>
        /// Command for the unsaved-project directory picker. It stays null until Initialize reaches
        /// its creation step.
        /// </summary>
        private DelegateCommand _TempSaveLocDirectoryDirectoryChooseButton;
        /// <summary>
        /// Command for the new-project directory picker. It is created alongside the first command
        /// and is null before that point.
        /// </summary>
        private DelegateCommand _TempNewProjectSaveLocDirectoryDirectoryChooseButton;
        /// <summary>
        /// Each data category has a Nominal and a Measured flag. Initialize derives the pair from
        /// one enum value, and OnClickOk folds the pair back into one value.
        /// </summary>
        private bool _PointCloudsNominalChecked;
        private bool _PointCloudsMeasuredChecked;
        private bool _PointFeatureNominalChecked;
        private bool _PointFeatureMeasuredChecked;
        private bool _FeatureNominalChecked;
        private bool _FeatureMeasuredChecked;
        private bool _DevicePositionNominalChecked;
        private bool _DevicePositionMeasuredChecked;
        private bool _InstrumentNominalChecked;
        private bool _InstrumentMeasuredChecked;
        private bool _SupportingInstrumentNominalChecked;
        private bool _SupportingInstrumentMeasuredChecked;
        private bool _LADARPathNominalChecked;
        private bool _LADARPathMeasuredChecked;
        private bool _AlignmentNominalChecked;
        private bool _AlignmentMeasuredChecked;
        private bool _CADNominalChecked;
        private bool _CADMeasuredChecked;
        private bool _RelationShipNominalChecked;
        private bool _RelationShipMeasuredChecked;
        /// <summary>
        /// Policy taken from the shared settings in the constructor. Initialize reads the retain
        /// flag and each category's value from it, and OnClickOk writes category values back into
        /// it.
        /// </summary>
        private NewProjectRetentionPolicy NewProjectRetentionPolicy { get; set; }

        #endregion

        #region Constructors

        /// <summary>
        /// Constructor for <see cref="ProjectSettingsDialogModel"/>
        /// </summary>
        public ProjectSettingsDialogModel()
        {
            // Any failure while reading settings is caught below, so construction itself never
            // throws.
            try
            {
                // This has to be set before Initialize runs, because every lookup there goes
                // through this policy. If it were null, the first access would throw, be logged,
                // and leave the properties at their defaults.
                NewProjectRetentionPolicy = MeasureProSetting.MPSettings.NewProjectRetentionPolicy;
                Initialize();
            }
            catch (Exception ex)
            {
                // The error is logged and not rethrown, so the model is still created, holding
                // whatever values were set before the failure.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Method to initialize to initialize parameters needed in <see cref="ProjectSettingsDialogModel"/>
        /// </summary>
        private void Initialize()
        {
            try
            {
                // Only the Nominal checkboxes start visible. The Measured ones are collapsed, and
                // nothing in this class changes either visibility afterwards.
                NominalCheckboxVisibility = Visibility.Visible;
                MeasuredCheckboxVisibility = Visibility.Collapsed;

                // Setting these through their properties, not their fields, raises change
                // notifications for the initial values.
                RetainProjectChecked = NewProjectRetentionPolicy.RetainDataFromPreviousProject;
                // This path and the next come straight from the shared settings. The picker
                // commands can replace them later.
                TempSaveLocDirectoryTextBox = MeasureProSetting.MPSettings.MeasureProTempDirectory;
                // Assigning through this property also writes the same value back into
                // MeasureProNewProjectDirectory, which is harmless here because the value is
                // unchanged.
                TempNewProjectSaveLocDirectoryTextBox = MeasureProSetting.MPSettings.MeasureProNewProjectDirectory;

                // Both commands wrap private handlers that take no parameters. The public ICommand
                // properties only return these instances.
                _TempSaveLocDirectoryDirectoryChooseButton = new DelegateCommand(TempSaveLocDirectoryDirectoryChooseButtonFunc);
                _TempNewProjectSaveLocDirectoryDirectoryChooseButton = new DelegateCommand(TempNewProjectSaveLocDirectoryDirectoryChooseButtonFunc);

                // Both flags are cleared before the lookup so that any value other than the three
                // handled ones leaves both unchecked. For example, Nominal checks only Nominal,
                // NominalAndMeasured checks both, and Measured checks only Measured.
                PointCloudsNominalChecked = false;
                PointCloudsMeasuredChecked = false;
                // The string keys here must match the ones OnClickOk writes. A key missing from
                // the collection makes the lookup throw, and the catch below then skips every
                // later category.
                NewProjectDataRetentionEnum currentPointCloudsRetentionData = NewProjectRetentionPolicy.NewProjectRetentionData["PointClouds"];
                if(currentPointCloudsRetentionData == NewProjectDataRetentionEnum.Nominal)
                {
                    PointCloudsNominalChecked = true;
                }
                else if (currentPointCloudsRetentionData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    PointCloudsNominalChecked = true;
                    PointCloudsMeasuredChecked = true;
                }
                else if (currentPointCloudsRetentionData == NewProjectDataRetentionEnum.Measured)
                {
                    PointCloudsMeasuredChecked = true;
                }

                // Point features are stored under the key "Points", not a name matching these
                // properties.
                PointFeatureNominalChecked = false;
                PointFeatureMeasuredChecked = false;
                // Same split as for point clouds: Nominal maps to the Nominal flag, Measured to
                // the Measured flag, and NominalAndMeasured to both.
                NewProjectDataRetentionEnum currentPointFeatureRetentionData = NewProjectRetentionPolicy.NewProjectRetentionData["Points"];
                if (currentPointFeatureRetentionData == NewProjectDataRetentionEnum.Nominal)
                {
                    PointFeatureNominalChecked = true;
                }
                else if (currentPointFeatureRetentionData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    PointFeatureNominalChecked = true;
                    PointFeatureMeasuredChecked = true;
                }
                else if (currentPointFeatureRetentionData == NewProjectDataRetentionEnum.Measured)
                {
                    PointFeatureMeasuredChecked = true;
                }

                // Features use the key "Features" and the same three-way split into two flags.
                FeatureNominalChecked = false;
                FeatureMeasuredChecked = false;
                NewProjectDataRetentionEnum currentFeatureRetentionData = NewProjectRetentionPolicy.NewProjectRetentionData["Features"];
                if (currentFeatureRetentionData == NewProjectDataRetentionEnum.Nominal)
                {
                    FeatureNominalChecked = true;
                }
                else if (currentFeatureRetentionData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    FeatureNominalChecked = true;
                    FeatureMeasuredChecked = true;
                }
                else if (currentFeatureRetentionData == NewProjectDataRetentionEnum.Measured)
                {
                    FeatureMeasuredChecked = true;
                }

                // Instrument has to be loaded before Device Position. The
                // DevicePositionNominalChecked setter checks InstrumentNominalChecked, so
                // reversing the order would show the warning and clear Device Position Nominal
                // even for a saved policy that keeps both nominally. Clearing Instrument here
                // shows no warning, because Device Position Nominal is still false at this point.
                InstrumentNominalChecked = false;
                InstrumentMeasuredChecked = false;
                // If the saved value is Nominal or NominalAndMeasured, the next assignment sets
                // Instrument Nominal to true before Device Position is examined.
                NewProjectDataRetentionEnum currentInstrumentData = NewProjectRetentionPolicy.NewProjectRetentionData["Instrument"];
                if (currentInstrumentData == NewProjectDataRetentionEnum.Nominal)
                {
                    InstrumentNominalChecked = true;
                }
                else if (currentInstrumentData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    InstrumentNominalChecked = true;
                    InstrumentMeasuredChecked = true;
                }
                else if (currentInstrumentData == NewProjectDataRetentionEnum.Measured)
                {
                    InstrumentMeasuredChecked = true;
                }

                // Supporting Instrument has no link to Device Position here; only the main
                // Instrument flag is checked by the Device Position setter.
                SupportingInstrumentNominalChecked = false;
                SupportingInstrumentMeasuredChecked = false;
                NewProjectDataRetentionEnum currentSupportingInstrumentData = NewProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"];
                if (currentSupportingInstrumentData == NewProjectDataRetentionEnum.Nominal)
                {
                    SupportingInstrumentNominalChecked = true;
                }
                else if (currentSupportingInstrumentData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    SupportingInstrumentNominalChecked = true;
                    SupportingInstrumentMeasuredChecked = true;
                }
                else if (currentSupportingInstrumentData == NewProjectDataRetentionEnum.Measured)
                {
                    SupportingInstrumentMeasuredChecked = true;
                }

                // When this runs, Instrument is already loaded. If the saved policy has Device
                // Position Nominal but Instrument is not nominal, the setter shows the message box
                // and leaves Device Position Nominal unchecked.
                DevicePositionNominalChecked = false;
                DevicePositionMeasuredChecked = false;
                NewProjectDataRetentionEnum currentDevicePositionData = NewProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"];
                if (currentDevicePositionData == NewProjectDataRetentionEnum.Nominal)
                {
                    // This assignment goes through the checking setter, so whether it sticks
                    // depends on InstrumentNominalChecked.
                    DevicePositionNominalChecked = true;
                }
                else if (currentDevicePositionData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    DevicePositionNominalChecked = true;
                    DevicePositionMeasuredChecked = true;
                }
                else if (currentDevicePositionData == NewProjectDataRetentionEnum.Measured)
                {
                    DevicePositionMeasuredChecked = true;
                }

                // LADAR paths are stored under the key "LDPaths".
                LADARPathNominalChecked = false;
                LADARPathMeasuredChecked = false;
                NewProjectDataRetentionEnum currentLADARPathData = NewProjectRetentionPolicy.NewProjectRetentionData["LDPaths"];
                if (currentLADARPathData == NewProjectDataRetentionEnum.Nominal)
                {
                    LADARPathNominalChecked = true;
                }
                else if (currentLADARPathData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    LADARPathNominalChecked = true;
                    LADARPathMeasuredChecked = true;
                }
                else if (currentLADARPathData == NewProjectDataRetentionEnum.Measured)
                {
                    LADARPathMeasuredChecked = true;
                }

                // Alignments, CAD and Relationships follow the same pattern, using the keys
                // "Alignments", "CAD" and "Relationships".
                AlignmentNominalChecked = false;
                AlignmentMeasuredChecked = false;
                NewProjectDataRetentionEnum currentAlignmentData = NewProjectRetentionPolicy.NewProjectRetentionData["Alignments"];
                if (currentAlignmentData == NewProjectDataRetentionEnum.Nominal)
                {
                    AlignmentNominalChecked = true;
                }
                else if (currentAlignmentData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    AlignmentNominalChecked = true;
                    AlignmentMeasuredChecked = true;
                }
                else if (currentAlignmentData == NewProjectDataRetentionEnum.Measured)
                {
                    AlignmentMeasuredChecked = true;
                }

                CADNominalChecked = false;
                CADMeasuredChecked = false;
                NewProjectDataRetentionEnum currentCADData = NewProjectRetentionPolicy.NewProjectRetentionData["CAD"];
                if (currentCADData == NewProjectDataRetentionEnum.Nominal)
                {
                    CADNominalChecked = true;
                }
                else if (currentCADData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    CADNominalChecked = true;
                    CADMeasuredChecked = true;
                }
                else if (currentCADData == NewProjectDataRetentionEnum.Measured)
                {
                    CADMeasuredChecked = true;
                }

                RelationShipNominalChecked = false;
                RelationShipMeasuredChecked = false;
                NewProjectDataRetentionEnum currentRelationshipData = NewProjectRetentionPolicy.NewProjectRetentionData["Relationships"];
                if (currentRelationshipData == NewProjectDataRetentionEnum.Nominal)
                {
                    RelationShipNominalChecked = true;
                }
                else if (currentRelationshipData == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    RelationShipNominalChecked = true;
                    RelationShipMeasuredChecked = true;
                }
                else if (currentRelationshipData == NewProjectDataRetentionEnum.Measured)
                {
                    RelationShipMeasuredChecked = true;
                }
            }
            catch (Exception ex)
            {
                // A failed lookup stops the method at that category. Every category after it keeps
                // its default false flags, and a failure before the command step leaves both
                // commands null.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Run by the TempSaveLocDirectoryDirectoryChooseButton command. It only updates the bound
        /// path; settings are not changed until OnClickOk.
        /// </summary>
        private void TempSaveLocDirectoryDirectoryChooseButtonFunc()
        {
            try
            {
                // Asks the user for a directory, passing a prompt from the resource file. A null
                // or empty result is treated as no selection.
                string tempDirectory = CFileHandle.GetSaveDirectory(MeasurePro.Properties.Resources.PopUpChooseDirectoryToSaveUnsavedProjects);

                //  Check to make sure the user actually selected a directory
                if (!string.IsNullOrEmpty(tempDirectory))
                {
                    // Through the property, this raises a change notification so the bound text
                    // box shows the new path.
                    TempSaveLocDirectoryTextBox = tempDirectory;
                    LogError.logger.Info("New Temp Directory: " + TempSaveLocDirectoryTextBox);
                }
                else
                {
                    // On no selection, the path is left as it was, and the log records the current
                    // value after the resource message.
                    LogError.logger.Info(MeasurePro.Properties.Resources.PopUpTempDirectoryNotUpdatedBecauseUserDidntSelectADirectory + TempSaveLocDirectoryTextBox);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Run by the TempNewProjectSaveLocDirectoryDirectoryChooseButton command. Unlike the
        /// handler above, a chosen path reaches settings at once through the property setter.
        /// </summary>
        private void TempNewProjectSaveLocDirectoryDirectoryChooseButtonFunc()
        {
            try
            {
                // Uses the same picker as the unsaved-project handler, with its own prompt. A null
                // or empty result means nothing was chosen.
                string tempNewProjectDirectory = CFileHandle.GetSaveDirectory(MeasurePro.Properties.Resources.PopUpChooseDirectoryToSaveNewProjectsTemporarily);

                //  Check to make sure the user actually selected a directory
                if (!string.IsNullOrEmpty(tempNewProjectDirectory))
                {
                    // This setter also stores the path in
                    // MeasureProSetting.MPSettings.MeasureProNewProjectDirectory, before OnClickOk
                    // is ever called.
                    TempNewProjectSaveLocDirectoryTextBox = tempNewProjectDirectory;
                    LogError.logger.Info("New Temp Directory For New Projects: " + TempNewProjectSaveLocDirectoryTextBox);
                }
                else
                {
                    // The existing path is kept and logged after the fixed message text.
                    LogError.logger.Info("Temp Directory For New Projects Not Updated Because User Didn't Select A Directory " + TempNewProjectSaveLocDirectoryTextBox);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Public Methods

        /// <summary>
        /// Method called when user clicked on Ok button in <see cref="ProjectSettingsDialog"/>
        /// </summary>
        public void OnClickOk()
        {
            // Nothing is rolled back on failure. Any assignments made before an exception keep
            // their new values in settings.
            try
            {
                // Both paths are copied from the bound properties. The new-project path may
                // already equal this value because its setter writes through.
                MeasureProSetting.MPSettings.MeasureProTempDirectory = TempSaveLocDirectoryTextBox; //  Client temp project directory
                MeasureProSetting.MPSettings.MeasureProNewProjectDirectory = TempNewProjectSaveLocDirectoryTextBox; //  Client temp new project directory
                // The retain flag is written through MPSettings.NewProjectRetentionPolicy, while
                // the category values below go through the NewProjectRetentionPolicy property
                // captured in the constructor.
                MeasureProSetting.MPSettings.NewProjectRetentionPolicy.RetainDataFromPreviousProject = RetainProjectChecked; //  Whether client wants to reuse previous project data or not

                // The two flags are folded back into one value. For example, Nominal true and
                // Measured false gives Nominal, both true gives NominalAndMeasured, and both false
                // gives None.
                if (PointCloudsNominalChecked && PointCloudsMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["PointClouds"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (PointCloudsNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["PointClouds"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (PointCloudsMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["PointClouds"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["PointClouds"] = NewProjectDataRetentionEnum.None;
                }

                // Point features are written back under "Points", the same key Initialize read
                // them from.
                if (PointFeatureNominalChecked && PointFeatureMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Points"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (PointFeatureNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Points"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (PointFeatureMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Points"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Points"] = NewProjectDataRetentionEnum.None;
                }

                if (FeatureNominalChecked && FeatureMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Features"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (FeatureNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Features"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (FeatureMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Features"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Features"] = NewProjectDataRetentionEnum.None;
                }

                // Device Position is written from the flags as they are. Any change made through
                // the setters keeps Device Position Nominal true only while Instrument Nominal is
                // true.
                if (DevicePositionNominalChecked && DevicePositionMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (DevicePositionNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (DevicePositionMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] = NewProjectDataRetentionEnum.None;
                }

                // Instrument and Supporting Instrument are written independently, with the same
                // four-way mapping.
                if (InstrumentNominalChecked && InstrumentMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Instrument"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (InstrumentNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Instrument"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (InstrumentMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Instrument"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Instrument"] = NewProjectDataRetentionEnum.None;
                }

                if (SupportingInstrumentNominalChecked && SupportingInstrumentMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (SupportingInstrumentNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (SupportingInstrumentMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"] = NewProjectDataRetentionEnum.None;
                }

                // LADAR paths go back under "LDPaths" to match the load step.
                if (LADARPathNominalChecked && LADARPathMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["LDPaths"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (LADARPathNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["LDPaths"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (LADARPathMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["LDPaths"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["LDPaths"] = NewProjectDataRetentionEnum.None;
                }

                if (AlignmentNominalChecked && AlignmentMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Alignments"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (AlignmentNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Alignments"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (AlignmentMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Alignments"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Alignments"] = NewProjectDataRetentionEnum.None;
                }

                if (CADNominalChecked && CADMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["CAD"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (CADNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["CAD"] = NewProjectDataRetentionEnum.Nominal;
                }
                else if (CADMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["CAD"] = NewProjectDataRetentionEnum.Measured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["CAD"] = NewProjectDataRetentionEnum.None;
                }

                if (RelationShipNominalChecked && RelationShipMeasuredChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Relationships"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else if (RelationShipNominalChecked)
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Relationships"] = NewProjectDataRetentionEnum.NominalAndMeasured;
                }
                else
                {
                    NewProjectRetentionPolicy.NewProjectRetentionData["Relationships"] = NewProjectDataRetentionEnum.None;
                }
            }
            catch (Exception ex)
            {
                // Only logged, so the dialog's caller has no signal that some values may not have
                // been saved.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Properties

        /// <summary>
        /// Property for Temp Directory for when project is unsaved 
        /// </summary>
        public string TempSaveLocDirectoryTextBox
        {
            // This property and the ones below are plain field wrappers that raise a change
            // notification after each assignment.
            get { return _TempSaveLocDirectoryTextBox; }
            set
            {
                _TempSaveLocDirectoryTextBox = value;
                // The value is not compared first, so the notification is raised even when it is
                // unchanged.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for Temp Directory for when new project is made (not unsaved)
        /// </summary>
        public string TempNewProjectSaveLocDirectoryTextBox
        {
            get { return _TempNewProjectSaveLocDirectoryTextBox; }
            set
            {
                _TempNewProjectSaveLocDirectoryTextBox = value;
                // This write-through to settings is the only setter here, apart from
                // RectangleStrokeBrush, that changes shared settings directly.
                MeasureProSetting.MPSettings.MeasureProNewProjectDirectory = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not to save previous data after creating new project
        /// </summary>
        public bool RetainProjectChecked
        {
            // Holds the checkbox state only. OnClickOk copies it into
            // RetainDataFromPreviousProject.
            get { return _RetainProjectChecked; }
            set
            {
                _RetainProjectChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be visible in settings dialog window
        /// </summary>
        public Visibility NominalCheckboxVisibility
        {
            get
            {
                // Initialize sets this to Visible, and nothing else in this class assigns it.
                return _NominalCheckboxVisibility;
            }
            set
            {
                _NominalCheckboxVisibility = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measuered checkbox should be visible in settings dialog window
        /// </summary>
        public Visibility MeasuredCheckboxVisibility
        {
            get
            {
                // Initialize sets this to Collapsed, and nothing else in this class assigns it.
                return _MeasuredCheckboxVisibility;
            }
            set
            {
                _MeasuredCheckboxVisibility = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Command to open Temp Directory folder for when project is unsaved
        /// </summary>
        public ICommand TempSaveLocDirectoryDirectoryChooseButton
        {
            get
            {
                // Returns the command built in Initialize. It is null if Initialize failed before
                // creating it.
                return _TempSaveLocDirectoryDirectoryChooseButton;
            }
        }

        /// <summary>
        /// Command to open Temp Directory folder for when new project is created (not unsaved)
        /// </summary>
        public ICommand TempNewProjectSaveLocDirectoryDirectoryChooseButton
        {
            get
            {
                // Same as above, for the new-project directory picker.
                return _TempNewProjectSaveLocDirectoryDirectoryChooseButton;
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Point Cloud
        /// </summary>
        public bool PointCloudsNominalChecked
        {
            // Initialize sets this from the PointClouds policy value, and OnClickOk reads it back.
            get { return _PointCloudsNominalChecked; }
            set
            {
                _PointCloudsNominalChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Point Cloud
        /// </summary>
        public bool PointCloudsMeasuredChecked
        {
            get { return _PointCloudsMeasuredChecked; }
            set
            {
                _PointCloudsMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Point Feature
        /// </summary>
        public bool PointFeatureNominalChecked
        {
            get { return _PointFeatureNominalChecked; }
            set
            {
                _PointFeatureNominalChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Point Feature
        /// </summary>
        public bool PointFeatureMeasuredChecked
        {
            get { return _PointFeatureMeasuredChecked; }
            set
            {
                _PointFeatureMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Features
        /// </summary>
        public bool FeatureNominalChecked
        {
            get { return _FeatureNominalChecked; }
            set
            {
                _FeatureNominalChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Features
        /// </summary>
        public bool FeatureMeasuredChecked
        {
            get { return _FeatureMeasuredChecked; }
            set
            {
                _FeatureMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Device Position
        /// </summary>
        public bool DevicePositionNominalChecked
        {
            get { return _DevicePositionNominalChecked; }
            set
            {
                // The field is assigned first, so the check below sees the requested value.
                _DevicePositionNominalChecked = value;

                // Rule: Device Position cannot be Nominal unless Instrument is Nominal. Checking
                // the box while Instrument Nominal is false shows the message and undoes the
                // check.
                if (_DevicePositionNominalChecked && !InstrumentNominalChecked)
                {
                    // Inside a property setter, MethodBase.GetCurrentMethod().Name gives the
                    // accessor name, for example set_DevicePositionNominalChecked.
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCannotRetainDevicePositionWithoutRetainingInstruments, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(DevicePositionNominalChecked), true);
                    // The revert writes the field directly, not the property, so the setter is not
                    // run again. The notification below then reports the reverted false value.
                    _DevicePositionNominalChecked = false;
                }

                // This runs whether or not the value was reverted, so a bound checkbox is told to
                // show the final state.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Device Position
        /// </summary>
        public bool DevicePositionMeasuredChecked
        {
            get { return _DevicePositionMeasuredChecked; }
            set
            {
                _DevicePositionMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Instrument
        /// </summary>
        public bool InstrumentNominalChecked
        {
            get { return _InstrumentNominalChecked; }
            set
            {
                // Assigned before the check, so clearing Instrument Nominal is first applied and
                // then undone if needed.
                _InstrumentNominalChecked = value;

                // The other half of the same rule: clearing Instrument Nominal while Device
                // Position Nominal is true is refused. For example, Device true and Instrument set
                // to false gives a message, and Instrument goes back to true.
                if (DevicePositionNominalChecked && !_InstrumentNominalChecked)
                {
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpCannotRetainDevicePositionWithoutRetainingInstruments, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(InstrumentNominalChecked), true);
                    // Set on the field to avoid running this setter again. The notification that
                    // follows reports true.
                    _InstrumentNominalChecked = true;
                }

                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Instrument
        /// </summary>
        public bool InstrumentMeasuredChecked
        {
            get { return _InstrumentMeasuredChecked; }
            set
            {
                _InstrumentMeasuredChecked = value;
                // Instrument Measured has no link to Device Position. Only the Nominal pair is
                // checked.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Supporting Instrument
        /// </summary>
        public bool SupportingInstrumentNominalChecked
        {
            get { return _SupportingInstrumentNominalChecked; }
            set
            {
                _SupportingInstrumentNominalChecked = value;
                // Supporting Instrument flags carry no cross-checks, unlike Instrument.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Supporting Instrument
        /// </summary>
        public bool SupportingInstrumentMeasuredChecked
        {
            get { return _SupportingInstrumentMeasuredChecked; }
            set
           {
                _SupportingInstrumentMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for LADAR Path
        /// </summary>
        public bool LADARPathNominalChecked
        {
            get { return _LADARPathNominalChecked; }
            set
            {
                _LADARPathNominalChecked = value;
                // LADAR path flags map to the "LDPaths" key in Initialize and OnClickOk.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for LADAR Path
        /// </summary>
        public bool LADARPathMeasuredChecked
        {
            get { return _LADARPathMeasuredChecked; }
            set
            {
                _LADARPathMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Alignment
        /// </summary>
        public bool AlignmentNominalChecked
        {
            get { return _AlignmentNominalChecked; }
            set
            {
                _AlignmentNominalChecked = value;
                // Alignment flags map to the "Alignments" key.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Alignment
        /// </summary>
        public bool AlignmentMeasuredChecked
        {
            get { return _AlignmentMeasuredChecked; }
            set
            {
                _AlignmentMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for CAD
        /// </summary>
        public bool CADNominalChecked
        {
            get { return _CADNominalChecked; }
            set
            {
                _CADNominalChecked = value;
                // CAD flags map to the "CAD" key.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for CAD
        /// </summary>
        public bool CADMeasuredChecked
        {
            get { return _CADMeasuredChecked; }
            set
            {
                _CADMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Nominal checkbox should be checked for Relationship
        /// </summary>
        public bool RelationShipNominalChecked
        {
            get { return _RelationShipNominalChecked; }
            set
            {
                _RelationShipNominalChecked = value;
                // Relationship flags map to the "Relationships" key.
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for whether or not Measured checkbox should be checked for Relationship
        /// </summary>
        public bool RelationShipMeasuredChecked
        {
            get { return _RelationShipMeasuredChecked; }
            set
            {
                _RelationShipMeasuredChecked = value;
                RaisedPropertyChanged();
            }
        }

        /// <summary>
        /// Property for border stroke of the rectangle background in Settings dialog window
        /// </summary>
        public Brush RectangleStrokeBrush
        {
            get
            {
                // There is no backing field. The brush is read from and written to the shared
                // DisplaySettings, so a change here applies to any other code that reads that
                // setting.
                return MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
            }
            set
            {
                // The change is stored at once, not in OnClickOk, and then notified.
                MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;
                RaisedPropertyChanged();
            }
        }

        #endregion
    }
}
