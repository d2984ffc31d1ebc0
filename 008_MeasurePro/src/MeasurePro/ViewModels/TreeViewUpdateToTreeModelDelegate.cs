/*
 * Delegate type for handlers that receive a TreeViewUpdateToTreeModel argument and return nothing.
 */
namespace MeasurePro.ViewModels
{
    public delegate void TreeViewUpdateToTreeModelDelegate(TreeViewUpdateToTreeModel e);
}
