/*
 * Describes one node of a project tree. It holds the node's names, its enabled, root, active and
 * collapsed state, several type fields (node, group, feature, instrument, point cloud), a few
 * visual toggles, and the WPF elements that draw it. The first seven properties carry MessagePack
 * keys 0 to 6. The TreeNodeUIElements object is kept out of both binary and MessagePack
 * serialization, so a serialized node carries only data and no visuals. Setting DatumName both
 * stores the name and pushes it into those visuals.
 */
using System;
using MessagePack;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;

namespace API.Globals
{
    [Serializable]
    [MessagePackObject(keyAsPropertyName: true)]
    public class TreeNodeDetails
    {
        [Key(0)]
        public string InternalName { get; set; } = String.Empty;
        /// <summary>
        /// The field target applies NonSerialized to the property's backing field, because that
        /// attribute is only valid on fields. IgnoreMember keeps the object out of MessagePack.
        /// </summary>
        [field: NonSerialized]
        [IgnoreMember]
        public TreeNodeUIElements TreeNodeUIElements {get;set;} = new TreeNodeUIElements();

        [Key(1)]
        public bool IsNodeEnabled { get; set; } = true;
        [Key(2)]
        public string DisplayName { get; set; } = "Default Name";
        [Key(3)]
        public NodeType NodeType { get; set; }
        /// <summary>
        /// Defines if this node is the root node
        /// </summary>
        [Key(4)]
        public bool IsRootNode { get; set; }
        /// <summary>
        /// Defines that if this node is active object under root node. Means, a status if this node can be visually edited
        /// </summary>
        [Key(5)]
        public bool IsThisNodeActive { get; set; }
        [Key(6)]
        public bool IsCollapsed { get; set; }
        /// <summary>
        /// A node can be one of the nodes from below enum
        /// </summary>
        public TreeGroupType TreeGroupType { get; set; }
        /// <summary>
        /// Status about this node under a group, if this group is active
        /// </summary>
        public bool IsActiveGroup { get; set; }
        public bool IsNormalVisualized { get; set; }
        private string _DatumName;
        public string DatumName
        {
            get
            {
                return _DatumName;
            }
            // The field is assigned before the UI update. This means the name is kept even when
            // the UI object has no box label and UpdateDatumName only logs a warning and returns.
            set
            {
                _DatumName = value;
                TreeNodeUIElements.UpdateDatumName(value);
            }
        }

        public InstrumentType InstrumentType { get; set; }
        public SupportingInstrumentType SupportingInstrumentType { get; set; }
        public bool IsRangeVisualized { get; set; }
        public FeatureNominalType FeatureNominalType { get; set; } = FeatureNominalType.Nominal;
        public FeatureType FeatureType { get; set; } = FeatureType.None;
        public PointCloudType PointCloudType { get; set; }
        public bool IsAnnotationVisible { get; set; }
        /// <summary>
        /// The constructor body runs after the property initializers, so its values win. For
        /// example, FeatureNominalType ends up Measured even though its initializer gives Nominal,
        /// and TreeNodeUIElements is replaced by a second default instance.
        /// </summary>
        public TreeNodeDetails()
        {
            try
            {
                InternalName = String.Empty;
                TreeNodeUIElements = new TreeNodeUIElements();
                IsNodeEnabled = true;
                DisplayName = "Default Name";
                NodeType = API.Globals.NodeType.None;
                IsRootNode = false;
                IsThisNodeActive = false;
                IsCollapsed = false;
                TreeGroupType = TreeGroupType.None;
                IsActiveGroup = false;
                IsNormalVisualized = false;
                FeatureNominalType = FeatureNominalType.Measured;
                InstrumentType = API.Globals.InstrumentType.None;
                IsRangeVisualized = false;
                FeatureType = FeatureType.None;
                PointCloudType = PointCloudType.PointCloudType_Surface;
                // Reads a global setting, so it is assigned last. If that read throws, every other
                // property is already set and the exception is only logged.
                IsAnnotationVisible = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
