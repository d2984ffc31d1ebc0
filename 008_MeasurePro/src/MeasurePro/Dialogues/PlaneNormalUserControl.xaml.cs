/*
 * Fills the two pickers of the plane-normal dialogue from the main window's feature tree, reached
 * through the ConstructFeaturesViewModel that is also the binding context. Initialize puts Point
 * features in the first list. It builds the second list by exclusion, keeping any feature that is
 * not a Cylinder, Cone, Sphere, Point or Line. Each list keeps tree order, and its position is set
 * to 0 only when the list is non-empty. Initialize needs the view-model constructor, because the
 * parameterless one leaves that field null.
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
    /// Interaction logic for PlaneNormalUserControl.xaml
    /// </summary>
    public partial class PlaneNormalUserControl : UserControl
    {
        /// <summary>
        /// Assigned only by the view-model constructor. Initialize reads the tree through it and
        /// stores both lists and positions back into it.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public PlaneNormalUserControl()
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
        public PlaneNormalUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                // Exceptions here are logged and swallowed, so a failed build still returns a
                // control, possibly without its view model.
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
                // Clears the held collections first, so if reading the tree throws, the catch
                // leaves both pickers empty.
                ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureListOption1 = new List<string>();
                List<string> FeatureListOption2 = new List<string>();
                var FeatureTree = ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered();
                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // The first list takes only Point features, in the order GetAllFeatureOrdered
                    // returns them.
                    if (featurebase.FeatureDetails.Featuretype == FeatureType.Point) { FeatureListOption1.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption1 = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption1);
                ConstructFeaturesViewModel.FeatureNameOption1 = ObservedFeatureListOption1;
                // 0 is written only when a point exists. Otherwise FeatureName1 keeps its previous
                // value.
                if (FeatureListOption1.Count > 0) ConstructFeaturesViewModel.FeatureName1 = 0;

                foreach (APIFeatureBase featurebase in FeatureTree)
                {
                    // The test works by exclusion: any type other than the five named here is
                    // accepted, so a Plane, or a type not mentioned, is listed. Example: Point A,
                    // Plane P and Sphere S give a second list holding P alone.
                    if (featurebase.FeatureDetails.Featuretype != FeatureType.Cylinder
                        && featurebase.FeatureDetails.Featuretype != FeatureType.Cone
                        && featurebase.FeatureDetails.Featuretype != FeatureType.Sphere
                        && featurebase.FeatureDetails.Featuretype != FeatureType.Point
                        && featurebase.FeatureDetails.Featuretype != FeatureType.Line) { FeatureListOption2.Add(featurebase.FeatureDetails.FeatureName); }
                }
                var ObservedFeatureListOption2 = new System.Collections.ObjectModel.ObservableCollection<string>(FeatureListOption2);
                ConstructFeaturesViewModel.FeatureNameOption2 = ObservedFeatureListOption2;
                // With nothing accepted, FeatureName2 is left unchanged instead of being set to 0.
                if (FeatureListOption2.Count > 0) ConstructFeaturesViewModel.FeatureName2 = 0;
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
