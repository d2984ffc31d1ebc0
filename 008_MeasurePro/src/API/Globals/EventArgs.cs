using System;
using System.Windows.Input;

namespace API.Globals
{
    /// <summary>
    /// Args of TreeModel.FeatureAddedEvent: the added feature's name, type and the instrument that measured it.
    /// </summary>
    public class FeatureAddedEventArgs
    {
        public string NodeDisplayName { get; }
        public FeatureType FeatureType { get; }
        public string InstrumentName { get; }

        public FeatureAddedEventArgs(string nodeDisplayName, FeatureType featureType, string instrumentName)
        {
            NodeDisplayName = nodeDisplayName;
            FeatureType = featureType;
            InstrumentName = instrumentName;
        }
    }

    /// <summary>
    /// Args of TreeModel.PointFeatureAddedEvent: the internal name of the inserted point and the point itself.
    /// </summary>
    public class PointFeatureAddedEventArgs
    {
        public string NodeDisplayName { get; }
        public PointFeature SinglePointFeature { get; }
        public string InstrumentName { get; }

        public PointFeatureAddedEventArgs(string nodeDisplayName, PointFeature singlePointFeature, string instrumentName)
        {
            NodeDisplayName = nodeDisplayName;
            SinglePointFeature = singlePointFeature;
            InstrumentName = instrumentName;
        }
    }

    /// <summary>
    /// Args of TreeModel.PointCloudAddedEvent.
    /// </summary>
    public class PointCloudAddedEventArgs
    {
        public string NodeDisplayName { get; }
        public string InstrumentName { get; }

        public PointCloudAddedEventArgs(string nodeDisplayName, string instrumentName)
        {
            NodeDisplayName = nodeDisplayName;
            InstrumentName = instrumentName;
        }
    }

    public class FeatureEditedEventArgs
    {
        public string NodeDisplayName { get; }

        public FeatureEditedEventArgs(string nodeDisplayName)
        {
            NodeDisplayName = nodeDisplayName;
        }
    }

    /// <summary>
    /// Filled by VisualizeSelection.GetSelectedFeatureName for the item picked in the 3D view.
    /// </summary>
    public class FeatureSelectedOnVizEventArgs
    {
        public string DisplayName { get; set; }
        public FeatureType FeatureType { get; set; }
        public VizClickIdentifier VizClickIdentifier { get; set; }
        public HoopsSegmentKeyIdentifier HoopsSegmentKeyIdentifier { get; set; }
    }

    public class RelationshipAddedEventArgs
    {
        public string NodeDisplayName { get; }
        public RelationshipType RelationshipType { get; }

        public RelationshipAddedEventArgs(string nodeDisplayName, RelationshipType relationshipType)
        {
            NodeDisplayName = nodeDisplayName;
            RelationshipType = relationshipType;
        }
    }

    /// <summary>
    /// ItemType is the kind of tree item renamed (APIFeatureBase, RelationshipDetails ...).
    /// </summary>
    public class ItemRenamedEventArgs
    {
        public Type ItemType { get; }
        public string OldName { get; }
        public string NewName { get; }

        public ItemRenamedEventArgs(Type itemType, string oldName, string newName)
        {
            ItemType = itemType;
            OldName = oldName;
            NewName = newName;
        }
    }

    public class ItemDeletedEventArgs
    {
        public object DeletedItem { get; }
        public string NodeDisplayName { get; }

        public ItemDeletedEventArgs(object deletedItem, string nodeDisplayName)
        {
            DeletedItem = deletedItem;
            NodeDisplayName = nodeDisplayName;
        }
    }

    public class CADddedEventArgs
    {
        public string NodeDisplayName { get; }

        public CADddedEventArgs(string nodeDisplayName)
        {
            NodeDisplayName = nodeDisplayName;
        }
    }

    /// <summary>
    /// Raised after the active coordinate frame changed.
    /// </summary>
    public class ActiveFrameChangedArgs
    {
        public CoordinateFrame ActiveFrame { get; set; }
        public string FrameName { get; set; }
    }

    /// <summary>
    /// AddedOrDeleted is true when FrameName was added, false when it was deleted.
    /// </summary>
    public class CoordinateFrameAddedDeletedArgs
    {
        public string FrameName { get; set; }
        public bool AddedOrDeleted { get; set; }
    }

    /// <summary>
    /// Raised after the coordinate system setting changed; listeners read the new value from the settings.
    /// </summary>
    public class CoordinateSystemUpdatedArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised after the units changed; listeners read the new units from the settings.
    /// </summary>
    public class UnitsUpdatedArgs : EventArgs
    {
    }

    /// <summary>
    /// Raised after the display precision changed; listeners read it from the settings.
    /// </summary>
    public class PrecisionUpdatedArgs : EventArgs
    {
    }

    /// <summary>
    /// Carries the key event of the tool grid to the operators listening to it.
    /// </summary>
    public class ToolGridKeyboardPressArgs
    {
        public KeyEventArgs e { get; }

        public ToolGridKeyboardPressArgs(KeyEventArgs e)
        {
            this.e = e;
        }
    }

    /// <summary>
    /// Args of the bottom status bar message: text, kind and after how many ms it is cleared.
    /// </summary>
    public class ChangeBottomMessageArgs
    {
        public string Message { get; }
        public StatusBarMessage StatusBarMessage { get; }
        public int ClearTimer { get; }

        public ChangeBottomMessageArgs(string message, StatusBarMessage statusBarMessage, int clearTimer)
        {
            Message = message;
            StatusBarMessage = statusBarMessage;
            ClearTimer = clearTimer;
        }
    }

    /// <summary>
    /// Connection state of a main instrument; the bool constructor maps a finished connect to Connected/NotConnected.
    /// </summary>
    public class InstrumentConnectionTaskUpdateArgs
    {
        public InstrumentConnectionStatus InstrumentConnectionStatus { get; }
        public InstrumentType InstrumentType { get; }

        public InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus status, InstrumentType instrumentType)
        {
            InstrumentConnectionStatus = status;
            InstrumentType = instrumentType;
        }

        public InstrumentConnectionTaskUpdateArgs(bool connected, InstrumentType instrumentType)
            : this(connected ? InstrumentConnectionStatus.InstrumentStatus_Connected : InstrumentConnectionStatus.InstrumentStatus_NotConnected, instrumentType)
        {
        }
    }

    public class SupportingInstrumentConnectionTaskUpdateArgs
    {
        public InstrumentConnectionStatus InstrumentConnectionStatus { get; }
        public SupportingInstrumentType SupportingInstrumentType { get; }

        public SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus status, SupportingInstrumentType instrumentType)
        {
            InstrumentConnectionStatus = status;
            SupportingInstrumentType = instrumentType;
        }

        public SupportingInstrumentConnectionTaskUpdateArgs(bool connected, SupportingInstrumentType instrumentType)
            : this(connected ? InstrumentConnectionStatus.InstrumentStatus_Connected : InstrumentConnectionStatus.InstrumentStatus_NotConnected, instrumentType)
        {
        }
    }

    /// <summary>
    /// Task update of the laser radar LADARName. DisplayName starts as the LADAR's name and is replaced
    /// by the name of the data the task produced (a GetPoint sets the point's name); DataAssociated
    /// carries a task result such as a scan name.
    /// </summary>
    public class LDTaskUpdateArgs
    {
        public bool Sucess { get; set; }
        public LDUpdateEvent LDUpdateEvent { get; set; }
        public string LADARName { get; set; }
        public string DisplayName { get; set; }
        public object DataAssociated { get; set; }

        public LDTaskUpdateArgs() : this(false, string.Empty)
        {
        }

        public LDTaskUpdateArgs(bool sucess, string ladarName)
        {
            Sucess = sucess;
            LADARName = ladarName;
            DisplayName = ladarName;
        }

        public LDTaskUpdateArgs(bool sucess, LDUpdateEvent ldUpdateEvent, string ladarName) : this(sucess, ladarName)
        {
            LDUpdateEvent = ldUpdateEvent;
        }
    }

    /// <summary>
    /// Result of one tool-ball scan of the laser radar LADARName: the fitted sphere under its tree name.
    /// </summary>
    public class ToolBallScanCompletedArgs
    {
        public bool Success { get; }
        public APIFeatureBase SphereFeature { get; }
        public string NodeDisplayName { get; }
        public string LADARName { get; }

        public ToolBallScanCompletedArgs() : this(false, null, string.Empty, string.Empty)
        {
        }

        public ToolBallScanCompletedArgs(bool success, APIFeatureBase sphereFeature, string nodeDisplayName, string ladarName)
        {
            Success = success;
            SphereFeature = sphereFeature;
            NodeDisplayName = nodeDisplayName;
            LADARName = ladarName;
        }
    }
}
