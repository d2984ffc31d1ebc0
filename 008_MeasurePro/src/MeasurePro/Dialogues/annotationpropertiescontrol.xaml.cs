using API.Globals;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;

namespace MeasurePro.Dialogues
{
    /// <summary>
    /// Interaction logic for AnnotationPropertiesControl.xaml
    /// </summary>
    public partial class AnnotationPropertiesControl : UserControl
    {
        /// <summary>
        /// The dialog's ViewModel. Used to determine functions to perform during the following dialog operations/click events: 
        /// Clicking ok, Clicking cancel, clicking restore defaults.
        /// </summary>
        private AnnotationPropertiesViewModel viewModel { get; set; }

        /// <summary>
        /// If dialog is being used to set annotation properties for the specified <see cref="IAnnotationable"/> object in 
        /// <see cref="AnnotationPropertiesViewModel.AnnotationableItem"/>.
        /// </summary>
        private IAnnotationable annotationableItem;

        /// <summary>
        /// A dictionary containing each of the properties associated with the specified <see cref="IAnnotationable"/> object 
        /// in <see cref="AnnotationPropertiesViewModel.AnnotationableItem"/>, and their respective visibility booleans. 
        /// </summary>
        private Dictionary<ReportItemProperty, bool> annotationFields;

        /// <summary>
        /// If dialog is being used to set annotation properties for all the <see cref="IAnnotationable"/> object types 
        /// in <see cref="AnnotationPropertiesViewModel.AnnotationTemplate"/>. 
        /// </summary>
        private Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> annotationTemplate;

        /// <summary>
        /// List of the <see cref="ReportItemType"/> values present in <see cref="AnnotationPropertiesViewModel.AnnotationTemplate"/> 
        /// that correspond to the annotation properties that have been changed by the user since the last time the dialog was opened. 
        /// </summary>
        private List<ReportItemType> changedTemplateTypes;


        /// <summary>
        /// Constructs a new <see cref="AnnotationPropertiesControl"/> for either editing a Measurepro object's annotation properties 
        /// (i.e. features and relationships) or the default application template for new objects' annotation properties.
        /// </summary>
        /// <param name="viewModel">The dialog's ViewModel. Used to determine functions to perform during the following dialog 
        /// operations/click events: clicking ok, clicking cancel, clicking restore defaults.</param>
        public AnnotationPropertiesControl(AnnotationPropertiesViewModel viewModel)
        {
            try
            {
                InitializeComponent();
                this.viewModel = viewModel;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets up the annotation properties visible to the user for editing to be those of the specified annotationable item. 
        /// </summary>
        /// <param name="item">A Measurepro object pulled from the currently open file that holds annotation properties information.</param>
        public void SetUpAnnotationableItemProperties(IAnnotationable item)
        {
            try
            {
                // Must be set before the overload runs, because the overload checks this item's
                // type to decide which panel gets the check boxes.
                annotationableItem = item;
                SetUpAnnotationableItemProperties(item.AnnotationFields);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Populates the dialog's GroupBoxes with the annotation properties for the specified annotationable item. 
        /// </summary>
        /// <param name="annotationFields">A dictionary containing annotation properties for a measurepro object as its keys, 
        /// and their visibility booleans as its values.</param>
        private void SetUpAnnotationableItemProperties(Dictionary<ReportItemProperty, bool> annotationFields)
        {
            try
            {
                // In single-item mode both boxes start hidden. Only the box matching the item's
                // kind is shown, and only once a check box is added to it.
                InstructionsTextBlock.Text = Properties.Resources.AnnotationPropertiesSingleItemInstructions;
                FeaturesBox.Visibility = Visibility.Collapsed;
                RelationshipsBox.Visibility = Visibility.Collapsed;
                FeatureScrollViewer.Background = Brushes.Transparent;
                RelationshipScrollViewer.Background = Brushes.Transparent;
                FeaturesPanel.Children.Clear();
                RelationshipsPanel.Children.Clear();
                // A null template marks single-item mode for the OK and Restore Defaults handlers.
                annotationTemplate = null;
                // The check boxes edit a deep copy. The item's own dictionary stays as it was
                // until OK assigns the copy to it, so Cancel discards every change.
                this.annotationFields = DeepCopyAClass.DeepClone(annotationFields);

                // The loop reads the passed dictionary for keys and starting values, while the
                // check box handlers write into the copy.
                foreach (var property in annotationFields.Keys)
                {
                    CheckBox c = MakeCheckBox(property, annotationFields[property]);
                    // An item that is neither a feature nor a relationship gets no check boxes,
                    // and both boxes stay hidden.
                    if (annotationableItem is APIFeatureBase)
                    {
                        FeaturesPanel.Children.Add(c);
                        FeaturesBox.Visibility = Visibility.Visible;
                    }
                    else if (annotationableItem is RelationshipDetails)
                    {
                        RelationshipsPanel.Children.Add(c);
                        RelationshipsBox.Visibility = Visibility.Visible;
                    }
                }
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Sets up the annotation properties visible to the user for editing to look official. 
        /// For use when dialog is being used to set annotation properties for all templates. 
        /// </summary>
        /// <param name="annotationTemplate">A dictionary containing dictionaries. The dictionaries that serve as the 
        /// values in this dictionary have the names of annotation properties as its keys, and their respective 
        /// visibility booleans as its values. The corresponding keys in the outer dictionary are the <see cref="ReportItemType"/> 
        /// values for which these lists correspond.</param>
        public void SetUpAnnotationFieldsTemplate(Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> annotationTemplate)
        {
            try
            {
                // In template mode both boxes are always shown, and each report item type gets its
                // own expander.
                InstructionsTextBlock.Text = Properties.Resources.AnnotationPropertiesTemplateInstructions;
                FeaturesBox.Visibility = Visibility.Visible;
                RelationshipsBox.Visibility = Visibility.Visible;
                FeatureScrollViewer.Background = Brushes.White;
                RelationshipScrollViewer.Background = Brushes.White;
                FeaturesPanel.Children.Clear();
                RelationshipsPanel.Children.Clear();
                // A null item marks template mode for the OK and Restore Defaults handlers.
                annotationableItem = null;
                // Edits go into a deep copy, so the caller's template is unchanged unless OK saves
                // it.
                this.annotationTemplate = DeepCopyAClass.DeepClone(annotationTemplate);
                // Change tracking restarts on every set-up, so only types edited since then are
                // pushed to existing annotations.
                changedTemplateTypes = new List<ReportItemType>();
                foreach (var itemType in annotationTemplate.Keys)
                {
                    Expander e = new Expander()
                    {
                        Header = itemType.ReportItemTypeToString(),
                        Margin = new Thickness(0, 0, 0, 5),
                    };
                    StackPanel sp = new StackPanel();
                    int index = 0;
                    foreach (var property in annotationTemplate[itemType].Keys)
                    {
                        CheckBox c = MakeCheckBox(itemType, property, annotationTemplate[itemType][property]);
                        Border b = new Border()
                        {
                            BorderBrush = Brushes.Black,
                            BorderThickness = index == 0 ? new Thickness(1) : new Thickness(1, 0, 1, 1),
                        };
                        b.Child = c;
                        // A type with a single property gets only the top margin, because the
                        // last-item branch is an else-if.
                        if (index == 0)
                        {
                            b.Margin = new Thickness(0, 5, 0, 0);
                        }
                        else if (index == annotationTemplate[itemType].Keys.Count - 1) //set last item's margin to (0,0,0,5)
                        {
                            b.Margin = new Thickness(0, 0, 0, 5);
                        }
                        sp.Children.Add(b);
                        index++; 
                    }
                    e.Content = sp;
                    // A type goes to a panel by matching its enum name against the FeatureType or
                    // RelationshipType names. A type whose name is in neither enum is built but
                    // never shown.
                    if (Enum.GetNames(typeof(FeatureType)).Contains(Enum.GetName(typeof(ReportItemType), itemType)))
                    {
                        FeaturesPanel.Children.Add(e);
                    }
                    else if (Enum.GetNames(typeof(RelationshipType)).Contains(Enum.GetName(typeof(ReportItemType), itemType)))
                    {
                        RelationshipsPanel.Children.Add(e);
                    }
                }
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Creates checkboxes for annotation properties in a <see cref="IAnnotationable"/> object's annotation properties GroupBoxes. 
        /// Each checkbox's checked state depends on its corresponding property's visibility boolean in the specified <see cref="IAnnotationable"/> object's annotation properties.
        /// </summary>
        /// <param name="propertyName">The name of the annotation property for this object to appear in the checkbox.</param>
        /// <param name="originalChecked">Whether or not the property is visible or not in the Measurepro annotation associated with this checkbox.</param>
        /// <returns>The <see cref="CheckBox"/> for the specified <see cref="ReportItemProperty"/> value.</returns>
        private CheckBox MakeCheckBox(ReportItemProperty propertyName, bool originalChecked)
        {
            try
            {
                CheckBox c = new CheckBox()
                {
                    Content = propertyName.ReportItemPropertyToFullString(),
                    IsChecked = originalChecked,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(5, 10, 5, 10),
                };
                // The handlers are attached after IsChecked is set in the initializer, so the
                // starting value does not fire them. They write only into the copy in
                // annotationFields.
                c.Unchecked += (sender, e) =>
                {
                    annotationFields[propertyName] = false;
                };
                c.Checked += (sender, e) =>
                {
                    annotationFields[propertyName] = true;
                };
                return c;
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }

        private CheckBox MakeCheckBox(ReportItemType settingType, ReportItemProperty propertyName, bool originalChecked)
        {
            try
            {
                CheckBox c = new CheckBox()
                {
                    Content = propertyName.ReportItemPropertyToFullString(),
                    IsChecked = originalChecked,
                    VerticalAlignment = VerticalAlignment.Center,
                    HorizontalAlignment = HorizontalAlignment.Left,
                    Margin = new Thickness(5, 10, 5, 10),
                };
                // Besides updating the copy, each toggle records its type once. Toggling a box
                // back still leaves the type marked as changed.
                c.Unchecked += (sender, e) =>
                {
                    annotationTemplate[settingType][propertyName] = false;
                    if (!changedTemplateTypes.Contains(settingType))
                    {
                        changedTemplateTypes.Add(settingType);
                    }
                };
                c.Checked += (sender, e) =>
                {
                    annotationTemplate[settingType][propertyName] = true;
                    if (!changedTemplateTypes.Contains(settingType))
                    {
                        changedTemplateTypes.Add(settingType);
                    }
                };
                return c;
            }

            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;

        }

        /// <summary>
        /// Sets the visibility settings in the all of the  objects in the annotation editor window, 
        /// and closes the dialog.
        /// </summary>
        private void OkButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // Single-item mode is checked first. A null item with a set template means
                // template mode, and with neither set, OK only closes the panel.
                if (annotationableItem != null)
                {
                    annotationableItem.AnnotationFields = annotationFields;
                    viewModel.SaveAnnotationableItem(annotationableItem);
                }
                //Update item type to correspond to new annotation fields.
                else if (annotationTemplate != null)
                {
                    // The template is saved before existing annotations of the changed types are
                    // updated from it.
                    viewModel.SaveAnnotationPropertiesTemplate(annotationTemplate);
                    viewModel.UpdateAnnotationsToTemplate(changedTemplateTypes);
                }
                viewModel.CloseAnnotationPanel();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Closes the annotation editor window without setting any visibility settings.
        /// </summary>
        private void CancelButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                viewModel.CloseAnnotationPanel();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Restores the annotation checkboxes to the their respective default visibility settings.
        /// </summary>
        private void RestoreDefaultsButton_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                if (annotationableItem != null)
                {
                    string name = "";
                    if (annotationableItem is APIFeatureBase)
                    {
                        APIFeatureBase f = (APIFeatureBase)annotationableItem;
                        // The FeatureType or RelationshipType name must also exist as a
                        // ReportItemType name for the lookup below to work.
                        name = Enum.GetName(typeof(FeatureType), f.FeatureDetails.Featuretype);
                    }
                    else
                    {
                        RelationshipDetails f = (RelationshipDetails)annotationableItem;
                        name = Enum.GetName(typeof(RelationshipType), f.RelationshipType);
                    }
                    ReportItemType type = name.ToEnumByName<ReportItemType>();
                    // Goes through the private overload, which deep-copies the defaults, so later
                    // check box edits never change DefaultAnnotationTemplate. The item's own
                    // fields change only if OK is then clicked.
                    SetUpAnnotationableItemProperties(AnnotationPropertiesViewModel.DefaultAnnotationTemplate[type]);
                }
                else if (annotationTemplate != null)
                {
                    // Rebuilding resets changedTemplateTypes to an empty list, so the list must be
                    // assigned after this call.
                    SetUpAnnotationFieldsTemplate(AnnotationPropertiesViewModel.DefaultAnnotationTemplate);
                    // Marking every listed type as changed makes OK push the restored defaults to
                    // all existing annotations of those types.
                    changedTemplateTypes = new List<ReportItemType>
                    {
                        ReportItemType.Circle,
                        ReportItemType.Cylinder,
                        ReportItemType.Cone,
                        ReportItemType.Line,
                        ReportItemType.Plane,
                        ReportItemType.Point,
                        ReportItemType.Rectangle,
                        ReportItemType.Slot,
                        ReportItemType.Sphere,
                        ReportItemType.Distance,
                        ReportItemType.Angle
                    };
                }
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
