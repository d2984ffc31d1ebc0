/*
 * Builds a tree node type that serves as a relationships section root or as one of its leaf
 * entries, telling the two apart by TreeNodeDetails.NodeType. On a right-button release it builds
 * a fresh WPF ContextMenu: a selection menu when more than one node is selected, otherwise a
 * section menu or a leaf menu. The menu items route clicks to inherited handlers such as Show,
 * Hide, DeleteNodeClick and AddToReport. CreateNew adds leaf children under a section node, and
 * keyboard and double-click overrides map F2, Shift+Delete and double-click onto rename, delete or
 * clear, expand or collapse, and a details request sent to TreeViewModel. Each override catches
 * any exception, writes the message and stack trace to LogError.logger, and carries on without
 * rethrowing.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models;
using MeasurePro.Properties;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using API.Globals;
using static MeasurePro.ViewModels.TreeHelperClass;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// One class covers both roles: the two-argument constructor makes a RelationshipsParentNode,
    /// and CreateNew always makes RelationshipsLeafNode children, so each behaviour below branches
    /// on the node type rather than on a subclass.
    /// </summary>
    [Serializable]
    public class RelationshipNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Starts as the display name passed to whichever constructor ran, and is replaced whenever
        /// the base calls SetDisplayNamePrefix.
        /// </summary>
        private string displayNamePrefix;

        /// <summary>
        /// Fixes the node type to RelationshipsParentNode, so this overload is the one that yields
        /// a section root.
        /// </summary>
        public RelationshipNode(string displayName, TreeNode parentNode)
            : base(displayName, parentNode, NodeType.RelationshipsParentNode)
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

        /// <summary>
        /// Takes the node type explicitly, and the base handles the internal name.
        /// </summary>
        public RelationshipNode(string displayName, TreeNode parentNode, NodeType nodeType)
            : base(displayName, parentNode, nodeType)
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

        /// <summary>
        /// CreateNew uses this overload, passing its internalName argument through, which defaults
        /// to an empty string when the caller omits it.
        /// </summary>
        public RelationshipNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType)
            : base(displayName, internalName, parentNode, nodeType)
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

        /// <summary>
        /// Builds the leaf-node menu. Its items, in order, are: show or hide, annotation toggle,
        /// delete, rename, export, edit annotation, and a report submenu. Because the menu is
        /// rebuilt on every right-click, labels and handlers reflect the node's state at that
        /// moment.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            try
            {
                MenuItem ShowHideMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Show
                };
                // Example: with IsNodeEnabled false, the item keeps the Show header and calls
                // Show. With it true, the header is swapped to Hide and Hide is attached instead,
                // so only one handler is ever wired.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    ShowHideMenuItem.Click += new RoutedEventHandler(Show);
                }
                else
                {
                    ShowHideMenuItem.Header = MeasurePro.Properties.Resources.Hide;
                    ShowHideMenuItem.Click += new RoutedEventHandler(Hide);
                }

                MenuItem changeAnnotationVisibilityMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowAnnotation
                };
                // The toggle passes true, meaning show, only when annotations are currently
                // hidden, and false when they are visible, so a click always flips the current
                // state.
                if (!TreeNodeDetails.IsAnnotationVisible)
                {
                    changeAnnotationVisibilityMenuItem.Click += (object sender, RoutedEventArgs e) =>
                    {
                        ShowHideAnnotation(e, true);
                    };
                }
                else
                {
                    changeAnnotationVisibilityMenuItem.Header = MeasurePro.Properties.Resources.TreeHideAnnotation;
                    changeAnnotationVisibilityMenuItem.Click += (object sender, RoutedEventArgs e) =>
                    {
                        ShowHideAnnotation(e, false);
                    };
                }

                MenuItem DeleteMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Delete
                };
                DeleteMenuItem.Click += new RoutedEventHandler(DeleteNodeClick);

                MenuItem RenameMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Rename
                };
                RenameMenuItem.Click += new RoutedEventHandler(RenameCurrentNode);

                MenuItem Export = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeExportData
                };
                Export.Click += new RoutedEventHandler(ExportNodeData);

                MenuItem EditAnnontationMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeEditAnnotationProperties
                };
                EditAnnontationMenuItem.Click += new RoutedEventHandler(EditAnnotation);

                // The order of these Add calls sets the order of items on screen.
                menu.Items.Add(ShowHideMenuItem);
                menu.Items.Add(changeAnnotationVisibilityMenuItem);
                menu.Items.Add(DeleteMenuItem);
                menu.Items.Add(RenameMenuItem);
                menu.Items.Add(Export);
                menu.Items.Add(EditAnnontationMenuItem);

                MenuItem reportMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Report
                };
                // The second AddToReport argument picks the active report (true) or a newly
                // created one (false). The third is false here because only this node is added,
                // while the section menu passes true.
                MenuItem addToReport = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddToActiveReport };
                addToReport.Click += (object sender, RoutedEventArgs e) => { AddToReport(e, true, false); };

                MenuItem addToReportCreateNew = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddToReport };
                addToReportCreateNew.Click += (object sender, RoutedEventArgs e) => { AddToReport(e, false, false); };

                reportMenu.Items.Add(addToReport);
                reportMenu.Items.Add(addToReportCreateNew);
                menu.Items.Add(reportMenu);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // The menu is created before the try, so a failure part-way still returns a non-null,
            // possibly partly filled menu.
            return menu;
        }

        /// <summary>
        /// Builds the section-node menu, which acts on every child. It offers All variants of
        /// show/hide, annotations and export, plus Clear All in place of delete, and it has no
        /// rename or edit-annotation items.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu menu = new ContextMenu();
            try
            {
                MenuItem ShowHideAllMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowAll
                };
                // Same state check as the leaf menu: the section's own IsNodeEnabled flag decides
                // between Show All and Hide All.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    ShowHideAllMenuItem.Click += new RoutedEventHandler(Show);
                }
                else
                {
                    ShowHideAllMenuItem.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    ShowHideAllMenuItem.Click += new RoutedEventHandler(Hide);
                }

                MenuItem changeAnnotationVisibilityMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowAllAnnotations
                };
                // Uses the section's own IsAnnotationVisible flag to choose whether
                // ShowHideAnnotationAll receives true or false.
                if (!TreeNodeDetails.IsAnnotationVisible)
                {
                    changeAnnotationVisibilityMenuItem.Click += (object sender, RoutedEventArgs e) =>
                    {
                        ShowHideAnnotationAll(e, true);
                    };
                }
                else
                {
                    changeAnnotationVisibilityMenuItem.Header = MeasurePro.Properties.Resources.TreeHideAllAnnotations;
                    changeAnnotationVisibilityMenuItem.Click += (object sender, RoutedEventArgs e) =>
                    {
                        ShowHideAnnotationAll(e, false);
                    };
                }

                MenuItem ClearAllMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.ClearAll
                };
                ClearAllMenuItem.Click += new RoutedEventHandler(ClearAllNodes);

                MenuItem Export = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeExportAll
                };
                Export.Click += new RoutedEventHandler(ExportAllNodeData);

                menu.Items.Add(ShowHideAllMenuItem);
                menu.Items.Add(changeAnnotationVisibilityMenuItem);
                menu.Items.Add(ClearAllMenuItem);
                menu.Items.Add(Export);

                MenuItem reportMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Report
                };
                MenuItem addToReport = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddAllToActiveReport };
                // The third argument is true here, so AddToReport works on all nodes of the
                // section, either into the active report or into a new one.
                addToReport.Click += (object sender, RoutedEventArgs e) => { AddToReport(e, true, true); };

                MenuItem addToReportCreateNew = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddAllToReport };
                addToReportCreateNew.Click += (object sender, RoutedEventArgs e) => { AddToReport(e, false, true); };
                reportMenu.Items.Add(addToReport);
                reportMenu.Items.Add(addToReportCreateNew);
                menu.Items.Add(reportMenu);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return menu;
        }

        /// <summary>
        /// Builds the menu for a multi-node selection. Both Show Selected and Hide Selected are
        /// always offered, because no single node's flag can describe a mixed selection.
        /// </summary>
        public override ContextMenu PopulateContextMenuForSelected()
        {
            ContextMenu menu = new ContextMenu();
            try
            {
                // The local variable named Show hides the inherited Show method inside this block,
                // which is why its Click is wired to ShowSelected.
                MenuItem Show = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowSelected
                };
                Show.Click += ShowSelected;

                MenuItem Hide = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeHideSelected
                };
                Hide.Click += HideSelected;

                MenuItem changeAnnotationVisibilityMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeShowSelectedAnnotations
                };
                changeAnnotationVisibilityMenuItem.Click += (object sender, RoutedEventArgs e) =>
                {
                    ShowHideSelectedAnnotations(e, true);
                };

                MenuItem changeAnnotationVisibilityHideMenuItem = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeHideSelectedAnnotations
                };
                changeAnnotationVisibilityHideMenuItem.Click += (object sender, RoutedEventArgs e) =>
                {
                    ShowHideSelectedAnnotations(e, false);
                };

                MenuItem DeleteSelected = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeDeleteSelected
                };
                // The local variable DeleteSelected hides the method of the same name, so the
                // handler must be written as this.DeleteSelected. Without the this., the
                // expression would refer to the MenuItem.
                DeleteSelected.Click += this.DeleteSelected;

                MenuItem GroupSelected = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeGroupSelected
                };
                // The same shadowing applies here: this.GroupSelected refers to the inherited
                // handler, not the local MenuItem.
                GroupSelected.Click += this.GroupSelected;

                MenuItem Export = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.TreeExportSelected
                };
                // Reuses ExportAllNodeData, the same handler as the section menu's Export All.
                Export.Click += ExportAllNodeData;

                menu.Items.Add(Show);
                menu.Items.Add(Hide);
                menu.Items.Add(DeleteSelected);
                menu.Items.Add(GroupSelected);
                menu.Items.Add(Export);

                MenuItem reportMenu = new MenuItem
                {
                    Header = MeasurePro.Properties.Resources.Report
                };
                MenuItem addToReport = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddSelectedToActiveReport };
                // AddSelectedToReport takes true to add to the active report and false to create a
                // new report first.
                addToReport.Click += (object sender, RoutedEventArgs e) => { AddSelectedToReport(e, true); };

                MenuItem addToReportCreateNew = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddSelectedToReport };
                addToReportCreateNew.Click += (object sender, RoutedEventArgs e) => { AddSelectedToReport(e, false); };

                reportMenu.Items.Add(addToReport);
                reportMenu.Items.Add(addToReportCreateNew);
                menu.Items.Add(reportMenu);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return menu;
        }

        /// <summary>
        /// Stores the prefix the base supplies, overwriting the value set in the constructor.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            this.displayNamePrefix = prefix;
        }

        /// <summary>
        /// Creates a RelationshipsLeafNode child with this node as parent and appends it to Items.
        /// It returns the internal name recorded in the child's TreeNodeDetails rather than the
        /// argument. If anything throws, it returns string.Empty instead.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string actualInternalName = string.Empty;
            try
            {
                // The child is always a leaf, whatever this node's own type is.
                RelationshipNode newRelationship = new RelationshipNode(display_name, internalName, (TreeNode)this, NodeType.RelationshipsLeafNode);
                Items.Add(newRelationship);
                // The value is read after the Add call, so if Add throws, the method returns an
                // empty string even though the child object was constructed.
                actualInternalName = newRelationship.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return actualInternalName;
        }

        /// <summary>
        /// Decides which menu to attach to ContextMenu when the right button is released.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // The event also reaches every ancestor TreeViewItem; only the
                // item the event came from should respond.
                if (VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // A multi-selection takes priority over node type. Example: with three nodes
                // selected, right-clicking a section node still gets the selection menu. Any node
                // type other than the two relationship types leaves ContextMenu unchanged.
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    ContextMenu = PopulateContextMenuForSelected();
                }
                else if (TreeNodeDetails.NodeType == NodeType.RelationshipsParentNode)
                {
                    ContextMenu = PopulateContextMenuForSection();
                }
                else if (TreeNodeDetails.NodeType == NodeType.RelationshipsLeafNode)
                {
                    ContextMenu = PopulateContextMenu();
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
                // Ancestor TreeViewItems also receive this key event; only the
                // item the event came from should act.
                if (VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // F2 renames only an enabled node. On a disabled node it returns without setting
                // Handled.
                if (e.Key == Key.F2)
                {
                    if (!TreeNodeDetails.IsNodeEnabled)
                    {
                        return;
                    }
                    else
                    {
                        RenameCurrentNode(this, e);
                        e.Handled = true;
                    }
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // Shift+Delete deletes the whole selection when more than one node is
                    // selected. Otherwise it clears all children of a parent node or deletes this
                    // node. Delete without Shift falls through and does nothing here.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        this.DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        // Matches any NodeType whose name contains "Parent". For example,
                        // RelationshipsParentNode goes to ClearAllNodes, while
                        // RelationshipsLeafNode goes to DeleteNodeClick.
                        if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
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

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // Adds only logging around the base behaviour, so selection handling stays in the
                // base class.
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
                // Only handle at the item the event came from.
                if (VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // Double-clicking a section toggles between ExpandAll and CollapseAll based on
                // IsCollapsed, and this branch does not mark the event handled.
                if (TreeNodeDetails.NodeType == NodeType.RelationshipsParentNode)
                {
                    if (TreeNodeDetails.IsCollapsed)
                    {
                        ExpandAll();
                    }
                    else
                    {
                        CollapseAll();
                    }
                }
                else if (TreeNodeDetails.IsNodeEnabled)
                {
                    // Only an enabled non-section node gets here. It marks the event handled
                    // before asking TreeViewModel for DisplayDimensionDetails, and a disabled leaf
                    // ignores the double-click.
                    e.Handled = true;
                    // The request carries the node type, internal name and display name, with null
                    // as the final argument.
                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.DisplayDimensionDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
