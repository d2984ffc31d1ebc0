/*
 * Pairs a script value with its declared type and a visibility flag. The value is held as object,
 * so nothing here checks that it matches VariableType.
 */
using System;
using System.Collections.Generic;

namespace API.Globals
{
    [Serializable]
    public class ScriptVariable
    {       
        public VariableType VariableType { get; set; }
        public Object VariableValue { get; set; }
        public bool Visible { get; set; }


        #region Constructors
        /// <summary>
        /// The default is a visible String variable holding an empty string.
        /// </summary>
        public ScriptVariable()
        {
            try
            {
                VariableType = VariableType.String;
                VariableValue = "";
                Visible = true;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Stores the arguments as given, with no check that value fits type, so a caller can pair
        /// VariableType.String with any object or with null.
        /// </summary>
        public ScriptVariable(VariableType type, Object value, bool visible)
        {
            try
            {
                VariableType = type;
                VariableValue = value;
                Visible = visible;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

    }
}
