// Stand-in for AvalonDock.DockingManager (AvalonDock docking library): shows a LayoutRoot as split panels of tabbed panes.
using System;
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
                    var anchorTabs = new TabControl();
                    foreach (LayoutAnchorable item in anchorables.Children)
                    {
                        TabItem tab = Tab(item);
                        tab.SetBinding(UIElement.VisibilityProperty, new Binding(nameof(LayoutAnchorable.IsVisible)) { Source = item, Converter = new BooleanToVisibilityConverter() });
                        anchorTabs.Items.Add(tab);
                    }
                    return anchorTabs;
                case LayoutDocumentPane documents:
                    var documentTabs = new TabControl();
                    foreach (LayoutDocument item in documents.Children)
                        documentTabs.Items.Add(Tab(item));
                    return documentTabs;
                default:
                    throw new ArgumentException("Unknown layout element " + element?.GetType().Name);
            }
        }

        private static TabItem Tab(LayoutContent content)
        {
            var tab = new TabItem();
            tab.SetBinding(HeaderedContentControl.HeaderProperty, new Binding(nameof(LayoutContent.Title)) { Source = content });
            tab.SetBinding(ContentControl.ContentProperty, new Binding(nameof(LayoutContent.Content)) { Source = content });
            return tab;
        }
    }
}
