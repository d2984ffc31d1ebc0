/*
 * Carries the details of a data-model edit for a dispatcher that must also update tasks: the kind
 * of operation, the node's type and display name, and an optional attached object. Each
 * constructor sets the values it is given and fills the rest with defaults. Exceptions raised
 * during construction go to MeasureProErrorHandler instead of leaving the constructor. The
 * attached object and its runtime type change together, through the DataAssociated setter.
 */
using MeasurePro.Utilities.ErrorHandle;
using System;
using static API.Globals.Constants;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace API.Globals
{
    /// <summary>
    /// This class contains args for dispatcher when data model changes and task also need to be changed.
    /// </summary>
    public class DataModifiedTaskUpdateArgs
    {
        #region Class Variable

        /// <summary>
        /// Backing store for DataAssociated, written only by that setter, so it changes only when a
        /// non-null value is assigned.
        /// </summary>
        private object _DataAssociated;

        #endregion

        #region Public Properties 

        public DataEditOperations EventType { get; set; }
        public string NodeDisplayName { get; set; }
        public NodeType NodeType { get; set; }
        /// <summary>
        /// Set from value.GetType() together with the stored object. It stays null while no object
        /// has been attached, for example after the three-argument constructor is given null.
        /// </summary>
        public Type DataAssociatedType { get; private set; }
        public object DataAssociated
        {
            get { return _DataAssociated; }
            set
            {
                // A null assignment is ignored, so the stored object and its type both remain. The
                // property cannot be cleared by assigning null.
                if (value != null)
                {
                    DataAssociatedType = value.GetType();
                    _DataAssociated = value;
                }
            }
        }

        #endregion

        #region Constructors 

        public DataModifiedTaskUpdateArgs()
        {
            try
            {
                EventType = DataEditOperations.None;
                NodeDisplayName = string.Empty;
                NodeType = NodeType.None;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public DataModifiedTaskUpdateArgs(DataEditOperations _EventType, NodeType _NodeType)
        {
            try
            {
                EventType = _EventType;
                NodeType = _NodeType;
                NodeDisplayName = string.Empty;
                // The setter ignores null, so this leaves the property as it is. The next line
                // resets the type directly through its private setter.
                DataAssociated = null;
                DataAssociatedType = null;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public DataModifiedTaskUpdateArgs(DataEditOperations _EventType, NodeType _NodeType, object _DataAssociated)
        {
            try
            {
                EventType = _EventType;
                NodeType = _NodeType;
                NodeDisplayName = string.Empty;
                // The setter skips a null argument, leaving both DataAssociated and
                // DataAssociatedType null.
                DataAssociated = _DataAssociated;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public DataModifiedTaskUpdateArgs(DataEditOperations _EventType, NodeType _NodeType, string _NodeDisplayName)
        {
            try
            {
                EventType = _EventType;
                NodeType = _NodeType;
                NodeDisplayName = _NodeDisplayName;
                DataAssociated = null;
                DataAssociatedType = null;
            }
            catch (Exception _Exception)
            {
                MeasureProErrorHandler(_Exception);
            }
        }

        public DataModifiedTaskUpdateArgs(DataEditOperations _EventType, NodeType _NodeType, string _NodeDisplayName, object _DataAssociated)
        {
            try
            {
                EventType = _EventType;
                NodeType = _NodeType;
                NodeDisplayName = _NodeDisplayName;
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
