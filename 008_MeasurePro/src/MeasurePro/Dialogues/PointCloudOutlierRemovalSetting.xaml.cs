/*
 * Collects the settings for removing outlier points from a point cloud, using either a statistical
 * filter or a radius filter. Picking a method in the combo box sets FilterMethod and shows that
 * method's input panel. OK parses the visible panel's inputs, checks them and closes the window
 * only when they pass. The caller then reads Confirmed and, if it is true, NeighborSize with
 * StdOrRadius, which holds the standard-deviation ratio or the radius depending on the method.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using System.Reflection;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PointCloudOutlierRemovalSetting.xaml
    /// </summary>
    public partial class PointCloudOutlierRemovalSetting : Window
    {
        public PointCloudOutlierRemovalSetting()
        {
            try
            {
                InitializeComponent();
                // Forcing index 0 selects the statistical method, and a selection change raises
                // OutlierRemovalMethodSelection_OnSelectionChanged, which sets FilterMethod and
                // the panel visibility.
                OutlierRemovalMethodSelection.SelectedIndex = 0;
                // Confirmed starts false, so a window closed without a successful OK reports that
                // nothing was confirmed.
                Confirmed = false;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// SelectedIndex value will be automatically cast into its enum value
        /// </summary>
        public OutlierRemovalMethod FilterMethod { get; private set; }
        public bool Confirmed { get; private set; }
        public int NeighborSize { get; private set; }
        public float StdRatio { get; private set; }
        public float Radius { get; private set; }
        /// <summary>
        /// Holds whichever second parameter was validated, so a caller can read one property
        /// whatever the method.
        /// </summary>
        public float StdOrRadius { get; private set; }

        private void OutlierRemovalMethodSelection_OnSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            try
            {
                int index = ((ComboBox)sender).SelectedIndex;
                // The index is cast straight to the enum, so the order of the combo box items must
                // match the enum order; other indexes leave FilterMethod and the panels unchanged.
                switch (index)
                {
                    case 0:
                        FilterMethod = (OutlierRemovalMethod)index;
                        StatisticalOutlierPanel.Visibility = Visibility.Visible;
                        RadiusOutlierPanel.Visibility = Visibility.Collapsed;
                        break;
                    case 1:
                        FilterMethod = (OutlierRemovalMethod)index;
                        StatisticalOutlierPanel.Visibility = Visibility.Collapsed;
                        RadiusOutlierPanel.Visibility = Visibility.Visible;
                        break;
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Only the inputs of the chosen method are parsed; the hidden panel's text is
                // ignored.
                switch (FilterMethod)
                {
                    case OutlierRemovalMethod.Statistical:
                        NeighborSize = int.Parse(StatisticalNeighbor.Text);
                        StdRatio = float.Parse(StdRatioInput.Text);
                        // Example: neighbours "1" with ratio "2.0" fails, because at least two
                        // neighbours are required; "10" with "2.0" passes.
                        Confirmed = CheckValidInput(NeighborSize, StdRatio);
                        StdOrRadius = StdRatio;
                        break;

                    case OutlierRemovalMethod.Radius:
                        NeighborSize = int.Parse(RadiusNeighbor.Text);
                        Radius = float.Parse(RadiusInput.Text);
                        Confirmed = CheckValidInput(NeighborSize, Radius);
                        StdOrRadius = Radius;
                        break;
                }
            }
            catch (FormatException formatException)
            {
                LogError.logger.Error("FormatException Message: " + formatException.Message);
                LogError.logger.Error("FormatException Stack Trace: " + formatException.StackTrace);
            }
            catch (OverflowException overflowException)
            {
                LogError.logger.Error("OverflowException Message: " + overflowException.Message);
                LogError.logger.Error("OverflowException Stack Trace: " + overflowException.StackTrace);
            }

            // Valid input closes the dialog; anything else keeps it open and shows a message
            // asking for a positive number.
            if (Confirmed) 
            {
                Close();
                return;
            }
            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                Properties.Resources.PopupPleaseEnterAPositiveNumericalValue,
                Properties.Resources.PopUpMeasureProAlignmentHandle,
                MessageBoxButton.OK, MessageBoxImage.Hand);
        }

        /// <summary>
        /// Check if the value is greater than 0
        /// </summary>
        /// <param name="neighborSize"></param>
        /// <param name="val">In Statistical mode val=Std in Radius mode val=Radius</param>
        /// <returns></returns>
        private bool CheckValidInput(int neighborSize, double val)
        {
            try
            {
                // Neighbour count must be 2 or more and the value strictly positive; a parsed
                // "NaN" also fails, because NaN > 0 is false.
                return neighborSize > 1 && val > 0;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
                return false;
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cleared before closing so the caller ignores any values parsed earlier.
                Confirmed = false;
                Close();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
    }
}
