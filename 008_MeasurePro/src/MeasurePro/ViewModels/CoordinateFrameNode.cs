/*
 * Provides a WPF tree item for coordinate frames: one instance can be the section node that holds
 * the frames, and its children are individual frame leaves. Right-click rebuilds a context menu on
 * each use, picking the section or leaf menu from the node type. Menu, keyboard and mouse handlers
 * mostly wrap the node's type, an action identifier, its internal name and display name in a
 * TreeNodeToTreemodelOperationHandle and pass it to TreeViewModel.TreeNodeRightClickHandle. Which
 * frame is active is set per child through SetResetActiveForAlignment and reported with
 * GroupActive, and a frame displayed as "World Frame" is kept out of deletion, rename and edit.
 * Most methods catch any exception and log its message and stack trace instead of rethrowing.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeasurePro.ViewModels
{

    #region CLASS

    /// <summary>
    ///     Class that contains methods and events pertinent to coordinate frame parent node and leaf nodes.
    /// </summary>
    [Serializable]
    public class CoordinateFrameNode : AbstractTreeNodeNew
    {
        #region Class Level Declaration

        /// <summary>
        /// Holds the display name given at construction; SetDisplayNamePrefix replaces it.
        /// </summary>
        private string displayNamePrefix;

        #endregion

        #region Constructor

        /// <summary>
        /// Builds a section node: the node type is fixed to CoordinateFrameParentNode, so
        /// right-click gives the section menu and double-click toggles expansion.
        /// </summary>
        public CoordinateFrameNode(string displayName, TreeNode parentNode) : base(displayName, parentNode, API.Globals.NodeType.CoordinateFrameParentNode)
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
        /// Takes an explicit node type, so the same class can be a section or a leaf.
        /// </summary>
        public CoordinateFrameNode(string displayName, TreeNode parentNode, API.Globals.NodeType nodeType) : base(displayName, parentNode, nodeType)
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
        /// Also passes an internal name to the base; CreateNew uses this overload to build leaf
        /// frames.
        /// </summary>
        public CoordinateFrameNode(string displayName,string internalName, TreeNode parentNode, API.Globals.NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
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

        #endregion

        #region Context Menus

        /// <summary>
        /// Builds the menu for a single frame leaf; if an exception occurs partway, the menu is
        /// still returned with whatever items were added before it.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                MenuItem show = new MenuItem()
                {
                    Header = Properties.Resources.Show
                };

                // The first item toggles: a hidden node offers Show, and an enabled node offers
                // Hide wired to Hide instead.
                if (!TreeNodeDetails.IsNodeEnabled)
                    show.Click += Show;
                else
                {
                    show.Header = Properties.Resources.Hide;
                    show.Click += Hide;
                }

                MenuItem setActive = new MenuItem { Header = Properties.Resources.TreeSetActive };
                setActive.Click += SetActive_Click;


                MenuItem delete = new MenuItem()
                {
                    Header = Properties.Resources.Delete
                };
                delete.Click += DeleteNodeClick;

                MenuItem rename = new MenuItem()
                {
                    Header = Properties.Resources.Rename
                };
                rename.Click += RenameCurrentNode;

                MenuItem edit = new MenuItem()
                {
                    Header = Properties.Resources.TreeEditFrame
                };
                edit.Click += EditFrame;


                contextMenu.Items.Add(show);
                // string.Compare here is case-sensitive, so only a display name of exactly "World
                // Frame" hides Delete, Rename and Edit.
                if (string.Compare(TreeNodeDetails.DisplayName, "World Frame") != 0)
                {
                    contextMenu.Items.Add(delete);
                    contextMenu.Items.Add(rename);
                    contextMenu.Items.Add(edit);
                }



                // Set Active is offered only while this frame is not already the active one.
                if (!TreeNodeDetails.IsThisNodeActive)
                {
                    contextMenu.Items.Add(setActive);

                }

                //Menu Items for Report
                MenuItem reportContextMenu = new MenuItem { Header = Properties.Resources.Report };

                MenuItem reportToActive = new MenuItem { Header = Properties.Resources.TreeAddToActiveReport };
                // The second argument picks the active report (true) or a new one (false); the
                // third is false because a single frame, not a whole section, is added.
                reportToActive.Click += (sender, e) =>
                {
                    AddToReport(e, true, false);
                };
                MenuItem reportToNew = new MenuItem { Header = Properties.Resources.TreeCreateNewAndAddToReport };
                reportToNew.Click += (sender, e) =>
                {
                    AddToReport(e, false, false);
                };

                reportContextMenu.Items.Add(reportToActive);
                reportContextMenu.Items.Add(reportToNew);

                contextMenu.Items.Add(reportContextMenu);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return contextMenu;
        }

        /// <summary>
        /// Builds the section menu: Show All or Hide All by enabled state, Add Frame, and the
        /// report submenu.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                MenuItem show = new MenuItem { Header = Properties.Resources.TreeShowAll };

                if (!TreeNodeDetails.IsNodeEnabled)
                    show.Click += Show;
                else
                {
                    show.Header = Properties.Resources.TreeHideAll;
                    show.Click += Hide;
                }

                MenuItem clear = new MenuItem { Header = Properties.Resources.ClearAll };
                clear.Click += ClearAll_Click;

                MenuItem add = new MenuItem { Header = Properties.Resources.AddFrame };
                add.Click += AddFrameClick;
                
                contextMenu.Items.Add(show);              
                contextMenu.Items.Add(add);

                //Menu Items for Report

                MenuItem reportContextMenu = new MenuItem { Header = Properties.Resources.Report };

                MenuItem reportToActive = new MenuItem { Header = Properties.Resources.TreeAddToActiveReport };
                reportToActive.Click += (sender, e) =>
                {
                    // Third argument true marks the request as coming from a section, unlike the
                    // leaf menu which passes false.
                    AddToReport(e, true, true);
                };
                MenuItem reportToNew = new MenuItem { Header = Properties.Resources.TreeCreateNewAndAddToReport };
                reportToNew.Click += (sender, e) =>
                {
                    AddToReport(e, false, true);
                };

                reportContextMenu.Items.Add(reportToActive);
                reportContextMenu.Items.Add(reportToNew);

                contextMenu.Items.Add(reportContextMenu);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return contextMenu;
        }
        
        /// <summary>
        /// Replaces the stored prefix; unlike the other members this has no exception handling.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;
        }

        #endregion

        #region Overrided Methods

        /// <summary>
        /// Creates a leaf frame with this node as parent, appends it to Items and returns the
        /// internal name the child's details hold after construction; on an exception it returns
        /// string.Empty.
        /// </summary>
        public override string CreateNew(string display_name, string internalName="")
        {
            string generatedInternalName = string.Empty;
            try
            {
                CoordinateFrameNode child = new CoordinateFrameNode(display_name, internalName, this, API.Globals.NodeType.CoordinateFrameLeafNode);
                Items.Add(child);
                generatedInternalName = child.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return generatedInternalName;
        }
        /// <summary>
        /// Chooses the last frame in the list as the new active frame. On a section node with
        /// children it takes its own last child and calls SetNodeActive; on a leaf whose parent has
        /// children it marks the parent's last item active directly. For example, with three
        /// children the item at index 2 is chosen. If the item there is not a TreeNode the cast
        /// gives null and the resulting exception is logged.
        /// </summary>
        public void MakeLastFrameActiveAfterFrameDeletion()
        {
            try
            {
                string lastFrameInternalName = string.Empty;

                if (TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameParentNode
                    && Items.Count > 0)
                {
                    lastFrameInternalName = (Items[(Items.Count - 1)] as TreeNode).TreeNodeDetails.InternalName;

                    SetNodeActive(lastFrameInternalName);
                }
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameLeafNode
                          && ParentNode != null &&
                          ParentNode.Items.Count > 0){
                          (ParentNode.Items[ParentNode.Items.Count - 1] as TreeNode).SetResetActiveForAlignment(true);
                    // Only the internal name is kept; the GroupActive request below is built from
                    // it.
                    lastFrameInternalName = (ParentNode.Items[ParentNode.Items.Count - 1] as TreeNode).TreeNodeDetails.InternalName;
                    }
                  




                    // Runs whether or not a branch matched, so with no children or no parent the
                    // request carries an empty internal name; type and display name come from this
                    // node, not the chosen frame.
                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.GroupActive, lastFrameInternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Mouse Events

        /// <summary>
        /// The base handler is not called; the menu is rebuilt on every right-button release so its
        /// labels match the current enabled and active state.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Routed events bubble up through ancestor tree items, so each item reacts only
                // when it is the item nearest the event source.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as
                    DependencyObject) != this) //To make sure that the mouse right button is clicked on current treeviewitem and not the parent or child item
                {
                    return;
                }

                // Section versus leaf is decided from the enum member's name, e.g.
                // CoordinateFrameParentNode contains "Parent".
                if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    ContextMenu = PopulateContextMenuForSection();
                }
                else
                    ContextMenu = PopulateContextMenu();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// F2 renames only an enabled node; Shift+Delete deletes, and plain Delete does nothing
        /// here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as
                    DependencyObject) != this) //To make sure that the key action is performed on current treeviewitem and not the parent or child item
                {
                    return;
                }

                if (e.Key == Key.F2)
                {
                    if (!TreeNodeDetails.IsNodeEnabled)
                        return;
                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }

                if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // With more than one node selected the whole selection is deleted, otherwise
                    // only this node.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        DeleteNodeClick(this, e);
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
        /// Only adds exception logging around the base behavior.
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
        /// A section toggles expand and collapse; an enabled leaf asks the tree model to show its
        /// frame details, and a disabled leaf is ignored.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as
                    DependencyObject) != this) //To make sure that the mouse double-click is performed on current treeviewitem and not the parent or child item
                {
                    return;
                }

                if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    if (TreeNodeDetails.IsCollapsed)
                    {
                        ExpandAll();
                    }
                    else
                    {
                        CollapseAll();
                    }

                    return;
                }

                // Marking the event handled stops the double-click from also reaching ancestor
                // items.
                if (TreeNodeDetails.IsNodeEnabled)
                {
                    //Prevent further double click event propagation - added for priority in child frames
                    e.Handled = true;

                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.DisplayFrameDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        #endregion

        #region Event Handlers

        /// <summary>
        /// Clears a section while keeping the World Frame child, which is marked active instead of
        /// removed. The section's own internal name goes first in the list, then each removed
        /// child. For example, children [World Frame, A, B] give the list [section, A, B] and leave
        /// only World Frame in Items.
        /// </summary>
        private void ClearAll_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> internalNameList = new List<string>
                        {
                            TreeNodeDetails.InternalName
                        };
                List<TreeNode> childNodeList = new List<TreeNode>();
                foreach (var item in Items)
                {
                    if (item is AbstractTreeNodeNew abstractNode)
                    {
                        if (abstractNode != null)
                        {
                            if (string.Compare(abstractNode.TreeNodeDetails.DisplayName, "World Frame") == 0)
                            {
                                abstractNode.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                internalNameList.Add(abstractNode.TreeNodeDetails.InternalName);
                                childNodeList.Add(abstractNode);
                            }
                        }
                    }
                }
                // Children are removed from Items starting from the last one collected.
                while (childNodeList.Count > 0)
                {
                    TreeNode deletedNode = childNodeList.Last();
                    Items.Remove(deletedNode);
                    childNodeList.RemoveAt(childNodeList.Count - 1);
                }
                // A single Delete request carries every removed name, rather than one request per
                // child.
                API.Globals.ClickEventIdentifier clickEventIdentifier = API.Globals.ClickEventIdentifier.Delete;
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, clickEventIdentifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, internalNameList));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Makes this frame the only active one among its siblings, matched by internal name, then
        /// reports GroupActive.
        /// </summary>
        private void SetActive_Click(object sender, RoutedEventArgs e)
        {

            try
            {

                // With no parent there are no siblings to update; this return also skips setting
                // e.Handled at the end.
                if (ParentNode == null)
                {
                    return;
                }

                foreach (var childNode in ParentNode.Items)
                {
                    if (childNode is TreeNode childTreeNode)
                    {
                        if (childTreeNode != null)
                        {
                            if (childTreeNode.TreeNodeDetails.InternalName == TreeNodeDetails.InternalName)
                            {
                                childTreeNode.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                childTreeNode.SetResetActiveForAlignment(false);
                            }

                        }
                    }
                }


                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.GroupActive, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Only forwards an AddFrame request for this section; no child is added to Items here.
        /// </summary>
        private void AddFrameClick(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AddFrame, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Deletes one frame through the tree model. A node with no parent or named "World Frame"
        /// is left alone. The Delete request is sent first; for a leaf the last sibling is then
        /// made active, and the selection is cleared. e.Handled is set even when nothing was
        /// deleted.
        /// </summary>
        protected override void DeleteNodeClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //Block World frame for deletion 
                if (ParentNode != null && TreeNodeDetails.DisplayName != "World Frame")
                {
                    // The list form matches what ClearAll_Click sends, here with only this node's
                    // name.
                    List<string> toBeDeletedNodeInternalNames = new List<string>
                {
                   TreeNodeDetails.InternalName
                };
                    API.Globals.ClickEventIdentifier clickEventIdentifier = API.Globals.ClickEventIdentifier.Delete;
                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, clickEventIdentifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, toBeDeletedNodeInternalNames));

                    if (TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameLeafNode)
                    {
                        MakeLastFrameActiveAfterFrameDeletion();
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
        /// Public, unlike the other handlers; only forwards an EditFrame request and marks the
        /// event handled.
        /// </summary>
        public void EditFrame(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.EditFrame, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }
        #endregion
    }

    #endregion
}
