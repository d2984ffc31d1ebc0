/*
 * A dialog window that shows an I360HeadViewModel through WPF data binding and closes when its OK
 * button is clicked.
 */
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System.Windows;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for I360HeadRTDataAndControlGrid.xaml
    /// </summary>
    public partial class I360HeadRTDataAndControlGrid : Window
    {
        public I360HeadRTDataAndControlGrid()
        {
            InitializeComponent();
        }

        /// <summary>
        /// The XAML bindings resolve against the view model passed here. The parameterless
        /// constructor leaves DataContext unset, so its bindings show nothing unless a DataContext
        /// is assigned later.
        /// </summary>
        public I360HeadRTDataAndControlGrid(I360HeadViewModel i360HeadViewModel)
        {
            InitializeComponent();
            this.DataContext = i360HeadViewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            this.Close();
        }
    }
}
