/*
 * Exposes ending a feature probing as a WPF command: CanExecute is true only while a view model is
 * set and its probing has begun, and Execute checks that again before calling EndProbing, so a
 * late invocation does nothing.
 */
using MeasurePro.DialoguesModels;
using System;
using System.Windows.Input;

namespace MeasurePro.Models
{
    /// <summary>
    /// Ends the feature probing of the given probing view model; it can run while probing has begun.
    /// </summary>
    public class StopProbingCommand : ICommand
    {
        private readonly FeatureProbingViewModel probingViewModel;

        public StopProbingCommand(FeatureProbingViewModel probingViewModel)
        {
            this.probingViewModel = probingViewModel;
        }

        /// <summary>
        /// Handlers go to CommandManager.RequerySuggested, so WPF re-queries CanExecute on its own
        /// input events; nothing here raises the event when ProbingBegun changes.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return probingViewModel != null && probingViewModel.ProbingBegun;
        }

        public void Execute(object parameter)
        {
            if (CanExecute(parameter))
                probingViewModel.EndProbing();
        }
    }
}
