/*
 * Builds the right-click menus, keyboard shortcuts and double-click behaviour for nodes in the CAD
 * section of the WPF tree, and turns each menu choice into a request for the tree view model. One
 * class serves both the CAD parent node, which holds the imported CAD items, and each CAD leaf
 * node. The parent creates leaves through CreateNew and can also attach prebuilt contour path
 * detail nodes. On a right-click the node first checks that it is the item actually clicked, then
 * picks the multi-selection, parent or leaf menu from the selection count and its node type,
 * building a fresh menu each time so labels follow the current state. Each menu handler packs the
 * node type, an action identifier, the node's internal and display names and a payload into a
 * TreeNodeToTreemodelOperationHandle and passes it to TreeViewModel.TreeNodeRightClickHandle, so
 * none of the handlers act on CAD data themselves.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using log4net;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Properties;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Class specifically for importing CAD data.This class is specialized for handling mouse events.On mouse right click operations relevant for CAD nodes are are determined in this class based on the type of node.
    /// </summary>
    [Serializable]
    public class CADNode : AbstractTreeNodeNew
    {
        /// <summary>
        /// Per-node prefix, set to the display name by every constructor and replaced later only
        /// through SetDisplayNamePrefix; each parent and each leaf keeps its own copy.
        /// </summary>
        private string displayNamePrefix;
        /// <summary>
        /// Constructor for class CADNode.The CAD parent node is created when appropriate user inputs are provided.
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="parentNode"></param>
        public CADNode(string displayName, MeasurePro.Models.TreeNode parentNode) : base(displayName, parentNode, API.Globals.NodeType.CADParentNode)
        {
            // The base constructor has already run when this body starts, so a failure here still
            // leaves a node whose base state is initialised.
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                // Message and stack trace go to the shared error logger as two separate lines, and
                // the constructor returns with the prefix left at its default of null.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }
        /// <summary>
        /// This constructor is for the base class to call for initializing nodes for the derived class
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="parentNode"></param>
        /// <param name="nodeType"></param>
        public CADNode(string displayName, MeasurePro.Models.TreeNode parentNode, NodeType nodeType) : base(displayName, parentNode, nodeType)
        {
            // Lets a derived class choose its own node type while keeping the same prefix
            // handling; the type passed here decides which menu OnMouseRightButtonUp shows and
            // whether double-click or Shift+Delete treat the node as a parent.
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }
        /// <summary>
        /// Constructor for class CADNode.This constructor specifically initializes the leaf nodes under the parent node.This instantiation is to be in pair with CreateNew function to create the tree.
        /// </summary>
        /// <param name="displayName"></param>
        /// <param name="internalName"></param>
        /// <param name="parentNode"></param>
        /// <param name="nodeType"></param>
        public CADNode(string displayName, string internalName, MeasurePro.Models.TreeNode parentNode, NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
        {
            // CreateNew uses this constructor with NodeType.CADLeafNode and the parent as
            // parentNode; the internal name goes to the base constructor unchanged, and CreateNew
            // reads TreeNodeDetails.InternalName back after construction.
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }
        /// <summary>
        /// Populates contextmenu for CADNode if node is instance of leaf node.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            // The menu is created before the try block so the catch can still return it; a failure
            // partway through yields a menu holding only the items already added, possibly none,
            // and the method never returns null.
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // The first item toggles visibility: a node whose IsNodeEnabled is false gets
                // Show, any other gets its header swapped to Hide. Because the menu is rebuilt on
                // each right-click, the label matches IsNodeEnabled at the moment of the click.
                MenuItem showContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.Show };
                if (TreeNodeDetails.IsNodeEnabled == false)
                {
                    showContextMenuItem.Click += Show;
                }
                else
                {
                    showContextMenuItem.Header = MeasurePro.Properties.Resources.Hide;
                    showContextMenuItem.Click += Hide;
                }

                // Fit view, delete and rename each get a single Click handler and act on this one
                // leaf.
                MenuItem fitViewContextMenuItem = new MenuItem() { Header = MeasurePro.Properties.Resources.FitView };
                fitViewContextMenuItem.Click += FitViewThisSegment;
                MenuItem deleteNodeContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.Delete };
                deleteNodeContextMenuItem.Click += DeleteNodeClick;
                MenuItem renameNodeContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.Rename };
                renameNodeContextMenuItem.Click += RenameCurrentNode;
                // Extract Features is a parent item with no Click handler; it only opens the
                // submenu of seven choices filled in below, each sending
                // ClickEventIdentifier.ExtractFeature with a different ExtractFeaturesEnum value.
                MenuItem extractFeatures = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExtractFeatures };
                MenuItem sphere = new MenuItem { Header = MeasurePro.Properties.Resources.Spheres };
                sphere.Click += ExtractSphereFeature;
                MenuItem circle = new MenuItem { Header = MeasurePro.Properties.Resources.Circles };
                circle.Click += ExtractCircleFeature;
                MenuItem cylinder = new MenuItem { Header = MeasurePro.Properties.Resources.Cylinders };
                cylinder.Click += ExtractCylinderFeature;
                MenuItem slot = new MenuItem { Header = MeasurePro.Properties.Resources.Slots };
                slot.Click += ExtractSlotFeature;
                // The item labelled Polygons is wired to ExtractPolygonFeature, which sends
                // ExtractFeaturesEnum.Rectangle.
                MenuItem rectangle = new MenuItem { Header = MeasurePro.Properties.Resources.Polygons };
                rectangle.Click += ExtractPolygonFeature;
                MenuItem plane = new MenuItem { Header = MeasurePro.Properties.Resources.Plane };
                plane.Click += ExtractPlaneFeature;
                MenuItem extractAll = new MenuItem { Header = MeasurePro.Properties.Resources.All };
                extractAll.Click += ExtractAllFeature;

                // Auto Extract mirrors the Extract submenu item for item; its handlers send
                // AutoExtractMeasuredFeatureFromNominal instead of ExtractFeature, so the two
                // families differ only in the action identifier while the feature enum values stay
                // the same.
                MenuItem autoExtractFeatures = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAutoExtractFromPointClouds };
                MenuItem autoExtractSphere = new MenuItem { Header = MeasurePro.Properties.Resources.Spheres };
                autoExtractSphere.Click += AutoExtractSphereFeature;
                MenuItem autoExtractCircle = new MenuItem { Header = MeasurePro.Properties.Resources.Circles };
                autoExtractCircle.Click += AutoExtractCircleFeature;
                MenuItem autoExtractCylinder = new MenuItem { Header = MeasurePro.Properties.Resources.Cylinders };
                autoExtractCylinder.Click += AutoExtractCylinderFeature;
                MenuItem autoExtractSlot = new MenuItem { Header = MeasurePro.Properties.Resources.Slots };
                autoExtractSlot.Click += AutoExtractSlotFeature;
                MenuItem autoExtractRectangle = new MenuItem { Header = MeasurePro.Properties.Resources.Polygons };
                autoExtractRectangle.Click += AutoExtractPolygonFeature;
                MenuItem autoExtractPlane = new MenuItem { Header = MeasurePro.Properties.Resources.Planes };
                autoExtractPlane.Click += AutoExtractPlaneFeature;
                MenuItem autoExtractAll = new MenuItem { Header = MeasurePro.Properties.Resources.All };
                autoExtractAll.Click += AutoExtractAllFeatureClick;

                // Colour map and contour path requests go out with a null payload; see their
                // handlers.
                MenuItem createcolorMap = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateColormapFromPointCloud };
                createcolorMap.Click += Create_ColorMap;
                MenuItem generateContourPath = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGeneratePath };
                generateContourPath.Click += GenerateContourPathEvent;

                // The order of Add calls fixes the on-screen order of the submenu entries, with
                // All last in both submenus.
                extractFeatures.Items.Add(sphere);
                extractFeatures.Items.Add(circle);
                extractFeatures.Items.Add(cylinder);
                extractFeatures.Items.Add(slot);
                extractFeatures.Items.Add(rectangle);
                extractFeatures.Items.Add(plane);
                extractFeatures.Items.Add(extractAll);

                autoExtractFeatures.Items.Add(autoExtractSphere);
                autoExtractFeatures.Items.Add(autoExtractCircle);
                autoExtractFeatures.Items.Add(autoExtractCylinder);
                autoExtractFeatures.Items.Add(autoExtractSlot);
                autoExtractFeatures.Items.Add(autoExtractRectangle);
                autoExtractFeatures.Items.Add(autoExtractPlane);
                autoExtractFeatures.Items.Add(autoExtractAll);

                // Top-level order is visibility toggle, fit view, delete, rename, the two
                // submenus, colour map and contour path; the optional items below are appended
                // after these.
                contextMenu.Items.Add(showContextMenuItem);
                contextMenu.Items.Add(fitViewContextMenuItem);
                contextMenu.Items.Add(deleteNodeContextMenuItem);
                contextMenu.Items.Add(renameNodeContextMenuItem);
                contextMenu.Items.Add(extractFeatures);
                contextMenu.Items.Add(autoExtractFeatures);
                contextMenu.Items.Add(createcolorMap);
                contextMenu.Items.Add(generateContourPath);

                // The HSF export item exists only when MainWindow.APIInternalMode is set at the
                // time the menu is built; since the menu is rebuilt on every right-click, a change
                // of mode shows up on the next right-click.
                if (MainWindow.APIInternalMode)
                {
                    MenuItem exportCadToHsfContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportCADToHSFFile };
                    exportCadToHsfContextMenuItem.Click += ExportCADToHSF_Click;
                    contextMenu.Items.Add(exportCadToHsfContextMenuItem);
                }
                // The rotary table link likewise appears only while MainWindowM.SimulationModeON
                // is set; its header is written in the code rather than taken from Resources like
                // the other headers.
                if (MeasurePro.Models.MainWindowM.SimulationModeON)
                {
                    MenuItem linkCADContextMenuItem = new MenuItem { Header = "Link To Rotary Table" };
                    linkCADContextMenuItem.Click += LinkCadToInstrument_Click;
                    contextMenu.Items.Add(linkCADContextMenuItem);
                }
            }
            catch (Exception ex)
            {
                // The caller still receives the menu object, holding whatever items were added
                // before the exception.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return contextMenu;
            }
            return contextMenu;

        }
        /// <summary>
        /// Populates context menu for CAD node if the instance is of parent node.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            // Menu for the CAD parent node, shown by OnMouseRightButtonUp when a single parent
            // node is right-clicked.
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // The parent toggle uses the TreeShowAll and TreeHideAll headers under the same
                // IsNodeEnabled rule as the leaf menu, and the same Show and Hide handlers.
                MenuItem showContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowAll };
                if (TreeNodeDetails.IsNodeEnabled == false)
                {
                    showContextMenuItem.Click += Show;
                }
                else
                {
                    showContextMenuItem.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    showContextMenuItem.Click += Hide;
                }

                MenuItem fitViewContextMenuItem = new MenuItem() { Header = MeasurePro.Properties.Resources.FitView };
                fitViewContextMenuItem.Click += FitViewThisSegment;

                // Clear All is the mouse route to ClearAllNodes; Shift+Delete on a parent node
                // reaches the same handler through OnKeyDown.
                MenuItem clearAllContextMenuItem = new MenuItem() { Header = MeasurePro.Properties.Resources.ClearAll };
                clearAllContextMenuItem.Click += ClearAllNodes;

                // Extraction, colour map, contour path, export and link commands are offered only
                // on the leaf menu, not here.
                contextMenu.Items.Add(showContextMenuItem);
                contextMenu.Items.Add(fitViewContextMenuItem);
                contextMenu.Items.Add(clearAllContextMenuItem);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return contextMenu;
            }
            return contextMenu;
        }
        /// <summary>
        /// Populate context menu for CAD if multiple nodes are selected.
        /// </summary>
        /// <returns></returns>
        public override ContextMenu PopulateContextMenuForSelected()
        {
            // Used whenever more than one node is selected, whatever the type of the clicked node,
            // because OnMouseRightButtonUp checks the selection count before the node type.
            ContextMenu contextMenu = new ContextMenu();
            try
            {
                // Show, hide, delete and rename each have a selection-wide handler, distinct from
                // the single-node ones on the leaf menu.
                MenuItem showSelectedContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowSelected };
                showSelectedContextMenuItem.Click += ShowSelected;

                MenuItem hideSelectedContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeHideSelected };
                hideSelectedContextMenuItem.Click += HideSelected;

                MenuItem deleteSelectedContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeDeleteSelected };
                deleteSelectedContextMenuItem.Click += DeleteSelected;

                MenuItem renameSelectedContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeRenameSelected };
                renameSelectedContextMenuItem.Click += RenameSelectedNodes;

                // The merge item is always created but added to the menu only in API internal
                // mode, further down.
                MenuItem mergeToSingleCADContextMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeMergeToSingleCAD };
                mergeToSingleCADContextMenuItem.Click += MergeToSingleCADs_Click;

                // Added order sets display order; the merge item, when present, comes last.
                contextMenu.Items.Add(showSelectedContextMenuItem);
                contextMenu.Items.Add(hideSelectedContextMenuItem);
                contextMenu.Items.Add(deleteSelectedContextMenuItem);
                contextMenu.Items.Add(renameSelectedContextMenuItem);
                if (MainWindow.APIInternalMode)
                {
                    contextMenu.Items.Add(mergeToSingleCADContextMenuItem);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return contextMenu;
            }
            return contextMenu;
        }
        /// <summary>
        /// This function sets the display name prefix.
        /// </summary>
        /// <param name="prefix"></param>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            // Only replaces the stored prefix; it neither renames the node nor touches
            // TreeNodeDetails, and unlike the other members it has no exception handling.
            displayNamePrefix = prefix;
        }
        /// <summary>
        /// Function to create child node and adding it to CAD parent node.
        /// </summary>
        /// <param name="display_name"></param>
        /// <param name="internalName"></param>
        /// <returns></returns>
        public override string CreateNew(string display_name, string internalName = "")
        {
            // Starts empty so that a failure anywhere below returns an empty string; callers
            // should check for empty before using the result as an internal name.
            string returnString = string.Empty;
            try
            {
                // The child is always typed CADLeafNode with this node as its parent, so
                // right-clicking it later gives the leaf menu; the internal name argument, empty
                // by default, goes to the base constructor as given.
                CADNode node = new CADNode(display_name, internalName, this, NodeType.CADLeafNode);
                // Adding to Items makes the leaf a child in the tree; if Add throws, the leaf was
                // built but not attached and the empty string is returned.
                Items.Add(node);
                // Read only after a successful Add, so a non-empty result means the leaf is in
                // Items.
                returnString = node.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return returnString;
            }
            return returnString;
        }

        /// <summary>
        /// Function to create child node for contour path details
        /// </summary>
        /// <param name="node"></param>
        /// <returns></returns>
        public string AddContourPathDetails(CADContourPathDetailsNode node)
        {
            // Unlike CreateNew this takes a node the caller already built, so its type and parent
            // are whatever the caller gave it; this method only attaches it and reports its
            // internal name.
            string returnString = string.Empty;
            try
            {
                Items.Add(node);
                // As in CreateNew, the name is returned only once the node is attached; any
                // exception yields an empty string.
                returnString = node.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return returnString;
            }
            return returnString;
        }

        /// <summary>
        /// Event trigger to populate context menu respective to the current node.This is defined in the base class
        /// </summary>
        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble up through the nested tree items, so every ancestor node
                // also receives this call; the search walks up from the element under the pointer
                // to the nearest tree item, and only that node goes on. Without this check a
                // right-click on a leaf would also replace the parent's ContextMenu.
                object item = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (item != this)
                {
                    return;
                }

                // The checks run in a fixed order: with more than one node selected the
                // multi-selection menu wins over the node type; otherwise a parent gets the
                // section menu and a leaf the leaf menu. Example: two leaves selected and one
                // right-clicked gives the selected-nodes menu, not the leaf menu. For any other
                // node type the existing ContextMenu is left as it is.
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    ContextMenu = PopulateContextMenuForSelected();
                }
                else if (this.TreeNodeDetails.NodeType == NodeType.CADParentNode)
                {
                    // Assigning ContextMenu before the menu opens replaces whatever menu the
                    // previous right-click built.
                    ContextMenu = PopulateContextMenuForSection();
                }
                else if (this.TreeNodeDetails.NodeType == NodeType.CADLeafNode)
                {
                    ContextMenu = PopulateContextMenu();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }
        /// <summary>
        /// Function for renaming the node using designated key operation
        /// </summary>
        protected override void OnKeyDown(System.Windows.Input.KeyEventArgs e)
        {
            try
            {
                // Same nearest-item check as for the right-click, so a key press is handled only
                // by the node that owns the focused element.
                object item = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (item != this)
                {
                    return;
                }
                // F2 renames only while the node is enabled. Delete acts only with Shift held; the
                // mask test checks just the Shift bit, so Ctrl+Shift+Delete also qualifies while a
                // plain Delete does nothing here. Setting Handled stops further routing of the
                // key.
                if (e.Key == System.Windows.Input.Key.F2 && TreeNodeDetails.IsNodeEnabled == true)
                {
                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }
                else if (e.Key == System.Windows.Input.Key.Delete && ((System.Windows.Input.ModifierKeys.Shift & System.Windows.Input.Keyboard.Modifiers) == System.Windows.Input.ModifierKeys.Shift))
                {
                    // Same priority as the right-click menu: a multi-selection goes to
                    // DeleteSelected, a node whose type name contains "Parent" goes to
                    // ClearAllNodes, and any other node goes to DeleteNodeClick. The name test
                    // matches text, so every node type whose enum name includes Parent takes the
                    // middle branch, CADParentNode among them.
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                    }
                    else if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                    {
                        ClearAllNodes(this, e);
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
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }

        /// <summary>
        /// Adds nothing to the base handling except that any exception it raises is logged here
        /// instead of leaving the event handler.
        /// </summary>
        protected override void OnMouseLeftButtonDown(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }
        /// <summary>
        /// Added for expanding and collapsing CAD tree.
        /// </summary>
        protected override void OnMouseDoubleClick(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Same nearest-item check as the other input handlers, so double-clicking a leaf
                // does not reach the parent's toggle.
                object item = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject);
                if (item != this)
                {
                    return;
                }
                // Double-click toggles the whole subtree only on the parent node: a collapsed node
                // is expanded with ExpandAll, any other state is collapsed with CollapseAll.
                // Leaves ignore the double-click, and the event is not marked handled.
                if (this.TreeNodeDetails.NodeType == NodeType.CADParentNode)
                {
                    if (TreeNodeDetails.IsCollapsed == true) ExpandAll();
                    else CollapseAll();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
        }

        /// <summary>
        /// Extract Sphere Feature from CAD.
        /// </summary>
        public void ExtractSphereFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // The handle carries the node type, ExtractFeature as the action, this node's
                // internal and display names and the feature kind boxed as object; every Extract
                // and AutoExtract handler below builds it the same way.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Sphere));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            // Handled is set only after the request returns normally; if it throws, the catch
            // returns first and the click keeps routing.
            e.Handled = true;
        }
        /// <summary>
        /// Extract Circle feature from CAD.
        /// </summary>
        public void ExtractCircleFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Identical to the sphere handler except for ExtractFeaturesEnum.Circle as the
                // payload.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Circle));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Cylinder feature from CAD.
        /// </summary>
        public void ExtractCylinderFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends ExtractFeaturesEnum.Cylinder; nothing else differs from the other
                // single-feature requests.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Cylinder));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Slot feature from CAD.
        /// </summary>
        public void ExtractSlotFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends ExtractFeaturesEnum.Slot with the same action and names as the other
                // Extract handlers.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Slot));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Polygon feature from CAD.
        /// </summary>
        public void ExtractPolygonFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Despite the method name and the Polygons menu label, the payload is
                // ExtractFeaturesEnum.Rectangle.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Rectangle));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Plane feature from CAD.
        /// </summary>
        public void ExtractPlaneFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends ExtractFeaturesEnum.Plane under the ExtractFeature action.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Plane));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract all CAD feature information for instantiating the feature nodes.
        /// </summary>
        public void ExtractAllFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // A single request with ExtractFeaturesEnum.All, not six requests for the single
                // kinds in turn.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.ExtractFeature,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.All));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Sphere Feature from BestFit
        /// </summary>
        public void AutoExtractSphereFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Same payload as ExtractSphereFeature; only the action identifier changes to
                // AutoExtractMeasuredFeatureFromNominal, which is how the receiver tells the
                // auto-extract family apart.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Sphere));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Circle Feature from BestFit
        /// </summary>
        public void AutoExtractCircleFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Auto-extract counterpart of ExtractCircleFeature, sending
                // ExtractFeaturesEnum.Circle.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Circle));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Cylinder Feature from BestFit
        /// </summary>
        public void AutoExtractCylinderFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Auto-extract counterpart of ExtractCylinderFeature, sending
                // ExtractFeaturesEnum.Cylinder.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Cylinder));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Slot Feature from BestFit
        /// </summary>
        public void AutoExtractSlotFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // Auto-extract counterpart of ExtractSlotFeature, sending
                // ExtractFeaturesEnum.Slot.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Slot));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Rectangle Feature from Surface Mesh
        /// </summary>
        public void AutoExtractPolygonFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // As with the manual polygon handler, the payload is
                // ExtractFeaturesEnum.Rectangle.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Rectangle));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract Plane Feature from Surface Mesh
        /// </summary>
        public void AutoExtractPlaneFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                // This handler passes AutoExtractMeasuredFeatureFromNominal, as the other
                // auto-extract handlers do.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.Plane));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Extract all CAD feature information Automatically for instantiating the feature nodes with respect to BestFit.
        /// </summary>
        private void AutoExtractAllFeatureClick(object sender, RoutedEventArgs e)
        {
            try
            {
                // All variant of auto-extraction; unlike the other auto handlers this one is
                // private, so it is reachable only through the wiring in PopulateContextMenu.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal,
                                                            this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)API.Globals.ExtractFeaturesEnum.All));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
        /// <summary>
        /// Create color map from point cloud.
        /// </summary>
        private void Create_ColorMap(object sender, RoutedEventArgs e)
        {
            try
            {
                // The action needs no payload, so a null typed as List<object> is passed; the cast
                // gives the null argument a type for the handle's constructor.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.CreateColorMap,
                                                           this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (List<object>)null));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            // Handled follows the same rule as the extraction handlers: set only when the request
            // did not throw.
            e.Handled = true;
        }

        /// <summary>
        /// Generate Contour Path
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GenerateContourPathEvent(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends CADGenerateContourPath with the same typed null payload as
                // Create_ColorMap; the node type and names tell the receiver which CAD item the
                // path is for.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                   API.Globals.ClickEventIdentifier.CADGenerateContourPath, this.TreeNodeDetails.InternalName,this.TreeNodeDetails.DisplayName, (List<object>)null));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }

        /// <summary>
        /// Merge multiple CAD to single CAD
        /// </summary>
        private void MergeToSingleCADs_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Collects the internal names of all selected nodes in the order SelectedNodes
                // yields them; the clicked node is included only if it is itself selected.
                List<string> selectedCADInternalNames = new List<string>();
                foreach (MeasurePro.Models.TreeNode cadTreeNode in TreeViewModel.SelectedNodes)
                {
                    selectedCADInternalNames.Add(cadTreeNode.TreeNodeDetails.InternalName);
                }

                // The list of names is the payload while this node's own type and names still
                // travel in the handle. Example: selecting two CAD leaves and choosing merge on
                // one of them sends a list holding both internal names.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.CADMergeToSingleCAD,
                                                           this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)selectedCADInternalNames));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            // Handled is set only when the merge request returned without an exception.
            e.Handled = true;
        }

        /// <summary>
        /// Link CAD Object to selected instrument 
        /// </summary>
        private void LinkCadToInstrument_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Sends LinkCADToInstrument for this node; the menu entry leading here exists only
                // while simulation mode is on.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.LinkCADToInstrument,
                                                           this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, (object)""));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return;
            }
            e.Handled = true;
        }
    }
}
