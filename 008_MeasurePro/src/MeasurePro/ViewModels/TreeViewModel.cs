/*
 * Acts as the root node of the project tree and ties the WPF multi-select tree view to the shared
 * tree model. The constructor adds itself to the view and resets the static selection and
 * last-added state that all tree nodes share. The root context menu offers to create a group, to
 * reset active groups and to send the project to a report. For project load, AddTreeItemForProject
 * rebuilds one stored node at a time and pushes its visibility to the tree model. The two
 * PopulateTreeDataStruct methods walk the live tree the other way, into a TreeDS structure, either
 * in full or filtered by a retention policy for a new project.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurePro.Models;
using System.Windows;
using System.Diagnostics;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.ComponentModel;
using API.Globals;
using MeasurePro.Views;

namespace MeasurePro.ViewModels
{
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        /// <summary>
        /// Static, so every instance shares one tree model. The constructor assigns it through
        /// SetTreeModel, and AddTreeItemForProject uses it to apply each restored node's show or
        /// hide state.
        /// </summary>
        [field: NonSerializedAttribute()]
        private static TreeModel TreeModel;
        public static event TreeViewUpdateToTreeModelDelegate TreeViewUpdateToTreeModelEvent;
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// The null check makes raising the event with no subscribers do nothing.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        [field: NonSerializedAttribute()]
        public MultiSelectTreeView TreeView { get; set; }
        [field: NonSerializedAttribute()]
        private static MainWindowM MainWindowModel { get; set; }
        /// <summary>
        /// The constructor sets this to the instance itself, so RootTreeNode.Items and this.Items
        /// are the same collection in the methods below.
        /// </summary>
        public TreeNode RootTreeNode { get; set; }
        [field: NonSerializedAttribute()]
        public static List<TreeNode> MultiSelectedTreeNode { get; set; }
        [field: NonSerializedAttribute()]
        public static ObservableCollection<TreeNode> SelectedNodes { get; set; }
        [field: NonSerializedAttribute()]
        public static System.Collections.Generic.Dictionary<NodeType, string> LastAddedNode { get; set; }
        double testValue;

        /// <summary>
        /// The base call creates the node with the localized untitled-project name and
        /// NodeType.Root. Any exception is logged and not rethrown, so the object is still returned
        /// with only the steps that ran before the failure.
        /// </summary>
        public TreeViewModel(MainWindowM mainWindow, MultiSelectTreeView multiSelectTreeView) : base(Properties.Resources.TreeUntitledProject, NodeType.Root, true)
        {
            try
            {
                this.RootTreeNode = this;
                // MainWindowModel must be assigned before the next line, which reads its
                // TreeModel. Because both fields are static, a newer instance replaces them for
                // all instances.
                MainWindowModel = mainWindow;
                SetTreeModel(MainWindowModel.TreeModel);
                this.TreeView = multiSelectTreeView;
                // The root adds itself as an item of the view, and every other node is shown
                // beneath it.
                TreeView.Items.Add(this);
                TreeViewModel.MultiSelectedTreeNode = new List<TreeNode>();
                TreeViewModel.SelectedNodes = new ObservableCollection<TreeNode>();
                LastAddedNode = new System.Collections.Generic.Dictionary<NodeType, string>();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Returns null because the root has no section menu. PopulateContextMenu builds the root's
        /// menu.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()//Not required for this
        {
            return null;
        }
        /// <summary>
        /// The root never creates children through this entry point and always returns an empty
        /// string.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            return "";
        }
        protected override void SetDisplayNamePrefix(string prefix)
        {
        }
        /// <summary>
        /// Builds a new menu on each call, so the items reflect the tree at the moment the menu
        /// opens. The reset entry appears only when a direct child group is active. The Report
        /// submenu appears only when the root has at least one child.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu popup = new ContextMenu();
            try
            {
                MenuItem item = new MenuItem { Header = Properties.Resources.TreeCreateEmptyGroup };
                item.Click += CreateEmptyGroup_Click;
                popup.Items.Add(item);

                MenuItem item1 = new MenuItem { Header = Properties.Resources.TreeResetAllActiveGroups };
                // Only direct children of the root are checked, so an active group nested deeper
                // does not make the reset entry appear.
                if (CheckIfAnyActiveGroupBool())
                {
                    item1.Click += ResetActiveGroups_Click;
                    popup.Items.Add(item1);
                }
                

                // This item only holds the two report entries below it and is attached to the
                // popup only when the root has items.
                MenuItem addToReport = new MenuItem { Header = Properties.Resources.Report };

                MenuItem addToReportActive = new MenuItem { Header = Properties.Resources.TreeAddProjecttoActiveReport };
                addToReportActive.Click += (sender, e) =>
                {
                    // The second argument is true for the active-report entry and false for the
                    // create-new entry below. Both calls pass true as the third argument.
                    AddToReport(e, true, true);
                };

                MenuItem addToReportNew = new MenuItem { Header = Properties.Resources.TreeCreateNewAndAddAllToReport };
                addToReportNew.Click += (sender, e) =>
                {
                    AddToReport(e, false, true);
                };

                if (this.Items.Count > 0)
                {
                    addToReport.Items.Add(addToReportActive);
                    addToReport.Items.Add(addToReportNew);
                    popup.Items.Add(addToReport);
                }
               
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return popup;
        }

        /// <summary>
        /// Returns the first direct child of the root that is a Groups with IsActiveGroup set. It
        /// returns null when this node is not the root, when no child group is active, or when the
        /// scan throws.
        /// </summary>
        private Groups CheckIfAnyActiveGroup()
        {
            try
            {
                if (this.TreeNodeDetails.NodeType == NodeType.Root)
                {
                    foreach (var items in this.Items)
                    {
                        if ((items as TreeNode).TreeNodeDetails.NodeType == NodeType.Group)
                        {
                            Groups gpItem = items as Groups;
                            if (gpItem != null && gpItem.TreeNodeDetails.IsActiveGroup)
                            {
                                return gpItem;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return null;
        }

        /// <summary>
        /// Runs the same scan as CheckIfAnyActiveGroup but returns only whether a match exists,
        /// which PopulateContextMenu needs in order to decide on the reset entry.
        /// </summary>
        private bool CheckIfAnyActiveGroupBool()
        {
            try
            {
                if (this.TreeNodeDetails.NodeType == NodeType.Root)
                {
                    foreach (var items in this.Items)
                    {
                        if ((items as TreeNode).TreeNodeDetails.NodeType == NodeType.Group)
                        {
                            Groups gpItem = items as Groups;
                            if (gpItem != null && gpItem.TreeNodeDetails.IsActiveGroup)
                            {
                                return true;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return false;
        }

        /// <summary>
        /// Scans the list that GetAllChildren returns for this node and returns the first node
        /// whose InternalName matches exactly. It returns null when nothing matches or when the
        /// lookup throws. AddTreeItemForProject uses it to find parents that are already restored.
        /// </summary>
        private TreeNode GetChildByInternalName(string internalName)
        {
            TreeNode retChild = null;
            try
            {
                var childlist = GetAllChildren(this);
                foreach (var child in childlist)
                {
                    if (child.TreeNodeDetails.InternalName == internalName)
                    {
                        return child;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return retChild;
        }

        /// <summary>
        /// Same search as GetChildByInternalName, but it compares DisplayName instead.
        /// </summary>
        private TreeNode GetChildByDisplayName(string displayName)
        {
            TreeNode retChild = null;
            try
            {
                var childlist = GetAllChildren(this);
                foreach (var child in childlist)
                {
                    if (child.TreeNodeDetails.DisplayName == displayName)
                    {
                        return child;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return retChild;
        }
        /// <summary>
        /// Clears the visible children and also the static registries of generated internal and
        /// display names, so names used by the previous project do not carry over. The selection is
        /// cleared last.
        /// </summary>
        public void ClearTreeUI()
        {
            try
            {
                this.Items.Clear();
                TreeNode.GeneratedInternalNames.Clear();
                TreeNode.GeneratedDisplayNames.Clear();
                ClearSelectedItems();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Restores one stored node during project load. Leaf types take one of three paths: if the
        /// parent is a Group, the group is looked up by its internal name and adds the child; if
        /// the parent has the same leaf type, the child is nested under that parent and the first
        /// element of the returned tuple is the internal name; otherwise the child is added at top
        /// level. Parents must be restored before their children, because a missing group makes the
        /// lookup return null and the call throws into the catch.
        /// </summary>
        private void AddTreeItemForProject(API.Globals.TreeDS<API.Globals.TreeNodeDetails> treeDS)
        {
            try
            {
                string internalName = "";
                if (treeDS.node.NodeType == API.Globals.NodeType.CoordinateFrameLeafNode)
                {
                    internalName = AddFrame(treeDS.node.DisplayName, treeDS.node.IsThisNodeActive);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.PointCloudsLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        // Example: a point cloud whose stored parent is a Group uses that group's
                        // AddPointCloud and takes the normal-visualization flag from the root's
                        // own details, not from the stored node.
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddPointCloud(treeDS.node.DisplayName, this.TreeNodeDetails.IsNormalVisualized);
                    }
                    else if (treeDS.ParentNode.NodeType == API.Globals.NodeType.PointCloudsLeafNode)
                    {
                        // Item1 of the returned tuple is the internal name, which the visibility
                        // call and the disabled-node step below use.
                        internalName = AddPointCloud(treeDS.ParentNode.InternalName, treeDS.node.DisplayName, treeDS.node.IsThisNodeActive, this.TreeNodeDetails.IsNormalVisualized, API.Globals.FeatureNominalType.Measured).Item1;
                    }
                    else
                    {
                        internalName = AddPointCloud(treeDS.node.DisplayName, treeDS.node.IsThisNodeActive, this.TreeNodeDetails.IsNormalVisualized, treeDS.node.PointCloudType, treeDS.node.FeatureNominalType);
                    }
                    // The tree model is told the stored enabled state through a one-element list
                    // holding the new internal name.
                    TreeModel.ShowOrHidePointClouds(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.PointCloudsParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    // A category node directly under the root is not created here. Group active
                    // flags are reset instead, and internalName stays empty.
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.PointsLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddPointFeatureFromProject(treeDS.node.DisplayName, treeDS.node.FeatureNominalType, treeDS.node.InstrumentType, treeDS.node.DatumName);
                    }
                    else if (treeDS.ParentNode.NodeType == API.Globals.NodeType.PointsLeafNode)
                    {
                        internalName = AddPointFeature(treeDS.ParentNode.InternalName, treeDS.node.DisplayName, treeDS.node.InstrumentType, treeDS.node.DatumName).Item1;
                    }
                    else
                    {
                        internalName = AddPointFeature(treeDS.node.DisplayName, treeDS.node.FeatureNominalType, treeDS.node.InstrumentType, "", treeDS.node.DatumName);
                    }
                    TreeModel.ShowOrHideFeatures(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.PointsParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.FeaturesLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddFeatureProjectLoad(treeDS.node.DisplayName, treeDS.node.FeatureNominalType, treeDS.node.FeatureType, treeDS.node.DatumName);
                    }
                    else if (treeDS.ParentNode.NodeType == API.Globals.NodeType.FeaturesLeafNode)
                    {
                        internalName = AddFeature(treeDS.ParentNode.InternalName, treeDS.node.DisplayName, treeDS.node.FeatureType, treeDS.node.DatumName).Item1;
                    }
                    else
                    {
                        internalName = AddFeature(treeDS.node.DisplayName, treeDS.node.FeatureNominalType, treeDS.node.FeatureType, "", treeDS.node.DatumName);
                    }
                    TreeModel.ShowOrHideFeatures(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.FeaturesParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.CADLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddCADToCADGroup(treeDS.node.DisplayName);
                    }
                    else
                    {
                        internalName = AddCAD(treeDS.node.DisplayName);
                    }
                    // CAD leaves are always forced enabled and shown, whatever state was stored.
                    // The stored details object is changed too, so the hide step at the end of the
                    // method never runs for CAD.
                    treeDS.node.IsNodeEnabled = true;
                    TreeModel.ShowOrHideCAD(true, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.CADContourPathDetailsLeafNode)
                {
                    // Passes the parent's display name, not its internal name. No visibility call
                    // follows for this type.
                    internalName = AddCADContourPathDetails(treeDS.node.DisplayName, treeDS.ParentNode.DisplayName, false);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.CADParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.GeneratedPathsLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddLADARGeneratedPathsToPathGroup(treeDS.node.DisplayName);
                    }
                    else
                    {
                        internalName = AddLADARGeneratedPaths(treeDS.node.DisplayName);
                    }
                    TreeModel.ShowOrHidePath(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.GeneratedPathsParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.InstrumentLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddInstrument(treeDS.node.DisplayName, treeDS.node.IsRangeVisualized, treeDS.node.IsThisNodeActive, treeDS.node.InstrumentType);
                    }
                    else
                    {
                        internalName = AddInstrument(treeDS.node.DisplayName, treeDS.node.InstrumentType, treeDS.node.IsRangeVisualized, treeDS.node.IsThisNodeActive);
                    }
                    TreeModel.ShowOrHideInstrument(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }

                else if (treeDS.node.NodeType == API.Globals.NodeType.InstrumentParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.SupportingInstrumentLeafNode)
                {
                    // Supporting instruments are always added at top level, whatever their stored
                    // parent is.
                    internalName = AddSupportingInstrument(treeDS.node.DisplayName, treeDS.node.SupportingInstrumentType, treeDS.node.IsRangeVisualized, treeDS.node.IsThisNodeActive);
                    TreeModel.ShowOrHideInstrument(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.ReportLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddReport(treeDS.node.DisplayName, treeDS.node.IsThisNodeActive);
                    }
                    else
                    {
                        internalName = AddReport(treeDS.node.DisplayName, treeDS.node.IsThisNodeActive);
                        // Only a top-level report that was stored as active is marked active
                        // again, through a GroupActive operation that carries its display name in
                        // all three name slots. Reports inside a group skip this step.
                        if (treeDS.node.IsThisNodeActive)
                            TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(treeDS.node.NodeType, ClickEventIdentifier.GroupActive, treeDS.node.DisplayName, treeDS.node.DisplayName, treeDS.node.DisplayName));
                    }
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.ReportParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.RelationshipsLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddRelationshipToRelationshipGroup(treeDS.node.DisplayName);
                    }
                    else
                    {
                        internalName = AddRelationship(treeDS.node.DisplayName);
                    }
                    TreeModel.ShowOrHideRelationshipDetails(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.RelationshipsParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.MeshLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddMeshToMeshGroup(treeDS.node.DisplayName);
                    }
                    else
                    {
                        internalName = AddMesh(treeDS.node.DisplayName);
                    }
                    // The mesh call takes the list first and the flag second, unlike the other
                    // show or hide calls.
                    TreeModel.ShowOrHideMeshData(new List<string>() { internalName }, treeDS.node.IsNodeEnabled);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.MeshParentNode && treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.DevicePositionEndNode)
                {
                    // Copied into locals because AddFrameToDevicePosition takes ref parameters.
                    // Any values it writes back are not used afterwards.
                    string parentDisplayName = treeDS.ParentNode.DisplayName;
                    string currentDisplayName = treeDS.node.DisplayName;
                    internalName = AddFrameToDevicePosition(ref parentDisplayName, ref currentDisplayName, "", treeDS.node.IsThisNodeActive);
                    TreeModel.ShowOrHidesDevicePositionFrames(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.DevicePositionParentNode)
                {
                    // Handled whatever the parent type is. AddDevicePositionParentForProjectLoad
                    // returns an empty string, so internalName is empty after this branch.
                    internalName = AddDevicePositionParentForProjectLoad(treeDS.node.DisplayName);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.DevicePositionLeafNode)
                {
                    // The empty instrument name sends the leaf under the shared device-positions
                    // parent, not under an instrument.
                    internalName = AddDevicePositionLeafForProjectLoad(treeDS.node.DisplayName, "", treeDS.node.IsThisNodeActive);
                    TreeModel.ShowOrHidesDevicePositionFrames(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.ColorMapLeafNode)
                {
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Group)
                    {
                        internalName = (GetChildByInternalName(treeDS.ParentNode.InternalName) as Groups).AddColorMapFromProject(treeDS.node.DisplayName);
                    }
                    else
                    {
                        internalName = AddColorMap(treeDS.node.DisplayName);
                    }
                    TreeModel.ShowOrHidesColorMap(treeDS.node.IsNodeEnabled, new List<string>() { internalName });
                }
                else if ((treeDS.node.NodeType == API.Globals.NodeType.ColorMapParentNode) && (treeDS.ParentNode.NodeType == API.Globals.NodeType.Root))
                {
                    Groups.ResetActiveForAllGroups(this);
                }
                else if (treeDS.node.NodeType == API.Globals.NodeType.Group)
                {
                    // A group under the root is added directly by display name. Otherwise the
                    // parent is looked up with its display name as the key; if nothing is found,
                    // the parent category is created first and the group is then added under it
                    // with its active flag and nominal type.
                    if (treeDS.ParentNode.NodeType == API.Globals.NodeType.Root)
                    {
                        internalName = AddAGroup(treeDS.node.DisplayName);
                    }
                    else
                    {
                        var value = GetChildByInternalName(treeDS.ParentNode.DisplayName);
                        if (value == null)
                            value = AddParentNodeForProjectLoad(treeDS.ParentNode.NodeType, treeDS.ParentNode.DisplayName);
                        (value as AbstractTreeNodeNew).AddAGroup(treeDS, treeDS.node.IsActiveGroup, treeDS.node.FeatureNominalType);
                    }
                }

                // Runs after every branch. It finds the node just created by its internal name,
                // copies the disabled flag and hides it in the tree. If the lookup finds nothing,
                // nothing is done.
                if (treeDS.node.IsNodeEnabled == false)
                {
                    var currentNode = GetChildByInternalName(internalName);
                    if (currentNode != null)
                    {
                        currentNode.TreeNodeDetails.IsNodeEnabled = treeDS.node.IsNodeEnabled;
                        currentNode.HideNode();
                    }
                        
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Copies the whole subtree depth-first into TreeDS for saving, pairing each node's details
        /// with its parent's details. The root gets a null parent. If walking the children throws,
        /// the error is logged and the part already built is returned.
        /// </summary>
        private API.Globals.TreeDS<API.Globals.TreeNodeDetails> PopulateTreeDataStructForProject(TreeNode treeNode, TreeNode parentNode)
        {
            API.Globals.TreeDS<API.Globals.TreeNodeDetails> retValue = null;
            if (parentNode == null)
                retValue = new API.Globals.TreeDS<API.Globals.TreeNodeDetails>(treeNode.TreeNodeDetails, null);
            else
                retValue = new API.Globals.TreeDS<API.Globals.TreeNodeDetails>(treeNode.TreeNodeDetails, parentNode.TreeNodeDetails);

            try
            {
                foreach (TreeNode item in treeNode.Items)
                {
                    retValue.AddChild(PopulateTreeDataStructForProject(item, treeNode));
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return retValue;
        }

        /// <summary>
        /// Builds the tree kept when a new project is started. The root is always included.
        /// Category nodes (any type whose name contains "ParentNode"), groups, nodes whose display
        /// name is in retainedDataNames, and device-position leaves when the DevicePosition policy
        /// is not None are included too. For any other node retValue stays null.
        /// </summary>
        private API.Globals.TreeDS<API.Globals.TreeNodeDetails> PopulateTreeDataStructFornewprojectRetention(TreeNode treeNode, TreeNode parentNode, List<string> retainedDataNames, NewProjectRetentionPolicy newProjectRetentionPolicy)
        {
            API.Globals.TreeDS<API.Globals.TreeNodeDetails> retValue = null;
            // The policy is read with the dictionary indexer, so NewProjectRetentionData must
            // contain the "DevicePosition" key. This check sits outside the try, so a missing key
            // throws to the caller.
            if (parentNode == null)
                retValue = new API.Globals.TreeDS<API.Globals.TreeNodeDetails>(treeNode.TreeNodeDetails, null);
            else if (retainedDataNames.Contains(treeNode.TreeNodeDetails.DisplayName) || treeNode.TreeNodeDetails.NodeType.ToString().Contains("ParentNode") || treeNode.TreeNodeDetails.NodeType == API.Globals.NodeType.Group || 
                (treeNode.TreeNodeDetails.NodeType == API.Globals.NodeType.DevicePositionLeafNode && newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] != NewProjectDataRetentionEnum.None))
                retValue = new API.Globals.TreeDS<API.Globals.TreeNodeDetails>(treeNode.TreeNodeDetails, parentNode.TreeNodeDetails);

            try
            {
                foreach (TreeNode item in treeNode.Items)
                {
                    // Categories, groups and (under the policy) device-position leaves are walked
                    // recursively, so retained items nested inside them are still found.
                    if (item.TreeNodeDetails.NodeType.ToString().Contains("ParentNode") || item.TreeNodeDetails.NodeType == API.Globals.NodeType.Group ||
                        (item.TreeNodeDetails.NodeType == API.Globals.NodeType.DevicePositionLeafNode && newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] != NewProjectDataRetentionEnum.None))
                    {
                        retValue.AddChild(PopulateTreeDataStructFornewprojectRetention(item, treeNode, retainedDataNames, newProjectRetentionPolicy));
                    }
                    else if (item.TreeNodeDetails.NodeType == API.Globals.NodeType.InstrumentLeafNode && newProjectRetentionPolicy.NewProjectRetentionData["Instrument"] != NewProjectDataRetentionEnum.None && newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] != NewProjectDataRetentionEnum.None)
                    {
                        retValue.AddChild(PopulateTreeDataStructFornewprojectRetention(item, treeNode, retainedDataNames, newProjectRetentionPolicy));
                    }

                    else if (retainedDataNames.Contains(item.TreeNodeDetails.DisplayName))
                    {
                        // Any other item is kept only if its display name is retained, and it is
                        // added as a single entry without visiting its own children.
                        retValue.AddChild(new API.Globals.TreeDS<API.Globals.TreeNodeDetails>(item.TreeNodeDetails, treeNode.TreeNodeDetails));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return retValue;
        }

        /// <summary>
        /// Makes sure one device-positions category exists under the root. The scan keeps the last
        /// match. If none is found, a new node with the localized name is inserted at index 1.
        /// Example: with three root items it becomes the second item, with one item it is appended
        /// and is again second, and with none it is the first. The returned string is always empty.
        /// </summary>
        private string AddDevicePositionParentForProjectLoad(string internalFromProject)
        {
            string retValue = string.Empty;
            try
            {
                DevicePositionNode node = null;
                bool parentNodeExists = false;
                if (this.RootTreeNode.Items.Count > 0)
                {
                    foreach (var item in RootTreeNode.Items)
                    {
                        var childNode = item as TreeNode;
                        if (childNode != null)
                        {
                            if (childNode.TreeNodeDetails.NodeType == NodeType.DevicePositionParentNode)
                            {
                                parentNodeExists = true;
                                node = childNode as DevicePositionNode;
                            }
                        }
                    }
                }
                if (!parentNodeExists)
                {
                    node = new DevicePositionNode(MeasurePro.Properties.Resources.TreeDevicePositions, this, NodeType.DevicePositionParentNode);
                    if (this.Items.Count > 1)
                        this.Items.Insert(1, node);
                    else
                        this.Items.Add(node);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return retValue;
        }

        /// <summary>
        /// With no instrument name, the leaf goes under the device-positions category, which is
        /// found or created as in AddDevicePositionParentForProjectLoad, and the new internal name
        /// is recorded in LastAddedNode. With an instrument name, the leaf goes under the first
        /// instrument leaf whose display name matches. In that case LastAddedNode is not updated,
        /// and if no instrument matches the method returns an empty string.
        /// </summary>
        private string AddDevicePositionLeafForProjectLoad(string internalFromProject, string instrumentName = "", bool setActive = true)
        {
            string retValue = string.Empty;
            try
            {
                bool parentNodeExists = false;
                if (string.IsNullOrEmpty(instrumentName))
                {
                    DevicePositionNode node = null;
                    if (this.RootTreeNode.Items.Count > 0)
                    {
                        foreach (var item in this.RootTreeNode.Items)
                        {
                            var childNode = item as TreeNode;
                            if (childNode != null)
                            {
                                if (childNode.TreeNodeDetails.NodeType == NodeType.DevicePositionParentNode)
                                {
                                    parentNodeExists = true;
                                    node = childNode as DevicePositionNode;
                                }
                            }
                        }
                    }
                    if (!parentNodeExists)
                    {
                        // Inserted at the same position as in
                        // AddDevicePositionParentForProjectLoad, so the category ends up second
                        // whenever the root already has items.
                        node = new DevicePositionNode("Device Positions", this, NodeType.DevicePositionParentNode);
                        if (this.Items.Count > 1)
                            this.Items.Insert(1, node);
                        else
                            this.Items.Add(node);
                    }

                    // The stored name is passed to the leaf creator. The internal name it returns
                    // is both the return value and the value recorded below.
                    retValue = node.CreateNewDevicePositionLeafNode(internalFromProject);
                    if (setActive)
                    {
                        // Activation is looked up by the stored name, not by the returned internal
                        // name.
                        SetDevicePositionActive(internalFromProject, true);
                    }

                    // Inserts or overwrites the entry, so the map holds only the most recent
                    // device-position leaf.
                    if (TreeViewModel.LastAddedNode.ContainsKey(NodeType.DevicePositionLeafNode))
                        TreeViewModel.LastAddedNode[NodeType.DevicePositionLeafNode] = retValue;
                    else
                        TreeViewModel.LastAddedNode.Add(NodeType.DevicePositionLeafNode, retValue);
                }
                else if (this.RootTreeNode.Items.Count > 0)
                {
                    foreach (var item in this.RootTreeNode.GetAllChildren())
                    {
                        if (item != null)
                        {
                            var childNode = item;
                            if (childNode.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode && childNode.TreeNodeDetails.DisplayName == instrumentName)
                            {
                                parentNodeExists = true;
                                retValue = (childNode as InstrumentNode).CreateNewDevicePositionLeafNode(internalFromProject);
                                // Stops after the first matching instrument whether or not the new
                                // leaf is activated, so a second instrument with the same display
                                // name gets no leaf.
                                if (!setActive)
                                    break;
                                SetDevicePositionActive(internalFromProject, true);
                                break;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return retValue;
        }

        /// <summary>
        /// Creates the missing parent category for a group being restored. Only the eight category
        /// types in the switch have a creator. Any other type, such as InstrumentParentNode,
        /// ReportParentNode or ColorMapParentNode, returns null, as does a creator that throws.
        /// </summary>
        private TreeNode AddParentNodeForProjectLoad(API.Globals.NodeType nodetype, string internalFromProject)
        {
            try
            {
                switch (nodetype)
                {
                    case API.Globals.NodeType.PointCloudsParentNode:
                        return AddPointCloudParentForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.CoordinateFrameParentNode:
                        return AddFrameParentForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.PointsParentNode:
                        return AddPointFeatureParentForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.FeaturesParentNode:
                        return AddFeatureParentForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.CADParentNode:
                        return AddCADParentForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.GeneratedPathsParentNode:
                        return AddGeneratedPathForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.MeshParentNode:
                        return AddMeshParentForProjectLoad(internalFromProject);
                    case API.Globals.NodeType.RelationshipsParentNode:
                        return AddRelationshipParentForProjectLoad(internalFromProject);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return null;
        }
    }
}
