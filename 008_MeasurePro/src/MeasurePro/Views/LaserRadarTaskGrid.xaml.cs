/*
 * Window holding a laser radar tab control. The Info and Plane Mode buttons switch LRTab between
 * its first and second tabs. No DataContext is set in this code.
 */
using System.Windows;
using MeasurePro.Models;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LaserRadarTaskGrid.xaml
    /// </summary>
    public partial class LaserRadarTaskGrid : Window
    {

        MainWindowM MainWinM;

        public LaserRadarTaskGrid()
        {

            InitializeComponent();
            

        }

        /// <summary>
        /// The main window model is stored before the XAML is loaded.
        /// </summary>
        public LaserRadarTaskGrid(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
        }

        private void InfoButton_Click(object sender, RoutedEventArgs e)
        {
            // Index 0 is the information tab; PlaneModeButton_Click selects index 1.
            LRTab.SelectedIndex = 0;
        }

        private void PlaneModeButton_Click(object sender, RoutedEventArgs e)
        {
            LRTab.SelectedIndex = 1;
        }

        

        
    }
}
