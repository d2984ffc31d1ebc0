/*
 * Shared behaviour for nodes of the project tree view. Constructors make sure a new node's
 * ancestors are visible, a middle-click handler toggles a node's visibility, and context-menu
 * handlers cover hide/show, rename, delete, grouping, export, reports, nominal/measured switching,
 * instrument type, duplication and annotation visibility. Most handlers follow one path: update
 * local node state, gather the internal names of every affected node into a list, and pass an
 * operation record tagged with a ClickEventIdentifier to TreeViewModel.TreeNodeRightClickHandle.
 * Multi-node actions read, and often drain, the shared TreeViewModel.SelectedNodes collection.
 * Each method catches and logs its own exceptions, so callers get a default value (-1, empty
 * string, null or false) instead.
 */
using MeasurePro.Dialogues;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;
using API.Globals;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.ViewModels
{
    [Serializable()]
    public abstract class AbstractTreeNodeNew : TreeNode
    {
        #region Constructors

        /// <summary>
        /// The base constructor runs first, so the parent link already exists when
        /// UnhideParentsIfHidden walks the ancestors. Creating a node under a hidden branch
        /// therefore makes that branch visible. A failure here is only logged, so construction
        /// always completes.
        /// </summary>
        public AbstractTreeNodeNew(string displayName, TreeNode parentNode, NodeType nodeType) : base(displayName, parentNode, nodeType)
        {
            try
            {
                UnhideParentsIfHidden();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same ancestor-unhide step as the first constructor, for the overload that passes the
        /// RootNode flag through to the base class.
        /// </summary>
        public AbstractTreeNodeNew(string displayName, NodeType nodeType, bool RootNode) : base(displayName, nodeType, RootNode)
        {
            try
            {
                UnhideParentsIfHidden();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same ancestor-unhide step, for the overload that also takes an explicit internal name.
        /// </summary>
        public AbstractTreeNodeNew(string displayName, string internalName, TreeNode parentNode, NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                UnhideParentsIfHidden();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Overridden Functions

        /// <summary>
        /// Middle-click toggles this node and its whole subtree between shown and hidden, updates
        /// ancestors when showing, and reports the change to the tree model. Other mouse buttons
        /// fall through without action.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble up through nested TreeViewItems. Comparing the nearest
                // TreeViewItem above the event source with this node makes only the clicked node
                // react, not every ancestor the event passes through on its way up.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    try
                    {
                        // With left Ctrl held, the root's ShowOrHide gets the inverse of this
                        // node's enabled flag, read before ToggleHideShow flips it. An enabled
                        // node clicked this way hides the whole tree, and a hidden one shows it.
                        // The loading animation is started before that call.
                        if (Keyboard.IsKeyDown(Key.LeftCtrl))
                        {
                            LoadingAnimationModel.Instance.ShowAnimation(false);
                            TreeNode treemodelNode = GetRootNode();
                            if (treemodelNode != null)
                            {
                                (treemodelNode as TreeViewModel).ShowOrHide(!TreeNodeDetails.IsNodeEnabled);
                            }
                        }
                        List<TreeNode> treeNodes = GetAllChildren(this);

                        // After ToggleHideShow, IsNodeEnabled holds the new state, and the loop
                        // forces every descendant to match it. A new state of false calls HideNode
                        // on each descendant; true calls ShowNode.
                        ToggleHideShow();
                        // The list starts with this node's internal name and then gets one entry
                        // per descendant, so the tree model receives every node whose visibility
                        // was just changed.
                        List<string> show_hide_node_list = new List<string>() { TreeNodeDetails.InternalName };
                        foreach (TreeNode childrenNodes in treeNodes)
                        {
                            if (TreeNodeDetails.IsNodeEnabled != true)
                            {
                                childrenNodes.HideNode();
                            }
                            else
                            {
                                childrenNodes.ShowNode();
                            }
                            show_hide_node_list.Add(childrenNodes.TreeNodeDetails.InternalName);
                        }
                        // This only runs when showing. Each ancestor whose NodeType differs from
                        // this node's is shown, so a visible node does not stay under a hidden
                        // category. Ancestors of the same NodeType are left as they are.
                        if (TreeNodeDetails.IsNodeEnabled == true)
                        {
                            foreach (TreeNode parentNodes in GetParentNodes(this))
                            {
                                if (parentNodes.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                                {
                                    parentNodes.ShowNode();
                                }
                            }
                        }
                        // The operation defaults to Show and switches to Hide when the toggle left
                        // the node disabled. It is sent together with the name list built above.
                        var operation = API.Globals.ClickEventIdentifier.Show;
                        if (TreeNodeDetails.IsNodeEnabled != true)
                        {
                            operation = API.Globals.ClickEventIdentifier.Hide;
                        }
                        TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, show_hide_node_list));
                        // Handled is only set when the whole toggle succeeded. If an exception was
                        // logged, the event keeps bubbling.
                        e.Handled = true;
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message e.MiddleButton == MouseButtonState.Pressed: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace e.MiddleButton == MouseButtonState.Pressed: " + ex.StackTrace);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Abstract Functions

        /// <summary>
        /// Subclasses build the right-click menu shown for a single node of their kind.
        /// </summary>
        protected abstract ContextMenu PopulateContextMenu();

        /// <summary>
        /// Subclasses build the menu variant used for section-level nodes.
        /// </summary>
        protected abstract ContextMenu PopulateContextMenuForSection();

        public abstract string CreateNew(string display_name, string internalName = "");
        protected abstract void SetDisplayNamePrefix(string prefix);

        #endregion Abstract Functions

        #region Notify Property methods

        /// <summary>
        /// Builds the menu shown when several nodes are selected. Show, hide, delete and group
        /// entries are always present, and each click handler acts on TreeViewModel.SelectedNodes
        /// rather than only on this node. If building throws, whatever menu was built so far is
        /// still returned.
        /// </summary>
        public virtual ContextMenu PopulateContextMenuForSelected()
        {
            ContextMenu myMenu = new ContextMenu();
            try
            {
                MenuItem show = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeShowSelected };
                show.Click += new RoutedEventHandler(ShowSelected);

                MenuItem hide = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeHideSelected };
                hide.Click += new RoutedEventHandler(HideSelected);

                MenuItem delete = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeDeleteSelected };
                delete.Click += new RoutedEventHandler(DeleteSelected);

                MenuItem group = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeGroupSelected };
                group.Click += new RoutedEventHandler(GroupSelected);

                MenuItem exportSelectedData = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeExportSelected };
                exportSelectedData.Click += new RoutedEventHandler(ExportAllSelectedNodeData);

                myMenu.Items.Add(show);
                myMenu.Items.Add(hide);
                myMenu.Items.Add(delete);
                myMenu.Items.Add(group);
                // This is a substring test on the enum name. Any NodeType whose name contains
                // "CAD", such as CADParentNode or CADLeafNode, gets no export entry.
                if (!TreeNodeDetails.NodeType.ToString().Contains("CAD"))
                {
                    myMenu.Items.Add(exportSelectedData);
                }
                MenuItem report = new MenuItem() { Header = MeasurePro.Properties.Resources.Report };
                MenuItem addSelectedToActiveReport = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeAddSelectedToActiveReport };
                // The two report items differ only in the useActiveReport flag passed to
                // AddSelectedToReport: true adds to the active report, false asks for a new one.
                addSelectedToActiveReport.Click += (object sender, RoutedEventArgs e) => { AddSelectedToReport(e); };
                MenuItem addSelectedToNewReport = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddSelectedToReport };
                addSelectedToNewReport.Click += (object sender, RoutedEventArgs e) => { AddSelectedToReport(e, false); };
                report.Items.Add(addSelectedToActiveReport);
                report.Items.Add(addSelectedToNewReport);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return myMenu;
        }

        /// <summary>
        /// Checks only the immediate children. Each TreeNode child whose internal name equals
        /// internalName is set active for alignment, and every other TreeNode child is reset. If no
        /// name matches, all children end up reset. Items that are not TreeNodes are skipped.
        /// </summary>
        public virtual void SetNodeActive(string internalName)
        {
            try
            {
                foreach (var child in Items)
                {
                    if (child is TreeNode binding && binding != null)
                    {
                        if (binding.TreeNodeDetails.InternalName == internalName)
                        {
                            binding.SetResetActiveForAlignment(true);
                        }
                        else
                        {
                            binding.SetResetActiveForAlignment(false);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion Notify Property methods

        #region Public Methods

        /// <summary>
        /// Returns the stored display name, or an empty string if reading it throws.
        /// </summary>
        public virtual string GetDisplayName()
        {
            try
            {
                return TreeNodeDetails.DisplayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }
        /// <summary>
        /// Returns the stored internal name, or an empty string if reading it throws.
        /// </summary>
        public virtual string GetInternalName()
        {
            try
            {
                return TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Returns 0 only when there were children and the clear was confirmed. It returns -1 when
        /// the node was already empty, the user declined, or an exception occurred. This method
        /// removes the children locally and sends no operation to the tree model.
        /// </summary>
        public virtual int ClearAll(bool popup = true)
        {
            int returnResult = -1;
            try
            {
                if (Items.Count > 0)
                {
                    MessageBoxResult result = MessageBoxResult.Yes;
                    // With popup false, the dialog is skipped and result stays Yes, so callers can
                    // clear without asking the user.
                    if (popup)
                    {
                        result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ClearAll");
                    }
                    if (result == MessageBoxResult.Yes)
                    {
                        var currentDescendents = GetAllChildren(this);
                        List<string> show_all_node_list = new List<string>();
                        foreach (TreeNode childNode in currentDescendents)
                        {
                            show_all_node_list.Add(childNode.TreeNodeDetails.InternalName);
                        }
                        // Items backs a WPF TreeView. The clear is therefore dispatched through
                        // InvokeUIAction at Normal priority rather than run directly on the
                        // calling thread.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            Items.Clear();
                        }, true, dispatcherPriority: DispatcherPriority.Normal);
                        returnResult = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnResult;
        }

        public virtual string Delete(string name)
        {
            return string.Empty;
        }

        /// <summary>
        /// Removes childNode through the base RemoveChild. It always returns an empty string,
        /// whether or not the removal threw.
        /// </summary>
        public virtual string Delete(TreeNode childNode)
        {
            string returnString = string.Empty;
            try
            {
                RemoveChild(childNode);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnString;
        }

        /// <summary>
        /// Linear search of the immediate children only. The first child whose internal name
        /// matches is removed from Items and returned. If none matches, null is returned.
        /// </summary>
        public virtual TreeNode GetChildByDetach(string internalName)
        {
            TreeNode child = null;
            try
            {
                foreach (var item in Items)
                {
                    TreeNode treeNodeItem = item as TreeNode;
                    if (treeNodeItem.TreeNodeDetails.InternalName == internalName)
                    {
                        child = treeNodeItem;
                        Items.Remove(treeNodeItem);
                        // The break is required. Removing from Items invalidates the foreach
                        // enumerator, so continuing the loop would throw.
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return child;
        }
        /// <summary>
        /// Collects the list GetAllChildren returns, then empties this node's own Items. The caller
        /// receives the collected nodes and this node ends with no children. It returns null if
        /// either step throws.
        /// </summary>
        public virtual List<TreeNode> GetChildrenByDetach()
        {
            try
            {
                var children = GetAllChildren(this);
                Items.Clear();

                return children;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// Same as GetChildrenByDetach, but the returned list comes from GetAllImmidiateChildren,
        /// the direct children only.
        /// </summary>
        public virtual List<TreeNode> GetImmidiateChildrenByDetach()
        {
            try
            {
                var children = GetAllImmidiateChildren(this);
                Items.Clear();

                return children;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Programmatic hide/show with an explicit target state: true shows, false hides. It
        /// applies the state to this node, every descendant, and every ancestor whose NodeType
        /// differs from this node's. Unlike the middle-click toggle, this also hides those
        /// ancestors when hiding. For example, hiding a leaf also hides the differently typed
        /// category node above it.
        /// </summary>
        public virtual void HideOrShow(bool showOrHide)
        {
            try
            {
                var childred = GetAllChildren(this);
                if (showOrHide == true)
                {
                    ShowNode();
                }
                else
                {
                    HideNode();
                }
                // This node's name comes first, then each descendant's. The ancestors changed
                // below are not added to the list.
                List<string> show_hide_node_list = new List<string>() { TreeNodeDetails.InternalName };
                foreach (TreeNode children in childred)
                {
                    if (showOrHide == true)
                    {
                        children.ShowNode();
                    }
                    else
                    {
                        children.HideNode();
                    }
                    show_hide_node_list.Add(children.TreeNodeDetails.InternalName);
                }
                foreach (TreeNode parentNodes in GetParentNodes(this))
                {
                    if (parentNodes.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                    {
                        if (showOrHide == true)
                        {
                            parentNodes.ShowNode();
                        }
                        else
                        {
                            parentNodes.HideNode();
                        }
                    }
                }

                var operation = API.Globals.ClickEventIdentifier.Show;
                if (showOrHide != true)
                {
                    operation = API.Globals.ClickEventIdentifier.Hide;
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, show_hide_node_list));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds each node in order. It returns 0 once all have been added. If AddChild throws
        /// partway through, the nodes added before the failure stay attached and -1 is returned.
        /// </summary>
        public virtual int Insert(List<AbstractTreeNodeNew> values)
        {
            int returnResult = -1;
            try
            {
                foreach (var node in values)
                {
                    AddChild(node);
                }
                returnResult = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnResult;
        }

        /// <summary>
        /// Single-node form. It returns 0 on success and -1 if AddChild threw.
        /// </summary>
        public virtual int Insert(AbstractTreeNodeNew node)
        {
            int returnResult = -1;
            try
            {
                AddChild(node);
                returnResult = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnResult;
        }

        /// <summary>
        /// Updates the display name without notifying the tree model and returns the name read back
        /// after the update. If an exception occurs, the requested new_name is returned instead.
        /// </summary>
        public virtual string Rename(string new_name)
        {
            string returnString = new_name;
            try
            {
                UpdateDisplayName(new_name);
                return TreeNodeDetails.DisplayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnString;
        }

        /// <summary>
        /// Non-interactive rename, used by RenameSelectedNodes for each selected node. Nodes whose
        /// NodeType name contains "Parent" are refused. Null, empty or whitespace-only names are
        /// ignored. Unlike the dialog-driven overload, there is no same-name or case-only check and
        /// no group script-variable rename.
        /// </summary>
        public virtual void RenameCurrentNode(string new_name)
        {
            try
            {
                if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    LogError.logger.Debug("Cannot rename parent nodes");
                    return;
                }
                // The old name is captured before UpdateDisplayName so the Rename operation can
                // carry both the new display name and the previous one.
                var oldName = TreeNodeDetails.DisplayName;
                if (string.IsNullOrEmpty(new_name) || string.IsNullOrWhiteSpace(new_name))
                {
                    return;
                }
                UpdateDisplayName(new_name);
                var operation = TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.Rename, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, oldName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates a group named "Groups" under this node and moves the given nodes into it. An
        /// empty list creates nothing. The callers are expected to have detached the nodes from
        /// their old parents already, as GroupSelected does through GetChildByDetach.
        /// </summary>
        public virtual int AddAGroup(List<AbstractTreeNodeNew> childs)
        {
            int returnResult = -1;
            try
            {
                if (childs.Count > 0)
                {
                    TreeGroupType groupType = TreeGroupType.AllGroup;
                    FeatureNominalType nominalMeasureType = FeatureNominalType.Nominal;
                    // The nominal/measured type and the group type are both taken from the first
                    // node only. The other nodes are not checked against it.
                    nominalMeasureType = childs[0].TreeNodeDetails.FeatureNominalType;
                    // Parent and leaf of the same category map to one group type; for example,
                    // PointsLeafNode gives PointGroup. Any NodeType not listed, such as Group,
                    // keeps the default AllGroup.
                    switch (childs[0].TreeNodeDetails.NodeType)
                    {
                        case NodeType.PointCloudsParentNode:
                        case NodeType.PointCloudsLeafNode:
                            groupType = TreeGroupType.PointCloudGroup;
                            break;
                        case NodeType.CADParentNode:
                        case NodeType.CADLeafNode:
                            groupType = TreeGroupType.CADGroup;
                            break;
                        case NodeType.GeneratedPathsParentNode:
                        case NodeType.GeneratedPathsLeafNode:
                            groupType = TreeGroupType.GeneratedPathGroup;
                            break;
                        case NodeType.FeaturesParentNode:
                        case NodeType.FeaturesLeafNode:
                            groupType = TreeGroupType.FeatureGroup;
                            break;
                        case NodeType.PointsParentNode:
                        case NodeType.PointsLeafNode:
                            groupType = TreeGroupType.PointGroup;
                            break;
                        case NodeType.CoordinateFrameParentNode:
                        case NodeType.CoordinateFrameLeafNode:
                            groupType = TreeGroupType.AlignnmentGroup;
                            break;
                        case NodeType.InstrumentParentNode:
                        case NodeType.InstrumentLeafNode:
                            groupType = TreeGroupType.InstrumentGroup;
                            break;
                        case NodeType.MeshParentNode:
                        case NodeType.MeshLeafNode:
                            groupType = TreeGroupType.MeshGroup;
                            break;
                        case NodeType.RelationshipsParentNode:
                        case NodeType.RelationshipsLeafNode:
                            groupType = TreeGroupType.RelationshipGroup;
                            break;
                    }
                    // The group is registered with the script by its internal name and added to
                    // Items before the children are moved into it.
                    Groups group = new Groups("Groups", this, groupType, nominalMeasureType);
                    TreeViewModel.AssignGrouptoScript(group.TreeNodeDetails.InternalName);
                    Items.Add(group);
                    foreach (AbstractTreeNodeNew child in childs)
                    {
                        group.AddChild(child);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnResult;
        }
        /// <summary>
        /// Recreates an empty group from stored tree data. The display name comes from the stored
        /// node, and the group type comes from the stored parent's NodeType. When that parent is
        /// itself a Group, the stored node's own TreeGroupType is used instead. No children are
        /// added here.
        /// </summary>
        public virtual int AddAGroup(TreeDS<TreeNodeDetails> treeDS, bool activeGroup, FeatureNominalType featureNominal = FeatureNominalType.Measured)
        {
            int returnResult = -1;
            try
            {
                NodeType nodeType = treeDS.ParentNode.NodeType;
                TreeGroupType treeGroupType = TreeGroupType.AllGroup;

                switch (nodeType)
                {
                    case NodeType.PointCloudsParentNode:
                    case NodeType.PointCloudsLeafNode:
                        treeGroupType = TreeGroupType.PointCloudGroup;
                        break;
                    case NodeType.CADParentNode:
                    case NodeType.CADLeafNode:
                        treeGroupType = TreeGroupType.CADGroup;
                        break;
                    case NodeType.GeneratedPathsParentNode:
                    case NodeType.GeneratedPathsLeafNode:
                        treeGroupType = TreeGroupType.GeneratedPathGroup;
                        break;
                    case NodeType.FeaturesParentNode:
                    case NodeType.FeaturesLeafNode:
                        treeGroupType = TreeGroupType.FeatureGroup;
                        break;
                    case NodeType.PointsParentNode:
                    case NodeType.PointsLeafNode:
                        treeGroupType = TreeGroupType.PointGroup;
                        break;
                    case NodeType.CoordinateFrameParentNode:
                    case NodeType.CoordinateFrameLeafNode:
                        treeGroupType = TreeGroupType.AlignnmentGroup;
                        break;
                    case NodeType.InstrumentParentNode:
                    case NodeType.InstrumentLeafNode:
                        treeGroupType = TreeGroupType.InstrumentGroup;
                        break;
                    case NodeType.RelationshipsParentNode:
                    case NodeType.RelationshipsLeafNode:
                        treeGroupType = TreeGroupType.RelationshipGroup;
                        break;
                    case NodeType.MeshParentNode:
                    case NodeType.MeshLeafNode:
                        treeGroupType = TreeGroupType.MeshGroup;
                        break;
                    case NodeType.Group:
                        treeGroupType = treeDS.node.TreeGroupType;
                        break;
                }
                Groups group = new Groups(treeDS.node.DisplayName, this, treeGroupType, featureNominal);
                group.TreeNodeDetails.IsActiveGroup = activeGroup;
                TreeViewModel.AssignGrouptoScript(group.TreeNodeDetails.InternalName);
                group.SetUnSetGroupActive(true);   //Always make it active Group. now groups internal node details has this
                Items.Add(group);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnResult;
        }

        /// <summary>
        /// Internal names of the immediate children, in Items order. An item that is not a TreeNode
        /// throws inside the loop, and the names collected up to that point are returned.
        /// </summary>
        public List<string> GetAllInternalNames()
        {
            List<string> childInternalNames = new List<string>();
            try
            {
                foreach (var child in Items)
                {
                    childInternalNames.Add((child as TreeNode).TreeNodeDetails.InternalName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return childInternalNames;
        }

        /// <summary>
        /// Display names of the immediate children, in Items order, with the same partial-result
        /// behaviour as GetAllInternalNames.
        /// </summary>
        public List<string> GetAllDisplayNames()
        {
            List<string> childDisplayNames = new List<string>();
            try
            {
                foreach (var child in Items)
                {
                    childDisplayNames.Add((child as TreeNode).TreeNodeDetails.DisplayName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return childDisplayNames;
        }

        /// <summary>
        /// Returns true only when the selection is non-empty and every selected node has exactly
        /// the given NodeType. An empty selection gives false. The first mismatch returns false
        /// immediately.
        /// </summary>
        public bool CheckIfSelectedBelongToNodeType(NodeType nodeType)
        {
            bool result = false;
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        if ((treeNode as AbstractTreeNodeNew).TreeNodeDetails.NodeType != nodeType)
                        {
                            return false;
                        }
                    }
                    result = true;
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
        /// Calls ShowNode on every node returned by GetParentNodes, whatever its current state or
        /// NodeType. The constructors rely on this.
        /// </summary>
        public virtual void UnhideParentsIfHidden()
        {
            try
            {
                foreach (TreeNode parentNodes in GetParentNodes(this))
                {
                    parentNodes.ShowNode();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true only when the selection is non-empty and every selected node has the given
        /// FeatureNominalType. An empty selection or any mismatch gives false.
        /// </summary>
        public bool CheckIfSelectedAreSameNominalMeasuredType(FeatureNominalType featureNominalType)
        {
            bool result = false;
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        if ((treeNode as AbstractTreeNodeNew).TreeNodeDetails.FeatureNominalType != featureNominalType)
                        {
                            return false;
                        }
                    }
                    result = true;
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
        /// Returns true when exactly one selected node counts as nominal (Nominal or
        /// CADAutoExtracted), at least one is Measured, and every selected node shares this node's
        /// NodeType. For example, {Nominal, Measured, Measured} of one type gives true. {Nominal,
        /// Nominal, Measured} gives false, and so does a lone Nominal node. Other nominal types
        /// count toward neither total and do not cause a failure.
        /// </summary>
        public bool CheckIfSelectedNodesContainOneNomianlAndOthersMeasured()
        {
            bool result = false;
            int nominalCount = 0;
            int measuredCount = 0;
            bool allSMatch = true;
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        FeatureNominalType nominalMeasuredType = (treeNode as AbstractTreeNodeNew).TreeNodeDetails.FeatureNominalType;
                        if (nominalMeasuredType == FeatureNominalType.Nominal || nominalMeasuredType == FeatureNominalType.CADAutoExtracted)
                        {
                            nominalCount++;
                        }
                        else if (nominalMeasuredType == FeatureNominalType.Measured)
                        {
                            measuredCount++;
                        }
                        // The comparison is against the node running the check, which does not
                        // itself have to be in the selection.
                        if (treeNode.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                        {
                            allSMatch = false;
                        }
                    }
                }
                if (nominalCount == 1 && measuredCount > 0 && allSMatch == true)
                {
                    result = true;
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
        /// Returns false when this node is disabled, whatever its children are. Otherwise it
        /// returns true as soon as one immediate child is enabled. A node with no children gives
        /// false.
        /// </summary>
        public bool CheckIfChildIsVisibileOrEnabled()
        {
            bool retVal = false;
            try
            {
                if (TreeNodeDetails.IsNodeEnabled == true)
                {
                    foreach (var child in Items)
                    {
                        if (((child as TreeNode).TreeNodeDetails.IsNodeEnabled) == true)
                        {
                            retVal = true;
                            break;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retVal;
        }

        #endregion

        #region Menu Commands

        /// <summary>
        /// Hides this node and all its descendants and reports them. Unlike Show, the ancestors are
        /// not touched. Handled is set after the try block, so it is set even when an exception was
        /// logged.
        /// </summary>
        protected virtual void Hide(object sender, RoutedEventArgs e)
        {
            try
            {
                var childred = GetAllChildren(this);
                HideNode();
                List<string> show_hide_node_list = new List<string>() { TreeNodeDetails.InternalName };
                foreach (TreeNode children in childred)
                {
                    children.HideNode();
                    show_hide_node_list.Add(children.TreeNodeDetails.InternalName);
                }

                var operation = API.Globals.ClickEventIdentifier.Hide;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, show_hide_node_list));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Shows this node and all its descendants. It also shows every ancestor of a different
        /// NodeType so the node is reachable, but only the node and its descendants go into the
        /// reported list.
        /// </summary>
        protected virtual void Show(object sender, RoutedEventArgs e)
        {
            try
            {
                var childred = GetAllChildren(this);
                ShowNode();
                List<string> show_hide_node_list = new List<string>() { TreeNodeDetails.InternalName };
                foreach (TreeNode children in childred)
                {
                    children.ShowNode();
                    show_hide_node_list.Add(children.TreeNodeDetails.InternalName);
                }
                foreach (TreeNode parentNodes in GetParentNodes(this))
                {
                    if (parentNodes.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                    {
                        parentNodes.ShowNode();
                    }
                }

                var operation = API.Globals.ClickEventIdentifier.Show;
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, show_hide_node_list));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }




        /// <summary>
        /// Dialog-driven rename of this node. Parent-type nodes are refused before the dialog
        /// opens. The dialog is prefilled with the current name, fully selected for overtyping.
        /// </summary>
        protected virtual void RenameCurrentNode(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    LogError.logger.Info("Cannot rename parent nodes");
                    return;
                }
                RenamePopUpDialog dialog = new RenamePopUpDialog();
                dialog.ResponseText = TreeNodeDetails.DisplayName;
                dialog.ResponseTextBox.SelectAll();
                dialog.SetHeadlineText(MeasurePro.Properties.Resources.EnterNewName);
                string new_name = "";
                string old_name = TreeNodeDetails.DisplayName;
                // A cancelled dialog leaves new_name empty, so the empty check below ends the
                // method without renaming.
                if (dialog.ShowDialog() == true)
                {
                    // Every match of Constants.Whitespace is stripped from the entered text before
                    // it is compared or used.
                    new_name = Constants.Whitespace.Replace(dialog.ResponseText, "");
                }
                if (string.IsNullOrEmpty(new_name) || string.IsNullOrWhiteSpace(new_name))
                {
                    return;
                }
                // An identical name is a no-op. A name that differs only in letter case is
                // rejected with a message box, so two names that differ only in case are never
                // produced through this dialog.
                if (string.Equals(old_name, new_name, StringComparison.CurrentCulture))
                {
                    LogError.logger.Info("Old name: " + old_name + ", New Name: " + new_name + " are same.");
                    return;
                }
                else if (string.Equals(old_name, new_name, StringComparison.CurrentCultureIgnoreCase))
                {
                    LogError.logger.Info("Old name: " + old_name + ", New Name: " + new_name + " are same.");
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpMeasureProDoesntSupportSameNameWithDIfferentCasesPleaseRenameAgain, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "RenameCurrentNode");
                    return;
                }
                UpdateDisplayName(new_name);
                // Groups also have their script variable renamed from the old display name to the
                // new one, so script references follow the rename.
                if (TreeNodeDetails.NodeType == NodeType.Group)
                {
                    TreeViewModel.RenameGroupScriptVariable(old_name, new_name);
                }
                var operation = TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.Rename, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, old_name));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Deletion is requested first and applied locally only if the tree model accepts it. A
        /// node with no parent (the root) is never deleted here.
        /// </summary>
        protected virtual void DeleteNodeClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ParentNode != null)
                {
                    List<string> DetalesToDelete = new List<string>() { TreeNodeDetails.InternalName };
                    // For a node whose NodeType name contains "Leaf", its immediate sub-items are
                    // also listed for deletion, since they go with it.
                    if (TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                    {
                        foreach (TreeNode item in this.Items)
                        {
                            DetalesToDelete.Add(item.TreeNodeDetails.InternalName);
                        }
                    }
                    var operation = API.Globals.ClickEventIdentifier.Delete;
                    var result = TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DetalesToDelete));
                    LogError.logger.Info("TreeNodeRightClickHandle Returned: " + result);
                    // Only a result of 0 removes the node from its parent and from the selection.
                    // Any other result leaves the tree unchanged, but the selection is still
                    // cleared below.
                    if (result == 0)
                    {
                        (ParentNode as AbstractTreeNodeNew).Delete(this);
                        TreeViewModel.SelectedNodes.Remove(this);
                        // After a coordinate-frame leaf is removed, the parent, cast to
                        // CoordinateFrameNode, makes its last remaining frame active.
                        if (TreeNodeDetails.NodeType == NodeType.CoordinateFrameLeafNode)
                        {
                            (ParentNode as CoordinateFrameNode).MakeLastFrameActiveAfterFrameDeletion();
                        }
                    }
                    TreeViewModel.ClearSelectedItems();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Requests an export of this node alone. Its own internal name is the only entry in the
        /// list.
        /// </summary>
        protected virtual void ExportNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                var operation = API.Globals.ClickEventIdentifier.ExportData;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string>() { TreeNodeDetails.InternalName }));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks the tree model to delete this node's whole subtree. Confirmation is asked only when
        /// there is more than one child, so zero or one child proceeds without a prompt. Only a No
        /// answer stops the operation. This method does not remove any local items itself.
        /// </summary>
        protected virtual void ClearAllNodes(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Items.Count > 1)
                {
                    var result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ClearAllNodes");
                    if (result == MessageBoxResult.No)
                    {
                        return;
                    }
                }

                List<string> DeteilesToDelete = new List<string>() { TreeNodeDetails.InternalName };
                var operation = API.Globals.ClickEventIdentifier.Delete;

                var currentDescendents = GetAllChildren(this);
                // The list holds this node, every descendant and, for each leaf-typed descendant,
                // its immediate sub-items as well.
                foreach (TreeNode childNode in currentDescendents)
                {
                    DeteilesToDelete.Add(childNode.TreeNodeDetails.InternalName);
                    if (childNode.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                    {
                        foreach (TreeNode item in childNode.Items)
                        {
                            DeteilesToDelete.Add(item.TreeNodeDetails.InternalName);
                        }
                    }
                }
                var result1 = TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToDelete));
                // Both MP_TASK_SUCCESS and MP_TASK_STARTED count as acceptable. Any other code is
                // only logged as a warning.
                if (result1 != ErrorCode.MP_TASK_SUCCESS && result1 != ErrorCode.MP_TASK_STARTED)
                {
                    LogError.logger.Warn("TreeNodeRightClickHandle Returned: " + result1);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Builds a map from NodeType to internal names and sends it with the useActiveReport flag
        /// as a two-element List&lt;object&gt;. With addAll true, every descendant is grouped by
        /// its own type and this node itself is left out. For example, two FeaturesLeafNode
        /// descendants a and b plus a PointsLeafNode c give {FeaturesLeafNode: [a, b],
        /// PointsLeafNode: [c]}. With addAll false, the map holds only this node.
        /// </summary>
        protected virtual void AddToReport(RoutedEventArgs e, bool useActiveReport, bool addAll = false)
        {
            try
            {
                Dictionary<NodeType, List<string>> detailesToAdd = new Dictionary<NodeType, List<string>>();
                if (addAll == true)
                {
                    var currentDescendents = GetAllChildren(this);
                    foreach (TreeNode item in currentDescendents)
                    {
                        if (detailesToAdd.ContainsKey(item.TreeNodeDetails.NodeType))
                        {
                            detailesToAdd[item.TreeNodeDetails.NodeType].Add(item.TreeNodeDetails.InternalName);
                        }
                        else
                        {
                            detailesToAdd.Add(item.TreeNodeDetails.NodeType, new List<string>() { item.TreeNodeDetails.InternalName });
                        }
                    }
                }
                else
                {
                    detailesToAdd[TreeNodeDetails.NodeType] = new List<string>(1) { TreeNodeDetails.InternalName };
                }
                var operation = API.Globals.ClickEventIdentifier.AddToReport;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<object>() { detailesToAdd, useActiveReport }));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Moves the selected nodes into a new group. Each loop pass removes exactly one node from
        /// SelectedNodes, so the loop ends once the selection is empty. The tree is saved after
        /// grouping.
        /// </summary>
        protected virtual void GroupSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<AbstractTreeNodeNew> childs = new List<AbstractTreeNodeNew>();
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode selectedNode = TreeViewModel.SelectedNodes.First();
                    // A non-parent node whose parent has the same NodeType, for example a
                    // FeaturesLeafNode nested under a FeaturesLeafNode, is refused. It is logged
                    // and dropped from the selection without being moved.
                    if (!selectedNode.TreeNodeDetails.NodeType.ToString().Contains("Parent") && selectedNode.ParentNode != null && selectedNode.TreeNodeDetails.NodeType == selectedNode.ParentNode.TreeNodeDetails.NodeType)
                    {
                        LogError.logger.Warn("This Node Cannot Be used to Group. Selected Node Name: " + selectedNode.TreeNodeDetails.DisplayName + ". Selected Node Type: " + selectedNode.TreeNodeDetails.NodeType.ToString() + ". Selected Parent Node Name: " + selectedNode.ParentNode.TreeNodeDetails.DisplayName + ". Selected Parent Node Type: " + selectedNode.ParentNode.TreeNodeDetails.NodeType.ToString());
                        TreeViewModel.SelectedNodes.Remove(selectedNode);
                    }
                    else
                    {
                        // An accepted node is deselected, detached from its current parent by
                        // internal name, and collected for the new group.
                        selectedNode.SetUnSetSelected(false);
                        TreeNode node = (selectedNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(selectedNode.TreeNodeDetails.InternalName);
                        if (node != null)
                        {
                            childs.Add(node as AbstractTreeNodeNew);
                        }
                        TreeViewModel.SelectedNodes.Remove(selectedNode);
                    }
                }
                // The group is created inside this node when it is a parent-type node or a Group.
                // Otherwise it is created inside this node's parent, so grouping from a leaf puts
                // the group beside that leaf.
                if (TreeNodeDetails.NodeType.ToString().Contains("Parent") || TreeNodeDetails.NodeType == NodeType.Group)
                {
                    AddAGroup(childs);
                }
                else
                {
                    if (ParentNode != null)
                    {
                        (ParentNode as AbstractTreeNodeNew).AddAGroup(childs);
                    }
                }
                TreeViewModel.ClearSelectedItems();
                TreeViewModel.SaveTreeDetails();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Deletes every selected node locally, then sends one Delete operation listing them.
        /// Unlike DeleteNodeClick, the local removal happens before notification and the result is
        /// not checked. Confirmation is asked only when more than one node is selected.
        /// </summary>
        protected virtual void DeleteSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    var result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "DeleteSelected");
                    if (result == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                // The list starts with the right-clicked node's internal name, even though that
                // node is deleted only if it is also selected.
                List<string> DeteilesToDelete = new List<string>() { TreeNodeDetails.InternalName };
                var operation = API.Globals.ClickEventIdentifier.Delete;
                NodeType nodeType = NodeType.None;
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    // The node type is re-read from the first element on every pass while nodes
                    // are taken from the end, so it ends up as the type of the first selected
                    // node. For example, with selection [A(Features), B(Points)], the first pass
                    // removes B and the second removes A, and both passes read Features.
                    nodeType = TreeViewModel.SelectedNodes[0].TreeNodeDetails.NodeType;
                    TreeNode selectedNode = TreeViewModel.SelectedNodes.Last();
                    TreeViewModel.SelectedNodes.Remove(selectedNode);
                    selectedNode.SetUnSetSelected(false);
                    // A selected node without a parent is dropped from the selection but neither
                    // deleted nor listed.
                    if (selectedNode.ParentNode != null)
                    {
                        (selectedNode.ParentNode as AbstractTreeNodeNew).Delete(selectedNode);
                        DeteilesToDelete.Add(selectedNode.TreeNodeDetails.InternalName);
                        if (selectedNode.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                        {
                            foreach (TreeNode item in selectedNode.Items)
                            {
                                DeteilesToDelete.Add(item.TreeNodeDetails.InternalName);
                            }
                        }
                    }
                    selectedNode = null;
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(nodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToDelete));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Opens one rename dialog and applies the whitespace-stripped result to every selected
        /// node through RenameCurrentNode(string). Every selected node receives the same name.
        /// Parent-type nodes are skipped, and a cancelled dialog gives an empty name, which each
        /// node ignores.
        /// </summary>
        protected virtual void RenameSelectedNodes(object sender, RoutedEventArgs e)
        {
            try
            {
                RenamePopUpDialog dialog = new RenamePopUpDialog();
                dialog.ResponseText = TreeNodeDetails.DisplayName;
                dialog.SetHeadlineText(MeasurePro.Properties.Resources.EnterNewName);
                string new_name = "";
                string old_name = TreeNodeDetails.DisplayName;
                if (dialog.ShowDialog() == true)
                {
                    new_name = Constants.Whitespace.Replace(dialog.ResponseText, "");
                }
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    (selectedNode as AbstractTreeNodeNew).RenameCurrentNode(new_name);
                }
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Requests an export of this node and all its descendants in one operation.
        /// </summary>
        protected virtual void ExportAllNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>() { TreeNodeDetails.InternalName };
                var currentDescendents = GetAllChildren(this);
                var operation = API.Globals.ClickEventIdentifier.ExportData;
                foreach (var children in currentDescendents)
                {
                    DeteilesToExport.Add(children.TreeNodeDetails.InternalName);
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Exports only the selected nodes. The right-clicked node is included only if it is
        /// selected, and its NodeType and names still label the operation.
        /// </summary>
        protected virtual void ExportAllSelectedNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>();
                var operation = API.Globals.ClickEventIdentifier.ExportData;
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    DeteilesToExport.Add(selectedNode.TreeNodeDetails.InternalName);
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern as the selected-node export, tagged BatchSinglePointMeasurementLD. The list
        /// holds every selected node's internal name, with no type filtering.
        /// </summary>
        protected virtual void LDBatchSinglePointMeasurementSelectedNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>();
                var operation = API.Globals.ClickEventIdentifier.BatchSinglePointMeasurementLD;
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    DeteilesToExport.Add(selectedNode.TreeNodeDetails.InternalName);
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern, tagged BatchSinglePointMeasurementLT.
        /// </summary>
        protected virtual void LTBatchSinglePointMeasurementSelectedNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>();
                var operation = API.Globals.ClickEventIdentifier.BatchSinglePointMeasurementLT;
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    DeteilesToExport.Add(selectedNode.TreeNodeDetails.InternalName);
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same pattern, tagged with the generic BatchSinglePointMeasurement identifier.
        /// </summary>
        protected virtual void BatchSinglePointMeasurementSelectedNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>();
                var operation = API.Globals.ClickEventIdentifier.BatchSinglePointMeasurement;
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    DeteilesToExport.Add(selectedNode.TreeNodeDetails.InternalName);
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only selected points nodes (PointsLeafNode or PointsParentNode) get InstrumentType
        /// LaserTracker and are listed; other selected nodes are ignored. After the operation is
        /// sent, the right-clicked node's own InstrumentType is set too, whatever its type.
        /// </summary>
        protected void SetAsLaserTrackerPointSelectedNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>();
                var operation = API.Globals.ClickEventIdentifier.LTSetAsLaserTrackerPoint;
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    if (selectedNode.TreeNodeDetails.NodeType == NodeType.PointsLeafNode || selectedNode.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                    {
                        selectedNode.TreeNodeDetails.InstrumentType = InstrumentType.LaserTracker;
                        DeteilesToExport.Add(selectedNode.TreeNodeDetails.InternalName);
                    }
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
                TreeNodeDetails.InstrumentType = InstrumentType.LaserTracker;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same as the laser-tracker variant but sets InstrumentType.LADAR on the selected points
        /// nodes and on the right-clicked node.
        /// </summary>
        protected void SetAsLaserRadarPointSelectedNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToExport = new List<string>();
                var operation = API.Globals.ClickEventIdentifier.LRSetAsLaserRadarPoint;
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    if (selectedNode.TreeNodeDetails.NodeType == NodeType.PointsLeafNode || selectedNode.TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                    {
                        selectedNode.TreeNodeDetails.InstrumentType = InstrumentType.LADAR;
                        DeteilesToExport.Add(selectedNode.TreeNodeDetails.InternalName);
                    }
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToExport));
                TreeNodeDetails.InstrumentType = InstrumentType.LADAR;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Hides each selected node and the right-clicked node itself. Descendants and ancestors
        /// are not changed. The right-clicked node's name heads the list and appears again if it is
        /// also selected.
        /// </summary>
        protected virtual void HideSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToHide = new List<string>() { TreeNodeDetails.InternalName };
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    selectedNode.HideNode();
                    DeteilesToHide.Add(selectedNode.TreeNodeDetails.InternalName);
                }
                HideNode();

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.Hide, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToHide));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Shows each selected node and its ancestors. The right-clicked node's name heads the
        /// list, but ShowNode is not called on it unless it is also selected.
        /// </summary>
        protected virtual void ShowSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToShow = new List<string>() { TreeNodeDetails.InternalName };
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    selectedNode.ShowNode();
                    DeteilesToShow.Add(selectedNode.TreeNodeDetails.InternalName);
                    // GetParentNodes is called with the selected node as argument,
                    // and every ancestor it returns is both shown and added to the list. An
                    // ancestor shared by several selected nodes can appear in the list more than
                    // once.
                    foreach (var parentNodes in selectedNode.GetParentNodes(selectedNode))
                    {
                        parentNodes.ShowNode();
                        DeteilesToShow.Add(parentNodes.TreeNodeDetails.InternalName);
                    }
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.Show, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToShow));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Groups the selected nodes by NodeType into the same map shape AddToReport uses, then
        /// sends it with useActiveReport. The selection menu passes true for the active report and
        /// false to ask for a new one.
        /// </summary>
        protected virtual void AddSelectedToReport(RoutedEventArgs e, bool useActiveReport = true)
        {
            try
            {
                Dictionary<NodeType, List<string>> detailesToAdd = new Dictionary<NodeType, List<string>>();
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    if (detailesToAdd.ContainsKey(selectedNode.TreeNodeDetails.NodeType))
                    {
                        detailesToAdd[selectedNode.TreeNodeDetails.NodeType].Add(selectedNode.TreeNodeDetails.InternalName);
                    }
                    else
                    {
                        detailesToAdd.Add(selectedNode.TreeNodeDetails.NodeType, new List<string>() { selectedNode.TreeNodeDetails.InternalName });
                    }
                }
                var operation = API.Globals.ClickEventIdentifier.AddToReport;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<object>() { detailesToAdd, useActiveReport }));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Marks every descendant Measured, refreshes each icon, and reports this node plus the
        /// descendants. With no descendants, it returns before sending anything or changing this
        /// node, and that early return also skips setting e.Handled. This node's own type is
        /// updated only after the operation is sent.
        /// </summary>
        protected virtual void SetAsMeasuredList(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToSet = new List<string>() { TreeNodeDetails.InternalName };
                var currentDescendents = GetAllChildren(this);
                if (currentDescendents.Count < 1)
                {
                    return;
                }
                foreach (var childNode in currentDescendents)
                {
                    DeteilesToSet.Add(childNode.TreeNodeDetails.InternalName);
                    childNode.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Measured;
                    childNode.UpdateImageAfterNominalMeasuredTypeChange();
                }
                var operation = API.Globals.ClickEventIdentifier.SetAsMeasuredFeature;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToSet));
                TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Measured;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of SetAsMeasuredList that marks this node and all descendants Nominal, with the
        /// same early return when there are no descendants.
        /// </summary>
        protected virtual void SetAsNominalList(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToSet = new List<string>() { TreeNodeDetails.InternalName };
                var currentDescendents = GetAllChildren(this);
                if (currentDescendents.Count < 1)
                {
                    return;
                }
                foreach (var childNode in currentDescendents)
                {
                    DeteilesToSet.Add(childNode.TreeNodeDetails.InternalName);
                    childNode.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Nominal;
                    childNode.UpdateImageAfterNominalMeasuredTypeChange();
                }
                var operation = API.Globals.ClickEventIdentifier.SetAsNominalFeature;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToSet));
                TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Nominal;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only selected PointsLeafNode or FeaturesLeafNode nodes that are currently Nominal switch
        /// to Measured. CADAutoExtracted and other types stay unchanged. The operation is sent even
        /// when no node qualified and the list is empty.
        /// </summary>
        protected virtual void SetAsMeasuredSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToSet = new List<string>();
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    if (selectedNode.TreeNodeDetails.NodeType == NodeType.PointsLeafNode || selectedNode.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                    {
                        if (selectedNode.TreeNodeDetails.FeatureNominalType == API.Globals.FeatureNominalType.Nominal)
                        {
                            DeteilesToSet.Add(selectedNode.TreeNodeDetails.InternalName);
                            selectedNode.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Measured;
                            selectedNode.UpdateImageAfterNominalMeasuredTypeChange();
                        }
                    }
                }
                var operation = API.Globals.ClickEventIdentifier.SetAsMeasuredFeature;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToSet));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Any selected PointsLeafNode switches to Nominal whatever its current type. A
        /// FeaturesLeafNode switches only if it is currently Measured. The operation is sent even
        /// when the list is empty.
        /// </summary>
        protected virtual void SetAsNominalSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToSet = new List<string>();
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    if (selectedNode.TreeNodeDetails.NodeType == NodeType.PointsLeafNode || (selectedNode.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode && selectedNode.TreeNodeDetails.FeatureNominalType == API.Globals.FeatureNominalType.Measured))
                    {
                        DeteilesToSet.Add(selectedNode.TreeNodeDetails.InternalName);
                        selectedNode.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Nominal;
                        selectedNode.UpdateImageAfterNominalMeasuredTypeChange();
                    }
                }
                var operation = API.Globals.ClickEventIdentifier.SetAsNominalFeature;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, operation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToSet));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Menu wrapper around the parameterless Sort, which reorders this node's children.
        /// </summary>
        protected virtual void Sort(object sender, RoutedEventArgs e)
        {
            try
            {
                Sort();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Asks the tree model to fit the view to this node. There is no name list; only this
        /// node's type and names are sent.
        /// </summary>
        protected virtual void FitViewThisSegment(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.FitViewThisNode, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }



        /// <summary>
        /// Requests an export of this node in HSF CAD format through the tree model.
        /// </summary>
        protected virtual void ExportCADToHSF_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExportDataToHSFCADFormat, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sets the annotation flag on this node and all descendants, reports them, and then lets
        /// ChangeSectionNodeAnnotationVisibility update the parent's flag when all its content now
        /// agrees.
        /// </summary>
        protected virtual void ShowHideAnnotation(RoutedEventArgs e, bool showOrHide)
        {
            try
            {
                List<string> showHideChangeList = new List<string>() { TreeNodeDetails.InternalName };
                TreeNodeDetails.IsAnnotationVisible = showOrHide;
                var currentDescendents = GetAllChildren(this);
                foreach (TreeNode childNode in currentDescendents)
                {
                    showHideChangeList.Add(childNode.TreeNodeDetails.InternalName);
                    childNode.TreeNodeDetails.IsAnnotationVisible = showOrHide;
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, (showOrHide == true ? API.Globals.ClickEventIdentifier.AnnotationVisibilityOn : API.Globals.ClickEventIdentifier.AnnotationVisibilityOff), TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, showHideChangeList));
                ChangeSectionNodeAnnotationVisibility();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sets the annotation flag on the descendants only. With no descendants, it returns with
        /// nothing changed and e.Handled unset. This node's own flag is set after the operation is
        /// sent, and the parent is not updated.
        /// </summary>
        protected virtual void ShowHideAnnotationAll(RoutedEventArgs e, bool showOrHide)
        {
            try
            {
                List<string> showHideChangeList = new List<string>() { TreeNodeDetails.InternalName };
                var currentDescendents = GetAllChildren(this);
                if (currentDescendents.Count < 1)
                {
                    return;
                }
                foreach (var childNode in currentDescendents)
                {
                    showHideChangeList.Add(childNode.TreeNodeDetails.InternalName);
                    childNode.TreeNodeDetails.IsAnnotationVisible = showOrHide;
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, (showOrHide == true ? API.Globals.ClickEventIdentifier.AnnotationVisibilityOn : API.Globals.ClickEventIdentifier.AnnotationVisibilityOff), TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, showHideChangeList));
                TreeNodeDetails.IsAnnotationVisible = showOrHide;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Applies the flag to each selected node and all of its descendants. When selected nodes
        /// overlap, the same name can be listed more than once. The right-clicked node's name heads
        /// the list, but its flag changes only if it is selected.
        /// </summary>
        protected virtual void ShowHideSelectedAnnotations(RoutedEventArgs e, bool showOrHide)
        {
            try
            {
                List<string> showHideChangeList = new List<string>() { TreeNodeDetails.InternalName };
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    selectedNode.TreeNodeDetails.IsAnnotationVisible = showOrHide;
                    showHideChangeList.Add(selectedNode.TreeNodeDetails.InternalName);
                    var currentDescendents = GetAllChildren(selectedNode);
                    foreach (TreeNode childNode in currentDescendents)
                    {
                        childNode.TreeNodeDetails.IsAnnotationVisible = showOrHide;
                        showHideChangeList.Add(childNode.TreeNodeDetails.InternalName);
                    }
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, (showOrHide == true ? API.Globals.ClickEventIdentifier.AnnotationVisibilityOn : API.Globals.ClickEventIdentifier.AnnotationVisibilityOff), TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, showHideChangeList));
                ChangeSectionNodeAnnotationVisibility();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Keeps a section's annotation flag in step with its content. The section is the parent,
        /// or the grandparent when the parent is a FeaturesLeafNode or PointsLeafNode. If every
        /// descendant of the section carries the same flag as this node, this node's value is
        /// written to its immediate ParentNode. Any mismatch returns with no change. For example,
        /// hiding the last visible child's annotation hides the parent's too.
        /// </summary>
        private void ChangeSectionNodeAnnotationVisibility()
        {
            try
            {
                bool setVal = TreeNodeDetails.IsAnnotationVisible;
                var sectionNode = ParentNode; //Parent Node is section node
                if (ParentNode.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode || ParentNode.TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                {
                    sectionNode = ParentNode.ParentNode;
                }

                var children = GetAllChildren(sectionNode);
                foreach (var child in children)
                {
                    if (child.TreeNodeDetails.IsAnnotationVisible != setVal)
                    {
                        return;
                    }
                }

                ParentNode.TreeNodeDetails.IsAnnotationVisible = TreeNodeDetails.IsAnnotationVisible;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the tree model to open annotation property editing for this node.
        /// </summary>
        protected virtual void EditAnnotation(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.EditAnnotationProperties, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Requests a duplicate of this node. The second list entry is the parent group's display
        /// name when the node sits directly in a Group, otherwise an empty string.
        /// </summary>
        protected virtual void CreateADuplicateNode(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> nodeDetails = new List<string>() { TreeNodeDetails.InternalName };
                if (ParentNode.TreeNodeDetails.NodeType == NodeType.Group)
                {
                    nodeDetails.Add(ParentNode.TreeNodeDetails.DisplayName);
                }
                else
                {
                    nodeDetails.Add("");
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.CreateADuplicateNode, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, nodeDetails));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Requests a new device position for this node alone, with a one-entry name list.
        /// </summary>
        protected virtual void ReassignNewDevicePosition(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> nodeDetails = new List<string>() { TreeNodeDetails.InternalName };
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AssignNewDP, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, nodeDetails));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Requests a new device position for the right-clicked node and every selected node in one
        /// operation. The right-clicked node's name is listed twice if it is also selected.
        /// </summary>
        protected virtual void ReassignNewDevicePositionForSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> DeteilesToHide = new List<string>() { TreeNodeDetails.InternalName };
                foreach (var selectedNode in TreeViewModel.SelectedNodes)
                {
                    DeteilesToHide.Add(selectedNode.TreeNodeDetails.InternalName);
                }

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AssignNewDP, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, DeteilesToHide));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        #endregion Menu Commands
    }
}
