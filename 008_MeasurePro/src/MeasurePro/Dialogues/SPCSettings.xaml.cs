/*
 * Hosts an SPC settings window bound to the SPCViewModel taken from the SPCHandleM passed in, so
 * edits land in that handle's view model. OK and Cancel forward to OkClick or CancelClick and
 * close only if that call returns without throwing.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for SPCSettings.xaml
	/// </summary>
	public partial class SPCSettings : Window
	{
		private SPCViewModel SPCViewModel;
		public SPCSettings(SPCHandleM spcHandleM)
		{
			// Unlike the button handlers, the constructor has no try block, so a failure here
			// reaches the caller.
			InitializeComponent();
			SPCViewModel = spcHandleM.SPCViewModel;
			DataContext = SPCViewModel;
        }

        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
			try
			{
				SPCViewModel.OkClick();
				this.Close();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		private void CancelButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				SPCViewModel.CancelClick();
				this.Close();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
    }
}
