/*
 * Manages the annotation template, which records for each report item type which properties an
 * annotation shows. A static table of defaults is extended with RMS entries in the constructor.
 * ImportAnnotationTemplate then merges the JSON config file over a copy of that table.
 * SaveAnnotationPropertiesTemplate stores the result in the static AnnotationTemplate and rewrites
 * the file. The view model also registers itself with the feature window, opens the template or a
 * single item's properties in that panel, and hides the panel. It pushes template or item changes
 * to the tree model and the viewer, and every public method logs and swallows its exceptions.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    #region Options
    /// <summary>
    /// The template tables are static, so every instance shares one active template and one
    /// defaults table.
    /// </summary>
    public class AnnotationPropertiesViewModel : WithNotification
    {
        #region members
        /// <summary>
        /// True means the property is shown by default. Import looks up only the types and
        /// properties listed here, after the constructor has added RMS. Entries in the file with no
        /// counterpart here are therefore never read and disappear when the file is rewritten.
        /// </summary>
        public static readonly Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> DefaultAnnotationTemplate =
                new Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>>
                {
                    {   ReportItemType.Circle,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,true },
                            {ReportItemProperty.Normal, false},
                            {ReportItemProperty.Diameter, true } ,
                        }
                    },
                    {   ReportItemType.Cylinder,
                        new Dictionary<ReportItemProperty, bool>

                        {
                            {ReportItemProperty.Center,true },
                            {ReportItemProperty.Axis, false },
                            {ReportItemProperty.Diameter, true },
                            {ReportItemProperty.Height, true },
                        }
                    },
                    {   ReportItemType.Cone,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Apex,true },
                            {ReportItemProperty.Axis, false },
                            {ReportItemProperty.Height, true },
                            {ReportItemProperty.DistanceToApex, true },
                            {ReportItemProperty.ApexAngle, true}
                        }
                    },
                    {   ReportItemType.Line,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,true },
                            {ReportItemProperty.Axis, false },
                            {ReportItemProperty.Length, true },
                        }
                    },
                    {    ReportItemType.Point,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,true },
                        }
                    },
                    {    ReportItemType.Plane,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,false },
                            {ReportItemProperty.Normal, false }
                        }
                    },
                    {    ReportItemType.Sphere,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,true },
                            {ReportItemProperty.Diameter, true }
                        }
                    },
                    {    ReportItemType.Slot,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,true },
                            {ReportItemProperty.Normal,false },
                            {ReportItemProperty.Axis, false },
                            {ReportItemProperty.Length, true },
                            {ReportItemProperty.Width, true }
                        }
                    },
                    {    ReportItemType.Rectangle,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Center,true },
                            {ReportItemProperty.Normal,false },
                            {ReportItemProperty.Axis,false},
                            {ReportItemProperty.Length, true },
                            {ReportItemProperty.Width, true }
                        }
                    },
                    {    ReportItemType.Distance,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Distance,true },
                            {ReportItemProperty.XDistance, false },
                            {ReportItemProperty.YDistance,false },
                            {ReportItemProperty.ZDistance,false }
                        }
                    },
                    {    ReportItemType.Angle,
                        new Dictionary<ReportItemProperty, bool>
                        {
                            {ReportItemProperty.Angle,true },
                            {ReportItemProperty.XYAngle, false },
                            {ReportItemProperty.YZAngle,false },
                            {ReportItemProperty.XZAngle,false }
                        }
                    },
                };

        /// <summary>
        /// Resolved once, when the type is first used, from the parameter directory in the
        /// settings; import and save both work on this single file.
        /// </summary>
        private static readonly string AnnotationTemplateFilePath = System.IO.Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "AnnotationTemplate.config");

        /// <summary>
        /// Taken from the main window in the constructor; both annotation panels and the template
        /// grid are shown through it.
        /// </summary>
        private FeatureWindow FeatureWindow = null;

        private MainWindowM MainWindow { get; set; }
        /// <summary>
        /// The active template, null until the first import or save sets it.
        /// SaveAnnotationPropertiesTemplate always stores a deep copy, so it shares no dictionaries
        /// with DefaultAnnotationTemplate or with the caller's argument.
        /// </summary>
        public static Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> AnnotationTemplate { get; set; }

        #endregion members

        #region constructor
        public AnnotationPropertiesViewModel(MainWindowM mainWindowM)
        {
            try
            {
                MainWindow = mainWindowM;
                FeatureWindow = MainWindow.MainWin.FeatureWindow;

                // Hands this instance to the feature window before the template is loaded.
                FeatureWindow.SetAnnotationPropertiesControl(this);

                //Adding RMS property
                foreach (ReportItemType key in DefaultAnnotationTemplate.Keys)
                {
                    // Adds RMS = false to every type whose name is also a FeatureType name, Point
                    // excluded. This must happen before the import, which reads only properties
                    // that already exist in the defaults. Because the table is static, the added
                    // entries are seen by all instances.
                    if (Enum.GetNames(typeof(FeatureType)).Contains(key.ToString()) && key != ReportItemType.Point)
                    {
                        DefaultAnnotationTemplate[key].Add(ReportItemProperty.RMS, false);
                    }
                }

                ImportAnnotationTemplate();
            }
            catch (Exception except)
            {
                // A failure before ImportAnnotationTemplate runs leaves AnnotationTemplate unset,
                // and it is only logged here.
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }
        #endregion constructor

        #region methods

        public void OpenAnnotationTemplateTab()
        {
            try
            {
                // Passes the shared AnnotationTemplate dictionary itself to the grid control, then
                // brings the features tab forward.
                FeatureWindow.SetAnnotationPropertiesAsGridUserControl(AnnotationTemplate);
                MainWindow.MainWin.DisplayFeaturesTab();
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void OpenAnnotationPropertiesTab(IAnnotationable item)
        {
            try
            {
                // Uses the same grid control as the template view, but it is given one item's
                // annotation settings instead of the template.
                FeatureWindow.SetAnnotationPropertiesAsGridUserControl(item);
                MainWindow.MainWin.DisplayFeaturesTab();
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void CloseAnnotationPanel()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindow.MainWin.FeaturesContent.Hide();
                }, true, DispatcherPriority.Normal);
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        /// <summary>
        /// changedTemplateTypes lists the report item types whose template entries changed, and
        /// both tree-model updates receive the same list. If the relationship update throws, the
        /// feature update is skipped and the error is only logged.
        /// </summary>
        public void UpdateAnnotationsToTemplate(List<ReportItemType> changedTemplateTypes)
        {
            try
            {
                //Update corresponding relationships first then features as relationship annotations are dependant on feature annotations

                MainWindow.TreeModel.UpdateRelationshipAnnotationsToAnnotationTemplate(changedTemplateTypes);

                MainWindow.TreeModel.UpdateFeatureAnnotationsToAnnotationTemplate(changedTemplateTypes);
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        #region file handling

        /// <summary>
        /// Merges the file over a deep copy of the defaults, then saves the merged result, which
        /// both sets AnnotationTemplate and rewrites the file in full. Example: a file holding only
        /// {"Circle":{"Normal":true}} yields Circle with Normal true, Center and Diameter at their
        /// defaults (true), and every other type at its defaults. The rewritten file then lists
        /// every type and property.
        /// </summary>
        private void ImportAnnotationTemplate()
        {
            try
            {
                // A missing file is created from the defaults, which also sets AnnotationTemplate.
                if (!File.Exists(AnnotationTemplateFilePath))
                {
                    SaveDefaultTemplate();
                    return;
                }

                StreamReader file = File.OpenText(AnnotationTemplateFilePath);
                JsonTextReader reader = new JsonTextReader(file);

                //Check if Json file is empty

                if (!reader.Read())
                {
                    // Read returns false when the file holds no JSON token at all, for example
                    // zero bytes or only whitespace. The file is closed before SaveDefaultTemplate
                    // overwrites the same path.
                    file.Close();
                    SaveDefaultTemplate();
                    return;
                }

                // This cast throws when the top-level JSON value is not an object; the outer catch
                // logs it and, if no template is active yet, applies a copy of the defaults. The file is then not closed.
                Newtonsoft.Json.Linq.JObject json = (Newtonsoft.Json.Linq.JObject)Newtonsoft.Json.Linq.JToken.ReadFrom(reader);
                // Closing here, before the save, releases the handle so the later
                // File.WriteAllText can overwrite the same path.
                file.Close();
                if (json == null)
                    return;

                // Working on a deep copy keeps values from the file out of the shared defaults.
                Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> copyOfDefaultAnnotationTemplate =
                                            DeepCopyAClass.DeepClone(DefaultAnnotationTemplate);

                // Types present in the file but absent from the defaults are never visited.
                foreach (ReportItemType key in DefaultAnnotationTemplate.Keys)
                {
                    string ReportItemName = key.ToString();
                    try
                    {
                        //ReportItemType not found in Annotation template file

                        if (json[ReportItemName] == null)
                        {
                            continue;
                        }

                        var token = json[ReportItemName];
                        foreach (var AnnotationProperty in DefaultAnnotationTemplate[key].Keys)
                        {
                            string PropertyName = AnnotationProperty.ToString();
                            try
                            {
                                // A property missing from this type's object in the file keeps its
                                // default value.
                                if (token[PropertyName] == null)
                                {
                                    continue;
                                }

                                // Value<bool> converts the JSON token. A value it cannot convert
                                // throws, is logged below, and leaves that property at its default
                                // while the remaining properties are still read.
                                copyOfDefaultAnnotationTemplate[key][AnnotationProperty] = token[PropertyName].Value<bool>();
                            }
                            catch (Exception except)
                            {
                                LogError.logger.Error("Error parsing for " + PropertyName + " in " + ReportItemName + " Annotation Template.");
                                LogError.logger.Error("Exception Message: " + except.Message);
                                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
                            }
                        }
                    }
                    catch (Exception except)
                    {
                        // A failure outside the property loop skips the rest of this type, but the
                        // other types are still read.
                        LogError.logger.Error("Error parsing for " + ReportItemName + " Annotation Template.");
                        LogError.logger.Error("Exception Message: " + except.Message);
                        LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
                    }
                }


                // Saving runs even when the file matched the defaults, so the file always ends up
                // listing every known type and property.
                SaveAnnotationPropertiesTemplate(copyOfDefaultAnnotationTemplate);
            }
            catch (Exception except)
            {
                // Reached when opening or parsing the file fails. An existing AnnotationTemplate
                // is left as it was, and only when none exists yet is a copy of the defaults used.
                // The file on disk is not rewritten on this path.
                if (AnnotationTemplate == null)
                    AnnotationTemplate = DeepCopyAClass.DeepClone(DefaultAnnotationTemplate);
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void SaveDefaultTemplate()
        {
            try
            {
                // Passes the shared defaults directly. The save deep-copies them, so later edits
                // to AnnotationTemplate never reach DefaultAnnotationTemplate.
                SaveAnnotationPropertiesTemplate(DefaultAnnotationTemplate);
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        public void SaveAnnotationPropertiesTemplate(Dictionary<ReportItemType, Dictionary<ReportItemProperty, bool>> annotationTemplate)
        {
            try
            {
                // The in-memory template is replaced before the write. If writing fails, the
                // program keeps using the new template while the file still holds the old one.
                AnnotationTemplate = DeepCopyAClass.DeepClone(annotationTemplate);
                Newtonsoft.Json.Linq.JObject json = new Newtonsoft.Json.Linq.JObject();
                // Builds one JSON object per type, keyed by the enum name, with each property name
                // mapped to its boolean. This is the same shape ImportAnnotationTemplate reads
                // back.
                foreach (var key in AnnotationTemplate.Keys)
                {
                    Newtonsoft.Json.Linq.JObject jObject = new Newtonsoft.Json.Linq.JObject();
                    foreach (var property in AnnotationTemplate[key].Keys)
                    {
                        jObject.Add(new Newtonsoft.Json.Linq.JProperty(property.ToString(), AnnotationTemplate[key][property]));
                    }

                    json.Add(new Newtonsoft.Json.Linq.JProperty(key.ToString(), jObject));
                }

                // Replaces the whole file content.
                File.WriteAllText(AnnotationTemplateFilePath, json.ToString());
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }

        #endregion file handling

        /// <summary>
        /// Applies an edited item's annotation to the viewer and saves it through the tree model.
        /// Only features and relationship details are handled; any other IAnnotationable is
        /// ignored.
        /// </summary>
        public void SaveAnnotationableItem(IAnnotationable item)
        {
            try
            {
                if (item is APIFeatureBase feature)
                {
                    // For a nominal feature with linked counterparts, each counterpart receives
                    // the nominal's AnnotationFields and is redrawn. The nominal itself is not
                    // passed to UpdateNewAnnotation on this path. Any other feature is redrawn
                    // directly.
                    if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        foreach (APIFeatureBase cFeature in feature.CorrespondingNominalOrMeasuredFeatures.Values)
                        {
                            cFeature.AnnotationFields = feature.AnnotationFields;
                            VisualizeUtilities.UpdateNewAnnotation(cFeature, false);
                        }
                    }
                    else
                    {
                        VisualizeUtilities.UpdateNewAnnotation(feature, false);
                    }

                    // Points and other features are saved through separate tree-model calls, each
                    // looked up by feature name.
                    if (feature.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        MainWindow.TreeModel.SavePointsDetails(feature.FeatureDetails.FeatureName);
                    }
                    else
                    {
                        MainWindow.TreeModel.SaveFeaturesDetails(feature.FeatureDetails.FeatureName);
                    }
                }
                else if (item is RelationshipDetails relationshipDetails)
                {
                    VisualizeUtilities.UpdateNewAnnotation(relationshipDetails, false);
                    // Relationships are saved by DisplayName rather than by a feature name.
                    MainWindow.TreeModel.SaveRelationshipDetails(relationshipDetails.DisplayName);
                }
            }
            catch (Exception except)
            {
                LogError.logger.Error("Exception Message: " + except.Message);
                LogError.logger.Error("Exception Stack Trace: " + except.StackTrace);
            }
        }
        #endregion methods
    }
    #endregion Options
}
