/*
 * Groups is a WPF tree-view item for one group entry in the project tree, and it works in two
 * modes chosen by TreeNodeDetails.TreeGroupType. An AllGroup holds one category sub-node per kind
 * of item, such as point clouds, CAD, features or reports; each category is found by its NodeType,
 * created on first use and reused afterwards. A typed group, such as PointCloudGroup or CADGroup,
 * holds its leaf nodes directly. The Add* overloads route new names or existing nodes to the right
 * place for the current mode. The mouse, keyboard and context-menu handlers change visibility,
 * delete, rename, export and switch nominal/measured state, and report each change to
 * TreeViewModel.TreeNodeRightClickHandle as a handle carrying a node type, an operation, this
 * group's internal and display names, and a payload that is usually a list of affected internal
 * names. Most methods catch, log and swallow their own exceptions instead of passing them to the
 * caller.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using log4net;
using LadarInterfaceCSharpWrapper;

using MeasurePro.Dialogues;
using MeasurePro.ViewModels;
using MeasurePro.Utilities;
using MeasurePro.Properties;
using MeasurePro.Models;

using Point = System.Windows.Point;
using MeasurePro.Views;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Marks the class for .NET runtime serialization, so instance fields such as displayNamePrefix
    /// are part of its serialized form.
    /// </summary>
    [Serializable()]
    public class Groups : AbstractTreeNodeNew
    {

        /// <summary>
        /// Holds the display name given to either constructor; SetDisplayNamePrefix in this class
        /// does not change it.
        /// </summary>
        private string displayNamePrefix;
        /// <summary>
        /// The base call fixes the node type to Group. The two optional parameters then set the
        /// group mode and the nominal/measured state, defaulting to AllGroup and Measured. The
        /// nominal/measured value later decides whether the point and feature group menus offer
        /// "set nominal" or "set measured".
        /// </summary>
        public Groups(string displayName, TreeNode parentNode, API.Globals.TreeGroupType treeGroupTyp = API.Globals.TreeGroupType.AllGroup, API.Globals.FeatureNominalType featureNominalType = API.Globals.FeatureNominalType.Measured) :
            base(displayName, parentNode, API.Globals.NodeType.Group)
        {
            // An exception while writing TreeNodeDetails is only logged, so the constructor still
            // returns a node, possibly without its group type or nominal type set.
            try
            {
                displayNamePrefix = displayName;
                TreeNodeDetails.TreeGroupType = treeGroupTyp;
                TreeNodeDetails.FeatureNominalType = featureNominalType;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Overload that takes an explicit internal name and always makes an AllGroup.
        /// FeatureNominalType is left at whatever value TreeNodeDetails starts with.
        /// </summary>
        public Groups(string displayName, string internalName, TreeNode parentNode) :
            base(displayName, internalName, parentNode, API.Globals.NodeType.Group)
        {
            try
            {
                displayNamePrefix = displayName;
                TreeNodeDetails.TreeGroupType = API.Globals.TreeGroupType.AllGroup;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Builds the generic group menu, which is used for every group type except PointGroup and
        /// FeatureGroup (see OnMouseRightButtonUp). A new menu is built on each right-click, so the
        /// labels and the optional items reflect the node's visibility and active state at that
        /// moment. The top-level order is Show/Hide, Delete, the Rename submenu, then Set Active
        /// when it applies, then the Report submenu.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // Create the MenuItem
                var showHide = new MenuItem
                {
                    Header = Properties.Resources.Show,
                };
                // One toggle item serves both directions. A disabled node gets the default "Show"
                // label wired to Show; an enabled node has its label replaced with "Hide" and is
                // wired to Hide. Only one handler is attached in either case.
                if (!this.TreeNodeDetails.IsNodeEnabled)
                {
                    showHide.Click += Show;
                }
                else
                {
                    showHide.Header = Properties.Resources.Hide;
                    showHide.Click += Hide;
                }

                var remove = new MenuItem
                {
                    Header = Properties.Resources.Delete,
                };
                // Delete routes to ClearAllNodes. That method asks for confirmation only when the
                // group holds leaf data, then notifies the model and removes the group.
                remove.Click += ClearAllNodes;

                MenuItem renameReportGroupMenu = new MenuItem
                {
                    Header = Properties.Resources.Rename
                };
                MenuItem renameThisReportNodeMenu = new MenuItem
                {
                    Header = Properties.Resources.TreeRenameThisNode
                };

                // RenameCurrentNode renames only this group node. RenameAllNode, wired just below,
                // also passes the new text on to each direct child.
                renameThisReportNodeMenu.Click += RenameCurrentNode;

                MenuItem renameReportAllReportNodesMenu = new MenuItem
                {
                    Header = Properties.Resources.TreeRenameAllNodes
                };
                renameReportAllReportNodesMenu.Click += RenameAllNode;

                // Add the sub menus so the user can select one or the other
                renameReportGroupMenu.Items.Add(renameThisReportNodeMenu);
                renameReportGroupMenu.Items.Add(renameReportAllReportNodesMenu);

                MenuItem setReportActive = new MenuItem
                {
                    Header = Properties.Resources.TreeSetActive
                };
                // Wired here in every case, but the item is only added to the menu further down
                // when the condition there holds.
                setReportActive.Click += SetGroupActive_Click;

                // Add the SubMenu to the context menu list
                contextMenu.Items.Add(showHide);
                contextMenu.Items.Add(remove);
                contextMenu.Items.Add(renameReportGroupMenu);
                // Set Active is offered only for an AllGroup that is not already active. Typed
                // groups never show it, and an active group cannot be deactivated from this menu.
                if (!this.TreeNodeDetails.IsActiveGroup && this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    contextMenu.Items.Add(setReportActive);
                }

                // Create the SubMenu
                MenuItem addToReportMenu = new MenuItem
                {
                    Header = Properties.Resources.Report
                };

                // Create the Sub Menu Items
                MenuItem addToActiveReport = new MenuItem
                {
                    Header = Properties.Resources.TreeAddAllToActiveReport
                };
                // Both Report submenu items pass addAll: true and ignore the sender. They differ
                // only in useActiveReport: true adds to the active report, false creates a new
                // report first. AddToReport is inherited.
                addToActiveReport.Click += (object sender, RoutedEventArgs e) => AddToReport(e, useActiveReport: true, addAll: true);

                MenuItem addToNewReport = new MenuItem
                {
                    Header = Properties.Resources.TreeCreateNewAndAddAllToReport
                };
                addToNewReport.Click += (object sender, RoutedEventArgs e) => AddToReport(e, useActiveReport: false, addAll: true);

                addToReportMenu.Items.Add(addToActiveReport);
                addToReportMenu.Items.Add(addToNewReport);
                // Add the SubMenu to the context menu list
                contextMenu.Items.Add(addToReportMenu);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // The menu is returned even after a caught exception, so a partly built menu can still
            // be shown.
            return contextMenu;
        }
        /// <summary>
        /// Menu for a PointGroup. It has the same top part as the generic menu, then adds Export
        /// All, Report, Extract, Group Into A Point Cloud, and one nominal/measured switch, in that
        /// order.
        /// </summary>
        protected ContextMenu PopulateContextMenuPointGroup()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // Create the MenuItem
                var showHide = new MenuItem
                {
                    Header = Properties.Resources.Show,
                };
                if (!this.TreeNodeDetails.IsNodeEnabled)
                {
                    showHide.Click += Show;
                }
                else
                {
                    showHide.Header = Properties.Resources.Hide;
                    showHide.Click += Hide;
                }
                var remove = new MenuItem
                {
                    Header = Properties.Resources.Delete,
                };
                remove.Click += ClearAllNodes;

                MenuItem renameReportGroupMenu = new MenuItem
                {
                    Header = Properties.Resources.Rename
                };
                MenuItem renameThisReportNodeMenu = new MenuItem
                {
                    Header = Properties.Resources.TreeRenameThisNode
                };
                renameThisReportNodeMenu.Click += RenameCurrentNode;

                MenuItem renameReportAllReportNodesMenu = new MenuItem
                {
                    Header = Properties.Resources.TreeRenameAllNodes
                };
                renameReportAllReportNodesMenu.Click += RenameAllNode;

                // Add the sub menus so the user can select one or the other
                renameReportGroupMenu.Items.Add(renameThisReportNodeMenu);
                renameReportGroupMenu.Items.Add(renameReportAllReportNodesMenu);

                MenuItem setReportActive = new MenuItem
                {
                    Header = Properties.Resources.TreeSetActive
                };

                setReportActive.Click += SetGroupActive_Click;

                // Add the SubMenu to the context menu list
                contextMenu.Items.Add(showHide);
                contextMenu.Items.Add(remove);
                contextMenu.Items.Add(renameReportGroupMenu);
                // The same rule as the generic menu. It only passes if this PointGroup's type is
                // AllGroup, so in practice Set Active is not added here.
                if (!this.TreeNodeDetails.IsActiveGroup && this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    contextMenu.Items.Add(setReportActive);
                }

                var exportPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeExportAll
                };
                // ExportAllNodeData sends this group's name plus every descendant's internal name,
                // and does nothing for an empty group.
                exportPoints.Click += ExportAllNodeData;
                contextMenu.Items.Add(exportPoints);
                
                // Create the SubMenu
                MenuItem addToReportMenu = new MenuItem
                {
                    Header = Properties.Resources.Report
                };

                // Create the Sub Menu Items
                MenuItem addToActiveReport = new MenuItem
                {
                    Header = Properties.Resources.TreeAddAllToActiveReport
                };
                addToActiveReport.Click += (object sender, RoutedEventArgs e) => AddToReport(e, useActiveReport: true, addAll: true);

                MenuItem addToNewReport = new MenuItem
                {
                    Header = Properties.Resources.TreeCreateNewAndAddAllToReport
                };
                addToNewReport.Click += (object sender, RoutedEventArgs e) => AddToReport(e, useActiveReport: false, addAll: true);

                addToReportMenu.Items.Add(addToActiveReport);
                addToReportMenu.Items.Add(addToNewReport);
                // Add the SubMenu to the context menu list
                contextMenu.Items.Add(addToReportMenu);

                var extractPoints = new MenuItem
                {
                    Header = Properties.Resources.Extract
                };
                // ExtractFromGroup sends a display name from GetDisplayName as its payload, not a
                // list of children.
                extractPoints.Click += ExtractFromGroup;
                contextMenu.Items.Add(extractPoints);

                var createPCfromSelectedPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeGroupIntoAPointcloud
                };
                // CreatePCFromSelectedPoints sends the internal name of every descendant of this
                // group, not just the nodes currently selected in the tree.
                createPCfromSelectedPoints.Click += CreatePCFromSelectedPoints;
                contextMenu.Items.Add(createPCfromSelectedPoints);

                var setAsNominalPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeSetNominal
                };
                setAsNominalPoints.Click += SetAsNominal;
                var setAsMeasuredPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeSetMeasured
                };
                setAsMeasuredPoints.Click += SetAsMeasured;

                // Only the opposite of the group's current state is offered. Measured leads to
                // "Set Nominal"; any other value leads to "Set Measured". SetAsNominal and
                // SetAsMeasured update the group's own flag after success, so the next menu flips.
                if (this.TreeNodeDetails.FeatureNominalType == API.Globals.FeatureNominalType.Measured)
                {
                    contextMenu.Items.Add(setAsNominalPoints);
                }
                else
                {
                    contextMenu.Items.Add(setAsMeasuredPoints);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return contextMenu;
        }
        /// <summary>
        /// Menu for a FeatureGroup. It has the same layout as the point-group menu without Extract
        /// and point-cloud creation: Show/Hide, Delete, Rename, conditional Set Active, Export All,
        /// Report, then the nominal/measured switch.
        /// </summary>
        protected ContextMenu PopulateContextMenuFeatureGroup()
        {
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // Create the MenuItem
                var showHide = new MenuItem
                {
                    Header = Properties.Resources.Show,
                };
                if (!this.TreeNodeDetails.IsNodeEnabled)
                {
                    showHide.Click += Show;
                }
                else
                {
                    showHide.Header = Properties.Resources.Hide;
                    showHide.Click += Hide;
                }

                var remove = new MenuItem
                {
                    Header = Properties.Resources.Delete
                };
                remove.Click += ClearAllNodes;

                MenuItem renameReportGroupMenu = new MenuItem
                {
                    Header = Properties.Resources.Rename
                };
                MenuItem renameThisReportNodeMenu = new MenuItem
                {
                    Header = Properties.Resources.TreeRenameThisNode
                };
                renameThisReportNodeMenu.Click += RenameCurrentNode;

                MenuItem renameReportAllReportNodesMenu = new MenuItem
                {
                    Header = Properties.Resources.TreeRenameAllNodes,
                };
                renameReportAllReportNodesMenu.Click += RenameAllNode;

                // Add the sub menus so the user can select one or the other
                renameReportGroupMenu.Items.Add(renameThisReportNodeMenu);
                renameReportGroupMenu.Items.Add(renameReportAllReportNodesMenu);

                MenuItem setReportActive = new MenuItem
                {
                    Header = Properties.Resources.TreeSetActive
                };
                setReportActive.Click += SetGroupActive_Click;

                // Add the SubMenu to the context menu list
                contextMenu.Items.Add(showHide);
                contextMenu.Items.Add(remove);
                contextMenu.Items.Add(renameReportGroupMenu);
                // As in the point-group menu, this requires AllGroup, which a FeatureGroup is not,
                // so Set Active does not appear.
                if (!this.TreeNodeDetails.IsActiveGroup && this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    contextMenu.Items.Add(setReportActive);
                }

                var exportPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeExportAll
                };
                exportPoints.Click += ExportAllNodeData;
                contextMenu.Items.Add(exportPoints);
                
                // Create the SubMenu
                MenuItem addToReportMenu = new MenuItem
                {
                    Header = Properties.Resources.Report
                };

                // Create the Sub Menu Items
                MenuItem addToActiveReport = new MenuItem
                {
                    Header = Properties.Resources.TreeAddAllToActiveReport,
                };
                addToActiveReport.Click += (object sender, RoutedEventArgs e) => AddToReport(e, useActiveReport: true, addAll: true);

                MenuItem addToNewReport = new MenuItem
                {
                    Header = Properties.Resources.TreeCreateNewAndAddAllToReport
                };
                addToNewReport.Click += (object sender, RoutedEventArgs e) => AddToReport(e, useActiveReport: false, addAll: true);

                addToReportMenu.Items.Add(addToActiveReport);
                addToReportMenu.Items.Add(addToNewReport);
                // Add the SubMenu to the context menu list
                contextMenu.Items.Add(addToReportMenu);

                var setAsNominalPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeSetNominal
                };
                setAsNominalPoints.Click += SetAsNominal;
                var setAsMeasuredPoints = new MenuItem
                {
                    Header = Properties.Resources.TreeSetMeasured
                };
                setAsMeasuredPoints.Click += SetAsMeasured;

                // Offers "Set Nominal" when the group is Measured and "Set Measured" otherwise, as
                // in the point-group menu.
                if (this.TreeNodeDetails.FeatureNominalType == API.Globals.FeatureNominalType.Measured)
                {
                    contextMenu.Items.Add(setAsNominalPoints);
                }
                else
                {
                    contextMenu.Items.Add(setAsMeasuredPoints);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return contextMenu;
        }
        /// <summary>
        /// Group nodes have no section menu; an empty menu is returned.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            return new ContextMenu();
           
        }
        /// <summary>
        /// Returns an empty string and creates nothing. Children of a group are added through the
        /// Add* methods instead.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            return "";
        }
        /// <summary>
        /// Intentionally empty, so displayNamePrefix keeps the value set in the constructor.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
           
        }
        /// <summary>
        /// Flips the active flag across the sibling groups under the root. With setActive true,
        /// this group becomes active and every other Groups sibling becomes inactive, which leaves
        /// exactly one active group. With false, the roles reverse: this group goes inactive and
        /// every sibling goes active. Each group also gets SetResetActiveForGroups with the same
        /// flag. If the parent is not the Root node, nothing changes.
        /// </summary>
        public void SetUnSetGroupActive(bool setActive)
        {
            try
            {
                if (this.ParentNode.TreeNodeDetails.NodeType == API.Globals.NodeType.Root)
                {
                    foreach (var child in this.ParentNode.Items)
                    {
                        // Only children whose NodeType is Group and that are Groups instances are
                        // touched. Other children under the root are skipped.
                        if ((child as TreeNode).TreeNodeDetails.NodeType == API.Globals.NodeType.Group)
                        {
                            var impl = child as Groups;
                            if (impl != null)
                            {
                                // Reference comparison picks out this instance. Example: with
                                // three groups G1, G2, G3 and G2.SetUnSetGroupActive(true), G2
                                // ends up active and G1 and G3 inactive.
                                if (impl == this)
                                {
                                    this.TreeNodeDetails.IsActiveGroup = setActive;
                                    this.SetResetActiveForGroups(setActive);
                                }
                                else
                                {
                                    impl.TreeNodeDetails.IsActiveGroup = !setActive;
                                    impl.SetResetActiveForGroups(!setActive);
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #region AddBasedOnNodeType
        /// <summary>
        /// Routes an existing node to the TreeNode overload of the Add* method for its category.
        /// Parent and leaf node types of the same category go to the same method, and that method
        /// decides, from this group's TreeGroupType, whether the node goes into a category sub-node
        /// or directly into this group. Node types not listed, including the report types, add
        /// nothing; reports go through AddReport directly.
        /// </summary>
        public int AddChildBasedOnNodeType(TreeNode child)
        {
            var index = -1;
            try
            {
                switch (child.TreeNodeDetails.NodeType)
                {
                    case API.Globals.NodeType.PointCloudsParentNode:
                    case API.Globals.NodeType.PointCloudsLeafNode: this.AddPointCloud(child); break;
                    case API.Globals.NodeType.CADParentNode:
                    case API.Globals.NodeType.CADLeafNode: this.AddCAD(child); break;
                    case API.Globals.NodeType.GeneratedPathsParentNode:
                    case API.Globals.NodeType.GeneratedPathsLeafNode: this.AddLADARGeneratedPaths(child); break;
                    case API.Globals.NodeType.FeaturesParentNode:
                    case API.Globals.NodeType.FeaturesLeafNode: this.AddFeature(child); break;
                    case API.Globals.NodeType.PointsParentNode:
                    case API.Globals.NodeType.PointsLeafNode: this.AddPointFeature(child); break;
                    case API.Globals.NodeType.CoordinateFrameParentNode:
                    case API.Globals.NodeType.CoordinateFrameLeafNode: this.AddFrame(child); break;
                    case API.Globals.NodeType.InstrumentParentNode:
                    case API.Globals.NodeType.InstrumentLeafNode: this.AddInstrument(child); break;
                    case API.Globals.NodeType.ColorMapParentNode:
                    case API.Globals.NodeType.ColorMapLeafNode: this.AddColorMap(child); break;
                    case API.Globals.NodeType.RelationshipsParentNode:
                    case API.Globals.NodeType.RelationshipsLeafNode: this.AddRelationship(child); break;
                    case API.Globals.NodeType.MeshParentNode:
                    case API.Globals.NodeType.MeshLeafNode: this.AddMesh(child); break;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion

        #region AddPointCloud
        /// <summary>
        /// Name-based adder for an AllGroup. It finds or creates the point-cloud category and lets
        /// that category's CreateNew build the leaf, returning CreateNew's string; for any other
        /// group type it returns an empty string and adds nothing. A call with only a name binds to
        /// this overload rather than the one below, because C# prefers the candidate that needs no
        /// default arguments.
        /// </summary>
        public string AddPointCloud(string displayName)
        {
            string outString = string.Empty;
            try
            {
                PointCloudNode pointCloudsParent = null;
                bool foundParentNode = false;
                // Every category-based adder checks this first. The category sub-nodes exist only
                // under an AllGroup, and each typed group is handled by its own dedicated adder.
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        // The loop does not break, so if several point-cloud category nodes exist
                        // the last one wins. Example: category children at positions 0 and 3 mean
                        // the one at 3 receives the new entry.
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointCloudsParentNode)
                            {
                                foundParentNode = true;
                                pointCloudsParent = pNode as PointCloudNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        // The label comes from a localized resource. Later lookups match on
                        // NodeType, not on this label, so relabeling does not break the reuse of
                        // the category.
                        pointCloudsParent = new PointCloudNode(Properties.Resources.TreePointClouds, this, API.Globals.NodeType.PointCloudsParentNode);
                        this.Items.Add(pointCloudsParent);
                    }
                    outString = pointCloudsParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds a point-cloud leaf directly under a PointCloudGroup and stores the
        /// normal-visualization flag on it; other group types get nothing. The result is always the
        /// empty string. Because of the overload rule noted above, callers must pass the bool
        /// explicitly to reach this method.
        /// </summary>
        public string AddPointCloud(string displayName, bool isNormalVizualised = false)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointCloudGroup)
                {
                    PointCloudNode pointCloud = new PointCloudNode(displayName, this, API.Globals.NodeType.PointCloudsLeafNode);
                    pointCloud.TreeNodeDetails.IsNormalVisualized = isNormalVizualised;
                    this.Items.Add(pointCloud);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Moves or attaches an already built node. Under an AllGroup it goes into the point-cloud
        /// category via Insert, and Insert's return value is passed back. Under a PointCloudGroup
        /// only a PointCloudsLeafNode is accepted and appended with AddChild, and the result stays
        /// 0. Any other combination adds nothing and returns 0.
        /// </summary>
        public int AddPointCloud(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                PointCloudNode pointCloudsParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointCloudsParentNode)
                            {
                                foundParentNode = true;
                                pointCloudsParent = pNode as PointCloudNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        pointCloudsParent = new PointCloudNode(Properties.Resources.TreePointClouds, this, API.Globals.NodeType.PointCloudsParentNode);
                        this.Items.Add(pointCloudsParent);
                    }
                    // existingNode is passed to Insert through an as-cast to AbstractTreeNodeNew,
                    // so a node of another TreeNode subclass arrives as null.
                    index = pointCloudsParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointCloudGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointCloudsLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion
        #region AddFrame
        /// <summary>
        /// Name-based adder for coordinate frames under an AllGroup. It finds or creates the frames
        /// category and returns that category's CreateNew result; other group types get an empty
        /// string.
        /// </summary>
        public string AddFrame(string displayName)
        {
            string outString = string.Empty;
            try
            {
                CoordinateFrameNode coordinateFrameParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameParentNode)
                            {
                                foundParentNode = true;
                                coordinateFrameParent = pNode as CoordinateFrameNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        coordinateFrameParent = new CoordinateFrameNode(Properties.Resources.TreeFrames, this, API.Globals.NodeType.CoordinateFrameParentNode);
                        this.Items.Add(coordinateFrameParent);
                    }
                    outString = coordinateFrameParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node adder for frames. Under an AllGroup the node goes into the frames category
        /// via Insert, which supplies the returned index. The typed branch accepts only a
        /// CoordinateFrameLeafNode, and only when this group is of type AlignnmentGroup.
        /// </summary>
        public int AddFrame(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                CoordinateFrameNode coordinateFrameParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameParentNode)
                            {
                                foundParentNode = true;
                                coordinateFrameParent = pNode as CoordinateFrameNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        coordinateFrameParent = new CoordinateFrameNode(Properties.Resources.TreeFrames, this, API.Globals.NodeType.CoordinateFrameParentNode);
                        this.Items.Add(coordinateFrameParent);
                    }
                    index = coordinateFrameParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AlignnmentGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.CoordinateFrameLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;
        }

        #endregion
        #region AddPointFeature
        /// <summary>
        /// Name-based point-feature adder for an AllGroup. The nominal/measured type and the
        /// instrument type are passed through to the points category's CreateNew, which builds the
        /// leaf.
        /// </summary>
        public string AddPointFeature(string displayName, API.Globals.FeatureNominalType featureNominalType, API.Globals.InstrumentType instrumentType)
        {
            string outString = string.Empty;
            try
            {
                PointFeatureNode pointsParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointsParentNode)
                            {
                                foundParentNode = true;
                                pointsParent = pNode as PointFeatureNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        pointsParent = new PointFeatureNode(Properties.Resources.TreePoints, this, API.Globals.NodeType.PointsParentNode);
                        this.Items.Add(pointsParent);
                    }
                    outString = pointsParent.CreateNew(displayName, featureNominalType, instrumentType);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Follows the same steps as AddPointFeature: under an AllGroup it finds or creates the
        /// points category and passes the name, nominal type and instrument type to that category's
        /// CreateNew.
        /// </summary>
        public string AddPointFeatureBestFit(string displayName, API.Globals.FeatureNominalType featureNominalType, API.Globals.InstrumentType instrumentType)
        {
            string outString = string.Empty;
            try
            {
                PointFeatureNode pointsParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointsParentNode)
                            {
                                foundParentNode = true;
                                pointsParent = pNode as PointFeatureNode;
                            }
                        }
                    }
                    // As in the other adders, a new points sub-list is added to Items, so later
                    // calls reuse it.
                    if (!foundParentNode)
                    {
                        pointsParent = new PointFeatureNode(Properties.Resources.TreePoints, this, API.Globals.NodeType.PointsParentNode);
                        this.Items.Add(pointsParent);
                    }
                    outString = pointsParent.CreateNew(displayName, featureNominalType, instrumentType);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }

        /// <summary>
        /// Project-load path for a PointGroup: it builds a points leaf directly and copies the
        /// nominal type, instrument type and datum name onto it. The defaults are Measured, LADAR
        /// and an empty datum. Other group types add nothing, and the result is always empty.
        /// </summary>
        public string AddPointFeatureFromProject(string displayName, API.Globals.FeatureNominalType featureNominalType = API.Globals.FeatureNominalType.Measured, API.Globals.InstrumentType instrumentType = API.Globals.InstrumentType.LADAR, string datumName = "")
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointGroup)
                {
                    PointFeatureNode pointFeatureNode = new PointFeatureNode(displayName, this, API.Globals.NodeType.PointsLeafNode);
                    // These details are set before the icon refresh two lines down, so the image
                    // reflects the loaded nominal/measured type.
                    pointFeatureNode.TreeNodeDetails.FeatureNominalType = featureNominalType;
                    pointFeatureNode.TreeNodeDetails.InstrumentType = instrumentType;
                    pointFeatureNode.TreeNodeDetails.DatumName = datumName;
                    this.Items.Add(pointFeatureNode);
                    // Runs after the node is in Items, so the refresh acts on a node that is
                    // already in the tree.
                    pointFeatureNode.UpdateImageAfterNominalMeasuredTypeChange();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }

        /// <summary>
        /// Existing-node adder for points. Under an AllGroup the node goes into the points category
        /// via Insert; under a PointGroup only a PointsLeafNode is appended directly. Any other
        /// case returns 0 with no change.
        /// </summary>
        public int AddPointFeature(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                PointFeatureNode pointsParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointsParentNode)
                            {
                                foundParentNode = true;
                                pointsParent = pNode as PointFeatureNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        pointsParent = new PointFeatureNode(Properties.Resources.TreePoints, this, API.Globals.NodeType.PointsParentNode);
                        this.Items.Add(pointsParent);
                    }
                    index = pointsParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.PointsLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;
        }

        #endregion
        #region AddCAD
        /// <summary>
        /// Name-based CAD adder for an AllGroup. It finds or creates the CAD category and returns
        /// its CreateNew result.
        /// </summary>
        public string AddCAD(string displayName)
        {
            string outString = string.Empty;
            try
            {
                CADNode cADParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.CADParentNode)
                            {
                                foundParentNode = true;
                                cADParent = pNode as CADNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        cADParent = new CADNode(Properties.Resources.TreeCADs, this, API.Globals.NodeType.CADParentNode);
                        this.Items.Add(cADParent);
                    }
                    outString = cADParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds a CAD leaf directly under a CADGroup. No other group type gets anything, and the
        /// result is always an empty string.
        /// </summary>
        public string AddCADToCADGroup(string displayName)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.CADGroup)
                {
                    CADNode cAD = new CADNode(displayName, this, API.Globals.NodeType.CADLeafNode);
                    this.Items.Add(cAD);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node CAD adder. Under an AllGroup the node goes into the CAD category via
        /// Insert; under a CADGroup only a CADLeafNode is accepted and appended directly.
        /// </summary>
        public int AddCAD(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                CADNode cADParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.CADParentNode)
                            {
                                foundParentNode = true;
                                cADParent = pNode as CADNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        cADParent = new CADNode(Properties.Resources.TreeCADs, this, API.Globals.NodeType.CADParentNode);
                        this.Items.Add(cADParent);
                    }
                    index = cADParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.CADGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.CADLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion
        #region AddLADARGeneratedPaths

        /// <summary>
        /// Name-based generated-path adder for an AllGroup. It finds or creates the path category
        /// and returns its CreateNew result.
        /// </summary>
        public string AddLADARGeneratedPaths(string displayName)
        {
            string outString = string.Empty;
            try
            {
                LADARGeneratedPathNode lADARGeneratedPaths = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsParentNode)
                            {
                                foundParentNode = true;
                                lADARGeneratedPaths = pNode as LADARGeneratedPathNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        // This category label is a fixed literal, unlike the resource-based labels
                        // of the other categories. Lookup still goes by NodeType.
                        lADARGeneratedPaths = new LADARGeneratedPathNode("LADAR Paths", this, API.Globals.NodeType.GeneratedPathsParentNode);
                        this.Items.Add(lADARGeneratedPaths);
                    }
                    outString = lADARGeneratedPaths.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds a generated-path leaf directly under a GeneratedPathGroup and returns an empty
        /// string in every case.
        /// </summary>
        public string AddLADARGeneratedPathsToPathGroup(string displayName)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.GeneratedPathGroup)
                {
                    LADARGeneratedPathNode lADARGeneratedPaths = new LADARGeneratedPathNode(displayName, this, API.Globals.NodeType.GeneratedPathsLeafNode);
                    this.Items.Add(lADARGeneratedPaths);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node adder for generated paths. Under an AllGroup the node goes into the path
        /// category via Insert; under a GeneratedPathGroup only a GeneratedPathsLeafNode is
        /// appended.
        /// </summary>
        public int AddLADARGeneratedPaths(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                LADARGeneratedPathNode lADARGeneratedPaths = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsParentNode)
                            {
                                foundParentNode = true;
                                lADARGeneratedPaths = pNode as LADARGeneratedPathNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        lADARGeneratedPaths = new LADARGeneratedPathNode("LADAR Paths", this, API.Globals.NodeType.GeneratedPathsParentNode);
                        this.Items.Add(lADARGeneratedPaths);
                    }
                    index = lADARGeneratedPaths.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.GeneratedPathGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.GeneratedPathsLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion
        #region AddFeature
        /// <summary>
        /// Name-based feature adder for an AllGroup. The nominal type and the FeatureType are
        /// passed to the feature category's CreateNew, which decides how the leaf is built.
        /// </summary>
        public string AddFeature(string displayName, API.Globals.FeatureNominalType featureNominalType, API.Globals.FeatureType featureType)
        {
            string outString = string.Empty;
            try
            {
                FeatureNode featureParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.FeaturesParentNode)
                            {
                                foundParentNode = true;
                                featureParent = pNode as FeatureNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        featureParent = new FeatureNode(Properties.Resources.TreeFeatures, this, API.Globals.NodeType.FeaturesParentNode);
                        this.Items.Add(featureParent);
                    }
                    outString = featureParent.CreateNew(displayName, featureNominalType, featureType);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Project-load path for a FeatureGroup. It builds a feature leaf with the given nominal
        /// type, feature type and datum name, adds it, then refreshes its icon. The defaults are
        /// Measured, None and an empty datum. The result is always empty.
        /// </summary>
        public string AddFeatureProjectLoad(string displayName, API.Globals.FeatureNominalType featureNominalType = API.Globals.FeatureNominalType.Measured, API.Globals.FeatureType featureType = API.Globals.FeatureType.None, string datumName = "")
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.FeatureGroup)
                {
                    FeatureNode featureNode = new FeatureNode(displayName, this, API.Globals.NodeType.FeaturesLeafNode);
                    featureNode.TreeNodeDetails.FeatureNominalType = featureNominalType;
                    featureNode.TreeNodeDetails.FeatureType = featureType;
                    featureNode.TreeNodeDetails.DatumName = datumName;
                    // Adding the node before the icon refresh matches AddPointFeatureFromProject.
                    // The details above must be in place first, so the image reflects the loaded
                    // type.
                    this.Items.Add(featureNode);
                    featureNode.UpdateImageAfterNominalMeasuredTypeChange();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node feature adder. Under an AllGroup the node goes into the feature category
        /// via Insert; under a FeatureGroup only a FeaturesLeafNode is appended directly.
        /// </summary>
        public int AddFeature(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                FeatureNode featureParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.FeaturesParentNode)
                            {
                                foundParentNode = true;
                                featureParent = pNode as FeatureNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        featureParent = new FeatureNode(Properties.Resources.TreeFeatures, this, API.Globals.NodeType.FeaturesParentNode);
                        this.Items.Add(featureParent);
                    }
                    index = featureParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.FeatureGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.FeaturesLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion

        #region AddInstrument
        /// <summary>
        /// Name-based instrument adder for an AllGroup. It finds or creates the instruments
        /// category and passes the instrument type to its CreateNew. A call passing a name and an
        /// InstrumentType binds here, while a call with only a name binds to the next overload,
        /// since this one has no default parameters.
        /// </summary>
        public string AddInstrument(string displayName, API.Globals.InstrumentType instrumentType)
        {
            string outString = string.Empty;
            try
            {
                InstrumentNode instrumentParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.InstrumentParentNode)
                            {
                                foundParentNode = true;
                                instrumentParent = pNode as InstrumentNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        instrumentParent = new InstrumentNode(Properties.Resources.TreeInstruments, this, API.Globals.NodeType.InstrumentParentNode);
                        this.Items.Add(instrumentParent);
                    }
                    outString = instrumentParent.CreateNew(displayName, instrumentType);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds an instrument leaf directly under an InstrumentGroup. The instrument type goes into
        /// the node's constructor, and the range-visualization and active flags are set afterwards.
        /// The result is always empty.
        /// </summary>
        public string AddInstrument(string displayName, bool isRangeViz = false, bool isActive = false, API.Globals.InstrumentType type = API.Globals.InstrumentType.None)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.InstrumentGroup)
                {
                    InstrumentNode element = new InstrumentNode(displayName, this, API.Globals.NodeType.InstrumentLeafNode, type);
                    element.TreeNodeDetails.IsRangeVisualized = isRangeViz;
                    element.TreeNodeDetails.IsThisNodeActive = isActive;
                    this.Items.Add(element);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node instrument adder. Under an AllGroup the node goes into the instruments
        /// category via Insert; under an InstrumentGroup only an InstrumentLeafNode is appended
        /// directly.
        /// </summary>
        public int AddInstrument(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                InstrumentNode instrumentParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.InstrumentParentNode)
                            {
                                foundParentNode = true;
                                instrumentParent = pNode as InstrumentNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        instrumentParent = new InstrumentNode(Properties.Resources.TreeInstruments, this, API.Globals.NodeType.InstrumentParentNode);
                        this.Items.Add(instrumentParent);
                    }
                    index = instrumentParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.InstrumentGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.InstrumentLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion

        #region AddMesh
        /// <summary>
        /// Name-based mesh adder for an AllGroup. It finds or creates the mesh category and returns
        /// its CreateNew result.
        /// </summary>
        public string AddMesh(string displayName)
        {
            string outString = string.Empty;
            try
            {
                MeshNode meshParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.MeshParentNode)
                            {
                                foundParentNode = true;
                                meshParent = pNode as MeshNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        meshParent = new MeshNode(Properties.Resources.TreeMeshData, this, API.Globals.NodeType.MeshParentNode);
                        this.Items.Add(meshParent);
                    }
                    outString = meshParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds a mesh leaf directly under a MeshGroup. Other group types get nothing, and the
        /// result is always empty.
        /// </summary>
        public string AddMeshToMeshGroup(string displayName)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.MeshGroup)
                {
                    MeshNode meshNode = new MeshNode(displayName, this, API.Globals.NodeType.MeshLeafNode);
                    this.Items.Add(meshNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }

        /// <summary>
        /// Existing-node mesh adder. Under an AllGroup the node goes into the mesh category via
        /// Insert; under a MeshGroup only a MeshLeafNode is appended directly.
        /// </summary>
        public int AddMesh(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                MeshNode meshParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.MeshParentNode)
                            {
                                foundParentNode = true;
                                meshParent = pNode as MeshNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        meshParent = new MeshNode(Properties.Resources.TreeMeshData, this, API.Globals.NodeType.MeshParentNode);
                        this.Items.Add(meshParent);
                    }
                    index = meshParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.MeshGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.MeshLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;
        }
        #endregion

        #region AddReport
        /// <summary>
        /// Name-based report adder for an AllGroup. It finds or creates the reports category and
        /// returns its CreateNew result. As with AddPointCloud, a call with only a name binds here,
        /// not to the overload with the optional bool.
        /// </summary>
        public string AddReport(string displayName)
        {
            string outString = string.Empty;
            try
            {
                ReportNode reportParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.ReportParentNode)
                            {
                                foundParentNode = true;
                                reportParent = pNode as ReportNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        reportParent = new ReportNode(Properties.Resources.TreeReports, this, API.Globals.NodeType.ReportParentNode);
                        this.Items.Add(reportParent);
                    }
                    outString = reportParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds a report leaf directly under a ReportGroup and marks it active when isActive is
        /// true. The bool must be passed explicitly to reach this overload, and the result is
        /// always empty.
        /// </summary>
        public string AddReport(string displayName, bool isActive = false)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.ReportGroup)
                {
                    ReportNode reportNode = new ReportNode(displayName, this, API.Globals.NodeType.ReportLeafNode);
                    reportNode.TreeNodeDetails.IsThisNodeActive = isActive;
                    this.Items.Add(reportNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }

        /// <summary>
        /// Existing-node report adder. Under an AllGroup the node goes into the reports category
        /// via Insert; under a ReportGroup only a ReportLeafNode is appended.
        /// AddChildBasedOnNodeType does not dispatch report types, so callers reach this method
        /// directly.
        /// </summary>
        public int AddReport(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                ReportNode reportParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.ReportParentNode)
                            {
                                foundParentNode = true;
                                reportParent = pNode as ReportNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        reportParent = new ReportNode(Properties.Resources.TreeReports, this, API.Globals.NodeType.ReportParentNode);
                        this.Items.Add(reportParent);
                    }
                    index = reportParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.ReportGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.ReportLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;
        }

        #endregion

        #region AddRealtionship
        /// <summary>
        /// Name-based relationship adder for an AllGroup. It finds or creates the relationships
        /// category, labeled from a resource, and returns its CreateNew result.
        /// </summary>
        public string AddRelationship(string displayName)
        {
            string outString = string.Empty;
            try
            {
                RelationshipNode relationshipParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.RelationshipsParentNode)
                            {
                                foundParentNode = true;
                                relationshipParent = pNode as RelationshipNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        relationshipParent = new RelationshipNode(Properties.Resources.TreeRelationships, this, API.Globals.NodeType.RelationshipsParentNode);
                        this.Items.Add(relationshipParent);
                    }
                    outString = relationshipParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Adds a relationship leaf directly under a RelationshipGroup and always returns an empty
        /// string.
        /// </summary>
        public string AddRelationshipToRelationshipGroup(string displayName)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.RelationshipGroup)
                {
                    RelationshipNode relationshipNode = new RelationshipNode(displayName, this, API.Globals.NodeType.RelationshipsLeafNode);
                    this.Items.Add(relationshipNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node relationship adder. Under an AllGroup the node goes into the relationships
        /// category via Insert; under a RelationshipGroup only a RelationshipsLeafNode is appended.
        /// </summary>
        public int AddRelationship(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                RelationshipNode relationshipParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.RelationshipsParentNode)
                            {
                                foundParentNode = true;
                                relationshipParent = pNode as RelationshipNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        // This overload labels a newly created category with the literal
                        // "Dimensions", while the name-based overload uses a resource label. Both
                        // look the category up by NodeType, so whichever overload creates it first
                        // decides the label the other one then reuses.
                        relationshipParent = new RelationshipNode("Dimensions", this, API.Globals.NodeType.RelationshipsParentNode);
                        this.Items.Add(relationshipParent);
                    }
                    index = relationshipParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.RelationshipGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.RelationshipsLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion

        #region AddColorMap
        /// <summary>
        /// Name-based color-map adder for an AllGroup. It finds or creates the color-map category
        /// and returns its CreateNew result.
        /// </summary>
        public string AddColorMap(string displayName)
        {
            string outString = string.Empty;
            try
            {
                ColorMapNode colorMapNodeParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.ColorMapParentNode)
                            {
                                foundParentNode = true;
                                colorMapNodeParent = pNode as ColorMapNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        colorMapNodeParent = new ColorMapNode(Properties.Resources.TreeColorMaps, this, API.Globals.NodeType.ColorMapParentNode);
                        this.Items.Add(colorMapNodeParent);
                    }
                    outString = colorMapNodeParent.CreateNew(displayName);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Project-load path for a ColorMapGroup. It adds a leaf whose node type is
        /// ColorMapLeafNode, the type that AddColorMap(TreeNode) matches for this group. The result
        /// is always empty.
        /// </summary>
        public string AddColorMapFromProject(string displayName)
        {
            string outString = string.Empty;
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.ColorMapGroup)
                {
                    RelationshipNode colorMapNode = new RelationshipNode(displayName, this, API.Globals.NodeType.ColorMapLeafNode);
                    this.Items.Add(colorMapNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return outString;
        }
        /// <summary>
        /// Existing-node color-map adder. Under an AllGroup the node goes into the color-map
        /// category via Insert; under a ColorMapGroup only a ColorMapLeafNode is appended directly.
        /// </summary>
        public int AddColorMap(TreeNode existingNode)
        {
            var index = 0;
            try
            {
                ColorMapNode colorMapNodeParent = null;
                bool foundParentNode = false;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    if (this.Items.Count > 0)
                    {
                        foreach (var item in this.Items)
                        {
                            var pNode = item as TreeNode;
                            if (pNode != null && pNode.TreeNodeDetails.NodeType == API.Globals.NodeType.ColorMapParentNode)
                            {
                                foundParentNode = true;
                                colorMapNodeParent = pNode as ColorMapNode;
                            }
                        }
                    }
                    if (!foundParentNode)
                    {
                        colorMapNodeParent = new ColorMapNode(Properties.Resources.TreeColorMaps, this, API.Globals.NodeType.ColorMapParentNode);
                        this.Items.Add(colorMapNodeParent);
                    }
                    index = colorMapNodeParent.Insert((existingNode as AbstractTreeNodeNew));
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.ColorMapGroup && existingNode.TreeNodeDetails.NodeType == API.Globals.NodeType.ColorMapLeafNode)
                {
                    this.AddChild(existingNode);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return index;

        }
        #endregion

        /// <summary>
        /// Static helper that clears the active flag on every Groups child of the root and calls
        /// SetResetActiveForGroups(false) on each. Afterwards no group is active until
        /// SetUnSetGroupActive(true) picks one. If the node passed in is not the Root node, nothing
        /// happens.
        /// </summary>
        public static void ResetActiveForAllGroups(TreeNode rootNode)
        {
            try
            {
                if (rootNode.TreeNodeDetails.NodeType == API.Globals.NodeType.Root)
                {
                    foreach (var child in rootNode.Items)
                    {
                        if ((child as TreeNode).TreeNodeDetails.NodeType == API.Globals.NodeType.Group)
                        {
                            var impl = child as Groups;
                            if (impl != null)
                            {
                                impl.TreeNodeDetails.IsActiveGroup = false;
                                impl.SetResetActiveForGroups(false);
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #region LeftAndRightClickFunctions
        /// <summary>
        /// Rebuilds the context menu on each right-button release, choosing the point-group,
        /// feature-group or generic builder from TreeGroupType. The menu is assigned to this item's
        /// ContextMenu property.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble up through nested TreeViewItems. The nearest item above the
                // event source is compared with this node, so a click on a child node does not
                // rebuild this group's menu. The other handlers use the same guard.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                    return;
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointGroup)
                {
                    this.ContextMenu = this.PopulateContextMenuPointGroup();
                }
                else if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.FeatureGroup)
                {
                    this.ContextMenu = this.PopulateContextMenuFeatureGroup();
                }
                else
                {
                    this.ContextMenu = this.PopulateContextMenu();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// A middle-button press toggles the visibility of this group and everything beneath it,
        /// then notifies the model. Other buttons pass through without action here.
        /// </summary>
        protected override void OnMouseDown(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                    return;

                if (e.MiddleButton == MouseButtonState.Pressed)
                {
                    // For an AllGroup each category sub-node is handled separately. Every category
                    // gets its own notification carrying that category's NodeType, since one group
                    // can mix point clouds, CAD, meshes and other kinds.
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                    {
                        // The toggle runs first, so every IsNodeEnabled check below reads the new
                        // state: a group that was visible is now disabled, and its descendants are
                        // hidden.
                        ToggleHideShow();
                        foreach (TreeNode item in this.Items)
                        {
                            List<TreeNode> all_children = item.GetAllChildren(item);
                            // item is appended to its own descendant list while its name also
                            // starts internalNames, so the category's name appears twice. Example:
                            // a category C with descendants A and B sends [C, A, B, C].
                            all_children.Add(item);
                            List<string> internalNames = new List<string>() { item.TreeNodeDetails.InternalName };

                            foreach (TreeNode child in all_children)
                            {
                                if (!this.TreeNodeDetails.IsNodeEnabled)
                                {
                                    child.HideNode();
                                }
                                else
                                {
                                    child.ShowNode();
                                }
                                internalNames.Add(child.TreeNodeDetails.InternalName);
                            }
                            API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Show;
                            API.Globals.NodeType nodeType = item.TreeNodeDetails.NodeType;
                            if (!this.TreeNodeDetails.IsNodeEnabled)
                            {
                                operationIdentifier = API.Globals.ClickEventIdentifier.Hide;
                            }
                            // The handle carries the category's NodeType with this group's
                            // internal and display names, and the operation is Show or Hide
                            // according to the toggled state.
                            TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(nodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                        }
                        // After showing, every ancestor from GetParentNodes is shown too, so the
                        // group is not left visible under a hidden parent.
                        if (this.TreeNodeDetails.IsNodeEnabled)
                        {
                            List<TreeNode> parents = GetParentNodes(this);
                            foreach (TreeNode item in parents)
                            {
                                item.ShowNode();
                            }
                        }
                    }
                    else
                    {
                        // In a typed group the descendants are collected before the toggle, and
                        // one notification covers all of them. Its leaf node type is derived from
                        // the group type below.
                        List<TreeNode> all_children = this.GetAllChildren(this);
                        ToggleHideShow();
                        List<string> internalNames = new List<string>() { this.TreeNodeDetails.InternalName };

                        foreach (TreeNode child in all_children)
                        {
                            if (!this.TreeNodeDetails.IsNodeEnabled)
                            {
                                child.HideNode();
                            }
                            else
                            {
                                child.ShowNode();
                            }
                            internalNames.Add(child.TreeNodeDetails.InternalName);

                        }
                        if (this.TreeNodeDetails.IsNodeEnabled)
                        {
                            List<TreeNode> parents = GetParentNodes(this);
                            foreach (TreeNode item in parents)
                            {
                                item.ShowNode();
                            }
                        }
                        API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Show;
                        API.Globals.NodeType nodeType = API.Globals.NodeType.None;
                        if (!this.TreeNodeDetails.IsNodeEnabled)
                        {
                            operationIdentifier = API.Globals.ClickEventIdentifier.Hide;
                        }
                        // The group type is mapped to the leaf type the model expects. PointCloud,
                        // Point, CAD, Feature, GeneratedPath, Mesh and Relationship groups are
                        // mapped; any other group type leaves None.
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointCloudGroup)
                        {
                            nodeType = API.Globals.NodeType.PointCloudsLeafNode;
                        }
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointGroup)
                        {
                            nodeType = API.Globals.NodeType.PointsLeafNode;
                        }
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.CADGroup)
                        {
                            nodeType = API.Globals.NodeType.CADLeafNode;
                        }
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.FeatureGroup)
                        {
                            nodeType = API.Globals.NodeType.FeaturesLeafNode;
                        }
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.GeneratedPathGroup)
                        {
                            nodeType = API.Globals.NodeType.GeneratedPathsLeafNode;
                        }
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.MeshGroup)
                        {
                            nodeType = API.Globals.NodeType.MeshLeafNode;
                        }
                        if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.RelationshipGroup)
                        {
                            nodeType = API.Globals.NodeType.RelationshipsLeafNode;
                        }
                        // With no mapping the tree has already been toggled, but the method logs
                        // and returns before sending any notification to the model.
                        if (nodeType == API.Globals.NodeType.None)
                        {
                            Utilities.ErrorHandle.LogError.logger.Info("Group type is No supported");
                            return;
                        }

                        TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(nodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Keyboard shortcuts for a focused group. F2 starts a rename of this node only, and only
        /// while the node is enabled. Shift+Delete deletes the whole tree selection when more than
        /// one node is selected, and otherwise clears this group. Plain Delete is not handled here.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                    return;
                if (e.Key == Key.F2)
                {
                    if (!this.TreeNodeDetails.IsNodeEnabled)
                        return;
                    RenameCurrentNode(this, e);
                    // Marking the key handled keeps it from bubbling to ancestor TreeViewItems,
                    // which would otherwise run their own OnKeyDown on the same key press.
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        ClearAllNodes(this, e);
                        e.Handled = true;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Only forwards to the base handler, so that an exception during the base handling is
        /// logged instead of propagating.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// A double-click expands or collapses the whole subtree based on IsCollapsed. Both
        /// constructors give this class NodeType.Group, so the type check passes for nodes built
        /// here.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                    return;
                if (this.TreeNodeDetails.NodeType == API.Globals.NodeType.Group)
                {
                    if (TreeNodeDetails.IsCollapsed)
                        ExpandAll();
                    else
                        CollapseAll();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        #endregion
        /// <summary>
        /// Handler for the Set Active menu item, which is offered only on inactive AllGroups; it
        /// makes this the single active group under the root. e.Handled is set after the catch, so
        /// it is set even if the call fails.
        /// </summary>
        private void SetGroupActive_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                SetUnSetGroupActive(true);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }
        /// <summary>
        /// Deletes the group together with its contents. It first scans all descendants for leaf
        /// data, asks for confirmation only if some is found, then notifies the model of the
        /// deleted names and removes this node from its parent. A No answer returns from inside the
        /// try, so that path leaves e.Handled unset.
        /// </summary>
        protected override void ClearAllNodes(object sender, RoutedEventArgs e)
        {
            var impl = this;
            try
            {
                List<TreeNode> all_children = this.GetAllChildren(this);
                bool containsLeaf = false;
                foreach (var item in all_children)
                {
                    API.Globals.NodeType nType = (item as AbstractTreeNodeNew).TreeNodeDetails.NodeType;
                    // The leaf test works on the enum member's name. Any NodeType whose name
                    // contains "Leaf", such as PointsLeafNode or CADLeafNode, counts, while parent
                    // and category types do not.
                    if (nType.ToString().Contains("Leaf"))
                    {
                        containsLeaf = true;
                        break;
                    }

                }
                if (this.Items.Count > 0 && containsLeaf)
                {
                    var res = Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpAreYouSureYouWantToClearAllDataInThisGroupThisOperationCannotBeUndone, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ClearAllNodes", true);
                    if (res == MessageBoxResult.No)
                    {
                        return;
                    }
                }
                else if (this.Items.Count < 1 || !containsLeaf)
                {
                    // With no leaf data there is no prompt. A Group node that has a parent is
                    // handed to the parent's Delete right away, and execution then continues into
                    // the notification steps below.
                    if(this.TreeNodeDetails.NodeType == API.Globals.NodeType.Group && this.ParentNode != null)
                    {
                        (this.ParentNode as AbstractTreeNodeNew).Delete(this);
                    }
                }
                var internalNames = new List<string>() { this.TreeNodeDetails.InternalName };
                API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Delete;

                // For an AllGroup, each category sends its own Delete notification and the list is
                // cleared after each one, so only the first notification carries the group's own
                // name. Example: group G with categories P (leaf p1) and C (leaf c1) sends [G, P,
                // p1] and then [C, c1]. After the loop the group is removed with the parent's
                // RemoveChild.
                if (impl.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    foreach (var item in this.Items)
                    {
                        internalNames.Add((item as TreeNode).TreeNodeDetails.InternalName);
                        foreach (TreeNode child in this.GetAllChildren(item as TreeNode))
                        {
                            internalNames.Add(child.TreeNodeDetails.InternalName);
                        }
                        (item as TreeNode).ClearItems();

                        TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle((item as TreeNode).TreeNodeDetails.NodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                        internalNames.Clear();
                    }
                    (this as AbstractTreeNodeNew).ParentNode.RemoveChild((this as TreeNode));
                }
                else
                {
                    // For a typed group all direct children go into one notification. Its node
                    // type is taken from the last child, so an empty group sends None.
                    API.Globals.NodeType nodeType = API.Globals.NodeType.None;
                    foreach (var item in this.Items)
                    {
                        internalNames.Add((item as TreeNode).TreeNodeDetails.InternalName);
                        nodeType = (item as TreeNode).TreeNodeDetails.NodeType;
                    }
                    // The items are cleared before the notification is sent and before the group
                    // is handed to the parent's Delete.
                    this.ClearItems();

                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(nodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));


                    (this.ParentNode as AbstractTreeNodeNew).Delete(this);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }
        /// <summary>
        /// Hides this group and everything beneath it, then notifies the model. An AllGroup sends
        /// one Hide notification per category, each with that category's NodeType and a name list
        /// that starts with the category and also ends with it, as in the middle-click handler.
        /// </summary>
        protected override void Hide(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    this.HideNode();
                    foreach (TreeNode item in this.Items)
                    {
                        List<TreeNode> all_children = item.GetAllChildren(item);
                        all_children.Add(item);
                        List<string> internalNames = new List<string>() { item.TreeNodeDetails.InternalName };

                        foreach (TreeNode child in all_children)
                        {
                            child.HideNode();
                            internalNames.Add(child.TreeNodeDetails.InternalName);
                        }
                        API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Hide;
                        TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(item.TreeNodeDetails.NodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                    }
                }
                else
                {
                    // In a typed group the descendants are collected first. The group itself is
                    // hidden, then each descendant, and every name goes into one list that starts
                    // with this group's internal name.
                    List<TreeNode> all_children = this.GetAllChildren(this);
                    this.HideNode();
                    List<string> internalNames = new List<string>() { this.TreeNodeDetails.InternalName };

                    foreach (TreeNode child in all_children)
                    {
                        child.HideNode();
                        internalNames.Add(child.TreeNodeDetails.InternalName);
                    }

                    // Ancestors are shown only if this node still reports itself enabled after
                    // HideNode.
                    if (this.TreeNodeDetails.IsNodeEnabled)
                    {
                        List<TreeNode> parents = GetParentNodes(this);
                        foreach (TreeNode item in parents)
                        {
                            item.ShowNode();
                        }
                    }
                    API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Hide;
                    // PointCloudsLeafNode is the fallback. Any typed group not listed below is
                    // reported to the model as a point-cloud hide.
                    API.Globals.NodeType nodeType = API.Globals.NodeType.PointCloudsLeafNode;
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.GeneratedPathGroup)
                    {
                        nodeType = API.Globals.NodeType.GeneratedPathsLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.RelationshipGroup)
                    {
                        nodeType = API.Globals.NodeType.RelationshipsLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.InstrumentGroup)
                    {
                        nodeType = API.Globals.NodeType.InstrumentLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointGroup)
                    {
                        nodeType = API.Globals.NodeType.PointsLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.CADGroup)
                    {
                        nodeType = API.Globals.NodeType.CADLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.FeatureGroup)
                    {
                        nodeType = API.Globals.NodeType.FeaturesLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.MeshGroup)
                    {
                        nodeType = API.Globals.NodeType.MeshLeafNode;
                    }

                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(nodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }
        /// <summary>
        /// Mirror of Hide. Every node is shown instead of hidden, and the same per-category
        /// (AllGroup) or single (typed group) notification pattern is used with the Show operation.
        /// </summary>
        protected override void Show(object sender, RoutedEventArgs e)
        {
            try
            {
                if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.AllGroup)
                {
                    // Only the typed-group branch shows ancestors; in the AllGroup branch only
                    // this node and its subtree are shown.
                    this.ShowNode();
                    foreach (TreeNode item in this.Items)
                    {
                        List<TreeNode> all_children = item.GetAllChildren(item);
                        all_children.Add(item);
                        List<string> internalNames = new List<string>() { item.TreeNodeDetails.InternalName };

                        foreach (TreeNode child in all_children)
                        {
                            child.ShowNode();
                            internalNames.Add(child.TreeNodeDetails.InternalName);
                        }
                        API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Show;
                        TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(item.TreeNodeDetails.NodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                    }
                }
                else
                {
                    List<TreeNode> all_children = this.GetAllChildren(this);
                    this.ShowNode();
                    List<string> internalNames = new List<string>() { this.TreeNodeDetails.InternalName };

                    foreach (TreeNode child in all_children)
                    {
                        child.ShowNode();
                        internalNames.Add(child.TreeNodeDetails.InternalName);
                    }
                    // For a typed group, ancestors are shown once this node reports itself
                    // enabled, so the group does not stay under a hidden parent.
                    if (this.TreeNodeDetails.IsNodeEnabled)
                    {
                        List<TreeNode> parents = GetParentNodes(this);
                        foreach (TreeNode item in parents)
                        {
                            item.ShowNode();
                        }
                    }
                    API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.Show;
                    // The same fallback and the same group-to-leaf mapping as in Hide, so a show
                    // and a hide of one group reach the model with the same node type.
                    API.Globals.NodeType nodeType = API.Globals.NodeType.PointCloudsLeafNode;
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.GeneratedPathGroup)
                    {
                        nodeType = API.Globals.NodeType.GeneratedPathsLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.RelationshipGroup)
                    {
                        nodeType = API.Globals.NodeType.RelationshipsLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.InstrumentGroup)
                    {
                        nodeType = API.Globals.NodeType.InstrumentLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.PointGroup)
                    {
                        nodeType = API.Globals.NodeType.PointsLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.CADGroup)
                    {
                        nodeType = API.Globals.NodeType.CADLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.FeatureGroup)
                    {
                        nodeType = API.Globals.NodeType.FeaturesLeafNode;
                    }
                    if (this.TreeNodeDetails.TreeGroupType == API.Globals.TreeGroupType.MeshGroup)
                    {
                        nodeType = API.Globals.NodeType.MeshLeafNode;
                    }

                    TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(nodeType, operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Handler for the Group Into A Point Cloud item, which appears only on point groups. It
        /// sends every descendant's internal name, with the group's own NodeType and the
        /// CreatePCFromPoints operation. The group's internal name travels in the handle's name
        /// argument, not in the list.
        /// </summary>
        private void CreatePCFromSelectedPoints(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> internalNames = new List<string>();
                foreach (var child in this.GetAllChildren(this))
                {
                    internalNames.Add(child.TreeNodeDetails.InternalName);
                }
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.CreatePCFromPoints, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends an ExtractFeatureFromPoints request whose payload is the display name returned by
        /// GetDisplayName. This handler leaves e.Handled unchanged.
        /// </summary>
        private void ExtractFromGroup(object sender, RoutedEventArgs e)
        {
            string displayName = GetDisplayName();
            TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeatureFromPoints, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, displayName));

        }

        /// <summary>
        /// Export sends this group's internal name followed by every descendant's. The node type
        /// comes from TreeViewModel.GetGroupNodeTypeFromTreeNodeType, which maps the group type. A
        /// group with no descendants returns early without any notification, and e.Handled stays
        /// unset on that path.
        /// </summary>
        protected override void ExportAllNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                var internalNames = new List<string>() { this.TreeNodeDetails.InternalName };
                List<TreeNode> all_children = this.GetAllChildren(this);
                if (all_children.Count < 1)
                    return;
                API.Globals.ClickEventIdentifier operationIdentifier = API.Globals.ClickEventIdentifier.ExportData;
                foreach (TreeNode child in all_children)
                {
                    internalNames.Add(child.TreeNodeDetails.InternalName);
                }
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeViewModel.GetGroupNodeTypeFromTreeNodeType(this.TreeNodeDetails.TreeGroupType), operationIdentifier, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Marks every descendant as Measured and refreshes its icon, then notifies the model with
        /// the first descendant's NodeType. The group's own flag changes only after the
        /// notification, and it decides which switch the next context menu offers. An empty group
        /// returns early and keeps its flag.
        /// </summary>
        private void SetAsMeasured(object sender, RoutedEventArgs e)
        {
            try
            {
                var internalNames = new List<string>() { this.TreeNodeDetails.InternalName };
                List<TreeNode> all_children = this.GetAllChildren(this);
                if (all_children.Count < 1)
                    return;
                foreach (TreeNode child in all_children)
                {
                    internalNames.Add(child.TreeNodeDetails.InternalName);
                    child.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Measured;
                    child.UpdateImageAfterNominalMeasuredTypeChange();
                }
                // all_children[0] is used only after the empty check above, so a list with at
                // least one entry is guaranteed here.
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(all_children[0].TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.SetAsMeasuredFeature, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                this.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Measured;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of SetAsMeasured: every descendant becomes Nominal with a refreshed icon, then
        /// one SetAsNominalFeature notification is sent, and the group's flag is updated last. An
        /// empty group returns early and keeps its flag.
        /// </summary>
        private void SetAsNominal(object sender, RoutedEventArgs e)
        {
            try
            {
                var internalNames = new List<string>() { this.TreeNodeDetails.InternalName };
                List<TreeNode> all_children = this.GetAllChildren(this);
                if (all_children.Count < 1)
                    return;
                foreach (TreeNode child in all_children)
                {
                    internalNames.Add(child.TreeNodeDetails.InternalName);
                    child.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Nominal;
                    child.UpdateImageAfterNominalMeasuredTypeChange();
                }
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(all_children[0].TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.SetAsNominalFeature, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, internalNames));
                this.TreeNodeDetails.FeatureNominalType = API.Globals.FeatureNominalType.Nominal;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Renames the group and then each direct child. The dialog starts with the current display
        /// name, and the old name is saved before any change so it can be passed to the
        /// script-variable rename and to the model.
        /// </summary>
        private void RenameAllNode(object sender, RoutedEventArgs e)
        {
            try
            {
                var renamePopUpDialog = new RenamePopUpDialog();
                renamePopUpDialog.ResponseText = TreeNodeDetails.DisplayName;
                renamePopUpDialog.SetHeadlineText(Properties.Resources.EnterNewName);
                string inputText = "";
                string prevName = TreeNodeDetails.DisplayName;
                if (renamePopUpDialog.ShowDialog() == true)
                {
                    // Every match of API.Globals.Constants.Whitespace is removed from the dialog's
                    // reply before the name is used anywhere.
                    inputText = API.Globals.Constants.Whitespace.Replace(renamePopUpDialog.ResponseText, "");
                }
                else
                {
                    e.Handled = true;
                    return;
                }
                // If the dialog is cancelled, nothing is renamed here or for any child.
                UpdateDisplayName(inputText);
                // The group is renamed in the tree first. The script variable is then moved from
                // the old name to the new one, and the Rename notification sends the old name as
                // its payload, after TreeNodeDetails already holds the new display name.
                TreeViewModel.RenameGroupScriptVariable(prevName, inputText);
                TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.Rename, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, (object)prevName));
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // Each direct child gets RenameCurrentNode with the new group text. How the child
                // builds its own name from that text is decided in the child class.
                foreach (var item in this.Items)
                {
                    (item as AbstractTreeNodeNew).RenameCurrentNode(inputText);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // HideAnimation runs after the catch, so it also runs when an exception stopped the
            // loop above. The cancel path returns before the animation is ever shown.
            LoadingAnimationModel.Instance.HideAnimation();
            e.Handled = true;
        }

    }
}
