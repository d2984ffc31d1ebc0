/*
 * Keeps two stacked WPF sliders in step with four dependency properties: Minimum and Maximum set
 * the range of both sliders, and LowerValue and UpperValue each drive one slider. A change to any
 * of the properties redraws both sliders through OnValuesChanged. Dragging a slider writes back to
 * its own property, clamped against the other value, so a two-way binding never gets a lower value
 * above the upper one.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.ViewModels
{
    /// <summary>
    /// Slider for a value range: two sliders over Minimum..Maximum give LowerValue and UpperValue,
    /// and LowerValue never passes UpperValue (used by the point cloud and colour map filter panels).
    /// </summary>
    public class RangeSlider : StackPanel
    {
        private readonly Slider lowerSlider = new Slider();
        private readonly Slider upperSlider = new Slider();

        public static readonly DependencyProperty MinimumProperty = DependencyProperty.Register("Minimum", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, OnValuesChanged));
        public static readonly DependencyProperty MaximumProperty = DependencyProperty.Register("Maximum", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, OnValuesChanged));
        public static readonly DependencyProperty LowerValueProperty = DependencyProperty.Register("LowerValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(0.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuesChanged));
        public static readonly DependencyProperty UpperValueProperty = DependencyProperty.Register("UpperValue", typeof(double), typeof(RangeSlider),
            new FrameworkPropertyMetadata(100.0, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault, OnValuesChanged));

        public double Minimum { get { return (double)GetValue(MinimumProperty); } set { SetValue(MinimumProperty, value); } }
        public double Maximum { get { return (double)GetValue(MaximumProperty); } set { SetValue(MaximumProperty, value); } }
        public double LowerValue { get { return (double)GetValue(LowerValueProperty); } set { SetValue(LowerValueProperty, value); } }
        public double UpperValue { get { return (double)GetValue(UpperValueProperty); } set { SetValue(UpperValueProperty, value); } }

        public RangeSlider()
        {
            Children.Add(lowerSlider);
            Children.Add(upperSlider);
            // This runs before the ValueChanged handlers are attached, so copying the default
            // values into the sliders writes nothing back to the properties.
            UpdateSliders();
            // Clamps the drag: with LowerValue 30 and UpperValue 40, dragging the lower slider to
            // 55 sets LowerValue to 40, and the property callback then moves the slider back to
            // 40.
            lowerSlider.ValueChanged += (s, e) => LowerValue = Math.Min(e.NewValue, UpperValue);
            upperSlider.ValueChanged += (s, e) => UpperValue = Math.Max(e.NewValue, LowerValue);
        }

        private static void OnValuesChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            ((RangeSlider)d).UpdateSliders();
        }

        private void UpdateSliders()
        {
            foreach (Slider slider in new[] { lowerSlider, upperSlider })
            {
                slider.Minimum = Minimum;
                slider.Maximum = Maximum;
            }
            // Setting a slider value here raises its ValueChanged handler, which writes the
            // clamped value back to the property; an unchanged value raises no further callback.
            lowerSlider.Value = LowerValue;
            upperSlider.Value = UpperValue;
        }
    }
}
