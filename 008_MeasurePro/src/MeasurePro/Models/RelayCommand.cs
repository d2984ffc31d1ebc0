/*
 * Adapts string-taking delegates to WPF's ICommand. Each parameter is cast with as string, so a
 * non-string parameter reaches them as null. With no canExecute delegate, the command is always
 * executable.
 */
using System;
using System.Windows.Input;


namespace MeasurePro.Models
{
    public class RelayCommand : ICommand
    {
        private Func<object, bool> execute;
        private Func<object, bool> canExecute;

        public event EventHandler CanExecuteChanged
        {
            // WPF re-queries CanExecute on its own input and focus events through
            // RequerySuggested.
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public RelayCommand(Func<string, bool> execute, Func<string, bool> canExecute = null)
        {
            if (execute != null)
                this.execute = p => execute(p as string);
            if (canExecute != null)
                this.canExecute = p => canExecute(p as string);
        }// Action / Function to be executed   , Conditions to be met

        public bool CanExecute(object parameter)
        {
            return canExecute == null || canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            // The bool the delegate returns is discarded.
            execute(parameter);
        }
    }
}
