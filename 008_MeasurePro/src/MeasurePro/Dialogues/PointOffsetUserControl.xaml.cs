/*
 * Sets up a point-offset dialog, with a Point feature in the first picker and a reference feature
 * in the second. Both lists come from one ordered read of the main window's feature tree. The
 * second list excludes only Point and Sphere features. Initialize selects index 0 in each
 * non-empty list and resets the offset value to zero. The constructor binds the control to the
 * ConstructFeaturesViewModel, which Initialize needs. Errors are logged and not rethrown.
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
	/// Interaction logic for PointOffsetUserControl.xaml
	/// </summary>
	public partial class PointOffsetUserControl : UserControl
	{
		public ConstructFeaturesViewModel ConstructFeaturesViewModel;
		FeatureType PreviousUsedFeatureType = FeatureType.Plane;

		/// <summary>
		/// ConstructFeaturesViewModel stays null here, so Initialize needs the other constructor.
		/// </summary>
		public PointOffsetUserControl()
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
		public PointOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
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
				ConstructFeaturesViewModel.FeatureNameOption2.Clear();
				List<string> PNames = new List<String>();
				List<string> FNames = new List<string>();
				List<APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
				foreach (APIFeatureBase feature in allFeat)
				{
					if (feature.FeatureDetails.Featuretype == FeatureType.Point)
					{
						PNames.Add(feature.FeatureDetails.FeatureName);
					}
				}

				ObservableCollection<string> combobox1_options = new ObservableCollection<string>(PNames);

				ConstructFeaturesViewModel.FeatureNameOption1 = combobox1_options;
				// No points leaves FeatureName1 unchanged.
				if (PNames.Count > 0)
				{
					ConstructFeaturesViewModel.FeatureName1 = 0;
				}

				// A second pass over the same list. Example: Point P1, Plane PL1, Sphere S1, Line
				// L1 gives [P1] first and [PL1, L1] here.
				foreach (APIFeatureBase feature in allFeat)
				{
					if (feature.FeatureDetails.Featuretype != FeatureType.Point && 
					    feature.FeatureDetails.Featuretype != FeatureType.Sphere )
					{
						FNames.Add(feature.FeatureDetails.FeatureName);
					}
				}

				ObservableCollection<string> combobox2_options = new ObservableCollection<string>(FNames);

				ConstructFeaturesViewModel.FeatureNameOption2 = combobox2_options;
				if (FNames.Count > 0)
				{
					ConstructFeaturesViewModel.FeatureName2 = 0;
				}

				// Each Initialize clears the offset left from an earlier use of the shared view
				// model.
				ConstructFeaturesViewModel.CreateParam1Value = 0.0;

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
