/*
 * Node for generated LADAR paths that serves as both a section parent and its leaves. The
 * two-argument constructor makes a GeneratedPathsParentNode, and CreateNew adds children of the
 * same class typed GeneratedPathsLeafNode. Right-click picks one of three menus by selection count
 * and node type. Menu entries, double clicks and shortcuts become operation handles sent to
 * TreeViewModel.TreeNodeRightClickHandle. Scan requests carry lists of internal names, taken
 * either from a parent's enabled children or from the leaves in the shared selection.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasurePro.ViewModels
{
    [Serializable]
    public class LADARGeneratedPathNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Holds the display name passed to a constructor until SetDisplayNamePrefix overwrites it.
        /// </summary>
        private string displayNamePrefix;

        /// <summary>
        /// The default type is the parent node, whereas CreateNew makes leaves.
        /// </summary>
        public LADARGeneratedPathNode(string displayName, MeasurePro.Models.TreeNode parentNode) :
            base(displayName, parentNode, API.Globals.NodeType.GeneratedPathsParentNode)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (System.Exception E)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + E.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Lets the caller choose the type without giving an internal name.
        /// </summary>
        public LADARGeneratedPathNode(string displayName, MeasurePro.Models.TreeNode parentNode, API.Globals.NodeType nodeType) :
            base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (System.Exception E)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + E.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// The only constructor that forwards an internal name; CreateNew uses it.
        /// </summary>
        public LADARGeneratedPathNode(string displayName, string internalName, MeasurePro.Models.TreeNode parentNode, API.Globals.NodeType nodeType) :
            base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (System.Exception E)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + E.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Leaf menu, rebuilt on each right click. Items are added in a different order than they
        /// are built: Show or Hide, Fit view, Delete, Rename, Scan, Export data. If a step throws,
        /// the items added so far are still returned.
        /// </summary>
        protected override System.Windows.Controls.ContextMenu PopulateContextMenu()
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();


            try
            {
                /* SHOW or HIDE */
                System.Windows.Controls.MenuItem showNodeOption = new System.Windows.Controls.MenuItem();
                showNodeOption.Header = Properties.Resources.Show;
                // A disabled leaf offers Show and an enabled leaf offers Hide, through the same
                // item.
                if (!this.TreeNodeDetails.IsNodeEnabled)
                    showNodeOption.Click += Show;
                /* Toggle - somehow when i click on the context menu option, it seems to hide first and then show, 
             * so if the node is highlighted, it remains -- added isNodeEnabled to mitigate this*/
                else
                {
                    showNodeOption.Header = Properties.Resources.Hide;
                    showNodeOption.Click += Hide;
                }
                /* FitView  */
                System.Windows.Controls.MenuItem fitViewOption = new System.Windows.Controls.MenuItem();
                fitViewOption.Header = Properties.Resources.FitView;
                fitViewOption.Click += FitViewThisSegment;

                System.Windows.Controls.MenuItem startScanOption = new System.Windows.Controls.MenuItem();
                startScanOption.Header = Properties.Resources.Scan;
                // Scan sends ScanLadarPath for this leaf only.
                startScanOption.Click += StartScanClick;

                System.Windows.Controls.MenuItem deleteNodeOption = new System.Windows.Controls.MenuItem();
                deleteNodeOption.Header = Properties.Resources.Delete;
                deleteNodeOption.Click += DeleteNodeClick;

                System.Windows.Controls.MenuItem renameNodeOption = new System.Windows.Controls.MenuItem();
                renameNodeOption.Header = Properties.Resources.Rename;
                renameNodeOption.Click += RenameCurrentNode;

                System.Windows.Controls.MenuItem exportNodeDataOption = new System.Windows.Controls.MenuItem();
                exportNodeDataOption.Header = Properties.Resources.TreeExportData;
                exportNodeDataOption.Click += ExportNodeData;

                contextMenu.Items.Add(showNodeOption);
                contextMenu.Items.Add(fitViewOption);
                contextMenu.Items.Add(deleteNodeOption);
                contextMenu.Items.Add(renameNodeOption);
                contextMenu.Items.Add(startScanOption);
                contextMenu.Items.Add(exportNodeDataOption);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


            return contextMenu;
        }

        /// <summary>
        /// Parent menu with Show all or Hide all, Fit view, Clear all, Export all, and Scan all
        /// when the child check passes. If a step throws midway, the items added so far are still
        /// returned.
        /// </summary>
        protected override System.Windows.Controls.ContextMenu PopulateContextMenuForSection()
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            try
            {
                /* SHOW or HIDE */
                System.Windows.Controls.MenuItem showNodeOption = new System.Windows.Controls.MenuItem();
                showNodeOption.Header = Properties.Resources.TreeShowAll;
                // The parent's own IsNodeEnabled decides between Show all and Hide all; the
                // children's states play no part here.
                if (!this.TreeNodeDetails.IsNodeEnabled)
                    showNodeOption.Click += Show;
                else
                {
                    showNodeOption.Header = Properties.Resources.TreeHideAll;
                    showNodeOption.Click += Hide;
                }

                System.Windows.Controls.MenuItem fitViewOption = new System.Windows.Controls.MenuItem();
                fitViewOption.Header = Properties.Resources.FitView;
                fitViewOption.Click += FitViewThisSegment;

                System.Windows.Controls.MenuItem clearAllOption = new System.Windows.Controls.MenuItem();
                clearAllOption.Header = Properties.Resources.ClearAll;
                clearAllOption.Click += ClearAllNodes;

                System.Windows.Controls.MenuItem exportAllNodeDataOption = new System.Windows.Controls.MenuItem();
                exportAllNodeDataOption.Header = Properties.Resources.TreeExportAll;
                exportAllNodeDataOption.Click += ExportAllNodeData;

                System.Windows.Controls.MenuItem startAllScanOption = new System.Windows.Controls.MenuItem();
                startAllScanOption.Header = Properties.Resources.TreeScanAll;
                startAllScanOption.Click += StartAllScanClick;

                contextMenu.Items.Add(showNodeOption);
                contextMenu.Items.Add(fitViewOption);
                contextMenu.Items.Add(clearAllOption);
                contextMenu.Items.Add(exportAllNodeDataOption);


                // Scan all is offered only when CheckIfChildIsVisibileOrEnabled returns true;
                // otherwise the menu has four entries.
                if (CheckIfChildIsVisibileOrEnabled())
                    contextMenu.Items.Add(startAllScanOption);

            }

            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return contextMenu;
        }

        /// <summary>
        /// Extends the inherited selection menu by appending Rename selected and Scan all, so the
        /// base items stay first.
        /// </summary>
        public override System.Windows.Controls.ContextMenu PopulateContextMenuForSelected()
        {
            System.Windows.Controls.ContextMenu contextMenu = base.PopulateContextMenuForSelected();

            try
            {
                System.Windows.Controls.MenuItem renameSelectedOption = new System.Windows.Controls.MenuItem();
                renameSelectedOption.Header = Properties.Resources.TreeRenameSelected;
                renameSelectedOption.Click += RenameSelectedNodes;

                System.Windows.Controls.MenuItem startAllScanOption = new System.Windows.Controls.MenuItem();
                startAllScanOption.Header = Properties.Resources.TreeScanAll;
                // This Scan all acts on the shared selection rather than on this node's children.
                startAllScanOption.Click += StartAllSelectedScanClick;

                contextMenu.Items.Add(renameSelectedOption);
                contextMenu.Items.Add(startAllScanOption);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return contextMenu;
        }

        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;
        }

        /// <summary>
        /// Each new child is a GeneratedPathsLeafNode under this node. The method returns the
        /// child's internal name, or an empty string if construction or adding throws.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string nodeKey = string.Empty;
            try
            {
                LADARGeneratedPathNode detailsNode = new LADARGeneratedPathNode(display_name, internalName, this, API.Globals.NodeType.GeneratedPathsLeafNode);
                this.Items.Add(detailsNode);
                // Read back from the created node, so the caller gets the internal name the node
                // holds rather than the argument.
                nodeKey = detailsNode.TreeNodeDetails.InternalName;
            }
            catch (System.Exception E)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + E.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
            return nodeKey;
        }

        #region events handling

        // NEW EVENT HANDLERS/////////////////////////////////

        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Bubbling guard: only the tree item nearest the clicked element reacts.
                if (this != TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as System.Windows.DependencyObject)) return;

                // The selection menu is used when more than one node is selected. Otherwise the
                // menu is chosen by type, and a node of any other type keeps its previous
                // ContextMenu.
                if (TreeViewModel.SelectedNodes.Count > 1)
                    this.ContextMenu = PopulateContextMenuForSelected();
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsParentNode)
                    this.ContextMenu = PopulateContextMenuForSection();
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsLeafNode)
                    this.ContextMenu = PopulateContextMenu();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                if (this != TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as System.Windows.DependencyObject)) return;

                if (e.Key == System.Windows.Input.Key.F2) //enable renaming through F2
                {
                    // F2 renames only an enabled node.
                    if (this.TreeNodeDetails.IsNodeEnabled)
                    {
                        RenameCurrentNode(this, e);

                        e.Handled = true;
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Delete && System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Shift))
                {
                    // With more than one node selected, Shift+Delete removes the whole selection
                    // through the inherited DeleteSelected. With one or none selected, it acts on
                    // this node alone: a parent-type node has its children cleared, and any other
                    // node deletes itself.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        if (this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                            ClearAllNodes(this, e);
                        else DeleteNodeClick(this, e);

                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /* EXPLICIT EVENT HANDLERS */
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            // Only forwards to the base handler; anything it throws is logged and not rethrown.
            try
            {
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Double-clicking the parent expands or collapses all children depending on
                // IsCollapsed, and returns without marking the event handled.
                if (TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsParentNode)
                {
                    if (TreeNodeDetails.IsCollapsed)
                        ExpandAll();
                    else CollapseAll();
                    return;
                }

                // On a leaf, only an enabled node sends PathDetail; double-clicking a disabled
                // leaf does nothing here.
                if (this.TreeNodeDetails.IsNodeEnabled)
                {
                    e.Handled = true;
                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                        this.TreeNodeDetails.NodeType,
                        API.Globals.ClickEventIdentifier.PathDetail,
                        TreeNodeDetails.InternalName,
                        TreeNodeDetails.DisplayName));
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Scans one leaf; e.Handled is set even when sending fails and the failure is logged.
        /// </summary>
        private void StartScanClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                this.TreeNodeDetails.NodeType,
                API.Globals.ClickEventIdentifier.ScanLadarPath,
                TreeNodeDetails.InternalName,
                TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scans every enabled child of this node in one request.
        /// </summary>
        private void StartAllScanClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The list starts with this node's own internal name, then appends each enabled
                // child's name. With children A (enabled), B (disabled) and C (enabled) under
                // parent P, the list is [P, A, C]; with no enabled children it is just [P].
                List<string> deleteItems = new List<string> { TreeNodeDetails.InternalName };
                foreach (Models.TreeNode child in this.Items)
                {
                    if (child.TreeNodeDetails.IsNodeEnabled)
                        deleteItems.Add(child.TreeNodeDetails.InternalName);
                }
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                    this.TreeNodeDetails.NodeType,
                    API.Globals.ClickEventIdentifier.ScanAllLadarPath,
                    TreeNodeDetails.InternalName,
                    TreeNodeDetails.DisplayName,
                    deleteItems));
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Scans the leaves in the shared selection, emptying the selection as it goes.
        /// </summary>
        private void StartAllSelectedScanClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                List<string> deleteItems = new List<string>();

                // This empties the selection from the front. Only leaf nodes are collected, by
                // internal name; other selected types are dropped without a scan.
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    Models.TreeNode selectedNode = TreeViewModel.SelectedNodes.First();
                    if (selectedNode.TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsLeafNode)
                        deleteItems.Add(((AbstractTreeNodeNew)selectedNode).TreeNodeDetails.InternalName);

                    TreeViewModel.SelectedNodes.Remove(selectedNode);
                }

                // Unlike StartAllScanClick, the list holds only the selected leaves' names, with
                // no leading parent name and no enabled check. A selection of [leaf A, parent P,
                // leaf B] gives [A, B]. The handle's type and names are still those of the node
                // whose menu was opened.
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                    this.TreeNodeDetails.NodeType,
                    API.Globals.ClickEventIdentifier.ScanAllLadarPath,
                    TreeNodeDetails.InternalName,
                    TreeNodeDetails.DisplayName,
                    deleteItems));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        #endregion
    }
}
