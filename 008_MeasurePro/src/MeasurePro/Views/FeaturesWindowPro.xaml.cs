/*
 * Shows a feature properties panel in FPUserControlGrid. Three panels are created with
 * parameterless constructors when the control is constructed. SetFeaturePropertiesUserControl
 * replaces the main panel with one bound to the given features view model, shows it at once and
 * keeps the view model. GetFeaturePropertiesUserControl returns whichever main panel is current.
 * Exceptions are logged with their message and stack trace instead of being rethrown.
 */
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    public partial class FeaturePropertiesWindow : UserControl
    {
        /// <summary>
        /// Starts as an unbound instance, so the getter returns a panel even before
        /// SetFeaturePropertiesUserControl has run.
        /// </summary>
        Dialogues.FeaturePropertiesMainUserControl FeaturePropertiesMainUserControl = new Dialogues.FeaturePropertiesMainUserControl();
        Dialogues.FeaturePropertiesMeasuredUserControl FeaturePropertiesMeasuredUserControl = new Dialogues.FeaturePropertiesMeasuredUserControl();
        Dialogues.FeaturePropertiesNominalUserControl FeaturePropertiesNominalUserControl = new Dialogues.FeaturePropertiesNominalUserControl();

        private ViewModels.FeaturesViewModel FeaturesViewModel;

        public FeaturePropertiesWindow()
        {
            try
            {
                InitializeComponent();
            }
            catch (Exception ex_)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex_.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        public void SetFeaturePropertiesUserControl(FeaturesViewModel featuresViewModel)
        {
            try
            {
                // The new panel is added to the grid right away. If its constructor throws, the
                // grid stays empty while the previous panel and view model are kept.
                FPUserControlGrid.Children.Clear();
                FeaturePropertiesMainUserControl = new Dialogues.FeaturePropertiesMainUserControl(featuresViewModel);
                FPUserControlGrid.Children.Add(FeaturePropertiesMainUserControl);
                FeaturesViewModel = featuresViewModel;
            }
            catch (Exception ex_)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex_.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        public Dialogues.FeaturePropertiesMainUserControl GetFeaturePropertiesUserControl()
        {
            try
            {
                return FeaturePropertiesMainUserControl;
            }
            catch (Exception ex_)
            {
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex_.Message}");
                Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return null;
        }

        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
        }
    }
}
