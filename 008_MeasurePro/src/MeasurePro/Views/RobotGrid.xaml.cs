/*
 * Window that binds its robot controls to the robot view model held by the main window model.
 */
using MeasurePro.Models;
using System.Windows;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for RobotGrid.xaml
    /// </summary>
    public partial class RobotGrid : Window
    {
        MainWindowM MainWinM;
        public RobotGrid()
        {
            InitializeComponent();
        }

        public RobotGrid(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
            // This follows two references in turn, RobotControl and then RobotViewModel. If either
            // is null, the constructor throws.
            this.DataContext = MainWinM.RobotControl.RobotViewModel;
        }
        

    }
}
