/*
 * GD&T panel that holds the shared GDTViewModel and shows a detail editor chosen by tolerance
 * type. The constructor that takes a view model stores it and sets it as DataContext. Initialize
 * then clears GDTDetailsControlGrid and adds a new form, orientation or position editor built on
 * that same model. Unlike the constructors, Initialize has no try/catch, so its exceptions reach
 * the caller.
 */
using API.Globals;
using Loyc.Collections;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for GDTMainUserControl.xaml
    /// </summary>
    public partial class GDTMainUserControl : UserControl
    {
        /// <summary>
        /// Passed to each detail editor Initialize creates; it stays null after the parameterless
        /// constructor.
        /// </summary>
        private GDTViewModel GDTViewModel;

        public GDTMainUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public GDTMainUserControl(GDTViewModel gdtViewModel)
        {
            try
            {
                InitializeComponent();
                GDTViewModel = gdtViewModel;
                this.DataContext = gdtViewModel;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Circularity, Cylindricity, Flatness and Straightness get the form editor. Parallelism,
        /// Perpendicularity and Angularity get the orientation editor, and Position gets the
        /// position editor. Any other type leaves the grid empty after the clear.
        /// </summary>
        public void Initialize(GDTType gdtType)
        {
            // Each call discards the previous editor and builds a new instance, so editor state
            // lives only in the view model.
            GDTDetailsControlGrid.Children.Clear();
            if (gdtType == GDTType.Circularity ||
                gdtType == GDTType.Cylindricity ||
                gdtType == GDTType.Flatness ||
                gdtType == GDTType.Straightness)
            {
                GDTDetailsControlGrid.Children.Add(new GDTFormUserControl(GDTViewModel));
            }
            else if (gdtType == GDTType.Parallelism ||
                    gdtType == GDTType.Perpendicularity ||
                    gdtType == GDTType.Angularity )
            {
                GDTDetailsControlGrid.Children.Add(new GDTOrientationUserControl(GDTViewModel));
            }
            else if(gdtType == GDTType.Position)
            {
                GDTDetailsControlGrid.Children.Add(new GDTPositionUserControl(GDTViewModel));
            }
        }

    }
}
