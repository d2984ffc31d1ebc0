/*
 * Fills the first option list of the shared ConstructFeaturesViewModel with the names of features
 * that are not cylinders, cones, spheres, lines or points, in tree order, when Initialize is
 * called. The view model is also set as DataContext, so the XAML binds to the list filled here.
 * The second option list is not touched.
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
    /// Interaction logic for PlaneFeatureUserControl.xaml
    /// </summary>
    public partial class PlaneFeatureUserControl : UserControl
    {
        /// <summary>
        /// Set by the second constructor and read by Initialize; it stays null after the
        /// parameterless constructor.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        #region Constructor
        /// <summary>
        /// Loads only the XAML, so a later Initialize call fails and only logs the error.
        /// </summary>
        public PlaneFeatureUserControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller still gets a control
                // object.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public PlaneFeatureUserControl(ConstructFeaturesViewModel featuresViewModel)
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
                // This empties the view model's current collection in place before a new one is
                // assigned.
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                List<string> FeatureName1List = new List<string>();

                foreach (var feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    // This is an exclusion list, so any other feature type passes, including types
                    // added later. Example: a tree of Plane1, Line1, Circle1, Point1, Slot1 gives
                    // [Plane1, Circle1, Slot1].
                    if (feature.FeatureDetails.Featuretype != FeatureType.Cylinder && feature.FeatureDetails.Featuretype != FeatureType.Cone && feature.FeatureDetails.Featuretype != FeatureType.Sphere && feature.FeatureDetails.Featuretype != FeatureType.Line && feature.FeatureDetails.Featuretype != FeatureType.Point)
                    {
                        FeatureName1List.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> obFeatureName1List = new ObservableCollection<string>(FeatureName1List);
                ConstructFeaturesViewModel.FeatureNameOption1 = obFeatureName1List;
                // FeatureName1 is set to 0 only when at least one feature passed the filter;
                // otherwise it keeps its earlier value.
                if (FeatureName1List.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure inside Initialize, such as a null view model, is logged here and
                // swallowed.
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
