/*
 * Connects a WPF tree view to the script model held by the main window. The constructor stores the
 * model and registers itself with it. It then builds one parent node per script line into
 * SelectedNodes, and only after that subscribes to that collection's change event. Failures in
 * each step are logged and swallowed rather than thrown. FileNode is a plain holder for a name, a
 * parent name and a node type.
 */
using API;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Threading;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using NodeType = API.Globals.NodeType;

namespace MeasurePro.ViewModels
{
    public class ScriptViewModel : TreeNode
    {
        private Dictionary<string, Groups> groups_;
        private MainWindowM mainwindow_m_;
        private int group_counter_;
        private string current_group_name_;

        public TreeView TreeViewRoot { get; private set; }
        public TreeNode Root { get; private set; } // root is "this"

        public ScriptHandle _treeModel;

        public double CurrentFilterSelectedMinValue { get; private set; } = 0;
        public double CurrentFilterSelectedMaxValue { get; private set; } = 0;
        public List<TreeNode> MultiSelect { get; set; }
        private TreeNode PointCloudFilterOptionOpenedNode { get; set; }
        public ObservableCollection<TreeNode> SelectedNodes { get; set; }
        private String DoubleClickedNodeInternalName = "";
        private String PCDisplayNameOfCurrentFilterDialog = "";

        public ScriptViewModel(MainWindowM mainwindow_m, TreeView itemTreeView) :
            base("ScriptHandle", NodeType.Group, true)
        {
            try
            {
                // Root must be set before Initialization runs, because each node created there
                // receives Root as its parent.
                Root = this;
                this.mainwindow_m_ = mainwindow_m;
                // This has to happen before Initialization, which reads ScriptLines from
                // _treeModel.
                SetTreeModel(mainwindow_m_.ScriptHandle);
                this.current_group_name_ = "";
                this.TreeViewRoot = itemTreeView;

                this.group_counter_ = 1;
                this.groups_ = new Dictionary<string, Groups>();
                this.MultiSelect = new List<TreeNode>();

                this.SelectedNodes = new ObservableCollection<TreeNode>();
                

                // The handler is attached after Initialization, so adding the initial nodes raises
                // no handled event.
                Initialization();
                SelectedNodes.CollectionChanged += SelectedNodes_CollectionChanged;


            }
            catch (Exception e)
            {
                // Because the exception is swallowed, a throw part-way through (for example a null
                // mainwindow_m at SetTreeModel) can leave groups_, MultiSelect and SelectedNodes
                // null.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Returns 0 on success and -1 if storing or registering the model throws; on -1,
        /// _treeModel may still hold the new model.
        /// </summary>
        public int SetTreeModel(ScriptHandle tree_model)
        {
            try
            {
                _treeModel = tree_model;
                _treeModel.SetTreeViewModel(this);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
            return 0;
        }

        private void Initialization()
        {
            try
            {
                // One node per script line: three lines give three nodes in SelectedNodes, and an
                // empty ScriptLines leaves it empty. Nodes added before an exception stay in the
                // collection.
                foreach (ScriptItemNew item in _treeModel.ScriptLines)
                {
                    TreeNode node = new TreeNode(item.Name, Root, NodeType.ScriptParentNode);                    
                    SelectedNodes.Add(node);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void SelectedNodes_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            try
            {
                int count = SelectedNodes.Count;
                String test = count.ToString();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Static, so one event is shared by every instance; it starts unsignalled.
        /// </summary>
        private static ManualResetEvent FilterValueChangedEvent = new ManualResetEvent(false);
        private Thread FilterThread;


    }

    public class FileNode
    {
        public string name, parentName;
        public NodeType type;

        public FileNode() { }
        /// <summary>
        /// Each field is copied straight from its argument; the parameterless constructor leaves
        /// both names null and type at its default.
        /// </summary>
        public FileNode(string name_, string parentName_, NodeType type_)
        {
            try
            {
                name = name_;
                parentName = parentName_;
                type = type_;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
