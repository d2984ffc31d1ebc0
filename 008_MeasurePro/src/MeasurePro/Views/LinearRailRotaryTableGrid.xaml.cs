using System;
using System.Windows;
using MeasurePro.ViewModels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LinearRailRotaryTableGrid.xaml
    /// </summary>
    public partial class LinearRailRotaryTableGrid : Window
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="LinearRailRotaryTableGrid"/> class.
        /// </summary>
        public LinearRailRotaryTableGrid()
        {
            try
            {
                // No DataContext is set on this path, so bindings have no source.
                this.InitializeComponent();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="LinearRailRotaryTableGrid"/> class.
        /// </summary>
        /// <param name="linearRailViewModel">The linear rail view model.</param>
        public LinearRailRotaryTableGrid(LinearRailViewModel linearRailViewModel)
        {
            try
            {
                this.InitializeComponent();
                // The DataContext is set before the visibility setup runs. A null view model
                // throws on the next call; the exception is only logged and the window still
                // opens.
                this.DataContext = linearRailViewModel;
                linearRailViewModel.InitializeVisibilityBasedOnLinearRailType();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Handles the Click event of the OkButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // OK only closes the window; nothing is applied or saved in this handler.
                this.Close();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }
    }
}
