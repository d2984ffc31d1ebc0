/*
 * A user control that shows point cloud details and filtering options, binds to the view model it
 * is given and resizes itself when its expander section collapses or expands. OK and the closing
 * handler both call the view model's FilterOkClickedCommand and then drop the view model
 * reference, so whichever runs first is the only one that reaches the model. Reset forwards to
 * ResetClickedCommand for as long as the reference is held. Expander and button events from the
 * markup are the only entry points.
 */
using log4net;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Unified dialog with point cloud details and filtering options.
    /// </summary>
    public partial class PointCloudDetailsAndFiltering : UserControl
    {
        /// <summary>
        /// Set to true only by Window_Closing and never set back to false.
        /// </summary>
        public bool IsClosed { get; private set; }

        private double sampler_expander_height = 0;
        private double filter_expander_height = 0;
        private GridLength _rememberHeight = GridLength.Auto;

        /// <summary>
        /// Held from construction until OK or closing clears it; once it is null, all three
        /// handlers skip their view model call.
        /// </summary>
        PointCloudDetailsAndFilteringViewModel PointCloudDetailsAndFilteringViewModel;

        /// <summary>
        /// Initializes a new instance of the <see cref="PointCloudDetailsAndFiltering" /> class.
        /// </summary>
        public PointCloudDetailsAndFiltering(PointCloudDetailsAndFilteringViewModel viewModel)
        {
            InitializeComponent();
            PointCloudDetailsAndFilteringViewModel = viewModel;
            DataContext = PointCloudDetailsAndFilteringViewModel;
            // Read once at construction and added into the expanded height by Grid_Expanded.
            sampler_expander_height = SampleExpander.RenderSize.Height;
        }

        ~PointCloudDetailsAndFiltering()
        {
            PointCloudDetailsAndFilteringViewModel = null;
        }


        private void Grid_Collapsed(object sender, RoutedEventArgs e)
        {
            try
            {
                double header_height = SampleExpander.DesiredSize.Height; 

                // Collapsed height is the header height plus 100, e.g. a 30-unit header gives 130;
                // assigning MinHeight as well stops the control from being shrunk below that.
                this.MinHeight = this.Height = header_height + 100;

            }
            catch (Exception exc)
            {
                // Exceptions are logged and not rethrown, so a failure leaves the previous size in
                // place.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Grid_Expanded(object sender, RoutedEventArgs e)
        {
            try
            {
                double header_height = SampleExpander.DesiredSize.Height;

                // Expanded height is the two stored heights plus 250, e.g. 40 + 0 + 250 gives 290
                // for both Height and MinHeight.
                this.MinHeight = this.Height = sampler_expander_height + filter_expander_height + 250;

            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        private void Window_Closing(object sender, CancelEventArgs e)
        {
            if (PointCloudDetailsAndFilteringViewModel != null)
            {
                PointCloudDetailsAndFilteringViewModel.FilterOkClickedCommand();
                // Clearing the reference means that OK followed by closing runs
                // FilterOkClickedCommand once, not twice.
                PointCloudDetailsAndFilteringViewModel = null;
            }

            IsClosed = true;
        }

        private void ButtonOk_Click(object sender, RoutedEventArgs e)
        {
            if (PointCloudDetailsAndFilteringViewModel != null)
            {
                PointCloudDetailsAndFilteringViewModel.FilterOkClickedCommand();
                PointCloudDetailsAndFilteringViewModel = null;
            }
        }

        private void ButtonReset_Click(object sender, RoutedEventArgs e)
        {
            // The reference is kept here, so Reset can be pressed any number of times before OK.
            if (PointCloudDetailsAndFilteringViewModel != null)
            {
                PointCloudDetailsAndFilteringViewModel.ResetClickedCommand();
            }
        }
    }
}
