using MeasurePro.ViewModels;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MeasurePro.Models
{
    /// <summary>
    /// TreeView whose items carry an attached IsItemSelected flag, so several items (script lines,
    /// data tree nodes) can be selected at once: a click selects one item, Ctrl+click toggles it.
    /// </summary>
    public class MultiSelectTreeView : TreeView
    {
        public static readonly DependencyProperty IsItemSelectedProperty =
            DependencyProperty.RegisterAttached("IsItemSelected", typeof(bool), typeof(MultiSelectTreeView), new FrameworkPropertyMetadata(false));

        public static bool GetIsItemSelected(DependencyObject element)
        {
            return (bool)element.GetValue(IsItemSelectedProperty);
        }

        public static void SetIsItemSelected(DependencyObject element, bool value)
        {
            element.SetValue(IsItemSelectedProperty, value);
        }

        /// <summary>
        /// Clears the flag on every item of the tree, nested items included.
        /// </summary>
        public static void ClearSelectedItems(ItemsControl tree)
        {
            foreach (TreeViewItem item in AllItems(tree))
            {
                SetIsItemSelected(item, false);
            }
        }

        /// <summary>
        /// The selected script lines of the tree, in tree order.
        /// </summary>
        public static List<ScriptItemNew> GetSelectedItems(ItemsControl tree)
        {
            return AllItems(tree).OfType<ScriptItemNew>().Where(item => GetIsItemSelected(item)).ToList();
        }

        protected override void OnSelectedItemChanged(RoutedPropertyChangedEventArgs<object> e)
        {
            base.OnSelectedItemChanged(e);
            TreeViewItem item = e.NewValue as TreeViewItem ?? ItemContainerGenerator.ContainerFromItem(e.NewValue) as TreeViewItem;
            if (item == null)
                return;
            if ((Keyboard.Modifiers & ModifierKeys.Control) == ModifierKeys.Control)
            {
                SetIsItemSelected(item, !GetIsItemSelected(item));
            }
            else
            {
                ClearSelectedItems(this);
                SetIsItemSelected(item, true);
            }
        }

        private static IEnumerable<TreeViewItem> AllItems(ItemsControl parent)
        {
            foreach (object o in parent.Items)
            {
                TreeViewItem item = o as TreeViewItem ?? parent.ItemContainerGenerator.ContainerFromItem(o) as TreeViewItem;
                if (item == null)
                    continue;
                yield return item;
                foreach (TreeViewItem child in AllItems(item))
                {
                    yield return child;
                }
            }
        }
    }
}
