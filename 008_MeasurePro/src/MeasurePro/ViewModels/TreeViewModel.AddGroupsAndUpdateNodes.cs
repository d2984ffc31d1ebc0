/*
 * Builds and edits the measurement tree held by TreeViewModel. It finds or creates the fixed
 * parent nodes (relationships, color maps, points, features, device positions) among the root's
 * direct children, adds groups and leaves beneath them, and renames, deletes or activates nodes
 * looked up by internal name. A new parent goes into this model's Items at a fixed index when
 * enough items already exist, and at the end otherwise. Group creation is registered with
 * TreeModel.AssignNewTreeviewGroup, and datum, feature and save calls are forwarded to TreeModel.
 * Several edits run through MeasureProUtilities.InvokeUIAction, and the static SelectedNodes
 * collection and the LastAddedNode map hold the selection and the latest added names. Most methods
 * catch their own exceptions, log the message and stack trace, and return a default value.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using MeasurePro.Models;
using System.Windows.Threading;

using Newtonsoft.Json;
using System.Windows;
using API.Globals;
using Globals = API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows.Media.Media3D;
using System.IO;
using Newtonsoft.Json.Linq;
using System.Collections.Concurrent;

namespace MeasurePro.ViewModels
{
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        /// <summary>
        /// Add Relationship 
        /// </summary>
        /// <param name="existingNode"></param>
        /// <returns></returns>
        public int AddRelationship(RelationshipNode existingNode)
        {
            // Returns whatever RelationshipNode.Insert returns, or 0 if anything throws. The given
            // node is placed under the relationships parent, which is created the first time it is
            // needed.
            int ret = 0;
            try
            {
                RelationshipNode relationship = null;
                bool found = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    // Only direct children of RootTreeNode are checked. The loop has no break, so
                    // if more than one relationships parent were present, the last one found would
                    // be used.
                    foreach (var item in RootTreeNode.Items)
                    {
                        var toComp = item as TreeNode;
                        if (toComp != null)
                        {
                            if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.RelationshipsParentNode)
                            {
                                found = true;
                                relationship = (toComp as RelationshipNode);
                            }
                        }
                    }
                }

                if (false == found)
                {
                    // The new parent is built with this view model as its parent and uses the
                    // resource string TreeRelationships as its label.
                    relationship = new RelationshipNode(Properties.Resources.TreeRelationships, this, Globals.NodeType.RelationshipsParentNode);
                    // With at least 10 items the parent ends up at index 10: Count > 10 inserts
                    // there, and exactly 10 appends, which is also index 10. For example, with 4
                    // items it lands at index 4, and with 15 items it goes to index 10 and the
                    // items after it shift down.
                    if (this.Items.Count > 10)
                    {
                        this.Items.Insert(10, relationship);
                    }
                    else
                    {
                        this.Items.Add(relationship);
                    }
                }

                // If the parent found above is not a RelationshipNode, the as cast gives null and
                // this call throws. The catch then logs the error and leaves ret at 0.
                ret = relationship.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        
        /// <summary>
        /// Add CAD Contour Path Details 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="cadName"></param>
        /// <param name="showOrHide"></param>
        /// <returns></returns>
        public string AddCADContourPathDetails(string name, string cadName, bool showOrHide = false)
        {
            // Returns the string from CADNode.AddContourPathDetails. It returns empty when no node
            // has the internal name cadName, or when anything throws.
            string ret = string.Empty;
            try
            {
                TreeNode existingNode = GetChildByInternalName(cadName);
                // The new leaf always gets the label CADPath and the CADContourPathDetailsLeafNode
                // type, whatever name is passed in. showOrHide goes straight into its constructor.
                if (null != existingNode)
                {
                    CADContourPathDetailsNode contourPathDetailsNode = new CADContourPathDetailsNode("CADPath", existingNode, Globals.NodeType.CADContourPathDetailsLeafNode, showOrHide);
                    // A node found under cadName that is not a CADNode makes the as cast null, so
                    // this call throws and the catch returns empty.
                    ret = (existingNode as CADNode).AddContourPathDetails(contourPathDetailsNode);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Add ColorMap 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string AddColorMap(string name)
        {
            // Returns the name produced by ColorMapNode.CreateNew, or the active group's result,
            // or empty if an exception is caught.
            string ret = string.Empty;
            try
            {
                // When a group is active, the color map is created inside that group and the
                // method returns at once. The root-level color-map parent and LastAddedNode are
                // then left untouched.
                var groups = CheckIfAnyActiveGroup();
                if (null != groups)
                {
                    return groups.AddColorMap(name);
                }

                ColorMapNode colorMap = null;
                bool found = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    // This is the same direct-child scan as in AddRelationship: no break, so the
                    // last color-map parent found is used.
                    foreach (var item in RootTreeNode.Items)
                    {
                        var toComp = item as TreeNode;
                        if (toComp != null)
                        {
                            if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.ColorMapParentNode)
                            {
                                found = true;
                                colorMap = (toComp as ColorMapNode);
                            }
                        }
                    }
                }

                if (false == found)
                {
                    // The parent is placed at index 12 when more than 12 items exist, and appended
                    // otherwise. With exactly 12 items, appending also puts it at index 12.
                    colorMap = new ColorMapNode(Properties.Resources.TreeColorMaps, this, Globals.NodeType.ColorMapParentNode);
                    if (this.Items.Count > 12)
                    {
                        this.Items.Insert(12, colorMap);
                    }
                    else
                    {
                        this.Items.Add(colorMap);
                    }
                }

                // The new color map is created with an empty string as the second argument. Its
                // returned name becomes the method result.
                ret = colorMap.CreateNew(name, String.Empty);

                // LastAddedNode keeps only the latest name for each node type. An existing
                // ColorMapLeafNode entry is overwritten, otherwise a new entry is added.
                if (LastAddedNode.ContainsKey(Globals.NodeType.ColorMapLeafNode))
                {
                    LastAddedNode[Globals.NodeType.ColorMapLeafNode] = ret;
                }
                else
                {
                    LastAddedNode.Add(Globals.NodeType.ColorMapLeafNode, ret);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        
        /// <summary>
        /// Add ColorMap 
        /// </summary>
        /// <param name="existingNode"></param>
        /// <returns></returns>
        public int AddColorMap(ColorMapNode existingNode)
        {
            // Uses the same find-or-create of the color-map parent as the string overload, but
            // inserts an existing node and returns Insert's result, or 0 on exceptions. Unlike the
            // string overload, it does not check for an active group and does not update
            // LastAddedNode.
            int ret = 0;
            try
            {
                ColorMapNode colorMap = null;
                bool found = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var item in RootTreeNode.Items)
                    {
                        var toComp = item as TreeNode;
                        if (toComp != null)
                        {
                            if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.ColorMapParentNode)
                            {
                                found = true;
                                colorMap = (toComp as ColorMapNode);
                            }
                        }
                    }
                }

                if (false == found)
                {
                    // The placement rule matches the string overload: index 12 when more than 12
                    // items exist, otherwise the end.
                    colorMap = new ColorMapNode(Properties.Resources.TreeColorMaps, this, Globals.NodeType.ColorMapParentNode);
                    if (this.Items.Count > 12)
                    {
                        this.Items.Insert(12, colorMap);
                    }
                    else
                    {
                        this.Items.Add(colorMap);
                    }
                }

                ret = colorMap.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Add A Group 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string AddAGroup(string name)
        {
            // ret is never assigned after this line, so the method returns empty on every path.
            string ret = string.Empty;
            try
            {
                // The group has the AllGroup type, starts as Measured, and uses this view model as
                // its parent.
                Groups groups = new Groups(name, this, Globals.TreeGroupType.AllGroup, FeatureNominalType.Measured);

                // The group is registered in TreeModel by its internal name before it is appended
                // to Items and before it is made active.
                TreeModel.AssignNewTreeviewGroup(groups.TreeNodeDetails.InternalName);
                this.Items.Add(groups);

                groups.SetUnSetGroupActive(true); // Ensure make newly created group Active
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Add A Point Group 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="featureNominalType"></param>
        /// <returns></returns>
        public string AddAPointGroup(string name, FeatureNominalType featureNominalType = FeatureNominalType.Measured, bool createNewGroup = false, bool ignoreIfGroupAlreadyPresent = false)
        {
            // The return value depends on the path taken. It is the passed name when
            // ignoreIfGroupAlreadyPresent finds a point group with that display name. It is an
            // existing group's internal name when createNewGroup finds a match. Otherwise it is
            // the new group's display name, and it is empty if an exception is caught.
            string ret = string.Empty;
            try
            {
                if (RootTreeNode.Items.Count > 0)
                {
                    // Only the first PointsParentNode among the root's direct children is used,
                    // because every branch inside this block returns.
                    foreach (var item in RootTreeNode.Items)
                    {
                        var toComp = item as TreeNode;
                        if (toComp != null)
                        {
                            if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.PointsParentNode)
                            {
                                // This check runs before the createNewGroup search. With both
                                // flags set, a display-name match therefore wins and the passed
                                // name is returned unchanged.
                                if (ignoreIfGroupAlreadyPresent == true)
                                {
                                    var pointFeatureTreeNode = toComp;
                                    // Children of the points parent that have the PointGroup type
                                    // are compared to name by display name, using an exact,
                                    // case-sensitive equality.
                                    var children = GetAllChildren(pointFeatureTreeNode);
                                    foreach (var child in children)
                                    {
                                        if (child.TreeNodeDetails.TreeGroupType == Globals.TreeGroupType.PointGroup)
                                        {
                                            if (child.TreeNodeDetails.DisplayName == name)
                                            {
                                                LogError.logger.Info("ignoreIfGroupAlreadyPresent : " + ignoreIfGroupAlreadyPresent);
                                                return name;
                                            }
                                        }
                                    }
                                }
                                // With this flag set, a matching existing group is returned
                                // instead of a new one being made. Every child that is not a point
                                // leaf is treated as a Groups.
                                if (createNewGroup == true)
                                {
                                    var pointFeatureTreeNode = (PointFeatureNode)toComp;
                                    var children = GetAllChildren(pointFeatureTreeNode);
                                    foreach (var child in children)
                                    {
                                        if (child.TreeNodeDetails.NodeType != Globals.NodeType.PointsLeafNode)
                                        {
                                            // A child that is neither a point leaf nor a Groups
                                            // makes this cast throw. The catch then logs the error
                                            // and the method returns empty.
                                            var existingGroup = (Groups)child;
                                            // Split('-')[0] keeps the text before the first
                                            // hyphen. For example, the internal name Scan-3 gives
                                            // Scan, while a name with no hyphen is kept whole.
                                            var groupName = existingGroup.GetInternalName().Split('-')[0];
                                            // string.Compare without options is culture-aware and
                                            // case-sensitive, so Scan and scan do not match. The
                                            // nominal type must also be equal, so a group with the
                                            // same base name but a different nominal type is not
                                            // reused.
                                            if (string.Compare(groupName, name) == 0 && existingGroup.TreeNodeDetails.FeatureNominalType == featureNominalType)
                                            {
                                                return existingGroup.GetInternalName();
                                            }
                                        }
                                    }
                                }
                                var parent = (PointFeatureNode)toComp;
                                // The constructor always receives Measured. The requested nominal
                                // type is written onto the details on the next line, after
                                // construction.
                                Groups groups = new Groups(name, parent, Globals.TreeGroupType.PointGroup, FeatureNominalType.Measured);
                                groups.TreeNodeDetails.FeatureNominalType = featureNominalType;
                                // The group is registered with TreeModel before it is added to the
                                // parent's Items, in the same order as AddAGroup.
                                TreeModel.AssignNewTreeviewGroup(groups.TreeNodeDetails.InternalName);
                                parent.Items.Add(groups);
                                return groups.GetDisplayName();
                            }
                        }
                    }
                }

                // Reached only when no points parent exists among the root's direct children. A
                // new PointFeatureNode is created together with its first group.
                var parent1 = new PointFeatureNode(MeasurePro.Properties.Resources.TreePoints, this, Globals.NodeType.PointsParentNode);
                Groups groups1 = new Groups(name, parent1, Globals.TreeGroupType.PointGroup, FeatureNominalType.Measured);
                groups1.TreeNodeDetails.FeatureNominalType = featureNominalType;
                TreeModel.AssignNewTreeviewGroup(groups1.TreeNodeDetails.InternalName);
                // The points parent goes to index 7 when more than 7 items exist, and is appended
                // otherwise. For example, 3 items put it at index 3, and 9 items put it at index
                // 7.
                if (this.Items.Count > 7)
                {
                    this.Items.Insert(7, parent1);
                }
                else
                {
                    this.Items.Add(parent1);
                }

                // The group is added to the new parent only after the parent has been placed in
                // this model's Items.
                parent1.Items.Add(groups1);
                return groups1.GetDisplayName();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Add A Feature Group 
        /// </summary>
        /// <param name="name"></param>
        /// <param name="featureNominalType"></param>
        /// <returns></returns>
        public string AddAFeatureGroup(string name, FeatureNominalType featureNominalType = FeatureNominalType.Measured, bool createNewGroup = false)
        {
            // Follows the same flow as AddAPointGroup for the features parent, but has no
            // ignoreIfGroupAlreadyPresent check. With createNewGroup set, it reuses a group
            // matching the base name and nominal type, otherwise it adds a new FeatureGroup. It
            // returns the internal name on reuse, the display name on creation, and empty on an
            // exception.
            string ret = string.Empty;
            try
            {
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var item in RootTreeNode.Items)
                    {
                        var toComp = item as TreeNode;
                        if (toComp != null)
                        {
                            if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.FeaturesParentNode)
                            {
                                if (createNewGroup == true)
                                {
                                    var pointFeatureTreeNode = (FeatureNode)toComp;
                                    var children = GetAllChildren(pointFeatureTreeNode);
                                    foreach (var child in children)
                                    {
                                        // Every child that is not a feature leaf must be a Groups.
                                        // Any other child makes the cast throw, and the method
                                        // returns empty.
                                        if (child.TreeNodeDetails.NodeType != Globals.NodeType.FeaturesLeafNode)
                                        {
                                            var existingGroup = (Groups)child;
                                            var groupName = existingGroup.GetInternalName().Split('-')[0];
                                            if (string.Compare(groupName, name) == 0 && existingGroup.TreeNodeDetails.FeatureNominalType == featureNominalType)
                                            {
                                                return existingGroup.GetInternalName();
                                            }
                                        }
                                    }
                                }
                                var parent = (FeatureNode)toComp;
                                Groups groups = new Groups(name, parent, Globals.TreeGroupType.FeatureGroup, FeatureNominalType.Measured);
                                groups.TreeNodeDetails.FeatureNominalType = featureNominalType;
                                TreeModel.AssignNewTreeviewGroup(groups.TreeNodeDetails.InternalName);
                                parent.Items.Add(groups);
                                return groups.GetDisplayName();
                            }
                        }
                    }
                }

                // The new parent's label is the literal Features, not a resource string as used
                // for the points parent.
                var parent1 = new FeatureNode("Features", this, Globals.NodeType.FeaturesParentNode);
                Groups groups1 = new Groups(name, parent1, Globals.TreeGroupType.FeatureGroup, FeatureNominalType.Measured);
                groups1.TreeNodeDetails.FeatureNominalType = featureNominalType;
                TreeModel.AssignNewTreeviewGroup(groups1.TreeNodeDetails.InternalName);
                // The features parent goes to index 8 when more than 8 items exist, and is
                // appended otherwise.
                if (this.Items.Count > 8)
                {
                    this.Items.Insert(8, parent1);
                }
                else
                {
                    this.Items.Add(parent1);
                }

                parent1.Items.Add(groups1);
                return groups1.GetDisplayName();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Add A Report 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public string AddAReport(string name)
        {
            // Appends a ReportNode at the end of Items without checking for an existing report of
            // that name. The result is empty on every path.
            string ret = string.Empty;
            try
            {
                this.Items.Add(new ReportNode(name, this));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Add DevicePosition 
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="frameName"></param>
        /// <param name="instrumentName"></param>
        /// <param name="setActive"></param>
        /// <returns></returns>
        public string AddDevicePosition(ref string deviceName, ref string frameName, string instrumentName = "", bool setActive = false)
        {
            // deviceName and frameName are passed by ref into the create calls, so any values
            // those calls write back reach the caller. The result is the create call's return
            // value, or empty when nothing was created or an exception was caught.
            string ret = string.Empty;
            try
            {
                bool found = false;
                // A null or empty instrumentName adds the position under the root-level device
                // positions parent. Any other value adds it under the instrument leaf with that
                // display name.
                if (string.IsNullOrEmpty(instrumentName))
                {
                    DevicePositionNode device = null;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (var item in RootTreeNode.Items)
                        {
                            var toComp = item as TreeNode;
                            if (toComp != null)
                            {
                                if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                                {
                                    found = true;
                                    device = (toComp as DevicePositionNode);
                                }
                            }
                        }
                    }

                    if (false == found)
                    {
                        // Inserting at index 1 when Count > 1, or appending when Count is 1, puts
                        // the parent at index 1 whenever at least one item exists.
                        device = new DevicePositionNode(Properties.Resources.TreeDevicePositions, this, Globals.NodeType.DevicePositionParentNode);
                        if (this.Items.Count > 1)
                        {
                            this.Items.Insert(1, device);
                        }
                        else
                        {
                            this.Items.Add(device);
                        }
                    }

                    ret = device.CreateNewDevicePosition(ref deviceName, ref frameName);

                    // Activation on this path passes false for updateTreeModelData, while the
                    // instrument path below uses the default of true. deviceName is read after
                    // CreateNewDevicePosition may have changed it.
                    if (setActive)
                    {
                        SetDevicePositionActive(deviceName, false);
                    }
                    // LastAddedNode is updated only on this root path, never on the instrument
                    // path.
                    if (LastAddedNode.ContainsKey(Globals.NodeType.DevicePositionLeafNode))
                    {
                        LastAddedNode[Globals.NodeType.DevicePositionLeafNode] = ret;
                    }
                    else
                    {
                        LastAddedNode.Add(Globals.NodeType.DevicePositionLeafNode, ret);
                    }
                }
                else
                {
                    if (RootTreeNode.Items.Count > 0)
                    {
                        // All descendants of the root are searched, not just its direct children,
                        // and the first instrument leaf whose display name equals instrumentName
                        // is used. If none matches, ret stays empty and no device position is
                        // made.
                        var allChildren = RootTreeNode.GetAllChildren();
                        foreach (var child in allChildren)
                        {
                            if (child != null)
                            {
                                var toComp = child;
                                if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.InstrumentLeafNode)
                                {
                                    if (toComp.TreeNodeDetails.DisplayName == instrumentName)
                                    {
                                        found = true;
                                        // An instrument leaf that is not an InstrumentNode gives
                                        // null from the as cast, so the call throws and the error
                                        // is logged.
                                        ret = (toComp as InstrumentNode).CreateNewDevicePosition(ref deviceName, ref frameName);
                                        if (setActive)
                                        {
                                            SetDevicePositionActive(deviceName);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Add Frame to DevicePosition 
        /// </summary>
        /// <param name="deviceName"></param>
        /// <param name="frameName"></param>
        /// <param name="instrumentName"></param>
        /// <param name="setActive"></param>
        /// <returns></returns>
        public string AddFrameToDevicePosition(ref string deviceName, ref string frameName, string instrumentName = "", bool setActive = false)
        {
            // Mirrors AddDevicePosition but creates a frame of type DevicePositionEndNode. It
            // activates the frame through SetAlignmentFrameActive with the tree model updated, and
            // never records LastAddedNode.
            string ret = string.Empty;
            try
            {
                bool found = false;
                if (string.IsNullOrEmpty(instrumentName))
                {
                    DevicePositionNode device = null;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (var item in RootTreeNode.Items)
                        {
                            var toComp = item as TreeNode;
                            if (toComp != null)
                            {
                                if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                                {
                                    found = true;
                                    device = (toComp as DevicePositionNode);
                                }
                            }
                        }
                    }

                    if (false == found)
                    {
                        // The device positions parent is created with the same placement as in
                        // AddDevicePosition, so whichever of the two methods runs first creates
                        // it.
                        device = new DevicePositionNode(Properties.Resources.TreeDevicePositions, this, Globals.NodeType.DevicePositionParentNode);
                        if (this.Items.Count > 1)
                        {
                            this.Items.Insert(1, device);
                        }
                        else
                        {
                            this.Items.Add(device);
                        }
                    }

                    ret = device.CreateNewFrame(ref deviceName, ref frameName, Globals.NodeType.DevicePositionEndNode);
                    if (setActive)
                    {
                        // frameName holds the value after CreateNewFrame, which may have rewritten
                        // it through ref. The activation lookup therefore uses the name the frame
                        // actually received.
                        SetAlignmentFrameActive(frameName);
                    }
                }
                else
                {
                    if (RootTreeNode.Items.Count > 0)
                    {
                        // The instrument path uses the same whole-tree search as AddDevicePosition
                        // and stops at the first display-name match. With no match, the result
                        // stays empty.
                        var allChildren = RootTreeNode.GetAllChildren();
                        foreach (var child in allChildren)
                        {
                            if (child != null)
                            {
                                var toComp = child;
                                if (toComp.TreeNodeDetails.NodeType == Globals.NodeType.InstrumentLeafNode)
                                {
                                    if (toComp.TreeNodeDetails.DisplayName == instrumentName)
                                    {
                                        found = true;
                                        ret = (toComp as InstrumentNode).CreateNewFrame(ref deviceName, ref frameName, Globals.NodeType.DevicePositionEndNode);
                                        if (setActive)
                                        {
                                            SetAlignmentFrameActive(frameName);
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Clear SelectedItems 
        /// </summary>
        public static void ClearSelectedItems()
        {
            // Works on the static SelectedNodes collection shared by all instances. Each non-null
            // node has its selected flag cleared first, and then the collection is emptied.
            try
            {
                foreach (var node in TreeViewModel.SelectedNodes)
                {
                    if (null != node)
                    {
                        node.SetUnSetSelected(false);
                    }
                }

                // If SetUnSetSelected throws partway through the loop, this Clear is skipped, so
                // the remaining nodes stay in SelectedNodes.
                TreeViewModel.SelectedNodes.Clear();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Add Node To Group 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public int AddNodeToGroup(string name)
        {
            return 0;
        }

        /// <summary>
        /// Rename 
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        public void Rename(string oldName, ref string newName)
        {
            // Looks the node up by internal name. An unknown name leaves newName as passed and
            // changes nothing.
            try
            {
                var node = GetChildByInternalName(oldName);
                if (null != node)
                {
                    node.UpdateDisplayName(newName);
                    // newName is overwritten with the display name the node ended up with, which
                    // may differ from the one requested.
                    newName = node.TreeNodeDetails.DisplayName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Update Datum Name of a feature 
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="datumName"></param>
        public void UpdateDatumName(string displayName, string datumName)
        {
            // TreeModel is updated and the feature details are saved before the tree node is
            // touched. If GetFeature yields null, the chained call throws, and neither the tree
            // node nor the tree details change.
            try
            {
                //First update in treemodel layer
                TreeModel.GetFeature(displayName).UpdateFeatureStats(datumName);
                TreeModel.SaveFeaturesDetails(displayName);

                //and then in tree layer
                var node = GetChildByDisplayName(displayName);
                // The tree node is found by display name rather than internal name. Tree details
                // are saved only when such a node exists.
                if (null != node)
                {
                    node.TreeNodeDetails.DatumName = datumName;

                    TreeModel.SaveTreeDetails(string.Empty);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Get a feature 
        /// </summary>
        /// <param name="displayName"></param>
        public static APIFeatureBase GetNodeFeature(string displayName)
        {
            // This static wrapper has no catch, so exceptions from TreeModel.GetFeature reach the
            // caller.
            return TreeModel.GetFeature(displayName);
        }

        /// <summary>
        /// Save Tree Details to json file at current project folder
        /// </summary>
        public static void SaveTreeDetails()
        {
            try
            {
                // Saves to TreeModel.ProjectDirectory. A failure is only logged, so the caller
                // receives no signal.
                TreeModel.SaveTreeDetails(TreeModel.ProjectDirectory);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Return a list of bool indicating node name can be only deleted or not 
        /// </summary>
        /// <param name="treeNodeToTreemodelOperationHandle"></param>
        /// <returns></returns>
        public static List<bool> CanTheseNodesBeDeleted(TreeNodeToTreemodelOperationHandle treeNodeToTreemodelOperationHandle)
        {
            // The list is created before the try and returned as built, including when an
            // exception is caught. The only action taken happens for a Delete click on a
            // DevicePositionEndNode.
            List<bool> retNodesCanBeDeleted = new List<bool>();
            try
            {
                switch (treeNodeToTreemodelOperationHandle.NodeType)
                {
                    case Globals.NodeType.DevicePositionLeafNode:
                    case Globals.NodeType.DevicePositionEndNode:
                    case Globals.NodeType.CoordinateFrameLeafNode:
                        {
                            if (treeNodeToTreemodelOperationHandle.ClickEventIdentifier == Globals.ClickEventIdentifier.Delete)
                            {
                                // Device position leaves and coordinate frame leaves share this
                                // case, but only the end-node type leads to a frame deletion here.
                                if (treeNodeToTreemodelOperationHandle.NodeType == Globals.NodeType.DevicePositionEndNode)
                                {

                                    // The first entry of ListOfOtherData is passed as the first
                                    // argument using as string, so a non-string entry becomes
                                    // null. The frame list holds just this node's internal name,
                                    // and a null or empty ListOfOtherData only logs a warning.
                                    if (null != treeNodeToTreemodelOperationHandle.ListOfOtherData && treeNodeToTreemodelOperationHandle.ListOfOtherData.Count > 0)
                                    {
                                        List<string> strList = new List<string>();
                                        strList.Add(treeNodeToTreemodelOperationHandle.InternalName);
                                        TreeModel.DeleteDevicePositionFrames(treeNodeToTreemodelOperationHandle.ListOfOtherData[0] as string, strList);
                                    }
                                    else
                                    {
                                        LogError.logger.Warn("ListOfOtherData is null or size is empty");
                                    }
                                }
                            }
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retNodesCanBeDeleted;
        }

        /// <summary>
        /// Set Instrument ViZRange Info 
        /// </summary>
        /// <param name="internalName"></param>
        /// <param name="hideOrShow"></param>
        /// <returns></returns>
        public int SetInstrumentViZRangeInfo(string internalName, bool hideOrShow)
        {
            // Returns 0 when the flag was set and -1 when no node has that internal name. A found
            // node that is not an InstrumentNode makes the as cast null, the property access
            // throws, and -1 is returned.
            int ret = -1;
            try
            {
                var instrument = GetChildByInternalName(internalName);
                if (null != instrument)
                {
                    (instrument as InstrumentNode).TreeNodeDetails.IsRangeVisualized = hideOrShow;
                    ret = 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;

        }

        // Public Methods
        /// <summary>
        /// Get AllTreeNodeDetails 
        /// </summary>
        /// <returns></returns>
        public List<TreeNodeDetails> GetAllTreeNodeDetails()
        {
            // The list is created before the try, so an exception still returns an empty list
            // instead of null. The walk starts at RootTreeNode.
            List<TreeNodeDetails> ret = new List<TreeNodeDetails>();
            try
            {
                ret = RootTreeNode.GetAllChildrenNodeDetails(RootTreeNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Records the instrument type the nodes of the given type and name (internal or display name)
        /// come from, so navigating the tree offline knows their source.
        /// </summary>
        public void UpdateNodeSourceType(NodeType nodeType, string name, InstrumentType instrumentType)
        {
            try
            {
                // Every returned entry with the given node type whose internal name or display
                // name equals name gets the instrument type, not just the first match. For
                // example, an entry matched only by display name is still updated.
                foreach (TreeNodeDetails details in GetAllTreeNodeDetails())
                {
                    if (details.NodeType == nodeType && (details.InternalName == name || details.DisplayName == name))
                    {
                        details.InstrumentType = instrumentType;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// get tree structure from the project 
        /// </summary>
        /// <returns></returns>
        public TreeDS<TreeNodeDetails> GetTreeUIStructFromProject()
        {
            try
            {
                // A null parent argument makes RootTreeNode the top of the built structure. Any
                // exception makes the method return null.
                return PopulateTreeDataStructForProject(RootTreeNode, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Populate Tree Data Struct For new project Retention 
        /// </summary>
        /// <param name="retainedDataNames"></param>
        /// <returns></returns>
        public TreeDS<TreeNodeDetails> PopulateTreeDataStructFornewprojectRetention(List<string> retainedDataNames, NewProjectRetentionPolicy newProjectRetentionPolicy)
        {
            try
            {
                // Starts the retention build at RootTreeNode with a null parent, and passes the
                // retained names and the policy through. Any exception makes it return null.
                return PopulateTreeDataStructFornewprojectRetention(RootTreeNode, null, retainedDataNames, newProjectRetentionPolicy);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Update Project Name 
        /// </summary>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public bool UpdateProjectName(string projectName)
        {
            bool ret = false;
            try
            {
                // The display name of this node is set through InvokeUIAction, like the other tree
                // edits in this file that use that helper.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    UpdateDisplayName(projectName);
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Update Tree Structure From Project 
        /// </summary>
        /// <param name="node"></param>
        /// <param name="projectName"></param>
        /// <returns></returns>
        public bool UpdateTreeStructureFromProject(TreeDS<TreeNodeDetails> node, string projectName)
        {
            bool ret = false;
            try
            {
                // Traverse hands each node of the given structure to AddTreeItemForProject. The
                // project name is then set in the same action, after all items have been added.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    node.Traverse(AddTreeItemForProject);
                    UpdateDisplayName(projectName);
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Delete Node 
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public bool DeleteNode(string name)
        {
            try
            {
                // Returns true when the node was deleted and also when no node has that internal
                // name. It returns false only when an exception is caught, and in that case the
                // name is logged too.
                var node = GetChildByInternalName(name);
                if (null != node)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        (node.Parent as AbstractTreeNodeNew).Delete(node);
                        // For a coordinate frame leaf, the ParentNode then makes its last frame
                        // active. This runs after the delete in the same action, so it sees the
                        // frame list without the deleted node.
                        if (node.TreeNodeDetails.NodeType == Globals.NodeType.CoordinateFrameLeafNode)
                        {
                            (node.ParentNode as CoordinateFrameNode).MakeLastFrameActiveAfterFrameDeletion();
                        }
                    });
                    return true;
                }
                else
                {
                    return true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LogError.logger.Error("Exception Input Name: " + name);
            }
            return false;
        }

        /// <summary>
        /// Delete All Node 
        /// </summary>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        public bool DeleteAllNode(Globals.NodeType nodeType)
        {
            try
            {
                // Internal names of the given type are collected first, then each one is resolved
                // and deleted. A name that no longer resolves to a node is skipped by the null
                // check.
                var namesToDelete = GetNamesBasedOnNodeType(nodeType);
                foreach (var item in namesToDelete)
                {
                    var node = GetChildByInternalName(item);
                    if (null != node)
                    {
                        // node is declared inside the loop body, so each lambda captures its own
                        // node even if InvokeUIAction runs the action later.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            (node.Parent as AbstractTreeNodeNew).Delete(node);
                            if (node.TreeNodeDetails.NodeType == Globals.NodeType.CoordinateFrameLeafNode)
                            {
                                (node.ParentNode as CoordinateFrameNode).MakeLastFrameActiveAfterFrameDeletion();
                            }
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Rename Node 
        /// </summary>
        /// <param name="oldName"></param>
        /// <param name="newName"></param>
        /// <returns></returns>
        public bool RenameNode(string oldName, ref string newName)
        {
            bool ret = false;
            try
            {
                // C# does not allow a ref parameter inside a lambda, so newName is copied into
                // updatedName, renamed inside the action, and copied back.
                string updatedName = newName;
                var node = GetChildByInternalName(oldName);
                if (null != node)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Rename returns the name actually given to the node, and that value is
                        // what reaches the caller through newName. ret is true whenever the node
                        // was found.
                        updatedName = (node as AbstractTreeNodeNew).Rename(updatedName);
                    });
                    ret = true;
                    newName = updatedName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Set Alignment Frame Active 
        /// </summary>
        /// <param name="alignmentFrameName"></param>
        /// <param name="updateTreeModelData"></param>
        /// <returns></returns>
        public bool SetAlignmentFrameActive(string alignmentFrameName, bool updateTreeModelData = true)
        {
            bool ret = false;
            try
            {
                // Both the lookup and the activation run inside InvokeUIAction, and ret is set to
                // true from inside the action. A node that is not a DevicePositionNode is left
                // alone, and the method then returns false.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    var existingNode = GetChildByInternalName(alignmentFrameName);
                    if (null != existingNode)
                    {
                        DevicePositionNode alignmentFrameNode = existingNode as DevicePositionNode;
                        if (null != alignmentFrameNode)
                        {
                            // The frame is activated as a DevicePositionEndNode, and
                            // updateTreeModelData is passed through unchanged, with true as the
                            // default.
                            alignmentFrameNode.SetNodeActive(alignmentFrameName, true, Globals.NodeType.DevicePositionEndNode,updateTreeModelData);
                            ret = true;
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Set Device Position Active 
        /// </summary>
        /// <param name="devicePositionName"></param>
        /// <returns></returns>
        public bool SetDevicePositionActive(string devicePositionName, bool updateTreeModelData = true)
        {
            bool ret = false;
            try
            {
                // Same as SetAlignmentFrameActive, but for the DevicePositionLeafNode type, and
                // called directly rather than through InvokeUIAction. AddDevicePosition's root
                // path passes false for updateTreeModelData.
                var existingNode = GetChildByInternalName(devicePositionName);
                if (null != existingNode)
                {
                    DevicePositionNode alignNode = existingNode as DevicePositionNode;
                    if (null != alignNode)
                    {
                        // Only a node that is a DevicePositionNode is activated. Other node types,
                        // or unknown names, return false without any change.
                        alignNode.SetNodeActive(devicePositionName, true,Globals.NodeType.DevicePositionLeafNode, updateTreeModelData);
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Set CoordinateFrame Active 
        /// </summary>
        /// <param name="coordName"></param>
        /// <returns></returns>
        public bool SetCoordinateFrameActive(string coordName)
        {
            bool ret = false;
            try
            {
                //IsActive On Selected Coord and Off on previous selected
                var existingNode = GetChildByInternalName(coordName);
                // Returns true only when the name belongs to a CoordinateFrameNode. Any other node
                // type, or an unknown name, returns false and changes nothing.
                if (null != existingNode)
                {
                    if (existingNode is CoordinateFrameNode)
                    {
                        // Among the frame's siblings, the one whose internal name is coordName is
                        // set active and every other TreeNode sibling is reset. For example, with
                        // siblings A, B and C and coordName B, only B ends up active.
                        foreach (var item in existingNode.ParentNode.Items)
                        {
                            var toComp = item as TreeNode;
                            if (toComp != null)
                            {
                                if (toComp != null)
                                {
                                    if (toComp.TreeNodeDetails.InternalName == coordName)
                                    {
                                        toComp.SetResetActiveForAlignment(true);
                                    }
                                    else
                                    {
                                        toComp.SetResetActiveForAlignment(false);
                                    }
                                }
                            }
                        }
                        ret = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

    }
}
