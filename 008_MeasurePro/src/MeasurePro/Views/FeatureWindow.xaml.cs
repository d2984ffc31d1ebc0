/*
 * Hosts one panel at a time in UserControlGrid and switches among the features, relationship, GDT,
 * construct, pick-from-CAD, probing and annotation panels. Each builder method takes a view model,
 * clears the grid, builds a panel around that view model and stores the panel, and in most cases
 * the view model, in fields. The grid is left empty after a build. The matching show method then
 * clears the grid again and adds the stored panel, so the builder must run first; a show call
 * before it changes nothing. Most show methods also write the shared
 * TreeModel.MPCurrentOperationMode, and unloading the control sets it back to None. Every method
 * logs an exception's message and stack trace and returns normally instead of rethrowing.
 */
using API.Globals;
using MeasurePro.Models;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Views
{
    public partial class FeatureWindow : UserControl
    {
        /// <summary>
        /// Panels made by the builder methods are kept so that a show method can put the same
        /// instance back into the grid without rebuilding it. A field stays null until its builder
        /// has succeeded.
        /// </summary>
        private Dialogues.FeaturesMainUserControl FeaturesMainUserControl;
        private Dialogues.RelationshipMainUserControl RelationshipMainUserControl;
        private Dialogues.GDTMainUserControl GDTMainUserControl;
        private Dialogues.CreateMainUserControl CreateMainUserControl;
        private Dialogues.PickFeaturesFromCADUserControl PickFeaturesFromCADUserControl;
        private Dialogues.PointCloudDetailsAndFiltering PCDetailsUserControl;
        private Dialogues.ColormapDetailsAndFiltering ColormapUserControl;
        private Dialogues.FeatureProbingPanel FeatureProbingUserControl;
        private Dialogues.AnnotationPropertiesControl AnnotationPropertiesControl;

        /// <summary>
        /// These are the view models handed to the builders. Some of the show methods read them to
        /// prepare a panel or reset state when it is displayed.
        /// </summary>
        private ViewModels.FeaturesViewModel FeaturesViewModel;
        private ViewModels.ConstructFeaturesViewModel ConstructFeaturesViewModel;
        private ViewModels.RelationshipViewModel RelationshipViewModel;
        private ViewModels.GDTViewModel GDTViewModel;
        private ViewModels.PickFeaturesFromCADViewModel PickFeaturesFromCADViewModel;
        private DialoguesModels.PointCloudDetailsAndFilteringViewModel PCDetailsViewModel;
        private DialoguesModels.ColormapDetailsAndFilteringViewModel ColormapDetailsViewModel;
        private DialoguesModels.FeatureProbingViewModel FeatureProbingViewModel;

        public FeatureWindow()
        {
            try
            {
                // If loading the XAML throws, the error is logged and construction still
                // completes.
                InitializeComponent();
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        public void SetFeaturesUserControl(ViewModels.FeaturesViewModel featuresViewModel)
        {
            try
            {
                // Clearing before the build leaves the grid empty; the new panel appears only
                // after SetFeaturesUserControl is followed by SetFeatureAsGridUserControl.
                UserControlGrid.Children.Clear();
                // If this constructor throws, the field keeps the previously built panel, and
                // FeaturesViewModel is not updated because the assignment below is skipped.
                FeaturesMainUserControl = new Dialogues.FeaturesMainUserControl(featuresViewModel);

                FeaturesViewModel = featuresViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        public void SetCreateFeaturesUserControl(ViewModels.ConstructFeaturesViewModel constructFeaturesViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                CreateMainUserControl = new Dialogues.CreateMainUserControl(constructFeaturesViewModel);
                ConstructFeaturesViewModel = constructFeaturesViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Unlike SetFeaturesUserControl, this builder also returns the panel. After a failed build
        /// it returns the panel built earlier, or null if none was ever built.
        /// </summary>
        public Dialogues.RelationshipMainUserControl SetRelationshipControl (ViewModels.RelationshipViewModel relationshipViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                RelationshipMainUserControl = new Dialogues.RelationshipMainUserControl(relationshipViewModel);
                RelationshipViewModel = relationshipViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return RelationshipMainUserControl;
        }

        public void SetGDTControl(ViewModels.GDTViewModel gdtViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                GDTMainUserControl = new Dialogues.GDTMainUserControl(gdtViewModel);
                GDTViewModel = gdtViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Builds the pick-from-CAD panel and returns it. A failed build returns the earlier panel
        /// or null, as in SetRelationshipControl.
        /// </summary>
        public Dialogues.PickFeaturesFromCADUserControl SetPickFeaturesFromCADUserControl(ViewModels.PickFeaturesFromCADViewModel pickFeaturesFromCADViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                PickFeaturesFromCADUserControl = new Dialogues.PickFeaturesFromCADUserControl(pickFeaturesFromCADViewModel);
                PickFeaturesFromCADViewModel = pickFeaturesFromCADViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return PickFeaturesFromCADUserControl;
        }

        /// <summary>
        /// Builds the probing panel for the given view model; the parameterless overload further
        /// down displays it.
        /// </summary>
        public Dialogues.FeatureProbingPanel SetFeatureProbeUserControl(DialoguesModels.FeatureProbingViewModel featureProbingViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                FeatureProbingUserControl = new Dialogues.FeatureProbingPanel(featureProbingViewModel);
                FeatureProbingViewModel = featureProbingViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return FeatureProbingUserControl;
        }

        /// <summary>
        /// Builds the annotation panel without storing the view model. The two
        /// SetAnnotationPropertiesAsGridUserControl overloads fill the panel before they show it.
        /// </summary>
        public void SetAnnotationPropertiesControl(ViewModels.AnnotationPropertiesViewModel annotationPropertiesViewModel)
        {
            try
            {
                UserControlGrid.Children.Clear();
                AnnotationPropertiesControl = new Dialogues.AnnotationPropertiesControl(annotationPropertiesViewModel);
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Returns the last panel built by SetFeaturesUserControl, or null if that builder has not
        /// yet succeeded.
        /// </summary>
        public Dialogues.FeaturesMainUserControl GetFeaturesUserControl()
        {
            try
            {
                return FeaturesMainUserControl;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Returns the last GDT panel built, or null before SetGDTControl has succeeded.
        /// </summary>
        public Dialogues.GDTMainUserControl GetGDTUserControl()
        {
            try
            {
                return GDTMainUserControl;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Returns the last construct panel built, or null before SetCreateFeaturesUserControl has
        /// succeeded.
        /// </summary>
        public Dialogues.CreateMainUserControl GetCreateUserControl()
        {
            try
            {
                return CreateMainUserControl;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Returns the stored probing view model, not the panel. It is null until
        /// SetFeatureProbeUserControl(viewModel) has completed.
        /// </summary>
        public DialoguesModels.FeatureProbingViewModel GetFeatureProbeUserControl()
        {
            try
            {
                return FeatureProbingViewModel;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

            return null;
        }

        /// <summary>
        /// Shows the features panel and sets the operation mode to None. It also sets the
        /// pick-from-CAD feature type to None, so a selection made for CAD picking does not carry
        /// over.
        /// </summary>
        public void SetFeatureAsGridUserControl()
        {
            try
            {
                // When the panel was never built, nothing changes: the grid keeps its current
                // content and the operation mode keeps its value.
                if (FeaturesMainUserControl != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(FeaturesMainUserControl);
                    TreeModel.MPCurrentOperationMode = MPOperationMode.None;
                    PickFeaturesFromCADViewModel.FeatureTypeToBePickedStatic = ExtractFeaturesEnum.None;
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Shows the stored relationship panel and sets the operation mode to None. It does nothing
        /// if SetRelationshipControl never succeeded.
        /// </summary>
        public void SetRelationshipAsGridUserControl()
        {
            try
            {
                if (RelationshipMainUserControl != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(RelationshipMainUserControl);
                    TreeModel.MPCurrentOperationMode = MPOperationMode.None;
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Shows the stored GDT panel and sets the operation mode to None. It does nothing if
        /// SetGDTControl never succeeded.
        /// </summary>
        public void SetGDTMainAsGridUserControl()
        {
            try
            {
                if (GDTMainUserControl != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(GDTMainUserControl);
                    TreeModel.MPCurrentOperationMode = MPOperationMode.None;
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Shows the construct panel, rebuilds its features menu from the feature type selected
        /// earlier, and then switches the operation mode to ConstructFeature.
        /// </summary>
        public void SetCreateAsGridUserControl()
        {
            try
            {
                if (CreateMainUserControl != null)
                {
                    this.UserControlGrid.Children.Clear();
                    this.UserControlGrid.Children.Add(CreateMainUserControl);
                    // FeatureTypeSelected is cast to FeatureType and passed by ref. The menu is
                    // updated through the view model held by CreateMainUserControl, not through
                    // the ConstructFeaturesViewModel field.
                    FeatureType FeatureTypeEnum = (FeatureType)ConstructFeaturesViewModel.FeatureTypeSelected;
                    CreateMainUserControl.ConstructFeaturesViewModel.UpdateFeaturesMenu(ref FeatureTypeEnum);
                    // The mode is set last. If the menu update throws, the panel is already in the
                    // grid but the mode keeps its previous value.
                    TreeModel.MPCurrentOperationMode = MPOperationMode.ConstructFeature;
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Shows the pick-from-CAD panel and sets the mode to PickFromCAD. Mirroring
        /// SetFeatureAsGridUserControl, it sets the features view model's pick type to None, then
        /// lets the pick view model refresh for the switch.
        /// </summary>
        public void SetPickFeatureFromCADAsGridUserControl()
        {
            try
            {
                if (PickFeaturesFromCADUserControl != null)
                {
                    UserControlGrid.Children.Clear();
                    UserControlGrid.Children.Add(PickFeaturesFromCADUserControl);
                    TreeModel.MPCurrentOperationMode = MPOperationMode.PickFromCAD;
                    FeaturesViewModel.FeatureTypeToBePickedStatic = FeatureType.None;
                    PickFeaturesFromCADViewModel.UpdateAfterSwitchingToPickOnCAD();
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }

        }

        /// <summary>
        /// This parameterless overload shows the probing panel built earlier. Unlike the other show
        /// methods, it leaves the operation mode unchanged.
        /// </summary>
        public void SetFeatureProbeUserControl()
        {
            try
            {
                if (FeatureProbingUserControl != null)
                {
                    UserControlGrid.Children.Clear();
                    // The probe type list is refilled and index 0 is selected before the panel is
                    // added, so every showing starts from the first entry.
                    FeatureProbingViewModel.PopulateProbeTypeList();
                    FeatureProbingViewModel.ProbingIndexSelected = 0;
                    UserControlGrid.Children.Add(FeatureProbingUserControl);
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Shows the annotation panel set up from a template. The template maps each report item
        /// type to a set of properties with a true or false flag. The operation mode is not
        /// changed.
        /// </summary>
        public void SetAnnotationPropertiesAsGridUserControl(Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> template)
        {
            try
            {
                if (AnnotationPropertiesControl != null)
                {
                    this.UserControlGrid.Children.Clear();
                    // Setup runs before the panel is added. If it throws, the grid has already
                    // been cleared and stays empty.
                    AnnotationPropertiesControl.SetUpAnnotationFieldsTemplate(template);
                    this.UserControlGrid.Children.Add(AnnotationPropertiesControl);
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// Works like the template overload, but fills the panel from the properties of the given
        /// IAnnotationable item.
        /// </summary>
        public void SetAnnotationPropertiesAsGridUserControl(IAnnotationable item)
        {
            try
            {
                if (AnnotationPropertiesControl != null)
                {
                    this.UserControlGrid.Children.Clear();
                    AnnotationPropertiesControl.SetUpAnnotationableItemProperties(item);
                    this.UserControlGrid.Children.Add(AnnotationPropertiesControl);
                }
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }

        /// <summary>
        /// When the control is unloaded, the shared operation mode goes back to None, so a mode
        /// such as ConstructFeature or PickFromCAD set by a shown panel is not left active.
        /// </summary>
        private void UserControl_Unloaded(object sender, RoutedEventArgs e)
        {
            try
            {
                TreeModel.MPCurrentOperationMode = MPOperationMode.None;
            }
            catch (Exception ex_)
            {
                LogError.logger.Error($"Exception Message: {ex_.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex_.StackTrace}");
            }
        }
    }
}
