/*
 * User control whose bindings resolve against the main window model's RapidScanControl when it is
 * built with that model.
 */
using MeasurePro.Models;
using System.Windows;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for RapidScanDiagnostics.xaml
    /// </summary>
    public partial class RapidScanDiagnostics : System.Windows.Controls.UserControl
    {
        MainWindowM MainWinM;
        public RapidScanDiagnostics()
        {
            InitializeComponent();
        }

        public RapidScanDiagnostics(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
            // The parameterless constructor sets no DataContext, so its bindings stay unresolved
            // unless one is assigned later.
            this.DataContext = MainWinM.RapidScanControl;
        }
        

    }
}
