/*
 * Shows a window whose layout comes from its XAML and closes it when its button is clicked.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// AlignmentInformation.xaml 的交互逻辑
    /// </summary>
    public partial class AlignmentInformation : Window
    {
        
        /// <summary>
        /// Loads the XAML layout; an exception there is logged rather than thrown, so construction
        /// still completes.
        /// </summary>
        public AlignmentInformation(String sName, String sMatrix, List<String> sItem)
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Close ends the window; any exception it raises is logged, and the handler returns
        /// normally.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                this.Close();
            }
            catch (Exception ex)
            {
                logger.Error("Exception Message: " + ex.Message);
                logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
