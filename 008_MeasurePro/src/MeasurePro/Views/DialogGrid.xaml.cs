/*
 * Code-behind for a window that only loads its XAML layout; the second constructor also keeps the
 * MainWindowM it is given.
 */
using MeasurePro.Models;
using System.Windows;

namespace MeasurePro.Views
{
    public partial class DialogGrid : Window
    {
        private MainWindowM MainWinM;
        public DialogGrid()
        {
            InitializeComponent();
        }
        public DialogGrid(MainWindowM _MainWinM)
        {
            MainWinM = _MainWinM;
            InitializeComponent();
        }
    }
}
