/*
 * Presents visualization shortcuts, binding to the main window model given at construction; the
 * parameterless constructor sets no DataContext.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    public partial class VizShortcuts : UserControl
    {
        private Models.MainWindowM MainWindowModel;
        public VizShortcuts()
        {
            InitializeComponent();
        }
        public VizShortcuts(Models.MainWindowM main_window)
        {
            MainWindowModel = main_window;
            this.InitializeComponent();
            this.DataContext = MainWindowModel;
        }
    }
}
