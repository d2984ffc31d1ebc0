/*
 * Deletes, looks up and re-classifies point features kept in PointFeatureContainer, which is keyed
 * by feature name. Deleting a point follows a set order. The code reads the feature's device
 * position name and updates its relationships while the feature still exists. It then removes the
 * feature, drops it from its device position's measured data, clears its graphics segment and tree
 * node, saves the tree details and deletes the point's project file. Lookups return null, zero, an
 * empty list or a default vector when nothing matches or an exception occurs. Switching a point
 * between nominal and measured saves point and tree details, adds the point to or removes it from
 * its device position's measured data, and updates the tree view on the UI thread.
 */
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.ViewModels;
using MeasurePro.Utilities;
using Microsoft.Office.Interop.Excel;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Linq.Expressions;
using static System.Net.Mime.MediaTypeNames;
using System.Media;
using System.Windows.Threading;
using System.Net.NetworkInformation;
using System.Security.AccessControl;
using System.Net.Sockets;
using System.Xaml.Schema;
using RapidScanInterfaceCSharpWrapper;
using ScottPlot;
using static MeasurePro.MainWindow;
using System.Windows.Forms;
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using Unity;
using System.Data;
using MessagePack;
using System.Collections;
using MeasurePro.Models;
using System.Runtime.Remoting.Contexts;
using System.Runtime.CompilerServices;
using System.Windows.Media.TextFormatting;
using System.Security.Policy;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// This method is used to delete Point. 
        /// </summary>
        /// <param name="name">[in] New to-be-deleted point name.</param>
        /// <param name="UpdateProjectDirectory">[in] If true, before saving, the project directory is updated.</param>
        /// <returns>[out] Returns 0 if sucessful</returns>
        public int DeletePoints(string name, bool UpdateProjectDirectory = false)
        {
            // An exception from any step below is caught, logged with the input name and reported
            // as -1. Steps that already ran before the exception are not undone.
            try
            {
                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Points available");
                    return -1;
                }

                // The device position name is read first, while the feature is still in the
                // container, because the device-position update below needs it after Remove has
                // run.
                string device_pos_name = PointFeatureContainer.GetData(name).DevicePositionName;

                // Relationships are updated before Remove so that the feature is still present in
                // the container when they are processed.
                UpdateRelationshipAfterFeatureDelete(name);

                // The feature object is held here so that the TreeItemDeletedEvent raised at the
                // end can give subscribers the removed feature along with its name.
                API.Globals.APIFeatureBase feature = PointFeatureContainer.GetData(name);
                PointFeatureContainer.Remove(name);

                // A Delete operation for POINT_FEATURES takes this point name out of the measured
                // data of the device position it belonged to.
                UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, name);

                // The graphics segment is removed under the FEATURE_POINT key, then the tree node,
                // before the tree is saved and the point's project file is deleted.
                VisualizeUtilities.DeleteSegments(new List<string> { name }, API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT);
                TreeViewModel.DeleteNode(name);
                SaveTreeDetails();
                DeletePointsProjectFile(name);

                // The event is raised only after every step above has returned. When an exception
                // occurs, subscribers are not notified.
                TreeItemDeletedEvent?.Invoke(this, new API.Globals.ItemDeletedEventArgs(feature, name));
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// This method is used to delete last added Point.
        /// </summary>
        /// <returns>[out] Returns 0 if sucessful</returns>
        public int DeleteLastPoint()
        {
            // The result comes from DeletePoints, so a failure there returns -1. The catch here
            // covers failures in picking the last entry, for example from an empty container.
            try
            {
                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Points available");
                    return 0;
                }

                // The container's last entry is treated as the most recently added point. Its
                // FeatureName goes to DeletePoints with UpdateProjectDirectory left at false.
                return DeletePoints(PointFeatureContainer.Last().FeatureDetails.FeatureName);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// This method is used to delete all Points. 
        /// </summary>
        /// <param name="names">[in] To-be-deleted point names.</param>
        /// <param name="UpdateProjectDirectory">[in] If true, before saving, the project directory is updated.</param>
        /// <returns>[out] Returns MP_TASK_SUCCESS if sucessful</returns>
        public MPError.ErrorCode DeleteAllPoints(List<string> names, bool UpdateProjectDirectory = false)
        {
            // Status starts as failed and is overwritten for each name: a missing name sets
            // invalid parameter and a deleted name sets success, so the result reflects the last
            // name processed. With {"P1","X"} where X is absent the result is
            // MP_INPUTS_INVALID_PARAMETER, while {"X","P1"} gives MP_TASK_SUCCESS.
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The container is checked before the input list, so an empty container with a
                // null list returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION rather than invalid
                // parameter.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                foreach (var name in names)
                {
                    // Names not in the container are skipped without stopping the loop, and they
                    // only affect the status.
                    if (!PointFeatureContainer.IsDataPresent(name))
                    {
                        status = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        continue;
                    }

                    string device_pos_name = PointFeatureContainer.GetData(name).DevicePositionName;

                    UpdateRelationshipAfterFeatureDelete(name);

                    // A non-zero result from Remove is only logged. The project file and
                    // device-position cleanup still run for that name. Unlike DeletePoints, the
                    // project file is deleted before the device position is updated here.
                    if (PointFeatureContainer.Remove(name) != 0)
                    {
                        LogError.logger.Warn("Point not deleted. Name: " + name);
                    }
                    DeletePointsProjectFile(name);
                    UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, name);

                    // Every deleted name is stored under the same script variable key, "Point
                    // Name".
                    MainWindowModel.ScriptHandle.StoreVariable("Point Name", name);
                    status = MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // Segments are deleted once for the whole input list, including names skipped
                // above. Tree nodes are not removed here; DeleteAllPointsAndNode does that. The
                // tree is saved once after the loop, not per name.
                VisualizeUtilities.DeleteSegments(names, API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT);
                SaveTreeDetails();
                LogError.logger.Info("Points deleted. " + names.ToString2(","));

                return status;
            }
            catch (Exception e)
            {
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// This method is used to delete all Points and The point's Tree view node. 
        /// </summary>
        /// <param name="names">[in] To-be-deleted point names.</param>
        /// <param name="UpdateProjectDirectory">[in] If true, before saving, the project directory is updated.</param>
        /// <returns>[out] Returns MP_TASK_SUCCESS if sucessful</returns>
        public MPError.ErrorCode DeleteAllPointsAndNode(List<string> names, bool UpdateProjectDirectory = false)
        {
            // Status follows the same overwrite rule as in DeleteAllPoints, except that success is
            // set only when the tree view node is deleted as well.
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                foreach (var name in names)
                {
                    if (!PointFeatureContainer.IsDataPresent(name))
                    {
                        status = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                        continue;
                    }

                    string device_pos_name = PointFeatureContainer.GetData(name).DevicePositionName;

                    UpdateRelationshipAfterFeatureDelete(name);

                    // A failed Remove is only logged, so the project file, device-position and
                    // tree-node steps still run for that name.
                    if (PointFeatureContainer.Remove(name) != 0)
                    {
                        LogError.logger.Warn("Point not deleted. Name: " + name);
                    }
                    DeletePointsProjectFile(name);
                    UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, name);

                    // A point that has left the container but whose node deletion returns false
                    // leaves status at its previous value. If it is the only name, the result
                    // stays MP_TASK_FAILED.
                    if (DeleteTreeviewNode(name))
                    {
                        MainWindowModel.ScriptHandle.StoreVariable("Point Name", name);
                        status = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }

                // Graphics for the whole list are removed through UpdateHoopsSegments with a
                // Delete operation and NONE as the second key identifier. The single-point methods
                // call DeleteSegments instead.
                VisualizeUtilities.UpdateHoopsSegments(HoopsOperation.Delete, API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT, names, API.Globals.HoopsSegmentKeyIdentifier.NONE);
                SaveTreeDetails();
                LogError.logger.Info("Points deleted. " + names.ToString2(","));

                return status;
            }
            catch (Exception e)
            {
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// This method is used to delete the last added point and its Tree view node. 
        /// </summary>
        /// <param name="UpdateProjectDirectory">[in] If true, before saving, the project directory is updated.</param>
        /// <returns>[out] Returns 0 if sucessful</returns>
        public int DeleteLastPoint(bool UpdateProjectDirectory = false)
        {
            // This overload chooses the point from the tree view's record of the last added
            // PointsLeafNode rather than from the container's last entry, and it raises no
            // TreeItemDeletedEvent. A call with no arguments binds to the parameterless
            // DeleteLastPoint, because C# prefers the candidate that needs no default-argument
            // expansion.
            try
            {
                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Points available");
                    return -1;
                }

                // A null or empty recorded name means there is nothing to delete, and the method
                // falls through to return -1.
                string segment_name = TreeViewModel.LastAddedNode[API.Globals.NodeType.PointsLeafNode];

                if (!string.IsNullOrEmpty(segment_name))
                {
                    // The steps repeat the order used in DeletePoints: device position name,
                    // relationships, Remove, measured data, segment, tree node, tree save, project
                    // file.
                    string device_pos_name = PointFeatureContainer.GetData(segment_name).DevicePositionName;

                    UpdateRelationshipAfterFeatureDelete(segment_name);

                    PointFeatureContainer.Remove(segment_name);
                    UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, segment_name);

                    VisualizeUtilities.DeleteSegments(new List<string> { segment_name }, API.Globals.HoopsSegmentKeyIdentifier.FEATURE_POINT);
                    TreeViewModel.DeleteNode(segment_name);
                    SaveTreeDetails();
                    DeletePointsProjectFile(segment_name);

                    return 0;
                }

                return -1;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// This method is used to get the Coordiantes by passing the Point Name. 
        /// </summary>
        /// <param name="name">[in] Name of the to-be-fetched point.</param>
        /// <returns>[out] Returns Point3D</returns>
        public API.Globals.Point3D GetPoint(string name)
        {
            try
            {
                // A null or empty container returns null, the same result as a name with no match.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return null;
                }

                // This is a linear scan over all entries comparing FeatureName; the first entry
                // whose name matches is used.
                foreach (var data in PointFeatureContainer.GetAllData())
                {
                    if (data.FeatureDetails.FeatureName == name)
                    {
                        // The entry is cast with as. An entry that is not a PointFeature yields
                        // null, and reading Center then throws, which the catch turns into a null
                        // return.
                        return (data as API.Globals.PointFeature).Center;
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// This method is used to get the Coordiantes by passing the Point Names. 
        /// </summary>
        /// <param name="names">[in] Name of the to-be-fetched points.</param>
        /// <returns>[out] Returns Point3D</returns>
        public List<API.Globals.Point3D> GetPoint(List<string> names)
        {
            // The list is created before the try, so names resolved before an exception are still
            // returned to the caller.
            List<API.Globals.Point3D> coordinates = new List<API.Globals.Point3D>();
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return coordinates;
                }

                // Results follow the order of names, and names with no data are dropped, so
                // indexes may not line up with the input. For {"P1","X","P2"} with X absent, two
                // points are returned, for P1 and P2. A null list throws inside the try and an
                // empty list is returned.
                foreach (var name in names)
                {
                    var data = PointFeatureContainer.GetData(name);
                    if (data != null)
                    {
                        // GetCenter is called on the base feature returned by GetData, while the
                        // single-name overload casts to PointFeature and reads Center.
                        coordinates.Add(data.GetCenter());
                    }
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

            }
            return coordinates;
        }


        /// <summary>
        /// This method is used to get the Radial Offset by passing the Point Name. 
        /// </summary>
        /// <param name="name">[in] Name of the to-be-fetched point.</param>
        /// <returns>[out] Returns Radial offset</returns>
        public double GetPointOffset(string name)
        {
            try
            {
                // Zero is returned for an empty container, an unknown name and an exception alike,
                // so a caller cannot tell these apart from a real zero radial offset.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return 0;
                }

                foreach (var data in PointFeatureContainer.GetAllData())
                {
                    if (data.FeatureDetails.FeatureName == name)
                    {
                        // Only the radial component of the point's FeatureProperties.Offsets is
                        // returned.
                        return (data as API.Globals.PointFeature).FeatureProperties.Offsets.RadialOffset;
                    }
                }
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return 0;
            }
        }

        /// <summary>
        /// This method is used to get the Direction by passing the Point Name. 
        /// </summary>
        /// <param name="name">[in] Name of the to-be-fetched point.</param>
        /// <returns>[out] Returns the point direction</returns>
        public API.Globals.Vector3D GetPointDirection(string name)
        {
            try
            {
                // A default-constructed vector is returned when there is no data, no matching
                // name, or an exception.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return new API.Globals.Vector3f();
                }

                foreach (var data in PointFeatureContainer.GetAllData())
                {
                    if (data.FeatureDetails.FeatureName == name)
                    {
                        // The direction is the matching point feature's Axis.
                        return (data as API.Globals.PointFeature).Axis;
                    }
                }
                return new API.Globals.Vector3f();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return new API.Globals.Vector3f();
            }
        }

        /// <summary>
        /// This method is used to get the PointFeature by passing the Point Name. 
        /// </summary>
        /// <param name="name">[in] Name of the to-be-fetched point.</param>
        /// <returns>[out] Returns PointFeature</returns>
        public API.Globals.PointFeature GetPointFeature(string name)
        {
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return null;
                }

                // This uses the same first-match scan by FeatureName as GetPoint. An entry that is
                // not a PointFeature comes back as null from the as cast.
                foreach (var data in PointFeatureContainer.GetAllData())
                {
                    if (data.FeatureDetails.FeatureName == name)
                    {
                        return (data as API.Globals.PointFeature);
                    }
                }
                return null;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// This method is used to get the PointFeature by passing the Point Names. 
        /// </summary>
        /// <param name="names">[in] Name of the to-be-fetched points.</param>
        /// <returns>[out] Returns PointFeature</returns>
        public List<API.Globals.PointFeature> GetPointFeature(List<string> names)
        {
            // The list is created before the try so that features found before an exception are
            // still returned.
            List<API.Globals.PointFeature> point_features = new List<API.Globals.PointFeature>();
            try
            {
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return point_features;
                }

                foreach (var name in names)
                {
                    // Entries that are missing or are not PointFeature instances both fail the
                    // null check and are left out of the result.
                    var data = PointFeatureContainer.GetData(name) as API.Globals.PointFeature;
                    if (data != null)
                    {
                        point_features.Add(data);
                    }
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

            }
            return point_features;
        }

        /// <summary>
        /// This method is used to Display Points in Point Details Window.
        /// </summary>
        /// <param name="segment_name">[in] Name of the to-be-displayed features.</param>
        /// <returns>[out] Returns MP_TASK_SUCCESS if sucessful</returns>
        public MPError.ErrorCode DisplayPointFeaturesDetails(string segment_name, string display_name)
        {
            // Status becomes success once InvokeUIAction returns, regardless of what
            // DisplayExistingFeatureDetails returned inside the action.
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null container or an unknown segment name returns MP_PROJECT_NOT_ENOUGH_DATA,
                // not an invalid-parameter code.
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Points available or " + segment_name + " not found.");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                var feature_details = PointFeatureContainer.GetData(segment_name);

                // The work runs through InvokeUIAction. The features tab is shown only when
                // DisplayExistingFeatureDetails returns 0 for the feature and the given display
                // name.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (MainWindowModel.FeaturesModel.DisplayExistingFeatureDetails(feature_details, display_name) == 0)
                    {
                        MainWindowModel.MainWin.DisplayFeaturesTab();
                    }
                });

                status = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// This method is used to Set the points as Nominal or measured
        /// </summary>
        /// <param name="segment_name">[in] Name of the feature.</param>

        /// <returns>[out] Returns true if sucessfull</returns>
        public bool SetPointAsNominal(string segment_name, API.Globals.FeatureNominalType featureNominalType)
        {
            // CommandFinished is reported on every path, including a missing point and an
            // exception. Its status is false unless SetPointAsNominalOrMeasured succeeded.
            bool status = false;
            try
            {
                // Presence is checked here for the warning, and again inside
                // SetPointAsNominalOrMeasured before any change is made.
                if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(segment_name))
                {
                    status = SetPointAsNominalOrMeasured(segment_name,featureNominalType);                    
                }
                else
                {
                    LogError.logger.Warn("No Points available or " + segment_name + " not found.");
                }
                MeasureProCommandManager.CommandFinished("Set Point As Nominal/Measured", new object[] { segment_name }, status);

                return status;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name + " , featureNominalType: " + featureNominalType.ToString());
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("Set Point As Nominal/Measured", new object[] { segment_name }, status);
                return status;
            }
        }

        /// <summary>
        /// This method is used to Set the points as Nominal or measured
        /// </summary>
        /// <param name="segment_name">[in] Name of the feature.</param>

        /// <returns>[out] Returns true if sucessfull</returns>
        private bool SetPointAsNominalOrMeasured(string segment_name, API.Globals.FeatureNominalType featureNominalType)
        {
            // Status stays false unless the point exists and every step below completes without
            // throwing.
            bool status = false;
            try
            {
                if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(segment_name))
                {
                    // The nominal type is updated on the feature's FeatureDetails, with the
                    // feature's own AlignmentFrameName passed along.
                    PointFeatureContainer.GetData(segment_name).FeatureDetails.UpdateFeatureNominalType(featureNominalType, true, PointFeatureContainer.GetData(segment_name).AlignmentFrameName);

                    // Point details are saved before tree details, and both are saved before the
                    // device position and the tree view are updated.
                    SavePointsDetails(segment_name);
                    SaveTreeDetails();
                    string device_pos_name = PointFeatureContainer.GetData(segment_name).DevicePositionName;
                    // Only Measured adds the point to its device position's measured data. Every
                    // other nominal type removes it.
                    if (featureNominalType == API.Globals.FeatureNominalType.Measured)
                    {
                        UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, segment_name);
                    }
                    else
                    {
                        UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, segment_name);
                    }
                    // The tree view update is run through InvokeUIAction, after the tree details
                    // have already been saved.
                    MeasureProUtilities.InvokeUIAction(() => { TreeViewModel.UpdateFeatureNominalType(segment_name, featureNominalType); });
                    status = true;
                }

                return status;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name + " , featureNominalType: " + featureNominalType.ToString());
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return status;
            }
        }

        /// <summary>
        /// This method is used to Set the points as Nominal or measured
        /// </summary>
        /// <param name="segmentNames">[in] Name of the features.</param>
        /// <returns>[out] Returns MP_TASK_SUCCESS if sucessfull</returns>
        public MPError.ErrorCode SetPointAsNominalOrMeasured(List<string> segmentNames, API.Globals.FeatureNominalType featureNominalType)
        {
            // Status becomes success once any listed point is updated, and names that are not
            // found do not reset it. With {"X","P1"} the result is success, and with {"X"} alone
            // it stays MP_TASK_FAILED.
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only a null container is rejected here. With an empty container every name fails
                // IsDataPresent and the status stays failed.
                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Points available.");
                    return status;
                }

                // A null segmentNames list ends in the catch and returns MP_TASK_FAILED.
                LogError.logger.Info("Input Details: Names: " + segmentNames.ToString2(","));
                foreach (string segment_name in segmentNames)
                {
                    if (PointFeatureContainer.IsDataPresent(segment_name))
                    {
                        // Unlike the private single-name version, this loop calls SaveTreeDetails
                        // only after the tree view update, once for each name.
                        PointFeatureContainer.GetData(segment_name).FeatureDetails.UpdateFeatureNominalType(featureNominalType, true, PointFeatureContainer.GetData(segment_name).AlignmentFrameName);
                        SavePointsDetails(segment_name);

                        string device_pos_name = PointFeatureContainer.GetData(segment_name).DevicePositionName;
                        if (featureNominalType == API.Globals.FeatureNominalType.Measured)
                        {
                            UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, segment_name);
                        }
                        else
                        {
                            UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_FEATURES, device_pos_name, segment_name);
                        }
                        // Dispatcher.Invoke runs the tree update synchronously on the UI thread,
                        // so SaveTreeDetails below runs after the node shows the new type.
                        System.Windows.Application.Current.Dispatcher.Invoke(() => { TreeViewModel.UpdateFeatureNominalType(segment_name, featureNominalType); });
                        SaveTreeDetails();
                        status = MPError.ErrorCode.MP_TASK_SUCCESS;
                        // FeatureEditedEvent is raised for each updated name. The single-name path
                        // raises no such event.
                        FeatureEditedEvent?.Invoke(this, new API.Globals.FeatureEditedEventArgs(segment_name));
                    }
                    else
                    {
                        LogError.logger.Warn("No Points available or " + segment_name + " not found.");
                    }

                }
                return status;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: featureNominalType: " + featureNominalType.ToString());
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return status;
            }
        }

        /// <summary>
        /// This method is used to Check if the point is nominal or not
        /// </summary>
        /// <param name="segment_name">[in] Name of the feature.</param>

        /// <returns>[out] Returns the nominal type of the point</returns>
        public API.Globals.FeatureNominalType IsPointNominal(string segment_name)
        {
            // The type comes straight from GetData. If GetData returns null for an unknown name,
            // the member access throws and the catch returns None.
            try
            {
                if (PointFeatureContainer != null)
                {
                    return PointFeatureContainer.GetData(segment_name).FeatureDetails.FeatureNominalType;
                }
                else
                {
                    // Only a null container reaches this warning, even though the message also
                    // mentions a name not being found.
                    LogError.logger.Warn("No Points available or " + segment_name + " not found.");
                }
                return API.Globals.FeatureNominalType.None;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return API.Globals.FeatureNominalType.None;
            }
        }
    }
}
