/*
 * User control whose parameterless constructor leaves the data context unset, while the other
 * constructor binds it directly to the given laser tracker view model.
 */
using System.Windows.Controls;
using MeasurePro.ViewModels;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RadianJogDataUserControl.xaml
    /// </summary>
    public partial class RadianJogDataUserControl : UserControl
    {
        public RadianJogDataUserControl()
        {
            InitializeComponent();
        }

        public RadianJogDataUserControl(LaserTrackerViewModel laserTrackerViewModel)
        {
            InitializeComponent();
            this.DataContext = laserTrackerViewModel;
        }
    }
}
