/*
 * Window that steps through plane mode pages in the PageSelected selector, bound to a laser radar
 * handle. Previous, Next and First buttons move within indices 0 to 4. Confirming the plane path
 * also moves forward one page.
 */
using MeasurePro.Models;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for LaserRadarTaskPlaneMode.xaml
    /// </summary>
    public partial class LaserRadarTaskPlaneMode : Window
    {

        
        public LaserRadarTaskPlaneMode()
        {
            InitializeComponent();

        }

        public LaserRadarTaskPlaneMode(LADARHandle lADARHandle)
        {
            InitializeComponent();
            // The binding source is the handle itself, not its view model as in the information
            // dialogs.
            this.DataContext = lADARHandle;
        }


        private void PreviousPage_Click(object sender, RoutedEventArgs e)
        {
            // Going back stops at index 0, so pressing Previous on the first page does nothing.
            if (PageSelected.SelectedIndex > 0) PageSelected.SelectedIndex--;
        }

        private void NextPage_Click(object sender, RoutedEventArgs e)
        {
            // Going forward stops at index 4, the fifth page. For example, pressing Next on index
            // 3 moves to 4, and pressing it again stays on 4.
            if (PageSelected.SelectedIndex < 4 ) PageSelected.SelectedIndex++;
        }

        private void FirstPage_Click(object sender, RoutedEventArgs e)
        {
            PageSelected.SelectedIndex = 0;
        }

        private void ComfirmLrPlanePath_Click(object sender, RoutedEventArgs e)
        {
            PageSelected.SelectedIndex++;
        }
    }
}
