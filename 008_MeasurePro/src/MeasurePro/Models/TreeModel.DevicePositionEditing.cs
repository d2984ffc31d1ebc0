/*
 * Edits the device positions that instruments are placed at, and the alignment frames inside them:
 * creating a new position when an instrument moves, switching an instrument to an existing
 * position, deleting, renaming, showing or hiding, and choosing the active position. Every method
 * works on the shared DevicePositionsContainer and InstrumentsContainer, then repeats the change
 * in the Hoops scene, whose segments are keyed by frame or instrument name, in the tree view and
 * in saved details. Each public method catches and logs exceptions and reports an
 * MPError.ErrorCode. Deleting a position hands activity to the first remaining name in the
 * instrument's DevicePositionNames through SetDevicePositionActive, which clears the active flag
 * on the instrument's other positions.
 */
using API;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using RobotInterface;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using Globals = API.Globals;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Creates a new device position for the instrument and makes it the instrument's active
        /// position and alignment source. The order matters: the position must exist in
        /// DevicePositionsContainer before its ActiveFrameName is read, and the CAD is moved only
        /// after the instrument points at it. MP_TASK_SUCCESS is returned only when every step
        /// completes; otherwise the "Move Instrument" command is reported as failed.
        /// </summary>
        public MPError.ErrorCode MoveDevicePosition(string instrumentName)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The name starts as the instrument name and is passed by ref, so every later line
                // uses whatever value the variable holds after AddDevicePosition returns.
                string _newDevicePositionName = instrumentName;
                AddDevicePosition(ref _newDevicePositionName, instrumentName);
                GetInstrument(instrumentName).ActiveDevicePositionName = _newDevicePositionName;
                GetInstrument(instrumentName).DevicePositionNames.Add(_newDevicePositionName);
                // The alignment frame is read from the container by the new name, so this step
                // depends on AddDevicePosition having stored the position first.
                GetInstrument(instrumentName).AlignmentFrameName = DevicePositionsContainer.GetData(_newDevicePositionName).ActiveFrameName;
                // Registers the instrument as measured data of the new position, under the
                // INSTRUMENTS type.
                UpdateMeasuredDataInDevicePositions(Globals.DataEditOperations.Add, Globals.MPDataType.INSTRUMENTS, _newDevicePositionName, instrumentName);

                // Moving Instrument CAD
                if (!MainWindowM.SimulationModeON)
                {
                    // In simulation mode the CAD is left in place. Otherwise it is placed using
                    // the transposed matrices of the model's active frame and of the instrument's
                    // own coordinate frame.
                    Hoops.VisualizeUtilities.ApplyAlignmentAndCoordToInstrument(instrumentName, GetActiveFrameInActiveDevicePosition().GetTransformationMatrixTranspose(), GetInstrument(instrumentName).CoordinateFrame.GetTransformationMatrixTranspose(), false);
                }

                // Details are saved before the command is reported finished, and the instrument
                // name is passed to the successful command.
                SaveInstrumentDetails(instrumentName);
                CommandManager.MeasureProCommandManager.CommandFinished("Move Instrument", new object[] { instrumentName }, true);
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                // Steps completed before the exception stay in effect, and err stays
                // MP_TASK_FAILED.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Move Instrument", false);
            }

            return err;
        }
        /// <summary>
        /// Same sequence as the single-argument overload, with two differences: the CAD is moved
        /// with the active frame of this instrument's own active position, and curr_elements is
        /// handed on after the instrument details are saved.
        /// </summary>
        public MPError.ErrorCode MoveDevicePosition(string instrumentName, double[] curr_elements)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                string _newDevicePositionName = instrumentName;
                AddDevicePosition(ref _newDevicePositionName, instrumentName);
                GetInstrument(instrumentName).ActiveDevicePositionName = _newDevicePositionName;
                GetInstrument(instrumentName).DevicePositionNames.Add(_newDevicePositionName);
                GetInstrument(instrumentName).AlignmentFrameName = DevicePositionsContainer.GetData(_newDevicePositionName).ActiveFrameName;
                UpdateMeasuredDataInDevicePositions(Globals.DataEditOperations.Add, Globals.MPDataType.INSTRUMENTS, _newDevicePositionName, instrumentName);

                // Moving Instrument CAD
                if (!MainWindowM.SimulationModeON)
                {
                    // Unlike the other overload, this applies a single matrix to the INSTRUMENTS
                    // segment of this instrument and does not combine it with the instrument's
                    // coordinate frame.
                    Hoops.VisualizeUtilities.ApplyMatrixToItem(Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS, instrumentName, GetActiveDevicePosition(instrumentName).GetActiveFrame().GetTransformationMatrixTranspose(), false, true);
                }

                SaveInstrumentDetails(instrumentName);
                // Runs after the save and before the command is reported finished, so the new
                // position and the saved details are already in place when curr_elements is
                // processed.
                AddDevicePositionOrFrameWithInstrumentCADMoveWithoutMovingCAD(instrumentName, curr_elements);
                CommandManager.MeasureProCommandManager.CommandFinished("Move Instrument", new object[] { instrumentName }, true);
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Move Instrument", false);
            }
            return err;
        }

        /// <summary>
        /// Switches an instrument to an existing device position and realigns it to that position's
        /// active frame, updating the model, the CAD and the saved details. An unknown position
        /// name is only logged.
        /// </summary>
        MPError.ErrorCode MoveDevicePositionWithFrame(string instrumentName, string devicePositionName)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The null check comes first, so a missing container falls through to the "Not
                // found" log instead of throwing.
                if (DevicePositionsContainer != null && DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    var inst = InstrumentsContainer.GetData(instrumentName);
                    var devPosition = DevicePositionsContainer.GetData(devicePositionName);

                    // A ComboLTLD instrument is a wrapper holding several instruments keyed by
                    // display name, so it takes its own path.
                    if (inst.InstrumentType == Globals.InstrumentType.ComboLTLD)
                    {
                        // The cast goes through object because the declared type of inst is not
                        // the wrapper type.
                        Instruments.InstrumentWrapper wrapper = (Instruments.InstrumentWrapper)(object)inst;
                        inst.ActiveDevicePositionName = devicePositionName;
                        inst.AlignmentFrameName = devPosition.GetActiveFrame().DisplayName;
                        // Every instrument in the wrapper gets the new alignment frame, but only
                        // the parent entry gets its CAD moved and its details saved. Example: keys
                        // "P" (parent) and "C" both get the frame name, and only "P" is realigned
                        // and saved.
                        foreach(var displayName in wrapper.Instrument.Keys)
                        {
                            if (displayName != wrapper.parentDisplayName)
                                wrapper.Instrument[displayName].AlignmentFrameName = devPosition.GetActiveFrame().DisplayName;
                            else
                            {
                                wrapper.Instrument[displayName].AlignmentFrameName = devPosition.GetActiveFrame().DisplayName;

                                // Updating CAD Model
                                Hoops.VisualizeUtilities.ApplyAlignmentAndCoordToInstrument(displayName, devPosition.GetActiveFrame().GetTransformationMatrixTranspose(), inst.CoordinateFrame.GetTransformationMatrixTranspose(), false);
                                SaveInstrumentDetails(displayName);
                            }
                        }
                    }
                    else
                    {
                        // Single instruments are updated through the container here and again
                        // through GetInstrument below, with the same frame name.
                        InstrumentsContainer.GetData(instrumentName).AlignmentFrameName = devPosition.GetActiveFrame().DisplayName;

                        // Updating CAD Model
                        Hoops.VisualizeUtilities.ApplyAlignmentAndCoordToInstrument(instrumentName, devPosition.GetActiveFrame().GetTransformationMatrixTranspose(), inst.CoordinateFrame.GetTransformationMatrixTranspose(), false);

                        // The active position is recorded after the CAD has been realigned. This
                        // path has no simulation-mode check.
                        GetInstrument(instrumentName).ActiveDevicePositionName = devicePositionName;
                        GetInstrument(instrumentName).AlignmentFrameName = devPosition.GetActiveFrame().DisplayName;

                        SaveInstrumentDetails(instrumentName);

                        // Only the non-combo path logs the new active position and frame.
                        LogError.logger.Info("New Active Device Position: " + devicePositionName + ", Active Frame Name: " + devPosition.GetActiveFrame().DisplayName);
                    }
                }
                else
                {
                    LogError.logger.Error("Device Position: " + devicePositionName + " Not found.");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return err;
        }
        /// <summary>
        /// Sets IsVisible to shorOrHide on every frame named in names, in every device position,
        /// then shows or hides the matching Hoops segments. A name that a position does not contain
        /// is skipped for that position. An empty or missing container returns
        /// MP_PROJECT_NOT_ENOUGH_DATA.
        /// </summary>
        public MPError.ErrorCode ShowOrHidesDevicePositionFrames(bool shorOrHide, List<string> names)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                foreach (var dvPosition in DevicePositionsContainer.GetAllData())
                {
                    // Null entries in the container are skipped, not treated as errors.
                    if (dvPosition != null)
                    {
                        foreach (var frame in names)
                        {
                            if (dvPosition.FramesInThisPosition.ContainsKey(frame))
                            {
                                dvPosition.FramesInThisPosition[frame].IsVisible = shorOrHide;
                            }
                        }
                    }
                    
                }
                // The scene call gets the full names list, including names that matched no frame
                // in any position.
                Hoops.VisualizeUtilities.ShowOrHideAlignmentFrameSegments(names, shorOrHide);
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }

        /// <summary>
        /// Deletes one frame from a position. The position is first asked which frame would become
        /// active after the deletion; when that answer is null or empty, nothing is deleted and
        /// MP_TASK_FAILED is returned.
        /// </summary>
        public MPError.ErrorCode DeleteDevicePositionFrames(string devicePositionName, string names)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                var dvPosition = DevicePositionsContainer.GetData(devicePositionName);
                string newActiveFrameName = dvPosition.GetNextActiveFrameNameIfDeleted(names);
                LogError.logger.Info("Frame Being Deleted: " + names + ", New active Frame"+ newActiveFrameName);
                if (!string.IsNullOrEmpty(newActiveFrameName))
                {
                    // The active frame is switched before the deletion, so the frame being removed
                    // is no longer the active one when DeleteFrame runs. If the returned name
                    // equals the current ActiveFrameName, the switch is skipped.
                    if (string.Compare(dvPosition.ActiveFrameName, newActiveFrameName) != 0)
                    {
                        SetFrameActiveinDevicePosition(devicePositionName, newActiveFrameName);
                        TreeViewModel.SetAlignmentFrameActive(newActiveFrameName);
                    }
                    // The frame is removed from the model, then the Hoops segment with the same
                    // name is deleted.
                    err = dvPosition.DeleteFrame(names);
                    Hoops.VisualizeUtilities.DeleteSegments(new List<string> { names }, Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME);
                    LogError.logger.Info("Frame Deleted: " + names + ". Device Position Details:  " + DevicePositionsContainer.GetData(devicePositionName).AllToString(","));
                    err = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }

        /// <summary>
        /// Deletes a whole device position. It refuses, with a message box, when the position is
        /// its instrument's last one or still holds measured data. Otherwise it removes the
        /// position, activates a remaining position, deletes the frame segments, relinks the
        /// instrument, saves the tree and removes the auto-save project file.
        /// </summary>
        public MPError.ErrorCode DeleteDevicePosition(string devicePositionName) 
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                var dvPosition = DevicePositionsContainer.GetData(devicePositionName);
                // A count below 2 means this is the instrument's only position. Example:
                // DevicePositionNames = ["DP1"] gives count 1, so the delete is refused.
                if (GetInstrument(dvPosition.InstrumentName).DevicePositionNames.Count < 2)
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCannotDeleteAllDevicePositions, Properties.Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "DeleteDevicePosition", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Cannot Delete All Device Positions", Globals.StatusBarMessage.Failed, 15000);
                    return err;
                }

                // The names of the measured data still in the position are listed in the message,
                // and nothing is changed.
                if (dvPosition.GetTotalNumberOfMeasuredData(out List<string> dataNames) > 0)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, dataNames.ToString2(",") + "\n" + Properties.Resources.PopUpMeasuredDataPartOfDPDelete, Properties.Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "DeleteDevicePosition", true);
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    return err;
                }
                // The frame names are copied before the position is removed, because they are
                // needed afterwards to delete the Hoops segments.
                var names = new List<string>(dvPosition.FramesInThisPosition.Keys);
                DevicePositionsContainer.Remove(devicePositionName);
                // The removed name is taken out of the instrument's DevicePositionNames first, so
                // First() returns one of the remaining positions.
                GetInstrument(dvPosition.InstrumentName).DevicePositionNames.Remove(devicePositionName);
                var newDPName = GetInstrument(dvPosition.InstrumentName).DevicePositionNames.First();
                // The replacement position is made active in the model and in the tree view.
                SetDevicePositionActive(newDPName);
                TreeViewModel.SetDevicePositionActive(newDPName);
                Hoops.VisualizeUtilities.DeleteSegments(names, Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME);

                // Runs after the replacement position is active and receives both the removed and
                // the replacement names.
                DeleteDevicePositionLinkedInThisInstruement(dvPosition.InstrumentName, devicePositionName, newDPName);
                err = MPError.ErrorCode.MP_TASK_SUCCESS;

                // The save runs after err is set to success, so an exception here turns the result
                // into MP_THREW_EXCEPTION even though the position has already been removed.
                SaveTreeDetails();

                //delete device position project file from auto save folder
                DeleteDevicePositionProjectFile(devicePositionName, AutoSaveDirectory);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }
        /// <summary>
        /// This method will delete the device position node from model, optionally without checking the conditions for deleting all device positions.
        /// A device position that still holds measured data is not deleted.
        /// </summary>
        /// <param name="devicePositionName"></param>
        /// <param name="ignoreDeleteAllDPCheck"></param>
        /// <returns></returns>
        public MPError.ErrorCode DeleteDevicePositionNode(string devicePositionName, bool ignoreDeleteAllDPCheck = false)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                var dvPosition = DevicePositionsContainer.GetData(devicePositionName);

                // A position with no instrument name is refused whatever ignoreDeleteAllDPCheck
                // says, because the instrument list it would be removed from cannot be found.
                if (!string.IsNullOrEmpty(dvPosition.InstrumentName))
                {
                    // With ignoreDeleteAllDPCheck true, an instrument's last position can be
                    // deleted. Example: ["DP1"] with the flag set leaves an empty list, so no
                    // position becomes active and no relinking is done.
                    if (GetInstrument(dvPosition.InstrumentName).DevicePositionNames.Count < 2 && !ignoreDeleteAllDPCheck)
                    {
                        err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCannotDeleteAllDevicePositions, Properties.Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "DeleteDevicePositionNode", false);
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Cannot Delete All Device Positions", Globals.StatusBarMessage.Failed, 15000);
                        return err;
                    }
                }
                else
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpCannotDeleteAllDevicePositions, Properties.Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "DeleteDevicePositionNode", false);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Cannot Delete All Device Positions", Globals.StatusBarMessage.Failed, 15000);
                    return err;
                }

                if (dvPosition.GetTotalNumberOfMeasuredData(out List<string> dataNames) > 0)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, dataNames.ToString2(",") + "\n" + Properties.Resources.PopUpMeasuredDataPartOfDPDelete, Properties.Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "DeleteDevicePositionNode", false);
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    return err;
                }
                // Frame names are copied before the removal, for the segment deletion below.
                var names = new List<string>(dvPosition.FramesInThisPosition.Keys);
                DevicePositionsContainer.Remove(devicePositionName);

                // As in DeleteDevicePosition, the name is dropped from the instrument's list
                // first, so the next active position is chosen only from the positions that
                // remain.
                GetInstrument(dvPosition.InstrumentName).DevicePositionNames.Remove(devicePositionName);

                // Stays empty when the instrument has no positions left, and the checks below then
                // skip activation and relinking.
                var newDPName = string.Empty;
                if (GetInstrument(dvPosition.InstrumentName).DevicePositionNames.Count > 0)
                {
                    newDPName = GetInstrument(dvPosition.InstrumentName).DevicePositionNames.First();
                    SetDevicePositionActive(newDPName);
                    TreeViewModel.SetDevicePositionActive(newDPName);
                }

                Hoops.VisualizeUtilities.DeleteSegments(names, Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME);

                if (!string.IsNullOrEmpty(newDPName))
                {
                    DeleteDevicePositionLinkedInThisInstruement(dvPosition.InstrumentName, devicePositionName, newDPName);
                }

                // Unlike DeleteDevicePosition, this also removes the tree view node.
                DeleteTreeviewNode(devicePositionName);
                SaveTreeDetails();

                DeleteDevicePositionProjectFile(devicePositionName, AutoSaveDirectory);
                // Success is set only after the auto-save file is deleted, so a failure in any
                // earlier step yields MP_THREW_EXCEPTION.
                err = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }


        /// <summary>
        /// Renames an alignment frame in the first device position that contains oldFramenName,
        /// then renames it in reports and in the Hoops ALIGNMENT_FRAME segment. The loop stops at
        /// that first match. If no position contains the name, MP_TASK_FAILED is returned.
        /// </summary>
        public MPError.ErrorCode RenameDevicePositionFrames(string oldFramenName, string newDFrameName)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                foreach (var dvPosition in DevicePositionsContainer.GetAllData())
                {
                    if (dvPosition.FramesInThisPosition.ContainsKey(oldFramenName))
                    {
                        dvPosition.RenameAlignmentFrame(oldFramenName, newDFrameName);
                        RenameItemInReports(typeof(Globals.AlignmentFrame), oldFramenName, newDFrameName);
                        Hoops.VisualizeUtilities.RenameHoopsSegment(Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME, oldFramenName, newDFrameName);
                        err = MPError.ErrorCode.MP_TASK_SUCCESS;
                        break;
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }

        /// <summary>
        /// This method will rename the device position from the treeview data model
        /// </summary>
        /// <param name="oldDevicePositionName"></param>
        /// <param name="newDevicePositionName"></param>
        /// <returns></returns>
        public MPError.ErrorCode RenameDevicePosition(string oldDevicePositionName, string newDevicePositionName)
        {
            // Renames a device position's container key, keeps its DisplayName equal to the new
            // key, saves the tree, and renames the Hoops segment stored under the ALIGNMENT_FRAME
            // identifier with the old name.
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                DevicePositionsContainer.Rename(oldDevicePositionName, newDevicePositionName);
                // The entry is fetched by the new name because Rename has already replaced the
                // key.
                DevicePositionsContainer.GetData(newDevicePositionName).DisplayName = newDevicePositionName;
                SaveTreeDetails();
                Hoops.VisualizeUtilities.RenameHoopsSegment(Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME, oldDevicePositionName, newDevicePositionName);

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }

        /// <summary>
        /// Deletes several frames at once. DeleteFrame returns a pair: the frame to make active
        /// next and the names actually deleted.
        /// </summary>
        public MPError.ErrorCode DeleteDevicePositionFrames(string devicePositionName, List<string> names)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Error(err.ToEnumString());
                    return err;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                (string, List<string>) tuple = DevicePositionsContainer.GetData(devicePositionName).DeleteFrame(names);
                // Success is reported only when a next active frame name comes back. That frame is
                // activated in both the model and the tree view.
                if (!string.IsNullOrEmpty(tuple.Item1))
                {
                    SetFrameActiveinDevicePosition(devicePositionName, tuple.Item1);
                    TreeViewModel.SetAlignmentFrameActive(tuple.Item1);
                    err = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                // The segments of the deleted names are removed even when no new active frame was
                // returned.
                Hoops.VisualizeUtilities.DeleteSegments(tuple.Item2, Globals.HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME);
                LogError.logger.Info("Frame Deleted: " + tuple.Item2.ToString2(",") + ". Device Position Details:  " + DevicePositionsContainer.GetData(devicePositionName).AllToString(","));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }



        /// <summary>
        /// Marks one device position active and clears the flag on its instrument's other
        /// positions. Example: an instrument with ["DP1","DP2","DP3"] activated at "DP2" ends with
        /// DP2 active, and DP1 and DP3 inactive and saved. The chosen position's active frame is
        /// then re-applied.
        /// </summary>
        public MPError.ErrorCode SetDevicePositionActive(string devicePositionName)
        {
            var err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    err = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Warn(err.ToEnumString());
                    return err;
                }

                // An unknown name leaves err as MP_TASK_FAILED and logs nothing.
                if (DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    DevicePositionsContainer.GetData(devicePositionName).IsThisDeviceActive = true;
                    // When the instrument is missing, only the chosen position's flag changes; its
                    // siblings keep their flags.
                    if (InstrumentsContainer.IsDataPresent(DevicePositionsContainer.GetData(devicePositionName).InstrumentName))
                    {
                        GetInstrument(DevicePositionsContainer.GetData(devicePositionName).InstrumentName).ActiveDevicePositionName = devicePositionName;
                        foreach (string item in GetInstrument(DevicePositionsContainer.GetData(devicePositionName).InstrumentName).DevicePositionNames)
                        {
                            if (item != devicePositionName)
                            {
                                // Names in the instrument's list can be out of step with the
                                // container. A missing entry is logged and skipped instead of
                                // throwing.
                                if (DevicePositionsContainer.GetData(item) != null)
                                {
                                    DevicePositionsContainer.GetData(item).IsThisDeviceActive = false;
                                    SaveDevicePositionDetails(item);
                                }
                                else
                                {
                                    LogError.logger.Warn("NO DP Found By Name: "+item);
                                }
                            }
                        }
                    }
                    else
                    {
                        LogError.logger.Warn("NO Instrument Found");
                    }
                    // The active frame is re-applied even when the instrument was not found.
                    SetFrameActiveinDevicePosition(devicePositionName, DevicePositionsContainer.GetData(devicePositionName).ActiveFrameName);
                    err = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                err = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return err;
        }

        /// <summary>
        /// Looks up an alignment frame by name across the device positions and shows its details in
        /// a modal FrameDetails dialog on the UI thread. A name that is not found is logged and
        /// returns MP_PROJECT_NOT_ENOUGH_DATA.
        /// </summary>
        public MPError.ErrorCode DisplayAlignmentFrameDetails(string alignmentFrameName)
        {

            try
            {
                Globals.AlignmentFrame currentFrame = GetDevicePositionAlignmentFrame(alignmentFrameName);
                if (currentFrame != null)
                {
                    currentFrame.Copy();
                    // The dialog is created inside InvokeUIAction so that it runs through the UI
                    // action helper rather than directly on the calling thread.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        Dialogues.FrameDetails frameDetails = new Dialogues.FrameDetails(currentFrame);
                        frameDetails.ShowDialog();
                    });

                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    LogError.logger.Error("alignmentFrameName: " + alignmentFrameName + " Not Found");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

        }
    }
}
