/*
 * A settings dialog bound to the view model of a LADARHandle. The constructor prepares that view
 * model's GUI values and labels before the window is shown. OK commits through
 * LTSettingsOkClicked, and Cancel only closes.
 */
using MeasurePro.Models;

using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LaserRadarSettings.xaml
    /// </summary>
    public partial class LaserRadarSettings : Window
    {
        #region Variables

        LADARHandle laser_radar_control_;

        #endregion 


        public LaserRadarSettings(LADARHandle laser_control)
        {
            laser_radar_control_ = laser_control;
            InitializeComponent();
            DataContext = laser_radar_control_.LADARViewModel;


            // This must run after DataContext is set, so the bound controls pick up the refreshed
            // values.
            laser_radar_control_.LADARViewModel.InitialGUIUpdatesLTSettings();
            laser_control.UpdateLaserRadarSettingsLabels();
        }
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // The view model is told to apply the settings before the window closes.
            laser_radar_control_.LADARViewModel.LTSettingsOkClicked();
            Close();
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            // No view model call is made here, so any values bound two-way that were already
            // edited stay in the view model.
            Close();

        }
    }
}
