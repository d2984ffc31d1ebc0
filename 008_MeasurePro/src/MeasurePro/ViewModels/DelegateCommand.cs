/*
 * An ICommand that runs either a parameterless Action or a string-taking action, chosen by bUseArg
 * when the command is built. A command given a name registers itself with MeasureProCommandManager
 * on construction, and each later execution of that command is written to the command history
 * after its action runs. CanExecute defers to an optional validation delegate, except for three
 * command names that are always enabled, and CanExecuteChanged is tied to the WPF requery event.
 */
using System;
using System.Windows.Input;
using System.Windows.Controls.Ribbon;

using MeasurePro.Properties;
using MeasurePro.Models;
using MeasurePro.CommandManager;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    public class DelegateCommand : ICommand
    {
        /// <summary>
        /// Run only when bUseArg is false; only the first constructor sets it.
        /// </summary>
        private Action _action;

        /// <summary>
        /// Run when bUseArg is true; Action&lt;object&gt; arguments land here too, since delegate
        /// contravariance lets an Action&lt;object&gt; be assigned to an Action&lt;string&gt;.
        /// </summary>
        private Action<string> _actionWithArg;

        /// <summary>
        /// Never assigned by any constructor shown; while it is null, a bool parameter is handled
        /// like any other non-string parameter.
        /// </summary>
        private Action<bool> _actionWithBool;

        /// <summary>
        /// Public and writable; Execute reads it on every call to pick the delegate.
        /// </summary>
        public bool bUseArg;
        
        private Func<bool> _validation;

        private string sCmdName;        
        
        /// <summary>
        /// Named commands are registered with the manager under sName, while unnamed ones stay out
        /// of both registration and history.
        /// </summary>
        public DelegateCommand(Action action, string sName = null, Func<bool> validation = null)
        {
            _action = action;
            _validation = validation;
            if (sName != null)
            {
                sCmdName = sName;
                MeasureProCommandManager.AddCommand(this, sName);
            }
        }

        /// <summary>
        /// When useArg is false, the action, validation and name are all dropped and only an error
        /// is logged.
        /// </summary>
        public DelegateCommand(Action<object> action, bool useArg, string sName = null, Func<bool> validation = null)
        {
            bUseArg = useArg;
            if(bUseArg)
            {
                _actionWithArg = action;
                _validation = validation;
                if (sName != null)
                {
                    sCmdName = sName;
                    MeasureProCommandManager.AddCommand(this, sName);
                }
            }
            else
            {
                LogError.logger.Error("useArg is false");
            }
        }

        public DelegateCommand(Action<string> action, bool useArg, string sName = null, Func<bool> validation = null)
        {
            bUseArg = useArg;
            if (bUseArg)
            {
                _actionWithArg = action;                
                _validation = validation;
                if (sName != null)
                {
                    sCmdName = sName;
                    MeasureProCommandManager.AddCommand(this, sName);
                }
            }
            else
            {
                LogError.logger.Error("useArg is false");
            }
        }

        /// <summary>
        /// Sets bUseArg to true itself, so this action always receives a string.
        /// </summary>
        public DelegateCommand(Action<string> action, string sName = null, Func<bool> validation = null)
        {
            bUseArg = true;
            _actionWithArg = action;
            _validation = validation;
            if(sName != null)
            {
                sCmdName = sName;
                MeasureProCommandManager.AddCommand(this, sName);
            }
        }

        public DelegateCommand(Action<object> action, string sName = null, Func<bool> validation = null)
        {
            bUseArg = true;
            _actionWithArg = action;
            _validation = validation;
            if (sName != null)
            {
                sCmdName = sName;
                MeasureProCommandManager.AddCommand(this, sName);
            }
        }

        public bool CanExecute(object parameter)
        {
            // These three names return true before validation runs, so they stay enabled whatever
            // the validation delegate says.
            if(sCmdName == "StopScript" || sCmdName == "LrStopPlaneScan" || sCmdName == "FitViewCommand")
            {
                return true;
            }
            if (_validation == null)
            {
                return true;
            }
         
            return _validation();
        }

        public void Execute(object parameter)
        {
            if (bUseArg)
            {
                // Parameters are turned into a string: a RibbonTab gives its Header text, a string
                // passes through, and anything else, including null, becomes an empty string. For
                // example, a tab with Header "Measure" calls the action with "Measure".
                if(parameter is bool && _actionWithBool != null)
                {
                    _actionWithBool((bool)parameter);
                }
                else if(parameter is System.Windows.Controls.Ribbon.RibbonTab)
                {
                    _actionWithArg((parameter as System.Windows.Controls.Ribbon.RibbonTab).Header.ToString());
                }
                else if(parameter is System.String)
                {
                    _actionWithArg((string)parameter);
                }
                else
                {
                    _actionWithArg("");
                }
            }
            else
            {
                _action();
            }  
            // History is written only after the action returns, so an action that throws leaves no
            // entry.
            if (sCmdName != null)
            {
                MeasureProCommandManager.WriteCmdHistory(sCmdName);
            }
        }

        /// <summary>
        /// Handlers are attached to the WPF RequerySuggested event, so bound controls re-query
        /// CanExecute whenever WPF suggests a requery.
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            add { System.Windows.Input.CommandManager.RequerySuggested += value; }
            remove { System.Windows.Input.CommandManager.RequerySuggested -= value; }
        }       
    }
}
