/*
 * Finds or creates each top-level parent node of the tree during a project load, one method per
 * node type. Every method scans RootTreeNode.Items for a TreeNode whose TreeNodeDetails.NodeType
 * equals its type and returns that node when found. Otherwise it builds the matching node class
 * from the project string and this view model, and puts it into this view model's own Items at a
 * fixed slot: frames 0, point clouds 4, CAD 5, generated paths 6, points 7, features 8, meshes 9,
 * relationships 10. A slot is used only when Items already holds more entries than its index, so
 * the order in which these methods are called decides where nodes end up. Exceptions are logged
 * rather than rethrown, so any method may return null.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Office.Interop.Excel;
using Microsoft.Win32;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MessagePack;
using MessagePack.Resolvers;
using Newtonsoft.Json.Linq;
using SuperSimpleTcp;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO.Compression;
using System.Windows;
using System.Windows.Controls;
using System.Timers;
using Unity;
using API;
using System.Windows.Forms;
using DataFormats = System.Windows.DataFormats;
using MessageBox = System.Windows.MessageBox;

namespace MeasurePro.ViewModels
{
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the point-cloud parent typed as the base TreeNode, so a caller must cast the
        /// result to reach PointCloudNode members.
        /// </summary>
        private MeasurePro.Models.TreeNode AddPointCloudParentForProjectLoad(string internalFromProject)
        {
            // Stays null when the lookup and creation both fail; the catch block falls through to
            // return it as is.
            PointCloudNode pointCloudNode = null;
            try
            {
                bool hasPointCloudNode = false;
                // This guard only skips the loop, since an empty collection would leave the flag
                // false anyway.
                if (RootTreeNode.Items.Count > 0)
                {
                    // The loop has no break, so if several items carry this node type, the last
                    // one wins.
                    foreach (var node in RootTreeNode.Items)
                    {
                        // Matching is by TreeNodeDetails.NodeType, not by runtime class; the is
                        // check skips items that are not TreeNode before the cast runs.
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.PointCloudsParentNode)
                        {
                            hasPointCloudNode = true;
                            // The as cast gives null when the matching node is not a
                            // PointCloudNode, but the flag is still set, so no new node is made
                            // and null is returned.
                            pointCloudNode = node as PointCloudNode;
                        }
                    }
                }
                if (!hasPointCloudNode)
                {
                    // Reached only when no item of this type was found, which keeps a single
                    // point-cloud parent per load.
                    pointCloudNode = new PointCloudNode(internalFromProject, this, API.Globals.NodeType.PointCloudsParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 4)
                    {
                        // Insert(4) runs only with five or more items. With six items, the new
                        // node takes index 4 and the old items at 4 and 5 move to 5 and 6.
                        this.Items.Insert(4, pointCloudNode);
                    }
                    else
                    {
                        // With four or fewer items the node is appended instead. For example, with
                        // three items it lands at index 3, short of its intended slot.
                        this.Items.Add(pointCloudNode);
                    }
                }
            }
            catch (Exception ex)
            {
                // If the constructor succeeded but the insert threw, the caller still receives the
                // built node even though it was never added to Items.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return pointCloudNode;
        }

        /// <summary>
        /// Same lookup-or-create pattern as the point-cloud method, for the features parent at slot
        /// 8.
        /// </summary>
        private MeasurePro.Models.TreeNode AddFeatureParentForProjectLoad(string internalFromProject)
        {
            FeatureNode fNode = null;
            try
            {
                bool hasFeatureNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.FeaturesParentNode)
                        {
                            hasFeatureNode = true;
                            // As with the point clouds, a match that is not a FeatureNode yields
                            // null and blocks creation.
                            fNode = node as FeatureNode;
                        }
                    }
                }
                if (!hasFeatureNode)
                {
                    fNode = new FeatureNode(internalFromProject, this, API.Globals.NodeType.FeaturesParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 8)
                    {
                        // Slot 8 follows the points parent at 7, so in a fully populated list
                        // features sit right after points.
                        this.Items.Insert(8, fNode);
                    }
                    else
                    {
                        // With eight or fewer items the node goes to the end, so it can land ahead
                        // of parents that are added later.
                        this.Items.Add(fNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return fNode;
        }

        /// <summary>
        /// The coordinate-frame parent is the one parent that is always placed first.
        /// </summary>
        private MeasurePro.Models.TreeNode AddFrameParentForProjectLoad(string internalFromProject)
        {
            CoordinateFrameNode cfNode = null;
            try
            {
                bool hasFrameNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameParentNode)
                        {
                            hasFrameNode = true;
                            // A match that is not a CoordinateFrameNode yields null while still
                            // stopping creation.
                            cfNode = node as CoordinateFrameNode;
                        }
                    }
                }
                if (!hasFrameNode)
                {
                    cfNode = new CoordinateFrameNode(internalFromProject, this, API.Globals.NodeType.CoordinateFrameParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 0)
                    {
                        // Both branches leave the node at index 0, since Add on an empty list also
                        // gives index 0. Inserting at 0 shifts every existing item up one place,
                        // so the other methods' slot numbers count this node once it exists.
                        this.Items.Insert(0, cfNode);
                    }
                    else
                    {
                        this.Items.Add(cfNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return cfNode;
        }

        /// <summary>
        /// Same pattern for the points parent, placed at slot 7 between generated paths and
        /// features.
        /// </summary>
        private MeasurePro.Models.TreeNode AddPointFeatureParentForProjectLoad(string internalFromProject)
        {
            PointFeatureNode fNode = null;
            try
            {
                bool hasFeatureNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.PointsParentNode)
                        {
                            hasFeatureNode = true;
                            // A match that is not a PointFeatureNode yields null, and no
                            // replacement is made.
                            fNode = node as PointFeatureNode;
                        }
                    }
                }
                if (!hasFeatureNode)
                {
                    fNode = new PointFeatureNode(internalFromProject, this, API.Globals.NodeType.PointsParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 7)
                    {
                        // Requires at least eight items. With exactly seven, the else branch
                        // appends, which still puts the node at index 7.
                        this.Items.Insert(7, fNode);
                    }
                    else
                    {
                        this.Items.Add(fNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return fNode;
        }

        /// <summary>
        /// Same pattern for the generated-paths parent, placed at slot 6 between CAD and points.
        /// </summary>
        private MeasurePro.Models.TreeNode AddGeneratedPathForProjectLoad(string internalFromProject)
        {
            LADARGeneratedPathNode fNode = null;
            try
            {
                bool hasGeneratedNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsParentNode)
                        {
                            hasGeneratedNode = true;
                            // A match that is not a LADARGeneratedPathNode gives null with the
                            // flag set, so this method returns null.
                            fNode = node as LADARGeneratedPathNode;
                        }
                    }
                }
                if (!hasGeneratedNode)
                {
                    fNode = new LADARGeneratedPathNode(internalFromProject, this, API.Globals.NodeType.GeneratedPathsParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 6)
                    {
                        // Items previously at index 6 and above move up one, pushing the points,
                        // features, mesh and relationship parents back by one.
                        this.Items.Insert(6, fNode);
                    }
                    else
                    {
                        this.Items.Add(fNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return fNode;
        }

        /// <summary>
        /// Same pattern for the CAD parent, placed at slot 5 right after the point clouds at 4.
        /// </summary>
        private MeasurePro.Models.TreeNode AddCADParentForProjectLoad(string internalFromProject)
        {
            CADNode cadNode = null;
            try
            {
                bool hasCADNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.CADParentNode)
                        {
                            hasCADNode = true;
                            // A match that is not a CADNode makes this null while suppressing
                            // creation.
                            cadNode = node as CADNode;
                        }
                    }
                }
                if (!hasCADNode)
                {
                    cadNode = new CADNode(internalFromProject, this, API.Globals.NodeType.CADParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 5)
                    {
                        // Needs six or more items. Fewer puts the node at the end, where later
                        // inserts at lower slots can push it further down.
                        this.Items.Insert(5, cadNode);
                    }
                    else
                    {
                        this.Items.Add(cadNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return cadNode;
        }

        /// <summary>
        /// Same pattern for the mesh parent, placed at slot 9 after features.
        /// </summary>
        private MeasurePro.Models.TreeNode AddMeshParentForProjectLoad(string internalFromProject)
        {
            MeshNode meshNode = null;
            try
            {
                bool hasMeshNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.MeshParentNode)
                        {
                            hasMeshNode = true;
                            // A match that is not a MeshNode yields null and no new mesh parent is
                            // added.
                            meshNode = node as MeshNode;
                        }
                    }
                }
                if (!hasMeshNode)
                {
                    meshNode = new MeshNode(internalFromProject, this, API.Globals.NodeType.MeshParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 9)
                    {
                        // Only a list of ten or more items gets an insert at 9; a shorter list has
                        // the mesh parent appended.
                        this.Items.Insert(9, meshNode);
                    }
                    else
                    {
                        this.Items.Add(meshNode);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return meshNode;
        }

        /// <summary>
        /// Same pattern for the relationships parent, which has the highest slot, 10, and so comes
        /// last among the fixed parents.
        /// </summary>
        private MeasurePro.Models.TreeNode AddRelationshipParentForProjectLoad(string internalFromProject)
        {
            RelationshipNode relationShipNode = null;
            try
            {
                bool hasRelationshipNode = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (var node in RootTreeNode.Items)
                    {
                        if (node is MeasurePro.Models.TreeNode && ((MeasurePro.Models.TreeNode)node).TreeNodeDetails.NodeType == API.Globals.NodeType.RelationshipsParentNode)
                        {
                            hasRelationshipNode = true;
                            // A match that is not a RelationshipNode leaves this null, and the
                            // method returns null without creating one.
                            relationShipNode = node as RelationshipNode;
                        }
                    }
                }
                if (!hasRelationshipNode)
                {
                    relationShipNode = new RelationshipNode(internalFromProject, this, API.Globals.NodeType.RelationshipsParentNode);

                    //Make sure related Nodes in Order
                    if (this.Items.Count > 10)
                    {
                        // With eleven items, for example, the node goes to index 10 and the item
                        // previously there moves to 11.
                        this.Items.Insert(10, relationShipNode);
                    }
                    else
                    {
                        this.Items.Add(relationShipNode);
                    }
                }
            }
            catch (Exception ex)
            {
                // As in the other methods, the failure is only logged, and the caller must handle
                // a null or uninserted node.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return relationShipNode;
        }
    }
}
