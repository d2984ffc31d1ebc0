/*
 * ReportNode is a tree view item for reports. It acts either as the report section
 * (ReportParentNode) or as a single report under it (ReportLeafNode), and NodeType decides which
 * menu, double-click and delete behaviour applies. Mouse, keyboard and menu actions mostly end by
 * passing a TreeNodeToTreemodelOperationHandle to TreeViewModel.TreeNodeRightClickHandle. That
 * handle carries the node type, a ClickEventIdentifier, an internal name and a display name, and
 * the view model carries out the work. Which report is active is tracked on the siblings
 * themselves: the chosen child gets SetResetActiveForAlignment(true) and the others get false.
 * Every member catches its own exceptions and logs the message and stack trace through
 * LogError.logger, so errors are never rethrown to WPF.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// One class serves for both the section node and each report under it; the NodeType passed to
    /// the base constructor is what separates the two roles.
    /// </summary>
    [Serializable]
    public class ReportNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Holds the display name given to the constructor, later replaced through
        /// SetDisplayNamePrefix; no member of this class reads it.
        /// </summary>
        private string displayNamePrefix;
        /// <summary>
        /// Builds the section node: the node type is fixed to ReportParentNode, so this overload is
        /// not used for individual reports.
        /// </summary>
        public ReportNode(string displayName, MeasurePro.Models.TreeNode parentNode) :
            base(displayName, parentNode, API.Globals.NodeType.ReportParentNode)
        {
            try
            {
                displayNamePrefix = displayName;

            }
            catch (Exception ex)
            {
                // Only the assignment in the body is guarded; an exception thrown by the base
                // constructor in the initializer is not caught here and still reaches the caller.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }
        /// <summary>
        /// Lets the caller choose the node type, for either role, while the base derives the
        /// remaining details from the display name.
        /// </summary>
        public ReportNode(string displayName, MeasurePro.Models.TreeNode parentNode, API.Globals.NodeType nodeType) : base(displayName, parentNode, nodeType)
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
        /// Takes an explicit internal name as well; CreateNew uses this overload with
        /// ReportLeafNode to add each report under the section.
        /// </summary>
        public ReportNode(string displayName, string internalName, MeasurePro.Models.TreeNode parentNode, API.Globals.NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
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
        /// Builds the right-click menu for a single report in a fixed order: show or hide, delete,
        /// rename, edit details, set active, save as PDF, save as Excel. It is rebuilt on every
        /// right-click, so the first entry always reflects the current enabled state.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu cm = new ContextMenu();
            try
            {
                // Create menu items.
                MenuItem am = new MenuItem { Header = MeasurePro.Properties.Resources.Show };
                // The first entry is a toggle: a disabled node offers Show, and an enabled one
                // relabels the same item to Hide and wires Hide instead.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    am.Click += Show;
                }
                else
                {
                    am.Header = MeasurePro.Properties.Resources.Hide;
                    am.Click += Hide;
                }

                MenuItem rm = new MenuItem { Header = MeasurePro.Properties.Resources.Delete };
                rm.Click += DeleteNodeClick;

                MenuItem rn = new MenuItem { Header = MeasurePro.Properties.Resources.Rename };
                rn.Click += RenameCurrentNode;

                MenuItem ed = new MenuItem { Header = MeasurePro.Properties.Resources.TreeEditDetails }; 
                ed.Click += EditReportDetails;

                MenuItem sa = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetActive };
                sa.Click += SetActive_Click;

                MenuItem sp = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSaveAsPDF };
                sp.Click += SaveAsPDF;

                MenuItem se = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSaveAsMSExcel };
                se.Click += SaveAsExcel;


                // Add menu items to context menu.
                cm.Items.Add(am);
                // Items are added only after all of them are created, so an exception while
                // building leaves the returned menu empty rather than half filled.
                cm.Items.Add(rm);
                cm.Items.Add(rn);
                cm.Items.Add(ed);
                cm.Items.Add(sa);
                cm.Items.Add(sp);
                cm.Items.Add(se);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            // The menu is returned even after a logged failure, so the caller always receives a
            // menu object, never null.
            return cm;
        }

        /// <summary>
        /// Builds the section menu: show all or hide all, clear all, an optional merge entry, then
        /// control templates, default report details and statistical analysis. Without child
        /// reports the menu has 5 entries; with one or more it has 6.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu cm = new ContextMenu();
            try
            {
                // Create menu items.
                MenuItem am = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowAll };
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    am.Click += Show;
                }
                else
                {
                    am.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    am.Click += Hide;
                }

                MenuItem cc = new MenuItem { Header = MeasurePro.Properties.Resources.ClearAll };
                cc.Click += ClearAllNodes;

                // Add menu items to context menu.
                cm.Items.Add(am);
                cm.Items.Add(cc);

                // Merging is offered only when the section holds at least one report; with zero
                // children the entry is left out entirely.
                if (Items.Count > 0)
                {
                    MenuItem rc = new MenuItem { Header = MeasurePro.Properties.Resources.TreeMergeReports };
                    rc.Click += MergeReport;
                    cm.Items.Add(rc);
                }

                MenuItem edt = new MenuItem { Header = MeasurePro.Properties.Resources.TreeEditReportControlTemplates };
                edt.Click += EditControlTemplate;
                cm.Items.Add(edt);

                MenuItem edr = new MenuItem { Header = MeasurePro.Properties.Resources.TreeEditDefaultReportDetails };
                edr.Click += EditDefaultReportDetails;
                cm.Items.Add(edr);

                MenuItem edsa = new MenuItem { Header = MeasurePro.Properties.Resources.TreeReportStatisticalAnalysis };
                edsa.Click += ReportStatAnalysis;
                cm.Items.Add(edsa);


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return cm;
        }

        /// <summary>
        /// Replaces the stored prefix; it has no other effect on the node or on its header.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;
        }

        /// <summary>
        /// Creates a report under this node with this as its parent and appends it to Items. It
        /// returns the new node's InternalName as read back from its TreeNodeDetails, not the
        /// argument, so an empty internalName still yields whatever name the node ends up with.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {

            // Stays empty if construction or insertion throws, so callers such as MergeReport
            // receive an empty string on failure.
            string internal_name = string.Empty;
            try
            {
                ReportNode node = new ReportNode(display_name, internalName, this, API.Globals.NodeType.ReportLeafNode);
                Items.Add(node);
                internal_name = node.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            return internal_name;
        }


        /// <summary>
        /// Picks the last child as the new active report after a deletion. For a section node it
        /// calls SetNodeActive with the last child's internal name. For a report it works on its
        /// parent's children: all get false, then the last one gets true. Example: reports A, B, C;
        /// after B is removed the remaining A, C leave C active, and after C is removed B becomes
        /// active.
        /// </summary>
        public void MakeLastReportActiveAfterReportDeletion()
        {
            try
            {
                string internalName = string.Empty;
                // internalName stays empty when there are no children, and the GroupActive notice
                // below is still sent with that empty name.
                if (TreeNodeDetails.NodeType == API.Globals.NodeType.ReportParentNode)
                {
                    if (Items.Count > 0)
                    {
                        internalName = (Items[Items.Count - 1] as MeasurePro.Models.TreeNode).TreeNodeDetails.InternalName;
                        SetNodeActive(internalName);
                    }


                }
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.ReportLeafNode)
                {
                    // Runs after DeleteNodeClick has removed this node from the parent, so the
                    // last child here is the last remaining sibling, not the deleted node.
                    if (ParentNode != null && ParentNode.Items.Count > 0)
                    {
                        foreach (object node in ParentNode.Items)
                        {
                            (node as MeasurePro.Models.TreeNode)?.SetResetActiveForAlignment(false);
                        }
                        (ParentNode.Items[ParentNode.Items.Count - 1] as MeasurePro.Models.TreeNode).SetResetActiveForAlignment(true);
                        internalName = (ParentNode.Items[ParentNode.Items.Count - 1] as MeasurePro.Models.TreeNode).TreeNodeDetails.InternalName;
                    }
                }
                // The notice always carries this node's own type and display name, even when
                // internalName names a sibling.
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.GroupActive, internalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
        }

        /// <summary>
        /// Rebuilds ContextMenu on right-button release, choosing among the selection, section and
        /// report menus. Node types other than the two report types leave the existing menu
        /// unchanged.
        /// </summary>
        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // The right-click bubbles up through ancestor items, so the code acts only when
                // the nearest TreeViewItem above the source is this node. Without this, a section
                // would replace its menu when one of its reports is clicked.
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (treeViewItem != this)
                {
                    return;
                }

                // The multi-selection menu is checked first, so with two or more nodes selected it
                // wins regardless of this node's type.
                if (TreeViewModel.SelectedNodes.Count > 1) // when keep ctrl or shift having 2 or more nodes is selected
                {
                    ContextMenu = PopulateContextMenuForSelected();
                }
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.ReportParentNode)
                {
                    ContextMenu = PopulateContextMenuForSection();
                }
                else if (TreeNodeDetails.NodeType == API.Globals.NodeType.ReportLeafNode)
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

        /// <summary>
        /// Handles keyboard shortcuts. F2 renames the node. Shift+Delete deletes: the whole
        /// selection if several nodes are selected, otherwise the section's contents or this single
        /// report. A plain Delete without Shift is not handled here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                // Same ownership test as for right-click: key events bubbling up from a child
                // report are ignored by the section.
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (treeViewItem != this)
                {
                    return;
                }

                if (e.Key == Key.F2)
                {
                    // A disabled (hidden) node cannot be renamed with F2, and the key is left
                    // unhandled.
                    if (!TreeNodeDetails.IsNodeEnabled)
                    {
                        return;
                    }
                    RenameCurrentNode(this, e);
                    e.Handled = true;

                }
                else if (e.Key == Key.Delete && (Keyboard.Modifiers.HasFlag(ModifierKeys.Shift)))
                {

                    if (TreeViewModel.SelectedNodes.Count > 1) // when keep ctrl or shift having 2 or more nodes is selected
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        // The test is on the enum name: ReportParentNode contains "Parent" and
                        // clears all children, while ReportLeafNode does not and deletes just this
                        // report.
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
        /// Delegates to the base class, but inside a try so that an exception from base handling is
        /// logged instead of reaching WPF.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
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
        /// For the section, a double-click toggles expand or collapse based on IsCollapsed. For a
        /// report, it sends OpenReport only when the node is enabled. The section branch never sets
        /// e.Handled, so that event keeps bubbling.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Ignores double-clicks that started on a child item, so opening a report does not
                // also toggle its section.
                TreeViewItem treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (treeViewItem != this)
                {
                    return;
                }

                if (TreeNodeDetails.NodeType == API.Globals.NodeType.ReportParentNode)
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
                else
                {
                    if (TreeNodeDetails.IsNodeEnabled)
                    {
                        e.Handled = true;
                        TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.OpenReport, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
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
        /// Forwards an EditReportDetails request for this report. e.Handled is set after the try,
        /// so the click is marked handled even when forwarding throws.
        /// </summary>
        private void EditReportDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.EditReportDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            e.Handled = true;
        }
        /// <summary>
        /// Makes this report the only active one among its siblings, matching by InternalName.
        /// Example: with siblings A, B, C and a click on B, A and C get false and B gets true.
        /// GroupActive is then sent for this node.
        /// </summary>
        private void SetActive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (ParentNode == null)
                {
                    // A node without a parent does nothing; returning from inside the try also
                    // skips the e.Handled assignment at the end.
                    return;
                }

                foreach (object node in ParentNode.Items)
                {
                    if (node is MeasurePro.Models.TreeNode reportNode)
                    {
                        if (reportNode != null)
                        {
                            if (reportNode.TreeNodeDetails.InternalName == TreeNodeDetails.InternalName)
                            {
                                reportNode.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                reportNode.SetResetActiveForAlignment(false);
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
        /// Deletes this report. The view model is first notified with Delete and a one-element name
        /// list while the node is still in the tree. The node is then removed from its parent, a
        /// leaf hands the active state to the last remaining sibling, and finally the selection is
        /// cleared.
        /// </summary>
        protected override void DeleteNodeClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // A node with no parent cannot be removed from anywhere, so the whole delete is
                // skipped, including the notification.
                if (ParentNode != null)
                {
                    List<string> nameList = new List<string>();
                    nameList.Add(TreeNodeDetails.InternalName);
                    API.Globals.ClickEventIdentifier click_identifier = API.Globals.ClickEventIdentifier.Delete;
                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, click_identifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, nameList));
                    ((AbstractTreeNodeNew)ParentNode).Delete(this);
                    // The active handover runs only after Delete, so
                    // MakeLastReportActiveAfterReportDeletion sees the sibling list without this
                    // node.
                    if (TreeNodeDetails.NodeType == API.Globals.NodeType.ReportLeafNode)
                    {
                        MakeLastReportActiveAfterReportDeletion();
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
        /// Forwards a PDF export request for this report; the view model does the export.
        /// </summary>
        private void SaveAsPDF(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.SaveReportAsPDF, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            e.Handled = true;
        }
        /// <summary>
        /// Forwards an Excel export request for this report, in the same way as the PDF export
        /// above.
        /// </summary>
        private void SaveAsExcel(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.SaveReportAsExcel, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            e.Handled = true;
        }

        /// <summary>
        /// Merges the section's reports into one new report. Yes sends MergeReportsAndDelete and
        /// clears the existing children first; No sends MergeReports and keeps them; Cancel stops
        /// here. A new child named after the Report resource is then created and made the only
        /// active child. GetAllDisplayNames is sent along as the name list.
        /// </summary>
        private void MergeReport(object sender, RoutedEventArgs e)
        {
            try
            {
                API.Globals.ClickEventIdentifier click_identifier = API.Globals.ClickEventIdentifier.MergeReports;
                // MethodBase.GetCurrentMethod().Name passes this method's own name, MergeReport,
                // as the first argument to the message box helper.
                MessageBoxResult mr = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpDeleteAllExistingReportAndMergeToOneReport, MeasurePro.Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, false, "MergeReport");
                if (mr == MessageBoxResult.Yes)
                {
                    click_identifier = API.Globals.ClickEventIdentifier.MergeReportsAndDelete;
                    // Clearing happens before the new report is created and before the name list
                    // is gathered, so under Yes both steps see only the new report.
                    ClearItems();
                }
                else if (mr == MessageBoxResult.Cancel)
                {
                    e.Handled = true;
                    return;
                }

                // The new report's internal name fills both the internal-name and display-name
                // slots of the handle sent below.
                string intername = CreateNew(MeasurePro.Properties.Resources.Report);
                foreach (object node in Items)
                {
                    if (node is MeasurePro.Models.TreeNode reportNode)
                    {
                        if (reportNode != null)
                        {
                            if (reportNode.TreeNodeDetails.InternalName == intername)
                            {
                                reportNode.SetResetActiveForAlignment(true);
                            }
                            else
                            {
                                reportNode.SetResetActiveForAlignment(false);
                            }
                        }
                    }
                }
                // Gathered after the active flags are set, so the list reflects the children as
                // they stand once the new report has been added.
                List<string> nameList = GetAllDisplayNames();
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, click_identifier, intername, intername, nameList));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }
            e.Handled = true;
        }

        /// <summary>
        /// Section command: asks the view model to edit the report control templates, identified by
        /// the section's own internal name.
        /// </summary>
        private void EditControlTemplate(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.EditReportControlTemplate, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Section command: forwards EditDefaultReportDetails with the section's type and names.
        /// </summary>
        private void EditDefaultReportDetails(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.EditDefaultReportDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Section command: forwards ReportStatAnalysis for the section; the analysis itself is
        /// left to the view model.
        /// </summary>
        private void ReportStatAnalysis(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ReportStatAnalysis, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));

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
