/*
 * Deletes features from the tree model and answers name and feature lookups across two stores,
 * FeatureContainer and PointFeatureContainer. The two delete methods check their inputs first. For
 * each known name they unlink the feature from its nominal or measured partner and its annotation,
 * drop datum and relationship references, remove it from the container, the project file and the
 * device positions, and record its graphics segment. All recorded segments are deleted in one
 * batch after the loop, and the tree is then saved. The "Ordered" lookups take their order from
 * the tree view rather than from the containers. Every method here catches exceptions, logs them
 * and returns an error code, -1, null or the list built so far.
 */
using API.Globals;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Deletes each listed feature that exists in FeatureContainer and returns MP_TASK_SUCCESS
        /// unless the inputs fail validation or an exception is thrown. Names that are not found
        /// are skipped without a log entry, and a failed per-name removal is only logged. Each
        /// deletion raises TreeItemDeletedEvent so that listeners can update the tree.
        /// </summary>
        public MPError.ErrorCode DeleteMultipleFeatures(List<string> names, bool UpdateProjectDirectory = false)
        {
            // Only the success value is ever stored here; failures leave through the early returns
            // or the catch block, so a partly failed batch still reports success.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_SUCCESS;

            try
            {
                // The container is checked before the names, so a null names list against an empty
                // container yields MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION, not
                // MP_INPUTS_INVALID_PARAMETER.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Error("No features available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

                
                // These two lists are parallel: entry i of feature_type_list is the segment kind
                // for entry i of segment_list. Both are appended together so they stay aligned for
                // the single DeleteFeatureSegments call after the loop.
                List<HoopsSegmentKeyIdentifier> feature_type_list = new List<HoopsSegmentKeyIdentifier>();
                List<string> segment_list = new List<string>();

                foreach (string name in names)
                {
                    // A duplicate name is handled once, because after the first pass removes it
                    // this presence check fails on the second occurrence.
                    if (FeatureContainer.IsDataPresent(name))
                    {
                        APIFeatureBase current_item = FeatureContainer.GetData(name);
                        //measured feature corresponding nominal feature name
                        if (current_item.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && current_item.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            // For a measured feature, only the first entry of
                            // CorrespondingNominalOrMeasuredFeatures is used. Its nominal partner
                            // is looked up by the partner's FeatureName, must still be in the
                            // container, and then has this measured feature removed from its
                            // group.
                            if (FeatureContainer.IsDataPresent(current_item.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName))
                            {
                                // The annotation refresh below looks the feature up by this
                                // dictionary key, not by the partner's FeatureName used in the
                                // presence check above. It passes a DeepClone of that feature to
                                // UpdateNewAnnotation.
                                string unique_key = current_item.CorrespondingNominalOrMeasuredFeatures.First().Key;
                                FeatureContainer.GetData(current_item.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName).DeleteGroupedMeasuredFeature(name);
                                VisualizeUtilities.UpdateNewAnnotation(FeatureContainer.GetData(unique_key).DeepClone(), true);
                            }
                        }
                        else if (current_item.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && current_item.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            // A nominal feature that still has partners has its annotation
                            // removed. Unlike ScriptDeleteMultipleFeatures, its partner list is
                            // left as is.
                            VisualizeUtilities.DeleteNewAnnotation(FeatureContainer.GetData(name));
                        }


                        // Datum and relationship cleanup runs while the feature is still in the
                        // container, because the lines below still read it through GetData(name).
                        MainWindowModel.FeaturesModel.RemoveDatum(current_item, name);
                        //Update DatumNamePreferences
                        UpdateRelationshipAfterFeatureDelete(name);

                        // The device position name is captured before Remove, since GetData(name)
                        // can no longer find the feature afterwards. It is needed for the device
                        // position update at the end of this iteration.
                        string devicePositionName = FeatureContainer.GetData(name).DevicePositionName;

                        feature_type_list.Add(FeatureContainer.GetData(name).FeatureDetails.HoopsSegmentKeyIdentifier);
                        segment_list.Add(name);

                        // A non-zero result from Remove is logged, but the loop goes on: the event
                        // is still raised and the project file and device positions are still
                        // updated for this name.
                        if (FeatureContainer.Remove(name) != 0)
                        {
                            LogError.logger.Error("Feature not deleted. Name: " + name);
                        }
                        // Subscribers receive current_item, the reference fetched before removal,
                        // so they can still read the details of the deleted feature.
                        TreeItemDeletedEvent?.Invoke(this, new ItemDeletedEventArgs(current_item, name));
                        //Delete the features from the feature project file
                        DeleteFeaturesProjectFile(name, "", false);

                        //Remove theFeature from DevicePositions list
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.FEATURES, devicePositionName, name);
                    }
                }

                // All segments are deleted in one call after the loop. If no name matched, both
                // lists are empty and the call is still made.
                VisualizeUtilities.DeleteFeatureSegments(feature_type_list, segment_list, false);

                // The tree is saved even when none of the names existed.
                SaveTreeDetails();

                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Script-driven version of DeleteMultipleFeatures with the same validation and return
        /// codes. It differs in four ways. It removes the measured feature's own annotation before
        /// regrouping. It clears a nominal feature's partner list before removing its annotation.
        /// It raises no TreeItemDeletedEvent. It deletes the tree view node itself through
        /// DeleteTreeviewNode.
        /// </summary>
        public MPError.ErrorCode ScriptDeleteMultipleFeatures(List<string> names)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_SUCCESS;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Error("No features available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));


                List<HoopsSegmentKeyIdentifier> feature_type_list = new List<HoopsSegmentKeyIdentifier>();
                List<string> segment_list = new List<string>();

                foreach (string name in names)
                {
                    if (FeatureContainer.IsDataPresent(name))
                    {
                        APIFeatureBase current_item = FeatureContainer.GetData(name);
                        //measured feature corresponding nominal feature name
                        if (current_item.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured && current_item.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            if (FeatureContainer.IsDataPresent(current_item.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName))
                            {
                                // The measured feature's own annotation is removed first; the
                                // partner's annotation is then rebuilt from the entry found by its
                                // dictionary key.
                                VisualizeUtilities.DeleteNewAnnotation(current_item);
                                string unique_key = current_item.CorrespondingNominalOrMeasuredFeatures.First().Key;
                                FeatureContainer.GetData(current_item.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName).DeleteGroupedMeasuredFeature(name);
                                VisualizeUtilities.UpdateNewAnnotation(FeatureContainer.GetData(unique_key).DeepClone(), true);
                            }
                        }
                        else if (current_item.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && current_item.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                        {
                            // The partner list is emptied before the annotation is deleted, so
                            // DeleteNewAnnotation sees a nominal feature that no longer has
                            // partners.
                            current_item.CorrespondingNominalOrMeasuredFeatures.Clear();
                            VisualizeUtilities.DeleteNewAnnotation(FeatureContainer.GetData(name));
                        }


                        MainWindowModel.FeaturesModel.RemoveDatum(current_item, name);
                        //Update DatumNamePreferences
                        UpdateRelationshipAfterFeatureDelete(name);

                        // Read before Remove for the same reason as in DeleteMultipleFeatures: the
                        // feature cannot be looked up once it has left the container.
                        string devicePositionName = FeatureContainer.GetData(name).DevicePositionName;

                        feature_type_list.Add(FeatureContainer.GetData(name).FeatureDetails.HoopsSegmentKeyIdentifier);
                        segment_list.Add(name);

                        if (FeatureContainer.Remove(name) != 0)
                        {
                            LogError.logger.Error("Feature not deleted. Name: " + name);
                        }
                        //Delete the features from the feature project file
                        DeleteFeaturesProjectFile(name, "", false);

                        //Remove theFeature from DevicePositions list
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.FEATURES, devicePositionName, name);

                        // No event is raised on this path, so the tree view node is removed
                        // directly, after all data cleanup for this name.
                        DeleteTreeviewNode(name);
                    }
                }

                VisualizeUtilities.DeleteFeatureSegments(feature_type_list, segment_list, false);

                SaveTreeDetails();

                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Returns -1 when FeatureContainer is null or the name is not in it, and -1 on an
        /// exception. Otherwise it only saves the tree details and returns 0; no segment or
        /// container entry is touched here.
        /// </summary>
        public int DeleteHiglights(string name)
        {
            try
            {
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return -1;
                }

                SaveTreeDetails();
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Shows or hides the HIGH_LIGHTED segment of one feature. hidOrShow is passed straight
        /// through as ShowOrHide, and the third argument is null. Returns 0 on success and -1 when
        /// the feature is unknown in FeatureContainer or an exception is thrown.
        /// </summary>
        public int HideShowHiglights(bool hidOrShow, string name)
        {
            try
            {
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return -1;
                }

                VisualizeUtilities.ShowOrHideFeatureSegments(
                    new List<HoopsSegmentKeyIdentifier> { HoopsSegmentKeyIdentifier.HIGH_LIGHTED }, new List<string> { name }, null, ShowOrHide: hidOrShow);

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }        

        /// <summary>
        /// Get the list of names of all the features present in Container
        /// Note: Useful to fill the data in listbox for selecting references.
        /// </summary>
        /// <param name="type">FeatureType</param>
        /// <returns>List of string containing feature names</returns>
        public List<string> GetFeaturesNames(FeatureType type)
        {
            try
            {
                List<string> Names = new List<string>();

                // Both stores missing gives an empty list, while an exception gives null, so
                // callers must handle both.
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    return Names;
                }

                // A Point request reads PointFeatureContainer first and then still scans
                // FeatureContainer below. Point names therefore come first, followed by any
                // FeatureContainer entries typed Point; other types are read only from
                // FeatureContainer.
                if (type == FeatureType.Point)
                {
                    if (PointFeatureContainer != null)
                    {
                        foreach (var feature in PointFeatureContainer.GetAllData())
                        {
                            if (feature.FeatureDetails.Featuretype == type)
                            {
                                Names.Add(feature.FeatureDetails.FeatureName);
                            }
                        }
                    }
                }

                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        if (feature.FeatureDetails.Featuretype == type)
                        {
                            Names.Add(feature.FeatureDetails.FeatureName);
                        }
                    }
                }

                return Names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Type: " + type.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get the list of names of all the features present in Container
        /// Note: Useful to fill the data in listbox for selecting references.
        /// </summary>
        /// <returns>List of string containing feature names</returns>
        public List<string> GetAllFeaturesNames()
        {
            try
            {
                List<string> Names = new List<string>();

                // Returns every name with no filtering: point names first, then FeatureContainer
                // names. A name held in both stores appears twice.
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    return Names;
                }

                if (PointFeatureContainer != null)
                {
                    foreach (var feature in PointFeatureContainer.GetAllData())
                    {
                        Names.Add(feature.FeatureDetails.FeatureName);
                    }
                }

                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        Names.Add(feature.FeatureDetails.FeatureName);
                    }
                }

                return Names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Takes names in tree view order: feature names first, then point names appended to the
        /// list returned by GetAllFeatureNamesFromTreeview.
        /// </summary>
        public List<string> GetAllFeatureNamesOrdered()
        {
            try
            {
                var pointNames = GetAllPointNamesFromTreeview();
                var featNames = GetAllFeatureNamesFromTreeview();

                foreach(var point in pointNames)
                {
                    featNames.Add(point);      
                }

                return featNames;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Same ordering as the parameterless overload, with the nominal type filter applied inside
        /// the two tree view helpers.
        /// </summary>
        public List<string> GetAllFeatureNamesOrdered(FeatureNominalType featureNominalType)
        {
            try
            {
                var pointNames = GetAllPointNamesFromTreeview(featureNominalType);
                var featNames = GetAllFeatureNamesFromTreeview(featureNominalType);

                foreach (var point in pointNames)
                {
                    featNames.Add(point);
                }

                return featNames;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }


        /// <summary>
        /// Builds the tree view order (features, then points) and keeps a name only if GetFeature
        /// resolves it and its Featuretype is in featureTypes. Names that do not resolve are
        /// dropped. An empty featureTypes yields an empty list, unlike GetAllFeatureNames, where an
        /// empty list means no filter.
        /// </summary>
        public List<string> GetAllFeatureNamesOrdered(List<FeatureType> featureTypes)
        {
            try
            {
                List<string> Names = new List<string>();
                var pointNames = GetAllPointNamesFromTreeview();
                var featNames = GetAllFeatureNamesFromTreeview();

                foreach (var point in pointNames)
                {
                    featNames.Add(point);
                }
                string featname;
                foreach (var feature in featNames)
                {
                    featname = feature;
                    // GetFeature checks FeatureContainer before PointFeatureContainer, so a name
                    // held in both is judged by the FeatureContainer entry.
                    var item = GetFeature(featname);
                    if(item != null)
                    {
                        if (featureTypes.Contains(item.FeatureDetails.Featuretype))
                        {
                            Names.Add(featname);
                        }
                    }
                }

                return Names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }


        /// <summary>
        /// Get the list of names of all the features present in Container
        /// Note: Useful to fill the data in listbox for selecting references.
        /// </summary>
        /// <param name="types">FeatureType</param>
        /// <returns>List of string containing feature names</returns>
        public List<string> GetAllFeatureNames(List<FeatureType> types)
        {
            try
            {
                List<string> Names = new List<string>();

                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    return Names;
                }

                // An empty types list means no filtering. Point features are taken whole when
                // Point is requested or types is empty, and are not filtered by their own
                // Featuretype. For example, types = [Point] returns every point name plus any
                // FeatureContainer feature typed Point. A null types list throws here, which is
                // caught and returns null.
                if (types.Count == 0 || types.Contains(FeatureType.Point))
                {
                    if (PointFeatureContainer != null)
                    {
                        foreach (var feature in PointFeatureContainer.GetAllData())
                        {
                            Names.Add(feature.FeatureDetails.FeatureName);
                        }
                    }
                }

                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        if (types.Count == 0 || types.Contains(feature.FeatureDetails.Featuretype))
                        {
                            Names.Add(feature.FeatureDetails.FeatureName);
                        }
                    }
                }

                return Names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Types: " + types?.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get the list of names of features containing datum
        /// Note: Useful to fill the data in container list.
        /// </summary>
        /// <param name="featureTypes">FeatureType</param>
        /// <param name="excludeFeatureNames">Exclude Feature names</param>
        /// <returns>List of string containing datum names</returns>
        public List<string> GetAllDatumFeaturesNames(List<FeatureType> featureTypes, List<string> excludeFeatureNames = null)
        {
            try
            {
                List<string> names = new List<string>();

                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Datum Features available");
                    return names;
                }

                // Returns datum names, not feature names, and only for features whose DatumName is
                // non-empty. excludeFeatureNames is matched against the feature name. So if
                // feature A carries datum X and A is excluded, X is left out. The type rules match
                // GetAllFeatureNames: an empty list means all, and points are not checked by their
                // own type.
                if (featureTypes.Count == 0 || featureTypes.Contains(FeatureType.Point))
                {
                    if (PointFeatureContainer != null)
                    {
                        foreach (var feature in PointFeatureContainer.GetAllData())
                        {
                            string datumName = feature.FeatureDetails.DatumName;
                            string currFeatureName = feature.FeatureDetails.FeatureName;

                            // A null DatumName would throw at Length; the catch then makes the
                            // whole method return null.
                            if (datumName.Length > 0)
                            {
                                if (excludeFeatureNames == null || !excludeFeatureNames.Contains(currFeatureName))
                                {
                                    names.Add(datumName); 
                                }
                            }
                        }
                    }
                }
                
                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        string datumName = feature.FeatureDetails.DatumName;
                        string currFeatureName = feature.FeatureDetails.FeatureName;
                        if (datumName.Length > 0)
                        {
                            if (excludeFeatureNames == null || !excludeFeatureNames.Contains(currFeatureName))
                            {
                                if (featureTypes.Count == 0 || featureTypes.Contains(feature.FeatureDetails.Featuretype))
                                {
                                    names.Add(datumName);
                                }
                            }
                        }                        
                    }
                }

                return names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get the instance of APIFeature 
        /// </summary>
        /// <param name="name">name</param>
        /// <returns>returns the reference of APIFeature</returns>
        public APIFeatureBase GetFeature(string name)
        {
            // FeatureContainer takes priority, so a name present in both stores returns the
            // FeatureContainer entry. The object returned is whatever GetData returns, and null
            // means the name was not found or an exception occurred.
            try
            {
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return null;
                }

                if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                {
                    return FeatureContainer.GetData(name);
                }

                if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(name))
                {
                    return PointFeatureContainer.GetData(name);
                }

                return null;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get all the Features type
        /// </summary>
        /// <param name="type">FeatureType</param>
        /// <returns>Returns APIFeature reference</returns>
        public List<APIFeatureBase> GetFeature(FeatureType type)
        {
            // Only FeatureContainer is searched, and the order follows GetAllFeatureNamesOrdered.
            // Point names from the tree view fail IsDataPresent here and are skipped. Each match
            // is added as its DeepClone result. A null FeatureContainer returns null, while an
            // exception returns the partial list.
            List<APIFeatureBase> DeepCopyFeatures = new List<APIFeatureBase>();

            try
            {
                if (FeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available ");
                    return null;
                }
                if (FeatureContainer != null)
                {

                    foreach (var name in GetAllFeatureNamesOrdered())
                    {
                        if (FeatureContainer.IsDataPresent(name))
                        {
                            var feat = FeatureContainer.GetData(name);
                            if (feat.FeatureDetails.Featuretype == type)
                            {
                                DeepCopyFeatures.Add(feat.DeepClone());
                            }
                        }

                    }
                }

                return DeepCopyFeatures;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: FeatureType: " + type.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return DeepCopyFeatures;
            }
        }

        /// <summary>
        /// Get all the Features present by list of names
        /// </summary>
        /// <param name="names">List of names</param>
        /// <returns>Returns list of APIFeature</returns>
        public List<APIFeatureBase> GetFeature(List<string> names)
        {
            try
            {
                List<APIFeatureBase> DeepCopyFeatures = new List<APIFeatureBase>();

                // A null names list returns an empty list, but both stores being null returns
                // null. Results follow the order of the input names, and unknown names are
                // skipped. A name present in both stores adds two entries.
                if (names == null)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return DeepCopyFeatures;
                }

                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    return null;
                }

                foreach (var name in names)
                {
                    if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                    {
                        DeepCopyFeatures.Add(FeatureContainer.GetData(name));
                    }

                    if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(name))
                    {
                        DeepCopyFeatures.Add(PointFeatureContainer.GetData(name));
                    }
                }

                return DeepCopyFeatures;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get all the Features
        /// </summary>
        /// <returns>Returns list of APIFeature</returns>
        public List<APIFeatureBase> GetAllFeature()
        {
            try
            {
                // There is no early exit: with both stores null this returns an empty list. Items
                // from FeatureContainer come first, then point features, as returned by
                // GetAllData.
                List<APIFeatureBase> DeepCopyFeatures = new List<APIFeatureBase>();

                if (FeatureContainer != null)
                {
                    foreach (var item in FeatureContainer.GetAllData())
                    {
                        DeepCopyFeatures.Add(item);
                    }
                }

                if (PointFeatureContainer != null)
                {
                    foreach (var item in PointFeatureContainer.GetAllData())
                    {
                        DeepCopyFeatures.Add(item);
                    }
                }
                return DeepCopyFeatures;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get the instance of APIFeature Datum
        /// </summary>
        /// <param name="datumName">name</param>
        /// <returns>returns the reference of APIFeature</returns>
        public APIFeatureBase GetDatumFeature(string datumName)
        {
            try
            {
                // An empty datumName is rejected. A null datumName reaches Length only when at
                // least one store exists and then throws, which the catch turns into null. The
                // first match wins, and FeatureContainer is searched before PointFeatureContainer.
                if ((FeatureContainer == null && PointFeatureContainer == null) || datumName.Length == 0)
                {
                    LogError.logger.Warn("No Features available or datum " + datumName + " not found.");
                    return null;
                }

                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        if (feature.FeatureDetails.DatumName == datumName)
                        {
                            return feature;
                        }
                    }
                }

                if (PointFeatureContainer != null)
                {
                    foreach (var feature in PointFeatureContainer.GetAllData())
                    {
                        if (feature.FeatureDetails.DatumName == datumName)
                        {
                            return feature;
                        }
                    }
                }

                return null;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Datum Name: " + datumName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Get all the Features
        /// </summary>
        /// <param name="featureNominalType">FeatureNominalType</param>
        /// <returns>Returns list of APIFeature</returns>
        public List<APIFeatureBase> GetAllFeature(FeatureNominalType featureNominalType)
        {
            // Only FeatureContainer is filtered by nominal type; point features are never returned
            // here. A missing container gives an empty list rather than null.
            List<APIFeatureBase> DeepCopyFeatures = new List<APIFeatureBase>();

            try
            {
                if (FeatureContainer == null)
                {
                    return DeepCopyFeatures;
                }
                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        if (feature.FeatureDetails.FeatureNominalType == featureNominalType)
                        {
                            DeepCopyFeatures.Add(feature);
                        }
                    }
                }
                return DeepCopyFeatures;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return DeepCopyFeatures;
            }
        }

        /// <summary>
        /// Get all the Features
        /// </summary>
        /// <param name="featureNominalType">FeatureNominalType</param>
        /// <param name="names">List of feature names</param>
        /// <returns>Returns list of APIFeature</returns>
        public List<APIFeatureBase> GetAllFeature(FeatureNominalType featureNominalType, List<string> names)
        {
            // Both stores are filtered by name membership and nominal type together. The output
            // follows container iteration order, not the order of names, and each feature costs a
            // linear scan of names.
            List<APIFeatureBase> DeepCopyFeatures = new List<APIFeatureBase>();

            try
            {
                if (names == null)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return DeepCopyFeatures;
                }

                if (FeatureContainer != null)
                {
                    foreach (var feature in FeatureContainer.GetAllData())
                    {
                        if (names.Contains(feature.FeatureDetails.FeatureName) && feature.FeatureDetails.FeatureNominalType == featureNominalType)
                        {
                            DeepCopyFeatures.Add(feature);
                        }
                    }
                }

                if (PointFeatureContainer != null)
                {
                    foreach (var feature in PointFeatureContainer.GetAllData())
                    {
                        if (names.Contains(feature.FeatureDetails.FeatureName) && feature.FeatureDetails.FeatureNominalType == featureNominalType)
                        {
                            DeepCopyFeatures.Add(feature);
                        }
                    }
                }

                return DeepCopyFeatures;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return DeepCopyFeatures;
            }
        }

        /// <summary>
        /// Unlike GetAllFeatureNamesOrdered, point names come first here, then feature names, and
        /// all of them are resolved through GetFeature(List&lt;string&gt;). That call returns null
        /// when both stores are null, and this method then returns that null. An exception keeps
        /// the initial empty list.
        /// </summary>
        public List<APIFeatureBase> GetAllFeatureOrdered()
        {
            List<APIFeatureBase> DeepCopyFeatures = new List<APIFeatureBase>();

            try
            {
                List<string> orderedNames = GetAllPointNamesFromTreeview();
                orderedNames.AddRange(GetAllFeatureNamesFromTreeview());

                DeepCopyFeatures = GetFeature(orderedNames);                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return DeepCopyFeatures;
        }

        /// <summary>
        /// Looks up segment_name only in FeatureContainer and hands the feature and display_name to
        /// the features model on the UI thread via InvokeUIAction. The features tab is shown only
        /// when DisplayExistingFeatureDetails returns 0.
        /// </summary>
        public MPError.ErrorCode DisplayFeaturesDetails(string segment_name, string display_name)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                APIFeatureBase feature_details;
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Features available or " + segment_name + " not found.");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                feature_details = FeatureContainer.GetData(segment_name);

                MeasureProUtilities.InvokeUIAction(delegate
                {
                    if (MainWindowModel.FeaturesModel.DisplayExistingFeatureDetails(feature_details, display_name) == 0)
                    {
                        MainWindowModel.MainWin.DisplayFeaturesTab();
                    }
                    return;
                }, true);

                // Success is set once the UI action has been invoked, whatever
                // DisplayExistingFeatureDetails returned; only a missing feature or an exception
                // leaves MP_TASK_FAILED.
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
    }
}
