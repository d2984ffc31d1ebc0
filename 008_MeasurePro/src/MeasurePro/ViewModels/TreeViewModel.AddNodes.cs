using API;
using API.Globals;
using System;
using System.Collections.Generic;
using MeasurePro.Models;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows;
using MeasurePro.ViewModels;
using MeasurePro.Properties;
using System.IO;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows.Media.Media3D;
using System.Collections;
using System.Drawing;
using Color = System.Drawing.Color;
using System.Windows.Interop;
using System.Net.Sockets;
using SuperSimpleTcp;
using System.Drawing.Imaging;
using System.Windows.Media;
using RobotInterface;
using Microsoft.Office.Interop.Word;
using Rectangle = System.Windows.Shapes.Rectangle;
using MeasurePro.Views;
using System.Diagnostics;
using Point = System.Windows.Point;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// The view model for the main GUI
    /// </summary>
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        #region Data

        /// <summary>
        /// Method to add a new point feature to the project
        /// </summary>
        /// <param name="nominalName">The name of the nominal point feature</param>

        public Tuple<string, string> AddPointFeature(string nominalName, string measuredName,
            InstrumentType instrumentType = InstrumentType.LADAR, string datumName = "")
        {
            // Stays null unless the top-level branch finishes, so callers receive null both while
            // a group is active and when an exception is caught and logged.
            Tuple<string, string> arResult = null;

            try
            {
                // A non-null result means some group is active; in that case this overload adds
                // nothing and returns null, whereas AddCAD, AddMesh and AddRelationship hand the
                // request to the group.
                var groupInfo = CheckIfAnyActiveGroup();

                if (groupInfo != null)
                {
                    return arResult;
                }
                else
                {
                    // Find-or-create step for the Points parent: the loop does not break, so if
                    // RootTreeNode holds more than one PointsParentNode the last one found is
                    // used, and with an empty root the loop is skipped and a new parent is made.
                    PointFeatureNode pointFeatureNode = null;
                    Boolean _pointFeatureNodeFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            // Items is walked as plain objects, so any entry that is not a
                            // Models.TreeNode becomes null through the as cast and is passed over.
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                            {
                                _pointFeatureNodeFound = true;
                                pointFeatureNode = childNode as PointFeatureNode;
                            }
                        }
                    }

                    if (!_pointFeatureNodeFound)
                    {
                        // The new parent takes its display text from the TreePoints resource and
                        // this view model as its parent.
                        pointFeatureNode = new PointFeatureNode(Properties.Resources.TreePoints, this, NodeType.PointsParentNode);

                        // Index 7 places the Points parent among the fixed top-level categories;
                        // with 10 items it goes in at index 7 and pushes the old eighth entry
                        // down, while with 4 items Count > 7 is false and it is appended as the
                        // fifth. The search above reads RootTreeNode.Items, but the new parent
                        // goes into this view model's own Items.
                        if (this.Items.Count > 7)
                        {
                            this.Items.Insert(7, pointFeatureNode);
                        }
                        else
                        {
                            this.Items.Add(pointFeatureNode);
                        }
                    }
                    // The lookup by nominal name chooses between two outcomes: no such node means
                    // a fresh nominal is created together with its measured counterpart, otherwise
                    // only a measured child is added under the node already there.
                    Models.TreeNode featureNode = GetChildByInternalName(nominalName);
                    if (featureNode == null)
                    {
                        // Create receives just the two names; instrumentType and datumName are not
                        // passed here, so they only take effect when the nominal already exists.
                        arResult = pointFeatureNode.Create(nominalName, measuredName);
                    }
                    else
                    {
                        // The found node is cast to PointFeatureNode and gets a Measured child
                        // built with the given instrument type and datum; the pair returned is the
                        // existing nominal's internal name and the new child's name.
                        string newChildName = ((PointFeatureNode)featureNode).CreateNew(measuredName, FeatureNominalType.Measured, instrumentType, datumName);
                        arResult = new Tuple<string, string>(featureNode.TreeNodeDetails.InternalName, newChildName);
                    }
                    return arResult;
                }

            }
            catch (Exception ex)
            {
                // Message and stack trace are written to the error log and the exception goes no
                // further, so the method falls through and returns whatever arResult held,
                // normally null.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return arResult;
        }
        /// <summary>
        /// Method to add an existing point feature to the project
        /// </summary>
        /// <param name="existingNode">The existing point feature node</param>
        public int AddPointFeature(PointFeatureNode existingNode)
        {
            // Zero is what the caller gets when an exception is caught; otherwise the value comes
            // from the Points parent's Insert. There is no active-group check, so an existing
            // point node goes under the top-level Points parent.
            int result = 0;
            try
            {
                PointFeatureNode pointFeatureNode = null;
                Boolean _pointFeatureNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                        {
                            _pointFeatureNodeFound = true;
                            pointFeatureNode = childNode as PointFeatureNode;
                        }
                    }
                }

                // Same creation rule and index 7 as the name-based overload, so both overloads
                // work with the one Points parent found or made here.
                if (!_pointFeatureNodeFound)
                {
                    pointFeatureNode = new PointFeatureNode(Properties.Resources.TreePoints, this, NodeType.PointsParentNode);

                    if (this.Items.Count > 7)
                    {
                        this.Items.Insert(7, pointFeatureNode);
                    }
                    else
                    {
                        this.Items.Add(pointFeatureNode);
                    }
                }

                // The existing node is passed unchanged to the parent, and LastAddedNode is not
                // touched for inserted nodes.
                result = pointFeatureNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Method to add a new CAD to the project
        /// </summary>
        /// <param name="name">The name of the new CAD.</param>
        public string AddCAD(string name)
        {
            // String.Empty is returned if an exception is caught before a name is produced.
            string result = String.Empty;
            try
            {
                // While a group is active, the group's AddCAD creates the CAD and its result is
                // returned at once, so neither the top-level CADs parent nor LastAddedNode is
                // changed.
                var groupInfo = CheckIfAnyActiveGroup();

                if (groupInfo != null)
                {
                    var cadInfo = groupInfo.AddCAD(name);

                    return cadInfo;
                }
                else
                {
                    // The same find-or-create pass as for points, here matching CADParentNode; the
                    // last matching node wins because the loop does not break.
                    CADNode cadNode = null;
                    Boolean _cadNodeFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.CADParentNode)
                            {
                                _cadNodeFound = true;
                                cadNode = childNode as CADNode;
                            }
                        }
                    }

                    if (!_cadNodeFound)
                    {
                        cadNode = new CADNode(Properties.Resources.TreeCADs, this, NodeType.CADParentNode);


                        // CADs sit at index 5; with 5 or fewer items Count > 5 is false and the
                        // parent is appended, which for exactly 5 items is the same index 5.
                        if (this.Items.Count > 5)
                        {
                            this.Items.Insert(5, cadNode);
                        }
                        else
                        {
                            this.Items.Add(cadNode);
                        }
                    }

                    // CreateNew gets an empty second argument and returns the internal name of the
                    // new CAD leaf, which becomes the method's result.
                    result = cadNode.CreateNew(name, "");

                    // LastAddedNode keeps one name per leaf type: after adding CAD A and then CAD
                    // B, CADLeafNode maps to B's internal name, and the first CAD ever added
                    // creates the entry.
                    if (LastAddedNode.ContainsKey(NodeType.CADLeafNode))
                    {
                        LastAddedNode[NodeType.CADLeafNode] = result;
                    }
                    else
                    {
                        LastAddedNode.Add(NodeType.CADLeafNode, result);
                    }
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add an existing CAD to the project
        /// </summary>
        /// <param name="existingNode">The existing CAD node.</param>
        public int AddCAD(CADNode existingNode)
        {
            // Zero is returned if the insert throws. Without a group check, an existing CAD node
            // is inserted under the top-level CADs parent, created on demand at index 5.
            int result = 0;
            try
            {
                CADNode cadNode = null;
                Boolean _cadNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.CADParentNode)
                        {
                            _cadNodeFound = true;
                            cadNode = childNode as CADNode;
                        }
                    }
                }

                if (!_cadNodeFound)
                {
                    cadNode = new CADNode("CADs", this, NodeType.CADParentNode);
                    // The parent that ends up in the tree is the one named from the TreeCADs
                    // resource, matching the name-based overload.
                    cadNode = new CADNode(Properties.Resources.TreeCADs, this, NodeType.CADParentNode);

                    if (this.Items.Count > 5)
                    {
                        this.Items.Insert(5, cadNode);
                    }
                    else
                    {
                        this.Items.Add(cadNode);
                    }
                }
                // The parent's Insert result is returned unchanged; LastAddedNode is not updated
                // here.
                result = cadNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add a new LADAR Genereated Paths to the project
        /// </summary>
        /// <param name="name">The name of the new generated paths.</param>
        public string AddLADARGeneratedPaths(string name)
        {
            // String.Empty is the failure value; a successful call returns the new leaf's internal
            // name or the active group's result.
            string result = String.Empty;
            try
            {
                // An active group receives the name through its own AddLADARGeneratedPaths, and
                // its return value is passed straight back without touching LastAddedNode.
                var groupInfo = CheckIfAnyActiveGroup();

                if (groupInfo != null)
                {
                    var generatedPathInfo = groupInfo.AddLADARGeneratedPaths(name);

                    return generatedPathInfo;
                }
                else
                {
                    LADARGeneratedPathNode pathNode = null;
                    Boolean _pathNodeFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.GeneratedPathsParentNode)
                            {
                                _pathNodeFound = true;
                                pathNode = childNode as LADARGeneratedPathNode;
                            }
                        }
                    }

                    if (!_pathNodeFound)
                    {
                        // Unlike most categories, this parent's display name is the literal text
                        // LADAR Paths rather than a resource string.
                        pathNode = new LADARGeneratedPathNode("LADAR Paths", this, NodeType.GeneratedPathsParentNode);


                        // Index 6 rule: with 9 items the parent is inserted at index 6; with
                        // exactly 6 items Count > 6 is false and it is appended, which also lands
                        // it at index 6.
                        if (this.Items.Count > 6)
                        {
                            this.Items.Insert(6, pathNode);
                        }
                        else
                        {
                            this.Items.Add(pathNode);
                        }
                    }

                    // The new leaf is created with an empty second argument, and its internal name
                    // is both the result and the value recorded below.
                    result = pathNode.CreateNew(name, "");

                    // The GeneratedPathsLeafNode entry is overwritten on every top-level path
                    // creation, so it always names the most recently created path set.
                    if (LastAddedNode.ContainsKey(NodeType.GeneratedPathsLeafNode))
                    {
                        LastAddedNode[NodeType.GeneratedPathsLeafNode] = result;
                    }
                    else
                    {
                        LastAddedNode.Add(NodeType.GeneratedPathsLeafNode, result);
                    }
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Method to add existing LADAR Genereated Paths to the project
        /// </summary>
        /// <param name="existingNode">The existing generated paths node.</param>
        public int AddLADARGeneratedPaths(LADARGeneratedPathNode existingNode)
        {
            // Returns 0 if an exception is caught, otherwise the generated-paths parent's Insert
            // result; no group check is made.
            int result = 0;
            try
            {
                LADARGeneratedPathNode pathNode = null;
                Boolean _pathNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.GeneratedPathsParentNode)
                        {
                            _pathNodeFound = true;
                            pathNode = childNode as LADARGeneratedPathNode;
                        }
                    }
                }

                if (!_pathNodeFound)
                {
                    // The parent is created with the same literal name and index 6 as in the
                    // name-based overload.
                    pathNode = new LADARGeneratedPathNode("LADAR Paths", this, NodeType.GeneratedPathsParentNode);


                    if (this.Items.Count > 6)
                    {
                        this.Items.Insert(6, pathNode);
                    }
                    else
                    {
                        this.Items.Add(pathNode);
                    }
                }
                // Inserted path nodes are not recorded in LastAddedNode.
                result = pathNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Adds a single feature leaf by name, either through the active group, into a named
        /// feature group under the Features parent, or straight under the Features parent. It
        /// returns the new leaf's internal name, or String.Empty if an exception is logged.
        /// </summary>
        public string AddFeature(string name, FeatureNominalType featureNominalType = FeatureNominalType.Measured,
            FeatureType featureType = FeatureType.None, string groupName = "", string datumName = "")
        {
            string arResult = String.Empty;

            try
            {
                // Only name, nominal type and feature type are handed to an active group;
                // groupName and datumName are not passed on in that case.
                var groupInfo = CheckIfAnyActiveGroup();

                if (groupInfo != null)
                {
                    var cadInfo = groupInfo.AddFeature(name, featureNominalType, featureType);

                    return cadInfo;
                }
                else
                {

                    FeatureNode featureNode = null;
                    Boolean _featureNodeFound = false;
                    // _featureGroupFound is set only just before the early return inside the loop,
                    // so whenever execution reaches the checks after the loop it is still false.
                    Boolean _featureGroupFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.FeaturesParentNode)
                            {
                                _featureNodeFound = true;
                                featureNode = childNode as FeatureNode;

                                // we need to check if the group exists already
                                if (!String.IsNullOrEmpty(groupName))
                                {
                                    // find the group
                                    var childList = GetAllChildren(featureNode);
                                    // Every child returned by GetAllChildren for the features
                                    // parent that is not a features leaf is treated as a Groups
                                    // node and cast accordingly.
                                    foreach (var childItem in childList)
                                    {
                                        if (childItem.TreeNodeDetails.NodeType != NodeType.FeaturesLeafNode)
                                        {
                                            var groupNode = ((Groups)childItem);

                                            // A group matches only when its internal name equals
                                            // groupName under String.Compare's case-sensitive
                                            // comparison and its nominal type equals the requested
                                            // one. A same-named group with another nominal type
                                            // does not match, so a second group with that name is
                                            // created further down.
                                            if (String.Compare(groupNode.GetInternalName(), groupName) == 0
                                            && groupNode.TreeNodeDetails.FeatureNominalType == featureNominalType)
                                            {
                                                _featureGroupFound = true;
                                                // The new leaf is parented to the matching group,
                                                // copies the group's nominal type, receives the
                                                // requested feature type, and refreshes its image to
                                                // suit that nominal type.
                                                FeatureNode newFeatureNode = new FeatureNode(name, "", childItem, NodeType.FeaturesLeafNode);
                                                newFeatureNode.TreeNodeDetails.FeatureNominalType = groupNode.TreeNodeDetails.FeatureNominalType;
                                                newFeatureNode.TreeNodeDetails.FeatureType = featureType;
                                                newFeatureNode.UpdateImageAfterNominalMeasuredTypeChange();

                                                // The leaf is added to the group's own Items, not to
                                                // the features parent.
                                                groupNode.Items.Add(newFeatureNode);
                                                arResult = newFeatureNode.TreeNodeDetails.InternalName;

                                                // Returning here skips creation of the features
                                                // parent and leaves LastAddedNode unchanged.
                                                return arResult;
                                            }
                                        }
                                    }
                                }
                            }
                        }

                    }

                    // The features parent is made only when the scan found none; its display text
                    // comes from the TreeFeatures resource.
                    if (!_featureNodeFound)
                    {
                        featureNode = new FeatureNode(Properties.Resources.TreeFeatures, this, NodeType.FeaturesParentNode);

                        // Features sit at index 8; with 8 or fewer items the parent is appended
                        // instead.
                        if (this.Items.Count > 8)
                        {
                            this.Items.Insert(8, featureNode);
                        }
                        else
                        {
                            this.Items.Add(featureNode);
                        }
                    }

                    // Because the group flag is false at this point, this branch runs whenever
                    // groupName is non-empty and no matching group was returned above.
                    if (!_featureGroupFound && !String.IsNullOrEmpty(groupName))
                    {
                        //Create a group feature node
                        Groups featureGroup = new Groups(groupName, featureNode, TreeGroupType.FeatureGroup,
                            FeatureNominalType.Measured);

                        featureGroup.TreeNodeDetails.FeatureNominalType = featureNominalType;

                        // The group's internal name is registered with
                        // TreeModel.AssignNewTreeviewGroup before the group is attached under the
                        // features parent.
                        TreeModel.AssignNewTreeviewGroup(featureGroup.TreeNodeDetails.InternalName);

                        featureNode.Items.Add(featureGroup);
                        // The leaf is built under the new group with the requested nominal and
                        // feature types; this path ignores datumName and does not record
                        // LastAddedNode.
                        FeatureNode newFeatureNode = new FeatureNode(name, "", featureGroup, NodeType.FeaturesLeafNode);
                        newFeatureNode.TreeNodeDetails.FeatureNominalType = featureNominalType;
                        newFeatureNode.TreeNodeDetails.FeatureType = featureType;
                        newFeatureNode.UpdateImageAfterNominalMeasuredTypeChange();

                        featureGroup.Items.Add(newFeatureNode);
                        arResult = newFeatureNode.TreeNodeDetails.InternalName;
                    }
                    else
                    {
                        // Without a group name the features parent creates the leaf itself. Only
                        // this path passes datumName and records the result under FeaturesLeafNode
                        // in LastAddedNode.
                        arResult = featureNode.CreateNew(name, featureNominalType, featureType, datumName);

                        if (LastAddedNode.ContainsKey(NodeType.FeaturesLeafNode))
                        {
                            LastAddedNode[NodeType.FeaturesLeafNode] = arResult;
                        }
                        else
                        {
                            LastAddedNode.Add(NodeType.FeaturesLeafNode, arResult);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return arResult;
        }

        /// <summary>
        /// Method to add a new feature to the project
        /// </summary>
        /// <param name="nominalName">The name of the nominal feature</param>

        public Tuple<string, string> AddFeature(string nominalName, string measuredName, FeatureType featureType
            , string datumName = "")
        {
            // Null is returned while a group is active and when an exception is caught; only the
            // top-level path below produces a pair.
            Tuple<string, string> arResult = null;

            try
            {
                // Nothing is added while a group is active: the try block ends without work and
                // null is returned.
                if (CheckIfAnyActiveGroup() == null)
                {
                    // Same find-or-create pass for the Features parent as the other feature
                    // overloads, with the last matching node used and index 8 for a new parent.
                    FeatureNode featureNode = null;
                    Boolean _featureNodeFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.FeaturesParentNode)
                            {
                                _featureNodeFound = true;
                                featureNode = childNode as FeatureNode;
                            }
                        }
                    }

                    if (!_featureNodeFound)
                    {
                        featureNode = new FeatureNode(Properties.Resources.TreeFeatures, this, NodeType.FeaturesParentNode);

                        if (this.Items.Count > 8)
                        {
                            this.Items.Insert(8, featureNode);
                        }
                        else
                        {
                            this.Items.Add(featureNode);
                        }
                    }
                    // The lookup by nominal name decides whether a new nominal and measured pair
                    // is created or only a measured child is added to the existing nominal.
                    Models.TreeNode childNodeForInsertion = GetChildByInternalName(nominalName);
                    if (childNodeForInsertion == null)
                    {
                        // Both branches pass featureType and datumName, so unlike the point
                        // overload the datum applies to freshly created nominals too.
                        arResult = featureNode.Create(nominalName, measuredName, featureType, datumName);
                    }
                    else
                    {
                        // The existing node is cast to FeatureNode and gets a child whose nominal
                        // type is always Measured. The pair holds the existing nominal's internal
                        // name and the new child's name.
                        string newChildName = ((FeatureNode)childNodeForInsertion).CreateNew(measuredName, FeatureNominalType.Measured, featureType, datumName);
                        arResult = new Tuple<string, string>(childNodeForInsertion.TreeNodeDetails.InternalName, newChildName);
                    }

                    return arResult;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return arResult;
        }
        /// <summary>
        /// Method to add an existing feature to the project
        /// </summary>
        /// <param name="existingNode">The existing feature node</param>
        public int AddFeature(FeatureNode existingNode)
        {
            // Zero is returned if the insert throws; otherwise the value is the Features parent's
            // Insert result.
            int result = 0;
            try
            {
                // There is no group check, so the node always goes under the top-level Features
                // parent, created on demand at index 8.
                FeatureNode featureNode = null;
                Boolean _featureNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.FeaturesParentNode)
                        {
                            _featureNodeFound = true;
                            featureNode = childNode as FeatureNode;
                        }
                    }
                }

                if (!_featureNodeFound)
                {
                    featureNode = new FeatureNode(Properties.Resources.TreeFeatures, this, NodeType.FeaturesParentNode);
                    if (this.Items.Count > 8)
                    {
                        this.Items.Insert(8, featureNode);
                    }
                    else
                    {
                        this.Items.Add(featureNode);
                    }
                }
                // LastAddedNode is not updated for inserted feature nodes.
                result = featureNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add a new instrument to the project
        /// </summary>
        /// <param name="name">The name of the new instrument</param>
        public string AddInstrument(string name, InstrumentType instrumentType, bool isRangeViz = false, bool isActive = false)
        {
            // String.Empty is the failure value; a successful call returns the internal name
            // CreateNew gives the new instrument.
            string result = String.Empty;
            try
            {
                InstrumentNode instrumentNode = null;
                Boolean _instrumentNodeFound = false;
                // childCount holds the number of children the existing Instruments parent had
                // before this call. It stays 0 when no parent exists yet, which is how the code
                // below recognises the first instrument.
                int childCount = 0;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        // Check instrument exists in project tree
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode)
                        {
                            _instrumentNodeFound = true;
                            instrumentNode = childNode as InstrumentNode;

                            childCount = instrumentNode.Items.Count;
                        }
                    }
                }

                if (!_instrumentNodeFound)
                {
                    // A newly made Instruments parent receives the instrument type of the
                    // instrument that caused it to be created.
                    instrumentNode = new InstrumentNode(Properties.Resources.TreeInstruments, this, NodeType.InstrumentParentNode, instrumentType);


                    // Instruments sit at index 1; with 0 or 1 items the parent is appended, so for
                    // a single existing item it still lands at index 1.
                    if (this.Items.Count > 1)
                    {
                        this.Items.Insert(1, instrumentNode);
                    }
                    else
                    {
                        this.Items.Add(instrumentNode);
                    }
                }

                // CreateNew receives the name, the range-visualisation flag and the instrument
                // type, and returns the leaf's internal name.
                result = instrumentNode.CreateNew(name, isRangeViz, instrumentType);

                // For the first instrument, when exactly one device position name exists, existing
                // device positions are moved under the new instrument. With zero or two or more
                // names, or when the parent already had children, the tree is left as it is.
                if (childCount == 0 && GetAllDevicePositonNames().Count == 1)
                {
                    DevicePositionNode devicePositionParentNode = null;
                    // Only the first DevicePositionParentNode directly under RootTreeNode is used;
                    // the loop stops at the first match.
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.DevicePositionParentNode)
                        {
                            devicePositionParentNode = childNode as DevicePositionNode;
                            break;
                        }
                    }

                    bool isRestructured = false;

                    if (devicePositionParentNode != null)
                    {
                        // The children are detached from the device position parent and
                        // re-attached one by one to the instrument leaf.
                        foreach (var childItem in devicePositionParentNode.GetImmidiateChildrenByDetach())
                        {
                            // The instrument leaf is looked up by the internal name CreateNew
                            // returned, and the lookup is repeated for every child.
                            var instrumentChild = instrumentNode.GetChild(result);
                            if (instrumentChild != null)
                            {
                                instrumentChild.AddChild(childItem);
                                isRestructured = true;
                            }
                        }
                    }

                    // The device position parent is removed from the root only if at least one
                    // child was re-attached to the instrument.
                    if (isRestructured)
                    {
                        RootTreeNode.RemoveChild(devicePositionParentNode);
                    }
                }

                if (isActive)
                {
                    // SetInstrumentActive is given the name passed in, not the internal name
                    // returned by CreateNew.
                    this.SetInstrumentActive(name, true);
                }

                // The InstrumentLeafNode entry always holds the most recently created instrument's
                // internal name.
                if (LastAddedNode.ContainsKey(NodeType.InstrumentLeafNode))
                {
                    LastAddedNode[NodeType.InstrumentLeafNode] = result;
                }
                else
                {
                    LastAddedNode.Add(NodeType.InstrumentLeafNode, result);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add an existing instrument to the project
        /// </summary>
        /// <param name="existingNode">The existing instrument node</param>
        public int AddInstrument(InstrumentNode existingNode)
        {
            // Zero is returned if an exception is caught; otherwise the value is the Instruments
            // parent's Insert result.
            int result = 0;
            try
            {
                InstrumentNode instrumentNode = null;
                Boolean _instrumentNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        // Check instrument exists in project tree
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode)
                        {
                            _instrumentNodeFound = true;
                            instrumentNode = childNode as InstrumentNode;
                        }
                    }
                }

                if (!_instrumentNodeFound)
                {
                    // A parent created on this path is built without an instrument type, unlike
                    // the name-based overload, and is placed at index 1 under the same rule.
                    instrumentNode = new InstrumentNode(Properties.Resources.TreeInstruments, this, NodeType.InstrumentParentNode);


                    if (this.Items.Count > 1)
                    {
                        this.Items.Insert(1, instrumentNode);
                    }
                    else
                    {
                        this.Items.Add(instrumentNode);
                    }
                }
                // The existing instrument node is inserted as given; the device-position move done
                // for new instruments does not happen here, and LastAddedNode is not updated.
                result = instrumentNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add a new supporting instrument to the project
        /// </summary>
        /// <param name="name">The name of the new supporting instrument</param>
        public string AddSupportingInstrument(string name, SupportingInstrumentType instrumentType,
            bool isRangeViz = false, bool isActive = false)
        {
            // String.Empty is the failure value; no active-group check is made for supporting
            // instruments.
            string result = String.Empty;
            try
            {
                SupportingInstrumentNode supportingInstrumentNode = null;
                Boolean _supportingInstrumentNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        // Check instrument exists in project tree
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentParentNode)
                        {
                            _supportingInstrumentNodeFound = true;
                            supportingInstrumentNode = childNode as SupportingInstrumentNode;
                        }
                    }
                }

                if (!_supportingInstrumentNodeFound)
                {
                    // The parent's display name is the literal text Supporting Instruments and it
                    // receives the type of the supporting instrument being created.
                    supportingInstrumentNode = new SupportingInstrumentNode("Supporting Instruments", this, NodeType.SupportingInstrumentParentNode, instrumentType);


                    // Supporting instruments sit at index 2; with 2 or fewer items the parent is
                    // appended.
                    if (this.Items.Count > 2)
                    {
                        this.Items.Insert(2, supportingInstrumentNode);
                    }
                    else
                    {
                        this.Items.Add(supportingInstrumentNode);
                    }
                }
                // The returned internal name is the method's result and is recorded below under
                // SupportingInstrumentLeafNode.
                result = supportingInstrumentNode.CreateNew(name, isRangeViz, instrumentType);

                if (LastAddedNode.ContainsKey(NodeType.SupportingInstrumentLeafNode))
                {
                    LastAddedNode[NodeType.SupportingInstrumentLeafNode] = result;
                }
                else
                {
                    LastAddedNode.Add(NodeType.SupportingInstrumentLeafNode, result);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add an existing supporting instrument to the project
        /// </summary>
        /// <param name="existingNode">The existing supporting instrument node</param>

        public int AddSupportingInstrument(SupportingInstrumentNode existingNode)
        {
            // Zero is returned if an exception is caught; otherwise the value is the
            // supporting-instrument parent's Insert result.
            int result = 0;
            try
            {
                SupportingInstrumentNode supportingInstrumentNode = null;
                Boolean _supportingInstrumentNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        // Check instrument exists in project tree
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentParentNode)
                        {
                            _supportingInstrumentNodeFound = true;
                            supportingInstrumentNode = childNode as SupportingInstrumentNode;
                        }
                    }
                }

                if (!_supportingInstrumentNodeFound)
                {
                    // A parent made on this path is built without an instrument type and placed at
                    // index 2 under the same rule.
                    supportingInstrumentNode = new SupportingInstrumentNode("Supporting Instruments", this, NodeType.SupportingInstrumentParentNode);


                    if (this.Items.Count > 2)
                    {
                        this.Items.Insert(2, supportingInstrumentNode);
                    }
                    else
                    {
                        this.Items.Add(supportingInstrumentNode);
                    }
                }

                // Inserted supporting instruments are not recorded in LastAddedNode.
                result = supportingInstrumentNode.Insert(existingNode);
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add a new mesh to the project
        /// </summary>
        /// <param name="name">The name of the new mesh</param>
        public string AddMesh(string name)
        {
            // String.Empty is the failure value; a successful call returns the new mesh's internal
            // name or the active group's result.
            string arResult = String.Empty;

            try
            {
                // An active group creates the mesh through its own AddMesh and its result is
                // returned unchanged.
                var groupInfo = CheckIfAnyActiveGroup();

                if (groupInfo != null)
                {
                    var cadInfo = groupInfo.AddMesh(name);

                    return cadInfo;
                }
                else
                {
                    MeshNode meshNode = null;
                    Boolean _meshNodeFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.MeshParentNode)
                            {
                                _meshNodeFound = true;
                                meshNode = childNode as MeshNode;
                            }
                        }
                    }

                    if (!_meshNodeFound)
                    {
                        // The Mesh parent takes its display text from the TreeMeshData resource
                        // and sits at index 9, or is appended when Items holds 9 or fewer entries.
                        meshNode = new MeshNode(Properties.Resources.TreeMeshData, this, NodeType.MeshParentNode);

                        if (this.Items.Count > 9)
                        {
                            this.Items.Insert(9, meshNode);
                        }
                        else
                        {
                            this.Items.Add(meshNode);
                        }
                    }

                    // Mesh creation does not record anything in LastAddedNode, unlike CADs or
                    // reports.
                    arResult = meshNode.CreateNew(name, "");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return arResult;
        }
        /// <summary>
        /// Method to add an existing mesh to the project
        /// </summary>
        /// <param name="existingNode">The existing mesh node</param>
        public int AddMesh(MeshNode existingNode)
        {
            // Zero is returned if an exception is caught; there is no group check, so the node
            // goes under the top-level Mesh parent.
            int result = 0;
            try
            {
                MeshNode meshNode = null;
                Boolean _meshNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.MeshParentNode)
                        {
                            _meshNodeFound = true;
                            meshNode = childNode as MeshNode;
                        }
                    }
                }

                if (!_meshNodeFound)
                {
                    meshNode = new MeshNode(Properties.Resources.TreeMeshData, this, NodeType.MeshParentNode);

                    if (this.Items.Count > 9)
                    {
                        this.Items.Insert(9, meshNode);
                    }
                    else
                    {
                        this.Items.Add(meshNode);
                    }
                }
                // The result is whatever the Mesh parent's Insert reports.
                result = meshNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }


        /// <summary>
        /// Method to add a new Report to the project
        /// </summary>
        /// <param name="name">The name of the new Report.</param>
        public string AddReport(string name, bool isActive = false)
        {
            // String.Empty is the failure value; reports ignore any active group and always go
            // under the top-level Reports parent.
            string result = String.Empty;
            try
            {
                ReportNode reportNode = null;
                Boolean _reportNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.ReportParentNode)
                        {
                            _reportNodeFound = true;
                            reportNode = childNode as ReportNode;
                        }
                    }
                }

                if (!_reportNodeFound)
                {
                    reportNode = new ReportNode(Properties.Resources.TreeReports, this, NodeType.ReportParentNode);

                    // Reports sit at index 11, the highest fixed index here; with 11 or fewer
                    // items the parent is appended.
                    if (this.Items.Count > 11)
                    {
                        this.Items.Insert(11, reportNode);
                    }
                    else
                    {
                        this.Items.Add(reportNode);
                    }

                }

                // The new report's internal name comes back from CreateNew and is used both to
                // activate it and as the recorded last-added report.
                result = reportNode.CreateNew(name, "");

                if (isActive)
                {
                    // Activation is done through the Reports parent using the internal name, after
                    // the leaf exists.
                    reportNode.SetNodeActive(result);
                }

                // The ReportLeafNode entry is overwritten on every report creation, whether or not
                // the report was activated.
                if (LastAddedNode.ContainsKey(NodeType.ReportLeafNode))
                {
                    LastAddedNode[NodeType.ReportLeafNode] = result;
                }
                else
                {
                    LastAddedNode.Add(NodeType.ReportLeafNode, result);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }
        /// <summary>
        /// Method to add an existing Report to the project
        /// </summary>
        /// <param name="existingNode">The existing Report node.</param>
        public int AddReport(ReportNode existingNode)
        {
            // Zero is returned if an exception is caught; otherwise the value is the Reports
            // parent's Insert result.
            int result = 0;
            try
            {
                ReportNode reportNode = null;
                Boolean _reportNodeFound = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object item in RootTreeNode.Items)
                    {
                        Models.TreeNode childNode = item as Models.TreeNode;
                        if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.ReportParentNode)
                        {
                            _reportNodeFound = true;
                            reportNode = childNode as ReportNode;
                        }
                    }
                }

                if (!_reportNodeFound)
                {
                    reportNode = new ReportNode(Properties.Resources.TreeReports, this, NodeType.ReportParentNode);

                    if (this.Items.Count > 11)
                    {
                        this.Items.Insert(11, reportNode);
                    }
                    else
                    {
                        this.Items.Add(reportNode);
                    }
                }
                // The inserted report is neither activated nor recorded in LastAddedNode.
                result = reportNode.Insert(existingNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Method to add a new Relationship to the project
        /// </summary>
        /// <param name="name">The name of the new relationship.</param>
        public string AddRelationship(string name)
        {
            // String.Empty is the failure value; relationships have only this name-based overload.
            string result = String.Empty;
            try
            {
                // While a group is active, the name is passed to the group's AddRelationship, and
                // that result is returned.
                var groupInfo = CheckIfAnyActiveGroup();

                if (groupInfo != null)
                {
                    var cadInfo = groupInfo.AddRelationship(name);

                    // The group's result is returned without recording it in LastAddedNode.
                    return cadInfo;
                }
                else
                {
                    // Same find-or-create pass as the other categories, matching
                    // RelationshipsParentNode and keeping the last match found.
                    RelationshipNode relationshipNode = null;
                    Boolean _relationshipNodeFound = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object item in RootTreeNode.Items)
                        {
                            Models.TreeNode childNode = item as Models.TreeNode;
                            if (childNode != null && childNode.TreeNodeDetails.NodeType == NodeType.RelationshipsParentNode)
                            {
                                _relationshipNodeFound = true;
                                relationshipNode = childNode as RelationshipNode;
                            }
                        }
                    }

                    if (!_relationshipNodeFound)
                    {
                        relationshipNode = new RelationshipNode(Properties.Resources.TreeRelationships, this, NodeType.RelationshipsParentNode);

                        // Relationships sit at index 10; with 10 or fewer items the parent is
                        // appended.
                        if (this.Items.Count > 10)
                        {
                            this.Items.Insert(10, relationshipNode);
                        }
                        else
                        {
                            this.Items.Add(relationshipNode);
                        }
                    }

                    // CreateNew gets an empty second argument and returns the internal name of the
                    // new relationship leaf.
                    result = relationshipNode.CreateNew(name, "");

                    // The RelationshipsLeafNode entry always holds the most recent top-level
                    // relationship's internal name.
                    if (LastAddedNode.ContainsKey(NodeType.RelationshipsLeafNode))
                    {
                        LastAddedNode[NodeType.RelationshipsLeafNode] = result;
                    }
                    else
                    {
                        LastAddedNode.Add(NodeType.RelationshipsLeafNode, result);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // The result is the new internal name on success, or String.Empty when an exception
            // was caught and logged.
            return result;
        }
        #endregion Update
    }
}
