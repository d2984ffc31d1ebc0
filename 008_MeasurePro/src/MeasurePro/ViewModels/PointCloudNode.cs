/*
 * Builds the point-cloud entries of the tree view and turns user input on them into requests to
 * the tree view model. Each context menu, key press or double click becomes a
 * TreeNodeToTreemodelOperationHandle: a ClickEventIdentifier plus this node's type, internal name
 * and display name, and for some actions a list of names. That handle is passed to
 * TreeViewModel.TreeNodeRightClickHandle. The same class serves both the section parent node and
 * its leaf clouds. The NodeType stored in TreeNodeDetails decides which context menu is built and
 * how double click and Shift+Delete behave. A few actions also update local flags such as
 * IsNormalVisualized and FeatureNominalType, which the next menu build reads to choose its labels.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// One class covers both the section parent (the default NodeType of the two-argument
    /// constructor) and the point-cloud leaves created beneath it by CreateNew and Create.
    /// </summary>
    [System.Serializable]
    public class PointCloudNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Holds the display name given at construction, or the prefix last set through
        /// SetDisplayNamePrefix.
        /// </summary>
        string displayNamePrefix;

        /// <summary>
        /// Without an explicit type, the node becomes a PointCloudsParentNode, the section root
        /// whose children are added by CreateNew and Create.
        /// </summary>
        public PointCloudNode(string displayName, TreeNode parentNode) : base(displayName, parentNode, NodeType.PointCloudsParentNode)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (System.Exception ex)
            {
                // Like every handler in this class, the exception is logged and swallowed, so a
                // constructor failure still yields a node object.
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Lets the caller choose the NodeType; CreateNew and Create use this to build
        /// PointCloudsLeafNode children.
        /// </summary>
        public PointCloudNode(string displayName, TreeNode parentNode, NodeType nodeType) : base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// The only constructor that passes an internal name to the base. CreateNew and Create call
        /// it with "" or a caller-supplied name and then read the resulting
        /// TreeNodeDetails.InternalName.
        /// </summary>
        public PointCloudNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds the context menu for a single leaf cloud. It is called from OnMouseRightButtonUp
        /// when one node or none is selected. If an exception occurs, the menu built so far is
        /// still returned, so it may be partly filled.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu menu = new ContextMenu();
            try
            {
                MenuItem show = new MenuItem { Header = MeasurePro.Properties.Resources.Show };
                // The first item toggles its role. For a disabled node it reads Show and calls
                // Show; for an enabled node it reads Hide and calls Hide.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    show.Click += Show;
                }
                else
                {
                    show.Header = MeasurePro.Properties.Resources.Hide;
                    show.Click += Hide;
                }

                MenuItem fitview = new MenuItem { Header = MeasurePro.Properties.Resources.FitView };
                fitview.Click += FitViewThisSegment;

                MenuItem delete = new MenuItem { Header = MeasurePro.Properties.Resources.Delete };
                delete.Click += DeleteNodeClick;

                MenuItem select_all = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSelectAllPointsInThisPointClouds };
                select_all.Click += SelectAllClick;

                MenuItem rename = new MenuItem { Header = MeasurePro.Properties.Resources.Rename };
                rename.Click += RenameCurrentNode;

                MenuItem ExportData = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportData };
                ExportData.Click += ExportNodeData;

                MenuItem calculateNormal = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCalculateNormalVector };
                calculateNormal.Click += CalculateNormal;

                MenuItem showNormal = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowNormals };
                // The label reflects the current IsNormalVisualized flag. CalculateNormal and
                // ShowHideNormalClick change that flag, so the label is right the next time the
                // menu is rebuilt.
                if (this.TreeNodeDetails.IsNormalVisualized)
                {
                    showNormal.Header = MeasurePro.Properties.Resources.TreeHideNormals;
                }
                showNormal.Click += ShowHideNormalClick;

                MenuItem changeColor = new MenuItem { Header = MeasurePro.Properties.Resources.TreeChangeColor };
                changeColor.Click += ChangeColor;

                MenuItem extractPointFeatures = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExtractPointFeatures };
                extractPointFeatures.Click += ExtractPointFeatures;

                MenuItem voxelDownsample = new MenuItem { Header = MeasurePro.Properties.Resources.TreeDownSample };
                voxelDownsample.Click += VoxelDownsample;

                MenuItem triangleMeshing = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateTriangleMesh };
                triangleMeshing.Click += CreateTriangleMeshing;

                MenuItem removeOutlier = new MenuItem { Header = MeasurePro.Properties.Resources.TreeRemoveOutliers };
                removeOutlier.Click += RemoveOutlier;

                MenuItem setAsNominal = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetNominal };
                setAsNominal.Click += SetAsNominal;

                MenuItem setAsMeasured = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetMeasured };
                setAsMeasured.Click += SetAsMeasured;


                MenuItem sendToPW = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSendToPolyWorks };
                sendToPW.Click += SendToPolyworks;

                MenuItem calculateMesh = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCalculateMesh };
                calculateMesh.Click += CalculateMesh_Click;

                menu.Items.Add(show);
                menu.Items.Add(fitview);
                menu.Items.Add(delete);
                menu.Items.Add(select_all);
                menu.Items.Add(rename);
                menu.Items.Add(ExportData);
                menu.Items.Add(changeColor);
                menu.Items.Add(extractPointFeatures);
                menu.Items.Add(voxelDownsample);
                menu.Items.Add(removeOutlier);
                menu.Items.Add(sendToPW);
                menu.Items.Add(calculateMesh);


                // Calculate-normal and show/hide-normals sit in a Normals submenu rather than at
                // the top level.
                MenuItem normalMenu = new MenuItem { Header = MeasurePro.Properties.Resources.Normals };
                normalMenu.Items.Add(calculateNormal);
                normalMenu.Items.Add(showNormal);
                menu.Items.Add(normalMenu);

                MenuItem mirrorPointCloud = new MenuItem { Header = MeasurePro.Properties.Resources.TreeMirrorPointCloud };
                mirrorPointCloud.Click += MirrorPC_Click;
                menu.Items.Add(mirrorPointCloud);

                // Duplicate and device-position items appear only for a childless leaf whose
                // parent is not itself a leaf. Example: after Create, the nominal node has one
                // child and the measured node's parent is a leaf, so neither of them gets these
                // two items.
                if (Items.Count < 1 && this.ParentNode.TreeNodeDetails.NodeType != NodeType.PointCloudsLeafNode)
                {
                    MenuItem createDuplicateNode = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateDuplicateNode };
                    createDuplicateNode.Click += CreateADuplicateNode;

                    MenuItem assignNewDevicePosition = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAssignNewDevicePosition };
                    assignNewDevicePosition.Click += ReassignNewDevicePosition;

                    menu.Items.Add(createDuplicateNode);
                    menu.Items.Add(assignNewDevicePosition);
                }



            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return menu;
        }
        /// <summary>
        /// Builds the menu for the section parent node, whose actions (show/hide all, clear, export
        /// all, merge, send all) apply to the whole section.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu menu = new ContextMenu();
            try
            {
                MenuItem show = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowAll };

                // The show/hide toggle follows the same IsNodeEnabled rule as the leaf menu, using
                // the "all" labels.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    show.Click += Show;
                }
                else
                {
                    show.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    show.Click += Hide;
                }
                MenuItem fitview = new MenuItem { Header = MeasurePro.Properties.Resources.FitView };
                fitview.Click += FitViewThisSegment;

                MenuItem clearAll = new MenuItem { Header = MeasurePro.Properties.Resources.ClearAll };
                clearAll.Click += ClearAllNodes;

                MenuItem exportAll = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportAll };
                exportAll.Click += ExportAllNodeData;

                MenuItem mergeAll = new MenuItem { Header = MeasurePro.Properties.Resources.TreeMergeAll };
                // Merge collects the internal names of the currently selected nodes, not this
                // section's children; see MergePoincloud.
                mergeAll.Click += MergePoincloud;

                MenuItem sendToPWAll = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSendAllToPolyWorks };
                sendToPWAll.Click += SendToPolyworks;

                menu.Items.Add(show);
                menu.Items.Add(fitview);
                menu.Items.Add(clearAll);
                menu.Items.Add(exportAll);
                menu.Items.Add(mergeAll);
                menu.Items.Add(sendToPWAll);
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return menu;
        }
        /// <summary>
        /// Built instead of the per-node menus whenever more than one node is selected, so its
        /// actions target the selection as a whole.
        /// </summary>
        public override ContextMenu PopulateContextMenuForSelected()
        {
            ContextMenu menu = new ContextMenu();
            try
            {
                MenuItem showSelected = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowSelected };

                showSelected.Click += ShowSelected;

                MenuItem hideSelected = new MenuItem { Header = MeasurePro.Properties.Resources.TreeHideSelected };
                hideSelected.Click += HideSelected;

                MenuItem deleteSelected = new MenuItem { Header = MeasurePro.Properties.Resources.TreeDeleteSelected };
                deleteSelected.Click += DeleteSelected;

                MenuItem groupSelected = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGroupSelected };
                groupSelected.Click += GroupSelected;

                MenuItem exportAllSelected = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportSelected };
                exportAllSelected.Click += ExportAllSelectedNodeData;

                MenuItem mergePointcloudSelected = new MenuItem { Header = MeasurePro.Properties.Resources.TreeMergeAll };
                mergePointcloudSelected.Click += MergePoincloud;

                // The send handler sends this node's own internal name plus its descendants, not
                // the list of selected nodes.
                MenuItem sendToPWAll = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSendAllToPolyWorks };
                sendToPWAll.Click += SendToPolyworks;

                menu.Items.Add(showSelected);
                menu.Items.Add(hideSelected);
                menu.Items.Add(deleteSelected);
                menu.Items.Add(groupSelected);
                menu.Items.Add(mergePointcloudSelected);
                menu.Items.Add(sendToPWAll);
                // The check is on the NodeType's name as text: any type whose name contains "CAD"
                // gets no export-selected item.
                if (!TreeNodeDetails.NodeType.ToString().Contains("CAD"))
                {
                    menu.Items.Add(exportAllSelected);
                }


                MenuItem report = new MenuItem { Header = MeasurePro.Properties.Resources.Report };
                MenuItem addSelectedToRa = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddSelectedToActiveReport };
                addSelectedToRa.Click += (sender, e) => AddSelectedToReport(e, true);

                MenuItem createANewRaAndAddToThis = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddSelectedToReport };
                createANewRaAndAddToThis.Click += (sender, e) => AddSelectedToReport(e, false);

                report.Items.Add(addSelectedToRa);
                report.Items.Add(createANewRaAndAddToThis);

            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return menu;
        }

        /// <summary>
        /// Called through the base-class override to replace the stored prefix after construction.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;
        }

        /// <returns>Returns the created datasets internal name</returns>
        public override string CreateNew(string display_name, string internalName = "")
        {
            // Starts empty so that a failure inside the try returns "" rather than null.
            string returnString = string.Empty;
            try
            {
                // The new node is always a PointCloudsLeafNode directly under this node, whatever
                // this node's own type is.
                PointCloudNode node = new PointCloudNode(display_name, internalName, this, NodeType.PointCloudsLeafNode);
                Items.Add(node);
                // The name is read from the node after construction, so the caller gets whatever
                // internal name the base assigned, including when internalName was "".
                returnString = node.TreeNodeDetails.InternalName;
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnString;
        }

        /// <summary>
        /// Overload for callers that also need the normals flag, the nominal/measured type and the
        /// cloud type set on the new leaf.
        /// </summary>
        public string CreateNew(string display_name, bool isNormalVisualized, FeatureNominalType featureNominalType = FeatureNominalType.Measured, PointCloudType pointCloudType = PointCloudType.PointCloudType_Surface)
        {
            string returnString = string.Empty;
            try
            {
                // An empty internal name is passed here, so the returned name comes only from what
                // the base constructor stores.
                PointCloudNode node = new PointCloudNode(display_name, "", this, NodeType.PointCloudsLeafNode) { };
                node.TreeNodeDetails.IsNormalVisualized = isNormalVisualized;
                Items.Add(node);
                returnString = node.TreeNodeDetails.InternalName;
                // These properties are assigned after the node is added, and
                // UpdateImageAfterNominalMeasuredTypeChange runs last so the icon matches the
                // final FeatureNominalType.
                node.TreeNodeDetails.FeatureNominalType = featureNominalType;
                node.TreeNodeDetails.PointCloudType = pointCloudType;
                node.UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnString;
        }

        /// <summary>
        /// Creates a linked pair of leaves and returns their internal names as (nominal, measured),
        /// or null if anything throws.
        /// </summary>
        public System.Tuple<string, string> Create(string nominalDisplayname, string measuredDisplayName)
        {
            try
            {
                // The first node is a surface cloud added directly under this node.
                PointCloudNode node1 = new PointCloudNode(nominalDisplayname, "", this, NodeType.PointCloudsLeafNode);
                node1.TreeNodeDetails.PointCloudType = PointCloudType.PointCloudType_Surface;
                Items.Add(node1);
                var internalName1 = node1.TreeNodeDetails.InternalName;

                // The second node is a boundary cloud nested under the first node, not under this
                // one, so removing or collapsing the first also affects it.
                PointCloudNode node2 = new PointCloudNode(measuredDisplayName, "", this, NodeType.PointCloudsLeafNode);
                node2.TreeNodeDetails.PointCloudType = PointCloudType.PointCloudType_Boundary;
                node1.Items.Add(node2);
                var internalName2 = node2.TreeNodeDetails.InternalName;

                return new System.Tuple<string, string>(internalName1, internalName2);
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Chooses which context menu to attach at right-button release, just before WPF opens it.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble up through every ancestor TreeViewItem. Comparing the
                // originating item with this node makes only the clicked node handle the event, so
                // parents do not overwrite the menu.
                var tvi = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (tvi != this)
                {
                    return;
                }
                
                // A multi-selection takes priority over node type. Otherwise a parent gets the
                // section menu and a leaf the single-cloud menu; any other NodeType keeps its
                // current ContextMenu.
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    ContextMenu = PopulateContextMenuForSelected();
                }
                else if (TreeNodeDetails.NodeType == NodeType.PointCloudsParentNode)
                {
                    ContextMenu = PopulateContextMenuForSection();
                }
                else if (TreeNodeDetails.NodeType == NodeType.PointCloudsLeafNode)
                {
                    ContextMenu = PopulateContextMenu();
                }              
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles F2 for rename and Shift+Delete for removal. Other keys pass through without
        /// being marked handled.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                // Same ancestor filter as the right-click handler, so a key press inside a child
                // item is not handled again by its parents.
                var tvi = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (tvi != this)
                {
                    return;
                }

                if (e.Key == Key.F2)
                {
                    // Rename is refused for a disabled node, and the event then stays unhandled.
                    if (!TreeNodeDetails.IsNodeEnabled)
                    {
                        return;
                    }
                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // Shift+Delete has three outcomes. With more than one node selected, it
                    // deletes the selection. If the type name contains "Parent", it clears the
                    // section. Otherwise it deletes this single node.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                    {
                        this.ClearAllNodes(this, e);
                        e.Handled = true;
                    }
                    else
                    {
                        DeleteNodeClick(this, e);
                        e.Handled = true;
                    }
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Alt+click on this node also asks the model to select all its points. In every case the
        /// base handler runs afterwards, so ordinary tree selection still happens.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                var tvi = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (tvi == this && Keyboard.Modifiers.HasFlag(ModifierKeys.Alt))
                {
                    // Null sender and args are acceptable here because SelectAllClick reads
                    // neither.
                    SelectAllClick(null, null);
                }
                base.OnMouseLeftButtonDown(e);
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// On a parent, double click toggles expand and collapse. On an enabled leaf, it asks the
        /// model to open the filtering and details options. A disabled leaf does nothing and leaves
        /// the event unhandled.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                var tvi = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (tvi != this)
                {
                    return;
                }
                if (TreeNodeDetails.NodeType == NodeType.PointCloudsParentNode)
                {
                    // IsCollapsed picks the direction: a collapsed section is expanded fully and
                    // an expanded one is collapsed fully, and the leaf branch below is skipped.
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
                if (TreeNodeDetails.IsNodeEnabled)
                {
                    // Marking the event handled first keeps it from bubbling to an ancestor
                    // TreeViewItem, which would run its own double-click handling.
                    e.Handled = true;
                    TreeViewModel.TreeNodeRightClickHandle(
                       new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType,
                                                              ClickEventIdentifier.OpenPointCloudsFilteringAndDetailsOption,
                                                              TreeNodeDetails.InternalName,
                                                              TreeNodeDetails.DisplayName)
                    );
                }
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Used by the leaf, section and multi-select menus alike. Each time, it sends this node
        /// together with its descendants.
        /// </summary>
        void SendToPolyworks(object sender, RoutedEventArgs e)
        {
            try
            {
                // The list starts with this node's own internal name, followed by each node
                // returned by GetAllChildren. Example: a section with two leaves sends three
                // names, the section first.
                List<string> cloudName = new List<string>();
                cloudName.Add(TreeNodeDetails.InternalName);

                List<TreeNode> list = base.GetAllChildren(this);
                foreach (var item in list)
                {
                    cloudName.Add(item.TreeNodeDetails.InternalName);
                }

				TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.SendToPolyWorks, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, cloudName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
        }
        /// <summary>
        /// This handler and the next few only forward a single request naming this node. The work
        /// itself happens in the model's TreeNodeRightClickHandle.
        /// </summary>
        void RemoveOutlier(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.RemoveOutlier, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        void CreateTriangleMeshing(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.CreateTriangleMeshing, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        void VoxelDownsample(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.VoxelDownsample, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        void ExtractPointFeatures(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ExtractPointFeaturesFromPC, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        void ChangeColor(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ChangeColor, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// After the request is sent, the node is marked as showing normals, so the next menu
        /// offers Hide Normals.
        /// </summary>
        void CalculateNormal(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.CalculateNormal, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
                // This is set even though the model's result is not checked. If the request fails
                // inside the model, the flag and the label can disagree with the view.
                TreeNodeDetails.IsNormalVisualized = true;
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Overrides the base export so that the name list holds only this node's internal name;
        /// its descendants are not added.
        /// </summary>
        protected override void ExportNodeData(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> thisAndChildren = new List<string>() { TreeNodeDetails.InternalName };

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ExportData, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, thisAndChildren));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reached from the Select All menu item and from Alt+click. It forwards a SelectAll
        /// request for this cloud.
        /// </summary>
        void SelectAllClick(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(
                    new TreeNodeToTreemodelOperationHandle(
                        TreeNodeDetails.NodeType,
                        ClickEventIdentifier.SelectAll,
                        TreeNodeDetails.InternalName,
                        TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Sends the request that matches the current state, then inverts the flag. Example: with
        /// IsNormalVisualized false, ShowNormalVector is sent and the flag becomes true, so the
        /// next call sends HideNormalVector.
        /// </summary>
        void ShowHideNormalClick(object sender, RoutedEventArgs e)
        {
            try
            {
                ClickEventIdentifier cei = ClickEventIdentifier.ShowNormalVector;
                if (TreeNodeDetails.IsNormalVisualized)
                {
                    cei = ClickEventIdentifier.HideNormalVector;
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, cei, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string>() { TreeNodeDetails.InternalName }));
                TreeNodeDetails.IsNormalVisualized = !TreeNodeDetails.IsNormalVisualized;
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Tells the model to treat this cloud as measured, then updates the local type and the
        /// icon so the tree shows the change without waiting for a refresh.
        /// </summary>
        void SetAsMeasured(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.SetAsMeasuredFeature, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string>() { TreeNodeDetails.InternalName }));
                TreeNodeDetails.FeatureNominalType = FeatureNominalType.Measured;
                UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Set outside the try, so the click is marked handled even when the request throws.
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of SetAsMeasured for the nominal type: request first, then the local
        /// FeatureNominalType, then the icon.
        /// </summary>
        void SetAsNominal(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.SetAsNominalFeature, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string>() { TreeNodeDetails.InternalName }));
                TreeNodeDetails.FeatureNominalType = FeatureNominalType.Nominal;
                UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Forwards a CalculateMesh request for this node and marks the click handled in every
        /// case.
        /// </summary>
        void CalculateMesh_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.CalculateMesh, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// The merge list is taken from TreeViewModel.SelectedNodes in selection order, whichever
        /// menu invoked it. With nothing selected, an empty list is sent.
        /// </summary>
        void MergePoincloud(object sender, RoutedEventArgs e)
        {
            try
            {
                var childrenNodeList = new List<string>();
                base.GetAllChildren(this);
                foreach (var node in TreeViewModel.SelectedNodes)
                {
                    childrenNodeList.Add(node.TreeNodeDetails.InternalName);
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.MergePointcloud, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, childrenNodeList));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Unlike the other list-carrying requests, the list here holds this node's display name,
        /// not its internal name.
        /// </summary>
        void MirrorPC_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> cloudName = new List<string>();
                cloudName.Add(this.TreeNodeDetails.DisplayName);
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.MirrorDataAlongPlane, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, cloudName));
            }
            catch (System.Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Marked handled after the catch, so a failed request still stops the click from
            // bubbling further.
            e.Handled = true;
        }
    }
}
