/*
 * Backs a mesh entry in the measurement tree view. A node is either a parent (section) node or a
 * leaf node. It builds right-click menus that depend on its node type and on how many nodes are
 * selected, and it handles keyboard shortcuts and double-clicks. Menu and shortcut actions do not
 * change the mesh themselves: they pack the node type, an action identifier, the internal and
 * display names and an optional payload into a TreeNodeToTreemodelOperationHandle and pass it to
 * TreeViewModel.TreeNodeRightClickHandle. Every entry point catches exceptions and sends the
 * message and stack trace to LogError.logger instead of rethrowing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using API.Globals;

namespace MeasurePro.ViewModels
{
    [Serializable]
    public class MeshNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Holds the display name given at construction, or the value later passed to
        /// SetDisplayNamePrefix.
        /// </summary>
        private string displayNamePrefix;
        /// <summary>
        /// Creates a parent (section) node. Node type MeshParentNode is fixed here, so a node built
        /// through this constructor gets the section menu and the expand/collapse double-click
        /// behaviour.
        /// </summary>
        public MeshNode(string displayName, MeasurePro.Models.TreeNode parentNode) : base(displayName, parentNode, NodeType.MeshParentNode)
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
        /// Lets the caller choose the node type, for example MeshLeafNode for a single mesh under a
        /// section.
        /// </summary>
        public MeshNode(string displayName, MeasurePro.Models.TreeNode parentNode, NodeType nodeType) : base(displayName, parentNode, nodeType)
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
        /// Passes an explicit internal name to the base class. CreateNew uses this form so that
        /// leaf nodes keep the identifier the caller supplies.
        /// </summary>
        public MeshNode(string displayName, string internalName, MeasurePro.Models.TreeNode parentNode, NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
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

        #region [context menu]
        /// <summary>
        /// Builds the leaf menu: a show/hide toggle, Delete, Rename, Change Color, Sample Points
        /// and an Export submenu. If any step throws, the menu built up to that point is still
        /// returned, so the user may see a partial menu rather than none.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu cm = new ContextMenu();
            try
            {
                var show = new MenuItem()
                {
                    Header = Properties.Resources.Show
                };

                // The toggle depends on the current state. An enabled node is offered Hide, and a
                // disabled node is offered Show. The header and the handler change together so
                // that they always match.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    show.Click += new RoutedEventHandler(Show);
                }
                else
                {
                    show.Header = Properties.Resources.Hide;
                    show.Click += new RoutedEventHandler(Hide);
                }

                var delete = new MenuItem()
                {
                    Header = Properties.Resources.Delete
                };
                delete.Click += new RoutedEventHandler(DeleteNodeClick);

                var rename = new MenuItem()
                {
                    Header = Properties.Resources.Rename
                };
                rename.Click += new RoutedEventHandler(RenameCurrentNode);

                var changeColor = new MenuItem()
                {
                    Header = Properties.Resources.TreeChangeColor
                };
                changeColor.Click += new RoutedEventHandler(ChangeColor);

                var samplePoints = new MenuItem()
                {
                    Header = Properties.Resources.TreeSamplePoints
                };
                samplePoints.Click += new RoutedEventHandler(SamplePoints);

                cm.Items.Add(show);
                cm.Items.Add(delete);
                cm.Items.Add(rename);
                cm.Items.Add(changeColor);
                cm.Items.Add(samplePoints);

                // Only the STL branch, with its ASCII and Binary children, is attached under
                // Export. Both children route to the same export action and differ only in the
                // format they put in the payload.
                var exportMenu = new MenuItem() { Header = Properties.Resources.TreeExport };
                var exportSTL = new MenuItem() { Header = Properties.Resources.STL };
                var exportSTLASCII = new MenuItem() { Header = Properties.Resources.ASCII };
                exportSTLASCII.Click += new RoutedEventHandler(ExportSTLASCII_Click);
                var exportSTLBin = new MenuItem() { Header = Properties.Resources.Binary };
                exportSTLBin.Click += new RoutedEventHandler(ExportSTLBin_Click);
                exportSTL.Items.Add(exportSTLASCII);
                exportSTL.Items.Add(exportSTLBin);
                var exportPRC = new MenuItem() { Header = Properties.Resources.PRC };
                exportPRC.Click += new RoutedEventHandler(ExportPRC_Click);
                var exportHSF = new MenuItem() { Header = Properties.Resources.HSF };
                exportHSF.Click += new RoutedEventHandler(ExportHSF_Click);
                exportMenu.Items.Add(exportSTL);
                cm.Items.Add(exportMenu);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return cm;
        }

        /// <summary>
        /// Builds the section (parent) menu: Show All or Hide All, Fit View and Clear All. The
        /// show/hide choice follows the same enabled-state rule as the leaf menu.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu cm = new ContextMenu();
            try
            {
                MenuItem showAll = new MenuItem()
                {
                    Header = Properties.Resources.TreeShowAll
                };


                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    showAll.Click += new RoutedEventHandler(Show);
                }
                else
                {
                    showAll.Header = Properties.Resources.TreeHideAll;
                    showAll.Click += new RoutedEventHandler(Hide);
                }

                var fitViewSegment = new MenuItem()
                {
                    Header = Properties.Resources.FitView
                };
                fitViewSegment.Click += new RoutedEventHandler(FitViewThisSegment);

                var clearAll = new MenuItem()
                {
                    Header = Properties.Resources.ClearAll
                };
                clearAll.Click += new RoutedEventHandler(ClearAllNodes);

                var exportAllSegment = new MenuItem()
                {
                    Header = Properties.Resources.TreeExportAll
                };
                exportAllSegment.Click += new RoutedEventHandler(ExportAllNodeData);

                cm.Items.Add(showAll);
                cm.Items.Add(fitViewSegment);
                cm.Items.Add(clearAll);


            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return cm;
        }


        protected override void SetDisplayNamePrefix(string prefix)
        {
            this.displayNamePrefix = prefix;
        }

        /// <summary>
        /// Adds a MeshLeafNode child under this node and returns its internal name. The name is
        /// read back from the new node's details rather than copied from the argument, so whatever
        /// the base class stores is what the caller gets. If creation fails, the error is logged
        /// and an empty string is returned.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string retInternalName = string.Empty;
            try
            {
                // This node becomes the child's parent. The child is also added to Items, so the
                // tree view shows it straight away.
                MeshNode treenode = new MeshNode(display_name, internalName, this, NodeType.MeshLeafNode);
                this.Items.Add(treenode);
                retInternalName = treenode.TreeNodeDetails.InternalName;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retInternalName;
        }
        #endregion

        #region [override]
        /// <summary>
        /// Chooses the context menu when the right button is released. A selection of more than one
        /// node takes priority over node type. Node types other than the two mesh types leave the
        /// existing ContextMenu unchanged.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble up through ancestor tree items. This check lets only the
                // item that was actually clicked build its menu, so a parent does not replace the
                // menu of the child the user clicked.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this) return;

                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    this.ContextMenu = PopulateContextMenuForSelected();
                }
                else if (TreeNodeDetails.NodeType == NodeType.MeshParentNode)
                {
                    this.ContextMenu = PopulateContextMenuForSection();
                }
                else if (TreeNodeDetails.NodeType == NodeType.MeshLeafNode)
                {
                    this.ContextMenu = PopulateContextMenu();
                }
                
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// F2 renames the node, but only while it is enabled. Shift+Delete deletes. Delete without
        /// Shift, and all other keys, are left to other handlers.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                // Applies the same bubbling guard as the right-click handler, so a key press on a
                // child is not handled again by each ancestor.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this) return;

                if (e.Key == Key.F2)
                {
                    if (!TreeNodeDetails.IsNodeEnabled)
                        return;

                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // With several nodes selected, Shift+Delete removes the whole selection,
                    // whatever this node's own type.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        // Any node type whose name contains "Parent" clears all of its children
                        // instead of deleting itself. For example, MeshParentNode takes the
                        // ClearAllNodes path and MeshLeafNode takes DeleteNodeClick.
                        if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                            ClearAllNodes(this, e);
                        else
                            DeleteNodeClick(this, e);
                        e.Handled = true;
                    }
                }                
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }



        /// <summary>
        /// Calls the base behaviour unchanged, wrapped so that an exception is logged instead of
        /// reaching the UI.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// On a parent, a double-click toggles between expand-all and collapse-all and returns
        /// without marking the event handled. On an enabled leaf, it asks the tree model for the
        /// mesh data details. On a disabled leaf it does nothing.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeNodeDetails.NodeType == NodeType.MeshParentNode)
                {
                    if (TreeNodeDetails.IsCollapsed)
                        ExpandAll();
                    else
                        CollapseAll();
                    return;
                }
                // A disabled leaf returns here before the event is marked handled, so the
                // double-click stays unhandled and no request is sent.
                if (!TreeNodeDetails.IsNodeEnabled) return;
                e.Handled = true;
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.MeshDataDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }
        #endregion   

        #region[event]
        /// <summary>
        /// Sends a ChangeColor request with no payload. The event is marked handled only after the
        /// request returns, so an exception leaves it unhandled.
        /// </summary>
        private void ChangeColor(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ChangeColor, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
                e.Handled = true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }


        }

        /// <summary>
        /// Sends a MeshSamplePoints request. Unlike ChangeColor, the event is marked handled after
        /// the try block, so it is handled even when the request throws.
        /// </summary>
        private void SamplePoints(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.MeshSamplePoints, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Marks the click handled and does nothing else.
        /// </summary>
        private void ExportHSF_Click(object sender, RoutedEventArgs e)
        {
           e.Handled = true;
        }

        /// <summary>
        /// Marks the click handled and does nothing else.
        /// </summary>
        private void ExportPRC_Click(object sender, RoutedEventArgs e)
        {
           e.Handled = true;
        }

        /// <summary>
        /// Requests a binary STL export. The payload list holds the CAD type first and the STL
        /// format second, and this shared ExportMeshData action gets its target and format from
        /// that list.
        /// </summary>
        private void ExportSTLBin_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ExportMeshData, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<object> { ExportCADType.STL, STLExportFormat.Binary }));
                e.Handled = true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }
        }

        /// <summary>
        /// The same export request as the binary handler, except that the second payload entry is
        /// STLExportFormat.ASCII.
        /// </summary>
        private void ExportSTLASCII_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ExportMeshData, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<object> { ExportCADType.STL, STLExportFormat.ASCII}));
                e.Handled = true;
            }
            catch (Exception exp)
            {
                LogError.logger.Error("Exception Message: " + exp.Message);
                LogError.logger.Error("Exception Stack Trace: " + exp.StackTrace);
            }

        }
        #endregion
    }
}
