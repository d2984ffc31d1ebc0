/*
 * Lists the point features from the feature tree, in tree order, so the user can pick two of them
 * for a line. The second list never offers the point named in FeatureNameStr1. Initialize fills
 * both option lists of the shared ConstructFeaturesViewModel with the same point names. After
 * that, each selection change on SelectionBox1 rebuilds the second list without that name. The
 * handler is attached while the control is built, attached again on each Loaded and removed on
 * Unloaded, so one subscription exists while the control is on screen.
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
    /// Interaction logic for LineTwoPointsUserControl.xaml
    /// </summary>
    public partial class LineTwoPointsUserControl : UserControl
    {
        /// <summary>
        /// Shared with the XAML through DataContext; stays null when the parameterless constructor
        /// is used.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        bool ignore;
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        #region Constructor(s) 
        /// <summary>
        /// Loads only the XAML; with no view model, Initialize logs a failure and the selection
        /// handler is never attached.
        /// </summary>
        public LineTwoPointsUserControl()
        {
            try
            {
                this.InitializeComponent();
            }
            catch (Exception ex)
            {

                // The exception is logged and swallowed, so construction finishes even if the XAML
                // did not load.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public LineTwoPointsUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                this.InitializeComponent();
                this.ConstructFeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;
                // On Unloaded the selection handler is detached, so the control stops rebuilding
                // the second list once it is off screen.
                this.Unloaded += Exit_Click;
                this.Loaded += (s, args) =>
                {
                    // Removing before adding means a reload never leaves two subscriptions;
                    // removing a handler that is not attached does nothing.
                    this.SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
                    this.SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
                };
                // Attached here as well so that changes before the first Loaded are handled; the
                // first Loaded removes it and adds it back, leaving one subscription.
                this.SelectionBox1.SelectionChanged += FeatureComboBox1_SelectionChanged;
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
                // These calls empty the collections the view model holds now, in place, before new
                // collections replace them.
                this.ConstructFeaturesViewModel.FeatureNameOption1.Clear();
                this.ConstructFeaturesViewModel.FeatureNameOption2.Clear();
                List<string> FeatureNameList = new List<string>();

                foreach (var feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
                {
                    if (feature.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        FeatureNameList.Add(feature.FeatureDetails.FeatureName);
                    }
                }
                // The same instance goes to both option properties, so both lists first offer
                // every point, including the one picked first.
                ObservableCollection<string> obFeatureNameList = new ObservableCollection<string>(FeatureNameList);
                ConstructFeaturesViewModel.FeatureNameOption1 = obFeatureNameList;
                ConstructFeaturesViewModel.FeatureNameOption2 = obFeatureNameList;
                // FeatureName1 is set to 0 only when at least one point exists; an empty list
                // leaves its earlier value.
                if (FeatureNameList.Count > 0)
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
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion

        #region Event Handlers
        /// <summary>
        /// Rebuilds the second list from the whole tree on every change. Example: points P1, P2, P3
        /// with FeatureNameStr1 "P1" give [P2, P3], and FeatureName2 is set to 0; a single point
        /// gives an empty list and FeatureName2 is left unchanged.
        /// </summary>
        private void FeatureComboBox1_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            List<string> FeatureNameList = new List<string>();

            foreach (var feature in ConstructFeaturesViewModel.MainWindow_.TreeModel.GetAllFeatureOrdered())
            {
                if (feature.FeatureDetails.Featuretype == FeatureType.Point)
                {
                    // Plain string equality, so every point with that exact name is dropped,
                    // duplicates included.
                    if(feature.FeatureDetails.FeatureName != ConstructFeaturesViewModel.FeatureNameStr1)
                    {
                        FeatureNameList.Add(feature.FeatureDetails.FeatureName);
                    }
                }
            }
            ObservableCollection<string> obFeatureNameList = new ObservableCollection<string>(FeatureNameList);
            ConstructFeaturesViewModel.FeatureNameOption2 = obFeatureNameList;
            if (FeatureNameList.Count > 0)
            {
                ConstructFeaturesViewModel.FeatureName2 = 0;
            }
        }

        private void Exit_Click(object sender, RoutedEventArgs e)
        {
            // This is the same handler that the constructor and Loaded attach; it runs on
            // Unloaded.
            this.SelectionBox1.SelectionChanged -= FeatureComboBox1_SelectionChanged;
        }
        #endregion
    }

}
