/*
 * Shared tree-view support types: a handle that carries the details of a clicked tree node, static
 * maps from node and feature kinds to icon paths, and a generic tree that collects children and
 * walks them. The handle is filled once by one of two constructors and then only read; its fields
 * are readonly, though the list they hold can still be changed. ToString turns the handle into a
 * single text line. The icon maps are split by display state (measured, nominal, hidden), so a
 * caller picks a map by state and then looks up the node or feature kind. TreeDS builds a tree
 * top-down through AddChild and visits it depth-first through Traverse, which expects its payload
 * to be TreeNodeDetails. Every constructor and method here logs and swallows its own exceptions
 * instead of throwing.
 */
using MeasurePro.Utilities;
using System;
using System.Collections.Generic;
using System.Linq;

namespace API.Globals
{
    /// <summary>
    /// Used to share the click event after node is clicked. Check ClickEventIdentifier for all the click event on tree.
    /// </summary>
    public class TreeNodeToTreemodelOperationHandle
    {
        /// <summary>
        ///  Event identifier is used to identify what kind of windows/dialog we have to open with in what kind of UI events.
        /// </summary>
        public readonly NodeType NodeType;

        /// <summary>
        ///  Click event type.
        /// </summary>
        public readonly ClickEventIdentifier ClickEventIdentifier;

        /// <summary>
        /// This is the name that is going to get treated as the unique identifier.
        /// </summary>
        public readonly string InternalName;

        /// <summary>
        ///  DisplayName of the node to display.
        /// </summary>
        public readonly string DisplayName;

        /// <summary>
        /// // ListOfOtherData may contains a list of other data like categories. 
        /// ListOfOtherData may contains all the leaf node name acording to their categories. Variable length data,  
        /// Like list of categories or any other input or output data from the function that needs to be passed around.
        /// //                                         X_parentnode
        ///                //                                         |
        ///                //                                         |
        ///                //      Category1       Categry2           Category3
        ///                //          |             |                  |
        ///                //          |             |                  |
        ///                //      Alignment1      Alignment3          Alignment5
        ///                //      Alignment2      Alignment4          Alignment6
        ///                // X_node has Category1, Category2, Category3 with their respective leaf node.
        ///        // X_data = List<string> contains - Category1, Category2 and Category3
        ///        // ListOfOtherData = List<string> contains - Alignment1,Alignment2,'end_of_line' ,Alignment3,Alignment4 , 'end_of_line' , Alignment5,Alignment6
        /// </summary>
        public readonly List<object> ListOfOtherData;

        /// <summary>
        /// Single-object overload: whatever is passed is stored as one element and never unpacked.
        /// Because a List&lt;string&gt; is not a List&lt;object&gt;, a call passing a
        /// List&lt;string&gt; of three category names lands here and yields a one-element
        /// ListOfOtherData whose only item is that list; ToString handles that shape. With only
        /// four arguments this overload is the one chosen, since the other requires a fifth.
        /// </summary>
        public TreeNodeToTreemodelOperationHandle(NodeType nodeType, ClickEventIdentifier clickEventIdentifier, string currentInternalName, string currentDisplayName, object listOfOtherData = null)
        {
            try
            {
                this.NodeType = nodeType;
                this.ClickEventIdentifier = clickEventIdentifier;
                this.InternalName = currentInternalName;
                this.DisplayName = currentDisplayName;
                // Starting with an empty list means ListOfOtherData is non-null whenever
                // construction gets this far, so ToString and callers can iterate it without a
                // null check; a null argument leaves it empty.
                this.ListOfOtherData = new List<object>();
                if (listOfOtherData != null)
                {
                    this.ListOfOtherData = new List<object>() { listOfOtherData };
                }
            }
            catch (Exception ex)
            {
                // Failures are logged (message, then stack trace) and not rethrown, so the caller
                // still gets an instance; fields assigned before the failing step keep their
                // values and the rest stay at their defaults, for example ListOfOtherData would
                // then be null.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// List overload: chosen when the argument is typed List&lt;object&gt;, including a literal
        /// null as fifth argument, because List&lt;object&gt; is the more specific match. The
        /// elements are copied into a fresh list, so adding to or removing from the caller's list
        /// afterwards does not change this handle, although the element objects themselves are
        /// shared.
        /// </summary>
        public TreeNodeToTreemodelOperationHandle(NodeType nodeType, ClickEventIdentifier clickEventIdentifier, string currentInternalName, string currentDisplayName, List<object> listOfOtherData)
        {
            try
            {
                this.NodeType = nodeType;
                this.ClickEventIdentifier = clickEventIdentifier;
                this.InternalName = currentInternalName;
                this.DisplayName = currentDisplayName;
                this.ListOfOtherData = new List<object>();
                if (listOfOtherData != null)
                {
                    // Elements are copied one by one in their original order, with null entries
                    // kept.
                    foreach (object data in listOfOtherData)
                    {
                        this.ListOfOtherData.Add(data);
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Returns the string object of the header.
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            try
            {
                // Only string items and List<string> items contribute text; items of any other
                // type, including a List<object> or null, are passed over by both checks below.
                string strListOfOtherData = string.Empty;

                foreach (object item in ListOfOtherData)
                {
                    // The two type tests are independent ifs, but a value can match at most one of
                    // them because string and List<string> are unrelated types.
                    if (item is string)
                    {
                        // Strings are appended with no separator between them: items A and B give
                        // AB.
                        strListOfOtherData += item.ToString();
                    }
                    if (item is List<string>)
                    {
                        // A nested List<string>, as stored by the single-object constructor, is
                        // rendered by the ToString2 extension with a comma as its argument and
                        // appended directly after any earlier text.
                        strListOfOtherData += (item as List<string>).ToString2(",");
                    }
                }

                // If nothing contributed text (an empty list, only other types, or only empty
                // strings), the whole ListOfOtherData is formatted with ToString2 instead of
                // leaving that part of the line blank.
                if (string.IsNullOrEmpty(strListOfOtherData))
                {
                    return "TreeNodeToTreemodelOperationHandle:- NodeType:" + NodeType + ", ClickEventIdentifier:" + ClickEventIdentifier + ", InternalName:" + InternalName + ", DisplayName:" + DisplayName + ", ListOfOtherData:" + ListOfOtherData.ToString2(",");
                }
                return "TreeNodeToTreemodelOperationHandle:- NodeType:" + NodeType + ", ClickEventIdentifier:" + ClickEventIdentifier + ", InternalName:" + InternalName + ", DisplayName:" + DisplayName + ", ListOfOtherData:" + strListOfOtherData;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached only when building the text threw; the exception has already been logged and
            // an empty string is returned instead of propagating it.
            return string.Empty;
        }
    }

    /// <summary>
    /// Icon path tables for tree nodes. Each private constant is a relative path to a PNG, grouped
    /// by folder (Measured, Nominal, Hidden, ParentNode), and the public dictionaries map a node or
    /// feature kind to one of those paths for a given display state. The dictionaries are public
    /// static fields that are not readonly, so any code can replace or edit them and the change is
    /// seen by every later lookup.
    /// </summary>
    [Serializable]
    public static class TreeNodeImages
    {
        // Measured node images
        private const string POINT_CLOUD_MEASURED = "../Images/TreeIcons/Measured/PointCloud.png";
        /// <summary>
        /// The icon folders largely reuse the same file names, so the icon for one kind in another
        /// state differs only in the folder segment of the path.
        /// </summary>
        private const string CAD_MEASURED = "../Images/TreeIcons/Measured/CAD.png";
        private const string FEATURES_MEASURED = "../Images/TreeIcons/Measured/Features.png";
        private const string FRAMES_MEASURED = "../Images/TreeIcons/Measured/Frames.png";
        private const string FEATURE_POINT_MEASURED = "../Images/TreeIcons/Measured/FeaturePoint.png";
        private const string FEATURE_PLANE_MEASURED = "../Images/TreeIcons/Measured/FeaturePlane.png";
        private const string FEATURE_CIRCLE_MEASURED = "../Images/TreeIcons/Measured/FeatureCircle.png";
        private const string FEATURE_CYLINDER_MEASURED = "../Images/TreeIcons/Measured/FeatureCylinder.png";
        private const string FEATURE_CONE_MEASURED = "../Images/TreeIcons/Measured/FeatureCone.png";
        private const string FEATURE_DISTANCE_MEASURED = "../Images/TreeIcons/Measured/FeatureDistance.png";
        private const string FEATURE_SPHERE_MEASURED = "../Images/TreeIcons/Measured/FeaturedSphere.png";
        private const string FEATURE_RECT_MEASURED = "../Images/TreeIcons/Measured/FeatureRect.png";
        private const string FEATURE_LINE_MEASURED = "../Images/TreeIcons/Measured/FeatureLine.png";
        private const string FEATURE_ANGLE_MEASURED = "../Images/TreeIcons/Measured/FeaturedAngle.png";
        private const string FEATURE_SLOT_MEASURED = "../Images/TreeIcons/Measured/FeaturedSlot.png";
        private const string FEATURE_EDGE_MEASURED = "../Images/TreeIcons/Measured/FeatureInnerEdge.png";
        private const string INSTRUMENT_MEASURED = "../Images/TreeIcons/Measured/InstrumentTree.png";
        private const string PROJECT_ROOT_MEASURED = "../Images/TreeIcons/Measured/ProjectTree.png";
        private const string REPORT_MEASURED = "../Images/TreeIcons/Measured/ReportTree.png";
        private const string DEVICE_POSITION_MEASURED = "../Images/TreeIcons/Measured/DevicePosition.png";
        private const string RELATIONSHIP_MEASURED = "../Images/TreeIcons/Measured/Relationship.png";
        private const string COLORMAP_MEASURED = "../Images/TreeIcons/Measured/ColorMap.png";
        private const string CADCONTOURPATHS_MEASURED = "../Images/TreeIcons/Measured/ContourPaths.png";
        private const string LADARPATH_MEASURED = "../Images/TreeIcons/Measured/LadarPath.png";
        private const string MESH_DATA_MEASURED = "../Images/TreeIcons/Measured/MeshData.png";

        //Nominal node images
        private const string POINT_CLOUD_NOMINAL = "../Images/TreeIcons/Nominal/PointCloud.png";
        private const string CAD_NOMINAL = "../Images/TreeIcons/Nominal/CAD.png";
        private const string FEATURES_NOMINAL = "../Images/TreeIcons/Nominal/Features.png";
        private const string FRAMES_NOMINAL = "../Images/TreeIcons/Nominal/Frames.png";
        private const string FEATURE_POINT_NOMINAL = "../Images/TreeIcons/Nominal/FeaturePoint.png";
        private const string FEATURE_PLANE_NOMINAL = "../Images/TreeIcons/Nominal/FeaturePlane.png";
        private const string FEATURE_CIRCLE_NOMINAL = "../Images/TreeIcons/Nominal/FeatureCircle.png";
        private const string FEATURE_CYLINDER_NOMINAL = "../Images/TreeIcons/Nominal/FeatureCylinder.png";
        private const string FEATURE_CONE_NOMINAL = "../Images/TreeIcons/Nominal/FeatureCone.png";
        private const string FEATURE_DISTANCE_NOMINAL = "../Images/TreeIcons/Nominal/FeatureDistance.png";
        private const string FEATURE_SPHERE_NOMINAL = "../Images/TreeIcons/Nominal/FeaturedSphere.png";
        private const string FEATURE_RECT_NOMINAL = "../Images/TreeIcons/Nominal/FeatureRect.png";
        private const string FEATURE_LINE_NOMINAL = "../Images/TreeIcons/Nominal/FeatureLine.png";
        private const string FEATURE_ANGLE_NOMINAL = "../Images/TreeIcons/Nominal/FeaturedAngle.png";
        private const string FEATURE_SLOT_NOMINAL = "../Images/TreeIcons/Nominal/FeaturedSlot.png";
        private const string FEATURE_EDGE_NOMINAL = "../Images/TreeIcons/Nominal/FeatureInnerEdge.png";
        private const string INSTRUMENT_NOMINAL = "../Images/TreeIcons/Nominal/InstrumentTree.png";
        private const string PROJECT_ROOT_NOMINAL = "../Images/TreeIcons/Nominal/ProjectTree.png";
        private const string REPORT_NOMINAL = "../Images/TreeIcons/Nominal/ReportTree.png";
        private const string DEVICE_POSITION_NOMINAL = "../Images/TreeIcons/Nominal/DevicePosition.png";
        private const string RELATIONSHIP_NOMINAL = "../Images/TreeIcons/Nominal/Relationship.png";
        private const string COLORMAP_NOMINAL = "../Images/TreeIcons/Nominal/ColorMap.png";
        private const string CADCONTOURPATHS_NOMINAL = "../Images/TreeIcons/Nominal/ContourPaths.png";
        private const string LADARPATH_NOMINAL = "../Images/TreeIcons/Nominal/LadarPath.png";
        private const string MESH_DATA_NOMINAL = "../Images/TreeIcons/Nominal/MeshData.png";

        //Hidden node images
        private const string POINT_CLOUD_HIDDEN = "../Images/TreeIcons/Hidden/PointCloud.png";
        private const string CAD_HIDDEN = "../Images/TreeIcons/Hidden/CAD.png";
        private const string FEATURES_HIDDEN = "../Images/TreeIcons/Hidden/Features.png";
        private const string FRAMES_HIDDEN = "../Images/TreeIcons/Hidden/Frames.png";
        private const string FEATURE_POINT_HIDDEN = "../Images/TreeIcons/Hidden/FeaturePoint.png";
        private const string FEATURE_PLANE_HIDDEN = "../Images/TreeIcons/Hidden/FeaturePlane.png";
        private const string FEATURE_CIRCLE_HIDDEN = "../Images/TreeIcons/Hidden/FeatureCircle.png";
        private const string FEATURE_CYLINDER_HIDDEN = "../Images/TreeIcons/Hidden/FeatureCylinder.png";
        private const string FEATURE_CONE_HIDDEN = "../Images/TreeIcons/Hidden/FeatureCone.png";
        private const string FEATURE_DISTANCE_HIDDEN = "../Images/TreeIcons/Hidden/FeatureDistance.png";
        private const string FEATURE_SPHERE_HIDDEN = "../Images/TreeIcons/Hidden/FeaturedSphere.png";
        private const string FEATURE_RECT_HIDDEN = "../Images/TreeIcons/Hidden/FeatureRect.png";
        private const string FEATURE_LINE_HIDDEN = "../Images/TreeIcons/Hidden/FeatureLine.png";
        private const string FEATURE_ANGLE_HIDDEN = "../Images/TreeIcons/Hidden/FeaturedAngle.png";
        private const string FEATURE_SLOT_HIDDEN = "../Images/TreeIcons/Hidden/FeaturedSlot.png";
        private const string FEATURE_EDGE_HIDDEN = "../Images/TreeIcons/Hidden/FeatureInnerEdge.png";
        private const string INSTRUMENT_HIDDEN = "../Images/TreeIcons/Hidden/InstrumentTree.png";
        /// <summary>
        /// Same file as INSTRUMENT_HIDDEN; the maps use the INSTRUMENT constants for
        /// supporting-instrument kinds, so both kinds show the same picture.
        /// </summary>
        private const string SUPPORTING_INSTRUMENT_HIDDEN = "../Images/TreeIcons/Hidden/InstrumentTree.png";
        private const string PROJECT_ROOT_HIDDEN = "../Images/TreeIcons/Hidden/ProjectTree.png";
        private const string REPORT_HIDDEN = "../Images/TreeIcons/Hidden/ReportTree.png";
        private const string DEVICE_POSITION_HIDDEN = "../Images/TreeIcons/Hidden/DevicePosition.png";
        private const string RELATIONSHIP_HIDDEN = "../Images/TreeIcons/Hidden/Relationship.png";
        private const string COLORMAP_HIDDEN = "../Images/TreeIcons/Hidden/ColorMap.png";
        private const string CADCONTOURPATHS_HIDDEN = "../Images/TreeIcons/Hidden/ContourPaths.png";
        private const string LADARPATH_HIDDEN = "../Images/TreeIcons/Hidden/LadarPath.png";
        private const string MESH_DATA_HIDDEN = "../Images/TreeIcons/Hidden/MeshData.png";

        // Parent images
        private const string POINT_CLOUD_PARENT = "../Images/TreeIcons/ParentNode/PointCloud.png";
        private const string CAD_PARENT = "../Images/TreeIcons/ParentNode/CAD.png";
        private const string FEATURES_PARENT = "../Images/TreeIcons/ParentNode/Features.png";
        private const string FEATURE_POINT_PARENT = "../Images/TreeIcons/ParentNode/FeaturePoint.png";
        private const string FRAMES_PARENT = "../Images/TreeIcons/ParentNode/Frames.png";
        private const string INSTRUMENT_PARENT = "../Images/TreeIcons/ParentNode/InstrumentTree.png";
        private const string SUPPORTING_INSTRUMENT_PARENT = "../Images/TreeIcons/ParentNode/InstrumentTree.png";
        private const string PROJECT_ROOT_PARENT = "../Images/TreeIcons/ParentNode/ProjectTree.png";
        private const string REPORT_PARENT = "../Images/TreeIcons/ParentNode/ReportTree.png";
        private const string DEVICE_POSITION_PARENT = "../Images/TreeIcons/ParentNode/DevicePosition.png";
        private const string RELATIONSHIP_PARENT = "../Images/TreeIcons/ParentNode/Relationship.png";
        private const string COLORMAP_PARENT = "../Images/TreeIcons/ParentNode/ColorMap.png";
        private const string CADCONTOURPATHS_PARENT = "../Images/TreeIcons/ParentNode/ContourPaths.png";
        private const string LADARPATH_PARENT = "../Images/TreeIcons/ParentNode/LadarPath.png";
        private const string MESH_DATA_PARENT = "../Images/TreeIcons/ParentNode/MeshData.png";

        // Another images
        private const string SIMULATION = "../Images/RobotModel.png";
        private const string SCAN_VOLUME = "../Images/ScanVolumn.png";
        private const string GROUP_PIC = "../Images/TreeIcons/ParentNode/Groups.png";

        /// <summary>
        /// Measured-state map. Parent-node kinds use the ParentNode icons, and many leaf kinds
        /// reuse their parent's icon too (for example CADLeafNode and ReportLeafNode), while
        /// point-cloud, point, feature and mesh leaves get Measured icons. An indexer lookup throws
        /// KeyNotFoundException for a kind without an entry, and a duplicated key in this
        /// initializer would fail static initialization, surfacing as a TypeInitializationException
        /// on first use of the class.
        /// </summary>
        public static Dictionary<NodeType, string> TREE_NODE_IMAGES_MEASURED = new Dictionary<NodeType, string>()
        {
            { NodeType.PointCloudsParentNode, TreeNodeImages.POINT_CLOUD_PARENT },
            { NodeType.PointCloudsLeafNode, TreeNodeImages.POINT_CLOUD_MEASURED },

            { NodeType.CADParentNode, TreeNodeImages.CAD_PARENT },
            { NodeType.CADLeafNode, TreeNodeImages.CAD_PARENT },

            { NodeType.GeneratedPathsParentNode, TreeNodeImages.LADARPATH_PARENT},
            { NodeType.GeneratedPathsLeafNode, TreeNodeImages.LADARPATH_PARENT},

            { NodeType.PointsParentNode, TreeNodeImages.FEATURE_POINT_PARENT },
            { NodeType.PointsLeafNode, TreeNodeImages.FEATURE_POINT_MEASURED },

            { NodeType.FeaturesParentNode, TreeNodeImages.FEATURES_PARENT },
            { NodeType.FeaturesLeafNode, TreeNodeImages.FEATURES_MEASURED },

            { NodeType.CoordinateFrameParentNode, TreeNodeImages.FRAMES_PARENT },
            { NodeType.CoordinateFrameLeafNode, TreeNodeImages.FRAMES_PARENT },

            { NodeType.Group, TreeNodeImages.GROUP_PIC },
            { NodeType.Root, TreeNodeImages.PROJECT_ROOT_PARENT },

            { NodeType.ReportParentNode, TreeNodeImages.REPORT_PARENT },
            { NodeType.ReportLeafNode, TreeNodeImages.REPORT_PARENT },

            { NodeType.InstrumentParentNode, TreeNodeImages.INSTRUMENT_PARENT },
            { NodeType.InstrumentLeafNode, TreeNodeImages.INSTRUMENT_PARENT },

            { NodeType.SupportingInstrumentParentNode, TreeNodeImages.INSTRUMENT_PARENT },
            { NodeType.SupportingInstrumentLeafNode, TreeNodeImages.INSTRUMENT_PARENT },

            { NodeType.RelationshipsParentNode, TreeNodeImages.RELATIONSHIP_PARENT },
            { NodeType.RelationshipsLeafNode, TreeNodeImages.RELATIONSHIP_PARENT },

            { NodeType.ColorMapParentNode, TreeNodeImages.COLORMAP_PARENT},
            { NodeType.ColorMapLeafNode, TreeNodeImages.COLORMAP_PARENT },

            { NodeType.DevicePositionParentNode, TreeNodeImages.DEVICE_POSITION_PARENT },
            { NodeType.DevicePositionLeafNode, TreeNodeImages.DEVICE_POSITION_PARENT },

            { NodeType.DevicePositionEndNode, TreeNodeImages.FRAMES_PARENT },

            { NodeType.CADContourPathDetailsLeafNode, TreeNodeImages.CADCONTOURPATHS_MEASURED },

            { NodeType.None, TreeNodeImages.RELATIONSHIP_MEASURED },

            { NodeType.MeshParentNode, TreeNodeImages.MESH_DATA_PARENT },
            { NodeType.MeshLeafNode, TreeNodeImages.MESH_DATA_MEASURED }
        };

        /// <summary>
        /// Nominal-state map, laid out like the measured one; it differs from the measured map only
        /// in the entries that point at a Nominal icon: PointCloudsLeafNode, PointsLeafNode,
        /// FeaturesParentNode, FeaturesLeafNode, RelationshipsLeafNode, ColorMapParentNode and
        /// MeshLeafNode.
        /// </summary>
        public static Dictionary<NodeType, string> TREE_NODE_IMAGES_NOMINAL = new Dictionary<NodeType, string>()
        {
            { NodeType.PointCloudsParentNode, TreeNodeImages.POINT_CLOUD_PARENT },
            { NodeType.PointCloudsLeafNode, TreeNodeImages.POINT_CLOUD_NOMINAL },

            { NodeType.CADParentNode, TreeNodeImages.CAD_PARENT },
            { NodeType.CADLeafNode, TreeNodeImages.CAD_PARENT },

            { NodeType.GeneratedPathsParentNode, TreeNodeImages.LADARPATH_PARENT },
            { NodeType.GeneratedPathsLeafNode, TreeNodeImages.LADARPATH_PARENT},

            { NodeType.PointsParentNode, TreeNodeImages.FEATURE_POINT_PARENT },
            { NodeType.PointsLeafNode, TreeNodeImages.FEATURE_POINT_NOMINAL },

            { NodeType.FeaturesParentNode, TreeNodeImages.FEATURES_NOMINAL },
            { NodeType.FeaturesLeafNode, TreeNodeImages.FEATURES_NOMINAL },

            { NodeType.CoordinateFrameParentNode, TreeNodeImages.FRAMES_PARENT },
            { NodeType.CoordinateFrameLeafNode, TreeNodeImages.FRAMES_PARENT },

            { NodeType.Group, TreeNodeImages.GROUP_PIC },
            { NodeType.Root, TreeNodeImages.PROJECT_ROOT_PARENT },

            { NodeType.ReportParentNode, TreeNodeImages.REPORT_PARENT },
            { NodeType.ReportLeafNode, TreeNodeImages.REPORT_PARENT },

            { NodeType.InstrumentParentNode, TreeNodeImages.INSTRUMENT_PARENT },
            { NodeType.InstrumentLeafNode, TreeNodeImages.INSTRUMENT_PARENT },

            { NodeType.SupportingInstrumentParentNode, TreeNodeImages.INSTRUMENT_PARENT },
            { NodeType.SupportingInstrumentLeafNode, TreeNodeImages.INSTRUMENT_PARENT },

            { NodeType.RelationshipsParentNode, TreeNodeImages.RELATIONSHIP_PARENT },
            { NodeType.RelationshipsLeafNode, TreeNodeImages.RELATIONSHIP_NOMINAL },

            { NodeType.ColorMapLeafNode, TreeNodeImages.COLORMAP_PARENT},
            { NodeType.ColorMapParentNode, TreeNodeImages.COLORMAP_NOMINAL },

            { NodeType.DevicePositionParentNode, TreeNodeImages.DEVICE_POSITION_PARENT },
            { NodeType.DevicePositionLeafNode, TreeNodeImages.DEVICE_POSITION_PARENT },

            { NodeType.DevicePositionEndNode, TreeNodeImages.FRAMES_PARENT },

            { NodeType.CADContourPathDetailsLeafNode, TreeNodeImages.CADCONTOURPATHS_MEASURED },

            { NodeType.None, TreeNodeImages.RELATIONSHIP_MEASURED },

            { NodeType.MeshParentNode, TreeNodeImages.MESH_DATA_PARENT },
            { NodeType.MeshLeafNode, TreeNodeImages.MESH_DATA_NOMINAL }
        };

        /// <summary>
        /// Hidden-state map: every kind, parents included, points at a Hidden icon, except Group,
        /// which keeps GROUP_PIC, and None, which keeps the measured relationship icon as in the
        /// other two maps.
        /// </summary>
        public static Dictionary<NodeType, string> TREE_NODE_IMAGES_HIDDEN = new Dictionary<NodeType, string>()
        {
            { NodeType.PointCloudsParentNode, TreeNodeImages.POINT_CLOUD_HIDDEN },
            { NodeType.PointCloudsLeafNode, TreeNodeImages.POINT_CLOUD_HIDDEN },

            { NodeType.CADParentNode, TreeNodeImages.CAD_HIDDEN },
            { NodeType.CADLeafNode, TreeNodeImages.CAD_HIDDEN },

            { NodeType.GeneratedPathsParentNode, TreeNodeImages.LADARPATH_HIDDEN},
            { NodeType.GeneratedPathsLeafNode, TreeNodeImages.LADARPATH_HIDDEN},

            { NodeType.PointsParentNode, TreeNodeImages.FEATURE_POINT_HIDDEN },
            { NodeType.PointsLeafNode, TreeNodeImages.FEATURE_POINT_HIDDEN },

            { NodeType.FeaturesParentNode, TreeNodeImages.FEATURES_HIDDEN },
            { NodeType.FeaturesLeafNode, TreeNodeImages.FEATURES_HIDDEN },

            { NodeType.CoordinateFrameParentNode, TreeNodeImages.FRAMES_HIDDEN },
            { NodeType.CoordinateFrameLeafNode, TreeNodeImages.FRAMES_HIDDEN },

            { NodeType.Group, TreeNodeImages.GROUP_PIC },
            { NodeType.Root, TreeNodeImages.PROJECT_ROOT_HIDDEN },

            { NodeType.ReportParentNode, TreeNodeImages.REPORT_HIDDEN },
            { NodeType.ReportLeafNode, TreeNodeImages.REPORT_HIDDEN },

            { NodeType.InstrumentParentNode, TreeNodeImages.INSTRUMENT_HIDDEN },
            { NodeType.InstrumentLeafNode, TreeNodeImages.INSTRUMENT_HIDDEN },

            { NodeType.SupportingInstrumentParentNode, TreeNodeImages.INSTRUMENT_HIDDEN },
            { NodeType.SupportingInstrumentLeafNode, TreeNodeImages.INSTRUMENT_HIDDEN },

            { NodeType.RelationshipsParentNode, TreeNodeImages.RELATIONSHIP_HIDDEN },
            { NodeType.RelationshipsLeafNode, TreeNodeImages.RELATIONSHIP_HIDDEN },

            { NodeType.ColorMapLeafNode, TreeNodeImages.COLORMAP_HIDDEN },
            { NodeType.ColorMapParentNode, TreeNodeImages.COLORMAP_HIDDEN },

            { NodeType.DevicePositionParentNode, TreeNodeImages.DEVICE_POSITION_HIDDEN },
            { NodeType.DevicePositionLeafNode, TreeNodeImages.DEVICE_POSITION_HIDDEN },

            { NodeType.DevicePositionEndNode, TreeNodeImages.FRAMES_HIDDEN },

            { NodeType.CADContourPathDetailsLeafNode, TreeNodeImages.CADCONTOURPATHS_HIDDEN },

            { NodeType.None, TreeNodeImages.RELATIONSHIP_MEASURED },

            { NodeType.MeshParentNode, TreeNodeImages.MESH_DATA_HIDDEN },
            { NodeType.MeshLeafNode, TreeNodeImages.MESH_DATA_HIDDEN }
        };

        /// <summary>
        /// Feature-kind maps, one per display state, give a geometry-specific icon for each
        /// FeatureType listed, and FeatureType.None falls back to the generic features icon of the
        /// same state. Unlike the NodeType maps, the three feature maps have the same keys and
        /// differ only by folder.
        /// </summary>
        public static Dictionary<FeatureType, string> FEATURES_TREE_NODE_IMAGES_MEASURED = new Dictionary<FeatureType, string>()
        {
            { FeatureType.Circle, TreeNodeImages.FEATURE_CIRCLE_MEASURED },
            { FeatureType.Cone, TreeNodeImages.FEATURE_CONE_MEASURED },
            { FeatureType.Cylinder, TreeNodeImages.FEATURE_CYLINDER_MEASURED },
            { FeatureType.Edge, TreeNodeImages.FEATURE_EDGE_MEASURED },
            { FeatureType.Line, TreeNodeImages.FEATURE_LINE_MEASURED },
            { FeatureType.None, TreeNodeImages.FEATURES_MEASURED },
            { FeatureType.Plane, TreeNodeImages.FEATURE_PLANE_MEASURED },
            { FeatureType.Point, TreeNodeImages.FEATURE_POINT_MEASURED },
            { FeatureType.Rectangle, TreeNodeImages.FEATURE_RECT_MEASURED },
            { FeatureType.Slot, TreeNodeImages.FEATURE_SLOT_MEASURED },
            { FeatureType.Sphere, TreeNodeImages.FEATURE_SPHERE_MEASURED },
        };

        /// <summary>
        /// Nominal counterpart of the feature map above, with the same eleven keys.
        /// </summary>
        public static Dictionary<FeatureType, string> FEATURES_TREE_NODE_IMAGES_NOMINAL = new Dictionary<FeatureType, string>()
        {
            { FeatureType.Circle, TreeNodeImages.FEATURE_CIRCLE_NOMINAL },
            { FeatureType.Cone, TreeNodeImages.FEATURE_CONE_NOMINAL },
            { FeatureType.Cylinder, TreeNodeImages.FEATURE_CYLINDER_NOMINAL },
            { FeatureType.Edge, TreeNodeImages.FEATURE_EDGE_NOMINAL },
            { FeatureType.Line, TreeNodeImages.FEATURE_LINE_NOMINAL },
            { FeatureType.None, TreeNodeImages.FEATURES_NOMINAL },
            { FeatureType.Plane, TreeNodeImages.FEATURE_PLANE_NOMINAL },
            { FeatureType.Point, TreeNodeImages.FEATURE_POINT_NOMINAL },
            { FeatureType.Rectangle, TreeNodeImages.FEATURE_RECT_NOMINAL },
            { FeatureType.Slot, TreeNodeImages.FEATURE_SLOT_NOMINAL },
            { FeatureType.Sphere, TreeNodeImages.FEATURE_SPHERE_NOMINAL },
        };

        public static Dictionary<FeatureType, string> FEATURES_TREE_NODE_IMAGES_HIDDEN = new Dictionary<FeatureType, string>()
        {
            { FeatureType.Circle, TreeNodeImages.FEATURE_CIRCLE_HIDDEN },
            { FeatureType.Cone, TreeNodeImages.FEATURE_CONE_HIDDEN },
            { FeatureType.Cylinder, TreeNodeImages.FEATURE_CYLINDER_HIDDEN },
            { FeatureType.Edge, TreeNodeImages.FEATURE_EDGE_HIDDEN },
            { FeatureType.Line, TreeNodeImages.FEATURE_LINE_HIDDEN },
            { FeatureType.None, TreeNodeImages.FEATURES_HIDDEN },
            { FeatureType.Plane, TreeNodeImages.FEATURE_PLANE_HIDDEN },
            { FeatureType.Point, TreeNodeImages.FEATURE_POINT_HIDDEN },
            { FeatureType.Rectangle, TreeNodeImages.FEATURE_RECT_HIDDEN },
            { FeatureType.Slot, TreeNodeImages.FEATURE_SLOT_HIDDEN },
            { FeatureType.Sphere, TreeNodeImages.FEATURE_SPHERE_HIDDEN },
        };
    }

    /// <summary>
    /// Generic n-ary tree in which each instance is one node holding its payload, its parent's
    /// payload and an ordered list of child subtrees. Trees are grown downward with AddChild and
    /// read with Traverse. The parent is stored as a payload value, not as a TreeDS reference, so a
    /// node cannot reach its parent's subtree through it.
    /// </summary>
    [Serializable]
    public class TreeDS<T>
    {
        /// <summary>
        /// Payload of the node that created this one through AddChild(T), or whatever value the
        /// constructor received.
        /// </summary>
        public readonly T ParentNode;
        /// <summary>
        /// Payload of this node; Traverse hands the whole TreeDS to its action, so callers read
        /// this field to get at the data.
        /// </summary>
        public readonly T node; // current node
        /// <summary>
        /// Children in insertion order; LinkedList keeps AddLast cheap, and Traverse visits the
        /// children in the same order they were added. It is created in the constructor and never
        /// reassigned.
        /// </summary>
        private readonly LinkedList<TreeDS<T>> children;

        /// <summary>
        /// Builds a node with no children; nothing checks that parentNode matches the node whose
        /// children list this one later joins.
        /// </summary>
        public TreeDS(T data, T parentNode)
        {
            try
            {
                this.node = data;
                this.children = new LinkedList<TreeDS<T>>();
                this.ParentNode = parentNode;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Wraps the payload in a new leaf whose ParentNode is this node's payload and appends it
        /// last. Duplicates are not checked, so adding the same payload twice creates two separate
        /// child nodes.
        /// </summary>
        public void AddChild(T data)
        {
            try
            {
                this.children.AddLast(new TreeDS<T>(data, this.node));
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Appends an already built subtree as it is, keeping its own children and its existing
        /// ParentNode value, which is not reset to this node's payload. Nothing prevents appending
        /// the same subtree twice, in which case Traverse visits it twice.
        /// </summary>
        public void AddChild(TreeDS<T> data)
        {
            try
            {
                this.children.AddLast(data);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Depth-first pre-order walk: the action sees this node, then each child subtree in
        /// insertion order. The node it is called on is passed to the action before any check,
        /// whatever its kind; the filter below applies only to children. Every child payload must
        /// be a TreeNodeDetails.
        /// </summary>
        public void Traverse(Action<TreeDS<T>> action)
        {
            try
            {
                action(this);
                foreach (TreeDS<T> child in children)
                {
                    // The as-cast yields null when a child's payload is not a TreeNodeDetails; the
                    // property access on the next line then throws, the catch below logs it, and
                    // the remaining siblings at this level are not visited.
                    TreeNodeDetails currentNode = child.node as TreeNodeDetails;
                    // Skips empty groups whose group type is not Clear. Example: under a root with
                    // children A (Group, Clear, no children), B (Group, other type, no children)
                    // and C (Group, other type, one child), the action runs on the root, A, C and
                    // C's child, but not on B.
                    if (currentNode.NodeType == NodeType.Group && currentNode.TreeGroupType != TreeGroupType.Clear && (child.children == null || child.children.Count == 0))
                    {
                        continue;
                    }
                    // Each child runs its own try/catch, so an exception inside a child's subtree
                    // is logged there and this loop continues with the next sibling.
                    child.Traverse(action);
                }
            }
            catch (Exception ex)
            {
                // Exceptions thrown by the action on this node also land here, which stops the
                // walk of this node's children but not of the caller's remaining siblings.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
