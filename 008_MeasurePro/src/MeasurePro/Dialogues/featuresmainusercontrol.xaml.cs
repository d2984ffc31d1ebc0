/*
 * Code-behind for a WPF user control that shows one feature-details control at a time inside
 * FeatureTypeUserControlGrid. The constructor that takes a FeaturesViewModel stores it and makes
 * it the DataContext. Initialize then passes that same view model to whichever detail control it
 * builds, so all of them bind to one shared object. Each Initialize call clears the grid, maps the
 * requested FeatureType to a detail control, adds a new instance and saves the type. That saved
 * type becomes the fallback when a later call passes FeatureType.None. Errors are logged, not
 * rethrown.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows.Controls;


namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for FeaturesMainUserControl.xaml
    /// </summary>
    public partial class FeaturesMainUserControl : UserControl
    {
        /// <summary>
        /// Assigned only by the view-model constructor. After the parameterless constructor it
        /// stays null, and each detail control built by Initialize then gets a null DataContext.
        /// </summary>
        FeaturesViewModel FeaturesViewModel;

        /// <summary>
        /// One field per detail control type. Initialize overwrites only the field for the type it
        /// shows, so the others keep whatever instance they last held even after it leaves the
        /// grid.
        /// </summary>
        FeaturesSphereUserControl? FeaturesSphereUserControl = null;
        FeaturesCircleUserControl? FeaturesCircleUserControl = null;
        FeaturesPlaneUserControl? FeaturesPlaneUserControl = null;
        FeaturesCylinderUserControl? FeaturesCylinderUserControl = null;

        FeaturesEdgesUserControl? FeaturesEdgesUserControl = null;
        FeaturesLineUserControl? FeaturesLineUserControl = null;
        FeaturesSlotUserControl? FeaturesSlotUserControl = null;
        FeaturesConeUserControl? FeaturesConeUserControl = null;
        FeaturesPointUserControl? FeaturesPointUserControl = null;
        FeaturesRectangleUserControl? FeaturesRectangleUserControl = null;

        /// <summary>
        /// Starts as Plane, so a first Initialize call with FeatureType.None shows the plane
        /// control.
        /// </summary>
        FeatureType PreviousUsedFeatureType = FeatureType.Plane;

        public FeaturesMainUserControl()
        {
            try
            {
                InitializeComponent();

               

            }
            catch (Exception ex)
            {

                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        public FeaturesMainUserControl(FeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                FeaturesViewModel = featuresViewModel;
                this.DataContext = featuresViewModel;

            }
            catch (Exception ex)
            {

                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

        }

        /// <summary>
        /// Shows the details user control that matches the given feature type
        /// </summary>
        public void Initialize(ref FeatureType featureType)
        {
            try
            {
                // Clearing first keeps at most one detail control in the grid. If a later step
                // throws, the grid is left empty.
                FeatureTypeUserControlGrid.Children.Clear();

                // Because featureType is passed by ref, this substitution also changes the
                // caller's variable. For example, after Initialize(Cone), a call with a variable
                // holding None shows the cone control and leaves that variable set to Cone.
                if (featureType == FeatureType.None) featureType = PreviousUsedFeatureType;

                // Every call builds a new control instance rather than reusing the stored field,
                // so the shown control always gets fresh bindings to the view model.
                switch (featureType)
                {
                    case FeatureType.Sphere:
                        this.FeaturesSphereUserControl = new FeaturesSphereUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesSphereUserControl);
                        break;

                    case FeatureType.Circle:
                        this.FeaturesCircleUserControl = new FeaturesCircleUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesCircleUserControl);
                        break;

                    case FeatureType.Plane:
                        this.FeaturesPlaneUserControl = new FeaturesPlaneUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesPlaneUserControl);
                        break;

                    case FeatureType.Cylinder:
                        this.FeaturesCylinderUserControl = new FeaturesCylinderUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesCylinderUserControl);
                        break;

                    case FeatureType.Line:
                        this.FeaturesLineUserControl = new FeaturesLineUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesLineUserControl);
                        break;

                    case FeatureType.Slot:
                        this.FeaturesSlotUserControl = new FeaturesSlotUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesSlotUserControl);
                        break;

                    case FeatureType.Cone:
                        this.FeaturesConeUserControl = new FeaturesConeUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesConeUserControl);
                        break;

                    case FeatureType.Edge:
                        this.FeaturesEdgesUserControl = new FeaturesEdgesUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesEdgesUserControl);
                        break;

                    case FeatureType.Point:
                        this.FeaturesPointUserControl = new FeaturesPointUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesPointUserControl);
                        break;

                    case FeatureType.Rectangle:
                        this.FeaturesRectangleUserControl = new FeaturesRectangleUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesRectangleUserControl);
                        break;

                    // Any FeatureType value not listed above falls back to the point control. The
                    // value itself, not Point, is still saved as the previous type below.
                    default:
                        this.FeaturesPointUserControl = new FeaturesPointUserControl(FeaturesViewModel);
                        this.FeatureTypeUserControlGrid.Children.Add(this.FeaturesPointUserControl);
                        break;
                }

                // Saved only when the switch completes without an exception, so a failed call
                // keeps the older fallback type.
                PreviousUsedFeatureType = featureType;
            }
            catch (Exception ex)
            {

                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
    }
}
