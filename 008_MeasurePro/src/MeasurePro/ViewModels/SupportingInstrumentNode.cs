/*
 * Provides the WPF tree node for supporting instruments. A node is either a section node or a leaf
 * instrument node, depending on the NodeType given at construction. Right-click, Shift+Delete and
 * double-click are routed to type-specific behaviour. Each menu handler and gesture packs this
 * node's type, internal name, display name and an optional payload into a
 * TreeNodeToTreemodelOperationHandle and passes it to TreeViewModel.TreeNodeRightClickHandle.
 * Section nodes add leaf children through the CreateNew overloads, and active state is set across
 * a set of siblings at once. Exceptions are logged with message and stack trace and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Models;
using MeasurePro.Properties;
using API.Globals;
using System.Linq;
using MeasurePro.ViewModels;
using System.Windows;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.ViewModels
{
    [Serializable]
    public class SupportingInstrumentNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Only the constructors that take a SupportingInstrumentType and the three-argument
        /// CreateNew assign this. Any other path leaves it at the enum's default value.
        /// </summary>
        private SupportingInstrumentType InstrumentType { get; set; }
        /// <summary>
        /// Starts as the display name given to the constructor. The base class can replace it
        /// through the SetDisplayNamePrefix override.
        /// </summary>
        private string displayNamePrefix;

        /// <summary>
        /// Always creates a section node of type SupportingInstrumentParentNode. The caller cannot
        /// choose the type with this overload.
        /// </summary>
        public SupportingInstrumentNode(string displayName, TreeNode parentNode) : base(displayName, parentNode, NodeType.SupportingInstrumentParentNode)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// The caller chooses the node type here, and InstrumentType keeps its default value.
        /// </summary>
        public SupportingInstrumentNode(string displayName, TreeNode parentNode, NodeType nodeType) : base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Same as the overload above, but also records the instrument type on the node.
        /// </summary>
        public SupportingInstrumentNode(string displayName, TreeNode parentNode, NodeType nodeType, SupportingInstrumentType instrumentType) : base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
                InstrumentType = instrumentType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Passes an explicit internal name to the base constructor. The CreateNew overloads use
        /// this constructor to build leaf children.
        /// </summary>
        public SupportingInstrumentNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public SupportingInstrumentNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType, SupportingInstrumentType instrumentType) : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
                InstrumentType = instrumentType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the menu for a leaf node. Its show/hide item is a toggle: a disabled node offers
        /// Show wired to Show, and an enabled node offers Hide wired to Hide.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // Show
                MenuItem showMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Show
                };

                // The header starts as Show and is swapped only for enabled nodes, so the item
                // always offers the opposite of the node's current state.
                if (TreeNodeDetails.IsNodeEnabled == false)
                {
                    showMenuItem.Click += this.Show;
                }
                else
                {
                    showMenuItem.Header = MeasurePro.Properties.Resources.Hide;
                    showMenuItem.Click += this.Hide;
                }

                // Active
                MenuItem activeMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeSetActive
                };
                activeMenuItem.Click += SetActive_Click;

                // Delete
                MenuItem deleteMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Delete
                };
                deleteMenuItem.Click += DeleteNodeClick;

                // Rename
                MenuItem renameMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Rename
                };
                renameMenuItem.Click += RenameCurrentNode;

                // Items appear in the order they are added here: the show/hide toggle first, then
                // Delete.
                contextMenu.Items.Add(showMenuItem);
                contextMenu.Items.Add(deleteMenuItem);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // If an exception occurs, the partly filled menu is still returned, so callers always
            // receive a non-null ContextMenu, which may be empty.
            return contextMenu;
        }

        /// <summary>
        /// Builds the menu for a section node. It uses the same enabled-state toggle as the leaf
        /// menu, with Show all/Hide all headers, then adds Clear all and Connect all, in that
        /// order.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // Show
                MenuItem showMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowAll
                };

                if (TreeNodeDetails.IsNodeEnabled == false)
                {
                    showMenuItem.Click += this.Show;
                }
                else
                {
                    showMenuItem.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    showMenuItem.Click += this.Hide;
                }

                // Clear
                MenuItem clearMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.ClearAll
                };
                clearMenuItem.Click += this.ClearAllNodes;

                // Connect All
                MenuItem connectAllMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.ConnectAll,
                };
                connectAllMenuItem.Click += this.ConnectAll_Click;
                
                contextMenu.Items.Add(showMenuItem);
                contextMenu.Items.Add(clearMenuItem);
                contextMenu.Items.Add(connectAllMenuItem);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return contextMenu;
        }

        /// <summary>
        /// Lets the base class replace the stored prefix after construction.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;
        }

        /// <summary>
        /// Adds a new SupportingInstrumentLeafNode under this node and returns the child's internal
        /// name as held in its TreeNodeDetails. If building or adding the child throws, the error
        /// is logged and an empty string is returned, so callers can test for empty to detect
        /// failure.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string retInternalName = string.Empty;
            try
            {
                SupportingInstrumentNode node = new SupportingInstrumentNode(display_name, internalName, this, NodeType.SupportingInstrumentLeafNode);
                Items.Add(node);
                retInternalName = node.TreeNodeDetails.InternalName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retInternalName;
        }

        /// <summary>
        /// Builds the child the same way as the override above, through the four-argument
        /// constructor, and returns the child's internal name, or an empty string on failure.
        /// </summary>
        public string CreateNew(string display_name, SupportingInstrumentType instrumentType, string internalName = "")
        {
            string retInternalName = string.Empty;
            try
            {
                SupportingInstrumentNode node = new SupportingInstrumentNode(display_name, internalName, this, NodeType.SupportingInstrumentLeafNode);
                Items.Add(node);
                retInternalName = node.TreeNodeDetails.InternalName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retInternalName;
        }

        /// <summary>
        /// Passes an empty internal name to the child's constructor. After the child is added, it
        /// sets IsRangeVisualized and InstrumentType on this parent node, not on the new child.
        /// </summary>
        public string CreateNew(string display_name, bool isRangeVisualized, SupportingInstrumentType instrumentType)
        {
            string retInternalName = string.Empty;
            try
            {
                SupportingInstrumentNode node = new SupportingInstrumentNode(display_name, "", this, NodeType.SupportingInstrumentLeafNode);
                Items.Add(node);
                retInternalName = node.TreeNodeDetails.InternalName;
                // These assignments run only after Items.Add succeeds. If creating or adding the
                // child throws, this node's range flag and instrument type stay unchanged.
                this.TreeNodeDetails.IsRangeVisualized = isRangeVisualized;
                this.InstrumentType = instrumentType;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return retInternalName;
        }

        /// <summary>
        /// Marks siblings active or inactive on the UI thread through InvokeUIAction. Unless
        /// updateTreeModelData is false, it then notifies the model with GroupActive. The
        /// activeOrInactive argument is not read in this body.
        /// </summary>
        public void SetNodeActive(string internalName, bool activeOrInactive, bool updateTreeModelData = true)
        {
            string parentNodeName;
            try
            {
                // parentNodeName is filled inside the UI action and read after it, so the handle
                // carries the parent's display name only once that action has run.
                parentNodeName = string.Empty;
                MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction((Action)(() =>
                {
                    parentNodeName = this.ParentNode.TreeNodeDetails.DisplayName;

                    // Only runs when this node sits under a SupportingInstrumentParentNode that has
                    // children. The foreach casts each sibling to TreeNode, so every item there
                    // must be one, or the loop throws and the catch below logs it.
                    if (this.ParentNode.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentParentNode && this.ParentNode.Items.Count > 0)
                    {
                        foreach (MeasurePro.Models.TreeNode item in this.ParentNode.Items)
                        {
                            // Siblings are matched by internal name. For example, with siblings A,
                            // B and C and internalName equal to B's, B becomes active and A and C
                            // inactive. If nothing matches, every sibling becomes inactive.
                            if (item.TreeNodeDetails.InternalName == internalName)
                            {
                                item.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                item.SetResetActiveForAlignment(false);
                            }
                        }
                    }
                }), true, System.Windows.Threading.DispatcherPriority.Normal);

                // Passing false applies only the visual change in the tree and sends nothing to
                // the model.
                if (updateTreeModelData)
                {
                    // The handle carries this node's own internal and display names, not the
                    // internalName argument, with the parent's display name as the payload.
                    TreeNodeToTreemodelOperationHandle operationHandle = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                        ClickEventIdentifier.GroupActive, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)parentNodeName);
                    TreeViewModel.TreeNodeRightClickHandle(operationHandle);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the menu on every right-button release, so the show/hide header matches the
        /// node's state at that moment. Node types other than the two supporting-instrument types
        /// keep whatever menu they already had.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                // Mouse events bubble up through ancestor TreeViewItems. Comparing the nearest
                // TreeViewItem above the event source with this node ensures that only the item
                // actually clicked builds a menu, not its parent sections.
                if (treeViewItem != this)
                {
                    return;
                }

                if (this.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentParentNode)
                {
                    this.ContextMenu = PopulateContextMenuForSection();
                }
                else if (this.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentLeafNode)
                {
                    this.ContextMenu = PopulateContextMenu();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (treeViewItem != this)
                {
                    return;
                }

                // Only Shift+Delete is handled here; other keys fall through without setting
                // Handled.
                if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // With more than one node selected, the whole selection is deleted, whatever
                    // type this node is.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        // Decides by the enum name. For example, SupportingInstrumentParentNode
                        // contains "Parent", so a section node clears its children, while
                        // SupportingInstrumentLeafNode does not, so a leaf deletes itself.
                        if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                        {
                            ClearAllNodes(this, e);
                        }
                        else
                        {
                            DeleteNodeClick(this, e);
                        }
                        e.Handled = true;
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
        /// Wraps the base handler only so that its exceptions are logged instead of propagating
        /// into WPF input handling.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        
        /// <summary>
        /// The same source check as for right-click keeps a double-click on a child from also
        /// acting on its ancestors.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (treeViewItem != this)
                {
                    return;
                }

                // The expand/collapse toggle applies only when NodeType is InstrumentParentNode.
                // Both supporting-instrument node types skip it and go on to the enabled check
                // below.
                if (this.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode)
                {
                    if (TreeNodeDetails.IsCollapsed)
                    {
                        this.ExpandAll();
                    }
                    else
                    {
                        this.CollapseAll();
                    }
                    return;
                }

                // Only enabled nodes request instrument details. Marking the event handled stops
                // it bubbling to parent items, and the handle is sent with a null list payload.
                if (this.TreeNodeDetails.IsNodeEnabled == true)
                {
                    e.Handled = true;
                    TreeNodeToTreemodelOperationHandle operationHandle = new TreeNodeToTreemodelOperationHandle(
                        this.TreeNodeDetails.NodeType, ClickEventIdentifier.DisplayInstrumentDetails, this.TreeNodeDetails.InternalName,
                        this.TreeNodeDetails.DisplayName, (List<object>)null);
                    TreeViewModel.TreeNodeRightClickHandle(operationHandle);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the set-active menu click. Unlike SetNodeActive, it runs directly on the calling
        /// thread, matches siblings by display name and sends the parent's internal name rather
        /// than its display name.
        /// </summary>
        private void SetActive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A node without a parent returns here, inside the try block, so e.Handled below
                // is not set on this path.
                if (this.ParentNode == null)
                {
                    return;
                }

                string parentNodeName = this.ParentNode.TreeNodeDetails.InternalName;
                foreach (var item in this.ParentNode.Items)
                {
                    // The as-cast skips any item that is not a TreeNode instead of throwing. If
                    // several siblings share this node's display name, all of them become active.
                    MeasurePro.Models.TreeNode node = item as MeasurePro.Models.TreeNode;
                    if (node != null && node is MeasurePro.Models.TreeNode)
                    {
                        if (node.TreeNodeDetails.DisplayName == this.TreeNodeDetails.DisplayName)
                        {
                            node.SetResetActiveForAlignment(true);
                        }
                        else
                        {
                            node.SetResetActiveForAlignment(false);
                        }
                    }
                }
                
                TreeNodeToTreemodelOperationHandle operationHandle = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                        ClickEventIdentifier.GroupActive, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)parentNodeName);
                TreeViewModel.TreeNodeRightClickHandle(operationHandle);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs even after a logged exception, so the click is always marked handled unless the
            // early return above was taken.
            e.Handled = true;
        }

        /// <summary>
        /// Clears the range flag on this node first, then tells the model to hide the range info,
        /// with no payload.
        /// </summary>
        private void HideRangeInfo(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TreeNodeDetails.IsRangeVisualized = false;
                TreeNodeToTreemodelOperationHandle operationHandle = new TreeNodeToTreemodelOperationHandle(
                        this.TreeNodeDetails.NodeType, ClickEventIdentifier.HideInstrumentRangeInfo, this.TreeNodeDetails.InternalName,
                        this.TreeNodeDetails.DisplayName, (List<object>)null);
                TreeViewModel.TreeNodeRightClickHandle(operationHandle);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Collects the internal names of the SupportingInstrumentLeafNode entries returned by
        /// GetAllChildren for this node and sends them with ConnectAllInstruments. For example, a
        /// section holding leaves L1 and L2 sends ["L1", "L2"].
        /// </summary>
        private void ConnectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var childInstrumentList = new List<string>();
                ClickEventIdentifier eventIdentifier = ClickEventIdentifier.ConnectAllInstruments;
                var instruments = GetAllChildren(this);
                foreach (var instrument in instruments)
                {
                    // Entries of other node types are skipped. A section with no leaves still
                    // sends the request, with an empty list.
                    if (instrument.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentLeafNode)
                    {
                        childInstrumentList.Add(instrument.TreeNodeDetails.InternalName);
                    }
                }

                // The range flag is set before the model is notified, and stays true even if the
                // notification then throws.
                this.TreeNodeDetails.IsRangeVisualized = true;
                TreeNodeToTreemodelOperationHandle operationHandle = new TreeNodeToTreemodelOperationHandle(
                        this.TreeNodeDetails.NodeType, eventIdentifier, this.TreeNodeDetails.InternalName,
                        this.TreeNodeDetails.DisplayName, (object)childInstrumentList);
                TreeViewModel.TreeNodeRightClickHandle(operationHandle);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }
    }
}
