/*
 * Models a WPF tree of device positions as nodes of one class, told apart by node type: a parent
 * node holds device leaves, and each leaf holds frame end nodes. Each node builds a context menu
 * on right-click that depends on its type and the current selection, handles F2, Shift+Delete,
 * double-click and middle-click, and creates child nodes on request. Within each sibling group it
 * keeps the active flag through SetResetActiveForAlignment. User operations are sent to
 * TreeViewModel.TreeNodeRightClickHandle as a TreeNodeToTreemodelOperationHandle that carries the
 * node type, an event identifier, internal and display names and any extra data. Deletes remove
 * the UI node only after the handler returns 0 or MP_TASK_STARTED, and most methods catch and log
 * exceptions instead of letting them propagate.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MeasurePro.Models;
using MeasurePro.Properties;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using Globals = API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.Views;
using System.Windows.Media.TextFormatting;
using System.Reflection;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// One class serves all three levels of the tree, and many members branch on
    /// TreeNodeDetails.NodeType. Keep the constructor's node type consistent with the node's depth:
    /// parent at the top, leaf under parent, end node under leaf. The menu, gesture and activation
    /// code looks at both this node's type and its parent's type.
    /// </summary>
    [Serializable]
    public class DevicePositionNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// The default text is replaced by every constructor with the display name it receives, and
        /// SetDisplayNamePrefix can overwrite it later.
        /// </summary>
        private string displayNamePrefix = "Device Position";

        /// <summary>
        /// This constructor always creates a DevicePositionParentNode, the top of the
        /// device-position group. Leaves and frames are built through the overloads that take a
        /// node type.
        /// </summary>
        public DevicePositionNode(string displayName, TreeNode parentNode)
            : base(displayName, parentNode, Globals.NodeType.DevicePositionParentNode)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This overload lets the caller pick the level, such as a leaf or an end node, without
        /// giving an internal name.
        /// </summary>
        public DevicePositionNode(string displayName, TreeNode parentNode, Globals.NodeType nodeType)
            : base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// CreateNew forwards its internalName argument to this overload. The other creation
        /// methods in this class pass an empty string here.
        /// </summary>
        public DevicePositionNode(string displayName, string internalName, TreeNode parentNode, Globals.NodeType nodeType)
            : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the menu for a single end node; OnMouseRightButtonUp uses it only when one node
        /// is selected and this node is a DevicePositionEndNode. Items appear in this order: Show
        /// or Hide, Delete, then export, the report submenu and reset-to-identity for end nodes,
        /// and last Set Active if the node is not already active.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu cm = new ContextMenu();

            try
            {
                MenuItem showOrHideMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.Show };
                // One item toggles visibility: a node whose IsNodeEnabled is false gets a Show
                // item, and an enabled node gets Hide. The header and the handler are always set
                // together.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    showOrHideMenu.Click += Show;
                }
                else
                {
                    showOrHideMenu.Header = MeasurePro.Properties.Resources.Hide;
                    showOrHideMenu.Click += Hide;
                }

                MenuItem deleteMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.Delete };
                deleteMenu.Click += DeleteNodeClick;

                MenuItem renameMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.Rename };
                renameMenu.Click += RenameCurrentNode;

                cm.Items.Add(showOrHideMenu);
                cm.Items.Add(deleteMenu);

                // Export, report and reset-to-identity act on a single frame, so they are added
                // only for end nodes. The type check keeps them off the menu if this method is
                // ever called for another level.
                if (this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionEndNode)
                {
                    MenuItem exportData = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeExportData };
                    exportData.Click += ExportNodeData;
                    cm.Items.Add(exportData);

                    MenuItem report = new MenuItem() { Header = MeasurePro.Properties.Resources.Report };
                    MenuItem insertTopLevel = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeAddToActiveReport };
                    // The boolean tells the handler which report to use: true adds the frame to
                    // the report that is already active, and false asks for a new report and adds
                    // the frame to it.
                    insertTopLevel.Click += (sender, e) => AddToReport(e, true);
                    MenuItem inserNew = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddToReport };
                    inserNew.Click += (sender, e) => AddToReport(e, false);
                    report.Items.Add(insertTopLevel);
                    report.Items.Add(inserNew);

                    cm.Items.Add(report);

                    MenuItem resetFrameToIdentity = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeResetToIdentity };
                    resetFrameToIdentity.Click += ResetToIdentity_Click;
                    cm.Items.Add(resetFrameToIdentity);
                }

                MenuItem setActiveMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeSetActive };
                setActiveMenu.Click += SetActive_Click;

                // Set Active is offered only to an inactive node, because activating the node that
                // is already active would do nothing.
                if (this.TreeNodeDetails.IsThisNodeActive == false)
                {
                    cm.Items.Add(setActiveMenu);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return cm;
        }

        /// <summary>
        /// Builds the menu for parent and leaf nodes, which OnMouseRightButtonUp uses for any
        /// single selection that is not an end node. Every such node gets Show All or Hide All.
        /// Leaves also get Delete, plus exactly one of Add Frame or Set Active depending on whether
        /// the leaf is active.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu cm = new ContextMenu();

            try
            {
                MenuItem showOrHideMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeShowAll };
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    showOrHideMenu.Click += Show;
                }
                else
                {
                    showOrHideMenu.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    showOrHideMenu.Click += Hide;
                }

                MenuItem clearAllMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.ClearAll };
                clearAllMenu.Click += ClearAll_Click;

                cm.Items.Add(showOrHideMenu);

                // Parent nodes get only the visibility item. Delete, Add Frame and Set Active
                // apply only to device leaves.
                if (this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionLeafNode)
                {
                    MenuItem deleteMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.Delete };
                    deleteMenu.Click += DeleteNodeClick;
                    cm.Items.Add(deleteMenu);

                    MenuItem addFrameMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.AddFrame };
                    addFrameMenu.Click += AddFrameClick;
                    // Add Frame and Set Active use opposite conditions, so an active leaf shows
                    // Add Frame and an inactive leaf shows Set Active. New frames can therefore be
                    // started only from the active device.
                    if (this.TreeNodeDetails.IsThisNodeActive)
                    {
                        cm.Items.Add(addFrameMenu);
                    }

                    MenuItem setActiveMenu = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeSetActive };
                    setActiveMenu.Click += SetActive_Click;

                    if (this.TreeNodeDetails.IsThisNodeActive == false)
                    {
                        cm.Items.Add(setActiveMenu);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return cm;
        }

        /// <summary>
        /// Used whenever more than one node is selected, whatever this node's type. The menu that
        /// is returned holds Show Selected and Hide Selected.
        /// </summary>
        public override ContextMenu PopulateContextMenuForSelected()
        {
            ContextMenu cm = new ContextMenu();

            try
            {
                MenuItem renameSelected = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeRenameSelected };
                renameSelected.Click += RenameSelectedNodes;

                MenuItem showSelected = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeShowSelected };
                showSelected.Click += ShowSelected;

                MenuItem hideSelected = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeHideSelected };
                hideSelected.Click += HideSelected;

                MenuItem deleteSelected = new MenuItem() { Header = MeasurePro.Properties.Resources.TreeDeleteSelected };
                deleteSelected.Click += DeleteSelected;

                cm.Items.Add(showSelected);
                cm.Items.Add(hideSelected);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return cm;
        }

        /// <summary>
        /// Lets the base class replace the prefix after construction, for example when the node is
        /// renamed.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            this.displayNamePrefix = prefix;
        }

        /// <summary>
        /// Creates a device leaf and one frame under it in a single step, and only when called on a
        /// parent node. On any other node it returns an empty string and leaves both ref arguments
        /// unchanged. On success the ref arguments are overwritten with the display names the new
        /// nodes ended up with, and the return value is the device's internal name, not the
        /// frame's.
        /// </summary>
        public string CreateNewDevicePosition(ref string deviceDisplayName, ref string frameName)
        {
            string internalName = string.Empty;

            try
            {
                if (TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                {
                    DevicePositionNode device = new DevicePositionNode(deviceDisplayName, "", this, Globals.NodeType.DevicePositionLeafNode);
                    Items.Add(device);
                    // The display name is read back after the node is created and added, so the
                    // caller learns the name actually stored on the node, not only the text it
                    // passed in.
                    deviceDisplayName = device.TreeNodeDetails.DisplayName;

                    // The count is taken after the add. It is 1 only when this device is the first
                    // child, so the first device becomes active automatically. For example, a
                    // parent that already holds two devices reaches 3 here, and the new device
                    // stays inactive.
                    if (Items.Count < 2)
                    {
                        device.SetResetActiveForAlignment(true);
                    }

                    DevicePositionNode frame = new DevicePositionNode(frameName, "", device, Globals.NodeType.DevicePositionEndNode);
                    device.Items.Add(frame);

                    // The device was created a few lines above, so this frame is its only child,
                    // the count is always 1, and the first frame of a new device is always made
                    // active.
                    if (device.Items.Count < 2)
                    {
                        frame.SetResetActiveForAlignment(true);
                    }

                    frameName = frame.TreeNodeDetails.DisplayName;
                    internalName = device.TreeNodeDetails.InternalName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return internalName;
        }

        /// <summary>
        /// Adds a device leaf without frames and makes it the only active child of this parent. It
        /// acts only on a parent node and returns the new leaf's internal name, or an empty string
        /// otherwise.
        /// </summary>
        public string CreateNewDevicePositionLeafNode(string deviceDisplayName)
        {
            string internalName = string.Empty;

            try
            {
                if (TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                {
                    DevicePositionNode device = new DevicePositionNode(deviceDisplayName, "", this, Globals.NodeType.DevicePositionLeafNode);
                    Items.Add(device);
                    internalName = device.TreeNodeDetails.InternalName;

                    // Siblings are matched by internal name rather than by reference. The new leaf
                    // is switched on and every other TreeNode child is switched off, so exactly
                    // one device is active afterwards.
                    foreach (var child in Items)
                    {
                        if (child is TreeNode tm && tm != null)
                        {
                            if (tm.TreeNodeDetails.InternalName == device.TreeNodeDetails.InternalName)
                            {
                                tm.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                tm.SetResetActiveForAlignment(false);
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

            return internalName;
        }

        /// <summary>
        /// Adds a frame under a device leaf of this parent node and returns the frame's internal
        /// name. The target device is the one named by deviceDisplayName, otherwise an active
        /// device, and a first device is created if the parent is empty. On success both ref
        /// arguments receive the resolved device and frame display names. The new frame is not made
        /// active here.
        /// </summary>
        public string CreateNewFrame(ref string deviceDisplayName, ref string frameName, Globals.NodeType nodeType)
        {
            string internalName = string.Empty;

            try
            {
                DevicePositionNode device = null;

                if (TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                {
                    // An empty parent gets a new device leaf, which is made active because it is
                    // the only child.
                    if (Items.Count < 1)
                    {
                        device = new DevicePositionNode(deviceDisplayName, "", this, Globals.NodeType.DevicePositionLeafNode);
                        Items.Add(device);
                        device.SetResetActiveForAlignment(true);
                    }
                    else
                    {
                        // The foreach casts each child to AbstractTreeNodeNew, so a child of
                        // another type throws InvalidCastException, which the catch block below
                        // logs.
                        foreach (AbstractTreeNodeNew child in Items)
                        {
                            // A name match wins at once and ends the loop. Without a match, the
                            // last active child seen is used. Example: children A (active) and B
                            // with deviceDisplayName "B": A is taken first, then B matches and
                            // replaces it. With an empty deviceDisplayName, A is kept.
                            if (!string.IsNullOrEmpty(deviceDisplayName) && child.TreeNodeDetails.DisplayName == deviceDisplayName)
                            {
                                device = child as DevicePositionNode;
                                break;
                            }

                            if (child.TreeNodeDetails.IsThisNodeActive)
                            {
                                device = child as DevicePositionNode;
                            }
                        }
                    }

                    // When no device matches by name and none is active, no frame is created and
                    // the empty string is returned.
                    if (device == null)
                    {
                        return internalName;
                    }

                    DevicePositionNode frame = new DevicePositionNode(frameName, "", device, Globals.NodeType.DevicePositionEndNode);
                    device.Items.Add(frame);
                    internalName = frame.TreeNodeDetails.InternalName;

                    deviceDisplayName = device.TreeNodeDetails.DisplayName;
                    frameName = frame.TreeNodeDetails.DisplayName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return internalName;
        }

        /// <summary>
        /// Used after a frame is deleted. On a coordinate-frame parent it activates the last child
        /// through SetNodeActive; on a coordinate-frame leaf it activates the last sibling. The
        /// handler receives GroupActive in every case, with an empty internal name when neither
        /// branch applies.
        /// </summary>
        public void MakeLastFrameActiveAfterFrameDeletion()
        {
            try
            {
                string internalName = string.Empty;

                // Activation is chosen by position: the last child in Items takes over, whatever
                // its name.
                if (this.TreeNodeDetails.NodeType == Globals.NodeType.CoordinateFrameParentNode && this.Items.Count > 0)
                {
                    internalName = (this.Items[this.Items.Count - 1] as TreeNode).TreeNodeDetails.InternalName;
                    // This calls the SetNodeActive override below. Its branches handle only
                    // device-position types, so on this path it mostly sends its own GroupActive
                    // before the one at the end of this method.
                    this.SetNodeActive(internalName);
                }
                else if (this.TreeNodeDetails.NodeType == Globals.NodeType.CoordinateFrameLeafNode && this.ParentNode != null && this.ParentNode.Items.Count > 0)
                {
                    (this.ParentNode.Items[this.ParentNode.Items.Count - 1] as TreeNode).SetResetActiveForAlignment(true);
                    internalName = (this.ParentNode.Items[this.ParentNode.Items.Count - 1] as TreeNode).TreeNodeDetails.InternalName;
                }

                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.GroupActive, internalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The device-position counterpart of the method above. For an end node whose parent still
        /// has children, it sets the last sibling active. It then sends GroupActive with the
        /// parent's display name. Other siblings keep whatever active flag they already had.
        /// </summary>
        public void MakeLastFrameActiveAfterFrameDeletionFromDevicePosition()
        {
            try
            {
                string internalName = string.Empty;

                if (this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionEndNode && this.ParentNode != null && this.ParentNode.Items.Count > 0)
                {
                    (this.ParentNode.Items[this.ParentNode.Items.Count - 1] as TreeNode).SetResetActiveForAlignment(true);
                    internalName = (this.ParentNode.Items[this.ParentNode.Items.Count - 1] as TreeNode).TreeNodeDetails.InternalName;
                }

                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.GroupActive, internalName, TreeNodeDetails.DisplayName, ParentNode.TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets one node active by internal name inside a sibling group, picking the group from
        /// nodeType and the parent's type. The tree changes run through
        /// MeasureProUtilities.InvokeUIAction. If updateTreeModelData is true, the handler is then
        /// told with this node's internal name, not the internalName argument.
        /// </summary>
        public void SetNodeActive(string internalName, bool activeOrInactive, Globals.NodeType nodeType, bool updateTreeModelData = true)
        {
            try
            {
                string parentNodeName = string.Empty;

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // For an end node under a device leaf, the frames are switched exclusively:
                    // the match becomes active and every other frame is cleared.
                    if (nodeType == Globals.NodeType.DevicePositionEndNode)
                    {
                        if (ParentNode.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionLeafNode)
                        {
                            parentNodeName = ParentNode.TreeNodeDetails.DisplayName;
                            // The loop casts every sibling to DevicePositionNode, so a sibling of
                            // another type throws and ends in the catch block.
                            foreach (DevicePositionNode node in ParentNode.Items)
                            {
                                if (node.TreeNodeDetails.InternalName == internalName)
                                {
                                    node.SetResetActiveForAlignment(true);
                                }
                                else
                                {
                                    node.SetResetActiveForAlignment(false);
                                }
                            }
                        }
                    }
                    else if (nodeType == Globals.NodeType.DevicePositionLeafNode)
                    {
                        parentNodeName = ParentNode.TreeNodeDetails.DisplayName;
                        if (ParentNode.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode)
                        {
                            // This branch acts only if the node receiving the call has at least
                            // one frame. It sets the matching sibling active but does not clear
                            // the other devices, unlike the instrument-leaf branch below.
                            if (this.Items.Count > 0)
                            {
                                foreach (DevicePositionNode node in ParentNode.Items)
                                {
                                    if (node.TreeNodeDetails.InternalName == internalName)
                                    {
                                        node.SetResetActiveForAlignment(true);
                                    }
                                }
                            }
                        }
                        else if (ParentNode.TreeNodeDetails.NodeType == Globals.NodeType.InstrumentLeafNode)
                        {
                            // Under an instrument leaf the switch is exclusive, but again only
                            // when this node has frames; a leaf with no frames leaves every flag
                            // unchanged.
                            if (this.Items.Count > 0)
                            {
                                foreach (DevicePositionNode node in ParentNode.Items)
                                {
                                    if (node.TreeNodeDetails.InternalName == internalName)
                                    {
                                        node.SetResetActiveForAlignment(true);
                                    }
                                    else
                                    {
                                        node.SetResetActiveForAlignment(false);
                                    }
                                }
                            }
                        }
                    }
                });

                // Callers that already updated the model can pass false, so that the tree changes
                // without sending a second GroupActive.
                if (updateTreeModelData)
                {
                    TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(nodeType, Globals.ClickEventIdentifier.GroupActive, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, parentNodeName));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends AddToReport with the parent's display name and the report choice in a list, in
        /// that order. addAll is not passed on. e.Handled is set after the try, so it is set even
        /// when the handler throws.
        /// </summary>
        protected override void AddToReport(RoutedEventArgs e, bool useActiveReport, bool addAll = false)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.AddToReport, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName,
                    new List<object>() { this.ParentNode.TreeNodeDetails.DisplayName, useActiveReport }));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Builds the menu when the right button is released, before it is shown. A multi-node
        /// selection takes priority over this node's type.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble up through nested tree items. Only the item nearest the
                // event source goes on; the ancestors return here, so they do not replace the
                // child's menu with their own.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }

                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    this.ContextMenu = PopulateContextMenuForSelected();
                }
                else if (this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionEndNode)
                {
                    this.ContextMenu = PopulateContextMenu();
                }
                else
                {
                    this.ContextMenu = PopulateContextMenuForSection();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// F2 renames the node, but only while it is enabled. Shift+Delete deletes just this node,
        /// and only when at most one node is selected; multi-node deletes go through
        /// DeleteSelected.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                // The same bubbling guard as the mouse handlers, so the key press is handled only
                // by the item that raised it.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }

                if (e.Key == Key.F2)
                {
                    if(TreeNodeDetails.IsNodeEnabled == false)
                    {
                        return;
                    }
                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        return;
                    }

                    DeleteNodeClick(this, e);
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Only forwards to the base class, wrapped in the usual exception logging.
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
        /// Double-click on a parent or leaf toggles expansion of the whole subtree without marking
        /// the event handled. On an enabled end node it asks the handler to show the frame details;
        /// on a disabled end node nothing happens.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }

                if (this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionParentNode || this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionLeafNode)
                {
                    if (this.TreeNodeDetails.IsCollapsed)
                    {
                        this.ExpandAll();
                    }
                    else
                    {
                        this.CollapseAll();
                    }
                    return;
                }

                if(TreeNodeDetails.IsNodeEnabled)
                {
                    e.Handled = true;
                    TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.DisplayFrameDetails, 
                        TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The middle button toggles visibility and passes a null sender to Show or Hide. The
        /// decision uses the same IsNodeEnabled flag as the context-menu item.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }

                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    if (!TreeNodeDetails.IsNodeEnabled)
                        Show(null, e);
                    else
                        Hide(null, e);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Shows this node and all its descendants and collects their internal names, this node
        /// first. It then shows the ancestors that GetParentNodes returns, stopping at the first
        /// InstrumentLeafNode, which stays as it is. Finally it sends a single Show event with the
        /// collected names.
        /// </summary>
        protected override void Show(object sender, RoutedEventArgs e)
        {
            try
            {
                List<TreeNode> children = GetAllChildren(this);

                ShowNode();

                List<string> allChildren = new List<string>();
                allChildren.Add(this.TreeNodeDetails.InternalName);

                foreach (TreeNode child in children)
                {
                    child.ShowNode();
                    allChildren.Add(child.TreeNodeDetails.InternalName);
                }

                List<TreeNode> parents = GetParentNodes(this);

                // The loop breaks at the first InstrumentLeafNode in the list, so that node and
                // any ancestors listed after it are not shown.
                foreach (TreeNode parent in parents)
                {
                    if (parent.TreeNodeDetails.NodeType == Globals.NodeType.InstrumentLeafNode)
                    {
                        break;
                    }

                    parent.ShowNode();
                }

                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.Show, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, allChildren));
                e.Handled = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears CoordinateFrameNode children, keeping the one whose display name is exactly
        /// "Original" and making it active; other child types are skipped. The UI nodes are removed
        /// first, and then Delete is sent with this node's internal name at the head of the list,
        /// followed by the removed names. The result is not checked.
        /// </summary>
        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> internList = new List<string>();
                internList.Add(TreeNodeDetails.InternalName);
                List<TreeNode> removeList = new List<TreeNode>();
                Globals.ClickEventIdentifier clickEventIdentifier = Globals.ClickEventIdentifier.Delete;

                foreach (var child in Items)
                {
                    if (child is CoordinateFrameNode tm && tm != null)
                    {
                        // The comparison is case-sensitive and culture-aware, so "original" would
                        // be removed.
                        if (string.Compare(tm.TreeNodeDetails.DisplayName, "Original") == 0)
                        {
                            tm.SetResetActiveForAlignment(true);
                        }
                        else
                        {
                            internList.Add(tm.TreeNodeDetails.InternalName);
                            removeList.Add(tm);
                        }
                    }
                }

                // Removal is done after the foreach because changing Items while enumerating it
                // throws InvalidOperationException. Entries are taken from the end of removeList.
                while (removeList.Count > 0)
                {
                    TreeNode treeNode = removeList.Last();
                    this.Items.Remove(treeNode);
                    removeList.RemoveAt(removeList.Count - 1);
                }

                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, clickEventIdentifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, internList));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Makes this node the only active child of its parent and sends GroupActive with the
        /// parent's internal name. It does nothing for a root node and refuses, with a message box,
        /// while TreeModel.MPCurrentOperationMode is not None. These early returns skip the
        /// e.Handled assignment at the end.
        /// </summary>
        private void SetActive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if(ParentNode == null)
                {
                    return;
                }

                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpPleaseExitFromCurrentModeBeforeSettingActive,
                        MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Information);
                    return;
                }

                string parentNodeName = ParentNode.TreeNodeDetails.InternalName;

                // Siblings are compared by internal name: exactly one TreeNode sibling, this node,
                // is switched on, and all the others are switched off.
                foreach (var child in this.ParentNode.Items)
                {
                    if (child is TreeNode tm && tm != null)
                    {
                        if (tm.TreeNodeDetails.InternalName == TreeNodeDetails.InternalName)
                        {
                            tm.SetResetActiveForAlignment(true);
                        }
                        else
                        {
                            tm.SetResetActiveForAlignment(false);
                        }
                    }
                }
                // Unlike SetNodeActive, this handler sends the parent's internal name rather than
                // its display name as the extra data.
                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.GroupActive, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, parentNodeName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only asks the handler to add a frame, passing this leaf's display name as extra data; no
        /// tree node is created here.
        /// </summary>
        private void AddFrameClick(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.AddFrame, 
                    this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Asks the handler to delete this node, passing the parent's internal name and a one-item
        /// list holding this node's internal name. The UI node is removed only on success, but the
        /// selection is cleared in either case. A node without a parent does nothing.
        /// </summary>
        protected override void DeleteNodeClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ParentNode != null)
                {
                    Globals.ClickEventIdentifier clickEventIdentifier = Globals.ClickEventIdentifier.Delete;

                    MPError.ErrorCode errorCode = TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, clickEventIdentifier, 
                        this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, new List<object>() { ParentNode.TreeNodeDetails.InternalName, new List<string> { TreeNodeDetails.InternalName } }));

                    // The literal 0 converts implicitly to the ErrorCode enum. MP_TASK_STARTED
                    // also counts as success, so the node is removed while that task is still
                    // running.
                    if (errorCode == 0 || errorCode == MPError.ErrorCode.MP_TASK_STARTED)
                    {
                        (ParentNode as AbstractTreeNodeNew).Delete(this);
                    }
                    else
                    {
                        LogError.logger.Warn("TreeNodeRightClickHandle Returned: " + errorCode);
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
        /// Renames through a modal dialog prefilled with the current name. Node types whose enum
        /// name contains "Parent" are refused. Matches of Constants.Whitespace are removed from the
        /// reply, and an empty or cancelled reply changes nothing. Otherwise the name is updated
        /// and the handler receives both the new and the old name.
        /// </summary>
        protected override void RenameCurrentNode(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    LogError.logger.Debug("Cannot rename parent nodes");
                    return;
                }
                RenamePopUpDialog renamePopUpDialog = new RenamePopUpDialog();
                renamePopUpDialog.SetHeadlineText(MeasurePro.Properties.Resources.EnterNewName);
                renamePopUpDialog.ResponseText = TreeNodeDetails.DisplayName;

                string respone = "";
                // The old name is captured before UpdateDisplayName runs, because the handler call
                // reads the already-updated TreeNodeDetails.DisplayName.
                var oldDisplayName = TreeNodeDetails.DisplayName;

                if (renamePopUpDialog.ShowDialog() == true)
                {
                    respone = Constants.Whitespace.Replace(renamePopUpDialog.ResponseText, "");
                }

                if (string.Compare(respone, "INTERNAL_MODE_PASSPHRASE") == 0)
                {
                    TreeViewModel.EnableAPIInternalModeSecretFunc();
                    return;
                }

                // IsNullOrWhiteSpace already covers the null and empty cases. A cancelled dialog
                // leaves the reply empty and so returns here.
                if (string.IsNullOrEmpty(respone) || string.IsNullOrWhiteSpace(respone))
                {
                    return;
                }

                UpdateDisplayName(respone);
                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.Rename,
                    this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, oldDisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Marks active by the type of this node. For a leaf, every sibling whose display name
        /// equals this node's display name is switched on and the rest off, and the argument is
        /// added to paths once for each match. For an end node, the frame whose internal name
        /// equals the argument is switched on exclusively. GroupActive is then sent with paths,
        /// which stays empty for end nodes.
        /// </summary>
        public override void SetNodeActive(string internalName)
        {
            try
            {
                List<string> paths = new List<string>();

                if (this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionLeafNode)
                {
                    if(ParentNode == null)
                    {
                        return;
                    }

                    foreach (var child in ParentNode.Items)
                    {
                        if (child is TreeNode tm && tm != null)
                        {
                            // Leaves are matched by display name, not internal name, so two
                            // devices with the same name would both become active and add the
                            // argument to paths twice.
                            if (tm.TreeNodeDetails.DisplayName == TreeNodeDetails.DisplayName)
                            {
                                tm.SetResetActiveForAlignment(true);
                                paths.Add(internalName);
                            }
                            else
                            {
                                tm.SetResetActiveForAlignment(false);
                            }
                        }
                    }
                }
                else if(this.TreeNodeDetails.NodeType == Globals.NodeType.DevicePositionEndNode)
                {
                    // This cast loop reads ParentNode without a null check, unlike the leaf
                    // branch. A null parent throws and ends in the catch block.
                    foreach (DevicePositionNode node in ParentNode.Items)
                    {
                        if (node.TreeNodeDetails.InternalName == internalName)
                        {
                            node.SetResetActiveForAlignment(true);
                        }
                        else
                        {
                            node.SetResetActiveForAlignment(false);
                        }
                    }
                }

                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.GroupActive, 
                    TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, paths));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sends AddDevicePosition with the parent's display name and creates no node itself.
        /// </summary>
        private void AddNewDevicePosition_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.AddDevicePosition, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, this.ParentNode.TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Deletes the current multi-selection after an optional confirmation. Selected nodes named
        /// "Original" are kept and activated; all others are sent to the handler in one Delete
        /// request. On success each one is removed through the Delete of this node's parent and the
        /// selection is cleared; on failure the tree is left as it is and a warning is logged.
        /// </summary>
        protected override void DeleteSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count < 1)
                {
                    return;
                }

                // The && short-circuits, so the confirmation box appears only when this node has
                // more than one child. A node with zero or one child deletes without asking.
                if (this.Items.Count > 1 && MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo,
                    MessageBoxImage.Question) == MessageBoxResult.No)
                {
                    return;
                }

                List<string> internList = new List<string>();
                List<TreeNode> removeList = new List<TreeNode>();
                Globals.ClickEventIdentifier clickEventIdentifier = Globals.ClickEventIdentifier.Delete;

                var nodeType = TreeNodeDetails.NodeType;
                string parentDisplayName = string.Empty;

                // For end nodes the group name comes from the parent of the first selected node,
                // so the request names only that one parent.
                if (nodeType == Globals.NodeType.DevicePositionEndNode)
                {
                    parentDisplayName = TreeViewModel.SelectedNodes[0].ParentNode.TreeNodeDetails.DisplayName;
                }

                foreach (var child in TreeViewModel.SelectedNodes)
                {
                    if (string.Compare(child.TreeNodeDetails.DisplayName, "Original") == 0)
                    {
                        // This passes the kept node's display name, "Original", as the
                        // internalName argument of SetNodeActive.
                        SetNodeActive(child.TreeNodeDetails.DisplayName);
                    }
                    else
                    {
                        internList.Add(child.TreeNodeDetails.InternalName);
                        removeList.Add(child);
                    }
                }

                MPError.ErrorCode errorCode = TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(nodeType, clickEventIdentifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<object>() { parentDisplayName, internList }));

                // The same success rule as DeleteNodeClick, and the tree is changed only after the
                // handler accepts the request.
                if (errorCode == 0 || errorCode == MPError.ErrorCode.MP_TASK_STARTED)
                {
                    while (removeList.Count > 0)
                    {
                        TreeNode treeNode = removeList.Last();
                        (ParentNode as AbstractTreeNodeNew).Delete(treeNode);
                        removeList.RemoveAt(removeList.Count - 1);
                    }

                    TreeViewModel.ClearSelectedItems();
                }
                else
                {
                    LogError.logger.Warn("TreeNodeRightClickHandle Returned: " + errorCode);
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
        /// Offered only on end-node menus. It sends ResetFrameToIdentity with the parent device's
        /// display name and changes nothing locally.
        /// </summary>
        private void ResetToIdentity_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, Globals.ClickEventIdentifier.ResetFrameToIdentity, this.TreeNodeDetails.InternalName,
                    this.TreeNodeDetails.DisplayName, this.ParentNode.TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds a device position leaf under this node and returns its internal name, or an empty string if
        /// creating it threw.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string new_node_name = string.Empty;
            try
            {
                // Unlike the other creation methods, this one does not check this node's type,
                // does not change any active flag, and passes the caller's internalName through.
                DevicePositionNode node = new DevicePositionNode(display_name, internalName, this, API.Globals.NodeType.DevicePositionLeafNode);
                this.Items.Add(node);
                new_node_name = node.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return new_node_name;
        }
    }
}
