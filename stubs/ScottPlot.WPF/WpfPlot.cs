// Stand-in for ScottPlot.WPF.WpfPlot (ScottPlot.WPF package, not served): shows a ScottPlot 5 Plot rendered to a PNG image.
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Imaging;

namespace ScottPlot.WPF
{
    public class WpfPlot : ContentControl
    {
        private readonly System.Windows.Controls.Image image = new System.Windows.Controls.Image();

        public Plot Plot { get; private set; } = new Plot();

        public WpfPlot()
        {
            Content = image;
            SizeChanged += (sender, e) => Refresh();
        }

        /// <summary>Shows the given plot from now on.</summary>
        public void Reset(Plot plot) => Plot = plot ?? throw new System.ArgumentNullException(nameof(plot));

        /// <summary>Renders the plot at the control's size (its set Width/Height before layout, else 400 x 300).</summary>
        public void Refresh()
        {
            int width = (int)(ActualWidth > 0 ? ActualWidth : double.IsNaN(Width) ? 400 : Width);
            int height = (int)(ActualHeight > 0 ? ActualHeight : double.IsNaN(Height) ? 300 : Height);
            byte[] png = Plot.GetImageBytes(width, height, ImageFormat.Png);
            var bitmap = new BitmapImage();
            bitmap.BeginInit();
            bitmap.CacheOption = BitmapCacheOption.OnLoad;
            bitmap.StreamSource = new MemoryStream(png);
            bitmap.EndInit();
            image.Source = bitmap;
        }
    }
}
