/*
 * Hosts a best-fit alignment panel whose XAML bindings resolve against a BestFitAlignmentViewModel
 * set as its DataContext. The constructor chosen decides where that view model comes from: a new
 * one built from the main window model, one passed in by the caller, or none. Apply and Cancel
 * clicks are forwarded to the view model's ApplyButtonFunc and CancelButtonFunc, so the behaviour
 * lives there.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Reflection.Emit;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// AlignByCADAndPtCloud.xaml 的interaction logic
    /// </summary>
    public partial class CADandPCBestFitAlignment : UserControl  
    {
        MainWindowM MainWinM;
        /// <summary>
        /// The instance the click handlers call; the same object is set as the DataContext.
        /// </summary>
        BestFitAlignmentViewModel AlignPCandCADViewModel;

        /// <summary>
        /// Loads only the XAML, leaving the view model field null and the DataContext inherited
        /// from the parent element.
        /// </summary>
        public CADandPCBestFitAlignment()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public CADandPCBestFitAlignment(MainWindowM _MainWinM)
        {
            try
            {
                this.InitializeComponent();

                // Each control built through this constructor gets its own view model instance.
                AlignPCandCADViewModel = new BestFitAlignmentViewModel(_MainWinM);
                this.DataContext = AlignPCandCADViewModel;
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public CADandPCBestFitAlignment(MainWindowM _MainWinM, BestFitAlignmentViewModel bestFitAlignmentViewModel)
        {
            try
            {
                this.InitializeComponent();

                // Taking the caller's instance lets this view and other code work on the same view
                // model object.
                AlignPCandCADViewModel = bestFitAlignmentViewModel;
                this.DataContext = AlignPCandCADViewModel;
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void ApplyButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {               
                // Exceptions from the view model's work are caught and logged here, so they do not
                // propagate out of the click handler.
                AlignPCandCADViewModel.ApplyButtonFunc();

            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Cancel follows the same pattern as Apply, forwarding to the view model and
                // logging any exception.
                AlignPCandCADViewModel.CancelButtonFunc();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }        
    }
}
