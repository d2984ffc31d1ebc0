/*
 * Keeps the tree's collection of reports and connects it to the tree view, the report dialogs and
 * the files saved for each report. Reports live in ReportsContainer, keyed by an internal name;
 * ActiveReportInternalName picks the one that add-to-report calls fill by default. Creating,
 * deleting and renaming a report changes the container first, then the per-report file and the
 * tree file through SaveReportDetails and SaveTreeDetails. The add methods take points, features,
 * relationships and frames from the tree's containers, convert them to the active coordinate frame
 * where needed, and append them to the chosen report. Windows and tree-view changes go through
 * MeasureProUtilities.InvokeUIAction. Each method catches its own exceptions, logs them and
 * reports failure through its return value.
 */
using API; 
using API.Globals;
using log4net;
using log4net.Util;
using MeasurePro.Dialogues;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Microsoft.Office.Interop.Word;
using Microsoft.Win32;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using RobotInterface;
using ScottPlot;
using ScottPlot.Plottables;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO; // File, Directory, FileStream, FileAccess, FileShare
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Management;
using System.Runtime.Remoting.Messaging;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Ribbon;
using System.Windows.Threading;
using System.Windows.Media.Media3D;
using System.Windows.Documents;
namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Common API Functions

        /*
         * Action: Returns LADAR handle that matches the name passed else returns null
         * InputName > searches and returns null if no active handle is found
         * InputName == null or "" > Active handle or null
         */
        public LADARHandle GetLADARFromName(string instrumentName)
        {
            // Stays null unless a LADAR instrument is found, so any failed lookup, and any
            // exception caught below, gives a null result.
            LADARHandle retLADARLT = null;
            try
            {
                // A null or empty name means "use the active LADAR": the active instrument is cast
                // with as, so an active instrument of another type also yields null.
                if (string.IsNullOrEmpty(instrumentName))
                {
                    retLADARLT = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                    instrumentName = retLADARLT.DisplayName;
                }
                else
                {
                    // A named instrument is either a LADAR itself or a combo whose wrapped
                    // instruments are searched; any other instrument type leaves the result null.
                    Models.Instruments.Instrument instrument = GetInstrument(instrumentName);
                    if (instrument.InstrumentType == InstrumentType.LADAR)
                    {
                        retLADARLT = instrument as LADARHandle;
                    }
                    else if (instrument.InstrumentType == InstrumentType.ComboLTLD)
                    {
                        // if Combo is created using LT and tracker among all device in Combo whichever is LADAR true is extracted
                        foreach (KeyValuePair<string, MeasurePro.Models.Instruments.Instrument> instKVP in (instrument as MeasurePro.Models.Instruments.InstrumentWrapper).Instrument)
                        {
                            // The loop has no break, so if a combo holds more than one LADAR, the
                            // one enumerated last is returned.
                            if (instKVP.Value.InstrumentType == InstrumentType.LADAR)
                            {
                                retLADARLT = instKVP.Value as LADARHandle;
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged rather than rethrown, so callers only ever see null on
                // failure.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retLADARLT;
        }

        #endregion

        #region Public Members
        /// <summary>
        /// Registers a report under a caller-chosen internal name without touching the tree view,
        /// then saves the report file and the tree file. Returns 0 on success and -1 if anything
        /// throws.
        /// </summary>
        public int CreateNewReportWithoutAddingToTree(string internalName, bool isActive = true)
        {
            try
            {
                // The container is created on first use, so the first report made in a session can
                // come through here or through CreateNewReport.
                if (ReportsContainer == null)
                {
                    ReportsContainer = new DataContainer<ReportModel>();
                }

                // Each new report starts from a fresh ReportModel that holds the current global
                // default user details.
                ReportsContainer.Add(internalName, new ReportModel(internalName, ReportModel.GlobalReportUserDetails));

                // The active report is set before saving, so the saved tree details already carry
                // it when isActive is true.
                if (isActive)
                {
                    ActiveReportInternalName = internalName;
                }
                // The report file is written before the tree file, so the tree never lists a
                // report whose file was not attempted.
                SaveReportDetails(internalName);
                SaveTreeDetails();
                return 0;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Creates and Save Reports Item Data
        /// </summary>
        /// <param name="isActive"></param>
        /// <returns></returns>
        public string CreateNewReport(bool isActive = true)
        {
            // Returns the internal name given to the new report, or an empty string if an
            // exception occurred; callers such as AddItemsToReport check for that by looking the
            // name up in the container.
            string retName = "";
            try
            {
                if (ReportsContainer == null)
                {
                    ReportsContainer = new DataContainer<ReportModel>();
                }

                // The visible name comes from the localized resource; the tree view turns it into
                // the internal name returned below.
                string displayName = MeasurePro.Properties.Resources.Report; //'Report' string from language resource file
                // modify the UI thread to update the treeview.
                // The background thread cannot update the UI.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The tree view creates the node and hands back its internal name; that name
                    // then keys the ReportModel, so tree node and report share one name.
                    retName = TreeViewModel.AddReport(displayName, isActive);
                }, true);

                // retName is assigned inside the UI action and read here, after InvokeUIAction
                // returns.
                if (isActive)
                {
                    ActiveReportInternalName = retName;
                }

                // The model is added only after the tree node exists, which is the reverse of
                // CreateNewReportWithoutAddingToTree.
                ReportsContainer.Add(retName, new ReportModel(retName, ReportModel.GlobalReportUserDetails));
                SaveReportDetails(retName);


                // The tree file is saved last so it records the new report and, when requested,
                // the new active name.
                SaveTreeDetails();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return retName;
        }

        /// <summary>
        /// Returns null both for an unknown name and when no container exists yet, so callers
        /// cannot tell these cases apart.
        /// </summary>
        public ReportModel GetReport(string reportName)
        {
            try
            {
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(reportName))
                {
                    return null;
                }

                return ReportsContainer.GetData(reportName);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        public List<string> GetReportNames()
        {
            try
            {
                // When ReportsContainer has not been created yet, reading Keys throws; the catch
                // then logs it and the method returns an empty list.
                return ReportsContainer.Keys.ToList();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return new List<string>();
        }

        /// <summary>
        /// Removes the named reports and their saved files but leaves their tree-view nodes;
        /// DeleteReportAndNodes also removes the nodes.
        /// </summary>
        public MPError.ErrorCode DeleteReport(List<string> internalNames)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_SUCCESS;

            try
            {
                // With no reports at all, the active name is cleared so later add calls do not
                // target a report that no longer exists.
                if (ReportsContainer == null || ReportsContainer.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports found ");
                    ActiveReportInternalName = "";  // no report indicates active name needs to be cleared
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // A null or empty list is rejected before the loop; names that are not found are
                // only skipped with a warning further down.
                if (internalNames == null || internalNames.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Input is empty");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + internalNames.ToString2(","));

                foreach (string name in internalNames)
                {
                    if (!ReportsContainer.IsDataPresent(name))
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports to delete by name" + name);
                        continue;
                    }

                    // Container entry first, then the file on disk; for example, deleting
                    // ["Report1", "Missing"] removes Report1 and its file, logs a warning for
                    // Missing and still returns success.
                    ReportsContainer.Remove(name);
                    DeleteReportProjectFile(name);
                }
                // The tree file is saved once, after every name has been handled, rather than once
                // per report.
                SaveTreeDetails();

                return returnError;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Same removal as DeleteReport, followed by removal of each name's tree-view node.
        /// </summary>
        public MPError.ErrorCode DeleteReportAndNodes(List<string> internalNames)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_SUCCESS;

            try
            {
                if (ReportsContainer == null || ReportsContainer.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports found ");
                    ActiveReportInternalName = "";  // no report indicates active name needs to be cleared
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (internalNames == null || internalNames.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Input is empty");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + internalNames.ToString2(","));

                // The first pass removes every report model and file before any node is removed.
                foreach (string name in internalNames)
                {
                    if (!ReportsContainer.IsDataPresent(name))
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports to delete by name" + name);
                        continue;
                    }

                    ReportsContainer.Remove(name);
                    DeleteReportProjectFile(name);
                } 
                // The second pass walks the full input list, including names the first pass
                // skipped, and passes each one to DeleteTreeviewNode.
                foreach (string name in internalNames)
                {
                    // The first node that cannot be deleted returns MP_TASK_FAILED at once; the
                    // remaining nodes are left and SaveTreeDetails is not reached, although the
                    // report data removed above stays removed.
                    if (!DeleteTreeviewNode(name))
                    {
                        return MPError.ErrorCode.MP_TASK_FAILED;
                    }
                }

                SaveTreeDetails();

                return returnError;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Renames in this order: the model, its container key, the tree file, then the saved
        /// report file; the new display name becomes the new key.
        /// </summary>
        public MPError.ErrorCode RenameReport(string newDisplayName, string oldName)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(oldName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports to delete by name" + oldName);
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // The model is renamed before its key changes because the lookup below still needs
                // oldName.
                ReportsContainer.GetData(oldName).RenameReport(newDisplayName);
                ReportsContainer.Rename(oldName, newDisplayName);

                // The tree file is saved before the report file is renamed; if renaming the file
                // throws, the saved tree already uses the new name and the method returns
                // MP_TASK_FAILED.
                SaveTreeDetails(); // notify rename
                RenameReportSavedFile(oldName, newDisplayName);
                returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnError;
        }

        /// <summary>
        /// Changes only the in-memory active name; nothing is written to disk here.
        /// </summary>
        public MPError.ErrorCode SetActiveReport(string internalName)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // An empty or missing container clears the active name and returns
                // MP_PROJECT_NOT_ENOUGH_DATA.
                if (ReportsContainer == null || ReportsContainer.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports found ");
                    ActiveReportInternalName = "";  // no report indicates active name needs to be cleared
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // An unknown name leaves the current active report unchanged and returns
                // MP_INPUTS_INVALID_PARAMETER.
                if (!ReportsContainer.IsDataPresent(internalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Report found " + internalName);
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                ActiveReportInternalName = internalName;
                returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnError;
        }

        /// <summary>
        /// Success only means the controls-template window was requested on the UI thread without
        /// an exception reaching this method.
        /// </summary>
        public MPError.ErrorCode EditReportControlTemplate()
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ReportViewModel.OpenControlsTemplateWindow();
                });

                returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnError;
        }
        
        /// <summary>
        /// Opens the dialog for the global default details, with no report display name, so edits
        /// apply to the defaults that later new reports copy.
        /// </summary>
        public void EditDefaultReportDetails()
        {
            try
            {
                ReportDetails details = new ReportDetails(ReportModel.GlobalReportUserDetails, reportDisplayName: null, false);
                details.Show();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns MP_PROJECT_NOT_ENOUGH_DATA for an unknown report; otherwise it opens that
        /// report's details dialog on the UI thread.
        /// </summary>
        public MPError.ErrorCode EditReportDetails(string internalName)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ReportsContainer.GetData(internalName).OpenDetailsDialog(false);
                });

                returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnError;
        }

        /// <summary>
        /// Opens the report statistics window; exceptions are logged and not passed on.
        /// </summary>
        public void OpenReportStatAnalysis()
        {
            try
            {
                ReportStatisticsViewModel.OpenReportStatisticsWindow();
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Passes the rename of one tree item, identified by its type and old name, to every
        /// report, and saves each one.
        /// </summary>
        public void RenameItemInReports(System.Type itemType, string oldName, string newName)
        {
            try
            {
                // Every report is visited whether or not it contains the item; if the container is
                // null, the loop throws and the catch logs it.
                foreach (ReportModel report in ReportsContainer.Values)
                {
                    report.RenameReportItem(itemType, oldName, newName);
                    // The report is saved under its DisplayName here, while the other save calls
                    // in this file pass an internal name.
                    SaveReportDetails(report.DisplayName);
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Adds selected tree items, grouped by node type, to a report; every item is converted to
        /// the active coordinate frame first. Returns 0 on success and -1 on empty input or an
        /// exception.
        /// </summary>
        public int AddAllTreeDataToReport(Dictionary<NodeType, List<string>> data, bool useActiveReport = true)
        {
            try
            {
                string retReportInternalName = ActiveReportInternalName;
                bool createdNewReport = false;
                // The active report is used only if useActiveReport is set and the active name
                // still exists in the container; otherwise a new report is created and made
                // active.
                if (!useActiveReport || string.IsNullOrEmpty(retReportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(retReportInternalName))
                {
                    retReportInternalName = CreateNewReport();
                    createdNewReport = true;
                }

                // This check runs after the target report is chosen, so a call with empty data can
                // still have created a new report before returning -1.
                if (data == null || data.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("one of the input is null");
                    return -1;
                }

                // The active coordinate frame goes in first, and the fourth argument tells the
                // report whether it was just created.
                ReportsContainer.GetData(retReportInternalName).AppendToReport(new List<IReportable>() { ActiveCoordinateFrame }, true, true, createdNewReport);
               
                // Next comes the active frame of the active device position, so both frames come
                // before any of the listed items.
                ReportsContainer.GetData(retReportInternalName).AppendToReport(new List<IReportable>() { GetActiveFrameInActiveDevicePosition() }, true, true, false);

                foreach (KeyValuePair<NodeType, List<string>> kvp in data)
                {
                    List<string> names = kvp.Value;
                    List<IReportable> reportItems = new List<IReportable>();
                    bool reportItemsValidFlag = false;
                    // Each supported node type reads a different container; a node type with no
                    // case leaves reportItems empty and adds nothing.
                    switch (kvp.Key)
                    {
                        case NodeType.PointsLeafNode:
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                            // continue here moves on to the next node type in the dictionary,
                            // because the switch sits inside the foreach.
                            if (PointFeatureContainer == null)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("features_ container is null");
                                continue;
                            }
                            // Names missing from the container are skipped one by one, so for
                            // ["P1", "P2"] with only P1 present, one converted point is appended.
                            foreach (string name in names)
                            {
                                if (!PointFeatureContainer.IsDataPresent(name))
                                {
                                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("points container " + name + " not found");
                                    continue;
                                }

                                // The stored point is not appended as is: the copy appended is the
                                // result of ConvertToCoordNew with the active frame.
                                APIFeatureBase newFeature = PointFeatureContainer.GetData(name).ConvertToCoordNew(ActiveCoordinateFrame);
                                reportItems.Add(newFeature);
                                reportItemsValidFlag = true;
                            }
                            break;
                        case NodeType.FeaturesLeafNode:
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                            if (FeatureContainer == null)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("features_ container is null");
                                continue;
                            }
                            foreach (string name in names)
                            {
                                if (!FeatureContainer.IsDataPresent(name))
                                {
                                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("features_ container " + name + " not found");
                                    continue;
                                }

                                APIFeatureBase newFeature = FeatureContainer.GetData(name).ConvertToCoordNew(ActiveCoordinateFrame);
                                reportItems.Add(newFeature);
                                reportItemsValidFlag = true;
                            }
                            break;
                        case NodeType.RelationshipsLeafNode:
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                            if (RelationshipContainer == null)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("relationshipContainer is null");
                                continue;
                            }
                            foreach (string name in names)
                            {
                                if (!RelationshipContainer.IsDataPresent(name))
                                {
                                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("relationshipContainer " + name + " not found");
                                    continue;
                                }

                                // Relationships are converted through
                                // ConvertRelationshipToActiveCoordNew rather than a method on the
                                // relationship itself.
                                RelationshipDetails newRelationship = ConvertRelationshipToActiveCoordNew(RelationshipContainer.GetData(name));
                                reportItems.Add(newRelationship);
                                reportItemsValidFlag = true;
                            }
                            break;
                    }
                    // Each node type's items are appended and saved as one batch, and only when at
                    // least one name resolved, so a group with no matches neither appends nor
                    // saves.
                    if (reportItemsValidFlag)
                    {
                        ReportsContainer.GetData(retReportInternalName).AppendToReport(reportItems, true, true);
                        SaveReportDetails(retReportInternalName);
                    }
                }
                return 0;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Appends caller-built items to the active report or to a new one; openReport is passed to
        /// AppendToReport. Returns 0 on success, -1 otherwise.
        /// </summary>
        public int AddItemsToReport(List<IReportable> reportItems, bool useActiveReport = true, bool openReport = true)
        {
            try
            {
                string retReportInternalName = ActiveReportInternalName;
                bool createdNewReport = false;
                // A new report is created when the active one is not requested or no longer
                // exists.
                if (!useActiveReport || string.IsNullOrEmpty(retReportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(retReportInternalName))
                {
                    retReportInternalName = CreateNewReport();
                    createdNewReport = true;
                }

                // This second check catches the case where CreateNewReport failed and returned an
                // empty name.
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(retReportInternalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports available");
                    return -1;
                }

                // The report is saved right after the append, so the added items are written to
                // its file.
                ReportsContainer.GetData(retReportInternalName).AppendToReport(reportItems, true, openReport, createdNewReport);
                SaveReportDetails(retReportInternalName);

                return 0;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Appends named alignment frames taken from one device position to a report, choosing the
        /// report in the same way as AddItemsToReport.
        /// </summary>
        public MPError.ErrorCode AddAlignmentFrameDetailsToReport(string devicePositionName, List<string> frameNames, bool useActiveReport = true)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // frameNames is used here before any null check; a null list throws, and the catch
                // returns MP_TASK_FAILED.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + frameNames.ToString2(","));
                string retReportInternalName = ActiveReportInternalName;
                bool createdNewReport = false;
                if (!useActiveReport || string.IsNullOrEmpty(retReportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(retReportInternalName))
                {
                    retReportInternalName = CreateNewReport();
                    createdNewReport = true;
                }

                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(retReportInternalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // Frames are gathered in the order of frameNames, and each is looked up in the
                // named device position.
                List<API.Globals.AlignmentFrame> frames = new List<AlignmentFrame>();
                foreach (string name in frameNames)
                {
                    frames.Add(DevicePositionsContainer.GetData(devicePositionName).GetFrame(name));
                }

                ReportsContainer.GetData(retReportInternalName).AppendToReport(frames.Cast<IReportable>().ToList(), true, true, createdNewReport);
                SaveReportDetails(retReportInternalName);

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnError;
        }

        /// <summary>
        /// Appends named coordinate frames from CoordinateFramesContainer to the chosen report; any
        /// exception returns MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode AddCoordinateFramesToReport(List<string> frameNames, bool useActiveReport = true)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Input Details: Names: " + frameNames.ToString2(","));
                string retReportInternalName = ActiveReportInternalName;
                bool createdNewReport = false;
                if (!useActiveReport || string.IsNullOrEmpty(retReportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(retReportInternalName))
                {
                    retReportInternalName = CreateNewReport();
                    createdNewReport = true;
                }

                // Frames are fetched in the order of frameNames and cast to IReportable below so
                // they can go through AppendToReport.
                List<API.Globals.CoordinateFrame> frames = new List<API.Globals.CoordinateFrame>();
                foreach (string name in frameNames)
                {
                    frames.Add(CoordinateFramesContainer.GetData(name));
                }

                ReportsContainer.GetData(retReportInternalName).AppendToReport(frames.Cast<IReportable>().ToList(), true, true, createdNewReport);
                SaveReportDetails(retReportInternalName);

                returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return returnError;
        }

        /// <summary>
        /// Opens the report's own window on the UI thread; unknown names return
        /// MP_PROJECT_NOT_ENOUGH_DATA.
        /// </summary>
        public MPError.ErrorCode ShowReportDialog(string internalName)
        {
            MPError.ErrorCode returnError = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ReportsContainer.GetData(internalName).OpenReportDialog();
                });

                returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnError;
        }

        /// <summary>
        /// Writes the report's current state to its file when its window closes.
        /// </summary>
        public void ReportClosedAction(string internalName)
        {
            try
            {
                SaveReportDetails(internalName);
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Handles the result of a details dialog: a non-null setDefaultSaveOrCancel applies the
        /// edited details, while null may delete a report that is still empty.
        /// </summary>
        public void ReportDetailsClosedAction(ReportUserDetails reportDetails, bool? setDefaultSaveOrCancel, string internalName)
        {
            try
            {
                // An internal name that is given but no longer in the container ends the call
                // without applying anything.
                if (internalName != null)
                {
                    if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                    {
                        return;
                    }
                }
                // Any non-null value applies the details; true also makes them the global
                // defaults, while false applies them only to the named report.
                if (setDefaultSaveOrCancel != null)
                {
                    // A null internal name means the defaults themselves were edited, so only
                    // GlobalReportUserDetails is replaced and no report file is saved.
                    if (internalName == null)
                    {
                        ReportModel.GlobalReportUserDetails = reportDetails;
                    }
                    else
                    {
                        ReportsContainer.GetData(internalName).ReportUserDetails = reportDetails;
                        // For example, passing true with "Report2" sets Report2's details, copies
                        // them to the defaults and saves Report2's file.
                        if ((bool)setDefaultSaveOrCancel)
                        {
                            ReportModel.GlobalReportUserDetails = reportDetails;
                        }
                        ReportClosedAction(internalName);
                    }
                }
                else if (internalName != null && ReportsContainer.GetData(internalName).ReportObjectsList.Count == 0)
                {
                    // When the value is null and the report holds no objects, the report, its file
                    // and its tree node are all removed; a report with content is kept.
                    DeleteReport(new List<string>() { internalName });
                    TreeViewModel.DeleteNode(internalName);
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Fetches the current tree version of a report object by its name, chosen by the object's
        /// runtime type; features and relationships come back converted to the active frame.
        /// Returns null when nothing matches.
        /// </summary>
        public IAPIDataType GetReportObjectUpdated(string name, IAPIDataType obj)
        {
            try
            {
                // The branches are tested in order, and each one requires the name to exist; if a
                // type matches but the name is missing, the later branches are still tried.
                if (obj is API.Globals.PointFeature && PointFeatureContainer.IsDataPresent(name))
                {
                    return PointFeatureContainer.GetData(name).ConvertToCoordNew(ActiveCoordinateFrame);
                }
                else if (obj is API.Globals.APIFeatureBase && FeatureContainer.IsDataPresent(name))
                {
                    return FeatureContainer.GetData(name).ConvertToCoordNew(ActiveCoordinateFrame);
                }
                else if (obj is API.Globals.RelationshipDetails && RelationshipContainer.IsDataPresent(name))
                {
                    return ConvertRelationshipToActiveCoordNew(RelationshipContainer.GetData(name));
                }
                else if (obj is API.Globals.AlignmentFrame)
                {
                    // Alignment frames are found through the device position stored on the object,
                    // and that position must contain a frame with the given name.
                    AlignmentFrame objToConvert = (AlignmentFrame)obj;
                    if (DevicePositionsContainer.IsDataPresent(objToConvert.DevicePositionName) && DevicePositionsContainer.GetData(objToConvert.DevicePositionName).GetFrame(name) != null)
                    {
                        return DevicePositionsContainer.GetData(objToConvert.DevicePositionName).GetFrame(name);
                    }
                }
                else if (obj is API.Globals.CoordinateFrame)
                {
                    // Coordinate frames are returned as stored, with no conversion to the active
                    // frame.
                    return CoordinateFramesContainer.GetData(name);
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Returns 0 after SaveToPDF is called and -1 for an unknown report or an exception; the
        /// empty string is the argument passed on to SaveToPDF.
        /// </summary>
        public int SaveReportAsPDF(string internalName)
        {
            try
            {
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports available");
                    return -1;
                }

                ReportsContainer.GetData(internalName).SaveToPDF("");
                return 0;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }
        /// <summary>
        /// Same pattern as SaveReportAsPDF, but null is passed to SaveToExcel instead of an empty
        /// string.
        /// </summary>
        public int SaveReportAsExcel(string internalName)
        {
            try
            {
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No Reports available");
                    return -1;
                }

                ReportsContainer.GetData(internalName).SaveToExcel(null);
                return 0;
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }
        #endregion
    }
}
