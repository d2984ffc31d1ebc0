/*
 * Pairs a PLC type with an arbitrary associated object; both are stored exactly as passed.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using static API.Globals.Constants;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace API.Globals
{
    public class PLCStartScanArgs
    {
        #region Public Properties 

        public PLCType PLCType { get; set; }
        /// <summary>
        /// A plain auto-property with no null filtering, unlike DataAssociated in the other
        /// argument classes, so a null is stored as given.
        /// </summary>
        public object DataAssociated { get; set; }
        #endregion

        #region Constructors 

        public PLCStartScanArgs(PLCType _PLCType, object _DataAssociated)
        {
            try
            {
                PLCType = _PLCType;
                DataAssociated = _DataAssociated;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        #endregion
    }
}
