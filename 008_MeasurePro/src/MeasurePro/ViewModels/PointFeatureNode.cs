/*
 * Provides the tree-view node for point features in a WPF tree. One class serves as a group node
 * (PointsParentNode) and as each point leaf (PointsLeafNode), and a nominal leaf can hold measured
 * leaves as children to link them. On right-click the node rebuilds its context menu from current
 * state: the multi-select menu when more than one node is selected, otherwise the group or leaf
 * menu by node type. Each menu handler packs this node's type, internal and display names, and any
 * list of names into a TreeNodeToTreemodelOperationHandle for
 * TreeViewModel.TreeNodeRightClickHandle. TreeViewModel.SelectedNodes is the state shared across
 * nodes, and some handlers drain it and then clear the selection.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Properties;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Utilities.ErrorHandle;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using System.IO;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// One type for both group and leaf. TreeNodeDetails.NodeType decides which menu a right-click
    /// builds, what a double-click does and whether Shift+Delete clears children or deletes this
    /// node.
    /// </summary>
    [Serializable]
    public class PointFeatureNode: AbstractTreeNodeNew
    {
        /// <summary>
        /// Holds the display name given at construction; SetDisplayNamePrefix overwrites it.
        /// </summary>
        private string displayNamePrefix;

        /// <summary>
        /// Fixes the node type to PointsParentNode, so a node built through this overload is a
        /// group. Leaves are made by CreateNew and Create, which pass PointsLeafNode explicitly.
        /// </summary>
        public PointFeatureNode(string displayName, TreeNode parentNode)
            : base(displayName, parentNode, NodeType.PointsParentNode)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Lets the caller choose the node type; display name and parent go to the base constructor
        /// unchanged.
        /// </summary>
        public PointFeatureNode(string displayName, TreeNode parentNode, NodeType nodeType)
            : base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Also hands an internal name to the base. CreateNew and Create reach this overload, often
        /// with an empty internal name, and then return whatever TreeNodeDetails.InternalName holds
        /// after construction as the new node's key.
        /// </summary>
        public PointFeatureNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType)
        : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Builds the menu for a single leaf. Items every leaf gets come first, then items chosen
        /// by FeatureNominalType, position in the tree, InstrumentType and datum label visibility,
        /// and finally annotation editing and the Report submenu. A new ContextMenu is made on
        /// every call; if a step throws, the items added before it are still returned.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            var context = new ContextMenu();
            try
            {
                //Show/Hide        
                var menuItem = new MenuItem { Header = MeasurePro.Properties.Resources.Show };

                // A single item toggles: a disabled node gets the Show header and handler, an
                // enabled one has its header swapped to Hide and gets only the Hide handler, so
                // exactly one handler is wired.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    menuItem.Click += Show;
                }
                else
                {
                    menuItem.Header = MeasurePro.Properties.Resources.Hide;
                    menuItem.Click += Hide;
                }

                //Show/Hide Annotation
                var menuItem2 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowAnnotation };

                // The true or false passed to ShowHideAnnotation is fixed when the menu is built.
                // The menu stays correct only because OnMouseRightButtonUp rebuilds it on each
                // right-click.
                if (!TreeNodeDetails.IsAnnotationVisible)
                {
                    menuItem2.Click += (sender, e) => ShowHideAnnotation(e, true);
                }
                else
                {
                    menuItem2.Header = MeasurePro.Properties.Resources.TreeHideAnnotation;
                    menuItem2.Click += (sender, e) => ShowHideAnnotation(e, false);
                }

                //FitView 
                var menuItem3 = new MenuItem { Header = MeasurePro.Properties.Resources.FitView };
                menuItem3.Click += FitViewThisSegment;

                //Delete
                var menuItem4 = new MenuItem { Header = MeasurePro.Properties.Resources.Delete };
                menuItem4.Click += DeleteNodeClick;

                //Rename 
                var menuItem5 = new MenuItem { Header = MeasurePro.Properties.Resources.Rename };
                menuItem5.Click += RenameCurrentNode;

                //ExportData 
                var menuItem6 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportData };
                menuItem6.Click += ExportNodeData;

                //AutoExtractMeasuredFeature
                var menuItem8 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAutoExtractMeasuredFeature };
                menuItem8.Click += AutoExtractMeasuredFeature;

                //PointTo
                var menuItem12 = new MenuItem { Header = MeasurePro.Properties.Resources.TreePointTo };
                menuItem12.Click += PointTo;

                // The LADAR header becomes a submenu only for LADAR points, where it is filled
                // with tool-ball scan, generate path and generate path and scan.
                var menuItem13 = new MenuItem { Header = MeasurePro.Properties.Resources.LadarCaps };
                var menuItem13SubMenu = new MenuItem { Header = MeasurePro.Properties.Resources.LaserTracker };
                //LTToolBallScan
                var menuItem20 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeStartToolBallScan };
                menuItem20.Click += LRToolBallScan;

                //SetAsLADARPoint
                var menuItem21 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetAsLADARPoint };
                menuItem21.Click += SetAsLaserRadarPoint;

                //SetAsLaserTrackerPoint
                var menuItem22 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetAsLaserTrackerPoint };
                menuItem22.Click += SetAsLaserTrackerPoint;

                //SetAsNominal
                var menuItem25 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetNominal };
                menuItem25.Click += SetAsNominal;

                //SetAsMeasured
                var menuItem26 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetMeasured };
                menuItem26.Click += SetAsMeasured;

                //ToPC
                var menuItem27 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGroupToPointClouds };
                menuItem27.Click += CreatePCFromSelectedPoints;

                //Path
                var menuItem28 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGeneratePath };
                menuItem28.Click += GeneratePath;

                //Path and scan
                var menuItem29 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGeneratePathAndScan };
                menuItem29.Click += GeneratePathAndScan;

                var menuItem31 = new MenuItem { Header = MeasurePro.Properties.Resources.Properties };
                menuItem31.Click += ShowFeatureProperties;

                var menuItem32 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetAsDatum};
                menuItem32.Click += SetAsDatum;
                var menuItem33 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeEditDatumName };
                menuItem33.Click += EditDatum;
                var menuItem34 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeRemoveDatum };
                menuItem34.Click += RemoveDatum;             
          
                // These eight items head every leaf menu, in this order, before any conditional
                // ones are appended.
                context.Items.Add(menuItem);
                context.Items.Add(menuItem2);
                context.Items.Add(menuItem3);
                context.Items.Add(menuItem4);
                context.Items.Add(menuItem5);
                context.Items.Add(menuItem6);
                context.Items.Add(menuItem12);
                context.Items.Add(menuItem31);
                // For a Measured leaf, Set Nominal is offered only when the leaf has no children
                // and its parent's NodeType differs from its own. Example: a measured leaf
                // directly under a group has parent type PointsParentNode against its own
                // PointsLeafNode, so with no children it gets Set Nominal.
                if (TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    if (Items.Count < 1 && ParentNode.TreeNodeDetails.NodeType != TreeNodeDetails.NodeType)
                        context.Items.Add(menuItem25);
                        // This check runs for every Measured leaf, whatever the test above gave. A
                        // parent of the same NodeType means the leaf sits under a nominal leaf, so
                        // Unlink is offered. Example: measured M under nominal leaf N has
                        // PointsLeafNode on both sides, so M gets Unlink and not Set Nominal.
                        if (ParentNode.TreeNodeDetails.NodeType == TreeNodeDetails.NodeType)
                        {
                            var unlinkMeasuredFromNominalMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeUnlinkFromNominal };
                            unlinkMeasuredFromNominalMenuItem.Click += UnLinkMeasuredFromNominalSelected;
                            context.Items.Add(unlinkMeasuredFromNominalMenuItem);
                        }
                }
                else 
                {
                    // Any FeatureNominalType other than Measured, Nominal included, gets Set
                    // Measured and auto-extract of a measured feature.
                    context.Items.Add(menuItem26);
                    context.Items.Add(menuItem8);
                }

                // Each instrument type offers the switch to the other type. Points with no
                // instrument are offered both. The LADAR submenu for tool-ball scan and paths
                // appears only for LADAR points.
                if (TreeNodeDetails.InstrumentType == InstrumentType.LADAR) 
                {
                    context.Items.Add(menuItem22);
                    menuItem13.Items.Add(menuItem20);
                    menuItem13.Items.Add(menuItem28);
                    menuItem13.Items.Add(menuItem29);
                    context.Items.Add(menuItem13);
                }
                else if (TreeNodeDetails.InstrumentType == InstrumentType.LaserTracker)
                {
                    context.Items.Add(menuItem21);
                }
                else if (TreeNodeDetails.InstrumentType == InstrumentType.None)
                {
                    context.Items.Add(menuItem22);
                    context.Items.Add(menuItem21);
                }

                // Datum items depend on the box label: with no label neither appears, a collapsed
                // label offers Set As Datum, and a visible one offers Edit and Remove Datum
                // instead.
                if (TreeNodeDetails.TreeNodeUIElements.BoxLabel != null)
                {
                    if (TreeNodeDetails.TreeNodeUIElements.BoxLabel.Visibility == Visibility.Collapsed)
                    {
                        context.Items.Add(menuItem32);
                    }
                    else 
                    {
                        context.Items.Add(menuItem33);
                        context.Items.Add(menuItem34);
                    }
                }

                // Duplicate, reassign device position and mirror are offered only to a childless
                // Measured leaf whose parent is not a leaf. A measured leaf linked under a nominal
                // leaf therefore never sees them.
                if (Items.Count < 1 && ParentNode.TreeNodeDetails.NodeType != NodeType.PointsLeafNode && TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    var createDupMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateDuplicateNode };
                    createDupMenuItem.Click += CreateADuplicateNode;
                    var recomputeDeviceN = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAssignNewDevicePosition };
                    recomputeDeviceN.Click += ReassignNewDevicePosition;
                    context.Items.Add(createDupMenuItem);
                    context.Items.Add(recomputeDeviceN);

                    var mirrorPoint = new MenuItem { Header = MeasurePro.Properties.Resources.TreeMirrorThis };
                    mirrorPoint.Click += MirrorData_Click;
                    context.Items.Add(mirrorPoint);
                }
                // Annotation editing and the Report submenu close every leaf menu. In AddToReport
                // the first flag is true for the active-report item and false for the create-new
                // item; the second flag is false here and true in the group menu.
                var menuItem35 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeEditAnnotationProperties };
                menuItem35.Click += EditAnnotation;
                context.Items.Add(menuItem35);
                var menuItem36 = new MenuItem { Header = MeasurePro.Properties.Resources.Report};
                var menuItem37 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddToActiveReport };
                menuItem37.Click += (sender, e) => AddToReport(e, true, false);
                var menuItem38 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddToReport };
                menuItem38.Click += (sender, e) => AddToReport(e, false, false);
                menuItem36.Items.Add(menuItem37);
                menuItem36.Items.Add(menuItem38);
                context.Items.Add(menuItem36);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return context;
        }

        /// <summary>
        /// Builds the menu for a group node when at most one node is selected. Show All or Hide All
        /// and the annotation toggle follow this group's own flags, not those of its children.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            var context = new ContextMenu();
            try
            {
                //Show/Hide  Point Feature Nodes      
                var menuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowAll };

                // As in the leaf menu, exactly one handler is wired: Show for a disabled group,
                // Hide for an enabled one.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    menuItem.Click += Show;
                }
                else
                {
                    menuItem.Header = MeasurePro.Properties.Resources.TreeHideAll;
                    menuItem.Click += Hide;
                }

                //Show/Hide Annotations visibility in point feature Nodes
                var menuItem2 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowAllAnnotations};

                if (!TreeNodeDetails.IsAnnotationVisible)
                {
                    menuItem2.Click += (sender, e) => ShowHideAnnotationAll(e, true);
                }
                else
                {
                    menuItem2.Header = MeasurePro.Properties.Resources.TreeHideAllAnnotations;
                    menuItem2.Click += (sender, e) => ShowHideAnnotationAll(e, false);
                }

                //FitView
                var menuItem3 = new MenuItem { Header = MeasurePro.Properties.Resources.FitView };
                menuItem3.Click += FitViewThisSegment;

                var menuItem5 = new MenuItem { Header = MeasurePro.Properties.Resources.ClearAll };
                menuItem5.Click += ClearAllNodes;

                var menuItem6 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportAll };
                menuItem6.Click += ExportAllNodeData;

                //ToPC
                var menuItem7 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGroupToPointClouds };
                // Unlike the leaf and multi-select menus, this handler collects this group's
                // children rather than the selection.
                menuItem7.Click += CreatePCFromPoints;

                context.Items.Add(menuItem);
                context.Items.Add(menuItem2);
                context.Items.Add(menuItem3);
                context.Items.Add(menuItem5);
                context.Items.Add(menuItem6);
                context.Items.Add(menuItem7);

                // The list variants of Set Nominal and Set Measured are bound here; the leaf and
                // multi-select menus bind different handlers for the same headers.
                var menuItem9 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetNominal };
                menuItem9.Click += SetAsNominalList;

                //Generate Measured Feature
                var menuItem10 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetMeasured };
                menuItem10.Click += SetAsMeasuredList;

                context.Items.Add(menuItem9);
                context.Items.Add(menuItem10);

                var Report = new MenuItem { Header = MeasurePro.Properties.Resources.Report };
                var menuItem11 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddAllToActiveReport };
                // Both report items pass true as the second flag, which the leaf menu passes as
                // false.
                menuItem11.Click += (sender, e) => AddToReport(e, true, true);
                var menuItem12 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddAllToReport };
                menuItem12.Click += (sender, e) => AddToReport(e, false, true);

                Report.Items.Add(menuItem11);
                Report.Items.Add(menuItem12);
                context.Items.Add(Report);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return context;
        }

        /// <summary>
        /// Builds the menu shown when more than one node is selected, whichever node was
        /// right-clicked. Most handlers bound here read TreeViewModel.SelectedNodes, and the
        /// nominal/measured and instrument tests check every selected node.
        /// </summary>
        public override ContextMenu PopulateContextMenuForSelected()
        {
            var context = new ContextMenu();
            try
            {
                //Show/Hide  Point Feature Nodes      
                 var menuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowSelected};
                menuItem.Click += ShowSelected;

                var menuItem2 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeHideSelected };
                menuItem2.Click += HideSelected;


                //Show/Hide Annotations visibility in point feature Nodes
                var menuItem3 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeShowSelectedAnnotations };
                menuItem3.Click += (sender, e) => ShowHideSelectedAnnotations(e, true);

                var menuItem4 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeHideSelectedAnnotations };
                menuItem4.Click += (sender, e) => ShowHideSelectedAnnotations(e, false);


                //Delete
                var menuItem5 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeDeleteSelected };
                menuItem5.Click += DeleteSelected;
                //Group
                var menuItem6 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGroupSelected };
                menuItem6.Click += GroupSelected;

                var menuItem7 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeRenameSelected };
                menuItem7.Click += RenameSelectedNodes;

                //ToPC
                var menuItem8 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGroupToPointClouds };
                menuItem8.Click += CreatePCFromSelectedPoints;


                var menuItem10 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeLDScalebarCalibration };
                menuItem10.Click += ldScalbarCaliTestFunc;


                //ExtractFeatures
                var menuItem12 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExtractFeatures };
                menuItem12.Click += ExtractFromSelected;



                //Save
                var menuItem11 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeExportSelected };
                menuItem11.Click += ExportAllSelectedNodeData;

                var menuItem27 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetNominal };
                menuItem27.Click += SetAsNominalSelected;
                var menuItem28 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetMeasured };      
                menuItem28.Click += SetAsMeasuredSelected;

                var menuItem29 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeGeneratePathAndScan };
                menuItem29.Click += GeneratePathAndScan;

                //Batch SinglePositionMeasurement
                var menuItem15 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeBatchSinglePointMeasurement };
                menuItem15.Click += BatchSinglePointMeasurementSelectedNodeData;

                // Show, hide, annotation, delete, rename and group items always lead this menu,
                // with rename placed before group.
                context.Items.Add(menuItem);
                context.Items.Add(menuItem2);
                context.Items.Add(menuItem3);
                context.Items.Add(menuItem4);
                context.Items.Add(menuItem5);
                context.Items.Add(menuItem7);
                context.Items.Add(menuItem6);
      

                //Set Nominal/Measured
                if (CheckIfSelectedAreSameNominalMeasuredType(FeatureNominalType.Nominal))
                {
                    context.Items.Add(menuItem28);
                }
                else if (CheckIfSelectedAreSameNominalMeasuredType(FeatureNominalType.Measured))
                {
                    context.Items.Add(menuItem27);
                }
                else 
                {
                    context.Items.Add(menuItem28);
                    context.Items.Add(menuItem27);
                }
               
                context.Items.Add(menuItem12);
                context.Items.Add(menuItem11);
                context.Items.Add(menuItem8);
                context.Items.Add(menuItem15);

                // Linking appears only when more than one node is selected and the base-class
                // check reports one nominal among measured nodes.
                if (TreeViewModel.SelectedNodes.Count>1 && CheckIfSelectedNodesContainOneNomianlAndOthersMeasured())
                {
                    var linkMeasuredToNominalMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeLinkMeasuredToNominal };
                    linkMeasuredToNominalMenuItem.Click += LinkMeasuredToNominalSelected_Click;
                    context.Items.Add(linkMeasuredToNominalMenuItem);
                }


                var menuItem9 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetAsLADARPoint };
                menuItem9.Click += SetAsLaserRadarPointSelectedNodeData;
                var menuItem13 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeSetAsLaserTrackerPoint };
                menuItem13.Click += SetAsLaserTrackerPointSelectedNodeData;
                // Each uniform instrument type is offered the switch to the other. Example: all
                // LADAR gives only Set As Laser Tracker; one LADAR with one laser tracker gives
                // both items.
                if (CheckIfSelectedAreSameInstrumentType(InstrumentType.LADAR))
                {
                    context.Items.Add(menuItem13);
                }
                else if (CheckIfSelectedAreSameInstrumentType(InstrumentType.LaserTracker))
                {                   
                    context.Items.Add(menuItem9);
                }
                else 
                {
                    context.Items.Add(menuItem13);
                    context.Items.Add(menuItem9);
                }

                var report = new MenuItem { Header = MeasurePro.Properties.Resources.Report };
                var menuItem17 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeAddSelectedToActiveReport };
                menuItem17.Click += (sender, e) => AddSelectedToReport(e, true);
                var menuItem18 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCreateNewAndAddSelectedToReport };
                menuItem18.Click += (sender, e) => AddSelectedToReport(e, false);
                report.Items.Add(menuItem17);
                report.Items.Add(menuItem18);
                context.Items.Add(report);



                //LADAR Caps and LT Options
                bool isAllSelectedLadar = false;
                // Ends true only if every selected node is LADAR; the first other type resets it
                // to false and stops the loop. Example: LADAR, LADAR, None ends false on the third
                // node. An empty selection also leaves it false.
                foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                {
                    if ((treeNode as AbstractTreeNodeNew).TreeNodeDetails.InstrumentType == InstrumentType.LADAR)
                    {
                        isAllSelectedLadar = true;
                    }
                    else
                    {
                        isAllSelectedLadar = false;
                        break; //No need to check further
                    }
                }
                if (isAllSelectedLadar)
                {                    
                    var menuItem32 = new MenuItem { Header = MeasurePro.Properties.Resources.LadarCaps };
                    var menuItem20 = new MenuItem { Header = MeasurePro.Properties.Resources.TreeStartToolBallScan };
                    menuItem20.Click += LRToolBallScanAll;
                    menuItem32.Items.Add(menuItem20);
                    // The path-and-scan item built earlier is reused in the LADAR submenu; its
                    // handler sends only this node's names with no list.
                    menuItem32.Items.Add(menuItem29);
                    context.Items.Add(menuItem32);
                }
                // The same all-or-nothing scan as above, this time for laser tracker points.
                bool isAllSelectedLaserTracker = false;
                foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                {
                    if ((treeNode as AbstractTreeNodeNew).TreeNodeDetails.InstrumentType == InstrumentType.LaserTracker)
                    {
                        isAllSelectedLaserTracker = true;
                    }
                    else
                    {
                        isAllSelectedLaserTracker = false;
                        break; //No need to check further
                    }
                }
                if (isAllSelectedLaserTracker)
                {
                    var menuItem33 = new MenuItem { Header = MeasurePro.Properties.Resources.LaserTracker };
                    // The Laser Tracker header is added only with exactly three selected nodes
                    // that are all laser tracker and all Measured. Otherwise it is built but never
                    // shown, even when all nodes are laser tracker points.
                    if (TreeViewModel.SelectedNodes.Count == 3 && CheckIfSelectedAreSameNominalMeasuredType(FeatureNominalType.Measured))
                    {
                        var collectSMRsForLDLTTransformationMenuItem = new MenuItem { Header = MeasurePro.Properties.Resources.TreeCollectSMRsForLDLTTransformation };
                        collectSMRsForLDLTTransformationMenuItem.Click += CollectSMRsForLDLTTransformation_Click;
                        menuItem33.Items.Add(collectSMRsForLDLTTransformationMenuItem);
                        context.Items.Add(menuItem33);
                    }           
                }
            
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return context;
        }

        /// <summary>
        /// Replaces the prefix captured at construction.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;      
        }

        /// <summary>
        /// Appends a leaf under this node with the default nominal type and instrument. Returns the
        /// leaf's InternalName, or an empty string if construction or insertion throws.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            var key = string.Empty;
            try
            {
                var child = new PointFeatureNode(display_name, internalName, this, NodeType.PointsLeafNode);
                Items.Add(child); // Add at the end
                key = child.TreeNodeDetails.InternalName;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return key;
        }

        /// <summary>
        /// Sets type, instrument and datum name on the new leaf before it joins Items, and
        /// refreshes its icon last, once FeatureNominalType has its final value. Returns the leaf's
        /// InternalName, or an empty string on failure.
        /// </summary>
        public string CreateNew(string display_name, FeatureNominalType featureNominalType, InstrumentType instrumentType = InstrumentType.None, string datumName = "")
        {
            var key = string.Empty;
            try
            {
                var child = new PointFeatureNode(display_name, string.Empty, this, NodeType.PointsLeafNode);
                child.TreeNodeDetails.FeatureNominalType = featureNominalType;
                child.TreeNodeDetails.InstrumentType = instrumentType;
                child.TreeNodeDetails.DatumName = datumName;
                Items.Add(child); // Add at the end
                key = child.TreeNodeDetails.InternalName;
                child.UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

         
            return key;
        }

        /// <summary>
        /// Adds a nominal leaf under this node and a measured leaf under that nominal, the pairing
        /// the leaf menu recognises as linked. Returns the two internal names as a tuple, or null
        /// on failure.
        /// </summary>
        public Tuple<string, string> Create(string nominalDisplayname, string measuredDisplayName)
        {            
            try
            {
                // If anything after Items.Add on the nominal throws, that nominal stays attached
                // while the method returns null.
                var nominalChild = new PointFeatureNode(nominalDisplayname, string.Empty, this, NodeType.PointsLeafNode);
                nominalChild.TreeNodeDetails.FeatureNominalType = FeatureNominalType.Nominal;
                Items.Add(nominalChild); // Add at the end
                var nominalValue = nominalChild.TreeNodeDetails.InternalName;
                nominalChild.UpdateImageAfterNominalMeasuredTypeChange();

                var measuredChild = new PointFeatureNode(measuredDisplayName, string.Empty, nominalChild, NodeType.PointsLeafNode);
                measuredChild.TreeNodeDetails.FeatureNominalType = FeatureNominalType.Measured;
                // The measured child goes under the nominal, not under this group, and its
                // ParentNode is that nominal, which is what the context menu treats as linked.
                nominalChild.Items.Add(measuredChild); // Add at the end
                var measuredValue = measuredChild.TreeNodeDetails.InternalName;
                measuredChild.UpdateImageAfterNominalMeasuredTypeChange();

                // Item1 is the nominal's InternalName and Item2 the measured's, in that order.
                return new Tuple<string, string>(nominalValue, measuredValue);              
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return null;
        }

        /// <summary>
        /// Attaches an existing node as a child, then reports the grouping to the tree model with
        /// this node's names and the inserted node's display name. Returns 0 on success and -1 if
        /// either step throws; after a failed notice the child may already be attached.
        /// </summary>
        public override int Insert(AbstractTreeNodeNew node)
        {
            var ret = -1;
            try
            {
                AddChild(node);
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.GroupNominalAndMeasured, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, node.TreeNodeDetails.DisplayName));
                ret = 0;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return ret;
        }

        /// <summary>
        /// Returns true only when the selection is non-empty and every selected node has the given
        /// instrument type; the first mismatch returns false at once. Example: LADAR, LADAR checked
        /// against LADAR gives true, and LADAR, None gives false.
        /// </summary>
        private bool CheckIfSelectedAreSameInstrumentType(InstrumentType isntrumentType)
        {
            bool sameIntsType = false;
            try
            {
                // With nothing selected the result stays false, so an empty selection never counts
                // as uniform.
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        if ((treeNode as AbstractTreeNodeNew).TreeNodeDetails.InstrumentType != isntrumentType)
                        {
                            return false;
                        }
                    }
                    sameIntsType = true;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return sameIntsType;
        }

        #region Event Handlers

        /// <summary>
        /// Rebuilds ContextMenu on every right-button release, so toggles, flags and selection are
        /// read fresh each time the menu opens.
        /// </summary>
        protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
        {
            try
            {
                // WPF routes mouse events up through ancestor tree items. Only the item found
                // nearest to the event source reacts, so parents of the clicked node do not
                // replace their own menus.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // Construct all menu items for the context menu
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    ContextMenu = PopulateContextMenuForSelected();
                }
                else
                {
                    if (TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                    {
                        ContextMenu = PopulateContextMenuForSection();

                    }
                    else if (TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                    {
                        ContextMenu = PopulateContextMenu();
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Handles F2 for rename and Shift+Delete for removal, acting only on the item nearest to
        /// the event source, as the mouse handlers do.
        /// </summary>
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                if (e.Key == Key.F2)
                {
                    // A disabled node ignores F2, and the key is then left unhandled.
                    if (!TreeNodeDetails.IsNodeEnabled)
                    {
                        return;
                    }
                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    // Delete selected items
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        // With more than one node selected, Shift+Delete removes the whole
                        // selection wherever the focus is.
                        DeleteSelected(this, e);
                    }
                    else
                    {
                        // The branch rests on the enum name's text. PointsParentNode contains
                        // "Parent", so a group clears all its children, while PointsLeafNode
                        // deletes just this node.
                        if (TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                        {
                            ClearAllNodes(this, e);
                        }
                        else
                        {
                            DeleteNodeClick(this, e);
                        }
                    }
                    e.Handled = true;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Passes the press straight to the base class, so selection behaviour there is unchanged;
        /// only exceptions are caught and logged.
        /// </summary>
        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {               
                base.OnMouseLeftButtonDown(e);              
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// On a group, double-click toggles expansion from the IsCollapsed flag. On an enabled leaf
        /// it asks the tree model to show that point feature's details.
        /// </summary>
        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            // Show all point features in the group
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                if (TreeNodeDetails.NodeType == NodeType.PointsParentNode)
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
                    // A disabled leaf does nothing and leaves the event unhandled, so it can
                    // continue to route.
                    if (TreeNodeDetails.IsNodeEnabled)
                    {
                        e.Handled = true;
                        TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.DisplayPointFeaturesDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Sends the internal names of all selected nodes, in selection order, only when more than
        /// one is selected. Handled is set after the try block, so the click is consumed even if
        /// sending fails.
        /// </summary>
        private void CreatePCFromSelectedPoints(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    List<string> values = new List<string>(TreeViewModel.SelectedNodes.Count);
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        values.Add(treeNode.TreeNodeDetails.InternalName);
                    }
                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.CreatePCFromPoints, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                }
               
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Acts only when exactly four nodes are selected, sending their internal names in
        /// selection order with DoAutoQVC; any other count sends nothing.
        /// </summary>
        private void DoAutoQVCFunc(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count == 4)
                {
                    List<string> values = new List<string>(TreeViewModel.SelectedNodes.Count);
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        values.Add(treeNode.TreeNodeDetails.InternalName);
                    }
                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.DoAutoQVC, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                }
               
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Uses this group's direct children, and only when there are at least two. Example: a
        /// group with one point sends nothing; one with five sends five internal names.
        /// </summary>
        private void CreatePCFromPoints(object sender, RoutedEventArgs e)
        {
            try
            {
                if (Items.Count > 1)
                {
                    List<string> values = new List<string>(Items.Count);
                    foreach (TreeNode treeNode in Items)
                    {
                        values.Add(treeNode.TreeNodeDetails.InternalName);
                    }
                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.CreatePCFromPoints, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                }
               
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends this node's own internal name as a one-item list, the same shape the multi-select
        /// handlers use.
        /// </summary>
        private void SetAsMeasured(object sender, RoutedEventArgs e)
        {
            try
            {               
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.SetAsMeasuredFeature, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string> { TreeNodeDetails.InternalName }));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirrors SetAsMeasured with the nominal identifier; the list again holds the internal
        /// name.
        /// </summary>
        private void SetAsNominal(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.SetAsNominalFeature, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string> { TreeNodeDetails.InternalName}));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Moves each selected measured node from under its nominal to the nominal's parent, then
        /// reports the ungrouping. The nominal sent is this node's parent, that is, the nominal of
        /// the right-clicked measured leaf.
        /// </summary>
        private void UnLinkMeasuredFromNominalSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> measured = new List<string>();
                string nominal = ParentNode.TreeNodeDetails.InternalName;
                // The loop empties SelectedNodes by taking the first node and removing it on every
                // pass, so it ends once all are seen. Selected nodes that are not Measured are
                // dropped without being moved.
                while (TreeViewModel.SelectedNodes.Count > 0) 
                {
                    TreeNode selectedNode = TreeViewModel.SelectedNodes.First();
                    if (selectedNode.TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        measured.Add((selectedNode as AbstractTreeNodeNew).TreeNodeDetails.DisplayName);
                        // The node is detached from its own current parent, not necessarily this
                        // node's parent, and inserted into that parent's parent. If the
                        // grandparent is a PointFeatureNode, its Insert also sends a
                        // GroupNominalAndMeasured notice for each moved node.
                        TreeNode detachedNode = (selectedNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(selectedNode.TreeNodeDetails.InternalName);
                        AbstractTreeNodeNew newParentNode = selectedNode.ParentNode.ParentNode as AbstractTreeNodeNew;
                        if (detachedNode != null) 
                        {
                            newParentNode.Insert(detachedNode as AbstractTreeNodeNew);
                        }
                    }
                    TreeViewModel.SelectedNodes.Remove(selectedNode);
                }
                // Example: group G, nominal N, measured M1 and M2 selected. Both end up under G,
                // and one notice goes out with N's internal name in both name fields and the
                // display names M1 and M2.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.UnGroupNominalAndMeasured, nominal, nominal, measured));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Notifies the tree model first and updates InstrumentType only afterwards, so a failed
        /// notice leaves the local type unchanged. The list carries the display name, where the
        /// nominal/measured handlers send the internal name.
        /// </summary>
        private void SetAsLaserTrackerPoint(object sender, RoutedEventArgs e)
        {
            try
            {
             
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.LTSetAsLaserTrackerPoint, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string> { TreeNodeDetails.DisplayName }));
                TreeNodeDetails.InstrumentType = InstrumentType.LaserTracker;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Same order as the laser tracker case: notify, then record LADAR locally so the next menu
        /// offers the opposite switch.
        /// </summary>
        private void SetAsLaserRadarPoint(object sender, RoutedEventArgs e)
        {
            try
            {

                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.LRSetAsLaserRadarPoint, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, new List<string> { TreeNodeDetails.DisplayName }));
                TreeNodeDetails.InstrumentType = InstrumentType.LADAR;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Requests a tool-ball scan for this node alone; no name list is sent.
        /// </summary>
        private void LRToolBallScan(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.LRToolBallScan, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends internal names of every selected node; the multi-select menu shows it only when
        /// all selected nodes are LADAR.
        /// </summary>
        private void LRToolBallScanAll(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    List<string> values = new List<string>(TreeViewModel.SelectedNodes.Count);
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        values.Add(treeNode.TreeNodeDetails.InternalName);
                    }
                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.LRToolBallScanAll, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends this node's names with no list, leaving the tree model to act on the feature they
        /// identify.
        /// </summary>
        private void PointTo(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.PointTo, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Bound in the multi-select menu but sends only this node's names, with an empty string
        /// rather than a list or null as the last argument.
        /// </summary>
        private void ExtractFromSelected(object sender, RoutedEventArgs e)
        {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ExtractFeatureFromPoints, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, ""));
        }

        /// <summary>
        /// Offered only while the box label is collapsed; the tree model receives this node's names
        /// alone.
        /// </summary>
        private void SetAsDatum(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.SetAsDatum, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Offered only while the box label is visible, alongside RemoveDatum.
        /// </summary>
        private void EditDatum(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.EditDatum, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        private void RemoveDatum(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.RemoveDatum, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends this node's names with no list; unlike most handlers here, it leaves Handled
        /// unset.
        /// </summary>
        private void GeneratePath(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.GeneratePathFromFeature, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Also reached from the multi-select LADAR submenu, where it still sends only the
        /// right-clicked node's names.
        /// </summary>
        private void GeneratePathAndScan(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.GeneratePathAndScanFromFeature, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Drains the selection like the unlink handler and keeps display names of leaf nodes only.
        /// Group nodes in the selection are skipped, and the selection is cleared afterwards.
        /// </summary>
        private void GeneratePathAndScanSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> values = new List<string>();
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode selectedNode = TreeViewModel.SelectedNodes.First();
                    if (selectedNode.TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                    {
                        values.Add((selectedNode as AbstractTreeNodeNew).TreeNodeDetails.DisplayName);
                    }
                    TreeViewModel.SelectedNodes.Remove(selectedNode);
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.GeneratePathAndScanFromSelectedFeatures, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }           
        }
  
        /// <summary>
        /// Collects one nominal and a list of measured display names from the drained selection.
        /// Nominal and CADAutoExtracted both count as nominal; with several, the last one taken
        /// wins. With none, an empty string is sent as the nominal.
        /// </summary>
        private void LinkMeasuredToNominalSelected_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> measured = new List<string>();
                string nominal = string.Empty;
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode selectedNode = TreeViewModel.SelectedNodes.First();
                    var featureNominalType = selectedNode.TreeNodeDetails.FeatureNominalType;
                    // Example: selecting N (Nominal), M1 and M2 (Measured) sends N as both names
                    // and the list M1, M2; nodes of other types are dropped.
                    if (featureNominalType == FeatureNominalType.Nominal || featureNominalType == FeatureNominalType.CADAutoExtracted)
                    {
                        nominal = selectedNode.TreeNodeDetails.DisplayName;
                    }
                    else if (featureNominalType == FeatureNominalType.Measured)
                    {
                        measured.Add(selectedNode.TreeNodeDetails.DisplayName);
                    }                   
                   
                    TreeViewModel.SelectedNodes.Remove(selectedNode);
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.LinkNominalMeasuredMultiSelect, nominal, nominal, measured));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
           
        }

        /// <summary>
        /// Acts only on an even selection count, sending internal names in selection order.
        /// Example: four selected nodes are sent and three are ignored. The menu offering it
        /// appears only with more than one node selected.
        /// </summary>
        private void ldScalbarCaliTestFunc(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count % 2 == 0)
                {
                    List<string> values = new List<string>(TreeViewModel.SelectedNodes.Count);
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        values.Add(treeNode.TreeNodeDetails.InternalName);
                    }
                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.ldScalebarCalibrationTest, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }
     
        /// <summary>
        /// Offered on non-Measured leaves; sends this node's names with no list for the tree model
        /// to derive a measured feature.
        /// </summary>
        private void AutoExtractMeasuredFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        /// <summary>
        /// Protected rather than private, unlike the other handlers here; it sends this node's
        /// names with no list.
        /// </summary>
        protected void ShowFeatureProperties(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.FeatureProperties, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;

        }

        /// <summary>
        /// The menu shows this only for exactly three measured laser tracker points. Their internal
        /// names are sent in selection order, and the selection is cleared whether or not anything
        /// was sent.
        /// </summary>
        private void CollectSMRsForLDLTTransformation_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (TreeViewModel.SelectedNodes.Count > 0)
                {
                    List<string> values = new List<string>(TreeViewModel.SelectedNodes.Count);
                    foreach (TreeNode treeNode in TreeViewModel.SelectedNodes)
                    {
                        values.Add(treeNode.TreeNodeDetails.InternalName);
                    }

                    TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.PointsLTCollectSMRsForLDLTTransformation, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
                }
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Offered only to a childless measured leaf that is not under a nominal leaf; the list
        /// carries this node's display name.
        /// </summary>
        private void MirrorData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                var values = new List<string> { TreeNodeDetails.DisplayName };
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.MirrorDataAlongPlane, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, values));
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            e.Handled = true;
        }
        #endregion
    }
}
