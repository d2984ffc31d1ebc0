/*
 * Renames features, runs a two-point scale bar distance test, compares and sizes feature shapes,
 * pairs and unpairs nominal with measured features, and sets whether a feature is internal or
 * external. A rename carries the new name through the tree view, the container, reports, graphics
 * segments, saved files, device positions, relationships and annotations, then raises
 * TreeItemRenamedEvent. Pairing is kept two-way: each side adds the other to
 * CorrespondingNominalOrMeasuredFeatures, both are saved, the tree is saved and annotations are
 * redrawn. The scale bar test and scripted pairing run on new threads and report through
 * MeasureProCommandManager.CommandFinished. Most methods catch exceptions, log them and return an
 * ErrorCode.
 */
using API;
using API.Globals;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Office.Interop.Excel;
using Microsoft.Office.Interop.Word;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Controls;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Feature

        //rename
        public ErrorCode RenameFeature(string old_name, string new_name, bool renameNode = true)
        {
            // Starts as failed, so an exception caught below leaves MP_TASK_FAILED and only a run
            // that gets through every step returns success.
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                // The old name must exist before anything is changed; otherwise the method returns
                // MP_PROJECT_NOT_ENOUGH_DATA and no tree, file or report is touched.
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(old_name))
                {
                    LogError.logger.Warn("No Features available or " + old_name + " not found.");
                    return ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                // The tree node is renamed through the UI action, and new_name is passed by ref
                // there, so the tree view can alter the name that the container, reports and files
                // receive below. With renameNode false the caller's name is used as given.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (renameNode)TreeViewModel.Rename(old_name, ref new_name);
                });

                // The device position name is read under the old name, before the container
                // rename, and is handed later to the device-position update together with both
                // names.
                string original_device_position_name = FeatureContainer.GetData(old_name).DevicePositionName;

                // The container key is changed first and the stored FeatureName is then set to
                // match, so later lookups by new_name and the name held in the feature agree.
                FeatureContainer.Rename(old_name, new_name);
                FeatureContainer.GetData(new_name).FeatureDetails.FeatureName = new_name;

                APIFeatureBase feature_rename = FeatureContainer.GetData(new_name);

                // Reports are updated by the feature's runtime type, so the same report call
                // serves every kind of feature.
                RenameItemInReports(feature_rename.GetType(), old_name, new_name);

                // Graphics segments are found through the feature's Hoops segment key, not by its
                // name.
                VisualizeUtilities.RenameFeatureSegments(FeatureContainer.GetData(new_name).FeatureDetails.HoopsSegmentKeyIdentifier, old_name, new_name);

                // The tree is saved before the saved feature file is renamed, and device positions
                // and relationships are updated after that.
                SaveTreeDetails();

                RenameFeatureSavedFile(old_name, new_name);

                UpdateMeasuredDataInDevicePositions(DataEditOperations.Rename, MPDataType.FEATURES, original_device_position_name, old_name, new_name);

                UpdateRelationshipAfterFeatureRename(old_name, FeatureContainer.GetData(new_name));

                // The renamed feature's annotation is redrawn. Then each paired feature is told of
                // the new name, and a paired feature's annotation is redrawn only when the renamed
                // feature is the nominal one.
                VisualizeUtilities.UpdateNewAnnotation(feature_rename, false);
                if (feature_rename.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    foreach (APIFeatureBase featureTemp in feature_rename.CorrespondingNominalOrMeasuredFeatures.Values)
                    {
                        featureTemp.RenameMeasuredFeature(old_name, new_name);
                        if (feature_rename.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                        {
                            VisualizeUtilities.UpdateNewAnnotation(featureTemp, false);
                        }
                    }
                }
                // The event is raised after every step, so listeners see the finished rename.
                ItemRenamedEventArgs rename_item = new ItemRenamedEventArgs(typeof(APIFeatureBase), old_name, new_name);
                TreeItemRenamedEvent?.Invoke(this, rename_item);
                
                returnValue = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + old_name + ", New Name: " + new_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        //Check is feature is nominal
        public FeatureNominalType IsFeaturetNominal(string segment_name)
        {
            try
            {
                // On success this returns the nominal type stored for segment_name. An exception
                // is logged and gives None.
                if (PointFeatureContainer != null)
                {
                    return FeatureContainer.GetData(segment_name).FeatureDetails.FeatureNominalType;
                }
                return FeatureNominalType.None;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return FeatureNominalType.None;
            }
        }
        //scale bar test
        public ErrorCode StartScaleBarTest(List<string> point_names, InstrumentType instrumentType)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The test runs on a new thread and this method returns MP_TASK_STARTED at once;
                // the real outcome reaches callers only through CommandFinished in ScaleBarTestTh.
                Thread tempThread = new Thread(() => ScaleBarTestTh(point_names, instrumentType));
                tempThread.Start();
                returnValue = ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Worker for the scale bar test. It checks and converts every named point, asks the active
        /// LADAR for the two features, and adds a Distance relationship between them.
        /// CommandFinished is called on every path, including the early returns.
        /// </summary>
        public ErrorCode ScaleBarTestTh(List<string> point_names, InstrumentType instrumentType)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Info("point_names: " + point_names.ToString2(",") + " InstrumentType: " + instrumentType.ToString());
                List<Point3D> points = new List<Point3D>();

                // Every name must be a point in PointFeatureContainer measured with the requested
                // instrument; the first name that fails either check reports its error code
                // through CommandFinished and ends the test.
                foreach (string point_name in point_names)
                {
                    if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(point_name))
                    {
                        LogError.logger.Warn("No Points available or " + point_name + " not found.");
                        returnValue = ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        MeasureProCommandManager.CommandFinished("LD Scale Bar Test", new object[] { point_names, instrumentType }, returnValue);
                        return returnValue;
                    }
                    PointFeature pointFeature = PointFeatureContainer.GetData(point_name) as PointFeature;
                    if (pointFeature.DeviceUsed != instrumentType)
                    {
                        LogError.logger.Warn("Instrument Type Mismatch.");
                        returnValue = ErrorCode.MP_INSTRUMENT_TYPE_MISMATCH;
                        MeasureProCommandManager.CommandFinished("LD Scale Bar Test", new object[] { point_names, instrumentType }, returnValue);
                        return returnValue;
                    }
                    // The center is copied and converted to the active frame; the stored point
                    // keeps its saved coordinates.
                    Point3D temppoint = pointFeature.Center;
                    Point3D tempnew_center = new Point3D(temppoint.X, temppoint.Y, temppoint.Z);
                    Point3D new_center = tempnew_center.ConvertToCoordNew(GetActiveFrame());
                    points.Add(new_center);
                }

                List<APIFeatureBase> points_distance = new List<APIFeatureBase>();

                // The LADAR call is made only for LADAR, with an active LADAR and exactly two
                // points. For example three names, or a different instrument, leave
                // points_distance empty, no relationship is added and the result stays
                // MP_TASK_FAILED.
                if (instrumentType == InstrumentType.LADAR && MainWindowModel.GetActiveLADAR() != null && points.Count == 2)
                {
                    points_distance = MainWindowModel.GetActiveLADAR().ScaleBarTest(points, point_names);
                }
                LogError.logger.Warn("points_distance.Count : " + points_distance.Count);
                // The LADAR test must return two features; they become the two ends of a Distance
                // relationship named "ScaleBarDistance", and its ErrorCode becomes the test
                // result.
                if (points_distance.Count == 2)
                {
                    returnValue = CalculateRelationshipAndAdd(points_distance[0], points_distance[1],
                        "ScaleBarDistance", RelationshipType.Distance);
                    if (returnValue == ErrorCode.MP_TASK_SUCCESS)
                    {
                        LogError.logger.Info("Distance feature added.");
                    }
                    else
                    {
                        LogError.logger.Info("Distance feature not added.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Exception Input Details: Names: " + point_names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached after the normal path and after a caught exception, so CommandFinished is
            // called once per run with the final code.
            MeasureProCommandManager.CommandFinished("LD Scale Bar Test", new object[]{point_names, instrumentType}, returnValue);
            return returnValue;

        }
        //Check if feature types are the same
        public bool CheckIfFeatureTypesAreSame(string feature1, string feature2)
        {
            bool returnValue = false;

            try
            {
                // An empty container is only logged; the method does not return here and goes on
                // to the comparison.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available or ");
                }

                // True only when both names exist in FeatureContainer and their Featuretype values
                // are equal; a missing name gives false.
                if (FeatureContainer.IsDataPresent(feature1) && FeatureContainer.IsDataPresent(feature2) &&
                    FeatureContainer.GetData(feature1).FeatureDetails.Featuretype == FeatureContainer.GetData(feature2).FeatureDetails.Featuretype)
                {
                    returnValue = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        //Calculate feature dimensions
        public List<double> GetFeatureDimensions(APIFeatureBase feature)
        {
            // Always three values for the listed types, in a fixed order per type. For example a
            // slot of length 10 and width 4 gives [10, 4, 10], a plane gives length, width,
            // height, and a line gives [1, 1, 1]. Any other type returns an empty list.
            List<double> dimensions = new List<double>(3);

            if (feature.FeatureDetails.Featuretype == FeatureType.Circle)
            {
                // There is no try block here, so an exception from a cast or a null feature
                // reaches the caller.
                Circle3d circle = (Circle3d)feature;
                dimensions.Add(circle.Radius);
                dimensions.Add(circle.Radius);
                dimensions.Add(circle.Radius);
            }
            else if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
            {
                SlotFeature slot = (SlotFeature)feature;
                dimensions.Add(slot.Length);
                dimensions.Add(slot.Width);
                dimensions.Add(slot.Length);
            }
            else if (feature.FeatureDetails.Featuretype == FeatureType.Plane)
            {
                Plane3d plane = (Plane3d)feature;
                dimensions.Add(plane.Length);
                dimensions.Add(plane.Width);
                dimensions.Add(plane.Height);
            }
            else if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
            {
                CylinderFeature cylinder = (CylinderFeature)feature;
                dimensions.Add(cylinder.Height);
                dimensions.Add(cylinder.Radius);
                dimensions.Add(cylinder.Height);
            }
            else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
            {
                ConeFeature cone = (ConeFeature)feature;
                dimensions.Add(cone.Height);
                dimensions.Add(cone.Radius1);
                dimensions.Add(cone.Height);
            }
            else if (feature.FeatureDetails.Featuretype == FeatureType.Sphere)
            {
                Sphere sphere = (Sphere)feature;
                dimensions.Add(sphere.Radius);
                dimensions.Add(sphere.Radius);
                dimensions.Add(sphere.Radius);
            }

            else if (feature.FeatureDetails.Featuretype == FeatureType.Line)
            {
                Segment3d points = (Segment3d)feature;
                dimensions.Add(1);
                dimensions.Add(1);
                dimensions.Add(1);
            }

            return dimensions;
        }

        //Group Nominal and Measured Back End Data
        public ErrorCode GroupNominalAndMeasuredBackendData(string nominalFeatureName, string measuredFeatureName)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                // Fails only when both containers are null or empty; if FeatureContainer is empty
                // but points exist, the method goes on to the point branch.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                    {
                        LogError.logger.Warn("No Features available or ");
                        return returnValue;
                    }
                }

                APIFeatureBase featureNominal = null;
                APIFeatureBase FeatureMeasured = null;

                // FeatureContainer is tried first; the point branch runs only when that container
                // does not hold both names.
                if (FeatureContainer.IsDataPresent(nominalFeatureName) && FeatureContainer.IsDataPresent(measuredFeatureName))
                {
                    featureNominal = FeatureContainer.GetData(nominalFeatureName);
                    FeatureMeasured = FeatureContainer.GetData(measuredFeatureName);

                    // Roles are checked in order: the first name must be Nominal, giving
                    // MP_FEATURE_IS_NOT_NOMINAL otherwise, and the second must be Measured, giving
                    // MP_FEATURE_IS_NOT_MEASURED otherwise.
                    if (featureNominal.FeatureDetails.FeatureNominalType != FeatureNominalType.Nominal)
                    {
                        LogError.logger.Warn(nominalFeatureName + " Is Not Nominal");
                        return ErrorCode.MP_FEATURE_IS_NOT_NOMINAL;
                    }
                    else if (FeatureMeasured.FeatureDetails.FeatureNominalType != FeatureNominalType.Measured)
                    {
                        LogError.logger.Warn(measuredFeatureName + " Is Not Measured");
                        return ErrorCode.MP_FEATURE_IS_NOT_MEASURED;
                    }
                    // A measured feature that is already paired is first removed from its current
                    // partner, the first entry in its own dictionary. For example if M1 is paired
                    // with N1 and is now grouped with N2, N1 drops M1 before N2 and M1 are linked.
                    if (FeatureMeasured.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        FeatureContainer.GetData(FeatureMeasured.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName)
                            .DeleteGroupedMeasuredFeature(measuredFeatureName);
                    }
                    // The link is written on both sides, then both features and the tree are saved
                    // so the pairing is stored.
                    featureNominal.AddOrUpdateMeasuredFeature(FeatureMeasured);
                    FeatureMeasured.AddOrUpdateMeasuredFeature(featureNominal);
                    SaveFeaturesDetails(nominalFeatureName);
                    SaveFeaturesDetails(measuredFeatureName);
                    SaveTreeDetails();

                    // Annotations are redrawn from deep clones of the two features rather than the
                    // container's own instances.
                    VisualizeUtilities.UpdateNewAnnotation(featureNominal.DeepClone(), true);
                    VisualizeUtilities.UpdateNewAnnotation(FeatureMeasured.DeepClone(), true);
                }
                else if (PointFeatureContainer.IsDataPresent(nominalFeatureName) && PointFeatureContainer.IsDataPresent(measuredFeatureName))
                {
                    featureNominal = PointFeatureContainer.GetData(nominalFeatureName);
                    FeatureMeasured = PointFeatureContainer.GetData(measuredFeatureName);

                    if (featureNominal.FeatureDetails.FeatureNominalType != FeatureNominalType.Nominal)
                    {
                        LogError.logger.Warn(nominalFeatureName + " Is Not Nominal");
                        return ErrorCode.MP_FEATURE_IS_NOT_NOMINAL;
                    }
                    else if (FeatureMeasured.FeatureDetails.FeatureNominalType != FeatureNominalType.Measured)
                    {
                        LogError.logger.Warn(measuredFeatureName + " Is Not Measured");
                        return ErrorCode.MP_FEATURE_IS_NOT_MEASURED;
                    }
                    // Same steps as the feature branch, but lookups and saves go through the point
                    // container and SavePointsDetails.
                    if (FeatureMeasured.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        PointFeatureContainer.GetData(
                            FeatureMeasured.CorrespondingNominalOrMeasuredFeatures.First().Value.FeatureDetails.FeatureName).DeleteGroupedMeasuredFeature(measuredFeatureName);
                    }

                    featureNominal.AddOrUpdateMeasuredFeature(FeatureMeasured);
                    FeatureMeasured.AddOrUpdateMeasuredFeature(featureNominal);
                    SavePointsDetails(nominalFeatureName);
                    SavePointsDetails(measuredFeatureName);
                    SaveTreeDetails();
                    VisualizeUtilities.UpdateNewAnnotation(featureNominal.DeepClone(), true);
                    VisualizeUtilities.UpdateNewAnnotation(FeatureMeasured.DeepClone(), true);
                }

                // An edit event is raised for each of the two names.
                FeatureEditedEvent?.Invoke(this, new FeatureEditedEventArgs(nominalFeatureName));
                FeatureEditedEvent?.Invoke(this, new FeatureEditedEventArgs(measuredFeatureName));

                returnValue = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return returnValue;
        }

        //UnGroup Nominal and Measured Back End Data
        public ErrorCode UnGroupNominalAndMeasuredBackendData(string nominalFeatureName, List<string> measuredFeatureNames)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                // An empty state is only logged here; the method still continues.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                    {
                        LogError.logger.Warn("No Features available or ");
                    }
                }
                LogError.logger.Info("Input Details: NominalFeatureName: " + nominalFeatureName + ". Names: " + measuredFeatureNames.ToString2(","));

                // Names that are missing, or that sit in the other container, are skipped without
                // any message. Success is returned once the nominal feature is found and the listed
                // pairs are processed.
                if (FeatureContainer.IsDataPresent(nominalFeatureName))
                {
                    foreach (string measuredFeatureName in measuredFeatureNames)
                    {
                        if (FeatureContainer.IsDataPresent(measuredFeatureName))
                        {
                            // Each pair is unlinked on both sides, both features and the tree are
                            // saved, and both annotations are redrawn, so n matching names save
                            // the tree n times.
                            FeatureContainer.GetData(nominalFeatureName).DeleteGroupedMeasuredFeature(measuredFeatureName);
                            FeatureContainer.GetData(measuredFeatureName).DeleteGroupedNominalFeature(nominalFeatureName);
                            SaveFeaturesDetails(nominalFeatureName);
                            SaveFeaturesDetails(measuredFeatureName);

                            SaveTreeDetails();

                            VisualizeUtilities.UpdateNewAnnotation(FeatureContainer.GetData(nominalFeatureName).DeepClone(), true);
                            VisualizeUtilities.UpdateNewAnnotation(FeatureContainer.GetData(measuredFeatureName).DeepClone(), true);
                        }
                    }
                    // Success is set once the nominal feature is found, even when none of the
                    // listed measured names matched.
                    returnValue = ErrorCode.MP_TASK_SUCCESS;
                }
                else if (PointFeatureContainer.IsDataPresent(nominalFeatureName))
                {
                    foreach (string measuredFeatureName in measuredFeatureNames)
                    {
                        if (PointFeatureContainer.IsDataPresent(measuredFeatureName))
                        {
                            PointFeatureContainer.GetData(nominalFeatureName).DeleteGroupedMeasuredFeature(measuredFeatureName);
                            PointFeatureContainer.GetData(measuredFeatureName).DeleteGroupedNominalFeature(nominalFeatureName);
                            SavePointsDetails(nominalFeatureName);
                            SavePointsDetails(measuredFeatureName);

                            SaveTreeDetails();

                            VisualizeUtilities.UpdateNewAnnotation(PointFeatureContainer.GetData(nominalFeatureName).DeepClone(), true);
                            VisualizeUtilities.UpdateNewAnnotation(PointFeatureContainer.GetData(measuredFeatureName).DeepClone(), true);
                        }
                    }
                    returnValue = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// Rebuilds two-way pairing after a project load. For each nominal feature with at least
        /// one stored partner, the first partner's key is looked up in FeatureContainer and, when
        /// found, both directions are added again using the instance now held there. Only the first
        /// stored partner of each nominal feature is handled.
        /// </summary>
        public ErrorCode GroupNominalAndMeasuredFeaturesAfterProjectLoad()
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available.");
                }

                var featuresList = FeatureContainer.GetAllData();
                foreach (APIFeatureBase feature in featuresList)
                {
                    if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                        feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        if (FeatureContainer.GetData(feature.CorrespondingNominalOrMeasuredFeatures.First().Key) != null)
                        {
                            feature.AddOrUpdateMeasuredFeature(
                                FeatureContainer.GetData(feature.CorrespondingNominalOrMeasuredFeatures.First().Key));
                            FeatureContainer.GetData(feature.CorrespondingNominalOrMeasuredFeatures.First().Key).AddOrUpdateMeasuredFeature(feature);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }
        //Script
        public ErrorCode GroupAllNominalAndMeasuredScript(List<string> nominalFeatureName, List<string> measuredFeatureName)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available or ");
                }
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available or ");
                }
                // The two lists are paired by index, so their counts must match. For example
                // ["N1","N2"] with ["M1","M2"] pairs N1 with M1 and N2 with M2; unequal counts
                // return MP_INPUTS_INVALID_PARAMETER with no thread started and no CommandFinished
                // call.
                if (nominalFeatureName.Count == measuredFeatureName.Count)
                {
                    // Returns MP_TASK_STARTED at once; the worker reports the outcome through
                    // CommandFinished.
                    Thread tempThread = new Thread(() => GroupNominalAndMeasuredScript(nominalFeatureName, measuredFeatureName));
                    tempThread.Start();
                    returnValue = ErrorCode.MP_TASK_STARTED;
                }
                else
                {
                    returnValue = ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }
        /// <summary>
        /// Worker for scripted pairing. It hands each index-matched pair to the tree view model,
        /// which does the grouping, and then reports "Pair Nominal and Measured" through
        /// CommandFinished.
        /// </summary>
        public ErrorCode GroupNominalAndMeasuredScript(List<string> nominalFeatureName, List<string> measuredFeatureName)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available or ");
                }
                
                // No existence or role check is made here; each pair is passed to the tree view
                // model as given, and success is set after the loop.
                for (int i = 0; i < nominalFeatureName.Count; i++)
                {
                    string nominalName = nominalFeatureName[i];
                    string measuredName = measuredFeatureName[i];
                    TreeViewModel.CombineNominalAndMeasureFeature(nominalName, measuredName);
                }
                returnValue = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Called after the loop and after a caught exception, so the command is reported once
            // per run.
            MeasureProCommandManager.CommandFinished("Pair Nominal and Measured", returnValue);
            return returnValue;
        }

        /// <summary>
        /// Pairs one nominal feature with a list of measured names through the tree view model.
        /// </summary>
        public ErrorCode GroupNominalAndMeasured(string nominalFeatureName, List<string> measuredFeatureName)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Features available or ");
                }

                // The nominal name is looked up in FeatureContainer, then in
                // PointFeatureContainer; both branches make the same call with the whole list. A
                // name found in neither returns MP_TASK_FAILED.
                if (FeatureContainer.IsDataPresent(nominalFeatureName))
                {
                    TreeViewModel.CombineNominalAndMeasureFeature(nominalFeatureName, measuredFeatureName);
                    returnValue = ErrorCode.MP_TASK_SUCCESS;
                }
                else if (PointFeatureContainer.IsDataPresent(nominalFeatureName))
                {
                    TreeViewModel.CombineNominalAndMeasureFeature(nominalFeatureName, measuredFeatureName);
                    returnValue = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Recalculates only the GDT entries of the given type, updates the feature statistics, and
        /// redraws annotations when the Basic style is active.
        /// </summary>
        public void RecalculateGDT(APIFeatureBase feature, GDTType gdtType)
        {
            try
            {
                // Matching entries are replaced in the list that GDTList returns, and that list is
                // passed to UpdateFeatureStats. For example with [Position, Flatness] and gdtType
                // Position, only the first entry is recalculated.
                List<GDT> temp_GDTlist = feature.FeatureDetails.GDTList;

                for (int k = 0; k < temp_GDTlist.Count; k++)
                {
                    if (temp_GDTlist[k].Type == gdtType)
                    {
                        temp_GDTlist[k] = MainWindowModel.GDTModel.CalculateGDT(temp_GDTlist[k], feature, false);
                    }
                }
                feature.FeatureDetails.UpdateFeatureStats(temp_GDTlist);
                // Annotations are redrawn only in the Basic style: the feature's own, and that of
                // its first paired feature if it has one.
                if (MeasureProSetting.MPSettings.VisualizeSettings.AnnotationStyle == AnnotationDisplaySettings.Basic)
                {
                    VisualizeUtilities.UpdateNewAnnotation(feature, true);
                    if (feature.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                    {
                        VisualizeUtilities.UpdateNewAnnotation(feature.CorrespondingNominalOrMeasuredFeatures.First().Value, true);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        //code to toggle internal/external feature
        public ErrorCode SetFeatureInternalExternal(string internal_name, FeatureInSpaceOrientation internalExternal)
        {
            ErrorCode returnValue = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The feature must exist in FeatureContainer; otherwise the method logs a warning
                // and returns MP_TASK_FAILED without changing anything.
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No Features available or " + internal_name + " not found.");
                    return returnValue;
                }
                // The orientation is set before the partners are visited. When a partner's
                // recursive call looks back at this feature, it finds the value already matching
                // and does not recurse again, so the recursion ends after one level per partner.
                FeatureContainer.GetData(internal_name).FeatureDetails.FeatureInSpaceOrientation = internalExternal;
                if (FeatureContainer.GetData(internal_name).CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    foreach (var featureT in FeatureContainer.GetData(internal_name).CorrespondingNominalOrMeasuredFeatures.Values)
                    {
                        // Only partners with a different orientation are updated, and each is
                        // looked up by name in FeatureContainer by the recursive call.
                        if (featureT.FeatureDetails.FeatureInSpaceOrientation != internalExternal)
                        {
                            SetFeatureInternalExternal(featureT.FeatureDetails.FeatureName, internalExternal);
                        }
                    }
                }

                // Position GDT depends on orientation, so it is recalculated before the feature is
                // saved.
                RecalculateGDT(FeatureContainer.GetData(internal_name), GDTType.Position);
                SaveFeaturesDetails(internal_name);

            }
            catch (Exception e)
            {
                LogError.logger.Error(returnValue.ToEnumString());
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return returnValue;


        }
        #endregion Feature
    }
}
