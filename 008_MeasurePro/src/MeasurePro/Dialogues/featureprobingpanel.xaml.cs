/*
 * Shows feature probing options in a panel bound to a FeatureProbingViewModel supplied by the
 * caller. A change of feature type in the combo box casts the view model's FeatureTypeSelected to
 * FeatureType and asks it to refresh the options for that type. On closing, the panel runs the
 * view model's OkClickedCommand once, drops its reference and sets IsClosed.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    public partial class FeatureProbingPanel : UserControl
    {
        private FeatureProbingViewModel FeatureProbingViewModel;

        public bool IsClosed { get; private set; }

        GridLength _rememberHeight = GridLength.Auto;

        /// <summary>
        /// Creates a new instance of a feature probing dialoge from a view model
        /// </summary>
        /// <param name="viewModel"></param>
        public FeatureProbingPanel(FeatureProbingViewModel viewModel)
        {
            InitializeComponent();

            FeatureProbingViewModel = viewModel;
            DataContext = FeatureProbingViewModel;
        }

        ~FeatureProbingPanel()
        {
            FeatureProbingViewModel = null;
        }

        /// <summary>
        /// On feature type selection changing.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            FeatureProbingViewModel.UpdateFeaturesOptionsBasedOnSelection((FeatureType)FeatureProbingViewModel.FeatureTypeSelected);
        }

        private void CheckBoxChanged(object sender, RoutedEventArgs e)
        {
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            // Clearing the field after the command stops a second closing event from running
            // OkClickedCommand again.
            if (FeatureProbingViewModel != null)
            {
                FeatureProbingViewModel.OkClickedCommand();
                FeatureProbingViewModel = null;
            }
            // IsClosed is set even when the view model was already cleared, so callers can poll it
            // after any close.
            IsClosed = true;
        }
    }
}
