/*
 * Carries progress updates for a running script: the current line's name, the previous command's
 * result code, the script state, two line counters and an optional attached object. The
 * constructors differ only in which of these they take; counters not given are 0. Exceptions
 * during construction go to MeasureProErrorHandler. DataAssociated and DataAssociatedType change
 * together, and only when a non-null object is assigned.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace API.Globals
{
    public class ScriptUpdateArgs
    {
        #region Class Variable

        /// <summary>
        /// Backing store for DataAssociated, written only through its setter.
        /// </summary>
        private object _DataAssociated;

        #endregion

        #region Public Properties 
        public string ScriptLineName { get; set; }
        /// <summary>
        /// Despite the Is prefix this holds an error code, not a bool. The parameterless
        /// constructor sets it to MP_TASK_FAILED, so an object built without arguments reports the
        /// previous command as failed.
        /// </summary>
        public MPError.ErrorCode IsPreviousCommandSuccess { get; set; }
        public SciptCurrentState SciptCurrentState { get; set; }
        public Type DataAssociatedType { get; private set; }
        public object DataAssociated
        {
            get { return _DataAssociated; }
            set
            {
                // Null is ignored, so neither the object nor DataAssociatedType can be cleared
                // through this property. An object passed as null to a constructor leaves both
                // null.
                if (value != null)
                {
                    DataAssociatedType = value.GetType();
                    _DataAssociated = value;
                }
            }
        }

        /// <summary>
        /// Only the two constructors that take the line counters set non-zero values. Nothing here
        /// checks that CurrentExecutedLineNumber stays within TotalLinesInTheScript.
        /// </summary>
        public int TotalLinesInTheScript { get; set; }

        public int CurrentExecutedLineNumber { get; set; }
        #endregion

        #region Constructors 

        public ScriptUpdateArgs()
        {
            try
            {
                ScriptLineName = string.Empty;
                IsPreviousCommandSuccess = MPError.ErrorCode.MP_TASK_FAILED;
                SciptCurrentState = SciptCurrentState.None;
                TotalLinesInTheScript = 0;
                CurrentExecutedLineNumber = 0;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public ScriptUpdateArgs(string _ScriptLineName, MPError.ErrorCode _IsPreviousCommandSuccess, SciptCurrentState _SciptCurrentState)
        {
            try
            {
                ScriptLineName = _ScriptLineName;
                IsPreviousCommandSuccess = _IsPreviousCommandSuccess;
                SciptCurrentState = _SciptCurrentState;
                TotalLinesInTheScript = 0;
                CurrentExecutedLineNumber = 0;
                // The setter skips this null assignment, so DataAssociated stays at its default
                // null.
                DataAssociated = null;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public ScriptUpdateArgs(string _ScriptLineName, MPError.ErrorCode _IsPreviousCommandSuccess, SciptCurrentState _SciptCurrentState, object _DataAssociated)
        {
            try
            {
                ScriptLineName = _ScriptLineName;
                IsPreviousCommandSuccess = _IsPreviousCommandSuccess;
                SciptCurrentState = _SciptCurrentState;
                DataAssociated = _DataAssociated;
                TotalLinesInTheScript = 0;
                CurrentExecutedLineNumber = 0;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        /// <summary>
        /// The two counters come first in the argument order, followed by the same values the
        /// four-argument constructor takes.
        /// </summary>
        public ScriptUpdateArgs(int _totalLinesInTheScript, int _currentExecutedLineNumber, string _ScriptLineName, MPError.ErrorCode _IsPreviousCommandSuccess, SciptCurrentState _SciptCurrentState, object _DataAssociated)
        {
            try
            {
                ScriptLineName = _ScriptLineName;
                IsPreviousCommandSuccess = _IsPreviousCommandSuccess;
                SciptCurrentState = _SciptCurrentState;
                DataAssociated = _DataAssociated;
                TotalLinesInTheScript = _totalLinesInTheScript;
                CurrentExecutedLineNumber = _currentExecutedLineNumber;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public ScriptUpdateArgs(int _totalLinesInTheScript, int _currentExecutedLineNumber, string _ScriptLineName, MPError.ErrorCode _IsPreviousCommandSuccess, SciptCurrentState _SciptCurrentState)
        {
            try
            {
                ScriptLineName = _ScriptLineName;
                IsPreviousCommandSuccess = _IsPreviousCommandSuccess;
                SciptCurrentState = _SciptCurrentState;
                DataAssociated = null;
                TotalLinesInTheScript = _totalLinesInTheScript;
                CurrentExecutedLineNumber = _currentExecutedLineNumber;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        #endregion
    }
}
