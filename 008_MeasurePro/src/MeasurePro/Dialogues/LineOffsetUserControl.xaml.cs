/*
 * Prepares the two pick lists of the shared ConstructFeaturesViewModel for a line offset.
 * Initialize fetches the ordered feature tree once and walks it twice. The first pass keeps only
 * lines for list one. The second keeps every feature except points and spheres for list two, so
 * lines can appear in both lists. Finally it resets CreateParam1Value to 0.0, so each call starts
 * from a zero parameter.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;


using System.Windows;
using System.Windows.Controls;


using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using API.Globals;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for LineOffsetUserControl.xaml
    /// </summary>
    public partial class LineOffsetUserControl : UserControl
    {
        /// <summary>
        /// Set by the second constructor and bound to the XAML through DataContext; null after the
        /// parameterless constructor.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        #region Constructor
        /// <summary>
        /// Loads only the XAML, so Initialize would fail and only log, because the view model stays
        /// null.
        /// </summary>
        public LineOffsetUserControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public LineOffsetUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                this.InitializeComponent();
                this.ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Methods
        public void Initialize()
        {
            try
            {
                // Both collections the view model holds now are emptied in place before new
                // collections replace them.
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureName1List = new List<string>();
                List<string> FeatureName2List = new List<string>();
                // Fetched once and enumerated by both loops below, so both lists follow the same
                // tree order.
                var FeatureList = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();

                foreach (var feature in FeatureList)
                {
                    // Example: a tree of Line1, Sphere1, Plane1, Line2 gives list one [Line1,
                    // Line2].
                    if (feature.FeatureDetails.Featuretype == FeatureType.Line)
                    {
                        FeatureName1List.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> obFeatureName1List = new ObservableCollection<string>(FeatureName1List);
                ConstructFeaturesViewModel.FeatureNameOption1 = obFeatureName1List;
                // FeatureName1 is set to 0 only when at least one line exists; with none it keeps
                // its earlier value.
                if (FeatureName1List.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }

                foreach (var feature in FeatureList)
                {
                    // The same example tree gives list two [Line1, Plane1, Line2]; Sphere1 is
                    // excluded.
                    if (feature.FeatureDetails.Featuretype != FeatureType.Point && feature.FeatureDetails.Featuretype != FeatureType.Sphere)
                    {
                        FeatureName2List.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> obFeatureName2List = new ObservableCollection<string>(FeatureName2List);
                ConstructFeaturesViewModel.FeatureNameOption2 = obFeatureName2List;
                // The same rule applies to FeatureName2: it is set to 0 only for a non-empty list.
                if (FeatureName2List.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName2 = 0;
                }

                // The parameter is reset on every call, after both lists are filled.
                ConstructFeaturesViewModel.CreateParam1Value = 0.0;
            }
            catch (Exception ex)
            {
                // Any exception from the steps above is logged and swallowed.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {

        }
        #endregion
    }

}
