/*
 * Fills two feature pickers from the main window's feature tree with the names of Line features
 * only, for averaging two lines. Initialize loads both option lists in tree order and selects
 * index 0. Whenever the first selection box changes, FeatureComboBox1_SelectionChanged rebuilds
 * the second list without the name in FeatureNameStr1. The ConstructFeaturesViewModel, also the
 * DataContext, holds the lists and chosen indices. The handler stays attached only while the
 * control is loaded.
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
	/// Interaction logic for LineAverageUserControl.xaml
	/// </summary>
	public partial class LineAverageUserControl : UserControl
	{
		public ConstructFeaturesViewModel ConstructFeaturesViewModel;
		API.Globals.FeatureType PreviousUsedFeatureType = API.Globals.FeatureType.Plane;

		/// <summary>
		/// ConstructFeaturesViewModel stays null here, so Initialize needs the other constructor.
		/// </summary>
		public LineAverageUserControl()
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


		public LineAverageUserControl(ConstructFeaturesViewModel featuresViewModel)
		{
			try
			{
				InitializeComponent();

				ConstructFeaturesViewModel = featuresViewModel;
				this.DataContext = featuresViewModel;

				this.Unloaded += Exit_Click;
				// Unloaded detaches the handler and Loaded removes then re-adds it, so after any
				// reload exactly one subscription exists.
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
				List<string> LNames = new List<string>();
				List<API.Globals.APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
				foreach (API.Globals.APIFeatureBase feature in allFeat)
				{
					if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Line)
					{
						LNames.Add(feature.FeatureDetails.FeatureName);
					}
				}

				ObservableCollection<string> combobox_options = new ObservableCollection<string>(LNames);

				// Both boxes start with one shared collection; the selection handler later gives
				// the second box its own filtered list.
				ConstructFeaturesViewModel.FeatureNameOption1 = combobox_options;
				ConstructFeaturesViewModel.FeatureNameOption2 = combobox_options;
				// With no lines, neither index is set and both keep their previous values.
				if (LNames.Count > 0)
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
			List<string> LNames = new List<string>();
			List<API.Globals.APIFeatureBase> allFeat = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
			foreach (API.Globals.APIFeatureBase feature in allFeat)
			{
				// Matching is by name, so every line named like FeatureNameStr1 is dropped.
				// Example: lines L1, L2 with FeatureNameStr1 "L1" give [L2]; if L1 is the only
				// line the list is empty and FeatureName2 is left unchanged.
				if (feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Line && feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
				{
					LNames.Add(feature.FeatureDetails.FeatureName);
				}
			}
			ObservableCollection<string> combobox2_options = new ObservableCollection<string>(LNames);
			ConstructFeaturesViewModel.FeatureNameOption2 = combobox2_options;

			if (LNames.Count > 0)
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
