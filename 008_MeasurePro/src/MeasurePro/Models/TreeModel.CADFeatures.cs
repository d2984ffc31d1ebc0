/*
 * Copies geometric features that were auto-extracted from loaded CAD models into the nominal
 * feature tree, and controls whether those extracted features are shown in the Hoops view.
 * AddFeaturesFromCAD picks one per-type add method from the requested feature type. Each add
 * method finds the CAD in CadContainer, deep-clones the named extracted feature, maps the clone
 * through the inverse of the CAD's CoordinateFrame and passes it to InsertFeature, then reports
 * and highlights it. Renaming updates the container, the saved tree, files on disk and the Hoops
 * segment in that order. The visibility methods flip each CAD's per-type flag and redraw it in
 * Hoops, while LoadingAnimationModel shows a busy animation.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Threading.Tasks;
using API.Globals;
using Loyc.Collections;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using MessagePack;
using Newtonsoft.Json;
using RobotInterface;

namespace MeasurePro.Models
{
    /// <summary>
    /// All nodes are under its parent node, which make up a tree.
    /// </summary>
    public partial class TreeModel
    {
        #region CAD
        /// <summary>
        /// External call entrypoint to add extracted CAD features to NominalForm tree. Handles
        /// dispatch to appropriate function to add each extracted feature.
        /// </summary>
        public MPError.ErrorCode AddFeaturesFromCAD(
            string cadName,
            string autoExtractedFeatureName,
            API.Globals.FeatureType extractFeaturesEnum)
        {
            // Starts as failure, so a type with no case below, or an add method that returns
            // non-zero, gives MP_TASK_FAILED to the caller.
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            
            try
            {
                // Each case calls its add method with check_hidden_before_add left at false, so no
                // visibility check is made on this path; only a return of 0 counts as success.
                switch (extractFeaturesEnum)
                {
                    case FeatureType.Circle:
                        if (AddCircleFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                        break;
                    case FeatureType.Sphere:
                        if (AddSphereFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                        break;
                    case FeatureType.Cylinder:
                        if (AddCylinderFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                        break;
                    case FeatureType.Cone:
                        if (AddConeFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                        break;
                    case FeatureType.Slot:
                        if (AddSlotFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                        break;
                    // A Rectangle request is served from the CAD's polygon dictionary by
                    // AddPolygonFeatureFromCADNew.
                    case FeatureType.Rectangle:
                        if (AddPolygonFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                        break;
                    case FeatureType.Plane:
                        if (AddPlaneFeatureFromCADNew(cadName, autoExtractedFeatureName) == 0)
                            ret = MPError.ErrorCode.MP_TASK_SUCCESS;

                        break;
                }
            }
            catch (Exception e)
            {
                // Exceptions from the add methods, which mostly catch their own, or from the
                // switch are logged here and the result stays MP_TASK_FAILED.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;

        }
        

        /// <summary>
        /// Function to add specific CAD CircleFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddCircleFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // -1 is returned for every early exit: the CAD is missing, the feature name is not in
            // the circle dictionary, or the visibility check rejects it. Otherwise the result is
            // whatever InsertFeature returns, where 0 means it was inserted.
            int ret_val = -1;
            try
            {
                // internal_name is the CadContainer key; IsDataPresent is checked before GetData
                // so an unknown key returns -1 instead of reaching GetData.
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                // Even when the key is present, the stored CAD can be null, so this is checked
                // again before its dictionaries are read.
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                // A name that is not in ExtractedCirclesFeature falls through with no log entry
                // and returns -1.
                if (element.ExtractedCirclesFeature.ContainsKey(name))
                {
                    // Only callers that pass true reach this check. When the Circle entry of
                    // AutoExtractFeatureVisibleHidden is false, nothing is inserted and -1 is
                    // returned.
                    if (check_hidden_before_add)
                    {
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Circle])
                        {
                            return ret_val;
                        }
                    }
                    Circle3d circle_in_world = element.ExtractedCirclesFeature[name];

                    // The feature is cloned because ConvertToCoord below changes the object it is
                    // called on, and the CAD's own world-frame feature must stay as it is for
                    // later extraction and display.
                    APIFeatureBase circle = DeepCopyAClass.DeepClone(circle_in_world);

                    // The clone is moved through the inverse of the CAD's CoordinateFrame matrix;
                    // the world-frame original is still used afterwards for its name and its
                    // highlight.
                    circle.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    // Circles, slots, polygons and planes take the global normal-vector display
                    // setting at insert time; sphere, cylinder and cone skip this step.
                    circle.FeatureProperties.DisplayNormalVectorViz = MPSettings.FeatureProperties.DisplayNormalVectorViz;
                    // The circle and sphere methods insert under the feature's own
                    // FeatureDetails.FeatureName, while cylinder, slot, polygon and cone insert
                    // under the dictionary key passed as name.
                    ret_val = InsertFeature(circle, circle_in_world.FeatureDetails.FeatureName);
                    // The progress text and highlight need both a successful insert and an open
                    // pick view model; if either is missing, the else branch writes the warning.
                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(circle_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Circle);
                    }
                    else
                    {
                        // This warning is written when InsertFeature returns non-zero, and also
                        // when the insert succeeded but PickFeaturesFromCADViewModel is null.
                        LogError.logger.Warn("Could not add extracted feature: CAD " + element.DisplayName + ", Nominal Feature Name:" + name);
                    }
                }
            }
            catch (Exception e)
            {
                // Exceptions from any step, including the clone or the coordinate conversion, are
                // logged with the CAD key and the method still returns the current ret_val.
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }
        /// <summary>
        /// Function to add specific CAD SphereFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddSphereFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // Follows the same steps and return values as the circle method, reading from
            // ExtractedSpheresFeature and using the Sphere visibility flag.
            int ret_val = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                if (element.ExtractedSpheresFeature.ContainsKey(name))
                {
                    if (check_hidden_before_add)
                    {
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Sphere])
                        {
                            return ret_val;
                        }
                    }
                    Sphere sphere_in_world = element.ExtractedSpheresFeature[name];

                    // The deep copy keeps the CAD's stored world-frame sphere unchanged when the
                    // clone is converted on the next line.
                    APIFeatureBase sphere = DeepCopyAClass.DeepClone(sphere_in_world);

                    sphere.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    // No normal-vector display setting is copied for spheres before the insert.
                    ret_val = InsertFeature(sphere, sphere_in_world.FeatureDetails.FeatureName);
                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(sphere_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Sphere);
                    }
                    else
                    {
                        LogError.logger.Warn("Could not add extracted feature: CAD " + element.DisplayName + ", Nominal Feature Name:" + name);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }
        /// <summary>
        /// Function to add specific CAD CylinderFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddCylinderFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // Follows the same steps as the circle method, using ExtractedCylindersFeature and the
            // Cylinder visibility flag.
            int ret_val = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                if (element.ExtractedCylindersFeature.ContainsKey(name))
                {
                    if (check_hidden_before_add)
                    {
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Cylinder])
                        {
                            return ret_val;
                        }
                    }
                    CylinderFeature cylinder_in_world = element.ExtractedCylindersFeature[name];

                    APIFeatureBase cylinder = DeepCopyAClass.DeepClone(cylinder_in_world);

                    cylinder.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    // Inserts under the dictionary key name, whereas the progress text below uses
                    // the original feature's FeatureDetails.FeatureName.
                    ret_val = InsertFeature(cylinder, name);
                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(cylinder_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Cylinder);
                    }
                    else
                    {
                        LogError.logger.Warn("Could not add extracted feature: CAD " + element.DisplayName + ", Nominal Feature Name:" + name);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }
        /// <summary>
        /// Function to add specific CAD SlotFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddSlotFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // Follows the same steps as the circle method, using ExtractedSlotsFeature and the
            // Slot visibility flag.
            int ret_val = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                if (element.ExtractedSlotsFeature.ContainsKey(name))
                {
                    if (check_hidden_before_add)
                    {
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Slot])
                        {
                            return ret_val;
                        }
                    }
                    SlotFeature slot_in_world = element.ExtractedSlotsFeature[name];

                    APIFeatureBase slot = DeepCopyAClass.DeepClone(slot_in_world);

                    slot.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    // Slots take the global normal-vector display setting before insert, as
                    // circles do.
                    slot.FeatureProperties.DisplayNormalVectorViz = MPSettings.FeatureProperties.DisplayNormalVectorViz;
                    ret_val = InsertFeature(slot, name);
                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(slot_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Slot);
                    }
                    else
                    {
                        LogError.logger.Warn("Could not add extracted feature: CAD " + element.DisplayName + ", Nominal Feature Name:" + name);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }
        /// <summary>
        /// Function to add specific CAD RectangleFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddPolygonFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // Polygons are stored in ExtractedPolygonFeature, but the visibility flag and the
            // highlight both use the Rectangle entry of ExtractFeaturesEnum.
            int ret_val = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                if (element.ExtractedPolygonFeature.ContainsKey(name))
                {
                    if (check_hidden_before_add)
                    {
                        // With check_hidden_before_add set, a false Rectangle flag stops the
                        // insert and returns -1.
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Rectangle])
                        {
                            return ret_val;
                        }
                    }
                    PolygonFeature polygon_in_world = element.ExtractedPolygonFeature[name];

                    APIFeatureBase polygon = DeepCopyAClass.DeepClone(polygon_in_world);

                    polygon.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    polygon.FeatureProperties.DisplayNormalVectorViz = MPSettings.FeatureProperties.DisplayNormalVectorViz;
                    // The dictionary key name is used as the tree name here.
                    ret_val = InsertFeature(polygon, name);

                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(polygon_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Rectangle);
                    }
                    else
                    {
                        LogError.logger.Warn("Could not add extracted feature: CAD " + element.DisplayName + ", Nominal Feature Name:" + name);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }
        /// <summary>
        /// Function to add specific CAD ConeFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddConeFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // Follows the same steps as the circle method, using ExtractedConesFeature and the
            // Cone visibility flag; no normal-vector setting is copied.
            int ret_val = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                if (element.ExtractedConesFeature.ContainsKey(name))
                {
                    if (check_hidden_before_add)
                    {
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Cone])
                        {
                            return ret_val;
                        }
                    }
                    ConeFeature cone_in_world = element.ExtractedConesFeature[name];

                    APIFeatureBase cone = DeepCopyAClass.DeepClone(cone_in_world);

                    cone.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    ret_val = InsertFeature(cone, name);
                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(cone_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Cone);
                    }
                    else
                    {
                        LogError.logger.Warn("Could not add extracted feature: CAD " + element.DisplayName + ", Nominal Feature Name:" + name);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }
        /// <summary>
        /// Function to add specific CAD PlaneFeature extracted in App to NominalForm tree.
        /// </summary>
        public int AddPlaneFeatureFromCADNew(string internal_name, string name, bool check_hidden_before_add = false)
        {
            // Follows the same steps as the circle method, using ExtractedPlanesFeature and the
            // Plane visibility flag.
            int ret_val = -1;
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                CAD element = CadContainer.GetData(internal_name);
                if (element == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return ret_val;
                }

                if (element.ExtractedPlanesFeature.ContainsKey(name))
                {
                    if (check_hidden_before_add)
                    {
                        if (!element.AutoExtractFeatureVisibleHidden[ExtractFeaturesEnum.Plane])
                        {
                            return ret_val;
                        }
                    }

                    Plane3d plane_in_world = element.ExtractedPlanesFeature[name];

                    APIFeatureBase plane = DeepCopyAClass.DeepClone(plane_in_world);

                    plane.ConvertToCoord(element.CoordinateFrame.GetInverse4d());
                    plane.FeatureProperties.DisplayNormalVectorViz = MPSettings.FeatureProperties.DisplayNormalVectorViz;
                    ret_val = InsertFeature(plane, name);
                    // This method has no else branch, so a failed insert or a null view model
                    // gives no warning here; the caller still sees a non-zero result.
                    if (ret_val == 0 && PickFeaturesFromCADViewModel != null)
                    {
                        PickFeaturesFromCADViewModel.UpdateText(plane_in_world.FeatureDetails.FeatureName + " " + Properties.Resources.VizFeatureExtracted);
                        // Extracted CAD elements are not visible by default - show and highlight extracted features.
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                            element.DisplayName,
                            name,
                            false,
                            ExtractFeaturesEnum.Plane);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// Rename selected CAD file to entered value.
        /// </summary>
        /// <returns>MP_TASK_SUCCESS if CAD renamed successfully.</returns>
        public MPError.ErrorCode RenameCAD(string old_name, string new_name)
        {
            // The result becomes MP_TASK_SUCCESS only after all five rename steps below finish
            // without throwing.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            
            try
            {
                // A missing CAD returns MP_PROJECT_NOT_ENOUGH_DATA rather than MP_TASK_FAILED, so
                // callers can tell an unknown name apart from a failed rename.
                if (CadContainer == null || !CadContainer.IsDataPresent(old_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                // The container key is renamed first so GetData(new_name) on the next line finds
                // the entry. If a later step throws, the steps already done are not undone and the
                // method returns MP_TASK_FAILED.
                CadContainer.Rename(old_name, new_name);
                CadContainer.GetData(new_name).DisplayName = new_name;
                // The tree is saved after the in-memory rename and before the file on disk and the
                // Hoops segment are renamed.
                SaveTreeDetails();
                RenameCADSavedFile(old_name, new_name);
                // The Hoops CAD_MODEL segment is renamed last so the view keeps matching the new
                // container key.
                VisualizeUtilities.RenameHoopsSegment(
                    HoopsSegmentKeyIdentifier.CAD_MODEL,
                    old_name, 
                    new_name);
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + old_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }
        /// <summary>
        /// Rename a CAD contour generation or scan path generation parameter(Name).
        /// </summary>
        public int RenameCADContourPathDetails(string old_name, string new_name, string cadName)
        {
            // Returns -1 only when the CAD is missing or an outer step throws. Errors inside the
            // inner try are logged and the method still saves and returns 0.
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    LogError.logger.Warn("No CADs available");
                    return -1;
                }
                try
                {
                    // The generation details are renamed inside the CAD object first, then the
                    // matching folder under AutoSaveDirectory/cadName is renamed.
                    CadContainer.GetData(cadName).RenameCADContourScanPathGenerationDetails(
                        old_name, 
                        new_name);
                    RenameCADContourSavedDirectory(System.IO.Path.Combine(AutoSaveDirectory, cadName),
                                                    old_name, 
                                                    new_name);
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                // The tree is saved after both renames are attempted, whether or not they
                // succeeded.
                SaveTreeDetails();
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
           
        }
        /// <summary>
        /// Show/hide Auto extracted CAD features.
        /// </summary>
        public async Task<bool> ToggleVisibilityAutoCADFeatures(ExtractFeaturesEnum extractFeaturesEnum)
        {
            try
            {
                // The work runs on a thread-pool thread so the caller is not blocked.
                // ConfigureAwait(false) means the result is returned without going back to the
                // caller's context.
                return await Task.Run(() =>
                {
                    // Exceptions inside this method are caught there and turned into false, so the
                    // outer catch here mostly sees errors from starting the task.
                    return ToggleVisibilityAutoCADFeaturesTh(extractFeaturesEnum);
                }).ConfigureAwait(false);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }
        private bool ToggleVisibilityAutoCADFeaturesTh(ExtractFeaturesEnum extractFeaturesEnum)
        {
            try
            {
                // The busy animation is shown before the loop. It is hidden on both the success
                // path and the error path of this method.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);

                var pStopWatch = System.Diagnostics.Stopwatch.StartNew();
                List<Task> pLoopTasks = new List<Task>();
                // CadContainer is used here without a null check.
                foreach (var pCad in CadContainer.GetAllData())
                {
                    // The current per-type flag is read once per CAD; both the model update and
                    // the Hoops redraw below get its negation.
                    var current_visibility_is_hidden = pCad.AutoExtractFeatureVisibleHidden[extractFeaturesEnum];
                    // A CAD is processed when it is visible or when its flag for this type is
                    // already set. For example, a hidden CAD whose flag is false is skipped, while
                    // a hidden CAD whose flag is true is still toggled.
                    if ((pCad.IsVisible || current_visibility_is_hidden))
                    {
                        // The model flag is changed at once on this thread; only the Hoops redraw
                        // is moved to a separate task.
                        pCad.ToggleExtractedFeaturesVisibility(!current_visibility_is_hidden, extractFeaturesEnum);
                        // One task is started per CAD, so several CADs can be redrawn in parallel.
                        // The foreach variable pCad is a new variable on each pass, so each task
                        // keeps its own CAD.
                        var thHoopsHide = Task.Factory.StartNew(() =>
                        {
                            VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                                pCad.DisplayName,
                                !current_visibility_is_hidden,
                                extractFeaturesEnum);
                        });
                        pLoopTasks.Add(thHoopsHide);
                    }
                }

                // Blocks this worker thread until every Hoops task ends. A fault in any task comes
                // back here as an AggregateException, is caught below and gives false.
                Task.WhenAll(pLoopTasks).Wait();
                                              
                pStopWatch.Stop();
                // The log label says Update Color, but the time measured is the whole toggle loop
                // plus the redraw.
                LogError.logger.Debug($"Update Color took {pStopWatch.ElapsedMilliseconds} ms");

                LoadingAnimationModel.Instance.HideAnimation();
                return true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The animation is hidden on failure too, so it does not stay on screen.
                LoadingAnimationModel.Instance.HideAnimation();
                return false;
            }
        }
        public void ShowOrHideAutoCADFeatures(ExtractFeaturesEnum extractFeaturesEnum, bool showOrHide)
        {
            try
            {
                // Shows the animation and then runs the work on the calling thread; the worker
                // method hides the animation when it finishes or fails.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                ShowOrHideAutoCADFeaturesTh(extractFeaturesEnum, showOrHide);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        private void ShowOrHideAutoCADFeaturesTh(ExtractFeaturesEnum extractFeaturesEnum, bool showOrHide)
        {
            try
            {

                // Unlike the toggle, the target state is given by showOrHide rather than worked
                // out from each CAD's current flag.
                var pStopWatch = System.Diagnostics.Stopwatch.StartNew();
                List<Task> pLoopTasks = new List<Task>();

                // When showing, CADs that are not visible are skipped. When hiding, every CAD is
                // processed whether it is visible or not.
                foreach (var pCad in CadContainer.GetAllData())
                {
                    // only show if visible. 
                    if (!pCad.IsVisible && showOrHide)
                        continue;
                    // The model gets the negation of showOrHide while Hoops gets showOrHide
                    // itself. For example, showOrHide true passes false to
                    // ToggleExtractedFeaturesVisibility and true to the redraw.
                    pCad.ToggleExtractedFeaturesVisibility(!showOrHide, extractFeaturesEnum);
                    // As in the toggle, each CAD gets its own Hoops task and the model flag is set
                    // before that task starts.
                    var thHoopsHide = Task.Factory.StartNew(() =>
                    {
                        VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                        pCad.DisplayName,
                        showOrHide,
                        extractFeaturesEnum);
                    });
                    pLoopTasks.Add(thHoopsHide);
                }

                // Waits for all redraw tasks; an exception from any of them is logged below and
                // the animation is hidden.
                Task.WhenAll(pLoopTasks).Wait();
                                
                pStopWatch.Stop();
                LogError.logger.Debug($"Show/Hide took {pStopWatch.ElapsedMilliseconds} ms");

                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        private void ShowOrHideAutoCADFeatures(
            string cadName,
            ExtractFeaturesEnum extractFeaturesEnum,
            bool showOrHide)
        {
            try
            {
                // Handles one CAD by name, with no extra tasks; every return path below hides the
                // animation it shows here.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);

                var pStopWatch = System.Diagnostics.Stopwatch.StartNew();
                // A missing container or CAD name ends the call after a warning, with no change
                // made.
                if (CadContainer == null || !CadContainer.IsDataPresent(cadName))
                {
                    LogError.logger.Warn("No CADs available");
                    LoadingAnimationModel.Instance.HideAnimation();
                    return;
                }
                var pCad = CadContainer.GetData(cadName);
                // quit because cad isn't visible/hidden. 
                if (!pCad.IsVisible && showOrHide)
                {
                    LoadingAnimationModel.Instance.HideAnimation();
                    return;
                }
                // Same argument pairing as the all-CAD version: the negated value goes to the
                // model and showOrHide goes to the Hoops redraw.
                pCad.ToggleExtractedFeaturesVisibility(!showOrHide, extractFeaturesEnum);
                VisualizeUtilities.ShowOrHideAutoCADExtractedFeatures(
                    pCad.DisplayName,
                    showOrHide,
                    extractFeaturesEnum);

                pStopWatch.Stop();
                // The time logged covers only this single CAD's model update and redraw.
                LogError.logger.Debug($"Update Color took {pStopWatch.ElapsedMilliseconds} ms");

                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }

        /// <summary>
        /// Show/hide Auto extracted CAD features.
        /// </summary>
        public void ShowHoveredCADFeatures(
            ExtractFeaturesEnum extractFeaturesEnum,
            string cadFeatureName,
            bool showOrHide,
            string cadName)
        {
            try
            {
                // The hover redraw runs on a new dedicated thread, so this method returns before
                // the work is done.
                System.Threading.Thread thH = new System.Threading.Thread(() =>
                {
                    ShowHoveredCADFeaturesTh(extractFeaturesEnum, cadFeatureName, showOrHide, cadName);
                });
                // The catch around this covers only creating and starting the thread; an exception
                // thrown later inside ShowHoveredCADFeaturesTh runs on that thread and does not
                // reach it.
                thH.Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion
    }
}
