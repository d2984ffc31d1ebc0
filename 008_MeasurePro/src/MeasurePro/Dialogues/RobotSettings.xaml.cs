/*
 * A settings window whose data context is the robot model's view model, so its XAML bindings
 * resolve against that object. OK passes control to the view model's OkClick.
 */
using System.Windows;
using MeasurePro.ViewModels;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RobotSettings.xaml
    /// </summary>
    public partial class RobotSettings : Window
    {
        private RobotViewModel RobotViewModel;

        public RobotSettings(RobotM _RobotM)
        {
            InitializeComponent();
            RobotViewModel = _RobotM.RobotViewModel;
            DataContext = RobotViewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                RobotViewModel.OkClick();
                // Close comes after OkClick inside the try, so an exception from OkClick is logged
                // and the window stays open.
                Close();
            }
            catch (System.Exception err)
            {
                LogError.logger.Error("Exception Message: " + err.Message);
                LogError.logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
    }
}
