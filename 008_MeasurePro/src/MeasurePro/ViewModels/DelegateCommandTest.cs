/*
 * A command variant whose delegates return bool, and Execute throws that result away. Unlike
 * DelegateCommand it never registers with the command manager or writes history. When no
 * validation delegate is given, it blocks every command while MainWindowM.LoadVisible is true and
 * shows a message box each time CanExecute is asked.
 */
using System;
using System.Windows.Input;
using System.Reflection;

using MeasurePro.Properties;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using System.Windows;
using log4net;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    public class DelegateCommandTest : ICommand
    {
        private Func<string, bool> _actionWithArg;

        private Func<bool> _action;

        private bool bUseArg;

        private Func<bool> _validation;

        private String sCmdName;
        public DelegateCommandTest(Func<bool> action, string sName = null, Func<bool> validation = null)
        {
            _action = action;
            _validation = validation;
            sCmdName = sName;
        }

        public DelegateCommandTest(Func<string, bool> action, string sName = null, Func<bool> validation = null)
        {
            bUseArg = true;
            _actionWithArg = action;
            _validation = validation;
            sCmdName = sName;
        }

        public bool CanExecute(object parameter)
        {            
            // The same three names skip both validation and the loading check.
            if (sCmdName == "StopScript" || sCmdName == "LrStopPlaneScan" || sCmdName == "FitViewCommand")
            {
                return true;
            }
            if (_validation == null)
            {
                // The loading guard applies only when no validation delegate was supplied; a
                // supplied delegate decides on its own.
                if (MainWindowM.LoadVisible == false)
                {
                    return true;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "No operation allowed during loading. Command: " + sCmdName, "Measure Pro", MessageBoxButton.YesNo, MessageBoxImage.Asterisk, false, "CanExecute", true);
                    return false;
                }
            }
            return _validation();
        }

        public void Execute(object parameter)
        {
            if (bUseArg)
            {
                // The parameter is cast directly to string: null passes through as null, and a
                // non-string parameter throws InvalidCastException.
                _actionWithArg((string)parameter);
            }
            else
            {
                _action();
            }            
        }        

        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }
    }
}
