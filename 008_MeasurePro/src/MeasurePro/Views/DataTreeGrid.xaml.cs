using System;
using System.Windows;
using System.Windows.Input;
using System.Windows.Controls;
using MeasurePro.Models;
using System.ComponentModel;
using MeasurePro.ViewModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using System.Windows.Media.Imaging;

namespace MeasurePro.Views
{
    /// <summary>
    /// Interaction logic for DataTreeGrid.xaml
    /// </summary>
    public partial class DataTreeGrid : UserControl, INotifyPropertyChanged
    {
        /// <summary>
        /// The main window view model object.
        /// </summary>
        private MainWindowM MainWinM { get; set; }

        /// <summary>
        /// Gets the tree view model.
        /// </summary>
        /// <value>
        /// The tree view model.
        /// </value>
        public TreeViewModel TreeViewModel { get; private set; }

        /// <summary>
        /// Backing field for DataFeatureIndex. Write through the property so bindings are notified.
        /// </summary>
        private int _DataFeatureIndex;

        /// <summary>
        /// Gets or sets the dragged node.
        /// </summary>
        private TreeNode DraggedNode { get; set; }

        /// <summary>
        /// Gets or sets the dropped node.
        /// </summary>
        private TreeNode DroppedNode { get; set; }

        /// <summary>
        /// The starting point of the drag-and-drop operations.
        /// </summary>
        private Point StartPoint { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether a drag operation has been entered.
        /// </summary>
        /// <value>
        ///   <c>true</c> if a drag operation has been entered; otherwise, <c>false</c>.
        /// </value>
        private bool EnteredDragging { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether this instance is dragging enabled.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is dragging enabled; otherwise, <c>false</c>.
        /// </value>
        public bool IsDraggingEnabled { get; set; }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTreeGrid"/> class.
        /// </summary>
        public DataTreeGrid()
        {
            // This path sets neither MainWinM nor TreeViewModel. Handlers that use TreeViewModel
            // will throw and log, or return early.
            this.InitializeComponent();
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DataTreeGrid"/> class.
        /// </summary>
        /// <param name="_MainWinM">The main window view model object.</param>
        public DataTreeGrid(MainWindowM _MainWinM)
        {
            try
            {
                this.MainWinM = _MainWinM;
                // InitializeComponent must run before the view model is built, because
                // NewTreeViewItem is created by the XAML. Reversing the order would pass null.
                this.InitializeComponent();
                this.TreeViewModel = new TreeViewModel(this.MainWinM, this.NewTreeViewItem);
                // XAML bindings resolve against this control's own properties, such as
                // TreeViewModel and DataFeatureIndex.
                this.DataContext = this;
                this.EnteredDragging = false;
            }
            catch (Exception exc)
            {
                // A failure here is only logged. The control may then exist with TreeViewModel
                // still null.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Handles the MouseMove event of the TreeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseEventArgs"/> instance containing the event data.</param>
        private void TreeView_MouseMove(object sender, MouseEventArgs e)
        {
            try
            {
                if (e.LeftButton == MouseButtonState.Pressed)
                {
                    Point currentPosition = e.GetPosition(null);
                    Vector diff = this.StartPoint - currentPosition;
                    // A drag starts only after the pointer moves the system minimum drag distance
                    // on either axis, so a plain click or a small jitter still selects normally.
                    if (Math.Abs(diff.X) >= SystemParameters.MinimumHorizontalDragDistance || Math.Abs(diff.Y) >= SystemParameters.MinimumVerticalDragDistance)
                    {
                        // Verify that this is a valid drag and drop operation. 
                        TreeView tree = sender as TreeView;
                        TreeNode treeViewItem = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.OriginalSource as DependencyObject);
                        if (tree == null || treeViewItem == null)
                            return;

                        // The drag carries the selected item, not the item under the pointer. The
                        // pointer only has to be over some tree item.
                        TreeNode treeNode = tree.SelectedItem as TreeNode;
                        if (treeNode == null)
                            return;

                        DataObject dragData = new DataObject(treeNode);
                        DragDropEffects draggingEffects = DragDropEffects.Move;
                        // DoDragDrop blocks until the drop or cancel completes, so Drop runs
                        // before this call returns.
                        DragDrop.DoDragDrop(treeNode, dragData, draggingEffects);
                    }
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Debug("Exception Message: " + exc.Message);
                LogError.logger.Debug("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Handles the Drop event of the TreeView control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void TreeView_Drop(object sender, DragEventArgs e)
        {
            try
            {
                // Drops are ignored unless dragging was switched on with the button and a
                // DragEnter has recorded the dragged node.
                if (!IsDraggingEnabled || !EnteredDragging)
                {
                    LogError.logger.Info("Returning because IsDraggingEnabled: " + IsDraggingEnabled.ToString() + ", EnteredDragging: " + EnteredDragging.ToString());
                    return;
                }
                System.Console.WriteLine("IsDraggingEnabled " + IsDraggingEnabled.ToString() + ", EnteredDragging: " + EnteredDragging.ToString());
                if (TreeViewModel == null)
                    return;
                this.DroppedNode = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.OriginalSource as DependencyObject);
                // No move when the drop lands on the dragged node itself, outside any tree item,
                // or before DragEnter has recorded a dragged node.
                if (DraggedNode == DroppedNode || DroppedNode == null || DraggedNode == null)
                {
                    EnteredDragging = false;
                    return;
                }
                // With zero or one selected node, only DraggedNode (recorded at DragEnter) is
                // moved. With two or more, each selected node is checked and moved on its own, so
                // a mixed selection moves only the nodes the rules allow, and DraggedNode is not
                // moved unless it is selected.
                if (TreeViewModel.SelectedNodes.Count < 2)
                {
                    if (this.IsDragDroppable(this.DraggedNode, this.DroppedNode))
                        MeasureProUtilities.InvokeUIAction(() => this.TreeViewModel.MoveItems(this.DraggedNode, this.DroppedNode));
                }
                else
                {
                    foreach (var nodes in TreeViewModel.SelectedNodes)
                    {
                        if (this.IsDragDroppable(nodes, this.DroppedNode))
                            MeasureProUtilities.InvokeUIAction(() => this.TreeViewModel.MoveItems(nodes, this.DroppedNode));
                    }
                }
                // This is cleared when the drop runs to the end or has no valid target. The other
                // early returns above leave the flag and the old DraggedNode in place, so the next
                // DragEnter does not record a new node.
                EnteredDragging = false;
            }
            catch (Exception exc)
            {
                LogError.logger.Debug("Exception Message: " + exc.Message);
                LogError.logger.Debug("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Determines whether nodes are drag droppable i.e. whether selected node can be dragged to destination node.
        /// </summary>
        /// <param name="selected_node">The selected node.</param>
        /// <param name="destination_node">The dest node.</param>
        bool IsDragDroppable(NodeType selected_node, NodeType destination_node)
        {
            // This is a type-only rule with no parent or group-type check. Only the listed kinds
            // have a case; any other selected type, such as CAD, mesh or color-map nodes, yields
            // false.
            switch (selected_node)
            {
                case NodeType.PointCloudsParentNode:
                case NodeType.PointCloudsLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.PointCloudsParentNode)
                        return true;
                    break;
                case NodeType.GeneratedPathsParentNode:
                case NodeType.GeneratedPathsLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.GeneratedPathsParentNode)
                        return true;
                    break;
                case NodeType.FeaturesParentNode:
                case NodeType.FeaturesLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.FeaturesParentNode)
                        return true;
                    break;
                case NodeType.PointsParentNode:
                case NodeType.PointsLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.PointsParentNode)
                        return true;
                    break;
                case NodeType.CoordinateFrameParentNode:
                case NodeType.CoordinateFrameLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.CoordinateFrameParentNode)
                        return true;
                    break;
                case NodeType.InstrumentParentNode:
                case NodeType.InstrumentLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.InstrumentParentNode)
                        return true;
                    break;
                case NodeType.RelationshipsParentNode:
                case NodeType.RelationshipsLeafNode:
                    if (destination_node == NodeType.Group || destination_node == NodeType.Root || destination_node == NodeType.RelationshipsParentNode)
                        return true;
                    break;

            }
            return false;
        }


        /// <summary>
        /// Determines whether nodes are drag droppable i.e. whether selected node can be dragged to destination node.
        /// </summary>
        /// <param name="selected_node">The selected node.</param>
        /// <param name="destination_node">The dest node.</param>
        bool IsDragDroppable(TreeNode selected_node, TreeNode destination_node)
        {
            // The TreeNode overload is the one Drop calls. Unlike the NodeType overload, it also
            // checks parent links, boundary point clouds and the group type of a target group.
            NodeType selected_node_type = selected_node.TreeNodeDetails.NodeType;
            NodeType destination_node_type = destination_node.TreeNodeDetails.NodeType;

            LogError.logger.Info("Selected Node. Type: " + selected_node_type.ToString() + ", Name: " + selected_node.TreeNodeDetails.DisplayName + 
                ". Destination Node. Type: " + destination_node_type.ToString() + ", Name: " + destination_node.TreeNodeDetails.DisplayName);

            //Movement into the own parent or child node should not be allowed.
            if (destination_node.ParentNode == selected_node || destination_node == selected_node.ParentNode)
            {
                LogError.logger.Warn("Cannot move since both belong to same parent node: Parent Node Type: " + destination_node.ParentNode?.TreeNodeDetails.NodeType.ToString()
                    + ", Name: " + destination_node.ParentNode?.TreeNodeDetails.DisplayName);
                return false;
            }

            switch (selected_node_type)
            {
                case NodeType.PointCloudsParentNode:
                case NodeType.PointCloudsLeafNode:

                    // A boundary point cloud never moves. This is checked before any destination
                    // rule, so even a drop onto the root is refused.
                    if (selected_node.TreeNodeDetails.PointCloudType == PointCloudType.PointCloudType_Boundary) //Boundary point cloud cannot be moved.
                        return false;

                    // Any node type whose enum name contains "PointClouds" counts as a point-cloud
                    // target. Renaming NodeType members changes which destinations match here and
                    // in the GeneratedPaths and Features cases below.
                    if (destination_node_type == NodeType.Root || destination_node_type.ToString().Contains("PointClouds"))
                        return true;

                    TreeGroupType dest_node_type = API.Globals.TreeGroupType.None;
                    // A group target needs both a Groups instance and the Group node type. Its
                    // group type must then be the one for this item kind, or AllGroup. Any other
                    // group refuses the move.
                    if (destination_node is Groups dest_node_group)
                    {
                        dest_node_type = dest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (dest_node_type == TreeGroupType.PointCloudGroup || dest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.GeneratedPathsParentNode:
                case NodeType.GeneratedPathsLeafNode:

                    if (destination_node_type == NodeType.Root || destination_node_type.ToString().Contains("GeneratedPaths"))
                        return true;

                    TreeGroupType generatedPathDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups generatedPathDest_node_group)
                    {
                        generatedPathDest_node_type = generatedPathDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (generatedPathDest_node_type == TreeGroupType.GeneratedPathGroup || generatedPathDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.FeaturesParentNode:
                case NodeType.FeaturesLeafNode:

                    if (destination_node_type == NodeType.Root || destination_node_type.ToString().Contains("Features"))
                        return true;

                    TreeGroupType featureDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups featureDest_node_group)
                    {
                        featureDest_node_type = featureDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (featureDest_node_type == TreeGroupType.FeatureGroup || featureDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.PointsParentNode:
                case NodeType.PointsLeafNode:
                    if (destination_node_type == NodeType.Root || destination_node_type == NodeType.PointsParentNode || destination_node_type == NodeType.PointsLeafNode)
                        return true;

                    TreeGroupType pointDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups pointDest_node_group)
                    {
                        pointDest_node_type = pointDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (pointDest_node_type == TreeGroupType.PointGroup || pointDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.CADParentNode:
                case NodeType.CADLeafNode:

                    if (destination_node_type == NodeType.Root || destination_node_type == NodeType.CADParentNode || destination_node_type == NodeType.CADLeafNode)
                        return true;

                    TreeGroupType cadDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups cadDest_node_group)
                    {
                        cadDest_node_type = cadDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (cadDest_node_type == TreeGroupType.CADGroup || cadDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.MeshParentNode:
                case NodeType.MeshLeafNode:

                    if (destination_node_type == NodeType.Root || destination_node_type == NodeType.MeshParentNode || destination_node_type == NodeType.MeshLeafNode)
                        return true;

                    TreeGroupType meshDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups meshDest_node_group)
                    {
                        meshDest_node_type = meshDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (meshDest_node_type == TreeGroupType.MeshGroup || meshDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.RelationshipsParentNode:
                case NodeType.RelationshipsLeafNode:
                    if (destination_node_type == NodeType.Root || destination_node_type == NodeType.RelationshipsParentNode || destination_node_type == NodeType.RelationshipsLeafNode)
                        return true;

                    API.Globals.TreeGroupType relationDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups relationDest_node_group)
                    {
                        relationDest_node_type = relationDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (relationDest_node_type == TreeGroupType.RelationshipGroup || relationDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;
                case NodeType.ColorMapParentNode:
                case NodeType.ColorMapLeafNode:

                    if (destination_node_type == NodeType.Root || destination_node_type == NodeType.ColorMapParentNode || destination_node_type == NodeType.ColorMapLeafNode)
                        return true;

                    API.Globals.TreeGroupType colorMapDest_node_type = API.Globals.TreeGroupType.None;
                    if (destination_node is Groups colorMapDest_node_group)
                    {
                        colorMapDest_node_type = colorMapDest_node_group.TreeNodeDetails.TreeGroupType;
                        if (destination_node_type == NodeType.Group)
                        {
                            if (colorMapDest_node_type == TreeGroupType.ColorMapGroup || colorMapDest_node_type == TreeGroupType.AllGroup)
                                return true;
                        }
                    }
                    break;

            }
            return false;
        }
        /// <summary>
        /// Handles the DragEnter event of the NewTreeViewItem control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="DragEventArgs"/> instance containing the event data.</param>
        private void NewTreeViewItem_DragEnter(object sender, DragEventArgs e)
        {
            try
            {
                if (IsDraggingEnabled)
                {
                    // Only the first DragEnter of a drag records the dragged node. Later DragEnter
                    // events over other items are ignored until Drop clears the flag.
                    if (EnteredDragging == false)
                    {
                        // This is the item under the pointer when the drag first enters the tree.
                        // If the pointer is not over an item, nothing is recorded and the flag
                        // stays false.
                        this.DraggedNode = TreeHelperClass.VisualUpwardSearchTreeViewItem(e.OriginalSource as DependencyObject);
                        if (this.DraggedNode != null)
                        {
                            System.Console.WriteLine("node_dragged_ updated " + this.DraggedNode.TreeNodeDetails.DisplayName);
                            EnteredDragging = true;
                        }
                    }
                }
                else
                {
                    LogError.logger.Warn("Dragging without enabling");
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Event triggered at Double Mouse Click.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="MouseButtonEventArgs"/> instance containing the event data.</param>
        private void NewTreeViewItem_MouseDoubleClick(object sender, MouseButtonEventArgs e)
        {
            try
            {
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception exc)
            {
                LogError.logger.Debug("Exception Message: " + exc.Message);
                LogError.logger.Debug("Exception Stack Trace: " + exc.StackTrace);
            }
        }


        /// <summary>
        /// Event triggered whenever KeyUp is Pressed - used for shortcuts.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="KeyEventArgs"/> instance containing the event data.</param>
 
        private void NewTreeViewItem_KeyUp(object sender, KeyEventArgs e)
        {
            try
            {
                // HasFlag also matches when Shift or Alt is held with Ctrl, so Ctrl+Shift+Up
                // scrolls to the root too.
                if (e.Key == Key.Up && Keyboard.Modifiers.HasFlag(ModifierKeys.Control))
                {
                    TreeViewModel.RootTreeNode.BringIntoView();
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Debug("Exception Message: " + exc.Message);
                LogError.logger.Debug("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Enables / Disable Data Tree based on Script execution type.
        /// </summary>
        /// <param name="EnableDisable"> Enable / Disable Data Tree Script Corresponding Enable Disable Flag Value.</param>
        public void EnableDisableDataTree(bool EnableDisable)
        {
            try
            {
                // Disabling the control also disables every child element, including the toolbar
                // buttons.
                this.IsEnabled = EnableDisable;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Gets or sets the data feature index.
        /// </summary>
        /// <value>
        ///   The data feature index.
        /// </value>
        public int DataFeatureIndex { 
            get
            {
                return _DataFeatureIndex;
            }
            set
            {
                // PropertyChanged is raised on every set, even when the value is unchanged.
                _DataFeatureIndex = value;
                RaisedPropertyChanged("DataFeatureIndex");
            }
        }

        /// <summary>
        /// Handles the Click event of the EnableDisableDraggingButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void EnableDisableDraggingButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                EnableDisableDragging();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Enable Disable Dragging.
        /// </summary>
        public void EnableDisableDragging()
        {
            try
            {
                // The flag flips before the icon is swapped. If the image fails to load, dragging
                // stays in the new state with the old icon.
                this.IsDraggingEnabled = !this.IsDraggingEnabled;
                if (IsDraggingEnabled)
                {
                    // The icon tracks the flag. Setting IsDraggingEnabled directly bypasses this
                    // and leaves the icon out of step. The XAML starts with the "off" icon,
                    // matching the default false.
                    this.EnableDisableDraggingButton.Content = new Image { Source = new BitmapImage(new Uri(@"pack://application:,,/src/Images/TreeIcons/Shortcuts/ScriptMoveTurnOn.png")) };
                }
                else
                {
                    this.EnableDisableDraggingButton.Content = new Image { Source = new BitmapImage(new Uri(@"pack://application:,,/src/Images/TreeIcons/Shortcuts/ScriptMoveTurnOff.png")) };
                }

                LogError.logger.Info("Dragging Status IsDraggingEnabled: " + IsDraggingEnabled.ToString());
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Handles the Click event of the ShowHideAllButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void ShowHideAllButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TreeViewModel.ToggleShowOrHideAll();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Handles the Click event of the CollapseExpandAllButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="e">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private void CollapseExpandAllButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.TreeViewModel.ToggleExpandCollapseAll();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Occurs when a property value changes.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="propertyName">Name of the property.</param>
        protected void RaisedPropertyChanged(string propertyName)
        {
            // With no subscribers the event is null, and the null-conditional call skips raising
            // it.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

    }
}
