/*
 * Walks up the WPF visual tree with VisualTreeHelper.GetParent to find the nearest enclosing
 * TreeViewItem or TreeNode. The methods share no state, and each catches any exception, logs its
 * message and stack trace, then returns null.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace MeasurePro.ViewModels
{
    public static class TreeHelperClass
    {
        /// <summary>
        /// 获取树节点项
        /// </summary>
        public static TreeNode VisualUpwardSearchTreeViewItem(DependencyObject source)
        {
            try
            {
                // Stops at the first TreeViewItem, which may be source itself; reaching the root
                // leaves source null.
                while (source != null && !(source is TreeViewItem))
                    source = VisualTreeHelper.GetParent(source);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                // Null from a failed walk looks the same to callers as finding no match.
                return null;
            }

            // A TreeViewItem that is not a TreeNode also yields null.
            return (source as TreeViewItem) as TreeNode;
        }

        public static TreeNode VisualUpwardSearchTreeNode(DependencyObject source)
        {
            try
            {
                // Matches TreeNode directly, so TreeViewItems that are not TreeNodes are passed
                // over.
                while (source != null && !(source is TreeNode))
                    source = VisualTreeHelper.GetParent(source);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                return null;
            }

            return source as TreeNode;
        }

        /// <summary>
        /// An argument typed as TreeNode binds to this overload, since its parameter type matches
        /// exactly.
        /// </summary>
        public static TreeNode VisualUpwardSearchTreeNode(TreeNode source)
        {
            try
            {
                while (source != null && source is null)
                    source = VisualTreeHelper.GetParent((DependencyObject)source) as TreeNode;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                return null;
            }

            return source;
        }
    }
}
