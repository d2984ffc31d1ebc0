// Stand-in for AvalonDock.DockingManager (AvalonDock docking library): shows a LayoutRoot as split panels of tabbed panes.
using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using AvalonDock.Layout;

namespace AvalonDock
{
    public class DockingManager : ContentControl
    {
        private LayoutRoot layout;

        /// <summary>Setting the layout builds the visual tree for it.</summary>
        public LayoutRoot Layout
        {
            get => layout;
            set { layout = value; Content = value?.RootPanel == null ? null : Build(value.RootPanel); }
        }

        private static UIElement Build(ILayoutPanelElement element)
        {
            switch (element)
            {
                case LayoutPanel panel:
                    // The children here get equal shares of a plain Grid with no splitter between
                    // them, whereas AvalonDock puts resizer splitters between a panel's children
                    // so they can be resized.
                    var grid = new Grid();
                    bool horizontal = panel.Orientation == Orientation.Horizontal;
                    for (int i = 0; i < panel.Children.Count; i++)
                    {
                        UIElement child = Build(panel.Children[i]);
                        if (horizontal) { grid.ColumnDefinitions.Add(new ColumnDefinition()); Grid.SetColumn(child, i); }
                        else { grid.RowDefinitions.Add(new RowDefinition()); Grid.SetRow(child, i); }
                        grid.Children.Add(child);
                    }
                    return grid;
                case LayoutAnchorablePane anchorables:
                    return Pane(anchorables.Children);
                case LayoutDocumentPane documents:
                    return Pane(documents.Children);
                default:
                    throw new ArgumentException("Unknown layout element " + element?.GetType().Name);
            }
        }

        /// <summary>A tab per content; contents added to or removed from the pane later add or remove their tabs.</summary>
        private static TabControl Pane<T>(ObservableCollection<T> children) where T : LayoutContent
        {
            var tabs = new TabControl();
            foreach (T item in children)
                tabs.Items.Add(Tab(item));
            children.CollectionChanged += (sender, e) =>
            {
                if (e.Action == NotifyCollectionChangedAction.Reset)
                {
                    while (tabs.Items.Count > 0) Release(tabs, 0);
                    foreach (T item in children) tabs.Items.Add(Tab(item));
                    return;
                }
                if (e.OldItems != null)
                    for (int i = 0; i < e.OldItems.Count; i++) Release(tabs, e.OldStartingIndex);
                if (e.NewItems != null)
                    for (int i = 0; i < e.NewItems.Count; i++) tabs.Items.Insert(e.NewStartingIndex + i, Tab((T)e.NewItems[i]));
            };
            return tabs;
        }

        /// <summary>Removes a tab and lets go of its content, so the content can be shown elsewhere.</summary>
        private static void Release(TabControl tabs, int index)
        {
            var tab = (TabItem)tabs.Items[index];
            tabs.Items.RemoveAt(index);
            BindingOperations.ClearAllBindings(tab);
            tab.Content = null;
        }

        private static TabItem Tab(LayoutContent content)
        {
            var tab = new TabItem();
            tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(LayoutContent.Title)) { Source = content });
            tab.SetBinding(ContentControl.ContentProperty, new Binding(nameof(LayoutContent.Content)) { Source = content });
            tab.SetBinding(TabItem.IsSelectedProperty, new Binding(nameof(LayoutContent.IsActive)) { Source = content, Mode = BindingMode.TwoWay });
            if (content is LayoutAnchorable)
                tab.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(LayoutAnchorable.IsVisible)) { Source = content, Converter = new BooleanToVisibilityConverter() });
            return tab;
        }
    }
}
