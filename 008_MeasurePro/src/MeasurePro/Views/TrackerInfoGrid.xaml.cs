using MeasurePro.Utilities.ErrorHandle;
using System.Windows;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for TrackerInfoGrid.xaml
    /// </summary>
    public partial class TrackerInfoGrid : Window
    {
        private Models.MainWindowM MainWinM;
        public TrackerInfoGrid()
        {
            InitializeComponent();
        }
        /// <summary>
        /// The active laser tracker's view model is the DataContext.
        /// </summary>
        public TrackerInfoGrid(Models.MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
            DataContext = MainWinM.GetActiveLaserTracker(null)?.LaserTrackerViewModel;
        }        
    }
}
