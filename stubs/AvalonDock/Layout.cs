// Stand-in for AvalonDock.Layout (AvalonDock docking library): the layout model of panels, panes, anchorables and documents.
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Windows.Controls;

namespace AvalonDock.Layout
{
    /// <summary>An element that a LayoutPanel can hold.</summary>
    public interface ILayoutPanelElement { }

    /// <summary>Top of the layout tree shown by a DockingManager.</summary>
    public class LayoutRoot
    {
        public LayoutPanel RootPanel { get; set; }
    }

    /// <summary>Lays its children side by side (Horizontal) or one above the other (Vertical).</summary>
    public class LayoutPanel : ILayoutPanelElement
    {
        public Orientation Orientation { get; set; }
        public ObservableCollection<ILayoutPanelElement> Children { get; } = new ObservableCollection<ILayoutPanelElement>();
    }

    /// <summary>A tabbed pane of anchorable panels.</summary>
    public class LayoutAnchorablePane : ILayoutPanelElement
    {
        public ObservableCollection<LayoutAnchorable> Children { get; } = new ObservableCollection<LayoutAnchorable>();

        public LayoutAnchorablePane()
        {
            // Each anchorable knows the pane that holds it, so that Close can take it out.
            Children.CollectionChanged += (sender, e) =>
            {
                if (e.OldItems != null)
                    foreach (LayoutAnchorable item in e.OldItems)
                        if (item.Pane == this) item.Pane = null;
                if (e.NewItems != null)
                    foreach (LayoutAnchorable item in e.NewItems)
                        item.Pane = this;
            };
        }
    }

    /// <summary>A tabbed pane of documents.</summary>
    public class LayoutDocumentPane : ILayoutPanelElement
    {
        public ObservableCollection<LayoutDocument> Children { get; } = new ObservableCollection<LayoutDocument>();
    }

    /// <summary>A titled piece of content placed in a pane.</summary>
    public abstract class LayoutContent : INotifyPropertyChanged
    {
        private string title;
        private object content;
        private bool isActive;
        public event PropertyChangedEventHandler PropertyChanged;

        public string Title { get => title; set { title = value; OnPropertyChanged(); } }
        public object Content { get => content; set { content = value; OnPropertyChanged(); } }

        /// <summary>The content whose tab is in front of its pane; setting it true brings the tab to the front.</summary>
        public bool IsActive { get => isActive; set { if (isActive == value) return; isActive = value; OnPropertyChanged(); } }

        /// <summary>The size the content takes when it floats in a window of its own.</summary>
        public double FloatingWidth { get; set; }
        public double FloatingHeight { get; set; }

        protected void OnPropertyChanged([CallerMemberName] string name = null) => PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
    }

    public class LayoutDocument : LayoutContent { }

    /// <summary>A panel that can be hidden and shown again; Hiding lets a handler cancel the hide.</summary>
    public class LayoutAnchorable : LayoutContent
    {
        private bool isVisible = true;
        public event EventHandler<CancelEventArgs> Hiding;

        /// <summary>The pane that holds this anchorable (null once it is closed).</summary>
        internal LayoutAnchorablePane Pane { get; set; }

        /// <summary>Takes the anchorable out of the layout; unlike Hide it cannot be shown again.</summary>
        public void Close() => Pane?.Children.Remove(this);

        public bool IsVisible
        {
            get => isVisible;
            set { if (value) Show(); else Hide(); }
        }

        public void Show()
        {
            if (isVisible) return;
            isVisible = true;
            OnPropertyChanged(nameof(IsVisible));
        }

        public void Hide()
        {
            if (!isVisible) return;
            var args = new CancelEventArgs();
            Hiding?.Invoke(this, args);
            if (args.Cancel) return;
            isVisible = false;
            OnPropertyChanged(nameof(IsVisible));
        }
    }
}
