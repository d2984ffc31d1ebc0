/*
 * A window that lists the given point feature names in a combo box with the first one preselected.
 * OK stores the chosen index and sets Confirmed, Cancel stores -1 and clears Confirmed, and both
 * then close the window. Callers read the two properties after it closes.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    public partial class PointCloudFilterColorOptions : Window
    {
        public int PointSelectedIndex { get; private set; }
        /// <summary>
        /// If the window is closed without either button, Confirmed stays false and
        /// PointSelectedIndex stays 0.
        /// </summary>
        public bool Confirmed { get; private set; }

        public PointCloudFilterColorOptions(IEnumerable<string> PointFeatures)
        {
            Confirmed = false;

            InitializeComponent();

            foreach (string point_feature in PointFeatures)
            {
                PointFeatureNamesComboBox.Items.Add(point_feature);
            }

            PointFeatureNamesComboBox.SelectedIndex = 0;
            PointSelectedIndex = 0;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = true;
            // The index matches the enumeration order of PointFeatures, because items were added
            // in that order.
            PointSelectedIndex = this.PointFeatureNamesComboBox.SelectedIndex;
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = false;
            PointSelectedIndex = -1;
            Close();
        }

    }
}
