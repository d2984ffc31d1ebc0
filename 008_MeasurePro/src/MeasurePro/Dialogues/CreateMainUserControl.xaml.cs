/*
 * Hosts the feature-construction panel. Given a feature type and a construct method, it puts a
 * single child control into FeatureTypeUserControlGrid. The view model passed to the constructor
 * becomes the DataContext of this control and of every child panel it builds, so all panels work
 * on the same state. Numerical and projection panels are built anew on each Initialize call. The
 * features and intersection panels are built once in the constructor, and the same instances are
 * re-added on later calls. Initialize remembers the last feature type it showed and uses it when
 * asked for None, and the constructors and Initialize log exceptions instead of rethrowing them.
 */
using API;
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows.Shapes;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for CreateMainUserControl.xaml
    /// </summary>
    public partial class CreateMainUserControl : UserControl
    {
        /// <summary>
        /// Shared view model, passed to every child panel this control creates. Only the
        /// constructor that takes a view model sets it, so after the parameterless constructor it
        /// stays null.
        /// </summary>
        public ConstructFeaturesViewModel ConstructFeaturesViewModel;
        /// <summary>
        /// Numerical panels for each feature type. Each field is replaced by a new instance
        /// whenever Initialize shows that type with the Numerical method, so the field only holds
        /// the latest one.
        /// </summary>
        private CreateNumSphereUserControl CreateNumSphereUserControl;
        private CreateNumCircleUserControl CreateNumCircleUserControl;
        private CreateNumPlaneUserControl CreateNumPlaneUserControl;
        private CreateNumCylinderUserControl CreateNumCylinderUserControl;
        private FeaturesEdgesUserControl FeaturesEdgesUserControl;
        private CreateNumLineUserControl CreateNumLineUserControl;
        private CreateNumPointUserControl CreateNumPointUserControl;
        private CreateNumConeUserControl CreateNumConeUserControl;
        private CreateNumSlotUserControl CreateNumSlotUserControl;
        private CreateNumRectangleUserControl CreateNumRectangleUserControl;
        /// <summary>
        /// Built once in the view-model constructor. For every feature type with the Features
        /// method, Initialize adds this same instance back to the grid.
        /// </summary>
        private CreateFeatMainUserControl CreateFeatMainUserControl;
        /// <summary>
        /// Built once in the view-model constructor. Initialize reuses this instance for every
        /// feature type when the method is Intersection.
        /// </summary>
        private CreateIntMainUserControl CreateIntMainUserControl;
        /// <summary>
        /// Unlike the features and intersection panels, this is rebuilt on each Initialize call
        /// that uses the Projection method.
        /// </summary>
        private CreateProjMainUserControl CreateProjMainUserControl;

        /// <summary>
        /// Feature type from the last Initialize call that got through the switch, used in place of
        /// FeatureType.None. It starts as Plane, so a first call with None shows the plane panel.
        /// </summary>
        private FeatureType PreviousUsedFeatureType = FeatureType.Plane;


        /// <summary>
        /// Builds only the XAML tree. The view model, the DataContext and the reused features and
        /// intersection panels stay unset, because only the other constructor assigns them. An
        /// exception from InitializeComponent is logged and swallowed.
        /// </summary>
        public CreateMainUserControl()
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
        /// <summary>
        /// Wires the control to a shared view model and prebuilds the features and intersection
        /// panels. An exception is logged, not rethrown, so the caller can get an instance that is
        /// only partly set up, such as one with the view model assigned but the child panels
        /// missing.
        /// </summary>
        public CreateMainUserControl(ConstructFeaturesViewModel featuresViewModel)
        {
            try
            {
                InitializeComponent();
                ConstructFeaturesViewModel = featuresViewModel;
                // Both panels receive the field assigned on the previous line, so the order
                // matters: running these before that assignment would hand them null.
                CreateFeatMainUserControl = new CreateFeatMainUserControl(ConstructFeaturesViewModel);
                CreateIntMainUserControl = new CreateIntMainUserControl(ConstructFeaturesViewModel);
                // Makes the view model the binding source for this control and, through WPF
                // DataContext inheritance, for any child that does not set its own.
                this.DataContext = featuresViewModel;
                // Each construction resets the view model's active method to Numerical, whatever
                // method was active before.
                featuresViewModel.ActiveConstructMethod = ConstructMethod.Numerical;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
        /// <summary>
        /// Replaces the grid content with the panel for the given feature type and method.
        /// featureType is ref: it is rewritten to the remembered type when it is None, and the
        /// features, intersection and projection panels may change it further through their own ref
        /// Initialize. The final value goes back to the caller and into PreviousUsedFeatureType,
        /// while constructMethod is only read. Example: a call with Circle, then a call with None
        /// and Numerical, shows a new circle panel and sets the caller's variable to Circle.
        /// </summary>
        public void Initialize(ref FeatureType featureType, ref ConstructMethod constructMethod)
        {
            try
            {
                // Clearing first keeps at most one panel in the grid, and if the method matches no
                // branch below, the grid stays empty. It also detaches a reused features or
                // intersection panel, which lets that same element be added again, since a WPF
                // element can have only one parent.
                FeatureTypeUserControlGrid.Children.Clear();

                // None means no type was chosen, so fall back to the last shown type (Plane before
                // any call).
                if (featureType == FeatureType.None)
                {
                    featureType = PreviousUsedFeatureType;
                }

                // Every case follows one pattern, testing the methods in this order: Numerical
                // builds a type-specific panel, Features and Intersection reuse the prebuilt
                // shared panels, and Projection builds a new projection panel. A feature type with
                // no case adds nothing, yet still becomes PreviousUsedFeatureType.
                switch (featureType)
                {
                    case FeatureType.Sphere:                      
                        // A fresh panel per call, so input in an earlier sphere panel carries over
                        // only if it lives in the shared view model.
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumSphereUserControl = new CreateNumSphereUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumSphereUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            // The shared panel is put into the grid first and then told which
                            // feature type to set itself up for.
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            // Projection panels are not reused: each call drops the previous
                            // instance and builds a new one from the shared view model.
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    // Circle and the cases after it repeat the sphere pattern, and only the
                    // numerical panel class differs between them.
                    case FeatureType.Circle:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumCircleUserControl = new CreateNumCircleUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumCircleUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Plane:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumPlaneUserControl = new CreateNumPlaneUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumPlaneUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Cylinder:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumCylinderUserControl = new CreateNumCylinderUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumCylinderUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Line:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumLineUserControl = new CreateNumLineUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumLineUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Point:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumPointUserControl = new CreateNumPointUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumPointUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Cone:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumConeUserControl = new CreateNumConeUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumConeUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            // intersection View
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            // projection View
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Slot:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumSlotUserControl = new CreateNumSlotUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumSlotUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                    case FeatureType.Rectangle:
                        if (constructMethod == ConstructMethod.Numerical)
                        {
                            CreateNumRectangleUserControl = new CreateNumRectangleUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateNumRectangleUserControl);
                        }
                        else if (constructMethod == ConstructMethod.Features)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateFeatMainUserControl);
                            CreateFeatMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Intersection)
                        {
                            FeatureTypeUserControlGrid.Children.Add(CreateIntMainUserControl);
                            CreateIntMainUserControl.Initialize(ref featureType);
                        }
                        else if (constructMethod == ConstructMethod.Projection)
                        {
                            CreateProjMainUserControl = new CreateProjMainUserControl(ConstructFeaturesViewModel);
                            FeatureTypeUserControlGrid.Children.Add(CreateProjMainUserControl);
                            CreateProjMainUserControl.Initialize(ref featureType);
                        }
                        break;
                }

                // Also records any change the child panels made to featureType. A throw inside the
                // switch skips this line, so the previously remembered type stays.
                PreviousUsedFeatureType = featureType;
            }
            catch (Exception ex)
            {
                // Errors are logged and swallowed, leaving the grid in whatever state it reached,
                // which may be empty after the Clear.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Asks the view model to refresh the feature options, passing its own FeatureTypeSelected
        /// (cast to FeatureType) and its ConstructMethod. The sender and event arguments are
        /// ignored, so the values come from the view model, not from the combo box. Unlike the rest
        /// of the class, this handler has no try block, so exceptions propagate.
        /// </summary>
        private void ComboBox_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            ConstructFeaturesViewModel.UpdateFeaturesOptionsBasedOnSelection((FeatureType)ConstructFeaturesViewModel.FeatureTypeSelected, ConstructFeaturesViewModel.ConstructMethod);
        }

        /// <summary>
        /// Makes the same call as the handler above, so a selection change in either combo box
        /// triggers the same refresh from the same two view model properties.
        /// </summary>
        private void ComboBox_SelectionChanged_1(object sender, SelectionChangedEventArgs e)
        {
            ConstructFeaturesViewModel.UpdateFeaturesOptionsBasedOnSelection((FeatureType)ConstructFeaturesViewModel.FeatureTypeSelected, ConstructFeaturesViewModel.ConstructMethod);
        }
    }
}
