/*
 * Tree node for color map entries in a WPF tree, serving both as the section root
 * (ColorMapParentNode) and as the leaves it creates through CreateNew (ColorMapLeafNode). The
 * mouse and keyboard handlers first confirm that the event belongs to this item, then choose
 * behaviour by selection count and node type. With several nodes selected, the menu offers Delete
 * Selected and Group Selected. An enabled parent offers Clear All, and a leaf offers Show/Hide,
 * Delete and Rename. Most members catch exceptions and log the message and stack trace instead of
 * rethrowing, so a failure leaves a partial or empty result rather than propagating.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using LogError = MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.ViewModels
{
	[Serializable]
	public class ColorMapNode : AbstractTreeNodeNew
	{
		/// <summary>
		/// Set from the display name given to any constructor, and replaced by
		/// SetDisplayNamePrefix.
		/// </summary>
		private string displayNamePrefix;

		/// <summary>
		/// This constructor fixes the type to ColorMapParentNode, so it builds the section root;
		/// leaves come from CreateNew through the four-argument constructor.
		/// </summary>
		public ColorMapNode(string displayName, TreeNode parentNode) : base(displayName, parentNode, API.Globals.NodeType.ColorMapParentNode)
		{
			try
			{
				displayNamePrefix = displayName;
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public ColorMapNode(string displayName, TreeNode parentNode, API.Globals.NodeType nodeType) : base(displayName, parentNode, nodeType)
		{
			try
			{
                displayNamePrefix = displayName;
            }
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public ColorMapNode(string displayName, string internalName, TreeNode parentNode, API.Globals.NodeType nodeType) : base(displayName, internalName, parentNode, nodeType)
		{
			try
			{
                displayNamePrefix = displayName;
            }
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		/// <summary>
		/// Menu for a single leaf node.
		/// </summary>
		protected override ContextMenu PopulateContextMenu()
		{
			ContextMenu contextMenu = new ContextMenu();
			try
			{
				MenuItem showMenu = new MenuItem
				{
					Header = MeasurePro.Properties.Resources.Show
				};
				// The label and its handler are chosen together: a disabled node gets Show wired
				// to Show, and an enabled node has the header overwritten to Hide and is wired to
				// Hide.
				if (!this.TreeNodeDetails.IsNodeEnabled)
				{
					showMenu.Click += Show;
				}
				else
				{
					showMenu.Header = MeasurePro.Properties.Resources.Hide;
					showMenu.Click += Hide;
				}

				MenuItem deleteMenu = new MenuItem
				{
					Header = MeasurePro.Properties.Resources.Delete
				};
				deleteMenu.Click += DeleteNodeClick;
				MenuItem renameMenu = new MenuItem()
				{
					Header = MeasurePro.Properties.Resources.Rename
				};
				renameMenu.Click += RenameCurrentNode;

				contextMenu.Items.Add(showMenu);
				contextMenu.Items.Add(deleteMenu);
				contextMenu.Items.Add(renameMenu);
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			// The items are only added after all three are built, so an exception before the adds
			// returns an empty menu.
			return contextMenu;
		}

		protected override ContextMenu PopulateContextMenuForSection()
		{
			ContextMenu contextMenu = new ContextMenu();
			try
			{
				// A disabled parent gets an empty ContextMenu, so no Clear All is offered.
				if (this.TreeNodeDetails.IsNodeEnabled)
				{
					MenuItem clearAllMenu = new MenuItem
					{
						Header = MeasurePro.Properties.Resources.ClearAll
					};
					clearAllMenu.Click += ClearAllNodes;
					contextMenu.Items.Add(clearAllMenu);
				}
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return contextMenu;
		}

			/// <summary>
			/// Used whenever more than one node is selected, whatever this node's type.
			/// </summary>
			public override ContextMenu PopulateContextMenuForSelected()
			{
				ContextMenu contextMenu = new ContextMenu();
				try
				{
					MenuItem deleteSelectedMenu = new MenuItem
					{
						Header = MeasurePro.Properties.Resources.TreeDeleteSelected
					};
					deleteSelectedMenu.Click += DeleteSelected;
					MenuItem groupSelectedMenu = new MenuItem
					{
						Header = MeasurePro.Properties.Resources.TreeGroupSelected
					};
					groupSelectedMenu.Click += GroupSelected;
					contextMenu.Items.Add(deleteSelectedMenu);
					contextMenu.Items.Add(groupSelectedMenu);
				}
				catch(Exception ex)
				{
					LogError.logger.Error("Exception Message: " + ex.Message);
					LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				}
				return contextMenu;
			}

		protected override void SetDisplayNamePrefix(string prefix)
		{
			displayNamePrefix = prefix;
		}

		/// <summary>
		/// Builds a ColorMapLeafNode with this node as its parent and adds it to Items. It returns
		/// the InternalName the base constructor assigned from internalName, or an empty string if
		/// construction or adding throws.
		/// </summary>
		public override string CreateNew(string display_name, string internalName = "")
		{
			string new_node_name = string.Empty;
			try
			{
				ColorMapNode node = new ColorMapNode(display_name, internalName, this, API.Globals.NodeType.ColorMapLeafNode);
				this.Items.Add(node);
				new_node_name = node.TreeNodeDetails.InternalName;
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return new_node_name;
		}

		protected override void OnMouseRightButtonUp(MouseButtonEventArgs e)
		{
			try
			{
				// Routed mouse events bubble up through ancestor tree items; this comparison lets
				// only the item found from the event source react, so a parent does not rebuild
				// its menu for a click on a child.
				if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
				{
					return;
				}
				// Multi-selection wins over node type: right-clicking the parent while two leaves
				// are selected still gives Delete Selected/Group Selected. Any other node type
				// leaves ContextMenu as it was.
				if (TreeViewModel.SelectedNodes.Count > 1)
				{
					ContextMenu = PopulateContextMenuForSelected();
				}
				else if (this.TreeNodeDetails.NodeType == API.Globals.NodeType.ColorMapParentNode)
				{
					ContextMenu = PopulateContextMenuForSection();
				}
				else if (this.TreeNodeDetails.NodeType == API.Globals.NodeType.ColorMapLeafNode)
				{
					ContextMenu = PopulateContextMenu();
				}
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			try
			{
				if (TreeHelperClass.VisualUpwardSearchTreeViewItem(e.Source as DependencyObject) != this)
				{
					return;
				}
				// F2 renames only enabled nodes; a disabled node leaves the key unhandled.
				if (e.Key == Key.F2)
				{
					if (!this.TreeNodeDetails.IsNodeEnabled)
					{
						return;
					}
					RenameCurrentNode(this, e);
					e.Handled = true;
				}
				else if (e.Key == Key.Delete && Keyboard.Modifiers.HasFlag(ModifierKeys.Shift))
				{
					// Shift+Delete with several nodes selected deletes them all; otherwise the
					// choice depends on this node's type.
					if (TreeViewModel.SelectedNodes.Count > 1)
					{
						DeleteSelected(this, e);
						e.Handled = true;
						return;
					}
					// Matches on the enum name's text, so ColorMapParentNode clears its children
					// while ColorMapLeafNode deletes itself.
					if (this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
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
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		protected override void OnMouseLeftButtonDown(MouseButtonEventArgs e)
		{
			try
			{
				// Only adds logging around the base behaviour.
				base.OnMouseLeftButtonDown(e);
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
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
				// Double-clicking the parent toggles between ExpandAll and CollapseAll based on
				// IsCollapsed. A disabled leaf does nothing.
				if (this.TreeNodeDetails.NodeType == API.Globals.NodeType.ColorMapParentNode)
				{
					if (this.TreeNodeDetails.IsCollapsed)
					{
						ExpandAll();
					}
					else
					{
						CollapseAll();
					}
				}
				else if (this.TreeNodeDetails.IsNodeEnabled)
				{
					// Handled is set before forwarding, so the double-click stops routing. The
					// request passes this leaf's type, internal name and display name with
					// DisplayDimensionDetails to TreeViewModel.
					e.Handled = true;
					TreeViewModel.TreeNodeRightClickHandle(new API.Globals.TreeNodeToTreemodelOperationHandle(this.TreeNodeDetails.NodeType, API.Globals.ClickEventIdentifier.DisplayDimensionDetails, this.TreeNodeDetails.InternalName, this.TreeNodeDetails.DisplayName, null));
				}
			}
			catch(Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
	}
}
