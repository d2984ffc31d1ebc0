/*
 * Presents a dialog in which each report item type gets an expandable list of checkboxes, one per
 * property, whose checked state switches that property on or off. SetupControlTemplateLists must
 * run before the dialog is useful. It stores the DeepClone result of the given settings and
 * rebuilds all three panels from it, and each checkbox writes its state back into that stored
 * dictionary. OK hands the dictionary to ReportSettingsViewModel and saves it, Cancel only closes,
 * and Restore Defaults rebuilds the lists from the default templates.
 */
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MeasurePro.Dialogues
{
    public partial class ReportControlsTemplates : Window
    {
        /// <summary>
        /// Set true at the end of a successful SetupControlTemplateLists and false in
        /// Window_Closed.
        /// </summary>
        public bool IsOpen { get; private set; }
        /// <summary>
        /// Working set being edited, keyed by item type and then by property; checkbox handlers
        /// change it, OkButton_Click publishes it, and every setup call replaces it.
        /// </summary>
        private Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> reportTemplates;

        public ReportControlsTemplates()
        {
            // Failures here are only logged; the constructor does not rethrow.
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void SetupControlTemplateLists(Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> settings)
        {
            try
            {
                // Edits go into the DeepClone result held in reportTemplates. The panels are
                // cleared so that a repeated call, such as Restore Defaults, replaces the old
                // expanders instead of adding to them.
                reportTemplates = DeepCopyAClass.DeepClone(settings);
                FeaturesPanel.Children.Clear();
                RelationshipsPanel.Children.Clear();
                OtherPanel.Children.Clear();
                foreach (ReportItemType settingType in reportTemplates.Keys)
                {
                    Expander headerExpander = new Expander
                    {
                        Header = MeasureProUtilities.ReportItemTypeToString(settingType),
                        Margin = new Thickness(0, 0, 0, 5)
                    };
                    StackPanel reportTemplatePanel = new StackPanel();
                    int i = 0;
                    foreach (ReportItemProperty property in reportTemplates[settingType].Keys)
                    {
                        CheckBox checkBox = MakeCheckBox(settingType, property, reportTemplates[settingType][property]);
                        // Only the first row draws a top edge; later rows leave it off, so stacked
                        // borders do not draw a double line between rows.
                        Border border = new Border
                        {
                            BorderBrush = Brushes.Black,
                            BorderThickness = (i == 0) ? new Thickness(1) : new Thickness(1, 0, 1, 1),
                        };
                        border.Child = checkBox;
                        // Example with three properties: row 0 gets a full border and a top margin
                        // of 5, row 1 gets no margin, and row 2 gets a bottom margin of 5. With a
                        // single property only the top margin applies, because the else-if is not
                        // reached when i is 0.
                        if (i == 0)
                        {
                            border.Margin = new Thickness(0, 5, 0, 0);
                        }
                        else if (i == (reportTemplates[settingType].Keys.Count - 1))
                        {
                            border.Margin = new Thickness(0, 0, 0, 5);
                        }
                        reportTemplatePanel.Children.Add(border);
                        i++;
                    }
                    headerExpander.Content = reportTemplatePanel;
                    // Placement is by name. A type whose ToString text matches a FeatureType name
                    // goes to Features; otherwise one matching a RelationshipType name goes to
                    // Relationships, and anything else goes to Other.
                    if (Enum.GetNames(typeof(FeatureType)).Contains(settingType.ToString()))
                    {
                        FeaturesPanel.Children.Add(headerExpander);
                    }
                    else if (Enum.GetNames(typeof(RelationshipType)).Contains(settingType.ToString()))
                    {
                        RelationshipsPanel.Children.Add(headerExpander);
                    }
                    else
                    {
                        OtherPanel.Children.Add(headerExpander);
                    }
                }
                // Reached only if the whole build succeeded; an exception leaves IsOpen unchanged.
                IsOpen = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a CheckBox for an attribute of a given type.
        /// </summary>
        /// <param name="settingType">The containing report item</param>
        /// <param name="property">The property/column to assign the checkbox</param>
        /// <param name="originalChecked">The checked state to start to the checkbox at</param>
        private CheckBox MakeCheckBox(ReportItemType settingType, ReportItemProperty property, bool originalChecked)
        {
            // IsChecked is set in the initializer before the handlers are attached, so the
            // starting value does not trigger a write back.
            try
            {
                // Make checkbox.
                CheckBox output = new CheckBox
                {
                    Content = MeasureProUtilities.ReportItemPropertyToFullString(property),
                    IsChecked = originalChecked,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(5, 10, 5, 10)
                };
                // When checkbox gets unchecked, setup attribute setting.
                output.Unchecked += (sender, e) =>
                {
                    // Each box captures its own settingType and property, so it only writes its
                    // own entry in whatever dictionary reportTemplates holds when the event fires.
                    reportTemplates[settingType][property] = false;
                };
                // When checkbox gets checked, setup attribute setting.
                output.Checked += (sender, e) =>
                {
                    reportTemplates[settingType][property] = true;

                };
                // Return.
                return output;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached only after a logged exception, in which case the caller gets null instead of
            // a checkbox.
            return null;
        }

        /// <summary>
        /// Confirm changes to report templates.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The view model receives this dictionary by reference, and the save comes after
                // the assignment so that the edited templates are what gets persisted.
                ViewModels.ReportSettingsViewModel.ReportTemplates = reportTemplates;
                ViewModels.ReportSettingsViewModel.SaveReportSettings();
                this.Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Cancel changes to report templates.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Nothing is written to the view model here, so edits held only in reportTemplates
                // are dropped.
                this.Close();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores report templates to default.
        /// </summary>
        private void RestoreDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Rebuilds every list through the same setup path and discards unsaved checkbox
                // changes; the defaults reach the view model only if OK is pressed afterwards.
                SetupControlTemplateLists(ViewModels.ReportSettingsViewModel.DefaultReportTemplates);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            try
            {
                IsOpen = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
