using System.Windows.Controls;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for CalibrationGrid.xaml
    /// </summary>
    public partial class CalibrationGrid : UserControl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CalibrationGrid"/> class.
        /// </summary>
        public CalibrationGrid()
        {
            // Loads the layout only; both image brushes start without a source.
            this.InitializeComponent();
        }
    }
}
