/*
 * A window that shows laser tracker data from a LaserTrackerViewModel. The parameterless
 * constructor assigns no DataContext. The other constructor binds the view model and refreshes its
 * task information labels, logging any failure instead of throwing. OK only closes the window.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;

using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LaserTrackerJogDataWindow.xaml
    /// </summary>
    public partial class LaserTrackerJogDataWindow : Window
    {
        #region Variables


        #endregion Variables


        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        public LaserTrackerJogDataWindow()
        {
            // No DataContext is assigned, so bindings show nothing unless a caller assigns one.
            InitializeComponent();

        }

        /// <summary>
        /// Laser tracker constructor
        /// </summary>
        /// <param name="trackerViewModel"></param>
        public LaserTrackerJogDataWindow(LaserTrackerViewModel trackerViewModel)
        {
            try
            {
                InitializeComponent();

                DataContext = trackerViewModel;
                // The labels are refreshed each time this window is opened with a view model, so
                // the data shown is current.
                trackerViewModel.UpdateRadianTaskInformationLabels();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        
        #endregion Constructors
        #region Functions

        /// <summary>
        /// Closes on Clicked
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            // Closing has no effect on the view model, because nothing is committed.
            Close();
        }

        #endregion Function

    }
}
