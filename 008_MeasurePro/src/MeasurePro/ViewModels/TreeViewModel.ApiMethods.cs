/*
 * Public operations on the measurement tree that find nodes by internal or display name and act on
 * them. They mark instruments active, move measured features or boundary point clouds under a
 * nominal or surface node, move device positions, list group contents, convert between node types
 * and group types, show or hide nodes with or without their backing data, and read the current
 * selection. Most methods resolve names with GetChildByInternalName, check the node's runtime
 * class and its TreeNodeDetails, then act. Moves between parents are queued on the UI thread
 * through MeasureProUtilities.InvokeUIAction. Every method catches any exception and logs its
 * message and stack trace, but what it returns after a failure differs from method to method.
 */
using API.Globals;
using Globals = API.Globals;
using MeasurePro.Models;
using MeasurePro.ViewModels;
using MeasurePro.Utilities;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using Loyc.Collections;
using System;
using System.Timers;
using MeasurePro.Utilities.ErrorHandle;
using Loyc;

namespace MeasurePro.ViewModels
{
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        #region Public Methods For API

        /// <summary>
        /// This function searches all the nodes for Intruments. 
        /// Then it changes the image and active state of the instrument node.
        /// </summary>
        /// <param name="instrumentName"></param>
        public bool SetInstrumentActive(string instrumentName, bool updateTreeModelData = true)
        {
            // Starts false and becomes true only when the name resolves to an InstrumentNode. A
            // missing name, a node of any other class, or an exception leaves it false.
            var result = false;
            try
            {
                // The lookup is by internal name, not display name, so callers must pass the
                // internal name.
                var instrumentNode = GetChildByInternalName(instrumentName);
                if (instrumentNode != null)
                {
                    if (instrumentNode is InstrumentNode nodeToSet)
                    {
                        // The same name is passed on with the active flag set to true, and
                        // updateTreeModelData is forwarded unchanged. Callers that omit it get
                        // true.
                        nodeToSet.SetNodeActive(instrumentName, true, updateTreeModelData);
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged as two entries and then swallowed, so the caller only
                // sees the false result.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            return result;
        }

        /// <summary>
        /// This function combines the Nominal and Measured feature nodes.
        /// </summary>
        /// <param name="nominalFeatureName"></param>
        /// <param name="measuredFeatureName"></param>
        /// <returns></returns>
        public bool CombineNominalAndMeasureFeature(string nominalFeatureName, string measuredFeatureName)
        {
            // Handles one measured feature. The overload below takes a list of measured names and
            // applies the same checks to each of them in turn.
            try
            {
                // Both names are resolved before any check. If either is missing, both type
                // branches are skipped and the method returns false.
                var nominalNode = GetChildByInternalName(nominalFeatureName);
                var measuredNode = GetChildByInternalName(measuredFeatureName);
                if (nominalNode != null && measuredNode != null)
                {
                    // The argument order matters. The first node must be a FeatureNode whose type
                    // is Nominal and the second a FeatureNode whose type is Measured. Swapped
                    // arguments fail this test and the PointFeatureNode test, so the result is
                    // false.
                    if (nominalNode is FeatureNode nominalFeatureNode && measuredNode is FeatureNode measuredFeatureNode && 
                               nominalFeatureNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Nominal && 
                               measuredFeatureNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Measured)
                    {
                        // When one nominal may hold only one measured feature, the move is refused
                        // once the nominal already has more than one item. A nominal with 2 items
                        // gives false; a nominal with 1 item goes ahead and ends up with 2.
                        if (!Constants.SupportMultipleMeasuredForOneNominalFeature && nominalNode.Items.Count > 1)
                        {
                            //An error will be logged in the other function
                            return false;
                        }

                        //Let UI Do It
                        MeasureProUtilities.InvokeUIAction((Action)(() =>
                        {
                            //Find The Measured Feature
                            var measuredFeature = (measuredNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(measuredNode.TreeNodeDetails.InternalName);
                            // GetChildByDetach is asked for the measured node by internal name on
                            // that node's own parent. A null result means nothing is inserted, and
                            // no error is reported.
                            if (measuredFeature != null)
                            {
                                //Files will be saved inside as we combined the nodes
                                nominalFeatureNode.Insert(measuredFeature as AbstractTreeNodeNew);
                            }
                        }), true, System.Windows.Threading.DispatcherPriority.Normal);
                        // True is returned as soon as the UI action has been handed over. It does
                        // not confirm that the detach found the node, because a null result inside
                        // the action is skipped silently.
                        return true;
                    }
                    else if (nominalNode is PointFeatureNode nominalPointNode && measuredNode is PointFeatureNode measuredPointNode && 
                               nominalPointNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Nominal && 
                               measuredPointNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Measured)
                    {
                        // Same limit as the FeatureNode branch, applied to pairs of
                        // PointFeatureNode.
                        if (!Constants.SupportMultipleMeasuredForOneNominalFeature && nominalNode.Items.Count > 1)
                        {
                            //An error will be logged in the other function
                            return false;
                        }

                        //Let UI Do It
                        MeasureProUtilities.InvokeUIAction((Action)(() =>
                        {
                            //Find The Measured Feature
                            var measuredFeature = (measuredNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(measuredNode.TreeNodeDetails.InternalName);
                            // Same null guard as the FeatureNode branch: only a detached node is
                            // inserted under the nominal point node.
                            if (measuredFeature != null)
                            {
                                //Files will be saved inside as we combined the nodes
                                nominalPointNode.Insert(measuredFeature as AbstractTreeNodeNew);
                            }
                        }), true, System.Windows.Threading.DispatcherPriority.Normal);
                        // As in the FeatureNode branch, true means the move was queued on the UI
                        // thread, not that it finished.
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged and swallowed; control then falls through to the false return below.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // Reached when a name is missing, when neither type branch matched, or after an
            // exception.
            return false;
        }

        /// <summary>
        /// This function combines the Nominal and Multiple Measured feature nodes.
        /// </summary>
        /// <param name="nominalFeatureName"></param>
        /// <param name="measuredFeatureNames"></param>
        /// <returns></returns>
        public bool CombineNominalAndMeasureFeature(string nominalFeatureName, List<string> measuredFeatureNames)
        {
            // Starts true and is only ever set to true. The method therefore returns true unless a
            // nominal-full check returns early or an exception occurs. Missing or mismatched
            // measured names are skipped without changing it; for example, ["M1", "unknown"] moves
            // M1, skips the other name and returns true.
            var returnValue = true;
            try
            {
                // The nominal is resolved once, outside the loop. If it is null, every iteration
                // is skipped and the method still returns true, as it does for an empty list.
                var nominalNode = GetChildByInternalName(nominalFeatureName);
                foreach (var measuredFeatureName in measuredFeatureNames)
                {
                    // Each measured name is resolved separately, so one missing name does not stop
                    // the others.
                    var measuredNode = GetChildByInternalName(measuredFeatureName);

                    // Both nodes are checked again on every pass because only the measured node
                    // changes between passes.
                    if (nominalNode != null && measuredNode != null)
                    {
                        if (nominalNode is FeatureNode nominalFeatureNode && measuredNode is FeatureNode measuredFeatureNode &&
                                   nominalFeatureNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Nominal && 
                                   measuredFeatureNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Measured)
                        {
                            // A nominal that is already full is refused, and nothing more is moved.
                            if (!Constants.SupportMultipleMeasuredForOneNominalFeature && nominalNode.Items.Count > 1)
                            {
                                // Moves already queued by earlier passes of this loop are not
                                // undone by this early return.
                                return false;
                            }

                            //Let UI Do It
                            MeasureProUtilities.InvokeUIAction((Action)(() =>
                            {
                                //Find The Measured Feature
                                var measuredFeature = (measuredNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(measuredNode.TreeNodeDetails.InternalName);
                                // Only a node that was actually detached is inserted; a null
                                // result is skipped without affecting returnValue.
                                if (measuredFeature != null)
                                {
                                    //Files will be saved inside as we combined the nodes
                                    nominalFeatureNode.Insert(measuredFeature as AbstractTreeNodeNew);
                                }
                            }), true, System.Windows.Threading.DispatcherPriority.Normal);
                            // Setting true here leaves returnValue as it was; it has no effect on
                            // a value that started true.
                            returnValue = true;
                        }
                        else if (nominalNode is PointFeatureNode nominalPointNode && measuredNode is PointFeatureNode measuredPointNode &&
                                   nominalPointNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Nominal && 
                                   measuredPointNode.TreeNodeDetails.FeatureNominalType == Globals.FeatureNominalType.Measured)
                        {
                            // Same capacity rule as the FeatureNode branch, applied to point
                            // features.
                            if (!Constants.SupportMultipleMeasuredForOneNominalFeature && nominalNode.Items.Count > 1)
                            {
                                // Earlier measured points queued in this call remain moved, as in
                                // the FeatureNode branch.
                                return false;
                            }

                            //Let UI Do It
                            MeasureProUtilities.InvokeUIAction((Action)(() =>
                            {
                                //Find The Measured Feature
                                var measuredFeature = (measuredNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(measuredNode.TreeNodeDetails.InternalName);
                                // A detach that returns null leaves the nominal point node
                                // unchanged.
                                if (measuredFeature != null)
                                {
                                    //Files will be saved inside as we combined the nodes
                                    nominalPointNode.Insert(measuredFeature as AbstractTreeNodeNew);
                                }
                            }), true, System.Windows.Threading.DispatcherPriority.Normal);
                            // Like the FeatureNode branch, this does not change the outcome of the
                            // call.
                            returnValue = true;
                        }
                    }
                }

                // Reached after every name has been tried; see the note on returnValue for when
                // this is true.
                return returnValue;

            }
            catch (Exception ex)
            {
                // Logged and swallowed; the final return then reports false.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // Only reached after an exception, because the try block returns on every other path.
            return false;
        }

        /// <summary>
        /// This function combines the surface and boundary pointclouds.
        /// </summary>
        /// <param name="pcSurfaceName"></param>
        /// <param name="pcBoundaryName"></param>
        /// <returns></returns>
        public bool CombineSurfaceAndBoundaryPointClouds(string pcSurfaceName, string pcBoundaryName)
        {
            // Pairs a surface point cloud with a boundary point cloud using the same
            // detach-and-insert pattern as the feature methods.
            try
            {
                // Both clouds are looked up by internal name; either one missing leads to false.
                var surfacePointCloudNode = GetChildByInternalName(pcSurfaceName);
                var boundaryPointCloudNode = GetChildByInternalName(pcBoundaryName);

                if (surfacePointCloudNode != null && boundaryPointCloudNode != null)
                {
                    // Both nodes must be PointCloudNode instances. The first must have
                    // PointCloudType_Surface and the second PointCloudType_Boundary, so swapping
                    // the arguments gives false.
                    if (surfacePointCloudNode is PointCloudNode sNode && boundaryPointCloudNode is PointCloudNode bNode &&
                               sNode.TreeNodeDetails.PointCloudType == Globals.PointCloudType.PointCloudType_Surface && bNode.TreeNodeDetails.PointCloudType == Globals.PointCloudType.PointCloudType_Boundary)
                    {
                        // The surface cloud is limited by the same
                        // SupportMultipleMeasuredForOneNominalFeature constant as nominal
                        // features. It is refused once it already holds more than one item.
                        if (!Constants.SupportMultipleMeasuredForOneNominalFeature && surfacePointCloudNode.Items.Count > 1)
                        {
                            //An error will be logged in the other function
                            return false;
                        }

                        //Let UI Do It
                        MeasureProUtilities.InvokeUIAction((Action)(() =>
                        {
                            //Find The Boundary Point Cloud
                            var boundaryPC = (boundaryPointCloudNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(boundaryPointCloudNode.TreeNodeDetails.InternalName);
                            // If the boundary cloud cannot be detached from its parent, the
                            // surface node is left unchanged.
                            if (boundaryPC != null)
                            {
                                //Files will be saved inside as we combined the nodes
                                sNode.Insert(boundaryPC as AbstractTreeNodeNew);
                            }
                        }), true, System.Windows.Threading.DispatcherPriority.Normal);
                        // True means the move was queued on the UI thread; it is returned even if
                        // the detach later yields null.
                        return true;
                    }

                }

            }
            catch (Exception ex)
            {
                // Logged and swallowed, so the caller sees false.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // Reached for missing names, wrong cloud types, or after an exception.
            return false;
        }


        /// <summary>
        /// This function moves devices from instruments to device group node.
        /// </summary>
        /// <param name="sourceName"></param>
        /// <param name="destinationName"></param>
        /// <returns></returns>
        public MPError.ErrorCode MoveDevicePositions(string sourceName, string destinationName)
        {
            // Starts as MP_TASK_FAILED and becomes MP_TASK_SUCCESS only after the source node has
            // been added to the destination.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The destination is found by display name, while the source is found by name
                // among the device position parent's children.
                var destination = GetChildByDisplayName(destinationName);

                DevicePositionNode devicePositionNode = null;
                // Only the direct children of RootTreeNode are scanned. The first one whose
                // NodeType is DevicePositionParentNode is used.
                foreach (var item in RootTreeNode.Items)
                {
                    // Children that are not a TreeNode become null and are passed over.
                    var child = item as TreeNode;
                    if (child != null && child.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                    {
                        // If the matching child is not a DevicePositionNode, the cast gives null
                        // and the else branch logs that the parent was not found.
                        devicePositionNode = child as DevicePositionNode;
                        break;
                    }
                }

                if (devicePositionNode != null)
                {
                    // The source is detached only when the destination exists, so a wrong
                    // destination name does not take the device out of its parent.
                    var node = destination != null ? devicePositionNode.GetChildByDetach(sourceName) : null;
                    // If the source name is not found, the result stays MP_TASK_FAILED.
                    if (destination != null && node != null)
                    {
                        // The detached node is attached to the destination through AddChild rather
                        // than Insert.
                        destination.AddChild(node);
                        returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }

                    // This check runs whether or not the move succeeded. For example, when the
                    // last device is moved out, Count becomes 0 and the parent node itself is
                    // removed from the root.
                    if (devicePositionNode.Items.Count == 0)
                    {
                        //Lets delete this node
                        RootTreeNode.RemoveChild(devicePositionNode);
                    }
                }
                else
                {
                    // Only a log entry is written; the caller receives MP_TASK_FAILED.
                    LogError.logger.Error("Device Position Parent Node Could Not Be Found.");
                }

            }
            catch (Exception ex)
            {
                // After an exception the result stays as it was at that point. That is
                // MP_TASK_FAILED unless AddChild had already run.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // Either MP_TASK_SUCCESS or MP_TASK_FAILED, as described above.
            return returnValue;

        }

        /// <summary>
        /// This fucntion returns name of all groups based on the group type.
        /// </summary>
        /// <param name="treeGroupType"></param>
        /// <returns></returns>
        public List<string> GetGroupNamesBasedOnGroupType(Globals.TreeGroupType treeGroupType)
        {
            // Collects display names, not internal names. The list is empty when nothing matches,
            // and it holds the names gathered so far if an exception stops the loop.
            var returnValue = new List<string>();
            try
            {

                // Matching is done on the nodes returned by GetAllChildren for this node.
                var children = GetAllChildren(this);
                foreach (var child in children)
                {
                    // Only TreeGroupType is compared; node type and nominal type are ignored in
                    // this overload.
                    if (child.TreeNodeDetails.TreeGroupType == treeGroupType)
                    {
                        // Names are not de-duplicated, so two groups with the same display name
                        // both appear in the list.
                        returnValue.Add(child.TreeNodeDetails.DisplayName);

                    }
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// This function returns name of all groups based on the group type and the nominal/measured type.
        /// </summary>
        /// <param name="treeGroupType"></param>
        /// <returns></returns>
        public List<string> GetGroupNamesBasedOnGroupType(Globals.TreeGroupType treeGroupType, Globals.FeatureNominalType featureNominalType)
        {
            // Same as the overload above, with an extra filter on the nominal/measured type.
            var returnValue = new List<string>();
            try
            {

                // The same set of nodes as the one-argument overload is searched.
                var children = GetAllChildren(this);
                foreach (var child in children)
                {
                    // Both fields must match. A node with the right group type but a different
                    // FeatureNominalType is left out.
                    if (child.TreeNodeDetails.TreeGroupType == treeGroupType && child.TreeNodeDetails.FeatureNominalType == featureNominalType)
                    {
                        // Display names are added in the order GetAllChildren returns the nodes,
                        // with no de-duplication.
                        returnValue.Add(child.TreeNodeDetails.DisplayName);
                    }
                }


            }
            catch (Exception ex)
            {
                // Logged and swallowed; any names gathered before the exception are still
                // returned.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Never null: an empty list stands for no matches or an early failure.
            return returnValue;
        }

        /// <summary>
        /// This function returns name of all objects in groups on the group type.
        /// </summary>
        /// <param name="treeGroupType"></param>
        /// <returns></returns>
        public List<string> GetGroupChildNode(Globals.TreeGroupType treeGroupType, string groupName)
        {
            // Returns the display names of the nodes under each group that matches both the group
            // type and the display name.
            var returnValue = new List<string>();
            try
            {

                // Candidate groups are taken from every node GetAllChildren returns for this node.
                var parentNodes = GetAllChildren(this);
                foreach (var child in parentNodes)
                {
                    // The group is matched by display name. If several nodes share that name and
                    // type, the contents of all of them are concatenated.
                    if (child.TreeNodeDetails.TreeGroupType == treeGroupType && child.TreeNodeDetails.DisplayName == groupName)
                    {
                        // Each matching group's contents come from GetAllChildren on that group
                        // node.
                        var childNodes = GetAllChildren(child);
                        foreach (var childNode in childNodes)
                        {
                            // Only display names are collected; a caller that needs internal names
                            // must look them up again.
                            returnValue.Add(childNode.TreeNodeDetails.DisplayName);
                        }
                    }
                }


            }
            catch (Exception ex)
            {
                // Logged and swallowed; any names already gathered are returned.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Empty when no group matched or when the matching groups had nothing under them.
            return returnValue;
        }

        /// <summary>
        /// This function returns the tree group type based on the node type.
        /// </summary>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        public static Globals.TreeGroupType GetGroupNodeTypeFromTreeNodeType(Globals.NodeType nodeType)
        {
            // AllGroup is the fallback for any node type not listed below, for example Root.
            var returnValue = Globals.TreeGroupType.AllGroup;
            try
            {
                // A parent node type and its leaf node type map to the same group. For example,
                // CADParentNode and CADLeafNode both give CADGroup.
                switch (nodeType)
                {
                    // Point cloud parent and leaf nodes both belong to PointCloudGroup.
                    case Globals.NodeType.PointCloudsParentNode:
                    case Globals.NodeType.PointCloudsLeafNode:
                        returnValue = Globals.TreeGroupType.PointCloudGroup;
                        break;

                    // CAD parent and leaf nodes both belong to CADGroup.
                    case Globals.NodeType.CADParentNode:
                    case Globals.NodeType.CADLeafNode:
                        returnValue = Globals.TreeGroupType.CADGroup;
                        break;

                    // Generated path parent and leaf nodes both belong to GeneratedPathGroup.
                    case Globals.NodeType.GeneratedPathsParentNode:
                    case Globals.NodeType.GeneratedPathsLeafNode:
                        returnValue = Globals.TreeGroupType.GeneratedPathGroup;
                        break;

                    // Feature parent and leaf nodes both belong to FeatureGroup.
                    case Globals.NodeType.FeaturesParentNode:
                    case Globals.NodeType.FeaturesLeafNode:
                        returnValue = Globals.TreeGroupType.FeatureGroup;
                        break;

                    // Point parent and leaf nodes both belong to PointGroup.
                    case Globals.NodeType.PointsParentNode:
                    case Globals.NodeType.PointsLeafNode:
                        returnValue = Globals.TreeGroupType.PointGroup;
                        break;

                    // Coordinate frames map to the group spelled AlignnmentGroup, as that enum
                    // member is named.
                    case Globals.NodeType.CoordinateFrameParentNode:
                    case Globals.NodeType.CoordinateFrameLeafNode:
                        returnValue = Globals.TreeGroupType.AlignnmentGroup;
                        break;

                    // Instrument parent and leaf nodes both belong to InstrumentGroup.
                    case Globals.NodeType.InstrumentParentNode:
                    case Globals.NodeType.InstrumentLeafNode:
                        returnValue = Globals.TreeGroupType.InstrumentGroup;
                        break;

                    // Color map parent and leaf nodes both belong to ColorMapGroup. No other node
                    // type has a case here.
                    case Globals.NodeType.ColorMapParentNode:
                    case Globals.NodeType.ColorMapLeafNode:
                        returnValue = Globals.TreeGroupType.ColorMapGroup;
                        break;

                }

            }
            catch (Exception ex)
            {
                // A switch on an enum is not expected to throw, but the same logging pattern is
                // kept.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // Either the mapped group or AllGroup.
            return returnValue;
        }


        /// <summary>
        /// This function returns the node type based on the tree group type.
        /// </summary>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        public static Globals.NodeType GetGroupNodeTypeFromTreeNodeType(Globals.TreeGroupType nodeType)
        {
            // This overload works in the reverse direction and returns the leaf node type for a
            // group. Groups without a case, such as AllGroup, give Root.
            var returnValue = Globals.NodeType.Root;
            try
            {
                // The two mappings are not exact inverses. MeshGroup gives MeshLeafNode here, but
                // MeshLeafNode has no case in the other overload, so it maps back to AllGroup.
                switch (nodeType)
                {
                    // Every group maps to its leaf node type, never to its parent node type.
                    case Globals.TreeGroupType.PointCloudGroup:
                        returnValue = Globals.NodeType.PointCloudsLeafNode;
                        break;

                    case Globals.TreeGroupType.PointGroup:
                        returnValue = Globals.NodeType.PointsLeafNode;
                        break;

                    // AlignnmentGroup maps back to coordinate frame leaves, matching the forward
                    // mapping.
                    case Globals.TreeGroupType.AlignnmentGroup:
                        returnValue = Globals.NodeType.CoordinateFrameLeafNode;
                        break;

                    case Globals.TreeGroupType.CADGroup:
                        returnValue = Globals.NodeType.CADLeafNode;
                        break;

                    case Globals.TreeGroupType.InstrumentGroup:
                        returnValue = Globals.NodeType.InstrumentLeafNode;
                        break;

                    case Globals.TreeGroupType.FeatureGroup:
                        returnValue = Globals.NodeType.FeaturesLeafNode;
                        break;

                    case Globals.TreeGroupType.GeneratedPathGroup:
                        returnValue = Globals.NodeType.GeneratedPathsLeafNode;
                        break;

                    // Mesh, report and relationship groups are handled only in this direction.
                    case Globals.TreeGroupType.MeshGroup:
                        returnValue = Globals.NodeType.MeshLeafNode;
                        break;

                    case Globals.TreeGroupType.ReportGroup:
                        returnValue = Globals.NodeType.ReportLeafNode;
                        break;

                    case Globals.TreeGroupType.RelationshipGroup:
                        returnValue = Globals.NodeType.RelationshipsLeafNode;
                        break;

                    // ColorMapGroup is the last group handled; any other value keeps Root.
                    case Globals.TreeGroupType.ColorMapGroup:
                        returnValue = Globals.NodeType.ColorMapLeafNode;
                        break;

                }

            }
            catch (Exception ex)
            {
                // Logged and swallowed; Root is returned.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // Either the leaf type for the group or Root.
            return returnValue;
        }

        /// <summary>
        /// This fucntion hides only the node, not the object.
        /// </summary>
        /// <param name="internalName"></param>
        /// <returns></returns>
        public bool HideOnlyTreeNodeByName(string internalName)
        {
            // Changes only the tree node's visibility. Unlike ShowOnlyTreeNodeByName, it does not
            // visit the node's children or ancestors.
            try
            {

                // A null or empty name is rejected before any lookup, and false is returned.
                if (string.IsNullOrEmpty(internalName))
                {
                    LogError.logger.Warn("Input Is Null or Empty");
                    return false;
                }

                // The lookup is by internal name.
                var node = GetChildByInternalName(internalName);
                if (node == null)
                {
                    // A missing node gives a warning and false, not an exception.
                    LogError.logger.Warn("No Node Found By The Name: " + internalName);
                    return false;
                }
                else
                {
                    // Only HideNode on the node itself is called; any backing data is handled by
                    // ShowHideTreeNodeAndBackendDataByName.
                    node.HideNode();
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, but control still reaches the true return below.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // True is also returned after a caught exception, so it only shows that the name was
            // accepted and resolved.
            return true;
        }

        /// <summary>
        /// This function hides only the nodes, not the objects.
        /// </summary>
        /// <param name="internalNames"></param>
        /// <returns></returns>
        public bool HideOnlyTreeNodeByName(List<string> internalNames)
        {
            // List form of the method above. Bad names are skipped with a warning instead of
            // ending the call.
            try
            {

                // Names are handled in list order. An exception stops the remaining names, while
                // nodes already hidden stay hidden.
                foreach (var internalName in internalNames)
                {
                    // A null or empty entry is skipped, and the next name is tried.
                    if (string.IsNullOrEmpty(internalName))
                    {
                        LogError.logger.Warn("Input Is Null or Empty");
                        continue;
                    }

                    // Each entry is resolved by internal name on its own.
                    var node = GetChildByInternalName(internalName);
                    if (node == null)
                    {
                        // Missing names are only logged; they do not change the result.
                        LogError.logger.Warn("No Node Found By The Name: " + internalName);
                        continue;
                    }
                    else
                    {
                        // Only the node itself is hidden, with no change to its children or
                        // ancestors.
                        node.HideNode();
                    }
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and the method still returns true.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Returns true in every case, including an empty list, skipped names and caught
            // exceptions.
            return true;
        }

        /// <summary>
        /// This function shows only the node, not the objects.
        /// </summary>
        /// <param name="internalName"></param>
        /// <returns></returns>
        public bool ShowOnlyTreeNodeByName(string internalName)
        {
            
            // Shows the named node, everything under it and its ancestors, so the node can
            // actually be seen in the tree.
            try
            {

                // A null or empty name gives a warning and false.
                if (string.IsNullOrEmpty(internalName))
                {
                    LogError.logger.Warn("Input Is Null or Empty");
                    return false;
                }

                // The lookup is by internal name; a missing node gives a warning and false.
                var node = GetChildByInternalName(internalName);
                if (node == null)
                {
                    LogError.logger.Warn("No Node Found By The Name: " + internalName);
                    return false;
                }
                else
                {
                    //Show All Children
                    var allChildren = GetAllChildren(node);

                    //Show the node
                    node.ShowNode();
                    var internalNamesList = new List<string>
                    {
                        { TreeNodeDetails.InternalName }
                    };

                    // Every descendant is shown as well, so a subtree whose nodes were hidden one
                    // by one becomes fully visible.
                    foreach (var child in allChildren)
                    {
                        child.ShowNode();
                        internalNamesList.Add(child.TreeNodeDetails.InternalName);
                    }

                    //Show All the parents
                    var allparents = GetParentNodes(node);
                    // Ancestors are shown so the node is not left under a hidden parent. An
                    // ancestor is skipped when its NodeType equals the NodeType of this
                    // TreeViewModel.
                    foreach (var allparent in allparents)
                    {
                        if (allparent.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                        {
                            allparent.ShowNode();
                        }
                    }
                }
            }       
            catch (Exception ex)
            {
                // Logged before returning false.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Unlike the hide methods, an exception here makes the method return false.
                return false;
            }

            // True means the node, its descendants and the qualifying ancestors were all shown.
            return true;
        }

        /// <summary>
        /// This function shows only the nodes, not the objects.
        /// </summary>
        /// <param name="internalNames"></param>
        /// <returns></returns>
        public bool ShowOnlyTreeNodeByName(List<string> internalNames)
        {
            // List form of the method above. Each name is handled independently with the same
            // show-subtree-then-ancestors steps.
            try
            {

                // Names are handled in list order. An exception ends the loop, and nodes shown
                // before it stay shown.
                foreach (var internalName in internalNames)
                {
                    // A null or empty entry is skipped with a warning.
                    if (string.IsNullOrEmpty(internalName))
                    {
                        LogError.logger.Warn("Input Is Null or Empty");
                        continue;
                    }

                    // Missing names are skipped with a warning and do not affect the result.
                    var node = GetChildByInternalName(internalName);
                    if (node == null)
                    {
                        LogError.logger.Warn("No Node Found By The Name: " + internalName);
                        continue;
                    }

                    //Show All Children
                    var allChildren = GetAllChildren(node);

                    //Show the node
                    node.ShowNode();
                    var internalNamesList = new List<string>
                    {
                        { TreeNodeDetails.InternalName }
                    };

                    // All descendants of the resolved node are shown one by one.
                    foreach (var child in allChildren)
                    {
                        child.ShowNode();
                        internalNamesList.Add(child.TreeNodeDetails.InternalName);
                    }

                    //Show All the parents
                    var allparents = GetParentNodes(node);
                    // Ancestors are filtered by comparing their NodeType with this TreeViewModel's
                    // own NodeType, as in the single-name form.
                    foreach (var allparent in allparents)
                    {
                        if (allparent.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                        {
                            allparent.ShowNode();
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged before returning false.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any exception makes the whole call return false, even if some names were already
                // shown.
                return false;
            }

            // Also true for an empty list or when every name was skipped.
            return true;
        }

        /// <summary>
        /// This function shows/hides the node, also the object.
        /// </summary>
        /// <param name="internalName"></param>
        /// <param name="showOrHide"></param>
        /// <returns></returns>
        public bool ShowHideTreeNodeAndBackendDataByName(string internalName, bool showOrHide)
        {
            // Unlike the "Only" methods, this one hands the node to HideOrShow, which per its
            // summary also affects the displayed object.
            try
            {
                // A null or empty name gives a warning and false.
                if (string.IsNullOrEmpty(internalName))
                {
                    LogError.logger.Warn("Input Is Null or Empty");
                    return false;
                }

                // Missing names give a warning and false.
                var node = GetChildByInternalName(internalName);
                if (node == null)
                {
                    LogError.logger.Warn("No Node Found By The Name: " + internalName);
                    return false;
                }
                else
                {
                    (node as AbstractTreeNodeNew).HideOrShow(showOrHide);
                }
            }
            catch (Exception ex)
            {
                // The exception is logged, and control falls through to return true, as in
                // HideOnlyTreeNodeByName.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // True whenever a node was found or an exception was caught.
            return true;
        }

        /// <summary>
        /// This function shows/hides the nodes, also the objects.
        /// </summary>
        /// <param name="internalNames"></param>
        /// <param name="showOrHide"></param>
        /// <returns></returns>
        public bool ShowHideTreeNodeAndBackendDataByName(List<string> internalNames, bool showOrHide)
        {
            // List form of ShowHideTreeNodeAndBackendDataByName. The same flag is applied to every
            // name.
            try
            {

                // Names are processed in order; an exception stops the remaining ones.
                foreach (var internalName in internalNames)
                {
                    // Empty entries are skipped with a warning.
                    if (string.IsNullOrEmpty(internalName))
                    {
                        LogError.logger.Warn("Input Is Null or Empty");
                        continue;
                    }

                    // Each name is resolved by internal name.
                    var node = GetChildByInternalName(internalName);
                    if (node == null)
                    {
                        // Missing nodes are skipped with a warning.
                        LogError.logger.Warn("No Node Found By The Name: " + internalName);
                        continue;
                    }
                    else
                    {
                        (node as AbstractTreeNodeNew).HideOrShow(showOrHide);
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the method still returns true.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Returns true whatever happened to the individual names.
            return true;
        }

        /// <summary>
        /// This function updates the nominal type of a feature.
        /// </summary>
        /// <param name="nominalFeatureName"></param>
        /// <param name="nominalType"></param>
        /// <returns></returns>
        public bool UpdateFeatureNominalType(string nominalFeatureName, Globals.FeatureNominalType nominalType)
        {
            // The node class is not checked, so any node found by the name can have its nominal
            // type changed.
            try
            {
                // There is no null check. A missing name makes the next line throw, which is
                // caught and reported as false.
                var nomialFeature = GetChildByInternalName(nominalFeatureName);
                // The type is set before the image refresh, so the refreshed image reflects the
                // new nominal type.
                nomialFeature.TreeNodeDetails.FeatureNominalType = nominalType;
                nomialFeature.UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // False covers both a missing name and any failure during the image update.
                return false;
            }

            // True means the type was stored and the image update returned normally.
            return true;
        }


        /// <summary>
        /// This function returns number of nodes, with a particular node type, that are selected in the tree view.
        /// </summary>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        public static int NumberOfNodesSelectedOfThisType(Globals.NodeType nodeType)
        {
            // Counts matches in the static SelectedNodes collection, so it does not depend on
            // which node it is called through.
            var returnValue = 0;
            try
            {
                //Count Nodes
                foreach (var node in SelectedNodes)
                {
                    // The comparison is exact: FeaturesParentNode and FeaturesLeafNode are counted
                    // separately. For example, three selected nodes of which two are
                    // FeaturesLeafNode give 2 for FeaturesLeafNode.
                    if (node.TreeNodeDetails.NodeType == nodeType)
                    {
                        returnValue++;
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged before returning -1.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // -1 separates a failure from a real count of zero.
                return -1;
            }

            // Zero when nothing is selected or no selected node has this type.
            return returnValue;
        }


        /// <summary>
        /// This function shows or hides this node and all its children.
        /// </summary>
        public void ShowOrHide(bool showOrHide)
        {
            // Sets this node's visibility first, then each child's subtree, then reports each
            // child subtree to TreeNodeRightClickHandle.
            try
            {
                // True shows this node and false hides it, with the same meaning for every node
                // below.
                if (showOrHide)
                {
                    ShowNode();
                }
                else
                {
                    HideNode();
                }


                // Only the direct children are iterated here; deeper nodes are reached through
                // GetAllChildren on each child.
                foreach (var child in this.Items)
                {
                    // The no-argument GetAllChildren on the child collects the nodes under it.
                    var allChildren = (child as TreeNode).GetAllChildren();
                    // The child is added to its own list, so it gets the same show or hide call as
                    // its descendants.
                    allChildren.Add(child as TreeNode);
                    // seedNames starts with the child's name, and the loop then appends every node
                    // in allChildren, which includes the child. For a child C with one descendant
                    // D, the list ends as C, D, C.
                    var seedNames = new List<string> { (child as TreeNode).TreeNodeDetails.InternalName };
                    foreach (var node in allChildren)
                    {
                        // The same flag is applied to every node in the child's subtree.
                        if (!showOrHide)
                        {
                            node.HideNode();
                        }
                        else
                        {
                            node.ShowNode();
                        }

                        // Each internal name is collected for the handler call below.
                        seedNames.Add(node.TreeNodeDetails.InternalName);
                    }

                    // Show unless the flag is false, in which case it becomes Hide.
                    var clickType = Globals.ClickEventIdentifier.Show;
                    var type = (child as TreeNode).TreeNodeDetails.NodeType;
                    if (!showOrHide)
                    {
                        clickType = Globals.ClickEventIdentifier.Hide;
                    }

                    // One handler call is made per direct child. It carries that child's NodeType,
                    // this node's internal and display names, and the child's name list. A node
                    // with no children makes no handler call.
                    TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(type, clickType, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, seedNames));
                }

                // This block runs for both show and hide. When this node is enabled, every
                // ancestor is shown, even if this node was just hidden.
                if (TreeNodeDetails.IsNodeEnabled)
                {
                    // GetParentNodes gives the ancestors of this node, and each one is shown.
                    var allParents = GetParentNodes(this);
                    foreach (var item in allParents)
                    {
                        item.ShowNode();
                    }
                }

            }
            catch (Exception ex)
            {
                // Logged and swallowed. Nodes already changed before the exception keep their new
                // visibility.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }



        /// <summary>
        /// This function enables the API internal mode of the tree model.
        /// </summary>
        public static void EnableAPIInternalModeSecretFunc()
        {

            // Forwards to the TreeModel static method with the same name. A failure is only
            // logged, and the caller cannot detect it.
            try
            {
                // No state is kept on this class; the mode lives entirely in TreeModel.
                TreeModel.EnableAPIInternalModeSecretFunc();
            }
            catch (Exception ex)
            {
                // Logged and swallowed; the method has no return value to report with.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// This function updates instrument types of pointclouds.
        /// </summary>
        /// <param name="pointCloudName"></param>
        /// <param name="instrumentType"></param>
        /// <returns></returns>
        public bool UpdatePointCloudInstrumentType(string pointCloudName, Globals.InstrumentType instrumentType)
        {
            // Only point cloud leaf nodes accept the change. The point cloud parent node and every
            // other node type give false.
            try
            {
                // The lookup is by internal name; a null result is handled by the check below
                // rather than by an exception.
                var node = GetChildByInternalName(pointCloudName);
                if (node != null && node.TreeNodeDetails.NodeType == NodeType.PointCloudsLeafNode)
                {
                    // Only the stored detail is changed. Unlike UpdateFeatureNominalType, no image
                    // refresh is requested.
                    node.TreeNodeDetails.InstrumentType = instrumentType;
                    return true;
                }
                else
                {
                    // A missing name and a wrong node type give the same false result.
                    return false;
                }
            }
            catch (Exception ex)
            {
                // Logged before returning false.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                return false;
            }


        }

        /// <summary>
        /// This function shows or hides the node annotation.
        /// </summary>
        /// <param name="nodeName"></param>
        /// <param name="showOrHide"></param>
        /// <returns></returns>
        public bool SetNodeAnnotationShowOrHide(string nodeName, bool showOrHide)
        {
            // Starts false; the comment at the end of the method gives the only condition that
            // makes it true.
            var result = false;
            try
            {
                // The lookup is by internal name; a missing node leaves the result false without
                // logging.
                var node = GetChildByInternalName(nodeName);
                if (node != null)
                {
                    // Only feature, point feature and relationship nodes carry annotations here.
                    // Other node classes are left unchanged.
                    if (node is FeatureNode || node is PointFeatureNode || node is RelationshipNode)
                    {
                        // Only the IsAnnotationVisible flag on the node's details is set; nothing
                        // else is called here.
                        node.TreeNodeDetails.IsAnnotationVisible = showOrHide;
                        result = true;
                    }
                }
            }
            catch (Exception ex)
            {
                // Logged and swallowed, leaving the result false unless the flag was already set.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // result is true only when the annotation flag of a supported node was set.
            return result;
        }


        /// <summary>
        /// This function show the selected nodes in the geometry controls (Fit and Flange)
        /// </summary>
        public static void DisplaySelectedInGeometryControls()
        {
            // Static method that works only on the current selection, not on the node it is called
            // through.
            try
            {
                // With nothing selected it does nothing, which also protects the SelectedNodes[0]
                // accesses below.
                if (SelectedNodes.Count == 0)
                {
                    return;
                }

                // Only the first selected node's type is checked. Later selected nodes of other
                // types are still included in the name list.
                if (SelectedNodes[0].TreeNodeDetails.NodeType != NodeType.FeaturesLeafNode &&
                    SelectedNodes[0].TreeNodeDetails.NodeType != NodeType.PointsLeafNode &&
                    SelectedNodes[0].TreeNodeDetails.NodeType != NodeType.RelationshipsLeafNode)
                {
                    return;
                }

                var selectedNodesName = new List<string>();
                // Display names are collected in selection order, so index 0 matches the first
                // selected node.
                for (int i = 0; i < SelectedNodes.Count; i++)
                {
                    selectedNodesName.Add(SelectedNodes[i].TreeNodeDetails.DisplayName);
                }

                // The first display name is passed for both the internal-name and display-name
                // arguments, together with the full list of selected names.
                TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(SelectedNodes[0].TreeNodeDetails.NodeType,
                    Globals.ClickEventIdentifier.DisplayFeatureGeometryControls, selectedNodesName[0], selectedNodesName[0], selectedNodesName));

            }
            catch (Exception ex)
            {
                // Logged and swallowed; nothing is shown.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


        }

        #endregion

        /// <summary>
        /// Rebuilds the context menu on every right-button release, so it reflects the node's
        /// current state.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Finds the nearest TreeViewItem above the element that raised the event.
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                // The mouse event bubbles up through the ancestor tree items. This check keeps
                // those ancestors from replacing their own menus when a child item is clicked.
                if (treeViewItem != this)
                {
                    return;
                }

                // The menu is assigned here; PopulateContextMenu builds its contents.
                this.ContextMenu = PopulateContextMenu();
            }
            catch (Exception ex)
            {
                // Logged and swallowed, which leaves the previous ContextMenu in place.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }

}
