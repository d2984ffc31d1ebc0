/*
 * Code-behind for the loading animation control; it only loads its XAML layout and has no state or
 * logic of its own.
 */
using MeasurePro.Utilities.ErrorHandle;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Threading;
using Timer = System.Timers.Timer;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LoadingAnimation.xaml
    /// </summary>
    public partial class LoadingAnimation : UserControl
    {
        public LoadingAnimation()
        {
            InitializeComponent();
        }
    }
}
