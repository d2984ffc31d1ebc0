using System;
using System.Collections.Generic;

namespace API.Globals
{
    /// <summary>
    /// This class maintains the tree structure for a group of internal and display names for any given types of node
    /// Group name can be Measurements or CoordinateSystem 
    /// </summary>
    [Serializable]
    public class TreeStructForProject
    {
        /// <summary>
        /// These are the internal names for any specific group name
        /// </summary>
        public Dictionary<NodeType, List<string>> InternalNames { get; set; }
        /// <summary>
        /// These are the display names for the same 
        /// </summary>
        public Dictionary<NodeType, List<string>> DisplayNames { get; set; }
        /// <summary>
        /// The group name can be measurements, CoordinateSystem
        /// </summary>
        public string GroupName { get; set; }
        /// <summary>
        /// Just a constructor
        /// </summary>
        /// <param name="GroupName"></param>
        public TreeStructForProject(string GroupName)
        {
            // Both dictionaries start empty, never null, so callers can add entries for a NodeType
            // right away.
            this.GroupName = GroupName;
            InternalNames = new Dictionary<NodeType, List<string>>();
            DisplayNames = new Dictionary<NodeType, List<string>>();
        }
        /// <summary>
        /// Another constructor
        /// </summary>
        /// <param name="GroupName"></param>
        /// <param name="InternalName"></param>
        /// <param name="DisplayName"></param>
        public TreeStructForProject(string GroupName, Dictionary<NodeType, List<string>> InternalName, Dictionary<NodeType, List<string>> DisplayName)
        {
            // The given dictionaries are stored by reference, not copied. Changes made by the
            // caller show up here, and a null argument leaves the property null.
            this.GroupName = GroupName;
            InternalNames = InternalName;
            DisplayNames = DisplayName;
        }
    }   //class

}   //namespace
