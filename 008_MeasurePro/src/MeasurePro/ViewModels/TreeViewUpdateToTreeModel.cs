/*
 * Carries one TreeNodeToTreemodelOperationHandle value, set by the constructor and kept in a
 * public field that callers can still reassign.
 */
namespace MeasurePro.ViewModels
{
    public class TreeViewUpdateToTreeModel
    {
        public API.Globals.TreeNodeToTreemodelOperationHandle TreeNodeToTreemodelOperationHandle;
        public TreeViewUpdateToTreeModel(API.Globals.TreeNodeToTreemodelOperationHandle treeNodeToTreemodelOperationHandle)
        {
            this.TreeNodeToTreemodelOperationHandle = treeNodeToTreemodelOperationHandle;
        }
    }
}
