/*
 * A dialog that binds an injected view model and sends OK and Reset clicks to it. Closing also
 * applies the filter, then drops the view-model reference and sets IsClosed. After that, the null
 * checks in both button handlers turn later clicks into no-ops, so the filter is applied on close
 * at most once.
 */
using MeasurePro.DialoguesModels;
using System.ComponentModel;
using System.Windows;
namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for this control
	/// </summary>
	public partial class ColormapDetailsAndFiltering
	{
		private ColormapDetailsAndFilteringViewModel ColorMapDetailsAndFilteringViewModel;
		public ColormapDetailsAndFiltering(ColormapDetailsAndFilteringViewModel viewModel)
		{
			InitializeComponent();
			ColorMapDetailsAndFilteringViewModel = viewModel;
			// The supplied view model becomes the DataContext, so the markup's bindings resolve
			// against it.
			DataContext = ColorMapDetailsAndFilteringViewModel;
		}
		~ColormapDetailsAndFiltering()
		{
			ColorMapDetailsAndFilteringViewModel = null;
		}
		private void Grid_Collapsed(object sender, RoutedEventArgs e)
		{
		}
		private void Grid_Expanded(object sender, RoutedEventArgs e)
		{
		}
		GridLength _rememberHeight = GridLength.Auto;
		/// <summary>
		/// Only Window_Closing sets this, so callers can check whether the dialog has gone through
		/// closing.
		/// </summary>
		public bool IsClosed { get; private set; }
		private void Window_Closing(object sender, CancelEventArgs e)
		{
			// Closing counts as OK: the filter is applied before the reference is cleared.
			if (ColorMapDetailsAndFilteringViewModel != null)
			{
				ColorMapDetailsAndFilteringViewModel.FilterOkClickedCommand();
				ColorMapDetailsAndFilteringViewModel = null;
			}
			IsClosed = true;
		}
		private void ButtonOk_Click(object sender, RoutedEventArgs e)
		{
			if (ColorMapDetailsAndFilteringViewModel != null)
			{
				ColorMapDetailsAndFilteringViewModel.FilterOkClickedCommand();
			}
		}
		private void ButtonReset_Click(object sender, RoutedEventArgs e)
		{
			if (ColorMapDetailsAndFilteringViewModel != null)
			{
				ColorMapDetailsAndFilteringViewModel.ResetClickedCommand();
			}
		}
	}
}
