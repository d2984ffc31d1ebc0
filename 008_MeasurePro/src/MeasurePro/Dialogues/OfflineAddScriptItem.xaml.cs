using System;
using System.Windows;
using MeasurePro.Models;
using MeasurePro.ViewModels;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Offline script editor: adds lines through AddScriptItem without running them. The handle
    /// fills this window's tree with the lines it adds while the window is open (the lines stay
    /// items of one tree at a time) and goes back to its earlier tree when it closes.
    /// </summary>
    public partial class OfflineAddScriptItem : Window
    {
        private readonly ScriptHandle scriptHandle;
        private readonly ScriptViewModel previousTreeViewModel;

        public ScriptViewModel TreeViewModel { get; private set; }

        public OfflineAddScriptItem(MainWindowM _MainWinM, ScriptHandle _scriptHandle)
        {
            InitializeComponent();
            scriptHandle = _scriptHandle;
            previousTreeViewModel = scriptHandle.tree_view_;
            // ScriptViewModel registers itself with MainWinM.ScriptHandle, the handle this window edits.
            TreeViewModel = new ScriptViewModel(_MainWinM, trvMenu);
            DataContext = scriptHandle;
        }

        private void ButtonAdd_Click(object sender, RoutedEventArgs e)
        {
            scriptHandle.AddScriptLine();
        }

        private void ButtonDelete_Click(object sender, RoutedEventArgs e)
        {
            scriptHandle.DeleteScriptLine();
        }

        private void ButtonClose_Click(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void Window_Closed(object sender, EventArgs e)
        {
            if (previousTreeViewModel != null)
                scriptHandle.SetTreeViewModel(previousTreeViewModel);
            scriptHandle.isMenuOpen = false;
        }
    }
}
