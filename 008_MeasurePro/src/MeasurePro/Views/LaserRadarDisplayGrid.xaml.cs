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
        /// Keeps the main window model. No data context is set here, so the jog controls carry no
        /// bindings from this constructor.
        /// </summary>
        public LaserRadarDisplayGrid(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
        }
    }
}
