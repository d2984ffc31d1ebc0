/*
 * Represents a feature tree item in the WPF tree, either the feature section root or a single
 * nominal or measured feature beneath it. On right-click it picks one of three context menus,
 * based on how many nodes are selected and on its node type. Menu clicks, F2, Shift+Delete and
 * double-clicks become TreeNodeToTreemodelOperationHandle requests, sent to
 * TreeViewModel.TreeNodeRightClickHandle with a ClickEventIdentifier, this node's internal and
 * display names, and an optional payload. Multi-selection handlers first drain
 * TreeViewModel.SelectedNodes into a name list, then send one request. The CreateNew and Create
 * methods add leaf children, with a measured leaf optionally nested under a nominal leaf, and
 * return the new internal names.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Serves as the section root (FeaturesParentNode, from the two-argument constructor) and as
    /// each feature leaf (FeaturesLeafNode, from CreateNew, Create and the other constructors). A
    /// measured leaf can sit under a nominal leaf, so a leaf's parent may itself be a leaf. Several
    /// menu rules test exactly that to tell a linked measured feature from a free one.
    /// </summary>
    [Serializable]
    public class FeatureNode : AbstractTreeNodeNew
    {
        #region FeatureNode Private Data Members   
        /// <summary>
        /// Starts as the display name given to a constructor and is replaced when
        /// SetDisplayNamePrefix is called.
        /// </summary>
        private string displayNamePrefix;
        #endregion

        #region FeatureNode Constructors
        /// <summary>
        /// Defaults the node type to FeaturesParentNode. A node made this way gets the section menu
        /// on right-click and expands or collapses on double-click.
        /// </summary>
        public FeatureNode(string displayName, TreeNode parentNode) : base(displayName, parentNode, NodeType.FeaturesParentNode)
        {
            // The base constructor runs before this body, so an exception thrown there is not
            // caught by this try block.
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        /// <summary>
        /// Lets the caller choose the node type, and leaves the internal name to the base
        /// constructor.
        /// </summary>
        public FeatureNode(string displayName, TreeNode parentNode, NodeType nodeType)
            : base(displayName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        /// <summary>
        /// Passes an explicit internal name to the base. CreateNew(string, string) uses this
        /// overload with the caller's name, while the other creators pass an empty string.
        /// </summary>
        public FeatureNode(string displayName, string internalName, TreeNode parentNode, NodeType nodeType)
            : base(displayName, internalName, parentNode, nodeType)
        {
            try
            {
                displayNamePrefix = displayName;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        #endregion



        #region FeatureNode Private Methods

        /// <summary>
        /// Builds the menu for a single feature leaf. Every item is created up front, but only some
        /// are added. A base set is always added; the rest depend on the nominal or measured type,
        /// the child count, whether the parent is a leaf, the model's orientation and shape, the
        /// datum label and the plane type. The menu is rebuilt on each right-click, so toggle
        /// labels such as Show and Hide reflect the state at that moment.
        /// </summary>
        protected override ContextMenu PopulateContextMenu()
        {
            ContextMenu treeNodecontextMenu = new ContextMenu();
            try
            {
                MenuItem showItem = new MenuItem
                {
                    Header = Properties.Resources.Show,
                };
                // One item covers both directions. A disabled node gets the Show label and the
                // Show handler. An enabled node has its header swapped to Hide and is wired to
                // Hide instead.
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    showItem.Click += Show;
                }
                else
                {
                    showItem.Header = Properties.Resources.Hide;
                    showItem.Click += Hide;
                }
                MenuItem renameItem = new MenuItem()
                {
                    Header = Properties.Resources.Rename
                };
                renameItem.Click += RenameCurrentNode;


                MenuItem showAnnotationItem = new MenuItem
                {
                    Header = Properties.Resources.TreeShowAnnotation,
                };

                // Same toggle pattern for annotations: the lambda passes true to show a hidden
                // annotation and false to hide a visible one.
                if (!TreeNodeDetails.IsAnnotationVisible)
                {
                    showAnnotationItem.Click += (sender, e) => { ShowHideAnnotation(e, true); };
                }
                else
                {
                    showAnnotationItem.Header = Properties.Resources.TreeHideAnnotation;
                    showAnnotationItem.Click += (sender, e) => { ShowHideAnnotation(e, false); };
                }

                MenuItem fitViewItem = new MenuItem()
                {
                    Header = Properties.Resources.FitView
                };
                fitViewItem.Click += FitViewThisSegment;

                MenuItem deleteItem = new MenuItem()
                {
                    Header = Properties.Resources.Delete
                };
                deleteItem.Click += DeleteNodeClick;

                MenuItem exportItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeExport
                };
                exportItem.Click += ExportNodeData;

                MenuItem setNominalItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetNominal
                };
                setNominalItem.Click += SetAsNominal;

                MenuItem setMeasuredItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetMeasured
                };
                setMeasuredItem.Click += SetAsMeasured;
                MenuItem generatePath = new MenuItem()
                {
                    Header = Properties.Resources.TreeGeneratePath
                };
                generatePath.Click += GeneratePath;

                MenuItem generatePathAndScan = new MenuItem()
                {
                    Header = Properties.Resources.TreeGeneratePathAndScan
                };
                generatePathAndScan.Click += GeneratePathAndScan;

                MenuItem autoExtractMeasuredFeature = new MenuItem()
                {
                    Header = Properties.Resources.TreeAutoExtractMeasuredFeature
                };
                autoExtractMeasuredFeature.Click += AutoExtractMeasuredFeature;

                MenuItem createColorMap = new MenuItem()
                {
                    Header = Properties.Resources.TreeCreateColormapFromPointCloud
                };
                createColorMap.Click += Create_ColorMap;
                MenuItem subSamplePlane = new MenuItem()
                {
                    Header = Properties.Resources.TreeSub_SamplePlane
                };
                subSamplePlane.Click += SubSamplePlane;
                MenuItem generateContourPlanePath = new MenuItem()
                {
                    Header = Properties.Resources.GenerateContourPath
                };
                generateContourPlanePath.Click += GeneratePlaneContourPath;

                MenuItem generateContourPlanePathAndScan = new MenuItem()
                {
                    Header = Properties.Resources.GenerateContourPathAndScan
                };
                generateContourPlanePathAndScan.Click += GeneratePlaneContourPathAndScan;

                MenuItem setInSpaceOrientationInternal = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetInternalOrientation
                };
                setInSpaceOrientationInternal.Click += SetInternal;

                MenuItem setInSpaceOrientationExternal = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetExternalOrientation
                };
                setInSpaceOrientationExternal.Click += SetExternal;
                MenuItem setDiameterToleranceItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetDiameterTolerance
                };
                setDiameterToleranceItem.Click += SetDiameterTolerance;
                MenuItem setAsDatumItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetAsDatum
                };
                setAsDatumItem.Click += SetAsDatum;

                MenuItem editDatumItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeEditDatumName
                };
                editDatumItem.Click += EditDatum;

                MenuItem removeDatumItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeRemoveDatum
                };
                removeDatumItem.Click += RemoveDatum;

                MenuItem editAnnotationItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeEditAnnotationProperties
                };
                editAnnotationItem.Click += EditAnnotation;

                treeNodecontextMenu.Items.Add(showItem);
                treeNodecontextMenu.Items.Add(showAnnotationItem);
                treeNodecontextMenu.Items.Add(fitViewItem);
                treeNodecontextMenu.Items.Add(deleteItem);
                treeNodecontextMenu.Items.Add(renameItem);
                treeNodecontextMenu.Items.Add(exportItem);
                treeNodecontextMenu.Items.Add(createColorMap);
                treeNodecontextMenu.Items.Add(generatePath);
                treeNodecontextMenu.Items.Add(generatePathAndScan);
                // For a measured leaf, whether its parent is a leaf decides between converting it
                // and unlinking it.
                if (this.TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    // Set as nominal appears only for a measured node that has no children and
                    // does not hang under another leaf. For example, a childless measured node
                    // directly under the section gets it. The same node, once linked under a
                    // nominal, gets Unlink instead.
                    if (this.Items.Count < 1 && ParentNode.TreeNodeDetails.NodeType != NodeType.FeaturesLeafNode)
                        treeNodecontextMenu.Items.Add(setNominalItem);
                    if (ParentNode.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                    {
                        MenuItem unLinkMeasured = new MenuItem()
                        {
                            Header = Properties.Resources.TreeUnlinkFromNominal
                        };
                        unLinkMeasured.Click += UnLinkMeasuredFromNominalSelected;
                        treeNodecontextMenu.Items.Add(unLinkMeasured);
                    }
                }
                else
                {
                    // Every type other than Measured takes this branch, Nominal and
                    // CADAutoExtracted alike. Set as measured needs a childless node, so a nominal
                    // that holds linked measured children keeps its type. Auto-extract is always
                    // offered here.
                    if (this.Items.Count < 1)
                        treeNodecontextMenu.Items.Add(setMeasuredItem);
                    treeNodecontextMenu.Items.Add(autoExtractMeasuredFeature);
                }
                // Duplicate, reassign device position and mirror use the same gate as Set as
                // nominal: a measured leaf that has no children and is not linked under a nominal.
                if (this.Items.Count < 1 && ParentNode.TreeNodeDetails.NodeType != NodeType.FeaturesLeafNode)
                {
                    if (this.TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        MenuItem createADuplicateNode = new MenuItem
                        {
                            Header = Properties.Resources.TreeCreateDuplicateNode
                        };
                        createADuplicateNode.Click += CreateADuplicateNode;

                        MenuItem reassignNewDevicePosition = new MenuItem
                        {
                            Header = Properties.Resources.TreeAssignNewDevicePosition
                        };
                        reassignNewDevicePosition.Click += ReassignNewDevicePosition;

                        treeNodecontextMenu.Items.Add(createADuplicateNode);
                        treeNodecontextMenu.Items.Add(reassignNewDevicePosition);

                        MenuItem mirrorDataAlongPlane = new MenuItem
                        {
                            Header = Properties.Resources.TreeMirrorThis
                        };
                        mirrorDataAlongPlane.Click += MirrorData_Click;
                        treeNodecontextMenu.Items.Add(mirrorDataAlongPlane);
                    }
                }

                // The feature is looked up by display name, so the tree name and the model name
                // must match. A failed lookup throws here, and the menu is returned cut short
                // after logging. The item offers the orientation the feature does not have yet.
                if (TreeViewModel.GetNodeFeature(this.TreeNodeDetails.DisplayName).FeatureDetails.FeatureInSpaceOrientation == FeatureInSpaceOrientation.External)
                {
                    treeNodecontextMenu.Items.Add(setInSpaceOrientationInternal);
                }
                else
                {
                    treeNodecontextMenu.Items.Add(setInSpaceOrientationExternal);
                }
                // A second lookup by display name, under the same name-matching requirement. Only
                // features whose model object implements ICircularObject get the diameter
                // tolerance item.
                if (TreeViewModel.GetNodeFeature(this.TreeNodeDetails.DisplayName) is ICircularObject)
                {
                    treeNodecontextMenu.Items.Add(setDiameterToleranceItem);
                }
                // Datum items need a box label. A collapsed label means the feature is not yet a
                // datum, so only Set as datum is offered; a visible label offers edit and remove
                // instead.
                if (this.TreeNodeDetails.TreeNodeUIElements.BoxLabel != null)
                {
                    if (this.TreeNodeDetails.TreeNodeUIElements.BoxLabel.Visibility == Visibility.Collapsed)
                        treeNodecontextMenu.Items.Add(setAsDatumItem);
                    else
                    {
                        treeNodecontextMenu.Items.Add(editDatumItem);
                        treeNodecontextMenu.Items.Add(removeDatumItem);
                    }
                }
                // The three plane items are created for every feature, but they are attached, as a
                // single submenu, only to planes.
                if (this.TreeNodeDetails.FeatureType == FeatureType.Plane)
                {
                    MenuItem planeItem = new MenuItem()
                    {
                        Header = Properties.Resources.TreePlaneOptions
                    };

                    planeItem.Items.Add(subSamplePlane);
                    planeItem.Items.Add(generateContourPlanePath);
                    planeItem.Items.Add(generateContourPlanePathAndScan);
                    treeNodecontextMenu.Items.Add(planeItem);
                }
                // Properties, edit annotation and the report submenu always close the menu, in
                // that order.
                MenuItem propertiesItem = new MenuItem
                {
                    Header = Properties.Resources.Properties,
                };
                propertiesItem.Click += ShowFeatureProperties;
                treeNodecontextMenu.Items.Add(propertiesItem);

                treeNodecontextMenu.Items.Add(editAnnotationItem);

                MenuItem reportItem = new MenuItem()
                {
                    Header = Properties.Resources.Report
                };

                MenuItem addToActiveRepItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeAddToActiveReport
                };
                // The second AddToReport argument picks the active report (true) or a new one
                // (false). The third is false here, meaning this node only; the section menu
                // passes true for all. "Create new and add" therefore calls AddToReport(e, false,
                // false).
                addToActiveRepItem.Click += (sender, e) => { AddToReport(e, true, false); };

                MenuItem addToNewRepItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeCreateNewAndAddToReport
                };
                addToNewRepItem.Click += (sender, e) => { AddToReport(e, false, false); };

                reportItem.Items.Add(addToActiveRepItem);
                reportItem.Items.Add(addToNewRepItem);
                treeNodecontextMenu.Items.Add(reportItem);
            }
            catch (Exception error)
            {
                // Any exception thrown while building is logged, and the menu is returned holding
                // only the items added before the failure.
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return treeNodecontextMenu;
        }

        /// <summary>
        /// Builds the menu for the section root. Its items act on all children. The Show all or
        /// Hide all label follows the section's own IsNodeEnabled, not its children's. Set nominal
        /// and Set measured are both always offered, with no type or child-count gating.
        /// </summary>
        protected override ContextMenu PopulateContextMenuForSection()
        {
            ContextMenu treeNodecontextMenu = new ContextMenu();
            try
            {
                MenuItem showAllItem = new MenuItem
                {
                    Header = Properties.Resources.TreeShowAll,
                };
                if (!TreeNodeDetails.IsNodeEnabled)
                {
                    showAllItem.Click += Show;
                }
                else
                {
                    showAllItem.Header = Properties.Resources.TreeHideAll;
                    showAllItem.Click += Hide;
                }
                MenuItem showAnnotationAllItem = new MenuItem
                {
                    Header = Properties.Resources.TreeShowAllAnnotations,
                };

                if (!TreeNodeDetails.IsAnnotationVisible)
                {
                    showAnnotationAllItem.Click += (sender, e) => { ShowHideAnnotationAll(e, true); };
                }
                else
                {
                    showAnnotationAllItem.Header = Properties.Resources.TreeHideAllAnnotations;
                    showAnnotationAllItem.Click += (sender, e) => { ShowHideAnnotationAll(e, false); };
                }
                MenuItem fitViewItem = new MenuItem()
                {
                    Header = Properties.Resources.FitView
                };
                fitViewItem.Click += FitViewThisSegment;

                MenuItem clearAll = new MenuItem()
                {
                    Header = Properties.Resources.ClearAll
                };
                // ClearAllNodes is also the handler Shift+Delete calls on a parent node.
                clearAll.Click += ClearAllNodes;

                MenuItem exportAllItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeExportAll
                };
                exportAllItem.Click += ExportAllNodeData;
                MenuItem setNominalAllItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetNominal
                };
                setNominalAllItem.Click += SetAsNominalList;

                MenuItem setMeasuredAllItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetMeasured
                };
                setMeasuredAllItem.Click += SetAsMeasuredList;


                treeNodecontextMenu.Items.Add(showAllItem);
                treeNodecontextMenu.Items.Add(showAnnotationAllItem);
                treeNodecontextMenu.Items.Add(fitViewItem);
                treeNodecontextMenu.Items.Add(clearAll);
                treeNodecontextMenu.Items.Add(exportAllItem);
                treeNodecontextMenu.Items.Add(setNominalAllItem);
                treeNodecontextMenu.Items.Add(setMeasuredAllItem);

                MenuItem reportItem = new MenuItem()
                {
                    Header = Properties.Resources.Report
                };

                MenuItem addToActiveRepItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeAddAllToActiveReport
                };
                // Passes true as the third argument so the report action covers every feature in
                // the section. The second argument still picks the active report or a new one.
                addToActiveRepItem.Click += (sender, e) => { AddToReport(e, true, true); };

                MenuItem addToNewRepItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeCreateNewAndAddAllToReport
                };
                addToNewRepItem.Click += (sender, e) => { AddToReport(e, false, true); };

                reportItem.Items.Add(addToActiveRepItem);
                reportItem.Items.Add(addToNewRepItem);
                treeNodecontextMenu.Items.Add(reportItem);
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return treeNodecontextMenu;
        }

        /// <summary>
        /// Public because it serves any selection of more than one node, whatever node was
        /// right-clicked. Its items act on TreeViewModel.SelectedNodes, while the unlink check uses
        /// this node's own type and nominal or measured kind.
        /// </summary>
        public override ContextMenu PopulateContextMenuForSelected()
        {
            ContextMenu treeNodecontextMenu = new ContextMenu();
            try
            {
                MenuItem renameItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeRenameSelected
                };
                renameItem.Click += RenameSelectedNodes;

                MenuItem showMultipleItem = new MenuItem
                {
                    Header = Properties.Resources.TreeShowSelected,
                };
                showMultipleItem.Click += ShowSelected;

                MenuItem hideItemMultiple = new MenuItem()
                {
                    Header = Properties.Resources.TreeHideSelected
                };
                hideItemMultiple.Click += HideSelected;

                MenuItem showAnnotationSelected = new MenuItem
                {
                    Header = Properties.Resources.TreeShowSelectedAnnotations,
                };

                showAnnotationSelected.Click += (sender, e) => { ShowHideSelectedAnnotations(e, true); };

                MenuItem hideAnnotationSelected = new MenuItem
                {
                    Header = Properties.Resources.TreeHideSelectedAnnotations,
                };
                hideAnnotationSelected.Click += (sender, e) => { ShowHideSelectedAnnotations(e, false); };

                MenuItem deleteMultipleItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeDeleteSelected
                };
                deleteMultipleItem.Click += DeleteSelected;
                MenuItem groupSelectedItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeGroupSelected
                };
                groupSelectedItem.Click += GroupSelected;
                MenuItem setNominalSelectedItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetNominal
                };
                setNominalSelectedItem.Click += SetAsNominalSelected;

                MenuItem setMeasuredSelectedItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeSetMeasured
                };
                setMeasuredSelectedItem.Click += SetAsMeasuredSelected;

                // Unlink is offered when this right-clicked node is measured and
                // CheckIfSelectedBelongToNodeType passes for its node type. The handler itself
                // still filters the selection down to measured nodes.
                if (CheckIfSelectedBelongToNodeType(TreeNodeDetails.NodeType) && TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    MenuItem unLinkMeasured = new MenuItem()
                    {
                        Header = Properties.Resources.TreeUnlinkFromNominal
                    };
                    unLinkMeasured.Click += UnLinkMeasuredFromNominalSelected;

                    treeNodecontextMenu.Items.Add(unLinkMeasured);
                }

                // Linking needs more than one selected node and a pass from
                // CheckIfSelectedNodesContainOneNomianlAndOthersMeasured.
                if (TreeViewModel.SelectedNodes.Count > 1 && CheckIfSelectedNodesContainOneNomianlAndOthersMeasured())
                {
                    MenuItem linkMeasuredToNominal = new MenuItem()
                    {
                        Header = Properties.Resources.TreeLinkMeasuredToNominal
                    };
                    linkMeasuredToNominal.Click += LinkMeasuredToNominalSelected_Click;

                    treeNodecontextMenu.Items.Add(linkMeasuredToNominal);
                }

                MenuItem generatePath = new MenuItem()
                {
                    Header = Properties.Resources.TreeGeneratePath
                };
                generatePath.Click += GeneratePathSelected;

                MenuItem generatePathAndScan = new MenuItem()
                {
                    Header = Properties.Resources.TreeGeneratePathAndScan
                };
                generatePathAndScan.Click += GeneratePathAndScanSelected;

                treeNodecontextMenu.Items.Add(showMultipleItem);
                treeNodecontextMenu.Items.Add(hideItemMultiple);
                treeNodecontextMenu.Items.Add(showAnnotationSelected);
                treeNodecontextMenu.Items.Add(hideAnnotationSelected);
                treeNodecontextMenu.Items.Add(deleteMultipleItem);
                treeNodecontextMenu.Items.Add(renameItem);
                treeNodecontextMenu.Items.Add(groupSelectedItem);

                // Nominal is tested first. A selection reported as Nominal gets only Set measured,
                // one reported as Measured gets only Set nominal, and anything else, such as a
                // mix, gets both, measured first.
                if (CheckIfSelectedAreSameNominalMeasuredType(FeatureNominalType.Nominal))
                {
                    treeNodecontextMenu.Items.Add(setMeasuredSelectedItem);
                }
                else if (CheckIfSelectedAreSameNominalMeasuredType(FeatureNominalType.Measured))
                {
                    treeNodecontextMenu.Items.Add(setNominalSelectedItem);
                }
                else
                {
                    treeNodecontextMenu.Items.Add(setMeasuredSelectedItem);
                    treeNodecontextMenu.Items.Add(setNominalSelectedItem);
                }

                treeNodecontextMenu.Items.Add(generatePath);
                treeNodecontextMenu.Items.Add(generatePathAndScan);
                
                MenuItem reportItem = new MenuItem()
                {
                    Header = Properties.Resources.Report
                };

                MenuItem addToActiveRepItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeAddSelectedToActiveReport
                };
                // The boolean picks the active report (true) or a new one (false). The list itself
                // comes from the selection inside AddSelectedToReport.
                addToActiveRepItem.Click += (sender, e) => { AddSelectedToReport(e, true); };

                MenuItem addToNewRepItem = new MenuItem()
                {
                    Header = Properties.Resources.TreeCreateNewAndAddSelectedToReport
                };
                addToNewRepItem.Click += (sender, e) => { AddSelectedToReport(e, false); };

                reportItem.Items.Add(addToActiveRepItem);
                reportItem.Items.Add(addToNewRepItem);
                treeNodecontextMenu.Items.Add(reportItem);
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return treeNodecontextMenu;
        }
        #endregion

        #region FeatureNode Overidden Methods

        /// <summary>
        /// Only stores the prefix; the node's display name is not changed here.
        /// </summary>
        protected override void SetDisplayNamePrefix(string prefix)
        {
            displayNamePrefix = prefix;
        }
        #endregion

        #region INode interface Implementation

        /// <summary>
        /// Adds a leaf with the caller's internal name, leaving FeatureNominalType at whatever the
        /// base sets and skipping the image refresh the other overloads do. Returns the internal
        /// name read back from the new node, so callers get whatever the base constructor assigned.
        /// Returns an empty string if construction or adding throws.
        /// </summary>
        public override string CreateNew(string display_name, string internalName = "")
        {
            string new_node_internalName = string.Empty;
            try
            {
                FeatureNode newNode = new FeatureNode(display_name, internalName, this, NodeType.FeaturesLeafNode);
                this.Items.Add(newNode);
                new_node_internalName = newNode.TreeNodeDetails.InternalName;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return new_node_internalName;
        }

        /// <summary>
        /// Sets the nominal type and datum before the node joins Items; FeatureType stays at its
        /// default. A call like CreateNew("P1", FeatureNominalType.Nominal) binds here with an
        /// empty datum, because the other FeatureNominalType overloads require a FeatureType.
        /// </summary>
        public string CreateNew(string display_name, FeatureNominalType featureNominalType, string datumName = "")
        {
            string new_node_internalName = string.Empty;
            try
            {
                FeatureNode newNode = new FeatureNode(display_name, "", this, NodeType.FeaturesLeafNode);
                newNode.TreeNodeDetails.FeatureNominalType = featureNominalType;
                newNode.TreeNodeDetails.DatumName = datumName;
                var internalname = this.TreeNodeDetails.InternalName;
                this.Items.Add(newNode);
                new_node_internalName = newNode.TreeNodeDetails.InternalName;
                // Refreshes the icon last, after the nominal type is set and the node is in the
                // tree, so the icon matches the assigned type.
                newNode.UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return new_node_internalName;
        }
        /// <summary>
        /// With exactly three arguments (name, nominal type, feature type), C# picks this overload
        /// over the four-parameter one, since it needs no omitted optional argument. DatumName is
        /// therefore never touched here.
        /// </summary>
        public string CreateNew(string display_name, FeatureNominalType featureNominalType, FeatureType featureType)
        {
            string new_node_internalName = string.Empty;
            try
            {
                FeatureNode newNode = new FeatureNode(display_name, "", this, NodeType.FeaturesLeafNode);
                newNode.TreeNodeDetails.FeatureNominalType = featureNominalType;
                newNode.TreeNodeDetails.FeatureType = featureType;
                this.Items.Add(newNode);
                new_node_internalName = newNode.TreeNodeDetails.InternalName;
                newNode.UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return new_node_internalName;
        }

        /// <summary>
        /// Given the three-parameter overload above, this one is reached only when a datum name is
        /// passed explicitly.
        /// </summary>
        public string CreateNew(string display_name, FeatureNominalType featureNominalType, FeatureType featureType, string datumName = "")
        {
            string new_node_internalName = string.Empty;
            try
            {
                FeatureNode newNode = new FeatureNode(display_name, "", this, NodeType.FeaturesLeafNode);
                newNode.TreeNodeDetails.FeatureNominalType = featureNominalType;
                newNode.TreeNodeDetails.FeatureType = featureType;
                newNode.TreeNodeDetails.DatumName = datumName;
                this.Items.Add(newNode);
                new_node_internalName = newNode.TreeNodeDetails.InternalName;
                newNode.UpdateImageAfterNominalMeasuredTypeChange();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return new_node_internalName;
        }

        /// <summary>
        /// Adds a nominal leaf under this node and a measured leaf under that nominal, both of the
        /// same FeatureType; only the measured leaf gets the datum name. Returns the nominal and
        /// measured internal names, in that order. Returns null on any exception, even one thrown
        /// after the nominal has already been added to Items.
        /// </summary>
        public Tuple<string, string> Create(string nominalDisplayname, string measuredDisplayName, FeatureType featureType, string measuredDatumName = "")
        {
            try
            {
                FeatureNode featureNominalNode = new FeatureNode(nominalDisplayname, "", this, NodeType.FeaturesLeafNode);
                featureNominalNode.TreeNodeDetails.FeatureNominalType = FeatureNominalType.Nominal;
                featureNominalNode.TreeNodeDetails.FeatureType = featureType;
                this.Items.Add(featureNominalNode);
                string new_nominal_node_internalName = featureNominalNode.TreeNodeDetails.InternalName;
                featureNominalNode.UpdateImageAfterNominalMeasuredTypeChange();

                // The nominal leaf is both the constructor's parent and the owner of Items. That
                // makes the measured node a leaf whose parent is a leaf, which the leaf menu
                // treats as linked and answers with Unlink.
                FeatureNode featureMeasuredNode = new FeatureNode(measuredDisplayName, "", featureNominalNode, NodeType.FeaturesLeafNode);
                featureMeasuredNode.TreeNodeDetails.FeatureNominalType = FeatureNominalType.Measured;
                featureMeasuredNode.TreeNodeDetails.FeatureType = featureType;
                featureMeasuredNode.TreeNodeDetails.DatumName = measuredDatumName;
                featureNominalNode.Items.Add(featureMeasuredNode);
                var internalName = featureMeasuredNode.TreeNodeDetails.InternalName;
                featureMeasuredNode.UpdateImageAfterNominalMeasuredTypeChange();

                return new Tuple<string, string>(new_nominal_node_internalName, internalName);
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }

            return null;
        }

        #endregion
        /// <summary>
        /// Adds an existing node as a child, then reports GroupNominalAndMeasured with this node's
        /// internal and display names and the child's display name. This keeps the model's grouping
        /// in step with the tree. Returns 0 on success and -1 if either step throws; if only the
        /// notification throws, the child has already been added.
        /// </summary>
        public override int Insert(AbstractTreeNodeNew node)
        {
            int Result = -1;
            try
            {
                AddChild(node);
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.GroupNominalAndMeasured, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, node.TreeNodeDetails.DisplayName));
                Result = 0;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return Result;
        }
        #region FeatureNode Protected Methods

        protected override void OnMouseRightButtonUp(System.Windows.Input.MouseButtonEventArgs e)
        {
            try
            {
                // Mouse events bubble through nested TreeViewItems, so ancestors receive this
                // event too. Returning unless the source resolves to this node keeps each ancestor
                // from rebuilding its own menu.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // Multi-selection wins over node type. For example, right-clicking the section
                // while two leaves are selected gives the selection menu. Node types other than
                // the two feature types leave ContextMenu unchanged.
                if (TreeViewModel.SelectedNodes.Count > 1)
                {
                    this.ContextMenu = PopulateContextMenuForSelected();
                }
                else if (this.TreeNodeDetails.NodeType == NodeType.FeaturesParentNode)
                {
                    this.ContextMenu = PopulateContextMenuForSection();
                }
                else if (this.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                {
                    this.ContextMenu = PopulateContextMenu();
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        protected override void OnKeyDown(KeyEventArgs e)
        {
            try
            {
                // Same bubbling guard as the right-click handler, so only the focused item acts on
                // the key.
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // F2 renames only an enabled node. On a disabled node the method returns with the
                // key left unhandled.
                if (e.Key == Key.F2)
                {
                    if (!TreeNodeDetails.IsNodeEnabled)
                        return;
                    RenameCurrentNode(this, e);
                    e.Handled = true;
                }
                else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
                {
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        DeleteSelected(this, e);
                        e.Handled = true;
                        return;
                    }

                    // This string test matches any NodeType whose name contains "Parent",
                    // FeaturesParentNode included. Such a node clears its children, and any other
                    // node deletes itself.
                    if (this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                        ClearAllNodes(this, e);
                    else
                        DeleteNodeClick(this, e);
                    e.Handled = true;
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
        {
            try
            {
                // Defers entirely to the base; the override adds only exception logging.
                base.OnMouseLeftButtonDown(e);
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        protected override void OnMouseDoubleClick(MouseButtonEventArgs e)
        {
            try
            {
                if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
                {
                    return;
                }
                // On the section, a double-click toggles expansion from IsCollapsed and returns
                // without marking the event handled.
                if (TreeNodeDetails.NodeType == NodeType.FeaturesParentNode)
                {
                    if (this.TreeNodeDetails.IsCollapsed)
                        this.ExpandAll();
                    else
                        this.CollapseAll();
                    return;
                }

                // A disabled leaf ignores the double-click. An enabled one marks the event
                // handled, then asks the model to display its details with no payload.
                if (!TreeNodeDetails.IsNodeEnabled)
                    return;
                e.Handled = true;
                //Display Feature Information
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(TreeNodeDetails.NodeType, ClickEventIdentifier.DisplayFeatureDetails, TreeNodeDetails.InternalName, TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        #endregion

        #region Event Handlers
        /// <summary>
        /// Marks the click handled and sends no request.
        /// </summary>
        private void SetActive_Click(object sender, RoutedEventArgs e)
        {
            e.Handled = true;
        }
        /// <summary>
        /// The payload is a one-element list holding this node's internal name, the single-node
        /// counterpart of the list and selection variants. Handled is set after the try, so it is
        /// set even when the request throws.
        /// </summary>
        private void SetAsMeasured(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SetAsMeasuredFeature, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, new List<string> { this.TreeNodeDetails.InternalName }));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Mirror of SetAsMeasured, using SetAsNominalFeature with the same one-element list of
        /// this node's internal name.
        /// </summary>
        private void SetAsNominal(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SetAsNominalFeature, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, new List<string> { this.TreeNodeDetails.InternalName }));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends no payload, so the model works from the names alone. Unlike the setters, it leaves
        /// e.Handled unset, and the Click keeps routing to ancestors.
        /// </summary>
        private void GeneratePath(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.GeneratePathFromFeature, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        private void GeneratePathAndScan(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.GeneratePathAndScanFromFeature, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Reached only through the plane submenu, so the node is a Plane feature. Like the path
        /// handlers, it leaves the event unhandled.
        /// </summary>
        private void GeneratePlaneContourPath(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.GenerateContourPlanePath, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        private void GeneratePlaneContourPathAndScan(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.GenerateContourPlanePathAndScan, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        /// <summary>
        /// Drains SelectedNodes one node at a time, taking First and removing it, until the
        /// collection is empty. Only FeaturesLeafNode display names are kept; a selection of the
        /// section plus leaves A and B yields ["A", "B"]. One request then carries this node's
        /// names and that list, and ClearSelectedItems runs after the request.
        /// </summary>
        private void GeneratePathAndScanSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selectedChildren = new List<string>();
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode childTreeNode = TreeViewModel.SelectedNodes.First();
                    if (childTreeNode.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                    {
                        selectedChildren.Add((childTreeNode as AbstractTreeNodeNew).TreeNodeDetails.DisplayName);
                    }
                    TreeViewModel.SelectedNodes.Remove(childTreeNode);
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.GeneratePathAndScanFromSelectedFeatures, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, selectedChildren));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Same drain-and-filter as GeneratePathAndScanSelected, differing only in the
        /// ClickEventIdentifier sent.
        /// </summary>
        private void GeneratePathSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selectedChildren = new List<string>();
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode childTreeNode = TreeViewModel.SelectedNodes.First();
                    if (childTreeNode.TreeNodeDetails.NodeType == NodeType.FeaturesLeafNode)
                    {
                        selectedChildren.Add((childTreeNode as AbstractTreeNodeNew).TreeNodeDetails.DisplayName);
                    }
                    TreeViewModel.SelectedNodes.Remove(childTreeNode);
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.GeneratePathFromSelectedFeatures, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, selectedChildren));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Only the non-measured leaf menu offers this, so the node is a nominal-side feature
        /// asking the model to derive a measured one.
        /// </summary>
        private void AutoExtractMeasuredFeature(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.AutoExtractMeasuredFeatureFromNominal, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Unlinks every selected measured node by moving it from under its nominal up to the
        /// nominal's parent. Nodes that are not measured are only removed from the selection. The
        /// final request names the group through this node's parent, captured before anything
        /// moves.
        /// </summary>
        private void UnLinkMeasuredFromNominalSelected(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> unlinkNodeList = new List<string>();
                // Read first, because detaching in the loop can change this node's own parent.
                string parentNode = ParentNode.TreeNodeDetails.InternalName;
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode childTreeNode = TreeViewModel.SelectedNodes.First();
                    if (childTreeNode.TreeNodeDetails.FeatureNominalType == FeatureNominalType.Measured)
                    {
                        unlinkNodeList.Add((childTreeNode as AbstractTreeNodeNew).TreeNodeDetails.DisplayName);
                        // GetChildByDetach takes the node out of its current parent by internal
                        // name. A null result moves nothing, but the display name is still in the
                        // list.
                        var child = (childTreeNode.ParentNode as AbstractTreeNodeNew).GetChildByDetach(childTreeNode.TreeNodeDetails.InternalName);
                        AbstractTreeNodeNew parent = childTreeNode.ParentNode.ParentNode as AbstractTreeNodeNew;
                        if (child != null)
                            parent.Insert(child as AbstractTreeNodeNew);
                    }
                    TreeViewModel.SelectedNodes.Remove(childTreeNode);
                }
                // The captured parent internal name is passed as both the internal and display
                // fields, together with the list of unlinked display names.
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.UnGroupNominalAndMeasured, parentNode, parentNode, unlinkNodeList));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        /// <summary>
        /// Sends CreateColorMap for this node with no payload, then marks the click handled.
        /// </summary>
        private void Create_ColorMap(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.CreateColorMap, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Reached through the plane submenu; sends SubSamplePlane with no payload.
        /// </summary>
        private void SubSamplePlane(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SubSamplePlane, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Sends SetInSpaceOrientation with a List&lt;object&gt; holding the single value Internal.
        /// The menu shows this only when the model reports External, so each click flips the
        /// current orientation.
        /// </summary>
        private void SetInternal(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SetInSpaceOrientation, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, new List<object>(1) { FeatureInSpaceOrientation.Internal }));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Counterpart of SetInternal, carrying External. It is offered when the model's
        /// orientation is anything other than External.
        /// </summary>
        private void SetExternal(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SetInSpaceOrientation, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, new List<object>(1) { FeatureInSpaceOrientation.External }));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Offered only for features whose model object implements ICircularObject; the request
        /// carries no tolerance value.
        /// </summary>
        private void SetDiameterTolerance(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SetDiameterTolerance, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Offered only while the box label is collapsed. Once the label is shown, the menu
        /// switches to the edit and remove items.
        /// </summary>
        private void SetAsDatum(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.SetAsDatum, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Offered with RemoveDatum when the box label is visible; the request carries only the
        /// names.
        /// </summary>
        private void EditDatum(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.EditDatum, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }

        private void RemoveDatum(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.RemoveDatum, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        /// <summary>
        /// Protected, unlike the other handlers here. It sends FeatureProperties for this node with
        /// no payload.
        /// </summary>
        protected void ShowFeatureProperties(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.FeatureProperties, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// The payload is a one-element list of this node's display name rather than its internal
        /// name.
        /// </summary>
        private void OfflinePathGeneration_Click(object sender, System.Windows.RoutedEventArgs e)
        {
            try
            {
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                ClickEventIdentifier.GenerateOfflinePath, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, new List<string> { this.TreeNodeDetails.DisplayName }));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }

        /// <summary>
        /// Treats Nominal and CADAutoExtracted alike as the nominal side. If more than one such
        /// node is selected, the last one drained wins. Measured display names are collected, and
        /// any other type is dropped. For a selection N1, M1, M2, the request is
        /// LinkNominalMeasuredMultiSelect with "N1", "N1", ["M1", "M2"].
        /// </summary>
        private void LinkMeasuredToNominalSelected_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selectedChildren = new List<string>();
                string nominalNodeDisplayName = string.Empty;
                while (TreeViewModel.SelectedNodes.Count > 0)
                {
                    TreeNode childTreeNode = TreeViewModel.SelectedNodes.First();
                    var type = childTreeNode.TreeNodeDetails.FeatureNominalType;
                    if (type == FeatureNominalType.Nominal || type == FeatureNominalType.CADAutoExtracted)
                    {
                        nominalNodeDisplayName = childTreeNode.TreeNodeDetails.DisplayName;
                    }
                    else if (type == FeatureNominalType.Measured)
                    {
                        selectedChildren.Add(childTreeNode.TreeNodeDetails.DisplayName);
                    }
                    TreeViewModel.SelectedNodes.Remove(childTreeNode);
                }
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, ClickEventIdentifier.LinkNominalMeasuredMultiSelect, nominalNodeDisplayName, nominalNodeDisplayName, selectedChildren));
                TreeViewModel.ClearSelectedItems();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }
        /// <summary>
        /// Offered only for childless measured leaves that are not linked under a nominal. The
        /// payload is a one-element list of this node's display name.
        /// </summary>
        private void MirrorData_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                List<string> selected = new List<string>() { this.TreeNodeDetails.DisplayName };
                TreeViewModel.TreeNodeRightClickHandle(new TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType,
                    ClickEventIdentifier.MirrorDataAlongPlane, this.TreeNodeDetails.InternalName,
                    this.TreeNodeDetails.DisplayName, selected));
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            e.Handled = true;
        }
        #endregion
    }
}
