/*
 * Hosts a script settings window bound to a new ScriptSettingsViewModel. OK closes the window only
 * when the view model's OkClick returns true, so a false result keeps it open. Cancel closes
 * without calling the view model, and errors in either handler are logged.
 */
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Windows;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for ScriptSettings.xaml
	/// </summary>
	public partial class ScriptSettings : Window
	{
		private ScriptSettingsViewModel ScriptSettingsViewModel;
		public ScriptSettings()
		{
			InitializeComponent();
			ScriptSettingsViewModel = new ScriptSettingsViewModel();
			DataContext = ScriptSettingsViewModel;
		}

		private void OkButton_Click(object sender, RoutedEventArgs e)
		{
			try
			{
				if (ScriptSettingsViewModel.OkClick())
				{
					Close();
				}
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
				Close();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
	}
}
