/*
 * Fills two feature pickers from the main window's feature tree with the names of Point features
 * only, for averaging two points. Initialize loads both option lists in tree order and selects
 * index 0. Whenever the first selection box changes, FeatureComboBox1_SelectionChanged rebuilds
 * the second list without the name in FeatureNameStr1, so one point is not picked twice. The
 * ConstructFeaturesViewModel, also the DataContext, holds the lists and indices. The handler is
 * attached only while the control is loaded.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net.Configuration;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using API.Globals;
using Unity;
using MeasurePro.ViewModels;
using static MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Dialogues
{
	/// <summary>
	/// Interaction logic for PointAverageUserControl.xaml
	/// </summary>
	public partial class PointAverageUserControl : UserControl
	{
		public ConstructFeaturesViewModel ConstructFeaturesViewModel;
		FeatureType PreviousUsedFeatureType = FeatureType.Plane;

		/// <summary>
		/// ConstructFeaturesViewModel stays null here, so Initialize needs the other constructor.
		/// </summary>
		public PointAverageUserControl()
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


		public PointAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
		{
			try
			{
				InitializeComponent();

				ConstructFeaturesViewModel = featuresViewModel;
				this.DataContext = featuresViewModel;

				this.Unloaded += Exit_Click;
				// Removing before adding keeps exactly one subscription across repeated load and
				// unload cycles, since Unloaded detaches it.
				this.Loaded += (s, args) =>
				{
					SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
					SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
				};
				// Covers changes before the first Loaded; Loaded's remove-then-add keeps this to
				// one copy.
				SelectionBox1.SelectionChanged += new SelectionChangedEventHandler(FeatureComboBox1_SelectionChanged);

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
				List<APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
				foreach (APIFeatureBase feature in allFeat)
				{
					if (feature.FeatureDetails.Featuretype == FeatureType.Point)
					{
						PNames.Add(feature.FeatureDetails.FeatureName);
					}
				}
				ObservableCollection<string> combobox_options = new ObservableCollection<string>(PNames);

				// Both boxes share one collection at first; the selection handler later gives the
				// second box its own list.
				ConstructFeaturesViewModel.FeatureNameOption1 = combobox_options;
				ConstructFeaturesViewModel.FeatureNameOption2 = combobox_options;
				// With no points, neither index is set and both keep their earlier values.
				if (PNames.Count > 0)
				{
					ConstructFeaturesViewModel.FeatureName1 = 0;
				}

				if (ConstructFeaturesViewModel.FeatureNameOption2.Count > 0)
				{
					ConstructFeaturesViewModel.FeatureName2 = 0;
				}
			}
			catch (Exception ex)
			{
				logger.Error("Exception Message: " + ex.Message);
				logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			List<string> PNames = new List<String>();
			List<APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
			foreach (APIFeatureBase feature in allFeat)
			{
				// Names are compared, so every point named like FeatureNameStr1 is left out.
				// Example: points P1, P2, P3 with FeatureNameStr1 "P2" give [P1, P3]; one point
				// alone gives an empty list and FeatureName2 is not reset. Exceptions here are not
				// caught.
				if (feature.FeatureDetails.Featuretype == FeatureType.Point && feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
				{
					PNames.Add(feature.FeatureDetails.FeatureName);
				}
			}
			ObservableCollection<string> combobox2_options = new ObservableCollection<string>(PNames);
			ConstructFeaturesViewModel.FeatureNameOption2 = combobox2_options;
			if (PNames.Count > 0)
			{
				ConstructFeaturesViewModel.FeatureName2 = 0;
			}
		}

		private void Exit_Click(object sender, RoutedEventArgs e)
		{
			SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;

		}
	}
}
