/*
 * Fills the first option list of the shared ConstructFeaturesViewModel with the names of all
 * cylinder features in the feature tree, kept in tree order, when Initialize is called. The view
 * model is also set as DataContext, so the XAML binds to the lists filled here. The second option
 * list is not touched.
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
    /// Interaction logic for CircleCylinderUserControl.xaml
    /// </summary>
    public partial class CircleCylinderUserControl : UserControl
    {
        /// <summary>
        /// Set by the second constructor and read by Initialize; it stays null if the parameterless
        /// constructor is used.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        #region Constructor
        /// <summary>
        /// Loads only the XAML, so a later Initialize call fails and only logs the error.
        /// </summary>
        public CircleCylinderUserControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {
                // The exception is logged and not rethrown, so the caller still gets a control
                // object even if the XAML failed to load.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public CircleCylinderUserControl(ConstructFeaturesViewModel featuresViewModel)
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
                // This empties the collection the view model holds now, in place, before a new one
                // is assigned below.
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                List<string> FeatureNameList = new List<string>();

                // Only features whose type is Cylinder pass. Example: a tree of Plane1, Cyl1,
                // Circle1, Cyl2 gives [Cyl1, Cyl2].
                foreach (var feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                    {
                        FeatureNameList.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                ObservableCollection<string> obFeatureNameList = new ObservableCollection<string>(FeatureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = obFeatureNameList;
                // FeatureName1 is set to 0 only when at least one cylinder was found; otherwise it
                // keeps whatever value it had.
                if (FeatureNameList.Count > 0)
                {
                    ConstructFeaturesViewModel.FeatureName1 = 0;
                }
            }
            catch (Exception ex)
            {
                // Any failure, including a null view model, is logged here and swallowed.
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
