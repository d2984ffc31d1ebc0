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
        /// This constructor keeps the model but does not set DataContext, so bindings use the
        /// inherited one.
        /// </summary>
        public TrackerInfoGrid(Models.MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
        }        
    }
}
