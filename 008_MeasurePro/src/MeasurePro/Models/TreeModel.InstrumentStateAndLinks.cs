/*
 * Keeps the instruments in InstrumentsContainer consistent with device positions, tree nodes,
 * visualizer segments and saved project details. After a project is retained, each instrument
 * whose SupportingInstrumentType is All gets a new device position and its alignment frame, and
 * ComboLTLD wrappers pass these down to their inner instruments. Other methods read names, counts,
 * active flags and connection IP addresses from the container. They move, reload or delete CAD
 * through the Hoops VisualizeUtilities, and record instrument segments as links on the linear
 * rail's simulation so the link is saved with the rail's details. Every method catches all
 * exceptions, logs the message and stack trace, and returns a failure value (null, false, 0, a
 * partial count or an ErrorCode) instead of throwing.
 */
using API.Globals;
using HPS;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using ErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        //TreeView Related operations

        /// <summary>
        /// Update Instruments With Device Position After Parsing Project Xml
        /// </summary>
        public void UpdateInstrumentsWithDevicePositionAfterRetention()
        {
            // The whole loop sits in one try block, so an exception on any instrument also skips
            // the remaining instruments, the startup device position and the final
            // SaveTreeDetails.
            try
            {
                foreach (Instrument obj in InstrumentsContainer.GetAllData())
                {
                    InstrumentType insType = (obj).InstrumentType;
                    string devicePositionName = "";
                    LogError.logger.Info("InstrumentType: " + insType + ", SupportingInstrumentType: " + obj.SupportingInstrumentType);

                    // Only instruments of supporting type All get their device positions rebuilt
                    // here; every other instrument keeps its parsed device position data and is
                    // only saved.
                    if (obj.SupportingInstrumentType == SupportingInstrumentType.All)
                    {
                        // Clearing first means the instrument lists exactly one device position
                        // after this block, the one created below, whatever names were parsed from
                        // the project.
                        obj.DevicePositionNames.Clear();
                        devicePositionName = "Device Position";
                        // The name is passed by ref, so the lines below use whatever value
                        // AddDevicePosition leaves in devicePositionName, which need not be the
                        // literal assigned above.
                        AddDevicePosition(ref devicePositionName, obj.DisplayName);

                        // Specify changes
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.INSTRUMENTS, devicePositionName, obj.DisplayName);

                        obj.ActiveDevicePositionName = devicePositionName;
                        // This relies on the device position just added being found under the name
                        // returned by AddDevicePosition; the instrument takes that position's
                        // active frame as its alignment frame.
                        obj.AlignmentFrameName = DevicePositionsContainer.GetData(devicePositionName).ActiveFrameName;
                        obj.DevicePositionNames.Add(devicePositionName);

                        // A ComboLTLD wrapper holds its inner instruments in a dictionary, and
                        // each inner instrument is given the same device position and frame so
                        // that the wrapper and its parts agree.
                        if (obj.InstrumentType == InstrumentType.ComboLTLD)
                        {
                            foreach (var actualInstrument in (obj as InstrumentWrapper).Instrument)
                            {
                                actualInstrument.Value.DevicePositionNames.Clear();
                                actualInstrument.Value.ActiveDevicePositionName = devicePositionName;
                                actualInstrument.Value.AlignmentFrameName = DevicePositionsContainer.GetData(devicePositionName).ActiveFrameName;
                                actualInstrument.Value.DevicePositionNames.Add(devicePositionName);
                            }
                        }
                    }

                    if (obj != null)
                        SaveInstrumentDetails(obj.DisplayName);
                }

                // If the loop created no device position, for example because the container was
                // empty or no instrument had type All, the startup device position is added
                // instead.
                if (DevicePositionsContainer.Count == 0)
                {
                    AddDevicePositionOnStartUp();
                }

                // The tree is saved once, after all instrument details have been saved.
                SaveTreeDetails();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Get Number Of Instruments With Device Position
        /// </summary>
        /// <returns> Number Of Instruments With Device Position </returns>
        private int GetNumberOfInstrumentsWithDevicePositions()
        {
            // Counts top-level instruments whose ActiveDevicePositionName is not null or empty, so
            // a ComboLTLD wrapper counts once and its inner instruments are not counted. For
            // example, three instruments where one has an empty name give 2.
            int nnumberInstrumentsWithDevicePositions = 0;

            try
            {
                // A null or empty container returns 0 with a warning instead of throwing while
                // enumerating.
                if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Instruments Added.");
                    return nnumberInstrumentsWithDevicePositions;
                }

                foreach (var obj in InstrumentsContainer.GetAllData())
                {
                    if (!string.IsNullOrEmpty(obj.ActiveDevicePositionName))
                    {
                        nnumberInstrumentsWithDevicePositions++;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // If enumeration throws partway, the count reached so far is returned rather than 0.
            return nnumberInstrumentsWithDevicePositions;
        }

        /// <summary>
        /// Get All Names of instrument added to MeasurePro
        /// </summary>
        /// <returns> List of instrument names </returns>
        public List<string> GetAllInstrumentNames()
        {
            // A null result means the lookup threw, which callers can tell apart from an empty
            // list.
            try
            {
                return GetAllInstrumentNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return null;
        }

        /// <summary>
        /// Get All supporting instrument names added to MeasurePro
        /// </summary>
        public List<string> GetAllSupportInstrumentNames()
        {
            try
            {
                // Same contract as GetAllInstrumentNames: the tree view result, or null after a
                // logged exception.
                return GetAllSupportInstrumentNamesFromTreeview();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }


        /// <summary>
        /// Get All Connected instrument names added to MeasurePro of the mentioned type
        /// </summary>
        /// <param name="Type"> Specify the instrument type whose name need this is to be get</param>
        /// <returns>  List of instrument names  </returns>
        public List<string> GetAllInstrumentNames(InstrumentType type)
        {
            try
            {
                // Only the type filter differs from the parameterless overload; null again signals
                // an exception.
                return GetAllInstrumentNamesFromTreeview(type);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Get All Connected supporting instrument names added to MeasurePro of the mentioned type
        /// </summary>
        /// <param name="Type"> Specify the supporting instrument type whose name need this is to be get</param>
        /// <returns>  List of instrument names  </returns>
        public List<string> GetAllSupportInstrumentNames(SupportingInstrumentType type)
        {
            try
            {
                // The SupportingInstrumentType argument selects the
                // GetAllInstrumentNamesFromTreeview overload that takes that enum, not
                // GetAllSupportInstrumentNamesFromTreeview.
                return GetAllInstrumentNamesFromTreeview(type);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }




        /// <summary>
        /// Add device with frame or frame with instrument CAD Move
        /// </summary>
        /// <param name="instrumentCADName"> Instrument Name</param>
        /// <param name="transformationMatrix"> Transformation Matrix</param>
        public void AddDevicePositionOrFrameWithInstrumentCADMove(string instrumentCADName, double[] transformationMatrix)
        {
            try
            {
                // An unknown instrument name returns without logging and without changing any
                // device position.
                if (!InstrumentsContainer.IsDataPresent(instrumentCADName))
                {
                    return;
                }

                // The new frame goes into the device position the instrument currently has active.
                string devicePositionName = InstrumentsContainer.GetData(instrumentCADName).ActiveDevicePositionName;

                // This is to prepare the project file with the respective data required for seriallization.
                AddFrameToDevicePosition(transformationMatrix, new AlignmentInfo("Frame", false, true, true, true), devicePositionName);
                // The move runs after the frame is added, so the device position is moved with a
                // frame that already holds the new matrix.
                MoveDevicePositionWithFrame(instrumentCADName, devicePositionName);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Add device with frame or frame with instrument CAD Move but without moving Instrument CAD
        /// </summary>
        /// <param name="instrumentCADName"> Instrument Name</param>
        /// <param name="transformationMatrix"> Transformation Matrix</param>
        public void AddDevicePositionOrFrameWithInstrumentCADMoveWithoutMovingCAD(string instrumentCADName, double[] transformationMatrix)
        {
            try
            {
                if (!InstrumentsContainer.IsDataPresent(instrumentCADName))
                {
                    return;
                }

                // This differs from AddDevicePositionOrFrameWithInstrumentCADMove only in the
                // second AlignmentInfo flag (false here) and in calling
                // AddFrameToDevicePositionWithoutMovingData with the instrument name instead of
                // moving the device position.
                string devicePositionName = InstrumentsContainer.GetData(instrumentCADName).ActiveDevicePositionName;

                // This is to prepare the project file with the respective data required for seriallization.
                AddFrameToDevicePositionWithoutMovingData(transformationMatrix, instrumentCADName, new AlignmentInfo("Frame", false, false, true, true), devicePositionName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Move The Instrument CAD
        /// </summary>
        /// <param name="hoopsSegmentKeyIdentifier"> Instrument Or Supporting Instrument</param>
        /// <param name="cadName"> Cad Name </param>
        /// <param name="curr_matrix"> Transformation Matrix </param>
        /// <returns> ErrorCode </returns>
        public ErrorCode MoveInstrumentCAD(HoopsSegmentKeyIdentifier hoopsSegmentKeyIdentifier, string cadName, MatrixKit curr_matrix)
        {
            // Defaults to MP_TASK_FAILED, so if MoveCAD throws the caller gets MP_TASK_FAILED and
            // not MP_THREW_EXCEPTION.
            ErrorCode status = ErrorCode.MP_TASK_FAILED;
            try
            {
                status = MeasurePro.Hoops.VisualizeUtilities.MoveCAD(hoopsSegmentKeyIdentifier, cadName, curr_matrix, null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Reset RPP+ Changes CAD
        /// </summary>
        /// <param name="instrument"> Instrument </param>
        /// <param name="laserTrackerType"> LaserTrackerType </param>
        public void RefreshRadianProPlusCADinVisualizer(Instrument instrument, LaserTrackerType laserTrackerType)
        {
            try
            {
                List<string> instrumentList = new List<string>();
                // For plain instruments the display name is both the segment deleted and the name
                // used for the new import; a ComboLTLD wrapper switches it to "ComboTracker"
                // below.
                string deleteSegmentName = instrument.DisplayName;
                if (instrument.InstrumentType == InstrumentType.ComboLTLD)
                {
                    // The wrapper is fetched from the container by display name. If that lookup is
                    // not an InstrumentWrapper, instrumentList stays empty and no segment is
                    // deleted.
                    var instWrapper = InstrumentsContainer.GetData(instrument.DisplayName) as InstrumentWrapper;
                    if (instWrapper != null)
                    {
                        foreach (var kvp in instWrapper.Instrument)
                        {
                            // Only inner entries whose key contains "ComboTracker" are deleted, so
                            // the other inner instruments of the combo keep their CAD.
                            if (kvp.Key.Contains("ComboTracker"))
                            {
                                instrumentList.Add(kvp.Key);
                                deleteSegmentName = "ComboTracker";
                            }
                        }
                    }
                }
                else
                {
                    instrumentList.Add(instrument.DisplayName);
                }
                // Deletion happens before the file check below, so a missing CAD file leaves the
                // instrument with no model in the visualizer.
                MeasurePro.Hoops.VisualizeUtilities.DeleteSegments(instrumentList, HoopsSegmentKeyIdentifier.INSTRUMENTS, false);

                string fullPath = string.Empty;
                // Any other laser tracker type leaves fullPath empty, and File.Exists then returns
                // false, so the method logs a warning and returns after the deletion.
                if (laserTrackerType == LaserTrackerType.RadianPlus)
                {
                    fullPath = Constants.ExeLocation + Constants.RADIAN_PLUS_CAD;
                }
                else if (laserTrackerType == LaserTrackerType.RadianPro)
                {
                    fullPath = Constants.ExeLocation + Constants.RADIAN_PRO_CAD;
                }

                if (!File.Exists(fullPath))
                {
                    LogError.logger.Warn("Could Not Find The CAD. Path: " + fullPath);
                    return;
                }

                string InsFileExt = GetFileExtension(fullPath);
                // The new model is placed with the active device position's frame named by the
                // instrument's AlignmentFrameName and the instrument's CoordinateFrame. It is
                // imported as type LaserTracker even for a combo.
                MeasurePro.Hoops.VisualizeUtilities.ImportCadForInstrumentHSF(fullPath, deleteSegmentName, InstrumentType.LaserTracker, DevicePositionsContainer.GetData(instrument.ActiveDevicePositionName).GetFrame(instrument.AlignmentFrameName), instrument.CoordinateFrame);
                // The view is refit so the reloaded model is visible.
                MeasurePro.Hoops.VisualizeUtilities.FitView();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Gracefully Release All Instruments At ApplicationExit
        /// </summary>
        public void DisconnectAllConnectedInstruments()
        {
            try
            {
                // Each entry's IsDeviceConnected is checked again, and a failed disconnect is only
                // logged so the loop goes on to the next instrument; an exception, though, ends
                // the loop.
                foreach (var instrument in GetAllConnectedInstrument())
                {
                    if (instrument != null)
                    {
                        if (instrument.IsDeviceConnected)
                        {
                            ErrorCode status = instrument.DisconnectDevice();
                            if (status == ErrorCode.MP_TASK_SUCCESS)
                            {
                                LogError.logger.Info("Disconnected: " + instrument);
                            }
                            else
                            {
                                LogError.logger.Warn("Disconnect of " + instrument + " Failed due to " + status.ToString());
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Check For IP Conflict
        /// </summary>
        public ErrorCode CheckForIPConflict(InstrumentType type)
        {
            // The result stays MP_TASK_SUCCESS unless a conflict, an empty container or an
            // exception changes it.
            ErrorCode errorCode = ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Instruments Added.");
                    errorCode = ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    return errorCode;
                }

                // With fewer than two instruments of this type no two can share an address, so
                // success is returned early. An empty container is handled above and returns a
                // distinct code.
                if (GetAllInstruments(type).Count < 2)
                {
                    LogError.logger.Info("Only One Instrument Of Type " + type + " Found. No IP Conflict.");
                    return errorCode;
                }

                // Addresses are collected in container order. If a connected instrument with
                // address X comes before a disconnected one with X, the check in the loop catches
                // it; if the disconnected one comes first, it is only caught by the check after
                // the loop.
                List<string> connectedIPs = new List<string>();
                List<string> disconnectedIPs = new List<string>();

                foreach (var instrument in InstrumentsContainer.GetAllData())
                {
                    if (instrument.InstrumentType == type)
                    {
                        if (instrument.IsDeviceConnected)
                        {
                            connectedIPs.Add(instrument.ConnectionIPAddress);
                        }
                        else if (connectedIPs.Contains(instrument.ConnectionIPAddress))
                        {
                            // A message box is shown before the code is returned, so this method
                            // has a UI side effect whenever it reports a conflict.
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseChangeIPAddressThisIPIsAlreadyConnected,
                                                                  Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "CheckForIPConflict");
                            errorCode = ErrorCode.MP_INSTRUMENT_IP_ALREADY_CONNECTED;
                            return errorCode;
                        }
                        else
                        {
                            disconnectedIPs.Add(instrument.ConnectionIPAddress);
                        }
                    }
                    else if (instrument.InstrumentType == InstrumentType.ComboLTLD)
                    {
                        // Inner instruments of a ComboLTLD wrapper that match the requested type
                        // go through the same connected and disconnected rules as top-level
                        // instruments.
                        foreach (var loaction in (instrument as InstrumentWrapper).Instrument.Values)
                        {
                            if (loaction.InstrumentType == type)
                            {
                                if (loaction.IsDeviceConnected)
                                {
                                    connectedIPs.Add(loaction.ConnectionIPAddress);
                                }
                                else if (connectedIPs.Contains(loaction.ConnectionIPAddress))
                                {
                                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseChangeIPAddressThisIPIsAlreadyConnected, 
                                                                          Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "CheckForIPConflict");
                                    errorCode = ErrorCode.MP_INSTRUMENT_IP_ALREADY_CONNECTED;
                                    return errorCode;
                                }
                                else
                                {
                                    disconnectedIPs.Add(loaction.ConnectionIPAddress);
                                }
                            }
                        }
                    }
                }

                // Catches a disconnected instrument listed before a connected one with the same
                // address, which the in-loop check cannot see yet.
                if (disconnectedIPs.Any(connectedIPs.Contains))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseChangeIPAddressThisIPIsAlreadyConnected,
                                                          Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "CheckForIPConflict");
                    errorCode = ErrorCode.MP_INSTRUMENT_IP_ALREADY_CONNECTED;
                    return errorCode;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: InstrumentType: " + type);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // An exception overrides any earlier result with MP_THREW_EXCEPTION.
                errorCode = ErrorCode.MP_THREW_EXCEPTION;
            }

            return errorCode;
        }

        /// <summary>
        /// Set an Instrument as Active
        /// </summary>
        /// <param name="instrumentName"> Instrument Name </param>
        /// <returns> Error Code</returns>
        public ErrorCode SetInstrumentActive(string instrumentName)
        {
            // Starts as failed, so success is only reported once the loop has finished.
            ErrorCode status = ErrorCode.MP_TASK_FAILED;
            try
            {
                // An empty or null container gives MP_PROJECT_NOT_ENOUGH_DATA, unlike
                // CheckForIPConflict which returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
                if (InstrumentsContainer == null || InstrumentsContainer.Count < 1)
                {
                    status = ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    LogError.logger.Warn(status.ToEnumString());
                    return status;
                }
                // The flags change only when the name is present. Every other top-level instrument
                // is cleared, and the named one is set active unless its type is
                // SupportingInstrument, in which case its flag is left as it was.
                if (InstrumentsContainer.IsDataPresent(instrumentName))
                {
                    foreach (var instrument in InstrumentsContainer.GetAllData())
                    {
                        if (instrument.DisplayName == instrumentName)
                        {
                            if (instrument.InstrumentType != InstrumentType.SupportingInstrument)
                            {
                                (InstrumentsContainer.GetData(instrument.DisplayName)).IsActiveInstrument = true;
                                LogError.logger.Info(instrument.DisplayName + " Set As Active.");
                            }
                        }
                        else
                        {
                            (InstrumentsContainer.GetData(instrument.DisplayName)).IsActiveInstrument = false;
                        }
                    }
                }
                else
                {
                    // A missing name is only logged, and the method still returns MP_TASK_SUCCESS
                    // with no flags changed.
                    LogError.logger.Warn(instrumentName + " Not Found To Set As Active.");
                }

                status = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                status = ErrorCode.MP_THREW_EXCEPTION;
            }
            return status;
        }

        /// <summary>
        /// Is this Instrument Added to Measure Pro Professional
        /// </summary>
        /// <param name="instrumentName"></param>
        /// <returns></returns>
        public bool IsThisInstrumentAdded(string instrumentName)
        {
            try
            {
                // If the container is null or the lookup throws, the catch returns false, the same
                // as "not added".
                return InstrumentsContainer.IsDataPresent(instrumentName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return false;
        }

        /// <summary>
        /// Delete Device Position Linked In This Instruement
        /// </summary>
        /// <param name="devicePositionName">Device Position Name</param>
        /// <param name="newActiveDPInThisInst"> New Active Device Position Name for the Instrument </param>
        public void DeleteDevicePositionLinkedInThisInstruement(string instrumentName, string devicePositionName, string newActiveDPInThisInst)
        {
            try
            {
                foreach (var inst in InstrumentsContainer.GetAllData())
                {
                    // Every instrument that lists this device position loses it and gets the new
                    // active name, not only the instrument named by instrumentName, which appears
                    // only in the log line.
                    if (inst.DevicePositionNames.Contains(devicePositionName))
                    {
                        inst.DevicePositionNames.Remove(devicePositionName);
                        inst.ActiveDevicePositionName = newActiveDPInThisInst;

                        LogError.logger.Info("Deleted " + devicePositionName + " from instrument " + instrumentName + ". New active dp is " + newActiveDPInThisInst);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public int GetNumberOfInstrumentsAdded()
        {
            try {
                // Returns 0 after an exception, the same value as an empty container.
                return InstrumentsContainer.Count;
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return 0;
        }

        /// <summary>
        /// Link Instrument To An Instrument
        /// </summary>
        /// <param name="instrumentNameBeingMoved"> Instrument Name Being Moved Ex: Rotary Table </param>
        /// <param name="instrumentName"> Instrument Name</param>
        /// <param name="linearRailOrRotaryTable"> Is the instrument Type a Rotary Table? </param>
        /// <returns> Error Code </returns>
        public ErrorCode LinkInstrumentToAnInstrument(string instrumentNameBeingMoved, string instrumentName, LinearRailOrRotaryTable linearRailOrRotaryTable)
        {
            // Reads the current modelling matrix of the moved instrument's segment under
            // INSTRUMENTS and stores it as a Rotary_Table link on the linear rail, keyed by
            // instrumentName.
            ErrorCode status = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Both Subsegment calls pass false as their second argument.
                SegmentKey newShellKey = MeasurePro.Views.ToolGrid.RootSegmentKey.Subsegment(HoopsSegmentKeyIdentifier.INSTRUMENTS.ToString(), false).Subsegment(instrumentNameBeingMoved, false);
                MatrixKit curr_matrix;
                newShellKey.ShowModellingMatrix(out curr_matrix);
                float[] floatMatrix;
                // The Hoops matrix elements are column-major and are converted to row-major before
                // building the AlignmentFrame.
                curr_matrix.ShowElements(out floatMatrix);

                // A project with no linear rail makes this null, so the next line throws and the
                // catch leaves the status as MP_TASK_FAILED.
                LinearRail linearRail = (GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail);

                // The indexer replaces an existing link so re-linking updates the stored matrix;
                // Dictionary.Add would throw on a duplicate key.
                if (linearRail.CreateSimulationInstrument.LinkedSegments.ContainsKey(instrumentName))
                {
                    linearRail.CreateSimulationInstrument.LinkedSegments[instrumentName] = new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, instrumentName, newShellKey, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(floatMatrix)));
                }
                else
                {
                    linearRail.CreateSimulationInstrument.LinkedSegments.Add(instrumentName, new LinkedObjects(LinearRailOrRotaryTable.Rotary_Table, instrumentName, newShellKey, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(floatMatrix))));
                }

                // The rail's details are saved so the new link is kept with the project.
                SaveInstrumentDetails((GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail).DisplayName);
                status = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Link Instrument To An Supporting Instrument
        /// </summary>
        /// <param name="instrumentNameBeingMoved"> Instrument Name Being Moved Ex: Rotary Table </param>
        /// <param name="instrumentName"> Instrument Name</param>
        /// <param name="supportingInstrumentType"> Instrument Type to which it is being linked </param>
        /// <returns> Error Code </returns>
        public ErrorCode LinkInstrumentToAnSupportingInstrument(string instrumentNameBeingMoved, string instrumentName, SupportingInstrumentType supportingInstrumentType = SupportingInstrumentType.LinearRail)
        {
            ErrorCode status = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only LinearRail links are supported; any other type returns its own error code
                // before any work is done.
                if (supportingInstrumentType != SupportingInstrumentType.LinearRail)
                    return ErrorCode.MP_INSTRUMENT_SIMULATION_UNSUPPORTED_SUPPORTINGINSTRUMENT;

                // An empty name for the moved instrument falls back to the active instrument's
                // display name.
                if (string.IsNullOrEmpty(instrumentNameBeingMoved))
                {
                    instrumentNameBeingMoved = GetActiveInstrument().DisplayName;
                }

                // An empty target name falls back to the instrument GetInstrument returns for the
                // supporting type.
                if (string.IsNullOrEmpty(instrumentName))
                {
                    instrumentName = GetInstrument(supportingInstrumentType).DisplayName;
                }

                (string linearFixtureName, SegmentKey linearFixtureKey) = MeasurePro.Hoops.VisualizeUtilities.TestMoveLDtoVLFixture(instrumentNameBeingMoved, instrumentName, out float[] floatMatrix);
                // TestMoveLDtoVLFixture returns the fixture segment name and key and, through
                // floatMatrix, its matrix. The matrix is applied to that segment under INSTRUMENTS
                // after conversion to doubles.
                MeasurePro.Hoops.VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.INSTRUMENTS, linearFixtureName, MeasureProUtilities.ConvertFloatArrayToDoubleArray(floatMatrix));

                LinearRail linearRail = (GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail);

                // The link is keyed by the fixture name and recorded as Linear_Rail, and an
                // existing key is overwritten.
                if (linearRail.CreateSimulationInstrument.LinkedSegments.ContainsKey(linearFixtureName))
                {
                    linearRail.CreateSimulationInstrument.LinkedSegments[linearFixtureName] = new LinkedObjects(LinearRailOrRotaryTable.Linear_Rail, linearFixtureName, linearFixtureKey, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(floatMatrix)));
                }
                else
                {
                    linearRail.CreateSimulationInstrument.LinkedSegments.Add(linearFixtureName, new LinkedObjects(LinearRailOrRotaryTable.Linear_Rail, linearFixtureName, linearFixtureKey, new AlignmentFrame(MeasureProUtilities.GetRowMajorFromColumnMajor(floatMatrix))));
                }

                // The moved instrument's device position is moved by the same matrix in row-major
                // order, and MoveDevicePosition's result becomes this method's return value.
                status = MoveDevicePosition(instrumentNameBeingMoved, MeasureProUtilities.GetRowMajorFromColumnMajor(floatMatrix));

                // The rail is saved even if MoveDevicePosition reported a failure.
                SaveInstrumentDetails(linearRail.DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Show Or Hide Supporting Instrument
        /// </summary>
        /// <param name="showOrHide"> true to show and false is to hide</param>
        /// <param name="names"> Names of the supporting instruments </param>
        /// <returns> Error Code </returns>
        public ErrorCode ShowOrHideSupportingInstrument(bool showOrHide, List<string> names)
        {
            ErrorCode status = ErrorCode.MP_TASK_FAILED;
            try
            {
                // ToString2 joins the names with commas for the log.
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                List<int> indices = new List<int>();
                List<string> instrumentNames = new List<string>();
                List<bool> cadList = new List<bool>();
                foreach (var name in names)
                {
                    // A name that is not an instrument is treated as a device position, and its
                    // frames are shown or hidden instead.
                    if (!InstrumentsContainer.IsDataPresent(name))
                    {
                        ShowOrHidesDevicePositionFrames(showOrHide, new List<string>(1) { name });
                        continue;
                    }

                    Instrument inst = InstrumentsContainer.GetData(name);
                    // Instruments of supporting type All are left out, so only supporting
                    // instruments reach the visualizer call.
                    if (inst != null && inst.SupportingInstrumentType != SupportingInstrumentType.All)
                    {
                        instrumentNames.Add(name);
                    }
                }

                // indices and cadList are passed empty.
                MeasurePro.Hoops.VisualizeUtilities.ShowOrHideSupportingInstrumentSegments(instrumentNames, showOrHide, indices, cadList);
                status = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return status;
        }

        /// <summary>
        /// Delete All Supporting Instruments In Visualizer And Tree
        /// </summary>
        /// <returns></returns>
        public ErrorCode DeleteAllSupportingInstrumentsAndNode(List<string> segment_names, bool UpdateProjectDirectory = true)
        {
            ErrorCode status = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The stopwatch times the whole deletion for the log line at the end.
                Stopwatch sw = Stopwatch.StartNew();

                LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

                var tempSegmentNames = segment_names.Select(x => x).ToList();

                List<string> cadNameList = new List<string>();

                foreach (string segment_name in segment_names)
                {
                    // Names not in the container are skipped without a log entry.
                    if (InstrumentsContainer.IsDataPresent(segment_name))
                    {
                        var inst = InstrumentsContainer.GetData(segment_name);
                        // Only entries of type SupportingInstrument are deleted; any other
                        // instrument is logged and skipped.
                        if (inst.InstrumentType != InstrumentType.SupportingInstrument)
                        {
                            LogError.logger.Info("Skipping Since Instrument type is: " + inst.InstrumentType + 
                                ", and SupportingInstrumentType: " + inst.SupportingInstrumentType);
                            continue;
                        }
                        // A connected supporting instrument is not deleted; the user gets a
                        // message box and the loop continues with the next name.
                        if (inst.IsDeviceConnected)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseDisconnectInstrument + ": " + segment_name + " " + Resources.AndTryAgain,
                                Resources.PopUpMeasureProInstrumentHandle, MessageBoxButton.OK, MessageBoxImage.Stop, false, "DeleteAllSupportingInstrumentsAndNode", false);
                            // Edge Case: We are Deleting All Supporting Instruments it should affect other instruments that are conntected to this instrument already assume ncoded target, Camera Stand
                            continue;
                        }

                        // Remove returns a value that is cast to ErrorCode. Only on success is the
                        // type dropped from the settings list, the tree saved and the instrument's
                        // project file deleted.
                        if ((ErrorCode)InstrumentsContainer.Remove(segment_name) != ErrorCode.MP_TASK_SUCCESS)
                        {
                            LogError.logger.Warn("Could not delete Instrument: " + segment_name);
                        }
                        else
                        {
                            if (inst.SupportingInstrumentType != SupportingInstrumentType.All)
                            {
                                // SupportingInstrumentsAdded is keyed by type, so removing one
                                // instrument removes its whole type from the settings.
                                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.SupportingInstrumentsAdded.Remove(inst.SupportingInstrumentType);
                            }
                            SaveTreeDetails();

                            DeleteInstrumentProjectFile(segment_name, "", false);
                        }

                        // The delete notification runs inside InvokeUIAction, and subscribers
                        // receive the name and its supporting type.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            DataModifiedTaskUpdateArgs dataModifiedTaskUpdateArgs = new DataModifiedTaskUpdateArgs(DataEditOperations.Delete, NodeType.InstrumentParentNode, segment_name, inst.SupportingInstrumentType);
                            DataModifiedTaskUpdateEvent?.Invoke(this, dataModifiedTaskUpdateArgs);
                        });

                        // The notification, the GUI update and the cadNameList entry run whether
                        // or not Remove succeeded.
                        MainWindowModel.UpdateInstrumentsGUI(inst.SupportingInstrumentType, false);

                        cadNameList.Add(segment_name);
                    }
                }
                // CAD segments are deleted in one batch after the loop, under
                // SUPPORTING_INSTRUMENTS.
                MeasurePro.Hoops.VisualizeUtilities.DeleteSegments(cadNameList, HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS);

                foreach (var name in cadNameList)
                {
                    // The first tree node that fails to delete returns MP_TASK_FAILED at once,
                    // leaving later nodes in place and skipping the timing log and garbage
                    // collection.
                    if (DeleteTreeviewNode(name) == false)
                    {
                        return ErrorCode.MP_TASK_FAILED;
                    }
                }
                
                
                sw.Stop();
                // The timing is logged at Warn level.
                LogError.logger.Warn("Delete all took " + sw.ElapsedMilliseconds + " ms");
                // A garbage collection is forced after the segments and nodes are gone.
                MeasureProUtilities.ForceGarbageCollector();

                return ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // status was never changed, so an exception returns MP_TASK_FAILED.
                return status;
            }
        }
    }
}
