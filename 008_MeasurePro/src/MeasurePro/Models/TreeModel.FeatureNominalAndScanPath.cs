/*
 * Lists feature names by nominal or measured type, switches features between the two types, and
 * builds LADAR scan paths around a chosen feature. The listing methods read FeatureContainer and
 * PointFeatureContainer directly, while the ordered variants delegate to
 * GetAllFeatureNamesFromTreeview. SetFeatureAsNominal pushes the new type through the feature
 * container, device positions, tree view, saved state and annotation, and hands names it can't
 * find in FeatureContainer to SetPointAsNominalOrMeasured. GenerateScanPathFromFeature resolves
 * the feature and its LADAR handle, asks for path settings in a dialog on the UI thread, stores
 * them, then picks a path generator by feature type. Failures are logged and returned as null,
 * false or an ErrorCode, and each command reports its outcome through
 * MeasureProCommandManager.CommandFinished.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static System.Windows.Forms.VisualStyles.VisualStyleElement;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using System.Security.Policy;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using Color = System.Windows.Media.Color;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Functions

        /// <summary>
        /// Task to Get Nominal Names
        /// </summary>
        /// <returns> List of nominal features names fetched from tree view datacontainer</returns>
        public List<string> GetAllNominalFeaturesName()
        {
            // Any exception while reading the containers makes this method return null, whereas
            // having no containers at all returns an empty list, so callers must handle both.
            try
            {
                List<string> ret_val = new List<string>();
                // When both containers are null, the empty list created above is returned, not
                // null.
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    return ret_val;
                }

                
                if (FeatureContainer != null)
                {
                   // Names from FeatureContainer come first and point features are appended after
                   // them, each in GetAllData order, so the result does not follow the tree view
                   // order.
                   var features =  FeatureContainer.GetAllData();

                    foreach (var item in features)
                    {
                        // Only entries whose type is exactly Nominal are kept; measured entries
                        // and any other type are skipped.
                        if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                        {
                            ret_val.Add(item.FeatureDetails.FeatureName);
                        }
                    }
                }
                // This check does not depend on the first container, so either container can be
                // null while the other is still read.
                if (PointFeatureContainer != null)
                {
                    var pointFeatures = PointFeatureContainer.GetAllData();

                    foreach (var item in pointFeatures)
                    {
                        if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                        {
                            ret_val.Add(item.FeatureDetails.FeatureName);
                        }
                    }
                }
                
                // Returns an empty list if neither container holds a nominal entry.
                return ret_val;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Null here means the lookup failed, not that there were no nominal features.
                return null;
            }
        }

        /// <summary>
        /// Task to Get Nominal Names ordered based on treeview order
        /// </summary>
        /// <returns> Ordered List of nominal features names fetched from tree view</returns>
        public List<string> GetAllNominalFeaturesNameOrdered()
        {
            try
            {
                // The ordering and filtering happen entirely in GetAllFeatureNamesFromTreeview;
                // this wrapper only turns an exception into a logged null.
                return GetAllFeatureNamesFromTreeview(FeatureNominalType.Nominal);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Task to Get Measured Names
        /// </summary>
        /// <returns> List of measured features names fetched from tree view datacontainer</returns>
        public List<string> GetAllMeasuredFeaturesName()
        {
            try
            {
                // Follows the same steps as GetAllNominalFeaturesName, but filters on Measured
                // instead.
                List<string> ret_val = new List<string>();
                if (FeatureContainer == null && PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    return ret_val;
                }

                // As in the nominal listing, entries from FeatureContainer come before point
                // features.
                if (FeatureContainer != null)
                {
                    var features = FeatureContainer.GetAllData();
                    foreach (var item in features)
                    {
                        // Only entries whose type is exactly Measured are collected.
                        if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                        {
                            ret_val.Add(item.FeatureDetails.FeatureName);
                        }
                    }
                }

                if (PointFeatureContainer != null)
                {
                    var pointFeatures = PointFeatureContainer.GetAllData();

                    foreach (var item in pointFeatures)
                    {
                        if (item.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                        {
                            ret_val.Add(item.FeatureDetails.FeatureName);
                        }
                    }
                }
                // Returns an empty list if neither container holds a measured entry.
                return ret_val;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }


        /// <summary>
        /// Task to Get Measured Names Ordered Based on Treeview
        /// </summary>
        /// <returns> Ordered List of Measured features names fetched from tree view</returns>
        public List<string> GetAllMeasuredFeaturesNameOrdered()
        {
            try
            {
                // Same delegation as the nominal ordered variant, filtered on Measured.
                return GetAllFeatureNamesFromTreeview(FeatureNominalType.Measured);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Task to Update Feature nominal/measured Settings
        /// </summary>
        /// <param name="featureNames">List of featurenames</param>
        /// <param name="as_nominal">Update as Nominal/Measured</param>
        /// <returns>Return Status</returns>
        public ErrorCode SetFeatureAsNominal(List<string> featureNames, FeatureNominalType as_nominal = FeatureNominalType.Nominal)
        {
            // The result stays MP_TASK_FAILED unless the loop runs through every name without
            // throwing.
            ErrorCode ret_val = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The names are logged joined with commas before any of them is processed.
                LogError.logger.Info("Input Details: Names: " + featureNames.ToString2(","));

                foreach (var item in featureNames)
                {
                    // Each call runs the single-name overload, which catches its own exceptions
                    // and reports its own CommandFinished. Its bool result is ignored, so one name
                    // that fails neither stops the loop nor changes the success code returned
                    // here.
                    SetFeatureAsNominal(item, as_nominal);
                }

                // Success means every name was attempted, not that every name changed type.
                ret_val = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + featureNames.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret_val;
        }

        /// <summary>
        /// Task to Rename Feature 
        /// </summary>
        /// <param name="segment_name">Existing Name of feature</param>
        /// <param name="new_name">New Name of feature</param>
        /// <param name="old_name">Old Name of feature</param>
        /// <returns></returns>
        public bool RenameFeatureDisplayTextInHoops(string segment_name, string new_name, string old_name)
        {
            try
            {
                // Only FeatureContainer is checked, so a name that exists only in
                // PointFeatureContainer returns false without touching the display text.
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Features available or " + segment_name + " not found.");
                    return false;
                }

                // The label under the FEATURES segment key is rewritten from old_name to new_name
                // for the given segment; the container entry itself is left unchanged.
                VisualizeUtilities.EditText(segment_name, HoopsSegmentKeyIdentifier.FEATURES, new_name, old_name, true);
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Task/Command to Set Feature as nominal/ measured
        /// </summary>
        /// <param name="segment_name">Name</param>
        /// <param name="featureNominalType">nominal/measured</param>
        /// <returns>Set Result</returns>
        public bool SetFeatureAsNominal(string segment_name, FeatureNominalType featureNominalType = FeatureNominalType.Nominal)
        {
            // Stays false unless one of the branches below finishes without an exception.
            bool ret_val = false;
            try
            {
                // A name missing from FeatureContainer, or a null container, is not an error: the
                // warning is logged and the work is passed to SetPointAsNominalOrMeasured, whose
                // result becomes this method's result.
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Features available or " + segment_name + " not found.");
                    ret_val = SetPointAsNominalOrMeasured(segment_name, featureNominalType);
                }
                else
                {
                    //update values in feature container
                    FeatureContainer.GetData(segment_name).FeatureDetails.UpdateFeatureNominalType(featureNominalType, true, FeatureContainer.GetData(segment_name).AlignmentFrameName);
                    // The device position is read from the same container entry whose type was
                    // just updated above, and is used to find where the measured data is stored.
                    string position_name = FeatureContainer.GetData(segment_name).DevicePositionName;

                    //update values in Device Position Container
                    if (featureNominalType == FeatureNominalType.Measured)
                    {
                        // Switching to Measured adds the feature to its device position's measured
                        // data.
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.FEATURES, position_name, segment_name, "");
                    }
                    else
                    {
                        // Any type other than Measured, including Nominal, removes the feature
                        // from the device position's measured data.
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.FEATURES, position_name, segment_name, "");
                    }
                    //update values in treeview
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The tree view node is updated through InvokeUIAction because the tree
                        // view model is bound to the UI and its change is dispatched to the UI
                        // thread.
                        TreeViewModel.UpdateFeatureNominalType(segment_name, featureNominalType);
                    }, true, DispatcherPriority.Normal);
                    //Update in UI
                    FeatureEditedEvent?.Invoke(this, new FeatureEditedEventArgs(segment_name));

                    // The feature details and tree state are saved once before the annotation is
                    // refreshed.
                    SaveFeaturesDetails(segment_name);
                    SaveTreeDetails("");

                    // The annotation is rebuilt from the result of DeepClone applied to the
                    // container entry, after its nominal type has been updated.
                    VisualizeUtilities.UpdateNewAnnotation(DeepCopyAClass.DeepClone(FeatureContainer.GetData(segment_name)), true);

                    // The feature and tree state are saved again after the annotation update.
                    SaveFeaturesDetails(segment_name);
                    SaveTreeDetails("");
                    ret_val = true;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // CommandFinished runs on every path, including the point fallback and the exception
            // path, and carries the same value that is returned.
            MeasureProCommandManager.CommandFinished("Set Feature As Nominal/Measured", ret_val);
            return ret_val;
        }

        /// <summary>
        /// Task to Create Scan Path based on feature
        /// </summary>
        /// <param name="segment_name">Name of the Feature for Creating Path</param>
        /// <param name="featureAssociatedInstrumentName">Instrument which is associated when Feature is created</param>
        /// <param name="contourPath">Plane : Set True to create Contour path. Contour paths offset a set path around the surface of the target geometry.
        ///                        If this Boolean is false, the path will default to a "raster" style scan, which generates a rectangular path traveling 
        ///                        back and forth to cover the target area.</param>
        /// <returns></returns>
        public ErrorCode GenerateScanPathFromFeature(string segment_name, string featureAssociatedInstrumentName, bool contourPath)
        {
            // Stays MP_TASK_FAILED if an exception escapes before a later branch sets another
            // code.
            ErrorCode ret_val = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The nested checks reject a name only when it is missing from both containers;
                // such a name reports CommandFinished false and returns
                // MP_PROJECT_INPUT_NOT_EXIST.
                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(segment_name))
                {
                    if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(segment_name))
                    {
                        LogError.logger.Warn("No Features available or " + segment_name + " not found.");
                        MeasureProCommandManager.CommandFinished("LD Generate Scan Path", false);
                        return ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                    }
                }
                // FeatureContainer takes precedence, and the null-conditional allows a null
                // container; the check above guarantees PointFeatureContainer holds the name
                // whenever this yields null.
                APIFeatureBase planeFeature = FeatureContainer?.GetData(segment_name);
                if(planeFeature == null)
                    planeFeature = PointFeatureContainer.GetData(segment_name);
                // A null or empty instrument name falls back to the instrument the feature was
                // created with.
                if (string.IsNullOrEmpty(featureAssociatedInstrumentName))
                {
                    featureAssociatedInstrumentName = planeFeature.InstrumentName;
                }
                // A mismatch is only logged; the path is still generated with the caller's
                // instrument. The circle and sphere branches, however, still convert coordinates
                // using the feature's own InstrumentName.
                if (featureAssociatedInstrumentName != planeFeature.InstrumentName)
                {
                    LogError.logger.Warn("Input Provided Innstrument Name: " + featureAssociatedInstrumentName + ". And Feature Created Instrument Name: " + planeFeature.InstrumentName + " Are Diff. Not Cry");
                }
                //Check for LADARHandle
                LADARHandle ladarHandle = GetLADARFromName(featureAssociatedInstrumentName);
                // With no LADAR registered under that name, an error box is shown, CommandFinished
                // reports false, and MP_INSTRUMENT_NOT_FOUND is returned before any dialog
                // appears.
                if (ladarHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Resources.PopUpMeasureProLADARHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "GenerateScanPathFromFeature", true);
                    MeasureProCommandManager.CommandFinished("LD Generate Scan Path", false);
                    return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // Both variables are captured by the lambda below and assigned on the UI thread,
                // then read here once InvokeUIAction returns.
                bool resultFromPopUp = false;
                LaserRadarPathGenerationSettings pathGenSettings = null;

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The dialog starts from the LADAR's current path generation settings and is
                    // created with LRPathType_Circle whatever the feature type is.
                    pathGenSettings = new LaserRadarPathGenerationSettings(ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);
                    // resultFromPopUp becomes true only when the dialog returns true.
                    resultFromPopUp = pathGenSettings.ShowDialog().Value;
                }, true, DispatcherPriority.Normal);

                // Only a confirmed dialog updates the stored LADAR settings and generates a path;
                // otherwise the command ends as cancelled.
                if (resultFromPopUp)
                {
                    //update values in the LADAR Settings
                    ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(pathGenSettings.ResolutionTextBox,
                        pathGenSettings.AreaAroundTextBox, pathGenSettings.IsVerticalScanning);

                    //Generate path now
                    int retVal = -1;
                    //Check whether circle or plane or n others
                    if (planeFeature.FeatureDetails.Featuretype == FeatureType.Circle)
                    {
                        // Center and normal are taken from the feature before any frame
                        // conversion, and both are logged in that form.
                        Point3D cur_center = new Point3D(planeFeature.GetCenter());
                        Vector3D cur_normal = planeFeature.GetNormal().ToMathVector();

                        LogError.logger.Info("Current Point " + planeFeature.DisplayName + " center: " + cur_center.ToString()
                            + ". Normals: " + cur_normal.ToString());
                        //check whether this featue was imported and converted from measured to nominal.
                        if (planeFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && planeFeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            // A nominal feature that was converted from measured keeps the name of
                            // the alignment it had then; that device position frame is looked up
                            // first.
                            var alignmentFrame = GetDevicePositionAlignmentFrame(planeFeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (alignmentFrame != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + planeFeature.DisplayName + " to this Frame: " + alignmentFrame.DisplayName +
                                    ". New Center: " + cur_center.ToString());
                            }
                            else
                            {
                                //get current frame
                                alignmentFrame = GetActiveFrameInActiveDevicePosition(featureAssociatedInstrumentName);
                                // When that frame is not found, the active frame of the
                                // instrument's active device position is used instead, and the
                                // missing name is logged.
                                LogError.logger.Info("Converted Nominal Point " + planeFeature.DisplayName + " to this Frame: " + alignmentFrame.DisplayName +
                                   ". Since " + planeFeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + cur_center.ToString());
                            }
                            // ConvertToFrameInverse is called without using a return value, so it
                            // changes cur_center itself, whereas the normal is replaced by the
                            // vector returned from ConvertToNormalToFrame.
                            cur_center.ConvertToFrameInverse(alignmentFrame);
                            cur_normal = cur_normal.ConvertToNormalToFrame(alignmentFrame);
                        }
                        else
                        {
                            // Measured features, and nominal features never converted from
                            // measured, always use the active frame of the active device position
                            // for this instrument.
                            AlignmentFrame frame_to_convert = GetActiveFrameInActiveDevicePosition(featureAssociatedInstrumentName);
                            cur_center.ConvertToFrameInverse(frame_to_convert);
                            cur_normal = cur_normal.ConvertToNormalToFrame(frame_to_convert);
                            LogError.logger.Info("Converted Measured Point " + planeFeature.DisplayName + " to this Frame: "
                                + frame_to_convert.DisplayName
                                + " . New Center: " + cur_center.ToString() + ". Normals: " + cur_normal.ToString());
                        }

                        // Filled by InversePoint below; the resulting instrument-space center is
                        // what goes to GenerateCirclePath along with the feature radius.
                        Point3D instr_center;
                        // A circle's center is also passed through InversePoint for the feature's
                        // own instrument, and its normal through InverseRotateNormals; the path uses
                        // those results.
                        MeasureProUtilities.InversePoint(cur_center, out instr_center, planeFeature.InstrumentName, null);
                        MeasureProUtilities.InverseRotateNormals(cur_normal, out Vector3D instr_normal, planeFeature.InstrumentName, null);

                        //Call LADAR Generate Path
                        retVal = ladarHandle.GenerateCirclePath((float)instr_center.X, (float)instr_center.Y, (float)instr_center.Z, (float)planeFeature.GetRadius(), (float)instr_normal.x, (float)instr_normal.y, (float)instr_normal.z, true);

                    }
                    else if (planeFeature.FeatureDetails.Featuretype == FeatureType.Sphere)
                    {
                        // Frame selection and conversion for a sphere repeat the circle branch
                        // step for step: stored alignment frame first, then the active frame as a
                        // fallback.
                        Point3D cur_center = new Point3D(planeFeature.GetCenter());
                        Vector3D cur_normal = planeFeature.GetNormal().ToMathVector();

                        LogError.logger.Info("Current Point " + planeFeature.DisplayName + " center: " + cur_center.ToString()
                            + ". Normals: " + cur_normal.ToString());
                        //check whether this featue was imported and converted from measured to nominal.
                        if (planeFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && planeFeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            // Same rule as for circles: a nominal feature converted from measured
                            // is mapped back through the frame named at conversion time.
                            var alignmentFrame = GetDevicePositionAlignmentFrame(planeFeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (alignmentFrame != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + planeFeature.DisplayName + " to this Frame: " + alignmentFrame.DisplayName +
                                    ". New Center: " + cur_center.ToString());
                            }
                            else
                            {
                                //get current frame
                                alignmentFrame = GetActiveFrameInActiveDevicePosition(featureAssociatedInstrumentName);
                                // Falls back to the active frame when the stored alignment name
                                // does not resolve to a frame.
                                LogError.logger.Info("Converted Nominal Point " + planeFeature.DisplayName + " to this Frame: " + alignmentFrame.DisplayName +
                                   ". Since " + planeFeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + cur_center.ToString());
                            }
                            cur_center.ConvertToFrameInverse(alignmentFrame);
                            cur_normal = cur_normal.ConvertToNormalToFrame(alignmentFrame);
                        }
                        else
                        {
                            // Measured spheres, and nominal ones never converted, use the active
                            // frame of the instrument's active device position.
                            AlignmentFrame frame_to_convert = GetActiveFrameInActiveDevicePosition(featureAssociatedInstrumentName);
                            cur_center.ConvertToFrameInverse(frame_to_convert);
                            cur_normal = cur_normal.ConvertToNormalToFrame(frame_to_convert);
                            LogError.logger.Info("Converted Measured Point " + planeFeature.DisplayName + " to this Frame: "
                                + frame_to_convert.DisplayName
                                + " . New Center: " + cur_center.ToString() + ". Normals: " + cur_normal.ToString());
                        }

                        // For a sphere, the center is passed through InversePoint as for a circle.
                        // The y component of the normal is passed as a constant 1 while x and z
                        // come from the converted normal. The ring is built with the sphere's
                        // radius at its center.
                        Point3D instr_center;
                        MeasureProUtilities.InversePoint(cur_center, out instr_center, planeFeature.InstrumentName, null);
                        // Unlike the circle branch, the normal is not passed through
                        // InverseRotateNormals; its x and z come straight from the frame-converted
                        // cur_normal.
                        retVal = ladarHandle.GenerateCirclePath((float)instr_center.X, (float)instr_center.Y, (float)instr_center.Z, (float)planeFeature.GetRadius(), (float)cur_normal.x, 1, (float)cur_normal.z, true);
                    }
                    else if (planeFeature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                    {
                        // The cast assumes every Cylinder-type feature is a CylinderFeature; if it
                        // is not, the InvalidCastException is caught below and the method returns
                        // MP_TASK_FAILED.
                        CylinderFeature cylinderFeature = (CylinderFeature)planeFeature;
                        retVal = ladarHandle.GenerateCylinderPath(cylinderFeature, true);
                    }
                    else if (planeFeature.FeatureDetails.Featuretype == FeatureType.Cone)
                    {
                        ConeFeature coneFeature = (ConeFeature)planeFeature;

                        // The cone path is generated from the whole ConeFeature, with no frame
                        // conversion in this method.
                        retVal = ladarHandle.GenerateConePath(coneFeature, true);
                    }
                    else if (planeFeature.FeatureDetails.Featuretype == FeatureType.Slot)
                    {
                        SlotFeature slotFeature = (SlotFeature)planeFeature;

                        // Like cylinders and cones, the slot is passed whole to the LADAR, with no
                        // frame conversion in this method.
                        retVal = ladarHandle.GenerateSlotPath(slotFeature, true);
                    }
                    else if (planeFeature.FeatureDetails.Featuretype == FeatureType.Point)
                    {
                        PointFeature pointFeature = (PointFeature)planeFeature;
                        // For a point, the dialog's AreaAroundTextBox value is used as both width
                        // and height, so a value of 50 gives a 50 by 50 rectangle around the
                        // point's Center.
                        retVal = ladarHandle.GenerateRectanglePath(pointFeature.Center, pathGenSettings.AreaAroundTextBox, pathGenSettings.AreaAroundTextBox, true);
                    }
                    else if (planeFeature.FeatureDetails.Featuretype == FeatureType.Plane)
                    {
                        // Plane paths are delegated to GeneratePlanePath with its result cast to
                        // int; contourPath is used only by this branch.
                        retVal = (int)GeneratePlanePath(segment_name, featureAssociatedInstrumentName, true, contourPath);
                    }

                    // Zero is the only success value. A feature type with no branch above leaves
                    // retVal at its starting -1, so it is reported as MP_INSTR_SDK_FAILED just
                    // like a failed LADAR call.
                    if (retVal == 0)
                    {
                        // Success and failure both report CommandFinished with the segment name as
                        // an argument, unlike the early exits, which pass none.
                        MeasureProCommandManager.CommandFinished("LD Generate Scan Path", new object[] { segment_name }, true);
                        ret_val = ErrorCode.MP_TASK_SUCCESS;
                    }
                    else
                    {
                        MeasureProCommandManager.CommandFinished("LD Generate Scan Path", new object[] { segment_name }, false);
                        ret_val = ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                }
                else
                {
                    // Cancelling the dialog leaves the stored LADAR settings unchanged and returns
                    // MP_TASK_CANCELLED.
                    LogError.logger.Info("LaserRadarPathGenerationSettings was cancelled. taking the default values");
                    MeasureProCommandManager.CommandFinished("LD Generate Scan Path", false);
                    ret_val = ErrorCode.MP_TASK_CANCELLED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // After an exception the code stays MP_TASK_FAILED and CommandFinished reports
                // false with no segment argument.
                MeasureProCommandManager.CommandFinished("LD Generate Scan Path", false);
            }

            // Every exit after the instrument checks has already called CommandFinished exactly
            // once, so this only returns the code.
            return ret_val;
        }

        #endregion Functions
    }
}
