/*
 * Wraps a single public error-message string; the parameterless constructor sets it to an empty
 * string rather than null.
 */
using System.Windows;

namespace API.Globals
{
    public class InstrumentSDKErrorUpdateArgs
    {
        #region Public Properties 

        public string ErrorMessage;

        #endregion

        #region Public Methods 

        public InstrumentSDKErrorUpdateArgs()
        {
            ErrorMessage = "";
        }

        public InstrumentSDKErrorUpdateArgs(string message)
        {
            ErrorMessage = message;
        }

        #endregion
    }
}
