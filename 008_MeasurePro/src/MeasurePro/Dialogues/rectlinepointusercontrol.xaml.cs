/*
 * Fills the view model's first name list with line features and its second with point features,
 * both taken in tree order from the main window's tree model. Unlike the average and three-point
 * controls, it subscribes no selection handlers. The two lists are therefore filled once per
 * Initialize call and never filtered against each other.
 */
using API.Globals;

using MeasurePro.ViewModels;

using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for RectLinePointUserControl.xaml
    /// </summary>
    public partial class RectLinePointUserControl : UserControl
    {
        public ConstructFeaturesViewModel ConstructFeaturesViewModel = null;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;
        private bool ignore;

        public RectLinePointUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Binds the control to the given view model. Initialize relies on this, since the
        /// parameterless constructor leaves ConstructFeaturesViewModel null.
        /// </summary>
        public RectLinePointUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void Initialize()
        {
            try
            {
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> pointFeatures = new List<string>();
                List<string> lineFeatures = new List<string>();
                // One pass sorts features by type: a feature lands in at most one list, and
                // features of any other type are skipped. Example: tree order L1, P1, X1, P2,
                // where X1 is neither a line nor a point, gives lines L1 and points P1 and P2.
                foreach (var feature in this.ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        pointFeatures.Add(feature.FeatureDetails.FeatureName);
                    }

                    if (feature.FeatureDetails.Featuretype == FeatureType.Line)
                    {
                        lineFeatures.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                var PointFeatures = new System.Collections.ObjectModel.ObservableCollection<string>(pointFeatures);
                var LineFeatures = new System.Collections.ObjectModel.ObservableCollection<string>(lineFeatures);
                this.ConstructFeaturesViewModel.FeatureNameOption1 = LineFeatures;
                this.ConstructFeaturesViewModel.FeatureNameOption2 = PointFeatures;
                // Each index is set to 0 only when its list has a name, so an empty list leaves
                // the previous value. A failure anywhere is logged, and the remaining steps are
                // skipped.
                if (lineFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName1 = 0;
                }
                if (pointFeatures.Count > 0)
                {
                    this.ConstructFeaturesViewModel.FeatureName2 = 0;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
