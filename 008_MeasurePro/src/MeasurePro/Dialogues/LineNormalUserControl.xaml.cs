/*
 * Fills one feature picker from the main window's feature tree for constructing a normal line.
 * Only features whose type is not Cylinder, Cone, Line, Point or Sphere are offered. The
 * constructor binds the control to the ConstructFeaturesViewModel. Initialize then replaces
 * FeatureNameOption1 and selects its first entry. Errors are logged with message and stack trace
 * and not rethrown.
 */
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
	/// Interaction logic for LineNormalUserControl.xaml
	/// </summary>
	public partial class LineNormalUserControl : UserControl
	{
		public ConstructFeaturesViewModel ConstructFeaturesViewModel;
		API.Globals.FeatureType PreviousUsedFeatureType = API.Globals.FeatureType.Plane;

		/// <summary>
		/// ConstructFeaturesViewModel stays null here, so Initialize needs the other constructor.
		/// </summary>
		public LineNormalUserControl()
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


		public LineNormalUserControl(ConstructFeaturesViewModel featuresViewModel)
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
				List<string> InstNames = new List<string>();
				List<API.Globals.APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
				foreach (API.Globals.APIFeatureBase feature in allFeat)
				{
					// An exclusion test, so any feature type not named here, including types added
					// later, is offered. Example: Plane P1, Line L1, Circle C1 gives [P1, C1].
					if (feature.FeatureDetails.Featuretype != API.Globals.FeatureType.Cylinder &&
						feature.FeatureDetails.Featuretype != API.Globals.FeatureType.Cone &&
						feature.FeatureDetails.Featuretype != API.Globals.FeatureType.Line &&
						feature.FeatureDetails.Featuretype != API.Globals.FeatureType.Point &&
						feature.FeatureDetails.Featuretype != API.Globals.FeatureType.Sphere)
					{
						InstNames.Add(feature.FeatureDetails.FeatureName);
					}
				}
				ObservableCollection<string> combobox1_options = new ObservableCollection<string>(InstNames);
				ConstructFeaturesViewModel.FeatureNameOption1 = combobox1_options;
				// With nothing left after filtering, FeatureName1 keeps its previous value.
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
