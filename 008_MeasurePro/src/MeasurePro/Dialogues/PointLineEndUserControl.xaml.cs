/*
 * Fills one feature picker from the main window's feature tree with the names of Line features,
 * whose end gives the constructed point. The constructor binds the control to the
 * ConstructFeaturesViewModel and sets it as the DataContext. Initialize must run after it to
 * replace FeatureNameOption1 and select the first line. Errors in either are logged with message
 * and stack trace and not rethrown.
 */
using API.Globals;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for PointLineEndUserControl.xaml
	/// </summary>
	public partial class PointLineEndUserControl : UserControl
	{
		public ConstructFeaturesViewModel ConstructFeaturesViewModel;
		FeatureType PreviousUsedFeatureType = FeatureType.Plane;
		/// <summary>
		/// ConstructFeaturesViewModel stays null here, so Initialize needs the other constructor.
		/// </summary>
		public PointLineEndUserControl()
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


		public PointLineEndUserControl(ConstructFeaturesViewModel featuresViewModel)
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
				List<string> LNames = new List<String>();
				List<APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
				// Tree order is kept. Example: Line L1, Plane P1, Line L2 gives [L1, L2].
				foreach (APIFeatureBase feature in allFeat)
				{
					if (feature.FeatureDetails.Featuretype == FeatureType.Line )
					{
						LNames.Add(feature.FeatureDetails.FeatureName);
					}
				}
				ObservableCollection<string> combobox1_options = new ObservableCollection<string>(LNames);
				ConstructFeaturesViewModel.FeatureNameOption1 = combobox1_options;
				// With no lines, FeatureName1 keeps its previous value instead of pointing into an
				// empty list.
				if (LNames.Count > 0)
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
