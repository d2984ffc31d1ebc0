/*
 * A WPF user control for camera settings whose code-behind only loads its XAML in the constructor.
 * The click and value-changed handlers all have empty bodies, so any event routed to them returns
 * without changing state, and no shared fields or call order link them.
 */
using System.Windows;
using System.Windows.Threading;
using System.Windows.Controls;
using MeasurePro.DialoguesModels;


namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for CameraSettingPanel.xaml
	/// </summary>
	public partial class CameraSettingPanel : UserControl
	{
		public CameraSettingPanel()
		{
			// Builds the XAML-defined element tree; named elements declared in the markup are not
			// set until this runs.
			this.InitializeComponent();
		}
		private void EnableSettings()
		{
		}

		private void Button_Click_SetExp(object sender, RoutedEventArgs e)
		{
		}

		private void Button_Click_AutoExp(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_CalibExp(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_Default_Setting(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_Process_Standard(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_Process_Parallel(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_Capture_Standard(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_Capture_Fast(object sender, RoutedEventArgs e)
		{
		}
		/// <summary>
		/// This slider handler takes plain RoutedEventArgs, unlike the two below, so it has no
		/// OldValue or NewValue to read.
		/// </summary>
		private void WedgeTimeSettingSl_ValueChanged(object sender, RoutedEventArgs e)
		{
		}
		/// <summary>
		/// The typed arguments carry the slider's old and new values as doubles.
		/// </summary>
		private void SetExpSl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
		}
		private void CaptureIntervalSettingSl_ValueChanged(object sender, RoutedPropertyChangedEventArgs<double> e)
		{
		}
		private void Button_Click_Swap_LR(object sender, RoutedEventArgs e)
		{
		}
		private void Button_Click_Read_Contrast(object sender, RoutedEventArgs e)
		{
		}
	}
}
