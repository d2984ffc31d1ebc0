/*
 * Shows a modal project settings window backed by a new ProjectSettingsDialogModel and owned by
 * the main application window. OnShow sets the owner on the UI thread before calling ShowDialog,
 * which blocks until the window closes. Pressing OK lets the dialog model apply its values and
 * then writes the configuration file, in that order, so the file reflects the applied values.
 */
using MeasurePro.DialoguesModels;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Windows;
using System.Windows.Threading;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for ProjectSettings.xaml
	/// </summary>
	public partial class ProjectSettings : Window
	{
		private ProjectSettingsDialogModel ProjectSettingsDialogModel;

		/// <summary>
		/// Set only by the second constructor, and OnShow reads its MainWin to set the owner.
		/// </summary>
		private MainWindowM Mainwindow;

		public ProjectSettings()
		{
			try
			{
				InitializeComponent();
				ProjectSettingsDialogModel = new ProjectSettingsDialogModel();
				DataContext = ProjectSettingsDialogModel;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public ProjectSettings(MainWindowM main_window)
		{
			try
			{
				InitializeComponent();
				ProjectSettingsDialogModel = new ProjectSettingsDialogModel();
				DataContext = ProjectSettingsDialogModel;
				Mainwindow = main_window;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public void OnShow()
		{
			try
			{
				// The owner is set through the UI dispatcher before ShowDialog, because ShowDialog
				// blocks until the window closes.
				MeasureProUtilities.InvokeUIAction(delegate
				{
					Owner = Mainwindow.MainWin;
				}, true, DispatcherPriority.Normal);
				ShowDialog();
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
				ProjectSettingsDialogModel.OnClickOk();

				// Write settings in configuration file
				MeasureProSetting.WriteConfigFileNewVersion();

				// Close is reached only when both steps succeed; if either throws, the error is
				// logged and the window stays open.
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
