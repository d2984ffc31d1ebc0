/*
 * Content control whose appearance comes from a theme style keyed to its own type.
 */
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Resize;
public class ResizablePanel : ContentControl
{

  static ResizablePanel()
  {
    DefaultStyleKeyProperty.OverrideMetadata(typeof(ResizablePanel), new FrameworkPropertyMetadata(typeof(ResizablePanel)));
  }

}
