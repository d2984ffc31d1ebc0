/*
 * Fills one feature picker with every feature name from the main window's feature tree, in tree
 * order, with no filtering by type. The point is constructed at the centre of the chosen feature.
 * The constructor binds the control to the ConstructFeaturesViewModel. Initialize must follow it
 * to replace FeatureNameOption1 and select the first name. Errors are logged with message and
 * stack trace and not rethrown.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using API.Globals;
using MeasurePro.ViewModels;
using Unity;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for PointFeatCenterUserControl.xaml
	/// </summary>
	public partial class PointFeatCenterUserControl : UserControl
	{
		public ConstructFeaturesViewModel ConstructFeaturesViewModel;
		FeatureType PreviousUsedFeatureType = FeatureType.Plane;

		/// <summary>
		/// ConstructFeaturesViewModel stays null here, so Initialize needs the other constructor.
		/// </summary>
		public PointFeatCenterUserControl()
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


		public PointFeatCenterUserControl(ConstructFeaturesViewModel featuresViewModel)
		{
			try
			{
				InitializeComponent();

				ConstructFeaturesViewModel = featuresViewModel;
				this.DataContext = featuresViewModel;
			}
			catch (Exception ex)
			{
				logger.Error("Exception Message: " + ex.Message);
				logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		public void Initialize()
		{
			try
			{
				ConstructFeaturesViewModel.FeatureNameOption1.Clear();

				// Names come straight from the tree, unlike the other pickers, which filter by
				// feature type.
				List<string> InstNames = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureNamesOrdered();
				ObservableCollection<string> combobox1_options = new ObservableCollection<string>(InstNames);
				ConstructFeaturesViewModel.FeatureNameOption1 = combobox1_options;
				// An empty tree leaves FeatureName1 at its previous value.
				if (InstNames.Count > 0)
				{
					ConstructFeaturesViewModel.FeatureName1 = 0;
				}
			}
			catch (Exception ex)
			{
				logger.Error("Exception Message: " + ex.Message);
				logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{

		}
	}
}
