/*
 * Reads and switches the active alignment frame of device positions in the tree model, and moves
 * the measured data tied to a device position when that frame changes. The lookups return copies
 * of stored frames, and several of them report failure by returning null or an empty string after
 * logging. SetFrameActiveinDevicePosition hands off to UpdateMeasuredDataToActiveFrame. That
 * method snapshots the position's associated data and old frame, sets the new frame name, and
 * updates the owning instrument. It then runs a task that sends each data type through its
 * Move*ToFrame helper and recalculates relationships, and afterwards it saves the position and
 * tree files. State shared across calls includes DevicePositionsContainer, InstrumentsContainer,
 * the feature, cloud, path and mesh containers, the SetDevicePositionCalledFromScript flag and
 * ThreadPoolForPointsSave.
 */
using API.Globals;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Controls;
using ScottPlot.Plottables;
using Stream = System.IO.Stream;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Returns a copy of the named device position's active frame, so callers can change the
        /// result without touching the stored frame. It returns null when there are no device
        /// positions. Any exception from the GetData, GetActiveFrame and Copy chain is logged and
        /// also gives null.
        /// </summary>
        public AlignmentFrame GetActiveFrameInDevicePosition(string devicePosition)
        {
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    return null;
                }
                // The Copy here keeps the position's stored active frame out of the caller's
                // hands.
                return DevicePositionsContainer.GetData(devicePosition).GetActiveFrame().Copy();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Scans device positions in container order and returns a copy of the first frame stored
        /// under alignmentName. Positions later in the order that hold the same name are never
        /// reached. It returns null when nothing matches, when the container is empty (after
        /// logging MP_PROJECT_NOT_ENOUGH_DATA), or when an exception is caught.
        /// </summary>
        public AlignmentFrame GetDevicePositionAlignmentFrame(string alignmentName)
        {
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    LogError.logger.Error(MeasurePro.Utilities.MeasureProUtilities.ToEnumString(MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA));
                    return null;
                }
                foreach (DevicePosition position in DevicePositionsContainer.GetAllData())
                {
                    // Frames are matched by their key in FramesInThisPosition, not by the frame's
                    // own DisplayName.
                    if (position.FramesInThisPosition.ContainsKey(alignmentName))
                    {
                        return position.FramesInThisPosition[alignmentName].Copy();
                    }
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
        /// Display name of the named instrument's active device position. When no position
        /// resolves, it returns string.Empty rather than null, so callers can compare or
        /// concatenate it directly.
        /// </summary>
        public string GetActiveDevicePositionName(string instrumentName)
        {
            // This lookup runs outside the try block; it does its own catching and returns null on
            // failure, which leads to the empty result.
            var activeDevicePosition = GetActiveDevicePosition(instrumentName);
            var activeDevicePositionName = string.Empty;
            try
            {
                if (activeDevicePosition != null)
                    activeDevicePositionName = activeDevicePosition.DisplayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: InstrumentName: " + instrumentName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return activeDevicePositionName;
        }


        /// <summary>
        /// Same as the overload above but uses the overall active device position. It also gives
        /// string.Empty when none is found.
        /// </summary>
        public string GetActiveDevicePositionName()
        {
            var activeDevicePosition = GetActiveDevicePosition();
            var activeDevicePositionName = string.Empty;
            try
            {
                if (activeDevicePosition != null)
                    activeDevicePositionName = activeDevicePosition.DisplayName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return activeDevicePositionName;
        }

        /// <summary>
        /// Returns the active device position of the named instrument. Falls back to the overall active device position when no name is given or no instruments are present.
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns>Active DevicePosition</returns>
        public DevicePosition GetActiveDevicePosition(string instrumentName)
        {
            try
            {
                
                // A null or empty name means the overall active device position, so this overload
                // doubles as the parameterless one.
                if (string.IsNullOrEmpty(instrumentName))
                {
                    return GetActiveDevicePosition();
                }
                // Without instruments, no per-instrument lookup is possible, so this also falls
                // back to the overall active position after a warning.
                if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Instruments Added.");
                    return GetActiveDevicePosition();
                }
                // Instruments are checked in container order, and the first match returns at once.
                foreach (var inst in InstrumentsContainer.GetAllData())
                {
                    // A direct name match counts only if the instrument's ActiveDevicePositionName
                    // also exists in DevicePositionsContainer. Otherwise the loop moves on, and
                    // this instrument may still be checked as a combo below.
                    if (inst.DisplayName == instrumentName && DevicePositionsContainer.IsDataPresent(inst.ActiveDevicePositionName))
                    {
                        return DevicePositionsContainer.GetData(inst.ActiveDevicePositionName);
                    }
                    else if(inst.InstrumentType == InstrumentType.ComboLTLD)
                    {
                        // For a ComboLTLD instrument, the requested name can be a key in the
                        // wrapper's Instrument collection. A match returns the wrapper's own
                        // active device position, so every sub-instrument resolves to the position
                        // of its combo.
                        var comboInstrument = (InstrumentWrapper)inst;
                        if (comboInstrument.Instrument.Keys.Contains(instrumentName) && DevicePositionsContainer.IsDataPresent(inst.ActiveDevicePositionName))
                        {
                            return DevicePositionsContainer.GetData(comboInstrument.ActiveDevicePositionName);
                        }
                    }
                }
                // Reached when no instrument matched by name or by sub-instrument key. The method
                // then returns null rather than falling back to the overall active position.
                LogError.logger.Warn("No Active DP Found");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: InstrumentName: " + instrumentName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Resolves the overall active device position in a fixed order. With no positions it
        /// returns null. With exactly one position it returns that one. Otherwise it returns the
        /// position of the first instrument, in container order, whose type is not None and whose
        /// IsActiveInstrument is true. Example: two positions and no instruments gives a warning
        /// and null.
        /// </summary>
        public DevicePosition GetActiveDevicePosition()
        {
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Device Position Found.");
                    return null;
                }
                // With a single position, the instruments are not consulted at all; that position
                // is returned even if no instrument is active or any instrument exists.
                if (DevicePositionsContainer.Count == 1)
                {
                    return DevicePositionsContainer.Last();
                }
                if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Instruments Added.");
                    return null;
                }
                foreach (var inst in InstrumentsContainer.GetAllData())
                {
                    // Instruments of type None are skipped even when flagged active.
                    if (inst.InstrumentType != InstrumentType.None)
                    {
                        if (inst.IsActiveInstrument == true)
                        {
                            // Only the first active instrument counts. If its
                            // ActiveDevicePositionName is not in the container, the result depends
                            // on what GetData returns for a missing name.
                            return DevicePositionsContainer.GetData(inst.ActiveDevicePositionName);
                        }
                    }
                }
                LogError.logger.Warn("No Active DP Found");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }


        /// <summary>
        /// Replaces the frame stored under alignmentName in the first device position that holds
        /// it, then persists the change. The position's project file is written to
        /// AutoSaveDirectory, followed by the tree details. It returns true only on that path, and
        /// false for an empty container, no match or a caught exception.
        /// </summary>
        private bool UpdateDevicePositionAlignmentFrame(string alignmentName, AlignmentFrame updatedAlignmentFrame)
        {
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    return false;
                }
                foreach (DevicePosition position in DevicePositionsContainer.GetAllData())
                {
                    if (position.FramesInThisPosition.ContainsKey(alignmentName))
                    {
                        // AddOrUpdateFrame receives the caller's frame object as given; no copy is
                        // made here.
                        position.AddOrUpdateFrame(alignmentName, updatedAlignmentFrame);
                        UpdateDevicePositionsProjectFile(position.DisplayName, AutoSaveDirectory);
                        SaveTreeDetails("");
                        return true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Public entry for switching a device position's active frame. While
        /// ProjectLoadingInProgress is true, it reports MP_TASK_SUCCESS without changing any frame
        /// or data. The runWithoutThread argument is passed through and makes the data move finish
        /// before the call returns.
        /// </summary>
        public MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode SetFrameActiveinDevicePosition(string devicePositionName, string alignmentFrameName, bool runWithoutThread = false)
        {
            if(ProjectLoadingInProgress == true)
            {
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            // Stays MP_TASK_FAILED if the inner call throws, because the catch only logs.
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Info("devicePositionName: " + devicePositionName + " new active frame name : " + alignmentFrameName);
                returnValue = UpdateMeasuredDataToActiveFrame(devicePositionName, alignmentFrameName, runWithoutThread);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Does the full switch. It takes a snapshot of the position's associated data and old
        /// active frame, then sets the new frame name. Next it updates the owning instrument and
        /// moves the device position itself. It then runs the per-type data moves on a task, and
        /// finally saves the position and tree files.
        /// </summary>
        private MPError.ErrorCode UpdateMeasuredDataToActiveFrame(string devicePositionName, string alignmentFrameName, bool runWithoutThread = false)
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // An empty container and an unknown position name both report
                // MP_PROJECT_NOT_ENOUGH_DATA, so callers cannot tell them apart by code.
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(MeasurePro.Utilities.MeasureProUtilities.ToEnumString(returnValue));
                    return returnValue;
                }
                DevicePosition devicePosition = DevicePositionsContainer.GetData(devicePositionName);
                if (devicePosition == null)
                {
                    returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(MeasurePro.Utilities.MeasureProUtilities.ToEnumString(returnValue));
                    LogError.logger.Error("devicePosition: " + devicePosition?.ToString() + " is null. Input position name: " + devicePositionName);
                    return returnValue;
                }
                // Builds a new dictionary so the task iterates its own key set. The lists inside
                // are the same references as in the position, so only the dictionary is copied,
                // not the name lists.
                var measuredDataAssociated = devicePosition.ListOfMeasuredDataAssociated.ToDictionary(entry => entry.Key,
                                                entry => entry.Value);
                // Two copies of the old active frame are taken before the switch. The first copy
                // is passed to the Move helpers as frameToOriginal. The second is inverted and,
                // for generated paths only, used in place of the new frame.
                var oldActiveFrame = devicePosition.GetActiveFrame().Copy();
                var oldActiveFrame2 = devicePosition.GetActiveFrame().Copy();
                oldActiveFrame2 = oldActiveFrame2.GetInverse();
                // If the position rejects the frame name, the method returns MP_TASK_FAILED before
                // any instrument, data or file has changed.
                if (devicePosition.SetActiveFrameName(alignmentFrameName) == false)
                {
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }
                try
                {
                    // The instrument update has its own try block, so a failure here is only
                    // logged and the data move below still runs.
                    if(InstrumentsContainer != null && InstrumentsContainer.Count > 0)
                    {
                        // The instrument is found through the position's InstrumentName, and its
                        // AlignmentFrameName is set to the new frame name.
                        InstrumentsContainer.GetData(devicePosition.InstrumentName).AlignmentFrameName = alignmentFrameName;
                        // For a combo instrument, its sub-instruments' active device position and
                        // frame are refreshed after the frame name is set. The instrument is then
                        // saved under the same name.
                        if(InstrumentsContainer.GetData(devicePosition.InstrumentName).InstrumentType == InstrumentType.ComboLTLD)
                        {
                            var comboLTLD = InstrumentsContainer.GetData(devicePosition.InstrumentName) as InstrumentWrapper;
                            comboLTLD.UpdateActiveDevicePositionAndActiveFrameForSubInstruments();
                        }
                        SaveInstrumentDetails(devicePosition.InstrumentName);
                    }
                }
                catch(Exception ex)
                {
                    LogError.logger.Error("Exception While Updating Instrument With Active Alig Frame Message : " + ex.Message);
                    LogError.logger.Error("Exception While Updating Instrument With Active Alig Frame Stack Trace: " + ex.StackTrace);
                }
                // Copy of the new active frame, taken after SetActiveFrameName so that it reflects
                // the switch.
                var activeFrame = devicePosition.GetActiveFrame().Copy();
                oldActiveFrame.InverseMultiply(AlignmentFrame.Identity);
                // The old frame copy takes the new frame's display name. That name is what the
                // path helper logs as frameToOriginal.
                oldActiveFrame.DisplayName = activeFrame.DisplayName;


                // The device position itself is moved first, and outside the task, using the first
                // name listed under INSTRUMENTS. This step is skipped in simulation mode and when
                // that list is missing or empty.
                if (measuredDataAssociated.ContainsKey(MPDataType.INSTRUMENTS) && measuredDataAssociated[MPDataType.INSTRUMENTS].Count > 0 && MainWindowM.SimulationModeON == false)
                {
                    MoveDevicePositionWithFrame(measuredDataAssociated[MPDataType.INSTRUMENTS].ElementAt(0), devicePosition.DisplayName);
                }
                // The stopwatch starts before the task and stops inside it, so the logged time
                // covers the animation start, every data move, the relationship pass and the view
                // refit.
                System.Diagnostics.Stopwatch watch_timer1 = System.Diagnostics.Stopwatch.StartNew();
                try
                {
                    LoadingAnimationModel.Instance.ShowAnimation();
                    // The task is created cold and started explicitly below. Each snapshot entry
                    // is sent to its helper by type, and types without a case are ignored.
                    // Generated paths receive a fresh copy of the inverted old frame as their new
                    // frame, while all other types receive activeFrame.
                    Task taks = new Task(() =>
                    {
                        foreach (var dataType in measuredDataAssociated)
                        {
                            switch (dataType.Key)
                            {
                                case MPDataType.FEATURES:
                                    MoveFeaturesToFrame(measuredDataAssociated[dataType.Key], oldActiveFrame, activeFrame, devicePosition);
                                    break;
                                case MPDataType.POINT_FEATURES:
                                    MovePointFeaturesToFrame(measuredDataAssociated[dataType.Key], oldActiveFrame, activeFrame, devicePosition);
                                    break;
                                case MPDataType.POINT_CLOUD:
                                    MovePointCloudToFrame(measuredDataAssociated[dataType.Key], oldActiveFrame, activeFrame, devicePosition);
                                    break;
                                case MPDataType.GENERATED_PATH:
                                    MoveGeneratedPathToFrame(measuredDataAssociated[dataType.Key], oldActiveFrame, oldActiveFrame2.Copy(), devicePosition);
                                    break;
                                case MPDataType.MeshData:
                                    MoveMeshDataToFrame(measuredDataAssociated[dataType.Key], oldActiveFrame, activeFrame, devicePosition);
                                    break;
                                default:
                                    break;
                            }

                        }
                        // Runs after every data type has been moved, so relationship recalculation
                        // sees the updated geometry.
                        MoveRelationshipsToFrame();
                        VisualizeUtilities.FitView();
                        // The animation is hidden from inside the task on normal completion. When
                        // the caller waits, a fault in the task surfaces from Wait, and the catch
                        // below hides the animation instead.
                        LoadingAnimationModel.Instance.HideAnimation();
                        watch_timer1.Stop();
                        LogError.logger.Info("Updating Frame took:  " + (watch_timer1.ElapsedMilliseconds).ToString() + " ms" + " size: ");
                    });
                    taks.Start();
                    // Waits only when runWithoutThread is set or the call came from a script.
                    // Otherwise execution continues to the saves below while the task may still be
                    // running.
                    if(runWithoutThread == true || SetDevicePositionCalledFromScript == true)
                    {
                        taks.Wait();
                    }

                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception While Updating Data Message : " + ex.Message);
                    LogError.logger.Error("Exception While Updating Data Stack Trace: " + ex.StackTrace);
                    LoadingAnimationModel.Instance.HideAnimation();
                }
                // The script flag is reset after every switch, so it affects only the one call
                // that follows its setting.
                SetDevicePositionCalledFromScript = false;
                // Persists the position, including its new active frame name, and then the tree
                // details.
                UpdateDevicePositionsProjectFile(devicePositionName, AutoSaveDirectory);
                SaveTreeDetails("");

                // Success is reported once this point is reached. The return codes of the Move
                // helpers are never read, so a helper failure does not change this result.
                returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Copies the two named frames from the position and returns the current frame after
        /// InverseMultiply with the old one. Both stored frames are left untouched. It returns null
        /// on an empty container or a caught exception, for example when either name is missing.
        /// </summary>
        private AlignmentFrame GetInverseAlignmentFrame(string devicePositionName, string currentActiveFrame, string olddFrameName)
        {
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    var returnValue = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(MeasurePro.Utilities.MeasureProUtilities.ToEnumString(returnValue));
                    return null;
                }
                DevicePosition devicePosition = DevicePositionsContainer.GetData(devicePositionName);
                AlignmentFrame oldActiveFrame = devicePosition.GetFrame(olddFrameName).Copy();
                AlignmentFrame activeFrame = devicePosition.GetFrame(currentActiveFrame).Copy();
                activeFrame.InverseMultiply(oldActiveFrame);
                LogError.logger.Info("oldActiveFrame: " + activeFrame.DisplayName + " activeFrame: " + oldActiveFrame.DisplayName);
                return activeFrame;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Moves each listed feature found in FeatureContainer to newFrame; names absent from the
        /// container are skipped silently. Each feature takes the new frame name, is converted by
        /// frameToOriginal and then by newFrame, gets the position's active matrix applied to its
        /// display item, and is saved. It returns success only if at least one feature moved.
        /// </summary>
        private MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode MoveFeaturesToFrame(List<string> listOfFeaturesToBeMoved, AlignmentFrame frameToOriginal, AlignmentFrame newFrame, DevicePosition devicePosition)
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Info("DataBeingMoved: " + listOfFeaturesToBeMoved.ToString2(",") + ", FrameName" + newFrame.DisplayName
                        + ", DevicePositionName: " + devicePosition.DisplayName);
                foreach (var featureName in listOfFeaturesToBeMoved)
                {
                    if (FeatureContainer.IsDataPresent(featureName))
                    {
                        APIFeatureBase feature = FeatureContainer.GetData(featureName);
                        // Features already tagged with the new frame name are skipped, so
                        // repeating the same switch does not transform them twice.
                        if (feature.AlignmentFrameName == newFrame.DisplayName)
                        {
                            LogError.logger.Warn("Feature " + feature.DisplayName + " already in the frame. " 
                                + "feature.AlignmentFrameName: " + feature.AlignmentFrameName + ", newFrame.DisplayName: " + newFrame.DisplayName);
                            
                            continue;
                        }
                        // The frame name is assigned before the two conversions here; the
                        // point-feature version assigns it after them.
                        feature.AlignmentFrameName = newFrame.DisplayName;
                        feature.ConvertToFrame(frameToOriginal);
                        feature.ConvertToFrame(newFrame);
                        // The display matrix comes from the position's live active frame, not from
                        // the newFrame argument. The two are the same frame as long as the
                        // position still holds it.
                        VisualizeUtilities.ApplyMatrixToFeatureItem(feature,
                            devicePosition.GetActiveFrame().GetTransformationMatrixTranspose(),
                            false, false);
                        UpdateFeatureProjectFile(featureName);
                        returnValue = MPError.ErrorCode.MP_TASK_SUCCESS;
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

        /// <summary>
        /// Point-feature counterpart of MoveFeaturesToFrame, working on PointFeatureContainer. It
        /// uses the same skip rule and the same two-step conversion. The frame name is assigned
        /// after the conversion, and the last flag passed to ApplyMatrixToFeatureItem is true.
        /// </summary>
        private MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode MovePointFeaturesToFrame(List<string> listOfFeaturesToBeMoved, AlignmentFrame frameToOriginal, AlignmentFrame newFrame, DevicePosition devicePosition)
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            LogError.logger.Info("DataBeingMoved: " + listOfFeaturesToBeMoved.ToString2(",") + ", FrameName" + newFrame.DisplayName
                    + ", DevicePositionName: " + devicePosition.DisplayName);
            try
            {

                foreach (var featureName in listOfFeaturesToBeMoved)
                {
                    if (PointFeatureContainer.IsDataPresent(featureName))
                    {
                        APIFeatureBase feature = PointFeatureContainer.GetData(featureName);
                        if (feature.AlignmentFrameName == newFrame.DisplayName)
                        {
                            LogError.logger.Warn("Point Feature " + feature.DisplayName + " already in the frame. " + "feature.AlignmentFrameName: " + feature.AlignmentFrameName + ", newFrame.DisplayName: " + newFrame.DisplayName);
                            continue;
                        }
                        feature.ConvertToFrame(frameToOriginal);
                        feature.ConvertToFrame(newFrame);
                        // The feature is looked up again by name to set its frame name, so the
                        // change lands on the stored entry.
                        PointFeatureContainer.GetData(featureName).AlignmentFrameName = newFrame.DisplayName;
                        VisualizeUtilities.ApplyMatrixToFeatureItem(feature,
                            devicePosition.GetActiveFrame().GetTransformationMatrixTranspose(),
                            false, true);
                        UpdatePointsProjectFile(featureName);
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

        /// <summary>
        /// Moves each listed point cloud found in PointCloudContainer through frameToOriginal and
        /// then newFrame. It then applies the active frame matrix to the cloud's display segment.
        /// Unlike features, there is no already-in-frame check, so each listed cloud is converted
        /// on every call.
        /// </summary>
        private MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode MovePointCloudToFrame(List<string> listOfPointCloudsToBeMoved, AlignmentFrame frameToOriginal, AlignmentFrame newFrame, DevicePosition devicePosition)
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;

            LogError.logger.Info("DataBeingMoved: " + listOfPointCloudsToBeMoved.ToString2(",") + ", FrameName" + newFrame.DisplayName
                    + ", DevicePositionName: " + devicePosition.DisplayName);

            try
            {
                foreach (string pointCloudName in listOfPointCloudsToBeMoved)
                {
                    if (PointCloudContainer.IsDataPresent(pointCloudName))
                    {
                        APIPointClouds pointCloud = PointCloudContainer.GetData(pointCloudName);
                        pointCloud.UpdatePointCloudsToFrame(frameToOriginal);
                        pointCloud.UpdatePointCloudsToFrame(newFrame);
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.POINT_CLOUD, pointCloudName,
                            devicePosition.GetActiveFrame().GetTransformationMatrixTranspose());
                        // The append-save runs on its own started task that this loop does not
                        // wait for. The task is stored in ThreadPoolForPointsSave under its Id.
                        var saveTask = new Task(() =>
                        {
                            AppendPointCloudSavedFile(pointCloudName);
                        });
                        saveTask.Start();
                        ThreadPoolForPointsSave.Add(saveTask.Id, saveTask);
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

        /// <summary>
        /// Moves generated paths belonging to this device position. A path tied to another position
        /// is skipped with a warning. Each remaining path goes through two point updates and two
        /// display matrices: first with newFrame, which the caller sets to the inverted old frame,
        /// and then with the position's active frame. The path's project file is saved after that.
        /// </summary>
        private MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode MoveGeneratedPathToFrame(List<string> listOfPathsToBeMoved, AlignmentFrame frameToOriginal, AlignmentFrame newFrame, DevicePosition devicePosition)
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Info("DataBeingMoved: " + listOfPathsToBeMoved.ToString2(",") + ", FrameName: " + newFrame.DisplayName + ", frameToOriginal: "
                    + frameToOriginal.DisplayName);
                foreach (var pathName in listOfPathsToBeMoved)
                {
                    if (LadarPathContainer.IsDataPresent(pathName))
                    {
                        GeneratedPath path = LadarPathContainer.GetData(pathName);
                        if (path.DevicePositionName != devicePosition.DisplayName)
                        {
                            LogError.logger.Warn("Path Name: " + path.DisplayName + ". Alignment Frame mismatch: path.DevicePositionName: "
                                + path.DevicePositionName + ", newFrame.DisplayName: " + devicePosition.DisplayName);
                            continue;
                        }
                        // The frame name is compared with the literal "Identity". A path in that
                        // frame skips the first point update and only logs.
                        if(LadarPathContainer.GetData(pathName).AlignmentFrameName != "Identity")
                        {
                            LadarPathContainer.GetData(pathName).UpdatePointsToFrame(newFrame, frameToOriginal, true);
                        }
                        else
                        {
                            LogError.logger.Info("Path: " + LadarPathContainer.GetData(pathName).DisplayName + "Is is identity");
                        }
                        // This display matrix is taken from newFrame, the inverted old frame. The
                        // second matrix below replaces it with the position's active frame.
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, pathName,
                            newFrame.GetTransformationMatrixTranspose(), false, false);
                        // For the second update, the source frame is newFrame unless the path is
                        // in "Identity", in which case AlignmentFrame.Identity is used.
                        if (LadarPathContainer.GetData(pathName).AlignmentFrameName != "Identity")
                        {
                            LadarPathContainer.GetData(pathName).UpdatePointsToFrame(
                            devicePosition.GetActiveFrame(), newFrame);
                        }
                        else
                        {
                            LadarPathContainer.GetData(pathName).UpdatePointsToFrame(
                            devicePosition.GetActiveFrame(), AlignmentFrame.Identity);
                        }
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, pathName,
                            devicePosition.GetActiveFrame().GetTransformationMatrixTranspose(), false, false);
                        UpdatePathsProjectFile(pathName);

                        LogError.logger.Debug("Autosave Directory : "+AutoSaveDirectory);

                    }
                }
                LogError.logger.Info("DataBeingMoved: " + listOfPathsToBeMoved.ToString2(",") + ", FrameName" + newFrame.DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnValue;
        }

        /// <summary>
        /// Recalculates every relationship in RelationshipContainer, whether or not it touches the
        /// moved data, and reapplies each one's visibility to its display segment. It is called
        /// once per frame switch, after all data types.
        /// </summary>
        MPError.ErrorCode MoveRelationshipsToFrame()
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                foreach (var relationship in RelationshipContainer.GetAllData())
                {
                    ReCalculateRelationShip(relationship.DisplayName);

                    VisualizeUtilities.ShowOrHideRelationshipSegments(new List<HoopsSegmentKeyIdentifier>() { relationship.HoopsSegmentKeyIdentifier }, new List<string>() { relationship.DisplayName }, relationship.IsVisible);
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
        /// Mesh counterpart of MovePointCloudToFrame. Each listed mesh found in MeshDataContainer
        /// is converted through frameToOriginal and then newFrame, and the active frame matrix is
        /// applied to its MESH segment. There is no already-in-frame check.
        /// </summary>
        MPError.ErrorCode MoveMeshDataToFrame(List<string> listOfMeshDataToBeMoved, AlignmentFrame frameToOriginal, AlignmentFrame newFrame, DevicePosition devicePosition)
        {
            var returnValue = MPError.ErrorCode.MP_TASK_FAILED;

            LogError.logger.Info("DataBeingMoved: " + listOfMeshDataToBeMoved.ToString2(",") + ", FrameName" + newFrame.DisplayName
                    + ", DevicePositionName: " + devicePosition.DisplayName);

            try
            {
                foreach (string meshName in listOfMeshDataToBeMoved)
                {
                    if (MeshDataContainer.IsDataPresent(meshName))
                    {
                        MeshData mesh = MeshDataContainer.GetData(meshName);
                        mesh.UpdateDataToFrame(frameToOriginal);
                        mesh.UpdateDataToFrame(newFrame);
                        VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.MESH, meshName,
                            devicePosition.GetActiveFrame().GetTransformationMatrixTranspose());
                        // The append-save runs on its own started task, registered in the same
                        // ThreadPoolForPointsSave collection used for point clouds and keyed by
                        // task Id.
                        var saveTask = new Task(() =>
                        {
                            AppendMeshDataSavedFile(meshName);
                        });
                        saveTask.Start();
                        ThreadPoolForPointsSave.Add(saveTask.Id, saveTask);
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


    }
}
