/*
 * Operates on the point-feature store `PointFeatureContainer`. It starts batched laser-tracker
 * measurements, tags points with the instrument type that measured them, answers name and feature
 * queries, applies a transformation matrix to points, collects point-group points for a bundle,
 * trims points when a new project is created, and launches AutoQVC in the background. Lookups call
 * `IsDataPresent` before `GetData`. Many name queries go through `GetAllPointNamesFromTreeview`,
 * so their results follow tree order rather than container order. Changes to a point are saved by
 * name through `SavePointsDetails` or `UpdatePointsProjectFile`. Most methods catch and log
 * exceptions and return a failure value instead of throwing.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RobotInterface;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceModel;
using System.Threading.Tasks;
using System.Windows;
using ErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Feature Points
        
        /// <summary>
        /// Groups the named points by the laser tracker that should measure them and transforms
        /// each center. It then starts one batch measurement per tracker. The returned code is the
        /// result of whichever tracker call ran last.
        /// </summary>
        public ErrorCode StartLTBatchSinglePointMeasureMent(List<string> names)
        {
            // If no point is grouped under a connected tracker, the dispatch loop below never
            // runs. `res` then stays failed and `CommandFinished` reports false.
            ErrorCode res = ErrorCode.MP_TASK_FAILED;
            try
            {
                // This early return happens before the loading animation is shown and without
                // calling `CommandFinished`. The empty-container case below does call
                // `CommandFinished`.
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Error($"Input names list is empty.");
                    return res;
                }
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Error($"Points container is empty.");
                    MeasureProCommandManager.CommandFinished("LT Batch Single Point Measurement", false);
                    return res;
                }

                LogError.logger.Info($"Input Details: Names: {names.ToString2(",")}");
                // Keyed by tracker `DisplayName`. Each list keeps the transformed points in the
                // order their names appear in the input.
                Dictionary<string, List<Point3D>> name_instrument_pairs = new Dictionary<string, List<Point3D>>();

                // Shown here and hidden both after dispatch and in the catch block. The early
                // returns above happen before it, so they need no hide.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);

                foreach (var name in names)
                {
                    // A name not present in the container is skipped without a log entry.
                    if(PointFeatureContainer.IsDataPresent(name))
                    {
                        API.Globals.PointFeature featurePoint = PointFeatureContainer.GetData(name) as API.Globals.PointFeature;
                        // If the lookup by the point's stored instrument name yields nothing, or
                        // yields something that is not a `LaserTrackerHandle`, the point goes to
                        // the active laser tracker instead.
                        LaserTrackerHandle tracker = GetInstrument(featurePoint.InstrumentName) as LaserTrackerHandle;
                        if (tracker == null)
                        {
                            LogError.logger.Warn($"No Instrument Found By this name. {featurePoint.InstrumentName} using active laser tracker");
                            tracker = GetActiveInstrument(InstrumentType.LaserTracker) as LaserTrackerHandle;
                        }

                        // Points whose tracker is disconnected are dropped. They never reach any
                        // batch, and the result does not show that they were dropped.
                        if(!tracker.IsDeviceConnected)
                        {
                            LogError.logger.Warn($"Instrument {tracker.DisplayName} is not connected. Ignoring This point");
                            continue;
                        }

                        // The conversions below change `pt` only. Nothing here writes the
                        // converted value back to `featurePoint`.
                        Point3D pt = new Point3D(featurePoint.Center);
                        LogError.logger.Info($"Current Point {featurePoint.DisplayName} center: {pt.ToString()}");

                        // A nominal point that was updated from measured data is converted with
                        // the alignment frame recorded when that update happened. Every other
                        // point uses the active frame of the active device position.
                        if (featurePoint.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && featurePoint.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            AlignmentFrame currentAlignment = GetDevicePositionAlignmentFrame(featurePoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (currentAlignment != null)
                                LogError.logger.Info($"Converted Nominal Point {featurePoint.DisplayName} to this Frame: {currentAlignment.DisplayName}. New Center: {pt.ToString()}");
                            else
                            {
                                // This is the fallback when the recorded alignment name does not
                                // resolve to a frame.
                                currentAlignment = GetActiveFrameInActiveDevicePosition();
                                LogError.logger.Info($"Converted Nominal Point {featurePoint.DisplayName} to this Frame: {currentAlignment.DisplayName}. Since {featurePoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {pt.ToString()}");
                            }
                            // Both branches of this condition apply `ConvertToFrameInverse` with
                            // the chosen frame before the per-tracker inversion below.
                            pt.ConvertToFrameInverse(currentAlignment);
                   
                        }
                        else
                        {
                            AlignmentFrame currentAlignment = GetActiveFrameInActiveDevicePosition();
                            pt.ConvertToFrameInverse(currentAlignment);
                            LogError.logger.Info($"Converted Measured Point {featurePoint.DisplayName} to this Frame: {currentAlignment.DisplayName} . New Center: {pt.ToString()}");
                        }

                        Point3D inv_pt;
                        // The second transformation is keyed by the tracker actually used, which
                        // after the active-tracker fallback can differ from the point's stored
                        // InstrumentName.
                        MeasureProUtilities.InversePoint(pt, out inv_pt, tracker.DisplayName);
                        // The first point for a tracker creates its list with that point.
                        // `continue` skips the append below, so later points for the same tracker
                        // are appended exactly once.
                        if (!name_instrument_pairs.ContainsKey(tracker.DisplayName))
                        {
                            name_instrument_pairs.Add(tracker.DisplayName, new List<Point3D>(1) { inv_pt });
                            continue;
                        }

                        name_instrument_pairs[tracker.DisplayName].Add(inv_pt);
                    }
                }

                // There is one `StartBatchSinglePointMeasurement` call per tracker, and `res` is
                // overwritten each time. For example, if the first tracker fails and the second
                // succeeds, success is returned and reported.
                foreach(var val in name_instrument_pairs)
                {
                    // The tracker is looked up again by the dictionary key, which is the
                    // `DisplayName` of the tracker chosen above.
                    res = (GetInstrument(val.Key) as LaserTrackerHandle).StartBatchSinglePointMeasurement(val.Value);
                }

                LoadingAnimationModel.Instance.HideAnimation();

                // Unlike the failure paths, this overload also passes the original names list to
                // the command manager.
                MeasureProCommandManager.CommandFinished("LT Batch Single Point Measurement", new object[] { names }, (res == ErrorCode.MP_TASK_SUCCESS));
                return res;
            }
            catch (Exception ex)
            {
                // Any exception, including one thrown partway through dispatch, ends here. The
                // animation is hidden, the command is reported as failed, and `res` is returned
                // with whatever value it held at the time.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("LT Batch Single Point Measurement", false);
            }

            return res;
        }

        /// <summary>
        /// Marks one point as a LADAR point and saves it. Returns false when the container is null
        /// or does not hold the name.
        /// </summary>
        public bool SetPointAsLaserRadarPoint(string internalName)
        {
            try
            {
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn($"No Points available or {internalName} not found.");
                    return false;
                }

                (PointFeatureContainer.GetData(internalName) as API.Globals.PointFeature).DeviceUsed = InstrumentType.LADAR;
                // Persists the changed `DeviceUsed` for this point only.
                SavePointsDetails(internalName);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Input Details: Names: {internalName}");
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// List form of the LADAR tagging. Names not in the container are logged and skipped, and
        /// success is returned even if none matched. For example, ["A","X"] with only A stored
        /// updates and saves A, logs X, and returns `MP_TASK_SUCCESS`.
        /// </summary>
        public ErrorCode SetPointAsLaserRadarPoint(List<string> internalNames)
        {
            ErrorCode res = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The container check comes before the input check, so a null list against an
                // empty container returns `MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION`.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn($"No Points available.");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (internalNames == null || internalNames.Count() < 1)
                {
                    LogError.logger.Warn($"Input list is empty.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info($"Input Details: Names: {internalNames.ToString2(",")}");

                foreach (string name in internalNames)
                {
                    if (!PointFeatureContainer.IsDataPresent(name))
                    {
                        LogError.logger.Warn($"No Points available or {name} not found.");
                        continue;
                    }

                    (PointFeatureContainer.GetData(name) as API.Globals.PointFeature).DeviceUsed = InstrumentType.LADAR;
                    SavePointsDetails(name);
                }

                // Reached only when no exception occurred. If the loop throws midway, the points
                // handled before that stay changed and saved, but the method returns
                // `MP_TASK_FAILED`.
                res = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return res;
        }

        /// <summary>
        /// Same as the LADAR setter, except that `DeviceUsed` is set to `LaserTracker`.
        /// </summary>
        public bool SetPointAsLaserTrackerPoint(string internalName)
        {
            try
            {
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn($"No Points available or {internalName} not found.");
                    return false;
                }

                (PointFeatureContainer.GetData(internalName) as API.Globals.PointFeature).DeviceUsed = InstrumentType.LaserTracker;
                SavePointsDetails(internalName);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Input Details: Names: {internalName}");
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// List form of the tracker tagging. It follows the same return codes and skip rules as the
        /// LADAR list overload.
        /// </summary>
        public ErrorCode SetPointAsLaserTrackerPoint(List<string> internalNames)
        {
            ErrorCode res = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn($"No Points available.");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (internalNames == null || internalNames.Count() < 1)
                {
                    LogError.logger.Warn($"Input list is empty.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info($"Input Details: Names: {internalNames.ToString2(",")}");

                foreach (string name in internalNames)
                {
                    if (!PointFeatureContainer.IsDataPresent(name))
                    {
                        LogError.logger.Warn($"No Points available or {name} not found.");
                        continue;
                    }

                    (PointFeatureContainer.GetData(name) as API.Globals.PointFeature).DeviceUsed = InstrumentType.LaserTracker;
                    SavePointsDetails(name);
                }

                // Success means only that the loop finished. It does not mean that every name was
                // found.
                res = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return res;
        }

        /// <summary>
        /// Returns false both for a point that is not LADAR and for a point that is missing. A
        /// false result therefore does not prove the point is a tracker point.
        /// </summary>
        public bool IsPointLaserRadarPoint(string internal_name)
        {
            try
            {
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn($"No Points available or {internal_name} not found.");
                    return false;
                }

                if ((PointFeatureContainer.GetData(internal_name) as API.Globals.PointFeature).DeviceUsed == InstrumentType.LADAR)
                {
                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Input Details: Names: {internal_name}");
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Mirror of `IsPointLaserRadarPoint` for `LaserTracker`. A missing point also returns
        /// false here.
        /// </summary>
        public bool IsPointLaserTrackerPoint(string internal_name)
        {
            try
            {
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn($"No Points available or {internal_name} not found.");
                    return false;
                }

                if ((PointFeatureContainer.GetData(internal_name) as API.Globals.PointFeature).DeviceUsed == InstrumentType.LaserTracker)
                {
                    return true;
                }

                return false;

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Input Details: Names: {internal_name}");
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return false;
            }
        }

        /// <summary>
        /// Collects the features whose `DeviceUsed` matches, in tree order. Each match goes through
        /// `DeepCopyAClass.DeepClone` before it is added, so the stored objects themselves are not
        /// placed in the list.
        /// </summary>
        public List<API.Globals.PointFeature> GetPointsBasedOnInsturment(InstrumentType device_used)
        {
            List<API.Globals.PointFeature> res = new List<API.Globals.PointFeature>();
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn($"No Points available for {device_used.ToString()}");
                    return res;
                }

                // Tree order drives the result. A tree name absent from the container is skipped
                // without a log entry.
                List<string> ordered_names = GetAllPointNameOrdered();
                foreach (var name in ordered_names)
                {
                    if(PointFeatureContainer.IsDataPresent(name))
                    {
                        API.Globals.PointFeature value = (PointFeatureContainer.GetData(name) as API.Globals.PointFeature);
                        if (value.DeviceUsed == device_used)
                        {
                            res.Add(DeepCopyAClass.DeepClone(value));
                        }
                    }
                }

                return res;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Input Details: InstrumentType: {device_used.ToString()}");
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return res;
            }
        }

        /// <summary>
        /// Returns feature names in the container's own enumeration order, not tree order. A null
        /// container or an exception both give an empty list, never null.
        /// </summary>
        public List<string> GetAllPointName()
        {
            List<string> res = new List<string>();
            try
            {
                if (PointFeatureContainer == null)
                    return res;

                foreach (APIFeatureBase val in PointFeatureContainer.GetAllData())
                {
                    res.Add(val.FeatureDetails.FeatureName);
                }

                return res;

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return res;
            }
        }

        /// <summary>
        /// `type` is matched as an exact string. "Nominal Points:" and "Measured Points:" filter by
        /// nominal type, and any other value, including the default "", returns every point name
        /// from the tree.
        /// </summary>
        public List<string> GetAllPointNameOrdered(string type = "")
        {
            List<string> allNames = new List<string>();
            try
            {
                if (type == "Nominal Points:")
                {
                    return GetAllPointNamesFromTreeview(FeatureNominalType.Nominal);
                }
                if (type == "Measured Points:")
                {
                    return GetAllPointNamesFromTreeview(FeatureNominalType.Measured);
                }
                return GetAllPointNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                // `allNames` is only ever returned empty, from the exception path.
                return allNames;
            }
        }

        /// <summary>
        /// With `orderFromTree` false, names come from the container and an empty container returns
        /// null. With `orderFromTree` true, the tree's list is returned as is. Callers must handle
        /// both null and empty.
        /// </summary>
        public List<string> GetAllPointFeatureNames(bool orderFromTree = true)
        {
            List<string> res = new List<string>();
            try
            {
                if (!orderFromTree)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                    {
                        LogError.logger.Warn($"No Points available");
                        return null;
                    }

                    foreach (APIFeatureBase val in PointFeatureContainer.GetAllData())
                    {
                        res.Add(val.FeatureDetails.FeatureName);
                    }
                }
                else
                {
                    // This branch does not check the container first. The result is whatever the
                    // tree lookup returns.
                    res = GetAllPointNamesFromTreeview();
                }


                return res;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return null;
            }
        }

        /// <summary>
        /// Lists tree-ordered names whose stored point has the given `DeviceUsed`. A tree name
        /// missing from the container is logged and left out.
        /// </summary>
        public List<string> GetAllInstrumentPointNames(InstrumentType device)
        {
            List<string> res = new List<string>();
            try
            {
                List<string> ordered_names = GetAllPointNamesFromTreeview();
                foreach (string name in ordered_names)
                {
                    if (PointFeatureContainer.IsDataPresent(name))
                    {
                        if ((PointFeatureContainer.GetData(name) as API.Globals.PointFeature).DeviceUsed == device)
                        {
                            res.Add(name);
                        }
                    }
                    else
                    {
                        LogError.logger.Warn($"Seems like point: {name} is not present in the treemodel");
                    }
                }

                // On an exception this method returns null rather than the partially filled list.
                return res;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return null;
            }
        }

        /// <summary>
        /// The list holds the container's own objects cast with `as`, not clones, so edits through
        /// it reach the stored points. Any entry that is not a `PointFeature` becomes a null item.
        /// </summary>
        public List<API.Globals.PointFeature> GetAllPointFeature()
        {
            List<API.Globals.PointFeature> res = new List<API.Globals.PointFeature>();
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn($"No Points available");
                    // An empty container returns null, not an empty list.
                    return null;
                }

                foreach (APIFeatureBase val in PointFeatureContainer.GetAllData())
                {
                    res.Add(val as API.Globals.PointFeature);
                }

                return res;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                return null;
            }
        }

        /// <summary>
        /// Applies `transformation_matrix` to the feature object passed in, then saves that point
        /// by its `FeatureName`. The name must already exist in the container, or nothing is
        /// changed and false is returned.
        /// </summary>
        public bool MovePointToNewFrame(API.Globals.PointFeature feature, string frame_name, double[] transformation_matrix)
        {
            bool is_changed = false;
            try
            {
                string name = feature.FeatureDetails.FeatureName;
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn($"No Points available or {name} not found.");
                    return false;
                }

                GetCoordinateFrame(frame_name);
                // The matrix is applied to the caller's object. `SavePointsDetails` receives only
                // the name.
                VisualizeUtilities.ApplyMatrixToFeatureItem(feature, transformation_matrix);
                SavePointsDetails(name);
                is_changed = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                is_changed = false;
            }

            return is_changed;
        }

        /// <summary>
        /// List form of the move. Features whose name is not in the container are skipped, and true
        /// is still returned even if none matched. A null list throws inside the try and yields
        /// false.
        /// </summary>
        public bool MovePointToNewFrame(List<API.Globals.PointFeature> features, string frame_name, double[] transformation_matrix)
        {
            bool is_changed = false;
            try
            {
                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn($"No Points available.");
                    return false;
                }

                GetCoordinateFrame(frame_name);
                foreach (API.Globals.PointFeature feat in features)
                {
                    string name = feat.FeatureDetails.FeatureName;
                    if (PointFeatureContainer.IsDataPresent(name))
                    {
                        // Every feature that passes the check gets the same matrix and is saved on
                        // its own.
                        VisualizeUtilities.ApplyMatrixToFeatureItem(feat, transformation_matrix);
                        SavePointsDetails(name);
                    }
                }

                is_changed = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                is_changed = false;
            }

            return is_changed;
        }

        /// <summary>
        /// Fills two flat lists with the points of the reference group and the corresponding group.
        /// No names are kept, so the caller must rely on list order to pair the points.
        /// </summary>
        public void GetPointsForBundle(string refName, string correspName, out List<API.Globals.Point3D> referencePoints, out List<API.Globals.Point3D> correspondingPoints)
        {
            referencePoints = new List<API.Globals.Point3D>();
            correspondingPoints = new List<API.Globals.Point3D>();
            try
            {
                referencePoints.AddRange(GetAllPointsFromPointGroup(refName));
                correspondingPoints.AddRange(GetAllPointsFromPointGroup(correspName));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Named form of the bundle lookup. It replaces the dictionaries initialized above with the
        /// ones built for each group.
        /// </summary>
        public void GetPointsForBundle(string refName, string correspName, out Dictionary<string, API.Globals.Point3D> referencePoints, out Dictionary<string, API.Globals.Point3D> correspondingPoints)
        {
            referencePoints = new Dictionary<string, API.Globals.Point3D>();
            correspondingPoints = new Dictionary<string, API.Globals.Point3D>();
            try
            {
                referencePoints = GetAllPointsFromPointGroupWithNames(refName);
                correspondingPoints = GetAllPointsFromPointGroupWithNames(correspName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Gets the child point names of the group from the tree view, then resolves them through
        /// `GetPoint`. Any exception yields an empty list.
        /// </summary>
        public List<API.Globals.Point3D> GetAllPointsFromPointGroup(string pointGroupName)
        {
            List<API.Globals.Point3D> res = new List<API.Globals.Point3D>();
            try
            {
                List<string> pointNameList = TreeViewModel.GetGroupChildNode(TreeGroupType.PointGroup, pointGroupName);
                res.AddRange(GetPoint(pointNameList));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return res;
        }

        /// <summary>
        /// Pairs each child name of the group with its resolved point, by position.
        /// </summary>
        public Dictionary<string, API.Globals.Point3D> GetAllPointsFromPointGroupWithNames(string pointGroupName)
        {
            Dictionary<string, API.Globals.Point3D> res = new Dictionary<string, API.Globals.Point3D>();
            try
            {
                List<string> pointNameList = TreeViewModel.GetGroupChildNode(TreeGroupType.PointGroup, pointGroupName);
                List<API.Globals.Point3D> pointList = GetPoint(pointNameList);
                // If any name fails to resolve, the counts differ and positional pairing would
                // misalign. The whole result is therefore dropped. For example, 3 names with 2
                // points gives an empty dictionary.
                if(pointNameList.Count != pointList.Count)
                {
                    return res;
                }
                for(int i =0; i< pointNameList.Count; i++ )
                {
                    // A duplicate child name makes `Add` throw. The catch below then returns the
                    // pairs added up to that point.
                    res.Add(pointNameList[i], pointList[i]);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return res;
        }

        /// <summary>
        /// Chooses which points survive into a new project and copies each survivor's .apimppoi
        /// file from `AutoSaveDirectory`/Data to `newProjectPath`/Data. It returns the survivors'
        /// names. In the filtered case, points of the other nominal type are deleted from the
        /// current model.
        /// </summary>
        public List<string> PointsNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath, NewProjectDataRetentionEnum devicePositionRetentionEnum)
        {
            List<string> res = new List<string> ();
            try
            {
                // With None, the method returns immediately. Nothing is copied or deleted, and the
                // device-position step at the end is also skipped.
                if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.None)
                {
                    LogError.logger.Warn($"No Data Being Retained. newProjectDataRetentionEnum: {newProjectDataRetentionEnum.ToString()}");
                    return res;
                }
                // All points from the tree are kept, and each file is copied under the same name.
                if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.NominalAndMeasured)
                {
                    LogError.logger.Warn($"All Data Being Retained. newProjectDataRetentionEnum: {newProjectDataRetentionEnum.ToString()}");
                    res.AddRange(GetAllPointNamesFromTreeview());
                   
                    foreach (var val in GetAllPointNamesFromTreeview())
                    {
                        string currentPointFileName = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), val + ".apimppoi");
                        string newPointFileName = Path.Combine(Path.Combine(newProjectPath, "Data"), val + ".apimppoi");
                        MeasureProUtilities.CopyFile(currentPointFileName, newPointFileName);
                    }
                }
                else
                {
                    // For an enum value other than Measured or Nominal, `type` stays None. Only
                    // points whose `FeatureNominalType` is None are then kept.
                    FeatureNominalType type = FeatureNominalType.None;
                    if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Measured)
                    {
                        type = FeatureNominalType.Measured;
                    }

                    if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Nominal)
                    {
                        type = FeatureNominalType.Nominal;
                    }

                    foreach (var val in GetAllPointNamesFromTreeview())
                    {
                        if (PointFeatureContainer.IsDataPresent(val))
                        {
                            // A point of the selected type is kept and its file copied. Any other
                            // point present in the container goes through the delete sequence in
                            // the else branch.
                            if (PointFeatureContainer.GetData(val).FeatureDetails.FeatureNominalType == type)
                            {
                                res.Add(val);

                                string currentPointFileName = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), val + ".apimppoi");
                                string newPointFileName = Path.Combine(Path.Combine(newProjectPath, "Data"), val + ".apimppoi");
                                MeasureProUtilities.CopyFile(currentPointFileName, newPointFileName);

                            }
                            else
                            {
                                // The device position name is read before `Remove`, because the
                                // container entry is gone afterwards while the device-position
                                // update still needs it.
                                string deviceName = PointFeatureContainer.GetData(val).DevicePositionName;
                                // Relationships and graphics segments are cleared before the point
                                // leaves the container.
                                UpdateRelationshipAfterFeatureDelete(val);
                                VisualizeUtilities.DeleteSegments(new List<string> { val }, HoopsSegmentKeyIdentifier.FEATURE_POINT);
                                // A non-zero return from `Remove` is treated as "not deleted" and
                                // only logged. The device-position update below still runs.
                                if(PointFeatureContainer.Remove(val) != 0)
                                {
                                    LogError.logger.Warn($"Point not deleted. Name: {val}");
                                }
                                UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.POINT_FEATURES, deviceName, val);
                            }
                        }
                    }
                }

                // When device positions are not retained, every measured point left in the
                // container is brought back to the identity frame. Its alignment name is set to
                // "Original", its graphics are updated, and its project file is rewritten. This
                // also runs after the NominalAndMeasured branch.
                if (devicePositionRetentionEnum == NewProjectDataRetentionEnum.None)
                {
                    foreach (var point in PointFeatureContainer.GetAllData())
                    {
                        if((point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured))
                        {
                            // The frame is taken from the device position alignment named on the
                            // point, inverted, and then inverse-multiplied with `Identity` before
                            // the point is converted.
                            AlignmentFrame current_frame = this.GetDevicePositionAlignmentFrame(point.AlignmentFrameName).Inverse();
                            current_frame.InverseMultiply(AlignmentFrame.Identity);
                            point.ConvertToFrame(current_frame);
                            point.ConvertToFrame(AlignmentFrame.Identity);
                            // The alignment name is set on the entry fetched from the container by
                            // `FeatureName`.
                            PointFeatureContainer.GetData(point.FeatureDetails.FeatureName).AlignmentFrameName = "Original";

                            // The graphics are updated with the transpose of the identity matrix.
                            VisualizeUtilities.ApplyMatrixToFeatureItem(point, AlignmentFrame.Identity.GetTransformationMatrixTranspose(), false, true);
                            // Writes the converted point back to its project file by name.
                            UpdatePointsProjectFile(point.FeatureDetails.FeatureName);
                        }
                    }
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return res;
        }

        #endregion

        #region AutoQVC
        /// <summary>
        /// Calculates Lt Accuracy based on the parameters provided
        /// </summary>
        /// <param name="pointNames">List of Example1Names, Example2Names, Example3Names and ThresholdsName for min/max values</param>
        /// <param name="ignoreWarmup">check if you want to ignore warmup</param>
        /// <param name="reportPath">Report path excluding the file name</param>
        public ErrorCode DoAutoQVC(List<string> pointNames, bool ignoreWarmup = false, string reportPath = "")
        {
            // `result` changes only when the task starts. An exception before that leaves
            // `MP_TASK_FAILED`.
            ErrorCode result = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Exactly four entries are required, matching the four name sets described above.
                // Any other count is rejected before any work starts.
                if(pointNames.Count != 4)
                {
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                // `DoAutoQVCTh` runs on a separate Task. This method returns `MP_TASK_STARTED` at
                // once, so the outcome of the accuracy calculation is not in the return value.
                // Exceptions thrown inside the task are not caught by this try/catch.
                Task task = new Task(()=> { DoAutoQVCTh(pointNames, ignoreWarmup, reportPath); });
                task.Start();
                result = ErrorCode.MP_TASK_STARTED;

            }
            catch (Exception ex)
            {
                // The catch logs the input names along with the exception, then falls through to
                // return `MP_TASK_FAILED`.
                LogError.logger.Error($"Exception Input Details: Names: {pointNames.ToString2(",")}");
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return result;
        }

        #endregion
    }
}
