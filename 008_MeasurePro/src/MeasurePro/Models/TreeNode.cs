/*
 * Models one node of a WPF tree view as a TreeViewItem that carries a TreeNodeDetails record, a
 * hand-kept parent link and a header built from TreeNodeUIElements. Two static lists, shared by
 * every instance in the process, act as a registry of names already handed out. Constructors and
 * rename methods pass a requested name through GenerateUniqueName against the matching list and
 * then append the result, while RemoveChild, ClearItems and ClearAllGeneratedNames take names back
 * out. Root nodes and node types whose enum name contains "Parent" keep their names as given. The
 * other methods link children, walk the tree up or down, and switch the node's visible, active,
 * selected and expanded state. Every method catches and logs its own exceptions, then returns a
 * fallback (-1, null, false, an empty list or whatever it had built so far) instead of throwing.
 */
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

#pragma warning disable CA1416 // This call site is reachable on all platforms. 'TreeView' is unsupported on: 'ios' 14.0 and later

namespace MeasurePro.Models
{
    /// <summary>
    /// A tree node that is also its own WPF container. For MessagePack only the details record (key
    /// 0) and the parent link (key 1) are keyed, so a node's Items are not part of that payload.
    /// </summary>
    [Serializable]

    [MessagePack.MessagePackObject(false)]
    public class TreeNode : TreeViewItem
    {
       

        /// <summary>
        /// Holds the node type, display and internal names, state flags and UI elements. It is
        /// created inline, before any constructor body runs, so constructors can write into it
        /// straight away.
        /// </summary>
        [MessagePack.Key(0)]
        public API.Globals.TreeNodeDetails TreeNodeDetails { get; set; } = new API.Globals.TreeNodeDetails();
        /// <summary>
        /// Static registry of internal names shared by all nodes of all trees. GenerateUniqueName
        /// matches entries case-insensitively, but the Contains, Remove, RemoveAll and Except calls
        /// in this class are case-sensitive, so "Probe" and "PROBE" count as the same name when
        /// generating and as different ones when removing.
        /// </summary>
        public static List<string> GeneratedInternalNames { get; set; } = new List<string>();
        /// <summary>
        /// Static registry of display names. Root and Parent-type names are appended unchanged, so
        /// this list can hold the same string more than once.
        /// </summary>
        public static List<string> GeneratedDisplayNames { get; set; } = new List<string>();
        /// <summary>
        /// Kept by hand and separate from the WPF logical parent. AddChild sets it together with
        /// Items, while InternalSetParent and InternalDetach change only this link and never touch
        /// any Items collection.
        /// </summary>
        [MessagePack.Key(1)]
        public TreeNode ParentNode { get; set; }

        /// <summary>
        /// Builds a node of type None with no names. Nothing is added to either registry and
        /// SetImageAndLabel is never called, so Header stays unset. The UI elements are still built
        /// for NodeType.Root with a Measured nominal type.
        /// </summary>
        public TreeNode()
        {
            try
            {
                ParentNode = null;
                this.TreeNodeDetails.NodeType = API.Globals.NodeType.None;
                this.Foreground = Brushes.Black;
                this.TreeNodeDetails.IsNodeEnabled = true;
                this.AllowDrop = true;
               
                TreeNodeDetails.TreeNodeUIElements = new TreeNodeUIElements(NodeType.Root, FeatureNominalType.Measured);
                this.IsExpanded = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a named child node. The steps run in this order because SetDisplayName reads
        /// IsRootNode and writes into TreeNodeUIElements, so both must already be set.
        /// </summary>
        public TreeNode(string display_name, TreeNode parent_root, NodeType node_type)
        {
            try
            {
                this.TreeNodeDetails.NodeType = node_type;
                ParentNode = parent_root;
                // Must come before SetDisplayName, because IsRootNode decides whether the display
                // name is made unique.
                if (this.TreeNodeDetails.NodeType == NodeType.Root)
                {
                    this.TreeNodeDetails.IsRootNode = true;
                }
                // SetImageAndLabel writes the display name into these elements and puts their
                // StackPanel into Header. If the elements did not exist yet, that step would fail
                // and only be logged, leaving the node without a header.
                TreeNodeDetails.TreeNodeUIElements = new TreeNodeUIElements(node_type, FeatureNominalType.Measured);

                SetDisplayName(display_name);
                // The internal name starts from the final display name, not the raw argument.
                // Example: if "Plane" is already a display name, the display name becomes
                // "Plane-1", and "Plane-1" is then checked against the internal registry.
                SetInternalIdName(this.TreeNodeDetails.DisplayName);
                this.Foreground = Brushes.Black;
                this.TreeNodeDetails.IsNodeEnabled = true;
                this.AllowDrop = true;
                this.IsExpanded = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Builds a node without names. DisplayName and InternalName keep whatever TreeNodeDetails
        /// defaults to, nothing is registered, and Header is not set.
        /// </summary>
        public TreeNode(TreeNode parent_root, NodeType node_type)
        {
            try
            {
                this.TreeNodeDetails.NodeType = node_type;
                ParentNode = parent_root;
                if (this.TreeNodeDetails.NodeType == NodeType.Root)
                {
                    this.TreeNodeDetails.IsRootNode = true;
                }
                TreeNodeDetails.TreeNodeUIElements = new TreeNodeUIElements(node_type, FeatureNominalType.Measured);
                
                this.Foreground = Brushes.Black;
                this.TreeNodeDetails.IsNodeEnabled = true;
                this.AllowDrop = true;
                this.IsExpanded = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The internal name is produced exactly as in the three-argument constructor: it is
        /// generated from the display name that SetDisplayName has just chosen.
        /// </summary>
        public TreeNode(string display_name, string internal_name, TreeNode parent_root, NodeType node_type)
        {
            try
            {
                this.TreeNodeDetails.NodeType = node_type;
                ParentNode = parent_root;
                if (this.TreeNodeDetails.NodeType == NodeType.Root)
                {
                    this.TreeNodeDetails.IsRootNode = true;
                }
                TreeNodeDetails.TreeNodeUIElements = new TreeNodeUIElements(node_type, FeatureNominalType.Measured);

                this.SetDisplayName(display_name);
                this.SetInternalIdName(this.TreeNodeDetails.DisplayName);
                this.Foreground = Brushes.Black;
                this.TreeNodeDetails.IsNodeEnabled = true;
                this.AllowDrop = true;
                this.IsExpanded = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// IsRootNode comes from the flag, not from the node type, and ParentNode is always null. A
        /// node built with root_node true and a non-Root type keeps its display name as given, but
        /// GetRootNode does not recognise it as a root because that method checks NodeType.
        /// </summary>
        public TreeNode(string display_name, NodeType node_type, bool root_node)
        {
            try
            {
                this.TreeNodeDetails.NodeType = node_type;
                this.TreeNodeDetails.IsRootNode = root_node;
                TreeNodeDetails.TreeNodeUIElements = new TreeNodeUIElements(node_type, FeatureNominalType.Measured);

                this.SetDisplayName(display_name);
                this.SetInternalIdName(this.TreeNodeDetails.DisplayName);
                this.TreeNodeDetails.NodeType = node_type;
                ParentNode = null;
                this.Foreground = Brushes.Black;
                this.TreeNodeDetails.IsNodeEnabled = true;
                this.AllowDrop = true;
                this.IsExpanded = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Takes names out of both static registries, whichever node the call is made on.
        /// </summary>
        public void ClearAllGeneratedNames(List<string> names_to_clear)
        {
            try
            {
                // A null or empty list leaves both registries unchanged.
                if (names_to_clear == null || names_to_clear.Count < 1)
                {
                    return;
                }

                // RemoveAll drops every exact, case-sensitive copy. The same list is applied to
                // both registries, so a string present in both is removed from both.
                GeneratedInternalNames.RemoveAll(item => names_to_clear.Contains(item));
                GeneratedDisplayNames.RemoveAll(item => names_to_clear.Contains(item));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Generates a unique internal name from the given text and registers it straight away, so
        /// the next node asking for the same text gets a suffixed name.
        /// </summary>
        private void SetInternalIdName(string display_name)
        {
            try
            {
                this.TreeNodeDetails.InternalName = GenerateUniqueName(display_name, GeneratedInternalNames);
                GeneratedInternalNames.Add(this.TreeNodeDetails.InternalName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reuses a stored internal name only if that exact string is not already registered. If it
        /// is taken, InternalName is left unchanged. In neither case is the name added to the
        /// registry.
        /// </summary>
        private void SetInternalIdNameFromProject(string internal_name)
        {
            try
            {
                if (!GeneratedInternalNames.Contains(internal_name))
                {
                    this.TreeNodeDetails.InternalName = internal_name;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Sets and registers the display name, then refreshes the header.
        /// </summary>
        public void SetDisplayName(string display_name)
        {
            try
            {
                //not making unique for the root and parent nodes
                if (this.TreeNodeDetails.IsRootNode || this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    // Root and Parent-type names are kept exactly as passed, even when another
                    // node already uses them.
                    this.TreeNodeDetails.DisplayName = display_name;
                }
                else
                {
                    // Example: with "Circle" and "Circle-1" already registered, a request for
                    // "Circle" yields "Circle-2".
                    this.TreeNodeDetails.DisplayName = GenerateUniqueName(display_name, GeneratedDisplayNames);
                }

                // Runs in both branches, so a kept root or Parent-type name is appended even if it
                // is already in the list. Later GenerateUniqueName calls will still avoid it.
                GeneratedDisplayNames.Add(this.TreeNodeDetails.DisplayName);
                // Must follow the assignment, because the header is rebuilt from the current
                // DisplayName.
                SetImageAndLabel();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Changes the label only. Neither registry is touched, so the old display name stays
        /// registered and the new one is not added.
        /// </summary>
        public void SetNonUniqueName(string display_name)
        {
            try
            {
                this.TreeNodeDetails.DisplayName = display_name;
                SetImageAndLabel();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Renames a node and keeps both registries in step, using one of three rules picked by
        /// node type.
        /// </summary>
        public void UpdateDisplayName(string displayName)
        {
            try
            {
                if (this.TreeNodeDetails.NodeType == NodeType.Group || this.TreeNodeDetails.NodeType.ToString().Contains("Parent"))
                {
                    // The old names are removed before generating, so renaming to the current name
                    // keeps it: "Group-1" renamed to "Group-1" stays "Group-1" rather than
                    // becoming "Group-2". List.Remove drops only the first matching entry.
                    GeneratedDisplayNames.Remove(this.TreeNodeDetails.DisplayName);
                    GeneratedInternalNames.Remove(this.TreeNodeDetails.InternalName);

                    // Group and Parent-type nodes get one shared value for both names. Its
                    // uniqueness is checked only against the display registry before it is added
                    // to the internal one.
                    this.TreeNodeDetails.InternalName = this.TreeNodeDetails.DisplayName = GenerateUniqueName(displayName, GeneratedDisplayNames);
                    GeneratedInternalNames.Add(this.TreeNodeDetails.InternalName);
                }
                // the root node names are not made unique
                else if(this.TreeNodeDetails.IsRootNode)
                {
                    // Root names are set without any uniqueness check. The old names are not
                    // removed and the internal name is not registered; only the display name is
                    // appended further below.
                    this.TreeNodeDetails.InternalName = this.TreeNodeDetails.DisplayName = displayName;
                }
                else
                {
                    GeneratedDisplayNames.Remove(this.TreeNodeDetails.DisplayName);
                    GeneratedInternalNames.Remove(this.TreeNodeDetails.InternalName);

                    // The two names are generated separately and can differ. Example: if "Hole" is
                    // free among display names but taken among internal names, the display name is
                    // "Hole" and the internal name is "Hole-1".
                    this.TreeNodeDetails.DisplayName = GenerateUniqueName(displayName, GeneratedDisplayNames);
                    this.TreeNodeDetails.InternalName = GenerateUniqueName(displayName, GeneratedInternalNames);
                    GeneratedInternalNames.Add(this.TreeNodeDetails.InternalName);
                }
                
                // Runs for all three branches, including the root branch.
                GeneratedDisplayNames.Add(this.TreeNodeDetails.DisplayName);
                // Updates the existing UI element text in place. Header is not reassigned here,
                // unlike SetImageAndLabel.
                this.TreeNodeDetails.TreeNodeUIElements.UpdateDisplayName(this.TreeNodeDetails.DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Will generate name with along with suffix
        /// Existing name = "name"
        /// After generation = "name-1"
        /// If the input name is of format name-1
        /// Newly generated name = name-2
        /// If the input name is "name-1" 
        /// and new name "name-1" also exists
        /// Newly generated name = name-2
        /// </summary>
        public string GenerateUniqueName(string name,  List<string> existing_names, string auto_name = "Default Name")
        {
            // Returns a candidate that matches no entry in existing_names, ignoring case. It never
            // adds the result to the list; callers must do that themselves.
            var new_name = "";
            try
            {
                var suffix = 0;
                var new_name_found = false;

                // An empty or null name falls back to auto_name and still goes through the
                // duplicate loop, so "Default Name" becomes "Default Name-1" if it is already
                // taken.
                if (string.IsNullOrEmpty(name))
                {
                    new_name = auto_name;
                } 
                else
                {
                    // Everything from the last dot onward is dropped and any remaining dots become
                    // hyphens. Example: "bore.v2.dxf" becomes "bore-v2" and "Part." becomes
                    // "Part". The else branch only runs when there is no dot at all.
                    int index = name.LastIndexOf(".");
                    if (index >= 0)
                    {
                        name = name.Remove(index).Replace(".", "-");
                    } else
                    {
                        name = name.Replace(".", "-");
                    }
                    
                    new_name = name;
                }

                // Each pass rescans the whole list. The loop ends once the current candidate
                // matches no entry.
                while (!new_name_found)
                {
                    bool duplicateFound = false;
                    foreach (var itm in existing_names)
                    {
                        // Uses OrdinalIgnoreCase, so "plane" counts as a duplicate of "Plane". A
                        // null existing_names makes the foreach throw, and the outer catch then
                        // returns the current candidate.
                        if (string.Equals(new_name, itm, StringComparison.OrdinalIgnoreCase))
                        {
                            duplicateFound = true;
                            break;
                        }
                    }
                    if (duplicateFound)
                    {
                        string[] resultArr;
                        resultArr = new_name.Split('-');
                        // A name with no hyphen gets "-1" appended, since suffix starts at 0 and
                        // is pre-incremented.
                        if (resultArr.Count() == 1)
                        {
                            new_name = new_name + "-" + ++suffix;
                        }
                        if (resultArr.Count() > 1)
                        {
                            var fileNameAfterSplit = new_name.LastIndexOf('-');
                            if (fileNameAfterSplit != -1)
                            {
                                var oldSuffixValue = new_name.Substring((fileNameAfterSplit + 1));
                                bool hasNumericSuffix = false;
                                try
                                {
                                    // TryParse writes suffix even when it fails, resetting it to
                                    // 0. A non-numeric tail therefore gets "-1" appended: "a-b"
                                    // becomes "a-b-1", and on a further clash that becomes
                                    // "a-b-2".
                                    hasNumericSuffix = Int32.TryParse(oldSuffixValue, out suffix);
                                }
                                catch (Exception ex)
                                {
                                    Utilities.ErrorHandle.LogError.LogInfo(log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType), "GenerateDisplayName: Exception: " + ex.Message);
                                    Utilities.ErrorHandle.LogError.LogException(log4net.LogManager.GetLogger(System.Reflection.MethodBase.GetCurrentMethod().DeclaringType), "GenerateDisplayName: Exception: " + ex.StackTrace);
                                }
                                if (hasNumericSuffix)
                                {
                                    // A numeric tail is replaced by its increment: "name-7"
                                    // becomes "name-8". The loop then checks the new candidate
                                    // again.
                                    string newNameAfterIncrement = new_name.Substring(0, new_name.LastIndexOf('-'));
                                    new_name = newNameAfterIncrement + "-" + ++suffix;
                                }
                                else
                                {
                                    new_name = new_name + "-" + ++suffix;
                                }
                            }
                            else
                            {
                                new_name = new_name + "-" + ++suffix;
                            }
                        }
                    }
                    else
                    {
                        new_name_found = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return new_name;
        }

        /// <summary>
        /// Pushes the current display name into the UI elements and makes their StackPanel this
        /// item's Header, which is what the tree view shows for the node.
        /// </summary>
        private void SetImageAndLabel()
        {
            try
            {
                TreeNodeDetails.TreeNodeUIElements.UpdateUIElement(this.TreeNodeDetails.DisplayName);
                this.Header = TreeNodeDetails.TreeNodeUIElements.StackPanel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears only the parent link. The node stays in whatever Items collection holds it.
        /// </summary>
        internal void InternalDetach()
        {
            try
            {
                ParentNode = null;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets only the parent link. Unlike AddChild, it does not add this node to the parent's
        /// Items.
        /// </summary>
        internal void InternalSetParent(TreeNode parent)
        {
            try
            {
                this.ParentNode = parent;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns 0 on success and -1 if anything throws, including a null child. The child's
        /// names are not registered here, because they were registered when the child was
        /// constructed.
        /// </summary>
        public int AddChild(TreeNode child)
        {
            try
            {
                child.ParentNode = this;
                this.Items.Add(child);

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return -1;
        }

        //we need to remove all the removed children names from the generated list to renew the names
        public int RemoveChild(TreeNode child)
        {
            try
            {
                // Gathers the names of the child's whole subtree in pre-order, then appends the
                // child's own names.
                var internal_names_child = GetAllChildrenInternalNames(child);
                var display_names_child = GetAllChildrenDisplayNames(child);
                internal_names_child.Add(child.TreeNodeDetails.InternalName);
                display_names_child.Add(child.TreeNodeDetails.DisplayName);

                Items.Remove(child);

                child = null;

                // Except has set semantics. Every copy of each removed name is dropped, including
                // a copy held by another node with the same name elsewhere, and any remaining
                // duplicates collapse to one entry. The static properties receive new list
                // instances, so a reference to the old list taken earlier does not see the change.
                GeneratedInternalNames = GeneratedInternalNames.Except(internal_names_child).ToList();
                GeneratedDisplayNames = GeneratedDisplayNames.Except(display_names_child).ToList();

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return -1;
        }

        //we need to remove all the removed children names from the generated list to renew the names
        public int ClearItems()
        {
            try
            {
                // Only the descendants' names are released. This node's own display and internal
                // names stay registered.
                var internal_names_child = GetAllChildrenInternalNames(this);
                var display_names_child = GetAllChildrenDisplayNames(this);
                Items.Clear();

                GeneratedInternalNames = GeneratedInternalNames.Except(internal_names_child).ToList();
                GeneratedDisplayNames = GeneratedDisplayNames.Except(display_names_child).ToList();

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return -1;
        }

        /// <summary>
        /// Flips between hidden and shown. Annotation visibility always follows the enabled flag.
        /// </summary>
        public int ToggleHideShow()
        {
            try
            {
                this.TreeNodeDetails.IsNodeEnabled = !this.TreeNodeDetails.IsNodeEnabled;
                this.TreeNodeDetails.IsAnnotationVisible = this.TreeNodeDetails.IsNodeEnabled;
                if (!this.TreeNodeDetails.IsNodeEnabled)
                {
                    // Hiding needs only the node and feature types, while showing also passes the
                    // nominal type so the elements can be rebuilt for it.
                    this.TreeNodeDetails.TreeNodeUIElements.Hide(this.TreeNodeDetails.NodeType, this.TreeNodeDetails.FeatureType);
                }
                else
                {
                    this.TreeNodeDetails.TreeNodeUIElements.Show(this.TreeNodeDetails.NodeType, this.TreeNodeDetails.FeatureNominalType, this.TreeNodeDetails.FeatureType);
                }

                return 0;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return -1;
        }

        /// <summary>
        /// The UI is hidden before the flags change. If Hide throws, the flags are left as they
        /// were and -1 is returned.
        /// </summary>
        public int HideNode()
        {
            try
            {
                this.TreeNodeDetails.TreeNodeUIElements.Hide(this.TreeNodeDetails.NodeType, this.TreeNodeDetails.FeatureType);
                this.TreeNodeDetails.IsNodeEnabled = false;
                this.TreeNodeDetails.IsAnnotationVisible = false;

                return 0;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return -1;
        }

        /// <summary>
        /// Mirrors HideNode: the UI is shown first, and the flags are set only if Show succeeds.
        /// </summary>
        public int ShowNode()
        {
            try
            {
                this.TreeNodeDetails.TreeNodeUIElements.Show(this.TreeNodeDetails.NodeType, this.TreeNodeDetails.FeatureNominalType, this.TreeNodeDetails.FeatureType);
                this.TreeNodeDetails.IsNodeEnabled = true;
                this.TreeNodeDetails.IsAnnotationVisible = true;

                return 0;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return -1;
        }

        /// <summary>
        /// Only Group nodes get the visual active state changed, but the IsThisNodeActive flag is
        /// set for any node type.
        /// </summary>
        public void SetResetActiveForGroups(bool set_or_reset)
        {
            try
            {
                if (TreeNodeDetails.NodeType == NodeType.Group)
                {
                    TreeNodeDetails.TreeNodeUIElements.SetUnsetActive(set_or_reset);
                }

                this.TreeNodeDetails.IsThisNodeActive = set_or_reset;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike the group variant, this one always changes the visual active state, whatever the
        /// node type.
        /// </summary>
        public void SetResetActiveForAlignment(bool set_or_reset)
        {
            try
            {
                TreeNodeDetails.TreeNodeUIElements.SetUnsetActive(set_or_reset);
                this.TreeNodeDetails.IsThisNodeActive = set_or_reset;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void Sort()
        {
            try
            {
                // Clearing first stops repeated calls from stacking sort keys. Refresh then
                // reorders the Items view by a property named "Label", ascending.
                this.Items.SortDescriptions.Clear();
                this.Items.SortDescriptions.Add(new SortDescription("Label", ListSortDirection.Ascending));
                this.Items.Refresh();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Builds a random string from allowedChars using a cryptographic generator and registers
        /// it as an internal name. The argument checks throw inside the try block, so a bad
        /// argument is logged and an empty string is returned.
        /// </summary>
        private string RandomString(int length, string allowedChars = "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789")
        {
            var result = new StringBuilder();
            try
            {
                if (length < 0)
                {
                    throw new ArgumentOutOfRangeException("length", "length cannot be less than zero.");
                }

                if (String.IsNullOrEmpty(allowedChars))
                {
                    throw new ArgumentException("allowedChars may not be empty.");
                }

                const int byteSize = 0x100;
                // Duplicate characters are removed first, so "aab" counts as two characters. The
                // limit is 256 because a single random byte selects each character.
                var allowedCharSet = new HashSet<char>(allowedChars).ToArray();
                if (byteSize < allowedCharSet.Length)
                {
                    throw new ArgumentException(String.Format("allowedChars may contain no more than {0} characters.", byteSize));
                }

                using (var rng = System.Security.Cryptography.RandomNumberGenerator.Create())
                {
                    do
                    {
                        // Buffer storage.
                        var buf = new byte[128];
                        while (result.Length < length)
                        {

                            // Fill the buffer with random bytes.
                            rng.GetBytes(buf);

                            // Unpack random bytes into a char array.
                            // By generating the digits from a set size of 256 we will
                            // ensure an even distribution.
                            for (var i = 0; i < buf.Length && result.Length < length; i++)
                            {
                                // Rejection sampling keeps the choice even. With the default 62
                                // characters, 256 % 62 = 8, so outOfRangeStart is 248: bytes 248
                                // to 255 are skipped, and each character maps from exactly 4 of
                                // the values 0 to 247.
                                var outOfRangeStart = byteSize - (byteSize % allowedCharSet.Length);
                                if (outOfRangeStart <= buf[i])
                                {
                                    continue;
                                }

                                result.Append(allowedCharSet[buf[i] % allowedCharSet.Length]);
                            }
                        }

                        // Process result to avoid Name Conflicts.
                    } while (GeneratedInternalNames.Contains(result.ToString()));
                    // The generated string joins the internal name registry.
                    GeneratedInternalNames.Add(result.ToString());
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result.ToString();
        }

        /// <summary>
        /// Returns every TreeNode below treeNode in pre-order, with each child followed by its own
        /// descendants. Example: A holding A1, plus a sibling B, gives [A, A1, B]. treeNode itself
        /// is not included.
        /// </summary>
        public List<TreeNode> GetAllChildren(TreeNode treeNode)
        {
            ItemCollection allNodes;

            List<TreeNode> result = new List<TreeNode>();
            try
            {
                allNodes = null;
                // Items is read through MeasureProUtilities.InvokeUIAction. If the action leaves
                // allNodes null, an empty list is returned.
                MeasureProUtilities.InvokeUIAction(() => allNodes = treeNode.Items, true);
                if (allNodes != null)
                {
                    foreach (var item in allNodes)
                    {
                        // Items that are not TreeNode instances are skipped along with their
                        // subtrees.
                        TreeNode nodeItem = item as TreeNode;
                        if (nodeItem != null)
                        {
                            result.Add(nodeItem);
                            result.AddRange(GetAllChildren(nodeItem));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


            return result;
        }

        /// <summary>
        /// Same pre-order walk as the overload above, starting from this node and leaving it out of
        /// the result.
        /// </summary>
        public List<TreeNode> GetAllChildren()
        {
            ItemCollection allNodes;

            List<TreeNode> result = new List<TreeNode>();
            try
            {
                allNodes = null;
                MeasureProUtilities.InvokeUIAction(() => allNodes = this.Items, true);
                if (allNodes != null)
                {
                    foreach (var item in allNodes)
                    {
                        TreeNode nodeItem = item as TreeNode;
                        if (nodeItem != null)
                        {
                            result.Add(nodeItem);
                            result.AddRange(GetAllChildren(nodeItem));
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }


            return result;
        }

        /// <summary>
        /// Returns only the direct TreeNode children of treeNode, in Items order.
        /// </summary>
        public List<TreeNode> GetAllImmidiateChildren(TreeNode treeNode)
        {
            ItemCollection allNodes;

            List<TreeNode> result = new List<TreeNode>();
            try
            {
                allNodes = null;
                MeasureProUtilities.InvokeUIAction(() => allNodes = treeNode.Items, true);

                if (allNodes != null)
                {
                    foreach (var item in allNodes)
                    {
                        TreeNode nodeItem = item as TreeNode;
                        if (nodeItem != null)
                        {
                            result.Add(nodeItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns only this node's direct TreeNode children, in Items order.
        /// </summary>
        public List<TreeNode> GetAllImmidiateChildren()
        {
            ItemCollection allNodes;

            List<TreeNode> result = new List<TreeNode>();
            try
            {
                allNodes = null;
                MeasureProUtilities.InvokeUIAction(() => allNodes = this.Items, true);
                if (allNodes != null)
                {
                    foreach (var item in allNodes)
                    {
                        TreeNode nodeItem = item as TreeNode;
                        if (nodeItem != null)
                        {
                            result.Add(nodeItem);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns the first direct child whose display name matches exactly, or null if none does.
        /// </summary>
        public TreeNode GetChild(string displayName)
        {
            ItemCollection allNodes;

            TreeNode result = null;
            try
            {

                allNodes = null;
                MeasureProUtilities.InvokeUIAction(() => allNodes = this.Items, true);
                if (allNodes != null)
                {
                    foreach (var item in allNodes)
                    {
                        TreeNode nodeItem = item as TreeNode;
                        // The comparison is ordinal and case-sensitive, unlike GenerateUniqueName.
                        // A non-TreeNode item makes nodeItem null, the resulting exception is
                        // caught, and null is returned even if a later child would have matched.
                        if (nodeItem.TreeNodeDetails.DisplayName == displayName)
                        {
                            return nodeItem;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Pre-order list of the internal names of every TreeNode under treeNode, excluding
        /// treeNode itself. Items is read directly rather than through InvokeUIAction. RemoveChild
        /// and ClearItems use this list to release names.
        /// </summary>
        private List<string> GetAllChildrenInternalNames(TreeNode treeNode)
        {
            List<string> result = new List<string>();
            try
            {
                foreach (var item in treeNode.Items)
                {
                    TreeNode nodeItem = item as TreeNode;
                    if (nodeItem != null)
                    {
                        result.Add(nodeItem.TreeNodeDetails.InternalName);
                        result.AddRange(GetAllChildrenInternalNames(nodeItem));
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Pre-order list of the display names of every TreeNode under treeNode, built the same way
        /// as the internal-name list.
        /// </summary>
        private List<string> GetAllChildrenDisplayNames(TreeNode treeNode)
        {
            List<string> result = new List<string>();
            try
            {
                foreach (var item in treeNode.Items)
                {
                    TreeNode nodeItem = item as TreeNode;
                    if (nodeItem != null)
                    {
                        result.Add(nodeItem.TreeNodeDetails.DisplayName);
                        result.AddRange(GetAllChildrenDisplayNames(nodeItem));
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Follows ParentNode links from treeNode upward, nearest first. Example: C under B under A
        /// gives [B, A]. treeNode itself is not included.
        /// </summary>
        public List<TreeNode> GetParentNodes(TreeNode treeNode)
        {
            List<TreeNode> result = new List<TreeNode>();
            try
            {
                var tempNode = treeNode.ParentNode;
                if (tempNode != null)
                {
                    result.Add(tempNode);
                    result.AddRange(GetParentNodes(tempNode));
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Depth-first search of this node's subtree for the same instance, by reference. It
        /// returns null when the node is not found, and also when treeNode is this node itself,
        /// since only descendants are searched.
        /// </summary>
        public TreeNode GetNode(TreeNode treeNode)
        {
            TreeNode result = null;
            try
            {
                foreach (var item in this.Items)
                {
                    TreeNode nodeItem = item as TreeNode;
                    if (nodeItem != null)
                    {
                        if (nodeItem != treeNode)
                        {
                            var found = nodeItem.GetNode(treeNode);
                            if (found != null)
                            {
                                return found;
                            }
                        }
                        else if (nodeItem == treeNode)
                        {
                            return nodeItem;
                        }
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns the details record of every TreeNode under treeNode in pre-order. The records
        /// are the nodes' own instances, so changing them changes the nodes.
        /// </summary>
        public List<TreeNodeDetails> GetAllChildrenNodeDetails(TreeNode treeNode)
        {
            List<TreeNodeDetails> result = new List<TreeNodeDetails>();
            try
            {
                foreach (var item in treeNode.Items)
                {
                    TreeNode nodeItem = item as TreeNode;
                    if (nodeItem != null)
                    {
                        result.Add(nodeItem.TreeNodeDetails);
                        result.AddRange(GetAllChildrenNodeDetails(nodeItem));
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return result;
        }
        /// <summary>
        /// Checks direct children only, by exact display name. A non-TreeNode item makes the cast
        /// throw, which is caught and reported as false.
        /// </summary>
        public bool ContainsChild(string childName)
        {
            try
            {
                foreach (var child in this.Items)
                {
                    if (((TreeNode)child).TreeNodeDetails.DisplayName == childName)
                    {
                        return true;
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;
        }

        /// <summary>
        /// Marks selection by painting the header panel light blue, or transparent when selection
        /// is cleared. A new brush is created on every call.
        /// </summary>
        public void SetUnSetSelected(bool setUnsetSelection)
        {
            try
            {   
                if (setUnsetSelection)
                {
                    this.TreeNodeDetails.TreeNodeUIElements.StackPanel.Background = new SolidColorBrush() { Color = Colors.LightBlue };
                }
                else
                {
                    this.TreeNodeDetails.TreeNodeUIElements.StackPanel.Background = new SolidColorBrush() { Color = Colors.Transparent };
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// ExpandSubtree expands a container and everything below it, then IsCollapsed records the
        /// expanded state.
        /// </summary>
        public void ExpandAll()
        {
            try
            {

                foreach (var nodeItem in this.GetAllChildren(this))
                {
                    // ContainerFromItem returns null for items that this node's generator has no
                    // container for, and those items are skipped.
                    var tvi = this.ItemContainerGenerator.ContainerFromItem(nodeItem) as TreeViewItem;
                    if (tvi != null)
                        tvi.ExpandSubtree();
                }
                // Only the flag changes here. This node's own IsExpanded is left as it was.
                this.TreeNodeDetails.IsCollapsed = false;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Collapses every descendant container that this node's generator can return, then records
        /// IsCollapsed.
        /// </summary>
        public void CollapseAll()
        {

            try
            {

                foreach (var nodeItem in this.GetAllChildren(this))
                {
                    var tvi = this.ItemContainerGenerator.ContainerFromItem(nodeItem) as TreeViewItem;
                    if (tvi != null)
                        tvi.IsExpanded = false;
                }
                // This node's own IsExpanded is not changed. Only the stored flag says the node is
                // collapsed.
                this.TreeNodeDetails.IsCollapsed = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Rebuilds the node's icon from its node type, nominal type and feature type. Call it
        /// after FeatureNominalType or FeatureType changes so the icon matches.
        /// </summary>
        public void UpdateImageAfterNominalMeasuredTypeChange()
        {
            try
            {
                this.TreeNodeDetails.TreeNodeUIElements.UpdateUIElement(this.TreeNodeDetails.NodeType, this.TreeNodeDetails.FeatureNominalType, this.TreeNodeDetails.FeatureType);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns the root node 
        /// </summary>
        public TreeNode GetRootNode()
        {
            try
            {
                TreeNode result = this;
                // Root status is judged by NodeType alone, not by the IsRootNode flag.
                if (TreeNodeDetails.NodeType == NodeType.Root)
                {
                    return result;
                }

                while (result != null)
                {
                    result = result.ParentNode;
                    // If the ParentNode chain ends before a Root-type node is found, result
                    // becomes null and this access throws. The exception is caught and null is
                    // returned.
                    if (result.TreeNodeDetails.NodeType == NodeType.Root)
                    {
                        return result;
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return null;
        }
       
    }
}
#pragma warning restore CA1416 // This call site is reachable on all platforms. 'TreeView' is unsupported on: 'ios' 14.0 and later
