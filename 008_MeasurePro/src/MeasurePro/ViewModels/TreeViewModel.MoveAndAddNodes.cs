/*
 * Moves nodes around the measurement tree by drag-and-drop rules, and adds point clouds,
 * coordinate frames and point features under their category parent nodes, building that parent the
 * first time it is needed. MoveItems picks a branch from the source and destination node types,
 * partly by whether the enum name contains "Parent" or "Leaf". It detaches the node from its
 * current parent by internal name and reattaches it under the target. When a nominal/measured
 * pairing is broken it raises an ungroup request through TreeNodeRightClickHandle, and it persists
 * through TreeModel.SaveTreeDetails on the model that SetTreeModel installs. The add methods share
 * one pattern: hand off to the active group if there is one, otherwise find or create the category
 * parent among the root's children, create the leaf, and record its internal name in
 * LastAddedNode. Failures are logged as message and stack trace and turned into default return
 * values rather than rethrown.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MeasurePro.Models;
using MeasurePro.Utilities;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using MeasurePro.Properties;
using API.Globals;
using System.ComponentModel;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// The Main MeasurePro Tree Model that holds and manages all Nodes in the Tree
    /// </summary>
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        /// <summary>
        /// Sets the tree model
        /// </summary>
        /// <param name="treeModel"></param>
        /// <returns></returns>
        public int SetTreeModel(TreeModel treeModel)
        {
            try
            {
                // Stores the model first and then gives the model a back-reference to this view
                // model, so the two can reach each other; later moves save through this TreeModel.
                TreeModel = treeModel;
                TreeModel.SetTreeViewModel(this);
                return 0;
            }
            catch (Exception err)
            {
                // The exception is only logged, and the method still returns 0, the same value as
                // on success.
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return 0;
        }
        /// <summary>
        /// Moves all direct Groups and their subgroups and also moves features.  
        /// </summary>
        /// <param name="source"></param>
        /// <param name="destination"></param>
        /// <returns></returns>
        public int MoveItems(TreeNode source, TreeNode destination)
        {
            // Returns 0 only from the four leaf-onto-leaf nominal/measured pairing branches. Every
            // other path returns -1, whether or not a node was moved, and a logged exception also
            // gives -1.
            try
            {
                logger.Info("source Node. Type: " + source.TreeNodeDetails.NodeType.ToString() + ", Name: " + source.TreeNodeDetails.DisplayName  
                    + ". Destination Node. Type: " + destination.TreeNodeDetails.NodeType.ToString() + ", Name: " + destination.TreeNodeDetails.DisplayName);
                // Becomes true once something has been reattached; the check just before the final
                // return saves the tree when it is set.
                bool needToSave = false;
                // The branch is chosen from the enum name text. A source whose type name contains
                // "Parent" moves its whole contents, and one containing "Leaf" moves itself. Any
                // other type, such as NodeType.Group, whose name holds neither word, changes
                // nothing and returns -1.
                if (source.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                { 
                    // Both ends are category parents of the same type, so every descendant of the
                    // source is moved under the destination.
                    if (destination.TreeNodeDetails.NodeType == source.TreeNodeDetails.NodeType) // Group sorting
                    { 
                        // GetAllChildren returns the source's descendants as a work list. An empty
                        // list leaves needToSave false, so an empty parent causes no save.
                        var allChieldrenOnTheWay = source.GetAllChildren(source);
                        if (allChieldrenOnTheWay.Count > 0)
                        {
                            needToSave = true;
                        }
                        // Each pass removes one entry, so the loop runs once per collected
                        // descendant, working from the end of the list. For example, 3 descendants
                        // give 3 passes, and the last one collected is handled first.
                        while (allChieldrenOnTheWay.Count > 0)
                        {
                            var selectedTreeNode = allChieldrenOnTheWay.Last();
                            // Check if we have this in our parent otherwise ignore
                            var fromOriginalParentNode = (selectedTreeNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(selectedTreeNode.TreeNodeDetails.InternalName);
                            // A null from GetChildByDetach means the recorded parent had no child
                            // with that internal name. The node is then not inserted, but it is
                            // still dropped from the work list so the loop ends.
                            if (fromOriginalParentNode != null)
                            {
                                (destination as AbstractTreeNodeNew).Insert(selectedTreeNode as AbstractTreeNodeNew);
                            }
                            allChieldrenOnTheWay.Remove(selectedTreeNode);
                        }
                        if (needToSave)
                        {
                            // Persists the new layout only when at least one descendant was
                            // collected.
                            TreeModel.SaveTreeDetails(""); 
                        }
                    }
                    else if (destination.TreeNodeDetails.NodeType == NodeType.Group) // Moving a Group into another Group
                    {
                        // A category parent dropped onto a group moves each of its descendants
                        // into that group. Here each node is deselected first, and the detached
                        // instance is handed to the group's AddChildBasedOnNodeType.
                        var allChieldrenOnTheWay = source.GetAllChildren(source);
                        if (allChieldrenOnTheWay.Count > 0)
                        {
                            needToSave = true;
                        }
                        while (allChieldrenOnTheWay.Count > 0)
                        {
                            var selectedTreeNode = allChieldrenOnTheWay.Last();
                            // Selection is cleared before the node leaves its old parent, so no
                            // moved node stays selected.
                            selectedTreeNode.SetUnSetSelected(false);
                            // Check if we have this in our parent otherwise ignore
                            var fromOriginalParentNode = (selectedTreeNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(selectedTreeNode.TreeNodeDetails.InternalName);
                            if (fromOriginalParentNode != null)
                            {
                                 (destination as Groups).AddChildBasedOnNodeType(fromOriginalParentNode as AbstractTreeNodeNew);
                            }
                            // Removing the handled node shrinks the list by one per pass, which is
                            // what ends the loop.
                            allChieldrenOnTheWay.Remove(selectedTreeNode);
                        }
                        if (needToSave)
                        {
                            // Saves only if at least one descendant existed, the same rule as the
                            // same-type branch.
                            TreeModel.SaveTreeDetails(""); 
                        }
                    }
                }
                else if (source.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                {
                    // When a nominal may hold only one measured feature, a FeaturesLeafNode whose
                    // parent is itself a leaf cannot be dragged at all, and -1 is returned before
                    // anything is detached. Point leaves are not blocked by this check.
                    if(!API.Globals.Constants.SupportMultipleMeasuredForOneNominalFeature)
                    {
                        if(source.ParentNode.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                        {
                            if(source.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                                return -1;
                        }
                    }
                    // A leaf dropped on a group is detached from its parent, passed to the group,
                    // and the tree is saved right away.
                    if (destination.TreeNodeDetails.NodeType == NodeType.Group) //Line, Circle, Sphere, Line Pair, Label 
                    {
                        if (source.ParentNode != null) // we have checked this above but just in case 
                        {
                            // Check if we have this in our parent otherwise ignore
                            var fromOriginalParentNode = (source.ParentNode as AbstractTreeNodeNew).GetChildByDetach(source.TreeNodeDetails.InternalName);
                            // Nothing is saved when the detach finds no matching child, so an
                            // unchanged tree is not written.
                            if (fromOriginalParentNode != null)
                            {
                                (destination as Groups).AddChildBasedOnNodeType(fromOriginalParentNode as AbstractTreeNodeNew);
                                needToSave = true;
                                TreeModel.SaveTreeDetails("");
                            }
                        }
                    }
                    else if (destination.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                    {
                        // source.ParentNode is used here without a null check. A leaf with no
                        // parent raises an exception, which the catch turns into -1.
                        var fromOriginalParentNode = (source.ParentNode as AbstractTreeNodeNew).GetChildByDetach(source.TreeNodeDetails.InternalName);
                        if (fromOriginalParentNode != null)
                        {
                            // Feature UnGroupNominalAndMeasured handling
                            if (source.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode && destination.TreeNodeDetails.NodeType == NodeType.FeaturesParentNode) 
                            {
                                // Ungrouping applies only when the dragged feature sits under a
                                // nominal feature leaf. The request is raised before the Insert
                                // below, so the old pairing is undone and the feature then goes
                                // under the destination parent.
                                if((source as FeatureNode).ParentNode.TreeNodeDetails.FeatureNominalType == FeatureNominalType.Nominal)
                                {
                                    if((source as FeatureNode).TreeNodeDetails.NodeType.ToString().Contains("Leaf")) // has to be a leaf node
                                    {
                                        if((source as FeatureNode).ParentNode.TreeNodeDetails.NodeType.ToString().Contains("Leaf")) // so basically is sibling
                                        {
                                            // The request carries the parent's display name in
                                            // both name positions and a one-item list holding the
                                            // dragged feature's display name.
                                            TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(NodeType.FeaturesParentNode, ClickEventIdentifier.UnGroupNominalAndMeasured
                                                                                                            , (source as FeatureNode).ParentNode.TreeNodeDetails.DisplayName, (source as FeatureNode).ParentNode.TreeNodeDetails.DisplayName
                                                                                                            , new List<string> { (source as FeatureNode).TreeNodeDetails.DisplayName }));
                                        }
                                    }
                                }
                            }
                            // Point UnGroupNominalAndMeasured handling
                            else if (source.TreeNodeDetails.NodeType == NodeType.PointsLeafNode && destination.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                            {
                                // Point features follow the same rule. Only a point leaf under a
                                // nominal point leaf triggers the ungroup request, which is tagged
                                // with NodeType.PointsParentNode.
                                if ((source as PointFeatureNode).ParentNode.TreeNodeDetails.FeatureNominalType == FeatureNominalType.Nominal)
                                {
                                    if ((source as PointFeatureNode).TreeNodeDetails.NodeType.ToString().Contains("Leaf")) // has to be a leaf node
                                    {
                                        if ((source as PointFeatureNode).ParentNode.TreeNodeDetails.NodeType.ToString().Contains("Leaf")) // so basically is sibling
                                        {
                                            TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(NodeType.PointsParentNode, ClickEventIdentifier.UnGroupNominalAndMeasured
                                                                                                            , (source as PointFeatureNode).ParentNode.TreeNodeDetails.DisplayName, (source as PointFeatureNode).ParentNode.TreeNodeDetails.DisplayName
                                                                                                            , new List<string> { (source as PointFeatureNode).TreeNodeDetails.DisplayName }));
                                        }
                                    }
                                }
                            }
                            (destination as AbstractTreeNodeNew).Insert(fromOriginalParentNode as AbstractTreeNodeNew);
                            // This branch does not save inline; the needToSave check at the end of
                            // the method persists it.
                            needToSave = true;
                        }
                    }
                    else if (destination.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                    {
                        // For leaf onto leaf, two feature leaves can pair only if
                        // CheckIfFeatureTypesAreSame accepts their two display names. Any other
                        // case falls through to the sibling move below: mismatched types, two
                        // nominals, or two measured features.
                        if (source.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode && destination.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                        {
                            if (TreeModel.CheckIfFeatureTypesAreSame(source.TreeNodeDetails.DisplayName, destination.TreeNodeDetails.DisplayName))
                            {
                                // A nominal dropped onto a measured feature makes the measured
                                // destination a child of the nominal source.
                                if ((source as FeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Nominal && (destination as FeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured) //  Add measured to nominal
                                {
                                    if (!API.Globals.Constants.SupportMultipleMeasuredForOneNominalFeature)
                                    {
                                        // In single-measured mode a nominal with more than one
                                        // child is refused. For example, Items.Count 1 passes and
                                        // 2 returns -1 before any change.
                                        if(source.Items.Count >1)
                                            return -1;
                                    }
                                    // In this direction the destination is the node that moves, so
                                    // it is detached from its own parent by its internal name.
                                    var fromOriginalParentNode = (destination.ParentNode as AbstractTreeNodeNew).GetChildByDetach(destination.TreeNodeDetails.InternalName);
                                    if (fromOriginalParentNode != null)
                                    {
                                        // Any existing pairing of the destination is undone
                                        // through the ungroup request before the destination is
                                        // inserted under the source.
                                        TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(NodeType.FeaturesParentNode, ClickEventIdentifier.UnGroupNominalAndMeasured
                                                                                                            , (destination as FeatureNode).ParentNode.TreeNodeDetails.DisplayName, (destination as FeatureNode).ParentNode.TreeNodeDetails.DisplayName
                                                                                                            , new List<string> { (destination as FeatureNode).TreeNodeDetails.DisplayName }));
                                        (source as FeatureNode).Insert(fromOriginalParentNode as AbstractTreeNodeNew);
                                        needToSave = true;
                                        TreeModel.SaveTreeDetails("");
                                    }
                                    // Returns 0 for this pairing even when the detach found
                                    // nothing and the tree was left unchanged.
                                    return 0; 
                                }
                                else if ((source as FeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured && (destination as FeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Nominal) //  Add measured to nominal
                                {
                                    // A measured feature dropped onto a nominal is the mirror
                                    // case. The source moves under the destination, so the
                                    // destination's child count is the one limited.
                                    if (!API.Globals.Constants.SupportMultipleMeasuredForOneNominalFeature)
                                    {
                                        if(destination.Items.Count >1)
                                            return -1;
                                    }
                                    // The source is the moving node here, so it is the one
                                    // detached from its parent.
                                    var fromOriginalParentNode = (source.ParentNode as AbstractTreeNodeNew).GetChildByDetach(source.TreeNodeDetails.InternalName);
                                    if (fromOriginalParentNode != null)
                                    {
                                        // The source's old pairing is undone first, then the
                                        // source is inserted under the nominal destination and the
                                        // tree is saved.
                                        TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(NodeType.FeaturesParentNode, ClickEventIdentifier.UnGroupNominalAndMeasured
                                                                                                            , (source as FeatureNode).ParentNode.TreeNodeDetails.DisplayName, (source as FeatureNode).ParentNode.TreeNodeDetails.DisplayName
                                                                                                            , new List<string> { (source as FeatureNode).TreeNodeDetails.DisplayName }));
                                        (destination as FeatureNode).Insert(fromOriginalParentNode as AbstractTreeNodeNew);
                                        needToSave = true;
                                        TreeModel.SaveTreeDetails("");
                                    }
                                     return 0; 
                                }
                                  
                            }
                        }
                        else if (source.TreeNodeDetails.NodeType == NodeType.PointsLeafNode && destination.TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                        {
                            // Point leaves pair the same way as feature leaves, except that no
                            // same-type check is made between the two points.
                            if ((source as PointFeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Nominal && (destination as PointFeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured) //  Add measured to nominal
                            {
                                if (!API.Globals.Constants.SupportMultipleMeasuredForOneNominalFeature)
                                {
                                    // The same single-measured limit applies: a nominal point with
                                    // Items.Count above 1 is refused with -1.
                                    if (source.Items.Count > 1)
                                        return -1;
                                }
                                var fromOriginalParentNode = (destination.ParentNode as AbstractTreeNodeNew).GetChildByDetach(destination.TreeNodeDetails.InternalName);
                                if (fromOriginalParentNode != null)
                                {
                                    // The destination point's old pairing is undone, then the
                                    // destination is inserted under the nominal source point.
                                    TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(NodeType.PointsParentNode, ClickEventIdentifier.UnGroupNominalAndMeasured
                                                                                                        , (destination as PointFeatureNode).ParentNode.TreeNodeDetails.DisplayName, (destination as PointFeatureNode).ParentNode.TreeNodeDetails.DisplayName
                                                                                                        , new List<string> { (destination as PointFeatureNode).TreeNodeDetails.DisplayName }));
                                    (source as PointFeatureNode).Insert(fromOriginalParentNode as AbstractTreeNodeNew);
                                    needToSave = true;
                                    TreeModel.SaveTreeDetails("");
                                }
                                return 0;
                            }
                            else if ((source as PointFeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured && (destination as PointFeatureNode).TreeNodeDetails.FeatureNominalType == FeatureNominalType.Nominal) //  Add measured to nominal
                            {
                                if (!API.Globals.Constants.SupportMultipleMeasuredForOneNominalFeature)
                                {
                                    if (destination.Items.Count > 1)
                                        return -1;
                                }
                                var fromOriginalParentNode = (source.ParentNode as AbstractTreeNodeNew).GetChildByDetach(source.TreeNodeDetails.InternalName);
                                if (fromOriginalParentNode != null)
                                {
                                    // The source point's old pairing is undone, then the source is
                                    // inserted under the nominal destination point.
                                    TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(NodeType.PointsParentNode, ClickEventIdentifier.UnGroupNominalAndMeasured
                                                                                                        , (source as PointFeatureNode).ParentNode.TreeNodeDetails.DisplayName, (source as PointFeatureNode).ParentNode.TreeNodeDetails.DisplayName
                                                                                                        , new List<string> { (source as PointFeatureNode).TreeNodeDetails.DisplayName }));
                                    (destination as PointFeatureNode).Insert(fromOriginalParentNode as AbstractTreeNodeNew);
                                    needToSave = true;
                                    TreeModel.SaveTreeDetails("");
                                }
                                return 0;
                            }
                        }
                        
                        // Sibling move: the source is placed under the destination's parent. When
                        // both already share that parent, -1 is returned before any detach, so
                        // dropping within one parent changes nothing.
                        if (source.ParentNode == destination.ParentNode) // if same parent then ignore
                        {
                            return -1;
                        }
                        // The detached source is inserted into the destination's parent, not into
                        // the destination leaf itself.
                        var fromOriginalParentNode2 = (source.ParentNode as AbstractTreeNodeNew).GetChildByDetach(source.TreeNodeDetails.InternalName);
                        if (fromOriginalParentNode2 != null)
                        {
                            (destination.ParentNode as AbstractTreeNodeNew).Insert(fromOriginalParentNode2 as AbstractTreeNodeNew);
                            needToSave = true;
                        }
                    }
                }
                // This is the single save point for the branches that only set needToSave.
                if (needToSave)
                {
                    TreeModel.SaveTreeDetails("");
                }
                return -1;
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return -1;
        }
        /// <summary>
        /// Expand or collapse all the tree
        /// </summary>
        public void ToggleExpandCollapseAll()
        {
            try
            {
                // The tree's own IsCollapsed flag decides the direction: a collapsed tree is fully
                // expanded, otherwise CollapseAll runs.
                if (TreeNodeDetails.IsCollapsed)
                {
                    ExpandAll();
                }
                else
                {
                    CollapseAll();
                }
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
        /// <summary>
        /// Toggle this Node to be show/hide and apply the same to all the children below this
        /// </summary>
        public void ToggleShowOrHideAll()
        {
            try
            {
                // The tree's own visibility is flipped first. The resulting IsNodeEnabled value
                // then decides every step below: disabled hides the nodes, enabled shows them.
                ToggleHideShow();
                // Each direct child is handled together with its whole subtree, and one Show or
                // Hide request is raised per direct child.
                foreach (TreeNode node in this.Items)
                {
                    // GetAllChildren gives the descendants, and the child itself is added so it
                    // changes visibility along with them.
                    var children = node.GetAllChildren(node);
                    children.Add(node);
                    // The name list starts with the child's internal name and then gets one entry
                    // per node in children, so the child's name appears twice. For example, a
                    // child with 2 descendants yields 4 names.
                    List<string> arrayOfInternalNameOfChildren = new List<string>();
                    arrayOfInternalNameOfChildren.Add(node.TreeNodeDetails.InternalName);
                    foreach (TreeNode forNode in children)
                    {
                        if (!TreeNodeDetails.IsNodeEnabled)
                        {
                            forNode.HideNode();
                        }
                        else
                        {
                            forNode.ShowNode();
                        }
                        arrayOfInternalNameOfChildren.Add(forNode.TreeNodeDetails.InternalName);
                    }
                    // Defaults to Show and switches to Hide when the tree ended up disabled. The
                    // request carries the child's node type but this tree's own internal and
                    // display names.
                    ClickEventIdentifier clickEv = ClickEventIdentifier.Show;
                    NodeType nodeType = node.TreeNodeDetails.NodeType;
                    if (TreeNodeDetails.IsNodeEnabled == false)
                    {
                        clickEv = ClickEventIdentifier.Hide;
                    }
                    TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(nodeType, clickEv, TreeNodeDetails.InternalName,
                                                                                                                TreeNodeDetails.DisplayName, arrayOfInternalNameOfChildren));
                }
                // Showing also shows each node GetParentNodes returns for this node, so the
                // ancestors above it become visible. Hiding leaves the ancestors as they are.
                if (TreeNodeDetails.IsNodeEnabled)
                {
                    var parents = GetParentNodes(this);
                    foreach (var node in parents)
                    {
                        node.ShowNode();
                    }
                }
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
        }
        /// <summary>
        /// Adds a new point cloud, inside the active group if there is one
        /// </summary>
        /// <param name="name"></param>
        /// <param name="isEnabled"></param>
        /// <param name="isNormalVizualised"></param>
        /// <returns></returns>
        public string AddPointCloud(string name, bool isEnabled = true, bool isNormalVizualised = false, PointCloudType pointCloudType = PointCloudType.PointCloudType_Surface,
                                    FeatureNominalType featureNominalType = FeatureNominalType.Measured)
        {
            // Holds the new cloud's internal name; it stays empty if an exception is logged before
            // CreateNew returns.
            string retVal = string.Empty;
            try
            {
                // An active group creates the cloud itself, and its result is returned directly,
                // without touching LastAddedNode.
                var group = CheckIfAnyActiveGroup();
                if (group != null) // Add Point Cloud inside group
                {
                    return group.AddPointCloud(name);
                }
                PointCloudNode point = null;
                bool isPointCloudPresent = false;
                // Scans the root's direct children for the point-cloud category parent. If several
                // exist, the last one found is used.
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object child in RootTreeNode.Items)
                    {
                        if (child is TreeNode temp)
                        {
                            if (temp.TreeNodeDetails.NodeType == NodeType.PointCloudsParentNode)
                            {
                                isPointCloudPresent = true;
                                point = temp as PointCloudNode;
                            }
                        }
                    }
                }
                if (isPointCloudPresent == false)
                {
                    // First cloud in the tree: the category parent is built with its title from
                    // the resources and placed at index 4 when there are more than four top-level
                    // items, otherwise appended. For example, with 6 items it lands at index 4 and
                    // the old items 4 and 5 shift to 5 and 6; with 3 items it becomes index 3.
                    point = new PointCloudNode(MeasurePro.Properties.Resources.TreePointClouds, this, NodeType.PointCloudsParentNode);

                    if (Items.Count > 4)
                    {
                        Items.Insert(4, point);
                    }
                    else
                    {
                        Items.Add(point);
                    }
                }
                // CreateNew builds the leaf under the category parent and returns its internal
                // name, which is what callers receive.
                retVal = point.CreateNew(name, isNormalVizualised, featureNominalType, pointCloudType);
                // LastAddedNode keeps one internal name per leaf type, so the new cloud replaces
                // any earlier point-cloud entry.
                if (LastAddedNode.ContainsKey(NodeType.PointCloudsLeafNode))
                {
                    LastAddedNode[NodeType.PointCloudsLeafNode] = retVal;
                }
                else
                {
                    LastAddedNode.Add(NodeType.PointCloudsLeafNode, retVal);
                }
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// Used for PCD Import. This adds both Nominal and Measured point cloud. 
        /// </summary>
        /// <param name="nominalName"></param>
        /// <param name="measuredName"></param>
        /// <param name="isEnabled"></param>
        /// <param name="isNormalVizualised"></param>
        /// <param name="featureNominalType"></param>
        /// <returns>Returns a tuple where item1 is Nominal name and Item2 is Measured Name</returns>
        public Tuple<string, string> AddPointCloud(string nominalName, string measuredName, bool isEnabled = true, bool isNormalVizualised = false,
                                                                                                        FeatureNominalType featureNominalType = FeatureNominalType.Measured)
        {
            // Null is returned when a group is active, because all creation happens inside the
            // group == null branch. Null is also returned when an exception is logged.
            Tuple<string, string> retVal = null;
            try
            {
                var group = CheckIfAnyActiveGroup();
                if (group == null)
                {
                    PointCloudNode point = null;
                    bool isPointCloudPresent = false;
                    if (RootTreeNode.Items.Count > 0)
                    {
                        foreach (object child in RootTreeNode.Items)
                        {
                            if (child is TreeNode temp)
                            {
                                if (temp.TreeNodeDetails.NodeType == NodeType.PointCloudsParentNode)
                                {
                                    isPointCloudPresent = true;
                                    point = temp as PointCloudNode;
                                }
                            }
                        }
                    }
                    // Uses the same category-parent lookup and index-4 placement as the
                    // single-name overload.
                    if (isPointCloudPresent == false)
                    {
                        point = new PointCloudNode(MeasurePro.Properties.Resources.TreePointClouds, this, NodeType.PointCloudsParentNode);

                        if (Items.Count > 4)
                        {
                            Items.Insert(4, point);
                        }
                        else
                        {
                            Items.Add(point);
                        }
                    }
                    // The nominal name is looked up as an internal name through
                    // GetChildByInternalName. If it is found, only the measured cloud is created
                    // beneath it; otherwise Create on the category parent builds both and returns
                    // their pair of names.
                    var pointCloudNode = GetChildByInternalName(nominalName);
                    if (pointCloudNode == null)
                    {
                        retVal = point.Create(nominalName, measuredName);
                    }
                    else
                    {
                        // The found node is cast to PointCloudNode, and the measured cloud gets
                        // the surface cloud type regardless of the caller. The result pairs the
                        // existing nominal's internal name with the new measured name.
                        var measuredPointCloudInternalName = (pointCloudNode as PointCloudNode).CreateNew(measuredName, isNormalVizualised, featureNominalType, PointCloudType.PointCloudType_Surface);
                        retVal = new Tuple<string,string>(pointCloudNode.TreeNodeDetails.InternalName, measuredPointCloudInternalName);
                    }
                }
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// Used for Undo Delete function to insert a deleted node back into the Tree's original place, with the original treeInternalName
        /// </summary>
        /// <param name="pointCloudName"></param>
        /// <returns></returns>
        public int AddPointCloud(PointCloudNode pointCloudName)
        {
            // Stays 0 if an exception is logged; otherwise it holds the category parent's Insert
            // result.
            int retVal = 0;
            try
            {
                // No active-group check is made, so the given node goes under the root-level
                // point-cloud parent. That parent is created at index 4, or appended, if it is
                // missing.
                PointCloudNode point = null;
                bool isPointCloudPresent = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object child in RootTreeNode.Items)
                    {
                        if (child is TreeNode temp)
                        {
                            if (temp.TreeNodeDetails.NodeType == NodeType.PointCloudsParentNode)
                            {
                                isPointCloudPresent = true;
                                point = temp as PointCloudNode;
                            }
                        }
                    }
                }
                if (isPointCloudPresent == false)
                {
                    point = new PointCloudNode(MeasurePro.Properties.Resources.TreePointClouds, this, NodeType.PointCloudsParentNode);
                    if (Items.Count > 4)
                    {
                        Items.Insert(4, point);
                    }
                    else
                    {
                        Items.Add(point);
                    }
                }
                // The whole node object is passed to Insert, and Insert's return value becomes the
                // result.
                retVal = point.Insert(pointCloudName);
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }

            return retVal;
        }
        /// <summary>
        /// It adds a new Frame and if setActive is set to true will be set as Active
        /// </summary>
        /// <param name="name"></param>
        /// <param name="setActive"></param>
        /// <returns></returns>
        public string AddFrame(string name, bool setActive = false)
        {
            // Returns the new frame's internal name, or empty if an exception is logged before
            // CreateNew returns.
            string retVal = string.Empty;
            try
            {

                // Frames skip the active-group check. The frames category parent is looked up
                // among the root's direct children, and the last match wins.
                CoordinateFrameNode frame = null;
                bool isFrameProsent = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object child in RootTreeNode.Items)
                    {
                        if (child is TreeNode temp)
                        {
                            if (temp.TreeNodeDetails.NodeType == NodeType.CoordinateFrameParentNode)
                            {
                                isFrameProsent = true;
                                frame = temp as CoordinateFrameNode;
                            }
                        }
                    }
                }
                // A new frames parent goes to index 0 in both branches, which differ only in using
                // Insert or Add on an empty list, so frames sit first among the top-level items.
                if (isFrameProsent == false)
                {
                    frame = new CoordinateFrameNode(MeasurePro.Properties.Resources.TreeFrames, this, NodeType.CoordinateFrameParentNode);
                    if (Items.Count > 0)
                    {
                        Items.Insert(0, frame);
                    }
                    else
                    {
                        Items.Add(frame);
                    }
                }
                // The leaf is created first; when requested, it is then made active through the
                // internal name that CreateNew returned.
                retVal = frame.CreateNew(name, "");
                if (setActive)
                {
                    frame.SetNodeActive(retVal);
                }
                // Recorded under the frame leaf type, replacing any earlier frame name.
                if (LastAddedNode.ContainsKey(NodeType.CoordinateFrameLeafNode))
                {
                    LastAddedNode[NodeType.CoordinateFrameLeafNode] = retVal;
                }
                else
                {
                    LastAddedNode.Add(NodeType.CoordinateFrameLeafNode, retVal);
                }
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// Used for Undo Delete function to insert a deleted node back into the Tree's original place, with the original treeInternalName
        /// </summary>
        /// <param name="existingNode"></param>
        /// <returns></returns>
        public int AddFrame(CoordinateFrameNode existingNode)
        {
            // Stays 0 if an exception is logged.
            int retVal = 0;
            try
            {
                // Uses the same lookup and index-0 placement as AddFrame(string); the existing
                // node is then inserted with frame.Insert and that result is returned.
                CoordinateFrameNode frame = null;
                bool isFrameProsent = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object child in RootTreeNode.Items)
                    {
                        if (child is TreeNode temp)
                        {
                            if (temp.TreeNodeDetails.NodeType == NodeType.CoordinateFrameParentNode)
                            {
                                isFrameProsent = true;
                                frame = temp as CoordinateFrameNode;
                            }
                        }
                    }
                }
                if (isFrameProsent == false)
                {
                    frame = new CoordinateFrameNode(MeasurePro.Properties.Resources.TreeFrames, this, NodeType.CoordinateFrameParentNode);
                    if (Items.Count > 0)
                    {
                        Items.Insert(0, frame);
                    }
                    else
                    {
                        Items.Add(frame);
                    }
                }
                retVal = frame.Insert(existingNode);
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return retVal;
        }
         
        /// <summary>
        /// Creates a point feature leaf and returns its internal name, or an empty string after a
        /// logged exception. With an active group, the group creates the point. Otherwise, if
        /// pointGroup matches a group under the points category parent, the leaf goes into that
        /// group with the group's nominal type. Failing both, the leaf is created directly under
        /// the points parent, which is built if missing.
        /// </summary>
        public string AddPointFeature(string name, FeatureNominalType featureNominalType = FeatureNominalType.Measured, InstrumentType instrumentType = InstrumentType.LADAR,
                                        string pointGroup = "", string datumName = "")
        {
            string retVal = string.Empty;
            try
            {
                // An active group creates the point itself, and its result is returned without
                // touching LastAddedNode.
                var group = CheckIfAnyActiveGroup();
                if (group != null) // Add Point inside group
                {
                    return group.AddPointFeature(name, featureNominalType, instrumentType);
                }
                PointFeatureNode point = null;
                bool isFeatures = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object child in RootTreeNode.Items)
                    {
                        if (child is TreeNode temp)
                        {
                            if (temp.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                            {
                                isFeatures = true;
                                point = temp as PointFeatureNode;
                                // pointGroup is matched against the internal names of the non-leaf
                                // descendants of the points parent. Two-argument string.Compare is
                                // a culture-sensitive, case-sensitive comparison, and 0 means
                                // equal.
                                if (!string.IsNullOrEmpty(pointGroup))
                                {
                                    foreach (TreeNode tempGroup in GetAllChildren(point))
                                    {
                                        if (tempGroup.TreeNodeDetails.NodeType != NodeType.PointsLeafNode)
                                        {
                                            // Every non-leaf descendant is cast directly to
                                            // Groups. A node of another type makes the cast throw,
                                            // and the catch turns that into an empty result.
                                            Groups tempG = (Groups)tempGroup;
                                            if (string.Compare(tempG.GetInternalName(), pointGroup) == 0)
                                            {
                                                // The leaf is built with the matched group as its
                                                // parent, takes the group's nominal or measured
                                                // type, refreshes its image for that type, is
                                                // appended to the group's Items, and its name is
                                                // recorded and returned at once.
                                                PointFeatureNode pointFeature = new PointFeatureNode(name, "", tempGroup, NodeType.PointsLeafNode);
                                                pointFeature.TreeNodeDetails.FeatureNominalType = tempG.TreeNodeDetails.FeatureNominalType;
                                                pointFeature.UpdateImageAfterNominalMeasuredTypeChange();
                                                tempG.Items.Add(pointFeature);
                                                if (LastAddedNode.ContainsKey(NodeType.PointsLeafNode))
                                                {
                                                    LastAddedNode[NodeType.PointsLeafNode] = pointFeature.TreeNodeDetails.InternalName;
                                                }
                                                else
                                                {
                                                    LastAddedNode.Add(NodeType.PointsLeafNode, pointFeature.TreeNodeDetails.InternalName);
                                                }
                                                return pointFeature.TreeNodeDetails.InternalName;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // If no group matched, creation falls through to the points parent. A missing
                // parent is placed at index 7 when there are more than seven top-level items,
                // otherwise appended. For example, with 9 items it becomes index 7; with 5 items
                // it becomes index 5.
                if (isFeatures == false)
                {
                    point = new PointFeatureNode(MeasurePro.Properties.Resources.TreePoints, this, NodeType.PointsParentNode);
                    if (Items.Count > 7)
                    {
                        Items.Insert(7, point);
                    }
                    else
                    {
                        Items.Add(point);
                    }
                }
                // CreateNew receives the nominal type, instrument and datum name. The internal
                // name it returns is recorded in LastAddedNode and returned.
                retVal = point.CreateNew(name, featureNominalType, instrumentType, datumName);
                if (LastAddedNode.ContainsKey(NodeType.PointsLeafNode))
                {
                    LastAddedNode[NodeType.PointsLeafNode] = retVal;
                }
                else
                {
                    LastAddedNode.Add(NodeType.PointsLeafNode, retVal);
                }
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return retVal;
        }
        /// <summary>
        /// Follows the same search as AddPointFeature. An active group creates the point, a
        /// matching pointGroup gets a leaf carrying the group's nominal type, and otherwise
        /// CreateNew on the points parent supplies the internal name.
        /// </summary>
        public string AddPointFeatureBestFit(string name, FeatureNominalType featureNominalType = FeatureNominalType.Measured, InstrumentType instrumentType = InstrumentType.LADAR,
                                        string pointGroup = "", string datumName = "")
        {
            string retVal = string.Empty;
            try
            {
                var group = CheckIfAnyActiveGroup();
                if (group != null) // Add Point inside group
                {
                    return group.AddPointFeatureBestFit(name, featureNominalType, instrumentType);
                }
                PointFeatureNode point = null;
                bool isFeatures = false;
                if (RootTreeNode.Items.Count > 0)
                {
                    foreach (object child in RootTreeNode.Items)
                    {
                        if (child is TreeNode temp)
                        {
                            if (temp.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                            {
                                isFeatures = true;
                                point = temp as PointFeatureNode;
                                if (!string.IsNullOrEmpty(pointGroup))
                                {
                                    foreach (TreeNode tempGroup in GetAllChildren(point))
                                    {
                                        if (tempGroup.TreeNodeDetails.NodeType != NodeType.PointsLeafNode)
                                        {
                                            Groups tempG = (Groups)tempGroup;
                                            if (string.Compare(tempG.GetInternalName(), pointGroup) == 0)
                                            {
                                                // The nested object initializer sets
                                                // FeatureNominalType on the TreeNodeDetails object
                                                // that the constructor already created, rather than
                                                // assigning a new details object.
                                                PointFeatureNode pointFeature = new PointFeatureNode(name, "", tempGroup, NodeType.PointsLeafNode)
                                                {
                                                    TreeNodeDetails = { FeatureNominalType = tempG.TreeNodeDetails.FeatureNominalType }
                                                };
                                                pointFeature.UpdateImageAfterNominalMeasuredTypeChange();
                                                return pointFeature.TreeNodeDetails.InternalName;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
                // When no points parent was found, one is constructed with its resource title
                // before CreateNew is called on it.
                if (isFeatures == false)
                {
                    point = new PointFeatureNode(MeasurePro.Properties.Resources.TreePoints, this, NodeType.PointsParentNode);
                }
                retVal = point.CreateNew(name, featureNominalType, instrumentType, datumName);
            }
            catch (Exception err)
            {
                logger.Error("Exception Message: " + err.Message);
                logger.Error("Exception Stack Trace: " + err.StackTrace);
            }
            return retVal;
        }
    }
}
