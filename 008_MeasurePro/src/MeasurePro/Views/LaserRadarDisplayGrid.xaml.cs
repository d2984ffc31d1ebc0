using System.Windows;
using System.Windows.Controls;
using MeasurePro.Models;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LaserRadarDisplayGrid.xaml
    /// </summary>
    public partial class LaserRadarDisplayGrid : Window
    {

        MainWindowM MainWinM;
        public LaserRadarDisplayGrid()
        {
            
            InitializeComponent();
            
        }

        /// <summary>
        /// The active laser radar's view model is the DataContext of the jog controls.
        /// </summary>
        public LaserRadarDisplayGrid(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
            DataContext = MainWinM.GetActiveLADAR()?.LADARViewModel;
        }
    }
}
