using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;

namespace LoadingControl.Control
{
    /// <summary>
    /// One bar of the LoadingAnimation spinner (18 of them sit on its canvas): a small rounded block.
    /// </summary>
    public class LoadingBlock : Border
    {
        public LoadingBlock()
        {
            Width = 6;
            Height = 16;
            CornerRadius = new CornerRadius(3);
            Background = Brushes.SteelBlue;
        }
    }
}
