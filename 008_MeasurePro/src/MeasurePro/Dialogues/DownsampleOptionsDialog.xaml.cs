/*
 * Collects a spacing value and reports through Spacing and Confirmed whether the user accepted a
 * positive number. OK parses the text box. A parse failure or a non-positive value is logged or
 * rejected, a message box asks again, and the window stays open. Cancel closes with Confirmed
 * false, so callers check Confirmed after the window closes before they use Spacing.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using MeasurePro.Utilities;
using System.Reflection;
using MeasurePro.Properties;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for DownsampleOptionsDialog.xaml
    /// </summary>
    public partial class DownsampleOptionsDialog : Window
    {
        /// <summary>
        /// Written only by OK_Click. It can hold a rejected value: "-2" parses to -2 and leaves
        /// Confirmed false.
        /// </summary>
        public float Spacing
        {
            get;
            private set;
        }
        public bool Confirmed
        {
            get;
            private set;
        }

        public DownsampleOptionsDialog()
        {
            InitializeComponent();
            // Starts false, so closing the window by any route other than an accepted OK reads as
            // not confirmed.
            Confirmed = false;
        }

        private void Cancel_Click(object sender, RoutedEventArgs e)
        {
            Confirmed = false;
            this.Close();
        }

        private void OK_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                Spacing = float.Parse(Spacing_Text.Text);
                // Zero and negative values parse but leave Confirmed false, so they take the
                // message-box path below.
                if( Spacing > 0f) Confirmed = true;
            }
            catch (FormatException fex)
            {
                LogError.logger.Error("FormatException Message: " + fex.Message);
                LogError.logger.Error("FormatException Stack Trace: " + fex.StackTrace);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Example: "abc" throws FormatException, which is logged, so Confirmed stays false,
            // the prompt is shown and the dialog remains open for another try.
            if(Confirmed) this.Close();
            else MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopupPleaseEnterAPositiveNumericalValue, MeasurePro.Properties.Resources.PopupMeasureProDownsampleHandle, MessageBoxButton.OK, MessageBoxImage.Exclamation, false, "OK_Click", true);
        }
    }
}
