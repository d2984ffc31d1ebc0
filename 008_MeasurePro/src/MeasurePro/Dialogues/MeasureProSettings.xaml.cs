/*
 * Hosts the MeasurePro settings dialog, whose controls bind to a MeasureProSettingsViewModel set
 * as the DataContext. The constructor fills the PolyWorks version list from folders beside the
 * running program and fills the auto save frequency list from the enum, selecting the stored
 * value. OnShow opens the window modally. OK and Cancel hand off to the view model and then close.
 * Changing annotation style or size asks for confirmation, and the three bool fields keep the
 * startup selection and a declined change's revert from prompting. Each handler logs exceptions
 * through LogError instead of letting them escape.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Shapes;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models;
using System.IO;
using MeasurePro.Properties;
using System.Reflection;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for MeasureProSettings.xaml
    /// </summary>
    public partial class MeasureProSettings : Window
    {
        /// <summary>
        /// Main Window of Measure Pro
        /// </summary>
        MainWindowM Mainwindow;
        /// <summary>
        /// Measure Pro Setting Window ViewModel
        /// </summary>
        MeasureProSettingsViewModel measurePro_settings_viewModel;
        /// <summary>
        /// Flag for first selection of the combobox
        /// </summary>
        private bool firstSizeSelection = true;
        /// <summary>
        /// Flag for first selection of the combobox
        /// </summary>
        private bool firstStyleSelection = true;
        /// <summary>
        /// Flag which controls whether the seletion events have to be handled or not
        /// </summary>
        private bool handleSelection = true;
        /// <summary>
        /// Constructor of MeasureProSettings
        /// </summary>
        /// <param name="main_window">Main Window of Measure Pro</param>
        public MeasureProSettings(MainWindowM main_window)
        {
            try
            {
                InitializeComponent();
                // Fills the version list before Mainwindow is assigned; it only reads the file
                // system, so the order does not matter to it.
                AddPolyWorksVersionsToComboBox();
                this.Mainwindow = main_window;
                this.measurePro_settings_viewModel = new MeasureProSettingsViewModel(this.Mainwindow);
                this.DataContext = this.measurePro_settings_viewModel;

                //Initializing Auto Save Frequency options
                foreach (var i in Enum.GetValues(typeof(API.Globals.AutoSaveFrequency)))
                {
                    // Items are the ToEnumString text rather than enum values, so the SelectedItem
                    // below must use the same string form to find a match.
                    this.AutoSaveFrequencyCombo.Items.Add(((API.Globals.AutoSaveFrequency)i).ToEnumString());
                }
                this.AutoSaveFrequencyCombo.SelectedItem = MeasureProSetting.MPSettings.AutoSaveFreq.ToEnumString();
            }
            catch (Exception e)
            {
                // A failure here is logged and swallowed, so the window is still created and can
                // be shown with whatever part was set up.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        public void OnShow()
        {
            try
            {
                // The owner is set through the utility's UI action so the dialog is tied to the
                // main window's MainWin before it opens.
                MeasureProUtilities.InvokeUIAction(() => { this.Owner = this.Mainwindow.MainWin; });
                // Blocks until one of the button handlers calls Close.
                this.ShowDialog();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// OK Button Event - Changes made in the UI will be updated all across the MeasurePro APP environment
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.measurePro_settings_viewModel.OkClickedCommand();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Close sits outside the try, so the dialog closes even when applying the changes
            // throws.
            this.Close();
        }
        /// <summary>
        /// Cancel Button Event - Changes made in the UI will be reverted back to the original value
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.measurePro_settings_viewModel.CancelClickedCommand();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // As with OK, the dialog closes even if the revert throws.
            this.Close();
        }
        private void AddPolyWorksVersionsToComboBox()
        {
            try
            {
                // The folder is found by cutting the entry assembly path at its last backslash and
                // appending the PolyWorks subpath, so C:\App\MeasurePro.exe gives
                // C:\App\Others\PolyWorks\. If that folder is missing, GetDirectories throws, the
                // error is logged and the list stays empty.
                string[] directories = System.IO.Directory.GetDirectories(System.IO.Path.Combine(string.Concat(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')), "\\Others\\PolyWorks\\")));
                foreach (var directory in directories)
                {
                    // Only the last segment of each subfolder path is shown, so
                    // C:\App\Others\PolyWorks\X adds the item X.
                    PolywroksVersionSelectComboBox.Items.Add(System.IO.Path.GetFileName(directory));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        //Event for the param directory open
        private void LabelParamDirectory_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                // Explorer is started only for an existing folder; otherwise the double-click does
                // nothing.
                if (Directory.Exists(MeasureProSetting.MPSettings.ParameterDirectorySettings))
                {
                    System.Diagnostics.Process.Start("explorer.exe", MeasureProSetting.MPSettings.ParameterDirectorySettings);
                }
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }
        /// <summary>
        /// Annotation Style Selection handler
        /// </summary>
        /// <param name="sender">Object which triggered the event</param>
        /// <param name="e">Contains the parameters of the selection event</param>
        private void AnnotationStyle_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                // Both annotation combo boxes share this handler, so the control name tells which
                // setting changed.
                string combo_box_name = ((ComboBox)sender).Name;
                // A prompt is shown only while suppression is off and the combo has already had
                // its first selection; that first event comes from the initial value and falls to
                // the else branch, which just clears the first-selection flag.
                if (this.handleSelection &&
                    (combo_box_name == nameof(this.annotationStyle) && this.firstStyleSelection == false ||
                    combo_box_name == nameof(this.annotationSize) && this.firstSizeSelection == false))
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $@"{Properties.Resources.PopupThisWillChangeTheStyleOfAllTheFeatureAnnotationsInTheSpaceRightNow}{Properties.Resources.PopupIfThereAreALotOfFeaturesThisMayTakeALongTime}{Properties.Resources.PopupWouldYouLikeToProceed}", $@"{Properties.Resources.PopupMeasureProAnnotationStyleChange}", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                    {
                        if (combo_box_name == nameof(this.annotationStyle))
                        {
                            // Only the setting whose combo fired is applied, after the user
                            // answers Yes.
                            this.measurePro_settings_viewModel.AnnotationStyleChanged();
                        }
                        else
                        {
                            this.measurePro_settings_viewModel.AnnotationSizeChanged();
                        }
                    }
                    else
                    {
                        // On No, the previous value, taken from the first removed item, is put
                        // back.
                        var cb = (ComboBox)sender;
                        // Setting SelectedItem raises SelectionChanged again right away; with this
                        // flag false the nested call takes the else branch and shows no second
                        // prompt.
                        this.handleSelection = false;
                        cb.SelectedItem = e.RemovedItems[0];
                    }
                }
                else
                {
                    // Reached for the startup selection and for the nested revert call. In the
                    // revert case the flag is already false, so this changes nothing.
                    if (combo_box_name == nameof(this.annotationStyle))
                    {
                        firstStyleSelection = false;
                    }
                    else if (combo_box_name == nameof(this.annotationSize))
                    {
                        firstSizeSelection = false;
                    }
                }
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
            // Reset after every call, including after an exception, so suppression lasts only for
            // the one revert event.
            this.handleSelection = true;
        }
        /// <summary>
        /// Event to restore all the settings back to default values
        /// </summary>
        private void RestoreDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $@"{Properties.Resources.PopupThisWillRestoreApplicableSettingsBackToDefault}{Properties.Resources.PopupWouldYouLikeToProceed}", $@"{Properties.Resources.PopUpMeasureProSettingsHandle}", MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                {
                    // Stored settings are reset first so the new view model reads the default
                    // values when it is built.
                    MeasureProSetting.RestoreDefaults();
                    this.measurePro_settings_viewModel = new MeasureProSettingsViewModel(this.Mainwindow);//Recreated to reset all the values
                    // Binding the new instance refreshes every control; the previous view model is
                    // no longer used by the window.
                    this.DataContext = measurePro_settings_viewModel;
                }
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }
    }
}
