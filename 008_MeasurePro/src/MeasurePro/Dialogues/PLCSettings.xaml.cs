/*
 * Hosts a PLC settings window whose bindings point straight at the PLCViewModel held by the PLC
 * handle passed in, so the dialog edits that handle's view model rather than one of its own. The
 * OK and Cancel buttons each forward to the view model and then close, and any exception is logged
 * and leaves the window open.
 */
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for PLCSettings.xaml
	/// </summary>
	public partial class PLCSettings : Window
	{
		private PLCViewModel PLCViewModel;
		public PLCSettings()
		{
			try
			{
				InitializeComponent();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		public PLCSettings(PLCHandleWelleraM pLCHandleM)
		{
			try
			{
				InitializeComponent();
				// The view model belongs to the handle, and the dialog only borrows it.
				PLCViewModel = pLCHandleM.PLCViewModel;
				DataContext = PLCViewModel;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				PLCViewModel.OkClick();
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
				PLCViewModel.CancelClick();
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
