/*
 * Builds a dialog with one checkbox per supplied string, laid out one per grid row, and reports
 * which ticked boxes name a feature type. The caller passes the label, title and item strings to
 * the constructor. After the window closes, the caller reads the choices back through GetChecked.
 * Errors in each step are logged rather than thrown.
 */
using API.Globals;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using RowDefinition = System.Windows.Controls.RowDefinition;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for MultiSelectWindow.xaml
    /// </summary>
    public partial class MultiSelectWindow : Window
    {
        StackPanel innerStack;
        /// <summary>
        /// Returns the ticked boxes whose name parses as a feature type, in the order the boxes
        /// were added. Ticked boxes with other names are skipped. If the parameterless constructor
        /// was used, the box list is null, the loop throws, and the caught error leaves an empty
        /// result.
        /// </summary>
        public List<FeatureType> GetChecked()
        {
            List<FeatureType> selectedFeatures = new List<FeatureType>();
            try
            {
                foreach (CheckBox cb in all_check_boxes_added_)
                {
                    if (cb.IsChecked.GetValueOrDefault() && Enum.TryParse(cb.Name, out FeatureType ft))
                    {
                        selectedFeatures.Add(ft);
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return selectedFeatures;
        }
        public MultiSelectWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Holds the created checkboxes in creation order. It stays null unless the list-taking
        /// constructor ran.
        /// </summary>
        List<CheckBox> all_check_boxes_added_;
        public MultiSelectWindow(string label, string window_title, List<string> list)
        {
            try
            {
                InitializeComponent();

                all_check_boxes_added_ = new List<CheckBox>();
                this.Title = window_title;
                this.groupbox.Header = label;

                int row = 0;
                foreach (var item in list)
                {
                    // Every row gets the same star weight, so the rows share the grid's height
                    // equally.
                    grid.RowDefinitions.Add(new RowDefinition()
                    {
                        Height = new GridLength(50, GridUnitType.Star)
                    });
                    // The item text becomes the control's Name, which WPF accepts only as a valid
                    // identifier. A string such as "Plane 1" throws, the error is caught, and
                    // later items are not added.
                    CheckBox temp = new CheckBox() { Name = item, Content = item };
                    Grid.SetRow(temp, row++);
                    grid.Children.Add(temp);

                    all_check_boxes_added_.Add(temp);

                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        private void Button_ok_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The checkbox states remain readable through GetChecked after the window closes.
                this.Close();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
    }
}
