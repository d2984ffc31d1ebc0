/*
 * Tree node for CAD contour path details, built as a WPF tree item whose right-click menus, key
 * presses and clicks become operation handles sent to TreeViewModel.TreeNodeRightClickHandle. Each
 * handle carries the node type, an event identifier, and this node's internal and display names.
 * It often also carries the parent's display name as payload, so the receiving model locates a
 * leaf by its parent plus its own name. Deletion first notifies the model, then detaches the node
 * from its parent through Delete, then clears the shared selection. CreateNew adds leaf children
 * of this same class under a node.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MeasurePro.ViewModels
{
    [Serializable]
    public class CADContourPathDetailsNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Holds the display name passed to a constructor until SetDisplayNamePrefix overwrites it;
        /// nothing in this class reads it back.
        /// </summary>
        private string displayNamePrefix;
        /// <summary>
        /// Highlight state that is flipped on every left click and sent with the highlight event;
        /// only the constructor taking showOrHide sets a starting value, and the other two leave it
        /// false.
        /// </summary>
        private bool ToggleShowOrHide = false;

        /// <summary>
        /// Always gives the node the CADContourPathDetailsLeafNode type; the try covers only the
        /// field assignment, not the base constructor, and anything it catches is logged rather
        /// than rethrown.
        /// </summary>
        public CADContourPathDetailsNode(string displayName, MeasurePro.Models.TreeNode parentNode) :
            base(displayName, parentNode, API.Globals.NodeType.CADContourPathDetailsLeafNode)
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
        /// Lets the caller choose the node type and the starting highlight state, so the first left
        /// click sends the opposite of showOrHide.
        /// </summary>
        public CADContourPathDetailsNode(string displayName, MeasurePro.Models.TreeNode parentNode, API.Globals.NodeType nodeType, bool showOrHide) :
            base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
                this.ToggleShowOrHide = showOrHide;
            }
            catch (System.Exception E)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + E.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }
        }

        /// <summary>
        /// Used by CreateNew to pass an explicit internal name through to the base constructor
        /// together with the node type.
        /// </summary>
        public CADContourPathDetailsNode(string displayName, string internalName, MeasurePro.Models.TreeNode parentNode, API.Globals.NodeType nodeType) :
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
        /// Builds the single-node menu with four entries in this order: Show or Hide, Delete,
        /// Rename, Generate path. A fresh menu is built on every call, so the Show/Hide entry
        /// reflects IsNodeEnabled at the moment of the right click. If a step throws, the partly
        /// filled menu is still returned.
        /// </summary>
        protected override System.Windows.Controls.ContextMenu PopulateContextMenu()
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            try
            {

                /* SHOW or HIDE */
                System.Windows.Controls.MenuItem showNodeOption = new System.Windows.Controls.MenuItem();
                showNodeOption.Header = Properties.Resources.Show;

                // A disabled node offers Show; an enabled one gets the Hide header and handler
                // instead, so the same item switches meaning with the node's state.
                if (!this.TreeNodeDetails.IsNodeEnabled)
                    showNodeOption.Click += Show;
                /* Toggle - somehow when i click on the context menu option, it seems to hide first and then show, 
             * so if the node is highlighted, it remains -- added isNodeEnabled to mitigate this*/
                else
                {
                    showNodeOption.Header = Properties.Resources.Hide;
                    showNodeOption.Click += Hide;
                }

                System.Windows.Controls.MenuItem deleteNodeOption = new System.Windows.Controls.MenuItem();
                deleteNodeOption.Header = Properties.Resources.Delete;
                deleteNodeOption.Click += DeleteNodeClick;

                System.Windows.Controls.MenuItem renameNodeOption = new System.Windows.Controls.MenuItem();
                renameNodeOption.Header = Properties.Resources.Rename;
                renameNodeOption.Click += RenameCurrentNode;

                // This entry sends the CADGenerateContourPath event for this node, with its
                // parent's display name as payload.
                System.Windows.Controls.MenuItem generateCADContourPathsOption = new System.Windows.Controls.MenuItem();
                generateCADContourPathsOption.Header = Properties.Resources.TreeGeneratePath;
                generateCADContourPathsOption.Click += Generate_path_node_Click;

                System.Windows.Controls.MenuItem generateAndScanCADContourPathsOption = new System.Windows.Controls.MenuItem();
                generateAndScanCADContourPathsOption.Header = Properties.Resources.TreeGeneratePathAndScan;
                generateAndScanCADContourPathsOption.Click += Generate_path_scan_node_Click;


                contextMenu.Items.Add(showNodeOption);
                contextMenu.Items.Add(deleteNodeOption);
                contextMenu.Items.Add(renameNodeOption);
                contextMenu.Items.Add(generateCADContourPathsOption);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


            return contextMenu;
        }

        /// <summary>
        /// Section menu with Delete selected and Generate paths for selected. Delete selected acts
        /// on the whole shared selection. OnMouseRightButtonUp in this class never assigns this
        /// menu, because it only picks the selected-nodes menu or the leaf menu.
        /// </summary>
        protected override System.Windows.Controls.ContextMenu PopulateContextMenuForSection()
        {
            System.Windows.Controls.ContextMenu contextMenu = new System.Windows.Controls.ContextMenu();

            try
            {
                System.Windows.Controls.MenuItem deleteSelectedOption = new System.Windows.Controls.MenuItem();
                deleteSelectedOption.Header = Properties.Resources.TreeDeleteSelected;
                // DeleteSelected drains TreeViewModel.SelectedNodes, so it removes every selected
                // node, not just this one.
                deleteSelectedOption.Click += DeleteSelected;

                System.Windows.Controls.MenuItem generateCADContourPathsOption = new System.Windows.Controls.MenuItem();
                generateCADContourPathsOption.Header = Properties.Resources.TreeGeneratePathForSelected;
                generateCADContourPathsOption.Click += Generate_path_node_Click;

                System.Windows.Controls.MenuItem generateAndScanCADContourPathsOption = new System.Windows.Controls.MenuItem();
                generateAndScanCADContourPathsOption.Header = Properties.Resources.TreeGeneratePathAndScanForSelected;
                generateAndScanCADContourPathsOption.Click += Generate_path_scan_node_Click;

                contextMenu.Items.Add(deleteSelectedOption);
                contextMenu.Items.Add(generateCADContourPathsOption);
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

        #region events handling

        // NEW EVENT HANDLERS/////////////////////////////////

        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Routed mouse events bubble up through ancestor tree items; this check lets only
                // the tree item nearest the clicked element replace its menu.
                if (this != TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as System.Windows.DependencyObject)) return;

                // With more than one node selected, the selection menu wins. Otherwise only a leaf
                // of this type gets the single-node menu, and a node of any other type keeps
                // whatever ContextMenu it already had.
                if (TreeViewModel.SelectedNodes.Count > 1)
                    this.ContextMenu = PopulateContextMenuForSelected();
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.CADContourPathDetailsLeafNode)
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
                // Same bubbling guard as the right-click handler, so a key press is handled only
                // by the item it was aimed at.
                if (this != TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as System.Windows.DependencyObject)) return;

                if (e.Key == System.Windows.Input.Key.F2) //enable renaming through F2
                {
                    // F2 is ignored on a disabled node, and the event is left unhandled.
                    if (this.TreeNodeDetails.IsNodeEnabled)
                    {
                        RenameCurrentNode(this, e);
                        e.Handled = true;
                    }
                }
                else if (e.Key == System.Windows.Input.Key.Delete && System.Windows.Input.Keyboard.Modifiers.HasFlag(System.Windows.Input.ModifierKeys.Shift))
                {
                    // The choice rests on the enum name: a type whose name contains "Parent"
                    // clears all its children, and anything else deletes itself. The event is
                    // marked handled either way.
                    if (this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                        ClearAllNodes(this, e);
                    else DeleteNodeClick(this, e);

                    e.Handled = true;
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
            try
            {
                // Flipping before sending means the payload carries the new state: starting from
                // false, the first click sends true and the second sends false.
                this.ToggleShowOrHide = !this.ToggleShowOrHide;
                
                // The payload is the parent's display name followed by the toggle value. If
                // building it throws, the exception is logged and base.OnMouseLeftButtonDown is
                // skipped, although the toggle has already flipped.
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                    this.TreeNodeDetails.NodeType,
                    API.Globals.ClickEventIdentifier.CADGenerateContourPathHighlight,
                    TreeNodeDetails.InternalName,
                    TreeNodeDetails.DisplayName,
                    new List<Object>() {ParentNode.TreeNodeDetails.DisplayName, this.ToggleShowOrHide}));
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        private void Generate_path_scan_node_Click(object sender, System.Windows.RoutedEventArgs e)
        {
        }

        /// <summary>
        /// Unlike the other handlers there is no try here, so any exception from building or
        /// sending the handle propagates to the caller.
        /// </summary>
        private void Generate_path_node_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            // The parent's display name is the payload, so the model can find the leaf within its
            // parent.
            TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                    this.TreeNodeDetails.NodeType,
                    API.Globals.ClickEventIdentifier.CADGenerateContourPath,
                    TreeNodeDetails.InternalName,
                    TreeNodeDetails.DisplayName,
                    ParentNode.TreeNodeDetails.DisplayName));
        }

        protected override void RenameCurrentNode(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                e.Handled = true;
            }
        }

        /// <summary>
        /// Removes a single node: the model is told first, then the node is detached and the
        /// selection cleared.
        /// </summary>
        protected override void DeleteNodeClick(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // A node without a parent is left untouched, but the event is still marked handled
                // below.
                if (this.ParentNode != null)
                {
                    // Two-item payload, parent display name then this node's display name, for
                    // example ["Part1", "Path 3"].
                    List<string> deleteItems = new List<string>() { this.ParentNode.TreeNodeDetails.DisplayName, this.TreeNodeDetails.DisplayName };

                    API.Globals.ClickEventIdentifier emitClick;
                    emitClick = API.Globals.ClickEventIdentifier.Delete;

                    // Sent before Delete, so the node is still attached and its details are still
                    // reachable while the model handles the event.
                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                        this.TreeNodeDetails.NodeType,
                        emitClick,
                        TreeNodeDetails.InternalName,
                        TreeNodeDetails.DisplayName,
                        deleteItems));

                    ((AbstractTreeNodeNew)ParentNode).Delete(this); //to remove from the main tree
                    // Clearing after the detach keeps SelectedNodes from holding the removed node.
                    TreeViewModel.ClearSelectedItems();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Detaches every selected node, then sends one Delete event that lists them all.
        /// </summary>
        protected override void DeleteSelected(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                // The list starts with this node's parent display name and this node's internal
                // name. A missing parent throws here, before anything is removed, and the
                // exception is only logged.
                List<string> deleteItems = new List<string>() { ParentNode.TreeNodeDetails.DisplayName, 
                    TreeNodeDetails.InternalName };

                API.Globals.ClickEventIdentifier emitClick = API.Globals.ClickEventIdentifier.Delete;
                API.Globals.NodeType nodeType = API.Globals.NodeType.None;

                // Each pass reads the node type from the front of the selection but removes from
                // the back. With selection [A, B, C], the loop removes C, then B, then A, so
                // nodeType ends as A's type. If the selection starts empty, nodeType stays None
                // and only the two leading names are sent.
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    nodeType = TreeViewModel.SelectedNodes[0].TreeNodeDetails.NodeType;

                    Models.TreeNode toDelNode = TreeViewModel.SelectedNodes.Last();
                    TreeViewModel.SelectedNodes.Remove(toDelNode);
                    // The node is unselected before the parent check, so even a node skipped below
                    // no longer shows as selected.
                    toDelNode.SetUnSetSelected(false);

                    if (toDelNode.ParentNode == null) continue; /* error! it should have a parent */


                    ((AbstractTreeNodeNew)toDelNode.ParentNode).Delete(toDelNode);

                    // For any type whose enum name contains "Leaf", the node's children's internal
                    // names follow its own, giving for example [parent, this, X, X-child1,
                    // X-child2].
                    deleteItems.Add(toDelNode.TreeNodeDetails.InternalName);
                    if (toDelNode.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                    {
                        foreach (Models.TreeNode child in toDelNode.Items)
                        {
                            deleteItems.Add(child.TreeNodeDetails.InternalName);
                        }
                    }
                    toDelNode = null;
                }

                // One event covers the whole batch and is sent only after every node has been
                // detached.
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(
                    nodeType,
                    emitClick,
                    TreeNodeDetails.InternalName,
                    TreeNodeDetails.DisplayName,
                    deleteItems));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception Ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + Ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + Ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Adds a contour path details leaf under this node and returns its internal name, or an empty string if
        /// creating it threw.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string new_node_name = string.Empty;
            try
            {
                CADContourPathDetailsNode node = new CADContourPathDetailsNode(display_name, internalName, this, API.Globals.NodeType.CADContourPathDetailsLeafNode);
                this.Items.Add(node);
                // The key is read back from the node after construction, so the caller gets the
                // internal name the node actually holds rather than the argument.
                new_node_name = node.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return new_node_name;
        }
    }
    #endregion
}
