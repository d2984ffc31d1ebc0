/*
 * Handles datums, tolerance display, annotations and view-only feature changes for the tree model,
 * working over FeatureContainer, PointFeatureContainer and RelationshipContainer. A name is
 * resolved by trying FeatureContainer first and then, in most methods, PointFeatureContainer.
 * Container traversal may run on worker tasks, while view and window work goes through
 * MeasureProUtilities.InvokeUIAction. Most methods start from MP_TASK_FAILED and switch to success
 * only after their work, and every method catches and logs exceptions rather than rethrowing them.
 * When a new project is created, retention keeps features by nominal type by copying their
 * .apimpfea files and deleting the rest, and it can move measured features back to the identity
 * frame.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using log4net;
using Microsoft.Win32;
using ScottPlot.Plottables;
using System;
using System.Collections.Generic;
using System.Dynamic;
using System.IO;
using System.Linq;
using System.Runtime;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;


namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region MProperFunctions
        /// <summary>
        /// Looks the name up in FeatureContainer only, so point features are never found here. It
        /// then opens the feature details with diameter tolerance on the UI thread. The success
        /// code is written from inside that UI callback, and only when
        /// DisplayFeatureDetailsWithDiameterTolerance returns 0.
        /// </summary>
        public MPError.ErrorCode SetDiameterTolerance(string? name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null container, or a name that is absent or null, logs a warning and returns
                // MP_TASK_FAILED without touching the UI.
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return ret;
                }
                APIFeatureBase feature = FeatureContainer.GetData(name);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // A return of 0 is treated as success, and the features tab is brought forward
                    // only in that case.
                    if (MainWindowModel.FeaturesModel.DisplayFeatureDetailsWithDiameterTolerance(feature) == 0)
                    {
                        MainWindowModel.MainWin.DisplayFeaturesTab();
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }

                });
            }
            catch (Exception ex)
            {
                // Writes the enum name of the current result code first, so the log shows which
                // code the call ended with before the exception details.
                LogError.logger.Error(MeasureProUtilities.ToEnumString(ret));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Finds the feature in FeatureContainer, or else in PointFeatureContainer, and passes it
        /// to DisplayFeatureDetailsWithDatum on the UI thread. Unlike SetDiameterTolerance, the
        /// result becomes MP_TASK_SUCCESS as soon as the UI action has been handed off, whatever
        /// the display call returns.
        /// </summary>
        public MPError.ErrorCode SetDatum(string? name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // MP_PROJECT_NOT_ENOUGH_DATA is returned only when both containers are null; if
                // just one of them exists, execution continues.
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                // Stays null when the name matches neither container. When a name exists in both,
                // the FeatureContainer entry wins because it is checked first.
                APIFeatureBase? feature = null;
                if (FeatureContainer.IsDataPresent(name))
                {
                    feature = FeatureContainer.GetData(name);
                }
                else if (PointFeatureContainer.IsDataPresent(name))
                {
                    feature = PointFeatureContainer.GetData(name);
                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The features tab is shown only when the display call returns 0; the return
                    // code of this method does not depend on it.
                    if (MainWindowModel.FeaturesModel.DisplayFeatureDetailsWithDatum(feature) == 0)
                    {
                        MainWindowModel.MainWin.DisplayFeaturesTab();
                    }
                });

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Re-applies stored datums after a project load by passing each feature's DatumName and
        /// the feature itself to FeaturesModel.SetDatum. Only FeatureContainer is walked, so point
        /// features are not considered.
        /// </summary>
        public MPError.ErrorCode SetDatumAfterProjectLoad()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                //first set allfeature datums
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    // An empty container only logs a warning here; the loop below still runs, and
                    // over an empty container it does nothing.
                    LogError.logger.Warn("No Features available");
                }
                foreach (APIFeatureBase featurebase in FeatureContainer.GetAllData())
                {
                    string? datumname = featurebase.FeatureDetails.DatumName;
                    // Features with a null or zero-length DatumName have no datum to restore and
                    // are skipped.
                    if (datumname != null && datumname.Length > 0)
                    {
                        MainWindowModel.FeaturesModel.SetDatum(datumname, featurebase);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the name in FeatureContainer and hands both the feature and the name to
        /// FeaturesModel.RemoveDatum. The result is success unless the lookup or the removal
        /// throws, in which case the exception is logged and MP_TASK_FAILED is returned.
        /// </summary>
        public MPError.ErrorCode RemoveDatum(string? name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MainWindowModel.FeaturesModel.RemoveDatum(FeatureContainer.GetData(name), name);
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Rebuilds the annotation of every feature in FeatureContainer after a load, using the
        /// default arguments of UpdateNewAnnotation. Point features and relationships are left
        /// alone here, unlike in UpdateAllAnnotationsTh.
        /// </summary>
        public MPError.ErrorCode UpdateAnnotationsForFeaturesAfterProjectLoad()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A missing or empty container returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION
                // rather than the generic failure code.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available ");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                foreach (APIFeatureBase featurebase in FeatureContainer.GetAllData())
                {
                    VisualizeUtilities.UpdateNewAnnotation(featurebase);
                }
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Starts UpdateAllAnnotationsTh on a new task and returns at once, so callers cannot await
        /// it or learn when it ends. The catch here covers only creating and starting the task;
        /// errors inside the work are logged by UpdateAllAnnotationsTh itself.
        /// </summary>
        public void UpdateAllFeatureAnnotations(AnnotationUpdateType updateType = AnnotationUpdateType.UpdateAll)
        {
            try
            {
                Task t1 = new Task(() =>
                {
                    UpdateAllAnnotationsTh(updateType);
                });
                t1.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows the loading animation, gathers features and then point features into one list,
        /// refreshes each annotation, and then refreshes each relationship annotation. UpdateAll
        /// uses the default arguments of UpdateNewAnnotation, while any other updateType passes
        /// false as the second argument.
        /// </summary>
        public void UpdateAllAnnotationsTh(AnnotationUpdateType updateType = AnnotationUpdateType.UpdateAll)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(true, false);
                // Collects features and point features into one local list, so the loop below
                // handles both kinds in one pass.
                List<APIFeatureBase> features = new List<APIFeatureBase>();

                if (FeatureContainer != null)
                {
                    features.AddRange(FeatureContainer.GetAllData());
                }

                if (PointFeatureContainer != null)
                {
                    features.AddRange(PointFeatureContainer.GetAllData());
                }

                foreach (APIFeatureBase featurebase in features)
                {
                    // Every value other than UpdateAll takes the false branch; there is no
                    // separate handling per enum member.
                    if (updateType == AnnotationUpdateType.UpdateAll)
                    {
                        VisualizeUtilities.UpdateNewAnnotation(featurebase);
                    }
                    else
                    {
                        VisualizeUtilities.UpdateNewAnnotation(featurebase, false);
                    }
                }

                // Relationships are processed after all features, with the same UpdateAll and
                // false split as above.
                foreach (RelationshipDetails relationshipDetails in RelationshipContainer.GetAllData())
                {
                    if (updateType == AnnotationUpdateType.UpdateAll)
                    {
                        VisualizeUtilities.UpdateNewAnnotation(relationshipDetails);
                    }
                    else
                    {
                        VisualizeUtilities.UpdateNewAnnotation(relationshipDetails, false);
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Placed after the try/catch so that the animation is hidden on both the normal path
            // and the exception path.
            LoadingAnimationModel.Instance.HideAnimation();
        }

        /// <summary>
        /// Runs on the thread pool via Task.Run and first sets IsAnnotationVisible on every feature
        /// in both containers. Hiding then passes the collected segment keys to ShowAllAnnotations.
        /// Showing depends on the OutlierRejectionType setting: None shows all annotations, while
        /// Sigma or Chauvenet recompute feature fits from the last gathered stats and draw
        /// rejection annotations. The task always resolves to true; failures are only logged.
        /// </summary>
        public async Task<bool> ShowOrHideAllAnnotations(bool showOrHide)
        {
            try
            {
                await Task.Run(() =>
                {
                    if (!showOrHide)
                    {
                        // The hide path records the segment key of each feature it flags, point
                        // features first, so that ShowAllAnnotations receives exactly the segments
                        // to hide.
                        List<HoopsSegmentKeyIdentifier> iTypes = new List<HoopsSegmentKeyIdentifier>();

                        if (PointFeatureContainer != null)
                        {
                            foreach (APIFeatureBase featurebase in PointFeatureContainer.GetAllData())
                            {
                                featurebase.IsAnnotationVisible = showOrHide;
                                iTypes.Add(featurebase.FeatureDetails.HoopsSegmentKeyIdentifier);
                            }
                        }
                        if (FeatureContainer != null)
                        {
                            foreach (APIFeatureBase featurebase in FeatureContainer.GetAllData())
                            {
                                featurebase.IsAnnotationVisible = showOrHide;
                                iTypes.Add(featurebase.FeatureDetails.HoopsSegmentKeyIdentifier);
                            }
                        }

                        // Only the view call is marshalled to the UI thread; the flag updates
                        // above stay on the worker thread.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            VisualizeUtilities.ShowAllAnnotations(iTypes, showOrHide);
                        });

                    }
                    else
                    {
                        if (PointFeatureContainer != null)
                        {
                            foreach (APIFeatureBase featurebase in PointFeatureContainer.GetAllData())
                            {
                                featurebase.IsAnnotationVisible = showOrHide;
                            }
                        }

                        if (FeatureContainer != null)
                        {
                            foreach (APIFeatureBase featurebase in FeatureContainer.GetAllData())
                            {
                                featurebase.IsAnnotationVisible = showOrHide;
                            }
                        }
                        // The setting is stored as a string and compared with enum member names. A
                        // value matching none of the three branches, or missing stats, leaves only
                        // the visibility flags changed.
                        if (Properties.Settings.Default.OutlierRejectionType == RejectionTypes.None.ToString())
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                VisualizeUtilities.ShowAllAnnotations(showOrHide);
                            });
                        }
                        else if (Properties.Settings.Default.OutlierRejectionType == RejectionTypes.Sigma.ToString() && LadarStatsViewModel.LastGatherPointsUiPackage?.Stats != null)
                        {
                            // DisplayAnnotations decides whether nominal annotations are drawn
                            // alongside the rejection annotations.
                            bool showNominalAnnotations = MPSettings.FeatureProperties.DisplayAnnotations;
                            // For Sigma rejection, the fit uses the device-position duplicate
                            // distance and the sigma multiplier for flagged points.
                            List<FeatureObservationStats> featureFit = RobotCalibrationUtilities.GetFeatureFit(LadarStatsViewModel.LastGatherPointsUiPackage.Stats, Properties.Settings.Default.DevicePositionDuplicateDistance, Properties.Settings.Default.OutlierRejectionSigmaMultiplierFlaggedPoints);
                            // A null container is replaced by an empty DataContainer, so
                            // DisplayRejectionAnnotations always receives two non-null containers.
                            VisualizeUtilities.DisplayRejectionAnnotations(FeatureContainer ?? new DataContainer<APIFeatureBase>(), PointFeatureContainer ?? new DataContainer<APIFeatureBase>(), featureFit, showNominalAnnotations);
                        }
                        else if (Properties.Settings.Default.OutlierRejectionType == RejectionTypes.Chauvenet.ToString() && LadarStatsViewModel.LastGatherPointsUiPackage?.Stats != null)
                        {
                            bool showNominalAnnotations = MPSettings.FeatureProperties.DisplayAnnotations;
                            // For Chauvenet rejection, the fit uses ChauvenetMinDistanceFilter and
                            // passes -1 where the Sigma branch passes its multiplier.
                            List<FeatureObservationStats> featureFit = RobotCalibrationUtilities.GetFeatureFit(LadarStatsViewModel.LastGatherPointsUiPackage.Stats, Properties.Settings.Default.ChauvenetMinDistanceFilter, -1);
                            VisualizeUtilities.DisplayRejectionAnnotations(FeatureContainer ?? new DataContainer<APIFeatureBase>(), PointFeatureContainer ?? new DataContainer<APIFeatureBase>(), featureFit, showNominalAnnotations);
                        }
                    }
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached after both success and a logged exception, so callers cannot tell them apart
            // from the result.
            return true;
        }

        /// <summary>
        /// Sets the visibility flag for each listed name, checking FeatureContainer first and then
        /// PointFeatureContainer, and passes the matched segment keys and names to the view on the
        /// UI thread. Names that match nothing are skipped without an error. The call still
        /// succeeds when nothing matched, sending empty lists.
        /// </summary>
        public MPError.ErrorCode ShowOrHideFeatureAnnotation(List<string> names, bool showOrHide)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // MP_PROJECT_NOT_ENOUGH_DATA is returned only when neither container exists. Each
                // lookup below checks its container for null on its own.
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                // foundNames and iTypes grow together, so the entries at the same index belong to
                // the same feature.
                List<string> foundNames = new List<string>();
                List<HoopsSegmentKeyIdentifier> iTypes = new List<HoopsSegmentKeyIdentifier>();
                foreach (string name in names)
                {
                    if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                    {
                        APIFeatureBase featurebase = FeatureContainer.GetData(name);
                        featurebase.IsAnnotationVisible = showOrHide;
                        iTypes.Add(featurebase.FeatureDetails.HoopsSegmentKeyIdentifier);
                        foundNames.Add(name);
                    }
                    else if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(name))
                    {
                        APIFeatureBase pointfeaturebase = PointFeatureContainer.GetData(name);
                        pointfeaturebase.IsAnnotationVisible = showOrHide;
                        iTypes.Add(pointfeaturebase.FeatureDetails.HoopsSegmentKeyIdentifier);
                        foundNames.Add(name);
                    }
                }
                // Showing any annotation also turns on the global DisplayAnnotations setting.
                // Hiding leaves that setting as it was.
                if (showOrHide)
                {
                    MPSettings.FeatureProperties.DisplayAnnotations = true;
                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    VisualizeUtilities.ShowOrHideFeatureAnnotations(iTypes, foundNames, showOrHide);
                });
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Resolves the name in the same order as the other lookups and opens the annotation
        /// properties tab for the feature on the UI thread.
        /// </summary>
        public MPError.ErrorCode EditFeatureAnnotationProperties(string name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                APIFeatureBase? feature = null;
                if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                {
                    feature = FeatureContainer.GetData(name);
                }
                else if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(name))
                {
                    feature = PointFeatureContainer.GetData(name);
                }

                // A name found in neither container gives MP_INPUTS_INVALID_PARAMETER, which is
                // distinct from the no-data code above.
                if (feature == null)
                {
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    AnnotationPropertiesViewModel.OpenAnnotationPropertiesTab(feature);
                });
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Returns 0 on success and -1 when either container is null or an exception occurs. Each
        /// feature's FeatureType is converted to a ReportItemType through its enum name string.
        /// When that type is among changedTemplateTypes, the feature takes the template's
        /// AnnotationFields, is saved, and is redrawn. Point features are handled as one group, and
        /// only when ReportItemType.Point changed.
        /// </summary>
        public int UpdateFeatureAnnotationsToAnnotationTemplate(List<ReportItemType> changedTemplateTypes)
        {
            // Indicate change in Feature Annotation
            // This update is to be done after the Annotation Template is updated
            try
            {
                // Both containers are required, so a project with only one of them is rejected
                // with -1.
                if (FeatureContainer == null || PointFeatureContainer == null)
                {
                    return -1;
                }
                foreach (APIFeatureBase featurebase in FeatureContainer.GetAllData())
                {
                    ReportItemType featuretype = MeasureProUtilities.ToEnumByName<ReportItemType>(featurebase.FeatureDetails.Featuretype.ToString());
                    if (changedTemplateTypes.Contains(featuretype))
                    {
                        // The template entry is looked up by the converted type, so that type must
                        // be a key of AnnotationTemplate.
                        featurebase.AnnotationFields = AnnotationPropertiesViewModel.AnnotationTemplate[featuretype];
                        // Saves before redrawing, so the stored details already carry the new
                        // fields when the annotation is rebuilt; false matches the partial-update
                        // path of UpdateAllAnnotationsTh.
                        SaveFeaturesDetails(featurebase.FeatureDetails.FeatureName);
                        VisualizeUtilities.UpdateNewAnnotation(featurebase, false);
                    }
                }
                if (changedTemplateTypes.Contains(ReportItemType.Point))
                {
                    foreach (APIFeatureBase featurebase in PointFeatureContainer.GetAllData())
                    {
                        // Every point feature takes the Point template, since they all share one
                        // report item type.
                        featurebase.AnnotationFields = AnnotationPropertiesViewModel.AnnotationTemplate[ReportItemType.Point];
                        // Point features are saved through SavePointsDetails rather than
                        // SaveFeaturesDetails.
                        SavePointsDetails(featurebase.FeatureDetails.FeatureName);
                        VisualizeUtilities.UpdateNewAnnotation(featurebase, false);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        #endregion

        #region Tree View Functions
        /// <summary>
        /// Resolves each name, trying FeatureContainer first and then PointFeatureContainer, and
        /// passes the matches, in input order, to GeometryControlsWindow.DisplayFeatures on the UI
        /// thread. Unknown names are dropped.
        /// </summary>
        public MPError.ErrorCode DisplayFeaturesInGeometryControl(List<string> names)
        {
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Returns early only when both containers are null or empty; one populated
                // container is enough to go on.
                if (FeatureContainer == null || FeatureContainer.Count == 0)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count == 0)
                        return err;
                }
                List<APIFeatureBase> features = new List<APIFeatureBase>();

                foreach (string name in names)
                {
                    if (FeatureContainer.IsDataPresent(name))
                    {
                        features.Add(FeatureContainer.GetData(name));

                    }
                    else if (PointFeatureContainer.IsDataPresent(name))
                    {
                        features.Add(PointFeatureContainer.GetData(name));
                    }
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindowModel.MainWin.GeometryControlsWindow.DisplayFeatures(features);
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return err;
        }

        /// <summary>
        /// Collects the relationships whose names are present in RelationshipContainer, keeping the
        /// input order, and shows them in the geometry controls window on the UI thread. Unknown
        /// names are dropped.
        /// </summary>
        public MPError.ErrorCode DisplayRelationshipsInGeometryControl(List<string> names)
        {
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null or empty RelationshipContainer returns before anything is sent to the
                // window.
                if (RelationshipContainer == null || RelationshipContainer.Count == 0)
                    return err;

                List<RelationshipDetails> relationships = new List<RelationshipDetails>();

                foreach (string name in names)
                {
                    if (RelationshipContainer.IsDataPresent(name))
                        relationships.Add(RelationshipContainer.GetData(name));
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindowModel.MainWin.GeometryControlsWindow.DisplayRelationships(relationships);
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return err;
        }
        #endregion

        /// <summary>
        /// Passes prevScale to UpdateScaleOfNewAnnotation for each feature, each point feature and
        /// then each relationship, walking the Values of each container. An exception stops the
        /// remaining items and is only logged.
        /// </summary>
        public void ScaleAllAnnotations(float prevScale)
        {
            try
            {
                foreach (APIFeatureBase featurebase in FeatureContainer.Values)
                {
                    VisualizeUtilities.UpdateScaleOfNewAnnotation(featurebase, prevScale);
                }

                foreach (APIFeatureBase featurebase in PointFeatureContainer.Values)
                {
                    VisualizeUtilities.UpdateScaleOfNewAnnotation(featurebase, prevScale);
                }

                foreach (RelationshipDetails relationshipDetails in RelationshipContainer.Values)
                {
                    VisualizeUtilities.UpdateScaleOfNewAnnotation(relationshipDetails, prevScale);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds the feature as a measured feature under its own FeatureName, passing true as the
        /// last argument, and logs its center.
        /// </summary>
        public MPError.ErrorCode CreateFeatureVisually(APIFeatureBase val)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                AddMeasuredFeature(val.FeatureDetails.FeatureName, val, FeatureNominalType.Measured, true);
                // With the null-conditional call, a null center makes the log line end after the
                // label instead of throwing.
                LogError.logger.Info("World Center : " + val.GetCenter()?.ToString());
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Only visually removes the feature from screen and does not edit the xml  and annotaion
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public MPError.ErrorCode DeleteFeatureVisually(APIFeatureBase val)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null val skips the deletion but still returns MP_TASK_SUCCESS.
                if (val != null)
                {
                    // Wraps the single segment key and name in one-element lists, passing false as
                    // the third argument, as the retention path does when it removes features.
                    VisualizeUtilities.DeleteFeatureSegments(new List<HoopsSegmentKeyIdentifier>() { val.FeatureDetails.HoopsSegmentKeyIdentifier }, new List<string> { val.FeatureDetails.FeatureName }, false);
                }
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Updates the object of the feature in the HOOPS view
        /// </summary>
        /// <param name="val"></param>
        /// <returns></returns>
        public MPError.ErrorCode MoveFeatureVisually(APIFeatureBase val)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Dispatches on FeatureType. A circle gets a new offset from the whole Circle3d, a
                // cylinder or sphere gets a new radius from GetRadius, a cone gets both of its
                // radii, a plane gets a new position, and a slot gets new dimensions.
                FeatureType featuretype = val.FeatureDetails.Featuretype;
                switch (featuretype)
                {
                    case FeatureType.Circle:
                        // Each cast requires the runtime type to match its FeatureType; a mismatch
                        // throws InvalidCastException, which is logged and leaves MP_TASK_FAILED.
                        VisualizeUtilities.ChangeCircleOffset(val.FeatureDetails.HoopsSegmentKeyIdentifier, val.FeatureDetails.FeatureName, (Circle3d)val);
                        break;
                    case FeatureType.Cylinder:
                        VisualizeUtilities.ChangeCylinderRadius(val.FeatureDetails.HoopsSegmentKeyIdentifier, val.FeatureDetails.FeatureName, val.GetRadius());
                        break;
                    case FeatureType.Cone:
                        ConeFeature coneFeature = (ConeFeature)val;
                        // The cone passes Radius1 and Radius2 separately, since its two ends can
                        // differ.
                        VisualizeUtilities.ChangeConeRadius(val.FeatureDetails.HoopsSegmentKeyIdentifier, val.FeatureDetails.FeatureName, coneFeature.Radius1, coneFeature.Radius2);
                        break;
                    case FeatureType.Sphere:
                        VisualizeUtilities.ChangeSphereRadius(val.FeatureDetails.HoopsSegmentKeyIdentifier, val.FeatureDetails.FeatureName, val.GetRadius());
                        break;
                    case FeatureType.Plane:
                        Plane3d plane = (Plane3d)val;
                        VisualizeUtilities.ChangePlanePosition(val.FeatureDetails.HoopsSegmentKeyIdentifier, val.FeatureDetails.FeatureName, plane);
                        break;
                    case FeatureType.Slot:
                        SlotFeature slotFeature = (SlotFeature)val;
                        VisualizeUtilities.ChangeSlotDimensions(val.FeatureDetails.HoopsSegmentKeyIdentifier, val.FeatureDetails.FeatureName, slotFeature);
                        break;
                }
                // Feature types without a case fall through the switch without any view change and
                // still report success.
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        #region Data retetion during new project
        /// <summary>
        /// Returns the names of the features kept for the new project. None keeps nothing and
        /// changes nothing. NominalAndMeasured keeps every tree view feature and copies its file.
        /// Measured or Nominal keeps only features of the matching FeatureNominalType and deletes
        /// the others from relationships, the container, device positions and the view. Afterwards,
        /// a device-position retention of None moves measured features back to the identity frame.
        /// </summary>
        public List<string> FeaturesNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath, NewProjectDataRetentionEnum devicePositionRetentionEnum)
        {
            List<string> retainedFeatures = new List<string>();
            try
            {
                if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.None)
                {
                    LogError.logger.Warn("No Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                    return retainedFeatures;
                }

                if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                    // In this branch the retained names come from the tree view, not from
                    // FeatureContainer.
                    retainedFeatures.AddRange(GetAllFeatureNamesFromTreeview());
                    // The source is the Data folder under AutoSaveDirectory and the destination
                    // the Data folder under newProjectPath. A feature named Plane1, for example,
                    // is copied as Plane1.apimpfea between the two.
                    string OpenedProjectDataPath = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), "");
                    string NewProjectDataPath = Path.Combine(Path.Combine(newProjectPath, "Data"), "");
                    foreach (string segment_name in GetAllFeatureNamesFromTreeview())
                    {
                        string sourcePath = Path.Combine(OpenedProjectDataPath, (segment_name + ".apimpfea"));
                        string destinationPath = Path.Combine(NewProjectDataPath, (segment_name + ".apimpfea"));

                        MeasureProUtilities.CopyFile(sourcePath, destinationPath);
                    }
                }
                else
                {
                    string OpenedProjectDataPath = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), "");
                    string NewProjectDataPath = Path.Combine(Path.Combine(newProjectPath, "Data"), "");
                    // Measured maps to Measured and Nominal to Nominal; any other value reaching
                    // this branch leaves None, so only features typed None would be kept.
                    FeatureNominalType featureNominalType = FeatureNominalType.None;
                    if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Measured)
                    {
                        featureNominalType = FeatureNominalType.Measured;
                    }

                    if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Nominal)
                    {
                        featureNominalType = FeatureNominalType.Nominal;
                    }

                    LogError.logger.Debug("featureNominalType : " + featureNominalType.ToString());
                    foreach (string segment_name in GetAllFeatureNamesFromTreeview())
                    {
                        LogError.logger.Debug("segment_name : " + segment_name);
                        // Tree view names not present in FeatureContainer are skipped, so they are
                        // neither copied nor deleted.
                        if (FeatureContainer.IsDataPresent(segment_name) == false)
                        {
                            LogError.logger.Debug("segment_name : " + segment_name + " Not present");
                            continue;
                        }

                        if (FeatureContainer.GetData(segment_name).FeatureDetails.FeatureNominalType == featureNominalType)
                        {
                            retainedFeatures.Add(segment_name); // retain feature on copy

                            string sourcePath = Path.Combine(OpenedProjectDataPath, (segment_name + ".apimpfea"));
                            string destinationPath = Path.Combine(NewProjectDataPath, (segment_name + ".apimpfea"));

                            MeasureProUtilities.CopyFile(sourcePath, destinationPath);
                            LogError.logger.Debug("segment_name : " + segment_name + " saved, file copied");
                        }
                        else
                        {
                            // The device position name and segment key are read before Remove,
                            // because GetData can no longer find the feature afterwards.
                            // Relationships are updated first for the same reason.
                            string devicePositionName = FeatureContainer.GetData(segment_name).DevicePositionName; // remove feature from device position and remove feature object
                            UpdateRelationshipAfterFeatureDelete(segment_name);
                            HoopsSegmentKeyIdentifier hoopsSegmentKeyIdentifier = FeatureContainer.GetData(segment_name).FeatureDetails.HoopsSegmentKeyIdentifier;
                            // A nonzero Remove result is logged, but the device-position and view
                            // cleanup below still runs.
                            if (FeatureContainer.Remove(segment_name) != 0)
                            {
                                LogError.logger.Error("Feature not deleted. Name: " + segment_name);
                            }
                            LogError.logger.Debug("segment_name : " + segment_name + " updating device position");
                            // Uses the device position name captured before removal to drop the
                            // feature from that position's measured data.
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.FEATURES, devicePositionName, segment_name, "");
                            LogError.logger.Debug("segment_name : " + segment_name + " updated device position");
                            // The view segments are deleted last, once the model no longer holds
                            // the feature.
                            VisualizeUtilities.DeleteFeatureSegments(new List<HoopsSegmentKeyIdentifier>() { hoopsSegmentKeyIdentifier }, new List<string> { segment_name }, false);
                        }
                    }
                }

                // This block runs only when data retention was not None, since that case returned
                // earlier. It applies to the measured features still in the container.
                if (devicePositionRetentionEnum == NewProjectDataRetentionEnum.None)
                {
                    foreach (APIFeatureBase feature in FeatureContainer.GetAllData())
                    {
                        if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                        {
                            // Looks up the frame named by the feature's AlignmentFrameName,
                            // inverts it, and applies InverseMultiply with Identity, giving the
                            // transform that undoes the feature's device-position placement.
                            AlignmentFrame alignmentFrame = GetDevicePositionAlignmentFrame(feature.AlignmentFrameName).Inverse(); //revert the frame
                            alignmentFrame.InverseMultiply(AlignmentFrame.Identity); //Convert to current frame which is Identity
                            feature.ConvertToFrame(alignmentFrame);

                            // A second conversion to Identity follows, and the feature is then
                            // renamed to the Original frame.
                            feature.ConvertToFrame(AlignmentFrame.Identity); //Convert from current frame to Global
                            feature.AlignmentFrameName = "Original";

                            // The view matrix is the identity because the feature's coordinates
                            // were already converted in the model.
                            VisualizeUtilities.ApplyMatrixToFeatureItem(feature, AlignmentFrame.Identity.GetTransformationMatrixTranspose(), false, false); //Setting to Identity, as globals passed are already in Identity
                            // Writes the updated feature into the new project's file rather than
                            // into AutoSaveDirectory.
                            UpdateFeatureProjectFile(feature.FeatureDetails.FeatureName, newProjectPath); //update the new feature file with a new alignment frame
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retainedFeatures;
        }

        #endregion

        /// <summary>
        /// Replaces the feature's properties with a new FeatureProperties built from the argument,
        /// so the feature does not hold the caller's instance. The annotation is redrawn only when
        /// GDTToleranceLength changed, and the feature is then saved. Only FeatureContainer is
        /// searched.
        /// </summary>
        public MPError.ErrorCode UpdateFeatureProperties(string? name, FeatureProperties featureProperties, double outlierRejection)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return ret;
                }

                APIFeatureBase apiFeature = FeatureContainer.GetData(name);
                // Null when the feature had no properties. A null old value never equals the new
                // one, so the redraw then always runs; old 0.5 against new 0.5 skips it.
                var previousGDTToleranceLength = apiFeature.FeatureProperties?.GDTToleranceLength;
                apiFeature.FeatureProperties = new FeatureProperties(featureProperties);
                if (previousGDTToleranceLength != featureProperties.GDTToleranceLength)
                {
                    // The annotation is rebuilt from a deep clone of the feature, not from the
                    // stored instance.
                    VisualizeUtilities.UpdateNewAnnotation(apiFeature.DeepClone());
                }

                // The save runs whether or not the annotation was redrawn.
                SaveFeaturesDetails(name);
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
    }
}
