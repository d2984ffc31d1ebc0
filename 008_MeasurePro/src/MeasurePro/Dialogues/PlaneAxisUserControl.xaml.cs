/*
 * Fills the two pickers of the plane-axis dialogue from the main window's feature tree, read
 * through the ConstructFeaturesViewModel that also serves as binding context. Initialize puts
 * Point features in the first list and Cylinder, Cone or Line features in the second, each in tree
 * order. It writes 0 into FeatureName1 or FeatureName2 only when that list has entries. Initialize
 * must follow the constructor that takes the view model, because the parameterless one leaves that
 * field null and the resulting exception is only logged.
 */
using API;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for PlaneAxisUserControl.xaml
    /// </summary>
    public partial class PlaneAxisUserControl : UserControl
    {
        /// <summary>
        /// Assigned only by the view-model constructor. Initialize uses it to read the tree and to
        /// store both lists and their positions.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public PlaneAxisUserControl()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public PlaneAxisUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                // An exception from building the XAML or from setting the context is logged and
                // swallowed, so the control can exist without a view model.
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                DataContext = featuresViewModel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public void Initialize()
        {
            try
            {
                // Empties the collections currently held before replacements are built, so a
                // failure while reading the tree leaves both pickers empty rather than stale.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureListOption1 = new List<string>();
                List<string> FeatureListOption2 = new List<string>();
                // Example: a tree of Point A, Line L, Cylinder C and Plane P gives A in the first
                // list and L, C in the second, while P appears in neither.
                var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Point) { FeatureListOption1.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption1 = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption1);
                ConstructFeaturesViewModel.FeatureNameOption1 = ObservedFeatureListOption1;
                // With no points, FeatureName1 keeps its previous value instead of being set to 0.
                if (ObservedFeatureListOption1.Count > 0) ConstructFeaturesViewModel.FeatureName1 = 0;

                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // Only these three types pass, so Plane, Point, Sphere and every other type
                    // are kept out of the second list.
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Cylinder || featurebase.FeatureDetails.Featuretype == FeatureType.Cone || featurebase.FeatureDetails.Featuretype == FeatureType.Line) { FeatureListOption2.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption2 = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption2);
                ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption2;
                // Same rule as the first list: an empty list leaves FeatureName2 unchanged.
                if (ObservedFeatureListOption2.Count > 0) ConstructFeaturesViewModel.FeatureName2 = 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
        }
    }
}
