/*
 * Instruments are shown in a WPF tree: an instrument section node of type InstrumentParentNode
 * holds instrument leaf nodes, and each leaf holds device position nodes, which in turn hold frame
 * end nodes. The CreateNew family builds that hierarchy under this node and returns the internal
 * name the new node ends up with, and SetResetActiveForAlignment marks which sibling is active for
 * alignment. Apart from local flags such as IsRangeVisualized, the mouse, keyboard and context
 * menu handlers leave the model to other code. They pack the node type, a ClickEventIdentifier,
 * names and extra data into a TreeNodeToTreemodelOperationHandle and pass it to
 * TreeViewModel.TreeNodeRightClickHandle. Most methods catch every exception, log its message and
 * stack trace, and then return their default result.
 */
using System;
using System.Collections.Generic;
using System.Windows.Controls;

using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows.Input;
using API.Globals;
using System.Windows;

namespace MeasurePro.ViewModels
{
    [Serializable]
    public class InstrumentNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Every constructor sets this to the display name it is given, and SetDisplayNamePrefix
        /// can replace it later.
        /// </summary>
        private string displayNamePrefix; //to display number of observations in name. like Leica(5)

        /// <summary>
        /// Only the constructors that take an InstrumentType and the CreateNew overload with
        /// isRangeVisualized set this; with any other constructor it keeps the enum's default
        /// value.
        /// </summary>
        public InstrumentType InstrumentType { get; private set; }

        //Default constructor
        public InstrumentNode(string displayName, TreeNode parentNode) : base(displayName, parentNode, NodeType.InstrumentParentNode)
        {
            try
            {
                this.displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //To add a child node
        public InstrumentNode(string displayName, TreeNode parentNode, NodeType nodeType) : base(displayName, parentNode, nodeType)
        {
            try
            {
                this.displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //To add a child node
        public InstrumentNode(string displayName, TreeNode parentNode, NodeType nodeType, InstrumentType instrumentType) : base(displayName, parentNode, nodeType)
        {
            try
            {
                this.displayNamePrefix = displayName;
                this.InstrumentType = instrumentType;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //To add a child node of a parent having already added to its root
        public InstrumentNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                this.displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //To add a child node of a parent having already added to its root
        public InstrumentNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType, InstrumentType instrumentType) : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                this.displayNamePrefix = displayName;
                this.InstrumentType = instrumentType;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the right-click menu for an instrument leaf node, and OnMouseRightButtonUp calls
        /// it again on each right click so the entries match the node's current state. If something
        /// throws, the menu is returned holding whatever items were added before the failure.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            //Set context menu
            ContextMenu contexMenu = new ContextMenu();

            try
            {
                MenuItem showMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Show
                };

                // A single entry works as a toggle: a disabled node offers Show, and an enabled
                // node gets the Hide header and the Hide handler instead.
                if (!this.TreeNodeDetails.IsNodeEnabled)
                {
                    showMenu.Click += Show;
                }
                else
                {
                    showMenu.Header = MeasurePro.Properties.Resources.Hide;
                    showMenu.Click += Hide;
                }

                MenuItem setActive = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeSetActive
                };

                setActive.Click += SetActive_Click;

                MenuItem deleteMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Delete
                };

                deleteMenu.Click += DeleteNodeClick;

                MenuItem renameMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Rename
                };

                renameMenu.Click += RenameCurrentNode;

                MenuItem rangeInfo = null;

                // The header and the handler follow the current IsRangeVisualized flag, which
                // HideRangeInfo and ShowRangeInfo flip.
                if (this.TreeNodeDetails.IsRangeVisualized)
                {
                    rangeInfo = new MenuItem
                    {
                        Header = MeasurePro.Properties.Resources.TreeHideRangeInfo
                    };

                    rangeInfo.Click += HideRangeInfo;
                }
                else
                {
                    rangeInfo = new MenuItem
                    {
                        Header = MeasurePro.Properties.Resources.TreeShowRangeInfo
                    };

                    rangeInfo.Click += ShowRangeInfo;
                }

                MenuItem moveInstrument = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeMoveInstrument
                };

                moveInstrument.Click += MoveInstrument_Click;

                // The order of the Items.Add calls sets the menu order: Show or Hide, Delete, Set
                // Active if offered, then Move Instrument.
                contexMenu.Items.Add(showMenu);
                contexMenu.Items.Add(deleteMenu);

                // Set Active is only offered when this node is not already the active one.
                if(!this.TreeNodeDetails.IsThisNodeActive)
                {
                    contexMenu.Items.Add(setActive);
                }

                contexMenu.Items.Add(moveInstrument);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return contexMenu;
        }

        /// <summary>
        /// Builds the right-click menu for the instrument section node: Show All or Hide All
        /// (toggled by IsNodeEnabled), Clear All, and Connect All, which acts on all the instrument
        /// leaves below.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu contexMenu = new ContextMenu();

            try
            {
                MenuItem showMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowAll
                };

                if (!this.TreeNodeDetails.IsNodeEnabled)
                {
                    showMenu.Click += Show;
                }
                else
                {
                    showMenu.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    showMenu.Click += Hide;
                }

                MenuItem clearAllMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.ClearAll
                };

                clearAllMenu.Click += ClearAllNodes;

                MenuItem connectMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.ConnectAll
                };
                connectMenu.Click += ConnectAll_Click;

                contexMenu.Items.Add(showMenu);
                contexMenu.Items.Add(clearAllMenu);
                contexMenu.Items.Add(connectMenu);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return contexMenu;
        }

        /// <summary>
        /// Lets the base class replace the stored prefix, for example when the display name
        /// changes.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            this.displayNamePrefix = prefix;
        }

        /// <summary>
        /// Adds a new instrument leaf under this node and returns its internal name. The return
        /// value is an empty string if construction or the Add call throws, so callers should check
        /// for empty rather than for null.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string newInternalName = string.Empty;

            try
            {
                // An empty internalName, the default, is passed on as it is; the internal name the
                // node actually has is read back on the line after the Add.
                InstrumentNode instrumentNode = new InstrumentNode(display_name, internalName, this, NodeType.InstrumentLeafNode);

                this.Items.Add(instrumentNode);

                newInternalName = instrumentNode.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return newInternalName;
        }

        /// <summary>
        /// Same as the overload above, except the new leaf also receives its InstrumentType.
        /// </summary>
        public string CreateNew(string display_name, InstrumentType instrumentType, string internalName = "")
        {
            string newInternalName = string.Empty;

            try
            {
                InstrumentNode instrumentNode = new InstrumentNode(display_name, internalName, this, NodeType.InstrumentLeafNode, instrumentType);

                this.Items.Add(instrumentNode);

                newInternalName = instrumentNode.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return newInternalName;
        }

        /// <summary>
        /// Creates a leaf whose internal name is left for the base to produce. It then sets
        /// IsRangeVisualized and InstrumentType on this node, the one the method is called on; the
        /// new child only gets the instrument type through its constructor.
        /// </summary>
        public string CreateNew(string display_name, bool isRangeVisualized, InstrumentType instrumentType)
        {
            string newInternalName = string.Empty;

            try
            {
                InstrumentNode instrumentNode = new InstrumentNode(display_name, string.Empty, this, NodeType.InstrumentLeafNode, instrumentType);

                this.Items.Add(instrumentNode);

                newInternalName = instrumentNode.TreeNodeDetails.InternalName;

                this.TreeNodeDetails.IsRangeVisualized = isRangeVisualized;
                this.InstrumentType = instrumentType;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return newInternalName;
        }

        /// <summary>
        /// Adds a device position node, and one frame end node under it, beneath an instrument
        /// leaf. On any other node type it does nothing and returns an empty string. Both ref
        /// arguments are overwritten with the display names the new nodes actually hold. The method
        /// returns the device position's internal name, not the frame's.
        /// </summary>
        public string CreateNewDevicePosition(ref string deviceDisplayName, ref string frameName)
        {
            string frameIntenalName = string.Empty;

            try
            {
                if (this.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode)
                {
                    DevicePositionNode parentDevicePositionNode = new DevicePositionNode(deviceDisplayName, string.Empty, this, NodeType.DevicePositionLeafNode);
                    this.Items.Add(parentDevicePositionNode);

                    deviceDisplayName = parentDevicePositionNode.TreeNodeDetails.DisplayName;

                    // The count is read after the Add, so a value under 2 means the new device
                    // position is the only child; only then is it made active. Adding a further
                    // device position leaves the active flags of existing siblings as they were.
                    if (this.Items.Count < 2)
                    {
                        parentDevicePositionNode.SetResetActiveForAlignment(true);
                    }

                    DevicePositionNode child = new DevicePositionNode(frameName, string.Empty, parentDevicePositionNode, NodeType.DevicePositionEndNode);
                    parentDevicePositionNode.Items.Add(child);

                    // In the same way, the new frame becomes active only when it is the first
                    // frame under its device position.
                    if (parentDevicePositionNode.Items.Count < 2)
                    {
                        child.SetResetActiveForAlignment(true);
                    }

                    frameName = child.TreeNodeDetails.DisplayName;

                    frameIntenalName = parentDevicePositionNode.TreeNodeDetails.InternalName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return frameIntenalName;
        }

        /// <summary>
        /// Adds a device position under an instrument leaf and makes it the only active child.
        /// Every other TreeNode child is reset to inactive, and items that are not TreeNode are
        /// skipped. The method returns the new node's internal name, or an empty string when this
        /// is not an InstrumentLeafNode.
        /// </summary>
        public string CreateNewDevicePositionLeafNode(string deviceDisplayName)
        {
            string frameIntenalName = string.Empty;

            try
            {
                if (this.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode)
                {
                    DevicePositionNode parentDevicePositionNode = new DevicePositionNode(deviceDisplayName, string.Empty, this, NodeType.DevicePositionLeafNode);
                    this.Items.Add(parentDevicePositionNode);
                    frameIntenalName = parentDevicePositionNode.TreeNodeDetails.InternalName;

                    foreach (object item in this.Items)
                    {
                        if (item is TreeNode childNode && childNode != null)
                        {
                            // Matching is done by internal name, so only the node just added is
                            // set active, even if siblings share its display name.
                            if (childNode.TreeNodeDetails.InternalName == parentDevicePositionNode.TreeNodeDetails.InternalName)
                            {
                                childNode.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                childNode.SetResetActiveForAlignment(false);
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

            return frameIntenalName;
        }

        /// <summary>
        /// Adds a frame end node under a device position of this instrument leaf and returns the
        /// frame's internal name. If no device position can be chosen, it returns an empty string
        /// and leaves both ref arguments unchanged; on success they are overwritten with the
        /// display names actually used.
        /// </summary>
        public string CreateNewFrame(ref string deviceDisplayName, ref string frameName, NodeType nodeType)
        {
            string childDevicePositionInternalName = string.Empty;

            try
            {
                DevicePositionNode parentDevicePositionNode = null;

                if (this.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode)
                {
                    // With no children yet, a device position is created from deviceDisplayName
                    // and made active, so the first frame always has a parent.
                    if (this.Items.Count < 1)
                    {
                        parentDevicePositionNode = new DevicePositionNode(deviceDisplayName, string.Empty, this, NodeType.DevicePositionLeafNode);
                        this.Items.Add(parentDevicePositionNode);

                        parentDevicePositionNode.SetResetActiveForAlignment(true);
                    }
                    else
                    {
                        // A display-name match wins and stops the loop; otherwise the last active
                        // item seen is kept. For example, with children A (active) and B and
                        // deviceDisplayName "B", A is picked first and then replaced by B on the
                        // match; with an empty name, A is kept.
                        foreach (AbstractTreeNodeNew item in this.Items)
                        {
                            if (!string.IsNullOrEmpty(deviceDisplayName) && item.TreeNodeDetails.DisplayName == deviceDisplayName)
                            {
                                parentDevicePositionNode = item as DevicePositionNode; ;
                                break;
                            }

                            if (item.TreeNodeDetails.IsThisNodeActive)
                            {
                                parentDevicePositionNode = item as DevicePositionNode;
                            }
                        }
                    }

                    // If no child matches and none is active, or the item picked is not a
                    // DevicePositionNode, the 'as' cast leaves this null and no frame is created.
                    if (parentDevicePositionNode == null)
                    {
                        return childDevicePositionInternalName;
                    }

                    DevicePositionNode child = new DevicePositionNode(frameName, string.Empty, parentDevicePositionNode, NodeType.DevicePositionEndNode);
                    parentDevicePositionNode.Items.Add(child);

                    childDevicePositionInternalName = child.TreeNodeDetails.InternalName;

                    // The device name is written back too, because the chosen parent may have been
                    // picked by its active flag rather than by the name passed in.
                    deviceDisplayName = parentDevicePositionNode.TreeNodeDetails.DisplayName;
                    frameName = child.TreeNodeDetails.DisplayName;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return childDevicePositionInternalName;
        }

        /// <summary>
        /// Makes the sibling instrument with the given internal name active and every other sibling
        /// inactive. It does this only when this node's parent is the instrument section. The flag
        /// changes run through InvokeUIAction because they affect bound tree items.
        /// </summary>
        public void SetNodeActive(string internalName, bool activeOrInactive, bool updateTreeModelData = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    if (this.ParentNode.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode)
                    {
                        // The loop variable is typed InstrumentNode, so every item under the
                        // section node is expected to be an instrument node.
                        foreach (InstrumentNode childInstrument in this.ParentNode.Items)
                        {
                            if (childInstrument.TreeNodeDetails.InternalName == internalName)
                            {
                                childInstrument.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                childInstrument.SetResetActiveForAlignment(false);
                            }
                        }
                    }
                });

                // Pass false when the tree model already knows about the change, so only the tree
                // display is updated and no GroupActive request is sent back.
                if(updateTreeModelData)
                {
                    TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.GroupActive, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalName);
                    TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The menu is rebuilt on each right click so that the toggle headers match the current
        /// flags. Node types other than the section and the instrument leaf keep whatever
        /// ContextMenu they already had.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // The upward visual search finds the tree item that owns the event source. The
                // event bubbles up through the ancestor items, and this check lets only the item
                // that was actually clicked react.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;  //This gets executed by event child. We are using e.Handled at all the ending points of Event Triggers
                }

                if (this.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode)
                {
                    this.ContextMenu = this.PopulateContextMenuForSection();
                }
                else if (this.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode)
                {
                    this.ContextMenu = this.PopulateContextMenu();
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
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;   //This gets executed by event child. We are using e.Handled at all the ending points of Event Triggers
                }

                // F2 is only marked as handled, which stops it from routing further; no rename is
                // started here.
                if (e.Key == Key.F2)
                {
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        this.DeleteSelected(this, e);

                        e.Handled = true;
                    }
                    else
                    {
                        if (this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                        {
                            this.ClearAllNodes(this, e);
                        }
                        else
                        {
                            this.DeleteNodeClick(this, e);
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
        /// Only passes the event to the base implementation, so that an exception there is logged
        /// instead of reaching the WPF dispatcher.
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

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;   //This gets executed by event child. We are using e.Handled at all the ending points of Event Triggers
                }

                // On the section node, a double click toggles between expanding and collapsing all
                // of its descendants, according to IsCollapsed.
                if (this.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode)
                {
                    if (this.TreeNodeDetails.IsCollapsed)
                    {
                        this.ExpandAll();
                    }
                    else
                    {
                        this.CollapseAll();
                    }
                }
                else
                {
                    // On other nodes, only enabled ones send DisplayInstrumentDetails, and
                    // e.Handled is set only on that path.
                    if (this.TreeNodeDetails.IsNodeEnabled)
                    {
                        e.Handled = true;
                        TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.DisplayInstrumentDetails, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null);
                        TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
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
        /// Makes this instrument the active one among its siblings and sends a GroupActive request
        /// that carries this node's internal name.
        /// </summary>
        private void SetActive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The early returns here and below leave the method before e.Handled is set at the
                // end, so in those cases the click event keeps routing.
                if (this.ParentNode == null)
                {
                    return;
                }

                // Changing the active instrument is refused while any operation mode is running;
                // the user is told to leave that mode first.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpPleaseExitFromCurrentModeBeforeSettingActive, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "SetActive_Click", true);
                    return;
                }

                string nodesActiveInternalName = this.TreeNodeDetails.InternalName;

                foreach (object item in this.ParentNode.Items)
                {
                    if (item is TreeNode childInstrumentNode && childInstrumentNode != null)
                    {
                        // Siblings are compared by display name, not by internal name as
                        // SetNodeActive does, so every sibling sharing this display name is set
                        // active.
                        if (childInstrumentNode.TreeNodeDetails.DisplayName == this.TreeNodeDetails.DisplayName)
                        {
                            childInstrumentNode.SetResetActiveForAlignment(true);
                        }
                        else
                        {
                            childInstrumentNode.SetResetActiveForAlignment(false);
                        }
                    }
                }

                TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.GroupActive, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, nodesActiveInternalName);
                TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Clears the flag first, so the next menu built offers Show Range Info again, and then
        /// asks the tree model to hide the range display.
        /// </summary>
        private void HideRangeInfo(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TreeNodeDetails.IsRangeVisualized = false;
                TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.HideInstrumentRangeInfo, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null);
                TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            e.Handled = true;
        }

        /// <summary>
        /// The mirror image of HideRangeInfo: it sets the flag so the menu next offers Hide, and
        /// then sends ShowInstrumentRangeInfo.
        /// </summary>
        private void ShowRangeInfo(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TreeNodeDetails.IsRangeVisualized = true;
                TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.ShowInstrumentRangeInfo, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null);
                TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Sets IsRangeVisualized to true on this node and sends a MoveInstrument request that
        /// carries only this node's names.
        /// </summary>
        private void MoveInstrument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TreeNodeDetails.IsRangeVisualized = true;
                TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.MoveInstrument, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null);
                TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Collects the internal names of the InstrumentLeafNode entries that GetAllChildren
        /// returns for this node; device position and frame nodes are filtered out by the type
        /// check. It sets IsRangeVisualized on the section node and sends the list with
        /// ConnectAllInstruments.
        /// </summary>
        private void ConnectAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> internalNames = new List<string>();
                ClickEventIdentifier clickEvent = ClickEventIdentifier.ConnectAllInstruments;

                foreach (TreeNode aChild in this.GetAllChildren(this))
                {
                    if (aChild.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode)
                    {
                        internalNames.Add(aChild.TreeNodeDetails.InternalName);
                    }
                }

                this.TreeNodeDetails.IsRangeVisualized = true;
                TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, clickEvent, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames);
                TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            e.Handled = true;
        }

        /// <summary>
        /// Sends a Delete request that lists the internal names involved; the node is not removed
        /// from the tree here. A node without a parent sends nothing, but the event is still marked
        /// handled.
        /// </summary>
        protected override void DeleteNodeClick(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.ParentNode != null)
                {
                    List<string> internalNames = new List<string> { this.TreeNodeDetails.InternalName };
                    // For leaf node types, the internal names of the direct children, such as
                    // device positions, are added after this node's own name. Grandchildren like
                    // frames are not added here.
                    if (this.TreeNodeDetails.NodeType.ToString().Contains("Leaf"))
                    {
                        foreach(TreeNode child in this.Items)
                        {
                            internalNames.Add(child.TreeNodeDetails.InternalName);
                        }
                    }

                    ClickEventIdentifier clickEvent = ClickEventIdentifier.Delete;

                    TreeNodeToTreemodelOperationHandle nodeIdentifiers = new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, clickEvent, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames);
                    TreeViewModel.TreeNodeRightClickHandle(nodeIdentifiers);
                }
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
