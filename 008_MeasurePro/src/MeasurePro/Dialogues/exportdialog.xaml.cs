/*
 * Lets the user configure and run exports of tree data by passing every request to an
 * ExportDialogViewModel, which is also the window's DataContext so the XAML bindings read from it.
 * Each public method and click handler wraps one call in a try/catch that writes the exception
 * message and stack trace to LogError.logger and then swallows it, so callers never see a failure.
 * ExportData and ExportSelectedPointCLoudsData run an export without showing the window.
 * OnShowDialog shows it modally, and afterwards OkClicked tells the caller whether it was closed
 * through OK after the view model accepted the entered details.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Dialogue for exporting data from models.
    /// </summary>
    public partial class ExportDialog : Window
    {
        /// <summary>
        /// Gets a value indicating whether the OK button was clicked.
        /// </summary>
        public bool OkClicked { get; private set; }

        /// <summary>
        /// The view model of the dialog.
        /// </summary>
        private ExportDialogViewModel ExportDialogViewModel;

        /// <summary>
        /// Constructor for an export dialogue.
        /// </summary>
        /// <remarks>
        /// Sets properties to default.
        /// </remarks>
        public ExportDialog()
        {
            try
            {
                // The view model is assigned before InitializeComponent, so bindings created while
                // the XAML loads already find their source in DataContext.
                ExportDialogViewModel = new ExportDialogViewModel();
                DataContext = ExportDialogViewModel;

                InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is logged, not rethrown, so the caller still receives a window
                // object even when construction failed partway.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Updates UI elements based on the current tree selections.
        /// </summary>
        public void UpdateUiElements(TreeModel treeModel, List<string> names, NodeType nodeType)
        {
            try
            {
                // The tree, the selected names and the node type go to the view model unchanged;
                // the view model decides how the UI reflects them.
                ExportDialogViewModel.UpdateUiElements(treeModel, names, nodeType);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void UpdateNames(TreeModel treeModel, List<string> names)
        {
            try
            {
                // Unlike UpdateUiElements, this passes no node type and only refreshes the names
                // the view model holds for the given tree.
                ExportDialogViewModel.UpdateNames(treeModel, names);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Displays this dialog box.
        /// </summary>
        public void OnShowDialog()
        {
            try
            {
                // ShowDialog blocks until the window closes, and WPF throws if a closed window is
                // shown again. Such an exception ends up only in the log here.
                ShowDialog();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Export specific data without showing the dialog box.
        /// </summary>
        /// <param name="exportFileDetails"> The details of the file and data that should be exported.</param>
        /// <param name="names"> The names of the nodes to export. </param>
        public void ExportData(ExportFileDetails exportFileDetails = null, List<string> names = null, NodeType type = NodeType.None)
        {
            try
            {
                // The null and NodeType.None defaults are passed through as they are, so the view
                // model decides what an absent value means.
                ExportDialogViewModel.ExportData(exportFileDetails, names, type);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Export data from the selected point clouds.
        /// </summary>
        public void ExportSelectedPointCLoudsData()
        {
            try
            {
                // Runs the point-cloud export through the view model directly, with no dialog
                // interaction.
                ExportDialogViewModel.ExportSelectedPointCloud();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the click event of the OK button.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The window closes with OkClicked set only when the view model accepts the
                // entered details; otherwise it stays open so the user can correct them.
                if (ExportDialogViewModel.ValidateEnteredDetailsClick())
                {
                    OkClicked = true;
                    Close();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel closes without touching OkClicked, so it keeps its default of false for
                // the caller.
                Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Button_choose_location_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model chooses the file or directory and keeps the result.
                ExportDialogViewModel.ChooseFileOrDirectory();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Choose_features_to_export_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The choices are every name declared in the FeatureType enum, in declaration
                // order.
                List<String> feature_type_names = Enum.GetNames(typeof(FeatureType)).ToList();
                MultiSelectWindow multiSelectWindow = new MultiSelectWindow(Properties.Resources.DialoguePleaseChooseFeatureTypesToBeExported, Properties.Resources.DialogueFeaturesToBeExported, feature_type_names);
                // GetChecked is read whatever way the modal selection window was closed, and its
                // result replaces the view model's feature selection.
                multiSelectWindow.ShowDialog();
                ExportDialogViewModel.SetFeaturesToExport(multiSelectWindow.GetChecked());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
