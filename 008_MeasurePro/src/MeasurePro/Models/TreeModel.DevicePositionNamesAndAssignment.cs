/*
 * Handles the device positions and alignment frames of the tree model: it activates frames and
 * positions for scripts, lists position and frame names, carries positions into a new project,
 * resets frames to identity, moves measured data to another position and inserts the world
 * coordinate frame. Most methods first check DevicePositionsContainer for null or no entries. They
 * then log any exception and return an ErrorCode, null or an empty string instead of throwing.
 * Script-facing methods report their outcome through MeasureProCommandManager.CommandFinished
 * under a fixed command name. They also set the shared SetDevicePositionCalledFromScript flag
 * before asking TreeViewModel to make the change.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Management;
using System.Windows.Controls;
using System.Windows.Media;
using API.Globals;
using MeasurePro.Hoops;
using MeasurePro.CommandManager;
using System.IO;
using System.Windows.Controls.Primitives;
using System.Threading.Tasks;
using Utils = MeasurePro.Utilities.MeasureProUtilities;
using MeasurePro.Dialogues;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using System.Windows;
using MeasurePro.Utilities.ErrorHandle;
using IxMilia.Iges.Entities;
using System.Windows.Media.Media3D;
using System.Windows.Ink;
using MeasurePro.Utilities;
using System.Windows.Input;

namespace MeasurePro.Models
{
    /// <summary>
    /// Model class for Tree view. Has all Global containers which holds the details of
    /// all the DevicePositions/AlignmentFrames/PointClouds.
    /// </summary>
    public partial class TreeModel
    {
        /// <summary>
        /// Set Alignment Frame as Active Among all
        /// </summary>
        /// <param name="devicePositionName"></param>
        /// <param name="alignmentName"></param>
        /// <returns></returns>
        public ErrorCode SetAlignmentFrameActiveForScript(string devicePositionName, string alignmentName, bool updateTree = true)
        {
            // Starts as MP_TASK_FAILED, so an exception caught below leaves the method returning
            // failure after CommandFinished has been reported as false.
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // With no device positions the command is reported as failed before the script
                // flag is touched or the tree is asked to switch frames.
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    errorCode = ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(errorCode.ToEnumString());
                    MeasureProCommandManager.CommandFinished("Set Active Device Frame", false);
                    return errorCode;
                }
                // The flag is set before the tree call and is not cleared anywhere in this method.
                SetDevicePositionCalledFromScript = true;

                // The tree does the actual activation of the frame by name, and updateTree is
                // passed through to it. A false result is mapped to MP_TREE_RENAME_UNSUCCESSFUL
                // and reported as a failed command.
                if (!TreeViewModel.SetAlignmentFrameActive(alignmentName, updateTree))
                {
                    errorCode = ErrorCode.MP_TREE_RENAME_UNSUCCESSFUL;
                    LogError.logger.Error(errorCode.ToEnumString());
                    MeasureProCommandManager.CommandFinished("Set Active Device Frame", false);
                }
                else
                {
                    LogError.logger.Info("devicePositionName: " + devicePositionName + " new active frame name : " + alignmentName);
                    // Once the tree has switched, the measured data of the named device position
                    // is moved onto the new active frame. The ErrorCode this call returns is not
                    // inspected, so success is reported as soon as the tree switch succeeds.
                    UpdateMeasuredDataToActiveFrame(devicePositionName, alignmentName, false);
                    // The new frame name is passed as the command's result payload.
                    MeasureProCommandManager.CommandFinished("Set Active Device Frame", new object[] { alignmentName }, true);
                    errorCode = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                MeasureProCommandManager.CommandFinished("Set Active Device Frame", false);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Set Device Position as Active for APIs
        /// </summary>
        /// <param name="devicePosition"></param>
        /// <returns></returns>
        public ErrorCode SetDevicePositionActiveForScript(string devicePosition, bool fromScript)
        {
            // The work runs on a background task, and this method returns MP_TASK_STARTED as soon
            // as the task is started. The real outcome reaches callers only through the
            // CommandFinished calls made inside SetDevicePositionActiveForScriptTh. The ErrorCode
            // that method returns is discarded.
            ErrorCode error = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The task is not awaited or stored. Exceptions inside the worker are caught and
                // reported by the worker itself. The catch here only covers creating and starting
                // the task.
                Task setDPActiveTask = new Task(() => { SetDevicePositionActiveForScriptTh(devicePosition, fromScript); });
                setDPActiveTask.Start();
                error = ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                MeasureProCommandManager.CommandFinished("Set Active Device Position", false);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return error;
        }

        private ErrorCode SetDevicePositionActiveForScriptTh(string devicePosition, bool fromScript)
        {
            ErrorCode error = ErrorCode.MP_TASK_FAILED;
            try
            {
                // This guard repeats inside the worker because the container is read when the task
                // runs, not when it was queued.
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    error = ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(error.ToEnumString());
                    MeasureProCommandManager.CommandFinished("Set Active Device Position", false);
                    return error;
                }
                SetDevicePositionCalledFromScript = true;
                // The result of SetDevicePositionActive is kept only when the tree update
                // succeeds; a tree failure overwrites it with MP_TREE_RENAME_UNSUCCESSFUL, and
                // CommandFinished reports success only when both calls succeed.
                error = SetDevicePositionActive(devicePosition);
                // fromScript is passed only to the tree call; the model-side
                // SetDevicePositionActive above receives just the name.
                if (!TreeViewModel.SetDevicePositionActive(devicePosition, fromScript))
                {
                    error = ErrorCode.MP_TREE_RENAME_UNSUCCESSFUL;
                    MeasureProCommandManager.CommandFinished("Set Active Device Position", false);
                    LogError.logger.Error(error.ToEnumString());
                }
                else if (error != ErrorCode.MP_TASK_SUCCESS)
                {
                    // The tree succeeded, but the model-side activation returned something other
                    // than success, so that code is logged and returned.
                    MeasureProCommandManager.CommandFinished("Set Active Device Position", false);
                    LogError.logger.Error(error.ToEnumString());
                }
                else
                {
                    // Success is reported only when both the model and the tree calls succeed,
                    // with the position name as payload.
                    MeasureProCommandManager.CommandFinished("Set Active Device Position", new object[] { devicePosition }, true);
                }
            }
            catch (Exception ex)
            {
                MeasureProCommandManager.CommandFinished("Set Active Device Position", false);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return error;
        }

        /// <summary>
        /// Get all the DevicePosition names.
        /// </summary>
        /// <returns>list of devicnames</returns>
        public List<string> GetDevicePositionNames()
        {
            // Returns null, not an empty list, when there are no device positions, so callers must
            // check for null. The names come from the tree view; the container is used only for
            // the emptiness check.
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                    return null;

                return GetAllDevicePositionNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// A null or empty instrumentName falls back to the unfiltered overload. A non-empty one
        /// limits the names to that instrument's branch of the tree.
        /// </summary>
        public List<string> GetDevicePositionNames(string instrumentName)
        {
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                    return null;
                if (!string.IsNullOrEmpty(instrumentName))
                {
                    //Check within same instrument if there is this device position
                    return GetAllDevicePositionNamesFromTreeview(instrumentName);
                }
                else
                {
                    //Else, return all device position names 
                    return GetDevicePositionNames();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// Gets the name of the active device position in the instrument. If the instrumentName is null it goes for a search
        /// in all the device positions.
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns></returns>
        public string GetActiveDevicePositionNameInInst(string instrumentName)
        {
            // Returns an empty string when there are no positions, when instrumentName is null or
            // empty (no search is made then), when no position is active, or on an exception.
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                    return "";
                if (!string.IsNullOrEmpty(instrumentName))
                {
                    //Check within same instrument if there is this device position
                    List<string> tempDevicePositionNames = GetAllDevicePositionNamesFromTreeview(instrumentName);
                    // Walks the instrument's position names in the order the tree returns them,
                    // and returns the first one whose container entry has IsThisDeviceActive.
                    // Names shown in the tree but missing from the container are skipped.
                    foreach (var dpName in tempDevicePositionNames)
                    {
                        if (DevicePositionsContainer.IsDataPresent(dpName))
                        {
                            if (DevicePositionsContainer.GetData(dpName).IsThisDeviceActive)
                                return dpName;
                        }

                    }

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";
        }

        /// <summary>
        /// Retrieve all the device position frame names
        /// </summary>
        /// <returns></returns>
        public List<string> GetDevicePositionFrameNames()
        {
            // Same null-on-empty rule as GetDevicePositionNames; frame names are read from the
            // tree, not from the container.
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                    return null;

                return GetAllDevicePositionFrameNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Get all the Frame names in a DevicePosition.
        /// </summary>
        /// <param name="devicePosition">Device position name in which Frames must be retrieved.</param>
        /// <returns>List of AlignmentFrame name in a aggregate</returns>
        public List<string> GetFramesInDevicePosition(string devicePosition)
        {
            // Unlike the tree-based getters, this reads frame names straight from the position's
            // FramesInThisPosition dictionary keys.
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                    return null;


                // Any exception from looking up the position or its frames is logged by the catch
                // below, and null is returned.
                return DevicePositionsContainer.GetData(devicePosition).FramesInThisPosition.Keys.ToList<string>();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Retrives all Alignment Frame names from Tree view.
        /// </summary>
        /// <returns>Alignment Frame Name list.</returns>
        public List<string> GetAllAlignmentFrameNames()
        {
            // Unlike its siblings, a null container yields an empty list rather than null. An
            // empty but non-null container still queries the tree, and an exception yields null.
            try
            {
                if (DevicePositionsContainer == null)
                {
                    LogError.logger.Warn("No Frames available");
                    return new List<string>();
                }

                return GetAllDevicePositionFrameNamesFromTreeview(); ;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Handles Data Retention for New Project. Removes From Tree and Returns List of Data to be Removed from Rendering
        /// </summary>
        /// <param name="newProjectDataRetentionEnum">Project Data Retention Setting.</param>
        /// <returns>List of data to be removed from Rendering.</returns>
        public List<string> DevicePositionNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath)
        {
            // DataToRemove is filled only in the Nominal branch. In the other branch it stays
            // empty, because that branch deletes frame segments directly instead of handing names
            // back.
            List<string> DataToRemove = new List<string>();
            try
            {
                // Nominal keeps the device positions. All position and frame names are returned so
                // the caller can remove them from rendering, and each position's data file is
                // copied into the new project.
                if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Nominal)
                {
                    LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
                    DataToRemove.AddRange(GetAllDevicePositionNamesFromTreeview());
                    DataToRemove.AddRange(GetAllDevicePositionFrameNamesFromTreeview());

                    foreach (var dpName in GetAllDevicePositionNamesFromTreeview())
                    {
                        // Example: with dpName "DP1", the file DP1.apimpdep in AutoSaveDirectory's
                        // Data folder is copied to DP1.apimpdep in newProjectPath's Data folder.
                        string tempDPOriginalFile = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), dpName + ".apimpdep");
                        string dpNewProject = Path.Combine(Path.Combine(newProjectPath, "Data"), dpName + ".apimpdep");
                        Utils.CopyFile(tempDPOriginalFile, dpNewProject);
                    }

                    return DataToRemove;
                }

                /*
                 * Aggregate Data Retention
                 */
                foreach (var dpName in GetAllDevicePositionNamesFromTreeview())
                {
                    // Names present in the tree but not in the container are skipped, so only
                    // registered positions are removed.
                    if (DevicePositionsContainer != null && DevicePositionsContainer.IsDataPresent(dpName))
                    {
                        DevicePosition devicePosition = DevicePositionsContainer.GetData(dpName);

                        List<string> MeasuredDataInThisAggregate;
                        // Measured data still attached to the position does not stop the removal;
                        // its names are only written to the warning log.
                        if (devicePosition.GetTotalNumberOfMeasuredData(out MeasuredDataInThisAggregate) > 0)
                            LogError.logger.Warn("Some measured Data \n" + MeasuredDataInThisAggregate.ToString2(",") + "\n are part of this device position. . Ignoring and deleting it.");

                        // Frame names are read while the position object is still in hand, so
                        // their alignment-frame segments can be deleted after the position leaves
                        // the container.
                        var tempDataToRemove = devicePosition.FramesInThisPosition.Keys.ToList<string>();
                        DevicePositionsContainer.Remove(dpName, false);
                        VisualizeUtilities.DeleteSegments(tempDataToRemove, HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME, false);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return DataToRemove;
        }


        /// <summary>
        /// Resets the Feature To Identity
        /// </summary>
        /// <param name="alignmentName"></param>
        /// <returns></returns>
        public ErrorCode ResetFrameToidentity(string alignmentName, string devicePositionName = "")
        {
            // Returns MP_TASK_FAILED both when the frame cannot be found and when an exception
            // occurs.
            ErrorCode error = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    error = ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(error.ToEnumString());
                    return error;
                }

                AlignmentFrame af = null;
                // Without a position name, positions are searched in GetAllData order and the
                // first one holding the frame wins. devicePositionName is then replaced by that
                // position's DisplayName, which the GetData calls below use as the container key.
                if (string.IsNullOrEmpty(devicePositionName))
                {
                    foreach (var dp in DevicePositionsContainer.GetAllData())
                    {
                        if (dp.FramesInThisPosition.ContainsKey(alignmentName))
                        {
                            af = dp.FramesInThisPosition[alignmentName];
                            devicePositionName = dp.DisplayName;
                            break;
                        }
                    }
                }
                else
                {
                    // A named position that is not in the container leaves af null, which leads to
                    // the not-found branch below.
                    if (DevicePositionsContainer.IsDataPresent(devicePositionName))
                    {
                        af = DevicePositionsContainer.GetData(devicePositionName).FramesInThisPosition[alignmentName];
                    }
                }
                if (af != null)
                {
                    // The frame is set to identity before anything else. A later failure still
                    // leaves it reset, even though the display is not updated.
                    af.SetIdentity();

                    // Only the active frame of its position affects the measured data, so only
                    // then is that data moved onto the reset frame. An inactive frame counts as
                    // success and is only logged.
                    if (DevicePositionsContainer.GetData(devicePositionName).ActiveFrameName == alignmentName)
                        error = UpdateMeasuredDataToActiveFrame(devicePositionName, alignmentName, false);
                    else
                    {
                        error = ErrorCode.MP_TASK_SUCCESS;
                        LogError.logger.Warn("Input Frame " + alignmentName + " is not active in : " + devicePositionName + ". Active Frame is: " + DevicePositionsContainer.GetData(devicePositionName).ActiveFrameName);
                    }

                    // The rendered frame is updated only on success. A failure in
                    // UpdateMeasuredDataToActiveFrame leaves the frame at identity in the model
                    // but not redrawn.
                    if (error == ErrorCode.MP_TASK_SUCCESS)
                    {
                        VisualizeUtilities.UpdateAlignmentFrame(new List<AlignmentFrame>(1) { af });
                    }
                }
                else
                {
                    LogError.logger.Warn("Could Not Find The Frame By This Name: "+alignmentName);
                    return error;

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return error;
        }

        /// <summary>
        /// Resets all Path in the tree to Identity.
        /// </summary>
        /// <returns></returns>
        public ErrorCode ResetPathsToIdentity()
        {
            ErrorCode error = ErrorCode.MP_TASK_FAILED;
            try
            {
                error = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return error;
        }

        /// <summary>
        /// Adds Retained Data onto New DevicePosition. Must Be Called After AddDevicePosition(). Reassigns Captured Data onto New DevicePosition and Identity Active Frame
        /// </summary>
        /// <param name="retentionItems">Dictionary DataType(Key) List of strings with names(Value)</param>
        /// <returns></returns>
        public ErrorCode AddRetainedDatatoNewDevicePosition(Dictionary<string, List<string>> retentionItems)
        {
            // Meant to run after AddDevicePosition. Each kind of retained data is attached to the
            // new position through UpdateMeasuredDataInDevicePositions with the Add operation.
            ErrorCode error = ErrorCode.MP_TASK_FAILED;
            try
            {
                string newDevicePosition = "";
                // A position named "Device Position" is added here only when the container is null
                // or already holds two or more positions. It is passed by ref, so the name used
                // below is whatever AddDevicePosition leaves in it.
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count >= 2)
                {
                    newDevicePosition = "Device Position";
                    AddDevicePosition(ref newDevicePosition, "", 0);
                }
                
                // Reassign Point Clouds
                if (retentionItems.ContainsKey("Pointclouds"))
                {
                    // Point clouds are added without any nominal-or-measured check.
                    foreach (var pointCloudName in retentionItems["Pointclouds"])
                    {
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.POINT_CLOUD, newDevicePosition, pointCloudName);
                    }
                }
                // Reassign Features
                if (retentionItems.ContainsKey("Features"))
                {
                    // Only the key strings checked here are read from retentionItems; entries
                    // under any other key are ignored.
                    foreach (var featureName in retentionItems["Features"])
                    {
                        // Only measured features are attached; nominal ones stay unassigned. An
                        // exception for any name ends all the loops with MP_TASK_FAILED, and items
                        // handled before it stay attached.
                        if (GetFeature(featureName).FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                        {
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.FEATURES, newDevicePosition, featureName);
                        }
                    }
                }
                // Reassign Points
                if (retentionItems.ContainsKey("Points"))
                {
                    foreach (var pointName in retentionItems["Points"])
                    {
                        // Points get the same measured-only filter as features but are recorded as
                        // POINT_FEATURES.
                        if (GetPointFeature(pointName).FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                        {
                            UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.POINT_FEATURES, newDevicePosition, pointName);
                        }
                    }
                }

                // Reassign LD Paths
                if (retentionItems.ContainsKey("LDPaths"))
                {
                    foreach (var ldPath in retentionItems["LDPaths"])
                    {
                        // LD paths are recorded as GENERATED_PATH and, like point clouds, are not
                        // filtered by nominal type.
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.GENERATED_PATH, newDevicePosition, ldPath);
                    }
                }
                error = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Callers receive MP_TASK_FAILED from this method only when an exception escapes.
            return error;
        }

        /// <summary>
        /// Assigns new Device Position By  Prompting a User Input Dialog
        /// </summary>
        /// <param name="displayNames"></param>
        /// <param name="nodeType"></param>
        /// <returns></returns>
        public ErrorCode AssignNewDPtoData(List<string> displayNames, NodeType nodeType,string selectedDevicePosition="")
        {
            // Moves each named item of one node type to the chosen device position. For each item
            // it converts the coordinates from the old position's active frame to the new one,
            // updates the rendering, rewrites the item's position and frame names, records the
            // move and saves the item.
            ErrorCode error = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Position names are taken from the tree, so the dialog index below maps into this
                // same list.
                List<string> DPNames = GetAllDevicePositionNamesFromTreeview();

                // Only an empty string opens the dialog; a null argument skips it and goes
                // straight to the lookup below.
                if (selectedDevicePosition == string.Empty)
                {
                    DropdownDialog dropDownDialog = null;
                    // The dialog is created and shown modally on the UI thread. FinalSelectedIndex
                    // is read once InvokeUIAction returns.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        dropDownDialog = new DropdownDialog(Properties.Resources.DialogueChooseDevicePosition, Properties.Resources.DialogueChooseNewDevicePosition, DPNames);
                        dropDownDialog.ShowDialog();
                    });

                    // A negative index leaves the selection empty and the method returns
                    // MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION below.
                    if (dropDownDialog.FinalSelectedIndex >= 0)
                        selectedDevicePosition = DPNames[dropDownDialog.FinalSelectedIndex];
                }

                // The selected name must be a key of the container, whether it came from the
                // caller or from the dialog.
                if (!DevicePositionsContainer.IsDataPresent(selectedDevicePosition))
                {
                    LogError.logger.Warn("No DP Available By This Name: " + selectedDevicePosition);
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // Items are validated one at a time inside the loop. A missing item part-way
                // through returns early, and the items before it stay moved.
                foreach (string displayName in displayNames)
                {
                    switch (nodeType)
                    {
                        case NodeType.FeaturesLeafNode:
                            {
                                // An empty feature container ends the whole call, not just this
                                // item.
                                if (FeatureContainer == null || FeatureContainer.Count < 1)
                                {
                                    LogError.logger.Warn("No Feature available");
                                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                                }

                                if (!FeatureContainer.IsDataPresent(displayName))
                                {
                                    LogError.logger.Warn($"{displayName} does not exist ");
                                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                                }
                                //Get feature to be reassigned.
                                API.Globals.APIFeatureBase feature = FeatureContainer.GetData(displayName);
                                LogError.logger.Info(" Feature Name: " + displayName + ", Current DP: " + feature.DevicePositionName + ", New Selected DP: " + selectedDevicePosition);
                                //Get Current DevicePosition Matrix Relationship
                                DevicePosition currentDP = DevicePositionsContainer.GetData(feature.DevicePositionName);
                                //Get New DevicePosition Matrix Records
                                DevicePosition selectedDP = DevicePositionsContainer.GetData(selectedDevicePosition);
                                if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                {
                                    // The feature is converted by the inverse of the old
                                    // position's active frame and then by the new position's
                                    // active frame. This order moves the stored coordinates out of
                                    // the old frame before the new one is applied.
                                    feature.ConvertToFrame(currentDP.GetActiveFrame().Inverse());
                                    feature.ConvertToFrame(selectedDP.GetActiveFrame());

                                    // The renderer receives the transpose of the new frame's
                                    // transformation matrix, separately from the model conversion
                                    // above.
                                    VisualizeUtilities.ApplyMatrixToFeatureItem(feature, selectedDP.GetActiveFrame().GetTransformationMatrixTranspose(), false);
                                    /**
                                     * Changing  featuere measured Device Position and Alignment Frame Names.
                                     * Reassigning
                                     * Save Details of Feature
                                     */

                                    feature.AlignmentFrameName = selectedDP.GetActiveFrame().DisplayName;
                                    feature.DevicePositionName = selectedDP.DisplayName;
                                    // The instrument name is replaced by the new position's
                                    // instrument name.
                                    feature.InstrumentName = selectedDP.InstrumentName;
                                    // The move is recorded against both positions after the
                                    // feature's names are changed. SaveFeaturesDetails then writes
                                    // the feature with its new position, frame and instrument
                                    // names.
                                    ReassignMeasuredDataToDiffDevicePosition(DataEditOperations.ReAssign,
                                        MPDataType.FEATURES, displayName, currentDP.DisplayName, selectedDevicePosition);
                                    SaveFeaturesDetails(displayName);
                                }
                                else
                                {
                                    // Non-measured features are left where they are and only
                                    // logged.
                                    LogError.logger.Warn($"{displayName} Not Nominal So Not Assigned.");
                                }
                                break;
                            }
                        case NodeType.PointsLeafNode:
                            {
                                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                                {
                                    LogError.logger.Warn("No PointFeature available");
                                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                                }

                                if (!PointFeatureContainer.IsDataPresent(displayName))
                                {
                                    LogError.logger.Warn($"{displayName} does not exist");
                                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                                }
                                //Get PointFeature to be reassigned.
                                API.Globals.APIFeatureBase point = PointFeatureContainer.GetData(displayName);
                                LogError.logger.Info(" PointFeature Name: " + displayName + ", Current DP: " + point.DevicePositionName + ", New Selected DP: " + selectedDevicePosition);
                                //Get Current DevicePosition Matrix Relationship
                                DevicePosition currentDP = DevicePositionsContainer.GetData(point.DevicePositionName);
                                //Get New DevicePosition Matrix Records
                                DevicePosition selectedDP = DevicePositionsContainer.GetData(selectedDevicePosition);
                                // Same two-step frame conversion as for features. Non-measured
                                // points are skipped without any log entry.
                                if (point.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                                {
                                    point.ConvertToFrame(currentDP.GetActiveFrame().Inverse());
                                    point.ConvertToFrame(selectedDP.GetActiveFrame());

                                    VisualizeUtilities.ApplyMatrixToFeatureItem(point, selectedDP.GetActiveFrame().GetTransformationMatrixTranspose(), false);
                                    /**
                                     * Changing  featuere measured Device Position and Alignment Frame Names.
                                     * Reassigning
                                     * Save Details of Feature
                                     */
                                    point.AlignmentFrameName = selectedDP.GetActiveFrame().DisplayName;
                                    point.DevicePositionName = selectedDP.DisplayName;
                                    point.InstrumentName = selectedDP.InstrumentName;
                                    // Points are recorded as POINT_FEATURES and saved to their
                                    // own point file.
                                    ReassignMeasuredDataToDiffDevicePosition(DataEditOperations.ReAssign,
                                        MPDataType.POINT_FEATURES, displayName, currentDP.DisplayName, selectedDevicePosition);
                                    UpdatePointsProjectFile(displayName);
                                }
                                break;
                            }
                        // Point clouds are moved regardless of nominal type.
                        case NodeType.PointCloudsLeafNode:
                            {
                                if (PointCloudContainer == null || PointCloudContainer.Count < 1)
                                {
                                    LogError.logger.Warn("No PointCloud available");
                                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                                }
                                if (!PointCloudContainer.IsDataPresent(displayName))
                                {
                                    LogError.logger.Warn($"{displayName} does not exist.");
                                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                                }
                                //Get PointCloud to be reassigned.
                                API.Globals.APIPointClouds poinCloud = PointCloudContainer.GetData(displayName);
                                LogError.logger.Info(" PointCloud Name: " + displayName + ", Current DP: " + poinCloud.DevicePositionName + ", New Selected DP: " + selectedDevicePosition);
                                //Get Current DevicePosition Matrix Relationship
                                DevicePosition currentDP = DevicePositionsContainer.GetData(poinCloud.DevicePositionName);
                                //Get New DevicePosition Matrix Records
                                DevicePosition selectedDP = DevicePositionsContainer.GetData(selectedDevicePosition);

                                // The cloud is converted by the inverse of the old active frame
                                // and then by a copy of the new one, in that order.
                                poinCloud.UpdatePointCloudsToFrame(currentDP.GetActiveFrame().Inverse());
                                poinCloud.UpdatePointCloudsToFrame(selectedDP.GetActiveFrame().Copy());

                                //Transforms the  displating of the PointCloud Object.

                                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.POINT_CLOUD, displayName,
                                    selectedDP.GetActiveFrame().Copy().GetTransformationMatrixTranspose());
                                //Saves the Details of the transformed pointcloudObject
                                SaveTreeDetails("");
                                // The point-cloud file is appended on a background task. The task
                                // is registered in ThreadPoolForPointsSave by its Id before Start,
                                // so it is listed before it can run.
                                Task assignPointCloudTask = new Task(() => { AppendPointCloudSavedFile(displayName); });
                                ThreadPoolForPointsSave.Add(assignPointCloudTask.Id, assignPointCloudTask);
                                assignPointCloudTask.Start();
                                // The move is recorded on this thread while the append task may
                                // still be running.
                                ReassignMeasuredDataToDiffDevicePosition(DataEditOperations.ReAssign,
                                    MPDataType.POINT_CLOUD, displayName, currentDP.DisplayName, selectedDevicePosition);
                                break;
                            }
                    }
                }
                // Success is also returned when displayNames is empty or when nodeType matches
                // none of the three cases, since no item is then touched.
                error = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return error;
        }

        /// <summary>
        /// Inserts World Frame
        /// </summary>
        /// <param name="savePath"></param>
        /// <returns></returns>
        public int InsertWorldFrame(string savePath = "")
        {
            // Returns 0 on success and -1 when a coordinate frame already exists or an exception
            // occurs. A null CoordinateFramesContainer throws on Count and so also ends in -1.
            try
            {
                if (CoordinateFramesContainer.Count > 0)
                    return -1;
                // The container is replaced with a fresh one even though it was just found empty.
                CoordinateFramesContainer = new DataContainer<CoordinateFrame>();
                CoordinateFrame worldFrame = CoordinateFrame.GlobalCS();
                string displayName = worldFrame.DisplayName;
                Utils.InvokeUIAction(() =>
                {
                    // The tree may hand back a different display name. That name becomes both the
                    // frame's DisplayName and its container key, so the two stay equal.
                    displayName = TreeViewModel.AddFrame(displayName, true);
                });
                worldFrame.DisplayName = displayName;
                CoordinateFramesContainer.Add(displayName, worldFrame);
                // The world frame becomes the active coordinate frame, and the tool grid's axis
                // control is rotated to match it.
                worldFrame.IsThisActive = true;
                ActiveCoordinateFrame = worldFrame;
                MainWindowModel.ToolGrid.RotateAxisControlToActiveCoord();
                VisualizeUtilities.AddOriginalFrame(worldFrame);

                //if SavePath.Length == 0 Save in Default Location. Else should be called from ProjectLoader, so should not be save.
                if (!ProjectLoadingInProgress)
                {
                    // The auto-save folder is created only outside project loading.
                    // CreateDirectory does nothing when the folder already exists, so an existing
                    // empty folder is left as it is.
                    if (!Directory.Exists(AutoSaveDirectory) || Directory.EnumerateFileSystemEntries(AutoSaveDirectory).Count() == 0)
                        Directory.CreateDirectory(AutoSaveDirectory);
                }

                // savePath is passed through to SaveCoordinateDetails, and the tree details are
                // saved after the coordinate frame.
                SaveCoordinateDetails(displayName, savePath);
                SaveTreeDetails("");
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Inserts World Frame, and Rotates To Active C.S. as if Calibration Performed
        /// </summary>
        /// <returns></returns>
        public int InsertWorldFrameProjectLoadOldProject()
        {
            // Unlike InsertWorldFrame, this adds the frame to neither the tree nor the tool grid,
            // creates no auto-save folder and does not save the tree. The frame is stored under
            // the default name from GlobalCS.
            try
            {
                if (CoordinateFramesContainer.Count > 0)
                    return -1;
                CoordinateFramesContainer = new DataContainer<CoordinateFrame>();
                CoordinateFrame worldFrame = CoordinateFrame.GlobalCS();
                string displayName = worldFrame.DisplayName;
                CoordinateFramesContainer.Add(displayName, worldFrame);
                worldFrame.IsThisActive = true;
                ActiveCoordinateFrame = worldFrame;

                VisualizeUtilities.AddOriginalFrame(worldFrame);

                //Unlike Normal projects, we'll will have work world frame in the xml, so save it right now.
                SaveCoordinateDetails(displayName, "");
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

    }
}
