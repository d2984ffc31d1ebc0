/*
 * Handles mouse and keyboard input on the data organization tree's items, creates groups and
 * reports through a naming dialog, and answers queries for the internal names of tree nodes
 * filtered by node type and other details. The input handlers act only on events whose nearest
 * enclosing item is this one, and mostly only when it is the root. The hide/show path toggles this
 * node, applies its resulting enabled state to the nodes under each direct child, and reports each
 * child's batch through TreeNodeRightClickHandle. Each name query walks the nodes returned by
 * GetAllChildren(this) in that order and keeps the matching InternalName values. Most methods wrap
 * their body in a catch-all that logs the message and stack trace and carries on, so a query
 * returns whatever it gathered before a failure.
 */
using MeasurePro.Dialogues;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using API.Globals;

namespace MeasurePro.ViewModels
{
    public partial class TreeViewModel : AbstractTreeNodeNew, INotifyPropertyChanged
    {
        // Middle click toggles the visibility of all nodes.
        // Ctrl + left click opens the project directory.
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            // Any exception in the handler is logged and swallowed, and control then falls through
            // to e.Handled = true, so a failed toggle still marks the mouse event handled.
            try
            {
                // The upward search from the event source finds the nearest enclosing tree item.
                // If that item is a different one, such as a nested child the routed event bubbled
                // up from, this item ignores the event.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    // Returning here skips the e.Handled assignment at the end, so this item
                    // leaves the event unhandled.
                    return;
                }

                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    // The toggle runs before the loop, and IsNodeEnabled is read only afterwards.
                    // Every node in each batch therefore follows the state the toggle left on this
                    // node, not its own earlier state.
                    ToggleHideShow();
                    // Each direct child is processed as one batch: its nodes are shown or hidden,
                    // then one operation listing all their names is sent.
                    foreach (TreeNode child in Items)
                    {
                        List<TreeNode> list = child.GetAllChildren();
                        // The child is appended after the nodes GetAllChildren returned, so it is
                        // shown or hidden together with them.
                        list.Add(child);

                        // The list starts with the child's own name, and the loop below adds it
                        // again because the child is in list. For a child C whose GetAllChildren
                        // returns D1 and D2, list2 ends as C, D1, D2, C.
                        List<string> list2 = new List<string>
                    {
                        child.TreeNodeDetails.InternalName
                    };


                        foreach (TreeNode leaf in list)
                        {
                            // The test reads this node's IsNodeEnabled, not the leaf's, so every
                            // node in the batch gets the same visibility.
                            if (TreeNodeDetails.IsNodeEnabled)
                            {
                                leaf.ShowNode();
                            }
                            else
                            {
                                leaf.HideNode();
                            }

                            list2.Add(leaf.TreeNodeDetails.InternalName);
                        }

                        // The identifier matches the choice made in the loop: Show when this node
                        // is enabled after the toggle, Hide otherwise.
                        ClickEventIdentifier identifier = ClickEventIdentifier.Show;
                        NodeType nodeType = child.TreeNodeDetails.NodeType;
                        if (!TreeNodeDetails.IsNodeEnabled)
                        {
                            identifier = ClickEventIdentifier.Hide;
                        }

                        // The operation carries the child's NodeType but this node's InternalName
                        // and DisplayName, together with the batch of names. One call is made per
                        // direct child, so a node with three children triggers three calls.
                        TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(nodeType, identifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, list2));
                    }

                    // Ancestors are made visible only when showing, so a shown subtree isn't left
                    // under a hidden parent. Hiding leaves the ancestors as they are.
                    if (TreeNodeDetails.IsNodeEnabled)
                    {
                        foreach (TreeNode parentNode in GetParentNodes(this))
                        {
                            parentNode.ShowNode();
                        }
                    }
                }
                else if (e.LeftButton == MouseButtonState.Pressed && Keyboard.IsKeyDown(Key.LeftCtrl))
                {
                    // Key.LeftCtrl is tested directly, so only a left click with the left Control
                    // key opens the project folder. The right Control key does nothing here.
                    TreeModel.OpenProjectInFileExplorer();
                }
            }
            catch (Exception ex)
            {
                // Message and stack trace go to the log as two separate entries, the same pattern
                // every catch block in this file uses.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Reached after either branch, after a click that matched neither, and after a caught
            // exception. Only the early return above leaves the event unhandled.
            e.Handled = true;
        }

        // Only on the Root node.
        // Esc - deselects all the selected nodes
        // Ctrl + Q - Toggles between collapse and expanding all nodes in the treeeview
        // Ctrl + W - Toggles hiding all nodes in the viewer
        // Ctrl + Y - Toggles the data organization tree drag and drop.
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // An exception from any shortcut is logged and swallowed, so a failing action cannot
            // escape the key handler.
            try
            {
                // Every node other than the root ignores key presses in this handler.
                if (TreeNodeDetails.NodeType == NodeType.Root)
                {
                    if (e.Key == Key.Escape)
                    {
                        // Escape is the only shortcut that marks the event handled. After the Ctrl
                        // shortcuts, e.Handled stays false and the key event keeps routing.
                        ClearSelectedItems();
                        e.Handled = true;
                    }
                    else if (e.Key == Key.Q && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        // IsCollapsed picks the direction: a collapsed tree is expanded, and any
                        // other state collapses it. Keyboard.Modifiers.HasFlag(Control) is also
                        // true when Shift or Alt is held with either Control key, so Ctrl+Shift+Q
                        // triggers this as well.
                        if (TreeNodeDetails.IsCollapsed)
                        {
                            ExpandAll();
                        }
                        else
                        {
                            CollapseAll();
                        }
                    }
                    else if (e.Key == Key.W && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        // Ctrl+W runs the same hide/show pass as a middle click on the root,
                        // except that it passes the child to GetAllChildren explicitly and never
                        // marks the key event handled.
                        ToggleHideShow();
                        foreach (TreeNode child in Items)
                        {
                            // The child's own subtree plus the child itself, as in the mouse
                            // handler.
                            List<TreeNode> list = child.GetAllChildren(child);
                            list.Add(child);
                            List<string> list2 = new List<string>
                        {
                            child.TreeNodeDetails.InternalName
                        };
                            foreach (TreeNode leaf in list)
                            {
                                // The branches come in the opposite order to the mouse handler,
                                // but the outcome is the same: the root's state after the toggle
                                // decides hide or show for the whole batch.
                                if (!TreeNodeDetails.IsNodeEnabled)
                                {
                                    leaf.HideNode();
                                }
                                else
                                {
                                    leaf.ShowNode();
                                }

                                list2.Add(leaf.TreeNodeDetails.InternalName);
                            }

                            ClickEventIdentifier identifier = ClickEventIdentifier.Show;
                            NodeType nodeType = child.TreeNodeDetails.NodeType;
                            if (!TreeNodeDetails.IsNodeEnabled)
                            {
                                identifier = ClickEventIdentifier.Hide;
                            }

                            // One operation is sent per direct child, with the child's NodeType
                            // and the root's names, as in the mouse handler.
                            TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(nodeType, identifier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, list2));
                        }

                        // As with a middle click, the nodes returned by GetParentNodes are shown
                        // only when the toggle left the root enabled.
                        if (TreeNodeDetails.IsNodeEnabled)
                        {
                            foreach (TreeNode parentNode in GetParentNodes(this))
                            {
                                parentNode.ShowNode();
                            }
                        }
                    }
                    else if (e.Key == Key.Y && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                    {
                        // The drag toggle is reached through the static MainWindowModel.MainWin
                        // chain. If any link in that chain is null, the resulting exception is
                        // caught and logged below.
                        MainWindowModel.MainWin.DataTreeGridWindow.EnableDisableDragging();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        // Collapse all or expand all of the tree
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Unlike the mouse-down handler, this one never sets e.Handled, so the double-click
            // keeps routing after the tree is expanded or collapsed.
            try
            {
                // As in OnMouseDown, a double-click whose nearest enclosing item is some other
                // item is ignored here.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }

                // Only the root reacts; a double-click on any other node has no effect in this
                // handler.
                if (TreeNodeDetails.NodeType == NodeType.Root)
                {
                    // A collapsed tree is expanded, and otherwise every node is collapsed, the
                    // same choice Ctrl+Q makes.
                    if (TreeNodeDetails.IsCollapsed)
                    {
                        ExpandAll();
                    }
                    else
                    {
                        CollapseAll();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //Creates a new empty group - adds it to the data organization tree.
        private void CreateEmptyGroup_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // A new dialog is created for each click and prefilled with "Group", so accepting
                // it unchanged creates a group of that name.
                RenamePopUpDialog renamePopUpDialog = new RenamePopUpDialog();

                renamePopUpDialog.SetWindowTitleText("Create A New Group");
                renamePopUpDialog.SetHeadlineText("Enter New Group Name");
                renamePopUpDialog.ResponseText = "Group";
                string renameResult = "";

                // ShowDialog blocks until the dialog closes. Only an explicit true result reads
                // the response, so cancelling or closing leaves renameResult empty.
                if (renamePopUpDialog.ShowDialog() == true)
                {
                    // Every match of Constants.Whitespace is removed from the whole response, not
                    // just the ends, so the stored group name can differ from what was typed.
                    renameResult = Constants.Whitespace.Replace(renamePopUpDialog.ResponseText, "");
                }

                // An empty result, from cancelling or from text that was entirely stripped, ends
                // here without adding a group.
                if (string.IsNullOrEmpty(renameResult) || String.IsNullOrWhiteSpace(renameResult))
                {
                    return;
                }

                // No check against existing group names happens in this handler. The stripped name
                // goes straight to AddAGroup.
                AddAGroup(renameResult);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //Creates an empty report - adds it to the data organization tree.
        private void CreateReportClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // This follows the same flow as creating a group, but no window title is set and
                // the prefilled text is "Report".
                RenamePopUpDialog renamePopUpDialog = new RenamePopUpDialog();

                renamePopUpDialog.SetHeadlineText("Enter Report Name");
                renamePopUpDialog.ResponseText = "Report";
                string renameResult = "";

                if (renamePopUpDialog.ShowDialog() == true)
                {
                    // Matches of Constants.Whitespace are stripped from the report name exactly as
                    // they are for group names.
                    renameResult = Constants.Whitespace.Replace(renamePopUpDialog.ResponseText, "");
                }

                // Cancelling, or a response that strips to nothing, returns without creating a
                // report.
                if (string.IsNullOrEmpty(renameResult) || String.IsNullOrWhiteSpace(renameResult))
                {
                    return;
                }

                AddAReport(renameResult);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        // Resets all the active flags on all the groups.
        private void ResetActiveGroups_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // This view model is passed in as the tree to reset. Any failure is logged and the
                // click simply ends.
                Groups.ResetActiveForAllGroups(this);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void TestButton_Click(object sender, RoutedEventArgs e)
        {
            AddDevicePositionTest();
        }

        private void TestButton2_Click(object sender, RoutedEventArgs e)
        {
            AddFrameToDevicePositionTest();

        }

        private void AddDevicePositionTest()
        {
            try
            {
                testValue += 100;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void AddFrameToDevicePositionTest()
        {
        }

        /// <summary>
        /// Generic form of the typed getters below. It keeps the InternalName of each node from
        /// GetAllChildren(this) whose NodeType equals the argument, in that order, and does not
        /// remove repeated names.
        /// </summary>
        public List<string> GetNamesBasedOnNodeType(NodeType nodeType)
        {
            List<string> leafList = new List<string>();

            try
            {
                // GetAllChildren(this) supplies the candidates. Whether this node itself is among
                // them depends on that method, and every getter in this file searches the same
                // set.
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == nodeType)
                    {
                        leafList.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // On an exception, the names collected up to that point are returned, so a caller
            // receives a partial list rather than an error.
            return leafList;
        }

        /// <summary>
        /// Gets the internal names of all the point cloud tree nodes in the data organization tree.
        /// </summary>
        /// <returns>A list(string) of all the point cloud tree node names</returns>
        public List<string> GetAllPointCloudsNames()
        {
            List<string> pointCloudsNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.PointCloudsLeafNode)
                    {
                        pointCloudsNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointCloudsNames;
        }

        /// <summary>
        /// Gives the same result as GetNamesBasedOnNodeType(NodeType.PointsLeafNode).
        /// </summary>
        public List<string> GetAllPointNames()
        {
            List<string> pointNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                    {
                        pointNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointNames;
        }

        /// <summary>
        /// Gets the internal names of all the point tree nodes in the data organization tree based on the FeatureNominalType.
        /// </summary>
        /// <returns>A list(string) of all the point tree node names</returns>
        public List<string> GetAllPointNames(FeatureNominalType featureNominalType)
        {
            List<string> pointNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // The && short-circuit keeps the cast from running on nodes of other types.
                    // For a PointsLeafNode it relies on the node being a PointFeatureNode: any
                    // other class gives null, and the resulting exception ends the search with the
                    // names gathered so far.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.PointsLeafNode
                         && (leaf as PointFeatureNode).TreeNodeDetails.FeatureNominalType == featureNominalType)
                    {
                        pointNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pointNames;
        }

        /// <summary>
        /// Gives the same result as GetNamesBasedOnNodeType(NodeType.GeneratedPathsLeafNode).
        /// </summary>
        public List<string> GetAllGeneratedPathNames()
        {
            List<string> pathNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.GeneratedPathsLeafNode)
                    {
                        pathNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return pathNames;
        }

        /// <summary>
        /// Gives the same result as GetNamesBasedOnNodeType(NodeType.CADLeafNode).
        /// </summary>
        public List<string> GetAllCADNames()
        {
            List<string> cadNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.CADLeafNode)
                    {
                        cadNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return cadNames;
        }

        /// <summary>
        /// Lists feature leaves of every kind; the overloads below narrow the list by nominal type,
        /// by feature type, or by both.
        /// </summary>
        public List<string> GetAllFeatureNames()
        {
            List<string> featureNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                    {
                        featureNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return featureNames;
        }

        public List<string> GetAllFeatureNames(FeatureNominalType featureNominalType)
        {
            List<string> featureNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // The type test runs first, so the FeatureNode cast happens only on feature
                    // leaves. Those leaves are expected to be FeatureNode objects, or the null
                    // from the cast throws and the partial list is returned.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode
                         && (leaf as FeatureNode).TreeNodeDetails.FeatureNominalType == featureNominalType)
                    {
                        featureNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return featureNames;
        }

        public List<string> GetAllFeatureNames(FeatureType featureType)
        {
            List<string> featureNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // FeatureType is read straight from TreeNodeDetails with no cast, so any
                    // FeaturesLeafNode can qualify whatever its class.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode && leaf.TreeNodeDetails.FeatureType == featureType)
                    {
                        featureNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return featureNames;
        }

        public List<string> GetAllFeatureNames(FeatureType featureType, FeatureNominalType featureNominalType)
        {
            List<string> featureNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // All three conditions must hold. A feature that matches the requested
                    // FeatureType but not the FeatureNominalType, or the reverse, is skipped.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode 
                         && (leaf as FeatureNode).TreeNodeDetails.FeatureNominalType == featureNominalType
                         && leaf.TreeNodeDetails.FeatureType == featureType)
                    {
                        featureNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return featureNames;
        }

        /// <summary>
        /// Gives the same result as GetNamesBasedOnNodeType(NodeType.ReportLeafNode).
        /// </summary>
        public List<string> GetAllReportNames()
        {
            List<string> reportNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.ReportLeafNode)
                    {
                        reportNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return reportNames;
        }

        /// <summary>
        /// Lists device positions under all instruments; the overload below narrows them to one
        /// instrument.
        /// </summary>
        public List<string> GetAllDevicePositonNames()
        {
            List<string> devicePositonNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.DevicePositionLeafNode)
                    {
                        devicePositonNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return devicePositonNames;
        }

        public List<string> GetAllDevicePositonNames(string instrumentName)
        {
            List<string> devicePositonNames = new List<string>();

            try
            {

                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // The match uses the immediate parent's DisplayName, not its InternalName,
                    // with case-sensitive == comparison. A device position that sits deeper than
                    // directly under the instrument node is left out. A device position leaf whose
                    // ParentNode is null throws here, and the catch then returns the names
                    // gathered so far.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.DevicePositionLeafNode && leaf.ParentNode.TreeNodeDetails.DisplayName == instrumentName)
                    {
                        devicePositonNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return devicePositonNames;
        }

        /// <summary>
        /// Gets the internal names of all the device position frame tree nodes in the data organization tree.
        /// </summary>
        /// <returns>A list(string) of all the device position frame tree node names</returns>
        public List<string> GetAllDevicePositonFrameNames()
        {
            List<string> devicePositonNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // Frames are the DevicePositionEndNode entries, as opposed to the
                    // DevicePositionLeafNode entries returned by GetAllDevicePositonNames.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.DevicePositionEndNode)
                    {
                        devicePositonNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return devicePositonNames;
        }

        /// <summary>
        /// Gets the internal names of all the coordinate system frame tree nodes in the data organization tree.
        /// </summary>
        /// <returns>A list(string) of all the coordinate system frame tree node names</returns>
        public List<string> GetAllCoordinateSystemFrameNames()
        {
            List<string> csNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.CoordinateFrameLeafNode)
                    {
                        csNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return csNames;
        }

        /// <summary>
        /// Gets the internal names of all the instrument tree nodes in the data organization tree.
        /// </summary>
        /// <returns>A list(string) of all the instrument tree node names</returns>
        public List<string> GetAllInstrumentNames()
        {
            List<string> instrumentNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode)
                    {
                        instrumentNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Gets the internal names of all the supporting instrument tree nodes in the data organization tree.
        /// </summary>
        /// <returns>A list(string) of all the supporting instrument tree node names</returns>
        public List<string> GetAllSupportInstrumentNames()
        {
            List<string> instrumentNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // Uses the same filter as GetAllSupportingInstrumentNames further down; both
                    // return the SupportingInstrumentLeafNode names.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentLeafNode)
                    {
                        instrumentNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Gets the internal names of all the instrument tree nodes in the data organization tree based on the InstrumentType.
        /// </summary>
        /// <returns>A list(string) of all the instrument tree node names</returns>
        public List<string> GetAllInstrumentNames(InstrumentType type)
        {
            List<string> instrumentNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // The type comes from the InstrumentNode object's own InstrumentType property
                    // rather than TreeNodeDetails. Each InstrumentLeafNode is therefore expected
                    // to be an InstrumentNode, or the null from the cast throws and the partial
                    // list is returned.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.InstrumentLeafNode
                       && (leaf as InstrumentNode).InstrumentType == type)
                    {
                        instrumentNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Gets the internal names of all the Supporting instrument tree nodes in the data organization tree .
        /// </summary>
        /// <returns>A list(string) of all the instrument tree node names</returns>
        public List<string> GetAllSupportingInstrumentNames()
        {
            List<string> instrumentNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentLeafNode)
                    {
                        instrumentNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Gets the internal names of all the instrument tree nodes in the data organization tree based on the SupportingInstrumentType.
        /// </summary>
        /// <returns>A list(string) of all the instrument tree node names</returns>
        public List<string> GetAllInstrumentNames(SupportingInstrumentType type)
        {
            List<string> instrumentNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // Supporting instruments keep their type on TreeNodeDetails, so this filter
                    // needs no cast.
                    if (leaf.TreeNodeDetails.NodeType == NodeType.SupportingInstrumentLeafNode && leaf.TreeNodeDetails.SupportingInstrumentType == type)
                    {
                        instrumentNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return instrumentNames;
        }

        /// <summary>
        /// Gets the internal names of all the relationship tree nodes in the data organization tree .
        /// </summary>
        /// <returns>A list(string) of all the relationship tree node names</returns>
        public List<string> GetAllRelationshipNames()
        {
            List<string> relationshipNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.RelationshipsLeafNode)
                    {
                        relationshipNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return relationshipNames;
        }

        /// <summary>
        /// Gets the internal names of all the color map tree nodes in the data organization tree .
        /// </summary>
        /// <returns>A list(string) of all the color map tree node names</returns>
        public List<string> GetAllColorMapNames()
        {
            List<string> colorMapNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.ColorMapLeafNode)
                    {
                        colorMapNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return colorMapNames;
        }

        /// <summary>
        /// Gets the internal names of all the mesh tree nodes in the data organization tree .
        /// </summary>
        /// <returns>A list(string) of all the mesh tree node names</returns>
        public List<string> GetAllMeshDataNames()
        {
            List<string> meshDataNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    if (leaf.TreeNodeDetails.NodeType == NodeType.MeshLeafNode)
                    {
                        meshDataNames.Add(leaf.TreeNodeDetails.InternalName);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return meshDataNames;
        }

        /// <summary>
        /// Collects the InternalName of every node GetAllChildren(this) returns, with no type
        /// filter; repeated names stay repeated.
        /// </summary>
        public List<string> GetAllNodeNames()
        {
            List<string> nodeNames = new List<string>();

            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    nodeNames.Add(leaf.TreeNodeDetails.InternalName);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return nodeNames;
        }

        /// <summary>
        /// Finds the first node whose InternalName equals name, using case-sensitive comparison,
        /// and returns FilterIncorrectNodes applied to that node's children. If no node matches, or
        /// an exception occurs, an empty list is returned.
        /// </summary>
        public List<object> FetchTreeviewChildren(string name, NodeType type)
        {

            // Despite the object element type, the entries returned are the InternalName strings
            // added by FilterIncorrectNodes.
            List<object> stringList = new List<object>();
            try
            {
                List<TreeNode> list = GetAllChildren(this);
                foreach (TreeNode leaf in list)
                {
                    // The first match returns at once, so later nodes with the same InternalName
                    // are never examined.
                    if (leaf.TreeNodeDetails.InternalName == name)
                    {
                        List<TreeNode> children = GetAllChildren(leaf);
                        return FilterIncorrectNodes(type, children);
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return stringList;
        }

        /// <summary>
        /// Recursive filter with two modes. For any type other than Group, it keeps the names of
        /// nodes of that type and descends into every other node. For Group it does the reverse,
        /// keeping non-group names and descending into groups, which flattens nested groups into
        /// their contents.
        /// </summary>
        public List<object> FilterIncorrectNodes(NodeType leafType, List<TreeNode> children)
        {
            List<object> leafList = new List<object>();

            try
            {
                foreach (TreeNode leaf in children)
                {
                    // With leafType FeaturesLeafNode and children G (a Group holding feature F2)
                    // followed by F1 (a feature), G is searched first and yields F2, then F1 is
                    // kept, giving F2, F1.
                    if (leafType != NodeType.Group)
                    {
                        if (leaf.TreeNodeDetails.NodeType == leafType)
                        {
                            leafList.Add(leaf.TreeNodeDetails.InternalName);
                        }
                        else
                        {
                            // A non-matching node adds nothing itself; only the matches found
                            // beneath it are appended, in the order the recursion returns them.
                            List<TreeNode> newChildren = GetAllChildren(leaf);
                            List<object> newName = FilterIncorrectNodes(leafType, newChildren);
                            leafList.AddRange(newName);
                        }
                    }
                    else
                    {
                        // In Group mode with children G (a Group holding point P1) followed by
                        // point P2, G is descended into and yields P1, then P2 is kept, giving P1,
                        // P2.
                        if (leaf.TreeNodeDetails.NodeType != leafType)
                        {
                            leafList.Add(leaf.TreeNodeDetails.InternalName);
                        }
                        else
                        {
                            List<TreeNode> newChildren = GetAllChildren(leaf);
                            List<object> newName = FilterIncorrectNodes(leafType, newChildren);
                            leafList.AddRange(newName);
                        }

                    }
                }
            }
            catch (Exception ex)
            {
                // An exception inside a nested call is caught by that call, which hands its
                // partial list back here. Only a failure at this level stops the remaining
                // siblings from being visited.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return leafList;
        }

        /// <summary>
        /// Static passthrough to TreeModel.AssignNewTreeviewGroup; any exception is logged instead
        /// of reaching the caller.
        /// </summary>
        public static void AssignGrouptoScript(string name)
        {
            try
            {
                TreeModel.AssignNewTreeviewGroup(name);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Static passthrough to TreeModel.RenameGroupScriptVariable with both names as given.
        /// Failures are logged and swallowed, so a caller cannot tell from this method whether the
        /// rename happened.
        /// </summary>
        public static void RenameGroupScriptVariable(string oldName, string newName)
        {
            try
            {
                TreeModel.RenameGroupScriptVariable(oldName, newName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }
}
