/*
 * Scripting entry points for reports and for creating device positions on the tree model. Each
 * report method picks a target report: the active one when requested and still present, otherwise
 * a fresh one from CreateNewReport. It then resolves internal names against the point, feature and
 * relationship containers, converts each hit into the active coordinate frame, appends the
 * results, persists the report and tells MeasureProCommandManager how the command ended. Most
 * device-position methods first update the tree through MeasureProUtilities.InvokeUIAction, then
 * build an AlignmentFrame and DevicePosition, store it in DevicePositionsContainer, draw the frame
 * through Hoops.VisualizeUtilities and usually save. Exceptions are caught and logged with message
 * and stack trace, and are reported as an ErrorCode (or -1 for the HTML method) rather than
 * thrown.
 */
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows.Controls;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using System.Linq.Expressions;
using MeasurePro.Models.Instruments;
using MeasurePro.Hoops;
using System.Diagnostics;
using System.Windows.Threading;
using Unity;
using API.Globals;
using Unity.Lifetime;
using MathNet.Numerics.LinearAlgebra;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.CommandManager;

namespace MeasurePro.Models
{
    /// <summary>
    /// Class Containing Interfaces the Data and Businesslogic of treeview.
    /// </summary>
    public partial class TreeModel
    {
        #region Script Functions
        /// <summary>
        /// Merge Reports
        /// </summary>
        /// <param name="internalNames">report internal name list</param>
        /// <param name="newReportName">new report name</param>
        /// <param name="delete">delete existing reports?</param>
        /// <returns>True or false based on the result</returns>
        public ErrorCode MergeReports(List<string> internalNames, string newReportName, bool delete)
        {
            // Starts as failed so that any exception caught below returns MP_TASK_FAILED; only
            // reaching the end of the try switches it to success.
            var retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Validate
                if (ReportsContainer == null)
                {
                    LogError.logger.Warn("No Reports available");
                    // With no container there is nothing to merge from and nowhere to register the
                    // new report, so this returns a distinct not-enough-data code instead of the
                    // generic failure.
                    return ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                LogError.logger.Info($"Input Details: Names: {internalNames.ToString2(",")}");
                // The three lists gather the object tuples, HTML fragments and table panels of
                // every source report, in the order of internalNames. For names A then B, the
                // merged report holds all of A's entries followed by all of B's. AddRange copies
                // references, so the merged report shares these objects with its sources.
                List<(Dictionary<string, (IReportable, int Button)>, bool, bool)> ReportObjectsList = new List<(Dictionary<string, (IReportable, int Button)>, bool, bool)>();
                List<List<string>> ReportHtmlList = new List<List<string>>();
                List<StackPanel> ReportTableList = new List<StackPanel>();

                // Get Report object and html list
                foreach (var internalName in internalNames)
                {
                    // Each source report is looked up three times by the same name, and all three
                    // lists are read before any removal, so a report deleted below still
                    // contributes its content.
                    ReportObjectsList.AddRange(ReportsContainer.GetData(internalName).ReportObjectsList);
                    ReportHtmlList.AddRange(ReportsContainer.GetData(internalName).ReportHtmlList);
                    ReportTableList.AddRange(ReportsContainer.GetData(internalName).ReportTableList);
                    if (delete)
                    {
                        // Removal happens per name as the loop goes, so if a later name throws,
                        // the reports already handled are gone and no merged report is created.
                        ReportsContainer.Remove(internalName, false);
                    }
                }

                // Create new report
                CreateNewReportWithoutAddingToTree(newReportName, true);                
                // The new report is created without a tree entry and then fetched by
                // newReportName, so this relies on it being stored under that exact key; its three
                // lists are then replaced wholesale by the merged ones.
                ReportsContainer.GetData(newReportName).ReportHtmlList = ReportHtmlList;
                ReportsContainer.GetData(newReportName).ReportTableList = ReportTableList;
                ReportsContainer.GetData(newReportName).ReportObjectsList = ReportObjectsList;
                retCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }
        /// <summary>
        /// Get All Report Names
        /// </summary>
        /// <returns>Available Report Names List</returns>
        public List<string> GetAllReportNames()
        {
            // Report names come straight from GetAllReportNamesFromTreeview; no filtering or
            // ordering is applied here.
            return GetAllReportNamesFromTreeview();
        }
        /// <summary>
        /// Add Array Of Features To Current Report
        /// </summary>
        /// <param name="internalNames">features internal name to be added</param>
        /// <param name="useActiveReport">use current report?</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddSelectedFeaturesToReport(List<string> internalNames, bool useActiveReport)
        {
            try
            {
                // Validate
                string reportInternalName = ActiveReportInternalName;
                // Records whether the report was created by this call; it is passed to
                // AppendToReport as the last argument.
                bool isThisNewReport = false;
                // A fresh report is used when the caller opts out of the active one, there is no
                // active name, there is no container, or the active name is not in it. For
                // example, useActiveReport true with an active name that has since been removed
                // still yields a new report.
                if (!useActiveReport || string.IsNullOrEmpty(reportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(reportInternalName))
                {
                    // CreateNewReport returns the internal name under which the new report is
                    // registered, and that name is used for the rest of the call.
                    reportInternalName = CreateNewReport(true);
                    isThisNewReport = true;
                }

                List<IReportable> reportableList = new List<IReportable>();
                // Turns true on the first resolved name. If none resolve, nothing is appended and
                // the method reports failure, even though a new report may already have been
                // created above.
                bool isDataAdded = false;
                LogError.logger.Info($"Input Details: Names: {internalNames.ToString2(",")}");

                // Get feature and add
                foreach (var internalName in internalNames)
                {
                    // Names missing from the feature container are logged and skipped rather than
                    // failing the whole call, so ['F1','missing','F2'] appends F1 and F2.
                    if (FeatureContainer == null || !FeatureContainer.IsDataPresent(internalName))
                    {
                        LogError.logger.Warn($"feature container is null or {internalName} not found");
                        continue;
                    }

                    // Each feature converts itself into ActiveCoordinateFrame before being
                    // reported, so the report shows values in the frame that is active at the time
                    // of the call.
                    var feature = FeatureContainer.GetData(internalName).ConvertToCoordNew(ActiveCoordinateFrame);
                    reportableList.Add(feature);
                    isDataAdded = true;
                }

                if (isDataAdded)
                {
                    // All resolved features are appended in one call, in input order, and only
                    // then does SaveReportDetails persist the report.
                    ReportsContainer.GetData(reportInternalName).AppendToReport(reportableList, true, true, isThisNewReport);
                    SaveReportDetails(reportInternalName);
                    // On success the command manager receives the call's arguments as an object
                    // array; each failure path passes false instead.
                    MeasureProCommandManager.CommandFinished("Add Features to Report", new object[] { internalNames, useActiveReport });
                    return ErrorCode.MP_TASK_SUCCESS;
                }
                // Reached when no name resolved: the command is closed as failed and control falls
                // through to the failure return.
                MeasureProCommandManager.CommandFinished("Add Features to Report", false);

            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                // Exceptions also close the command, marked false, before falling through to the
                // failure return.
                MeasureProCommandManager.CommandFinished("Add Features to Report", false);
            }
            return ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Add Array Of Relationship To Current Report
        /// </summary>
        /// <param name="internalNames">relation internal name to be added to report</param>
        /// <param name="useActiveReport">use current report?</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddSelectedRelationshipToReport(List<string> internalNames, bool useActiveReport)
        {
            try
            {
                // Validate
                string reportInternalName = ActiveReportInternalName;
                // Same report choice as for features: the active report only when requested and
                // still present, otherwise a new one, flagged through isThisNewReport.
                bool isThisNewReport = false;
                if (!useActiveReport || string.IsNullOrEmpty(reportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(reportInternalName))
                {
                    reportInternalName = CreateNewReport(true);
                    isThisNewReport = true;
                }

                List<IReportable> reportableList = new List<IReportable>();
                bool isDataAdded = false;
                LogError.logger.Info($"Input Details: Names: {internalNames.ToString2(",")}");

                // Get feature and add
                foreach (var internalName in internalNames)
                {
                    // Unknown relationship names are logged and skipped; the call fails only if
                    // every name is skipped.
                    if (RelationshipContainer == null || !RelationshipContainer.IsDataPresent(internalName))
                    {
                        LogError.logger.Warn($"Relationship container is null or {internalName} not found");
                        continue;
                    }

                    // Relationships are converted by ConvertRelationshipToActiveCoordNew on this
                    // model, whereas features and points convert themselves with
                    // ConvertToCoordNew.
                    var relation = ConvertRelationshipToActiveCoordNew(RelationshipContainer.GetData(internalName));
                    reportableList.Add(relation);
                    isDataAdded = true;
                }

                if (isDataAdded)
                {
                    // Appended with the same flags as features, then persisted before the command
                    // is marked finished.
                    ReportsContainer.GetData(reportInternalName).AppendToReport(reportableList, true, true, isThisNewReport);
                    SaveReportDetails(reportInternalName);                    
                    // Each method passes its own command name, so feature, relationship and point
                    // additions are told apart by CommandFinished.
                    MeasureProCommandManager.CommandFinished("Add Relationships to Report", new object[] { internalNames, useActiveReport });
                    return ErrorCode.MP_TASK_SUCCESS;
                }
                MeasureProCommandManager.CommandFinished("Add Relationships to Report", false);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                MeasureProCommandManager.CommandFinished("Add Relationships to Report", false);
            }
            return ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Add Array Of Point Features To Current Report
        /// </summary>
        /// <param name="internalNames">point feature internal names to be added to report</param>
        /// <param name="useActiveReport">use current report?</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddSelectedPointFeaturesToReport(List<string> internalNames, bool useActiveReport)
        {
            try
            {
                // Validate
                string reportInternalName = ActiveReportInternalName;
                bool isThisNewReport = false;
                // The report is chosen exactly as in the feature and relationship variants.
                if (!useActiveReport || string.IsNullOrEmpty(reportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(reportInternalName))
                {
                    reportInternalName = CreateNewReport(true);
                    isThisNewReport = true;
                }

                List<IReportable> reportableList = new List<IReportable>();
                bool isDataAdded = false;
                LogError.logger.Info($"Input Details: Names: {internalNames.ToString2(",")}");

                // Get feature and add
                foreach (var internalName in internalNames)
                {
                    // Only PointFeatureContainer is consulted, so a name that exists only as a
                    // feature or relationship is skipped here.
                    if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(internalName))
                    {
                        LogError.logger.Warn($"points container is null or {internalName} not found");
                        continue;
                    }

                    // Points are converted into ActiveCoordinateFrame the same way as features.
                    var point = PointFeatureContainer.GetData(internalName).ConvertToCoordNew(ActiveCoordinateFrame);
                    reportableList.Add(point);
                    isDataAdded = true;
                }

                if (isDataAdded)
                {
                    ReportsContainer.GetData(reportInternalName).AppendToReport(reportableList, true, true, isThisNewReport);
                    SaveReportDetails(reportInternalName);
                    MeasureProCommandManager.CommandFinished("Add Point Features to Report", new object[] { internalNames, useActiveReport });
                    return ErrorCode.MP_TASK_SUCCESS;
                }
                MeasureProCommandManager.CommandFinished("Add Point Features to Report", false);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                MeasureProCommandManager.CommandFinished("Add Point Features to Report", false);
            }
            return ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Add All Available Data To Report
        /// </summary>
        /// <param name="featuresInternalName">data internal name to be added to report</param>
        /// <param name="useActiveReport">use current report?</param>
        /// <param name="reportUserDetails">report user details</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddAllAvailableDataToReport(List<string> featuresInternalName, bool useActiveReport, ReportUserDetails reportUserDetails)
        {
            try
            {
                // Validate
                string reportInternalName = ActiveReportInternalName;
                // Unlike the single-type methods, no isThisNewReport flag is kept, because this
                // path hands the data to AddAndGeneratePDF instead of AppendToReport.
                if (!useActiveReport || string.IsNullOrEmpty(reportInternalName) || ReportsContainer == null || !ReportsContainer.IsDataPresent(reportInternalName))
                {
                    reportInternalName = CreateNewReport(true);
                }

                // Points and features share one list while relationships get their own, so the
                // report receives at most two groups.
                List<IReportable> reportableListFeatures = new List<IReportable>();
                List<IReportable> relationshipsList = new List<IReportable>();
                bool isDataAdded = false;
                // reportUserDetails is formatted here, so a null value throws and ends in the
                // catch before any name is looked up.
                LogError.logger.Info($"Input Details: Names: {featuresInternalName.ToString2(",")} ReportUserDetails: {reportUserDetails.ToString()}");

                // Get data and add
                foreach (var internalName in featuresInternalName)
                {
                    // try to access data from Points Container 
                    if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(internalName))
                    {
                        // Containers are tried in the order points, features, relationships, and a
                        // name is taken from the first one that holds it, so a name present in two
                        // containers is reported once.
                        var point = PointFeatureContainer.GetData(internalName).ConvertToCoordNew(ActiveCoordinateFrame);
                        reportableListFeatures.Add(point);
                        isDataAdded = true;
                    }
                    // try to access data from Features Container
                    else if (FeatureContainer != null && FeatureContainer.IsDataPresent(internalName))
                    {
                        var feature = FeatureContainer.GetData(internalName).ConvertToCoordNew(ActiveCoordinateFrame);
                        reportableListFeatures.Add(feature);
                        isDataAdded = true;
                    }
                    // try to access data from Relationships Container
                    else if (RelationshipContainer != null && RelationshipContainer.IsDataPresent(internalName))
                    {
                        // Relationships are converted with ConvertRelationshipToActiveCoordNew and
                        // kept apart from the point and feature list.
                        var relation = ConvertRelationshipToActiveCoordNew(RelationshipContainer.GetData(internalName));
                        relationshipsList.Add(relation);
                        isDataAdded = true;
                    }
                    else
                    {
                        // A name found in none of the three containers, or one whose container is
                        // null, is logged and skipped.
                        LogError.logger.Warn($"Points/Feature/Relationship containers are null or {internalName} not found");
                        continue;
                    }

                }

                if (isDataAdded)
                {
                    // Each non-empty group becomes a (list, true) pair. For inputs
                    // ['P1','Plane1','Dist1'], where Dist1 is a relationship, this yields [([P1,
                    // Plane1], true), ([Dist1], true)]; with no relationships, only the first pair
                    // is added.
                    List<(List<IReportable>, bool)> reportableList = new List<(List<IReportable>, bool)>();
                    if (reportableListFeatures.Count != 0)
                    {
                        reportableList.Add((reportableListFeatures, true));
                    }
                    if (relationshipsList.Count != 0)
                    {
                        reportableList.Add((relationshipsList, true));
                    }
                    // The groups, the user details and AutoSaveDirectory are handed to
                    // AddAndGeneratePDF in one call, and SaveReportDetails runs only after it
                    // returns.
                    ReportsContainer.GetData(reportInternalName).AddAndGeneratePDF(reportableList, reportUserDetails, AutoSaveDirectory);
                    SaveReportDetails(reportInternalName);
                    MeasureProCommandManager.CommandFinished("Add All Data to Report", new object[] { featuresInternalName, useActiveReport, reportUserDetails });
                    return ErrorCode.MP_TASK_SUCCESS;
                }
                MeasureProCommandManager.CommandFinished("Add All Data to Report", false);
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                MeasureProCommandManager.CommandFinished("Add All Data to Report", false);
            }
            return ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Save Report To PDF
        /// </summary>
        /// <param name="internalName">report internal name </param>
        /// <param name="filePath">file path to save the report</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode ScriptSaveReportAsPDF(string internalName, string filePath)
        {
            // Stays failed unless SaveToPDF returns without throwing.
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Validate
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn("No Reports available");
                }
                // Writes the report to filePath. An exception from the lookup or the write ends in
                // the catch, which closes the command as false.
                ReportsContainer.GetData(internalName).SaveToPDF(filePath);
                retCode = ErrorCode.MP_TASK_SUCCESS;
                // Success reports the report name and target path to the command manager.
                MeasureProCommandManager.CommandFinished("Save Report to PDF", new object[] { internalName, filePath });
                return retCode;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                MeasureProCommandManager.CommandFinished("Save Report to PDF", false);
                return retCode;
            }
        }
        /// <summary>
        /// Save Report To Excel
        /// </summary>
        /// <param name="internalName">report internal name</param>
        /// <param name="filePath">filepath to save report</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode ScriptSaveReportAsExcel(string internalName, string filePath)
        {
            // Stays failed unless SaveToExcel returns without throwing.
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Validate
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn("No Reports available");
                }
                // Every script call passes true as SaveToExcel's second argument; otherwise this
                // mirrors the PDF path, with its own command name.
                ReportsContainer.GetData(internalName).SaveToExcel(filePath, true);
                retCode = ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Save Report to Excel", new object[] { internalName, filePath });
                return retCode;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                MeasureProCommandManager.CommandFinished("Save Report to Excel", false);
                return retCode;
            }
        }
        /// <summary>
        /// Close All Open Report Dialogs
        /// </summary>
        /// <returns></returns>
        public ErrorCode CloseAllOpenReportDialogs()
        {
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Validate
                if (ReportsContainer == null || ReportsContainer.Count < 1)
                {
                    LogError.logger.Warn("No Reports available");
                }
                // CloseDialog is called on every report in the container, in the order GetAllData
                // returns them.
                foreach (var currentReport in ReportsContainer.GetAllData())
                {
                    currentReport.CloseDialog();
                }
                // The command is closed with true only after the loop. An exception inside the
                // loop skips this line, and the catch here does not call CommandFinished.
                MeasureProCommandManager.CommandFinished("Close All Open Report Dialog", true);
                retCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }
        /// <summary>
        /// add html file to a report
        /// </summary>
        /// <param name="htmlFilePath">input html file path</param>
        /// <param name="useActiveReport">use active reportt</param>
        /// <returns>returns if the html file was successfully added to a report</returns>
        public int AddHtmlFileToReport(string htmlFilePath, bool useActiveReport = true)
        {
            // Returns 0 on success and -1 on any failure, rather than an ErrorCode.
            try
            {
                // Filled either with the still-present active report's name or with the name
                // returned by CreateNewReport.
                string reportInternalName = string.Empty;
                // If there exists an active report use it
                if (useActiveReport && !string.IsNullOrEmpty(ActiveReportInternalName) && ReportsContainer != null && ReportsContainer.IsDataPresent(ActiveReportInternalName))
                {
                    reportInternalName = ActiveReportInternalName;
                }
                // If not create a new report
                else
                {
                    // When the active report cannot be used, a new report is created and its
                    // returned name is used.
                    reportInternalName = CreateNewReport(true);
                }
                // Validate
                if (ReportsContainer == null || !ReportsContainer.IsDataPresent(reportInternalName))
                {
                    // This check covers the new-report branch as well: if nothing is found under
                    // the chosen name, nothing is appended and -1 is returned.
                    LogError.logger.Warn("No Reports available");
                    return -1;
                }

                // The file at htmlFilePath is appended to the chosen report; this method neither
                // saves the report nor calls CommandFinished.
                ReportsContainer.GetData(reportInternalName).AppendHTMLFile(htmlFilePath);
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                return -1;
            }
        }
        #endregion

        #region DevicePosition Section
        /// <summary>
        /// Add Device Position On StartUp
        /// </summary>
        /// <param name="filePath">filepath to save device position data</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddDevicePositionOnStartUp(string filePath = "")
        {
            // Stays failed unless every step, including both saves, completes.
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                string deviceInternalName;
                string frameInternalName;
                if (filePath == "")
                {
                    // An empty filePath means the device position is saved into AutoSaveDirectory;
                    // an explicit path is used as given.
                    filePath = AutoSaveDirectory;
                }
                // Fixed starting names. The tree step below receives them by ref and may change
                // them, and the resulting values are the ones used as container key and frame
                // name.
                deviceInternalName = "Device Position";
                frameInternalName = "Original";

                // Edit tree structure
                
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The lambda captures the two locals, so anything
                        // TreeViewModel.AddDevicePosition writes through ref lands in the same
                        // variables the data steps below read.
                        TreeViewModel.AddDevicePosition(ref deviceInternalName, ref frameInternalName, "");
                    });
                
                // Edit Data
                if (DevicePositionsContainer == null || DevicePositionsContainer.Count < 1)
                {
                    // A null or empty container is replaced with a new one; an existing non-empty
                    // container is kept and the startup position is added to it.
                    DevicePositionsContainer = new DataContainer<DevicePosition>();
                }

                AlignmentFrame coord3D = new AlignmentFrame(frameInternalName);
                // The startup frame is marked active, and the position gets an empty instrument
                // name, so it is not bound to any instrument.
                coord3D.IsThisActive = true;                
                DevicePosition devicePosition = new DevicePosition(deviceInternalName, coord3D, "");
                DevicePositionsContainer.Add(deviceInternalName, devicePosition);
                // The frame is drawn under frameInternalName, which is the name as possibly
                // adjusted by the tree step.
                Hoops.VisualizeUtilities.AddFrame(coord3D, frameInternalName);

                // Device-position data goes to filePath, then tree details are saved with an empty
                // path argument.
                SaveDevicePositionDetails(deviceInternalName, filePath);
                SaveTreeDetails("");
                retCode = ErrorCode.MP_TASK_SUCCESS;
                // GetFrame(1) is the stack frame of this method's caller, so the debug log names
                // whoever called it.
                LogError.logger.Debug($"Calling Function Name: {new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name}");
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }
        /// <summary>
        /// Add New Device Position
        /// </summary>
        /// <param name="displayName">device position display name</param>
        /// <param name="instrumentName">instrumentname using the device position</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddDevicePosition(ref string displayName, string instrumentName)
        {
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Add Device Position
                string deviceInternalName = instrumentName + "DP";
                // The device key built just above is the instrument name with "DP" appended, so
                // "Tracker1" becomes "Tracker1DP". It is formed before the empty-name fallback
                // below, so an empty instrumentName gives "DP" unless the tree step renames it.
                // The frame always starts as "Original".
                string frameInternalName = "Original";

                // Edit tree structure
               
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Because the locals are captured, any rename made by the tree step
                        // carries into the container key, frame name and displayName below.
                        TreeViewModel.AddDevicePosition(ref  deviceInternalName, ref frameInternalName, instrumentName);
                    });
                
                // Edit Data
                if (DevicePositionsContainer == null)
                {
                    // Unlike the startup method, an existing container is kept even when it is
                    // empty.
                    DevicePositionsContainer = new DataContainer<DevicePosition>();
                }
                AlignmentFrame coord3D = new AlignmentFrame(frameInternalName);
                DevicePosition devicePosition;

                // An empty instrument name falls back to the active instrument's display name; if
                // there is no active instrument it stays empty and is used as-is in the lookup
                // below.
                if (string.IsNullOrEmpty(instrumentName))
                {
                    var instrument = GetActiveInstrument();
                    if (instrument != null)
                    {
                        instrumentName = instrument.DisplayName;
                    }
                }
                // With at least one position already stored, the new frame is built from the
                // active frame of the instrument's current device position, so the new position
                // starts where the previous one stood. With none stored, it keeps the default
                // frame built above.
                if (DevicePositionsContainer.Count > 0)
                {
                    // The instrument's ActiveDevicePositionName selects which stored position to
                    // copy from; a null result leaves the default frame in place.
                    var activeDP = DevicePositionsContainer.GetData(InstrumentsContainer.GetData(instrumentName).ActiveDevicePositionName);
                    if (activeDP != null)
                    {
                        coord3D = new AlignmentFrame(activeDP.GetActiveFrame(), frameInternalName);
                    }
                }

                devicePosition = new DevicePosition(deviceInternalName, coord3D, instrumentName);
                // displayName is written back only after the add succeeds, so the caller sees the
                // key actually used, including any renaming from the tree step.
                DevicePositionsContainer.Add(deviceInternalName, devicePosition); displayName = deviceInternalName;
                Hoops.VisualizeUtilities.AddFrame(coord3D, frameInternalName);
                // The new position is made active first, then the path and point-cloud updates run
                // for it, and both saves come last.
                SetDevicePositionActive(deviceInternalName);
                UpdateDevicePositionContainerDataBasedOnPath(deviceInternalName);
                UpdateDevicePositionContainerDataBasedOnPointCloud(deviceInternalName);
                SaveDevicePositionDetails(deviceInternalName, "");
                SaveTreeDetails("");
                retCode = ErrorCode.MP_TASK_SUCCESS;
                LogError.logger.Debug($"Calling Function Name: {new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name}");
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }
        /// <summary>
        /// Add New Device Position
        /// </summary>
        /// <param name="displayName">device position display name</param>
        /// <param name="instrumentName">instrumentname using the device position</param>
        /// <param name="zAxisOffset">offset added to the frame origin along the z axis</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddDevicePosition(ref string displayName, string instrumentName, double zAxisOffset = 0.0)
        {
            // A call with only displayName and instrumentName binds to the overload above, because
            // C# prefers the candidate that needs no default filled in. This one runs only when
            // zAxisOffset is passed explicitly.
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                string deviceInternalName = instrumentName + "DP";
                string frameInternalName = "Original";

                // Edit tree structure
               
                    MeasureProUtilities.InvokeUIAction( () =>
                    {
                        TreeViewModel.AddDevicePosition(ref deviceInternalName, ref frameInternalName, instrumentName);
                    }); 
                
                // Edit Data
                if (DevicePositionsContainer == null)
                {
                    // Created only when null; an existing container keeps its positions.
                    DevicePositionsContainer = new DataContainer<DevicePosition>();
                }
                AlignmentFrame coord3D = new AlignmentFrame(frameInternalName);
                DevicePosition devicePosition;

                if (string.IsNullOrEmpty(instrumentName))
                {
                    var instrument = GetActiveInstrument();
                    if (instrument != null)
                    {
                        instrumentName = instrument.DisplayName;
                    }
                }

                // As in the overload above, the new frame copies the active frame of the
                // instrument's current device position when any position is already stored.
                if (DevicePositionsContainer.Count > 0)
                {
                    var activeDP = DevicePositionsContainer.GetData(InstrumentsContainer.GetData(instrumentName).ActiveDevicePositionName);
                    if (activeDP != null)
                    {
                        coord3D = new AlignmentFrame(activeDP.GetActiveFrame(), frameInternalName);
                        // Only Z of the copied origin is shifted: origin (100, 50, 20) with
                        // zAxisOffset 5 becomes (100, 50, 25). When no stored position is found,
                        // the offset is not applied at all.
                        coord3D.Origin = new Point3D(coord3D.Origin.X, coord3D.Origin.Y, coord3D.Origin.Z + zAxisOffset);
                    }
                }

                devicePosition = new DevicePosition(deviceInternalName, coord3D, instrumentName);
                DevicePositionsContainer.Add(deviceInternalName, devicePosition); displayName = deviceInternalName;
                Hoops.VisualizeUtilities.AddFrame(coord3D, frameInternalName);
                // This overload saves before the path and point-cloud updates and makes no
                // SetDevicePositionActive call.
                SaveDevicePositionDetails(deviceInternalName, "");
                UpdateDevicePositionContainerDataBasedOnPath(deviceInternalName);
                UpdateDevicePositionContainerDataBasedOnPointCloud(deviceInternalName);

                SaveTreeDetails("");
                retCode = ErrorCode.MP_TASK_SUCCESS;
                LogError.logger.Debug($"Calling Function Name: {new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name}");
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }
        /// <summary>
        /// Add Packaged DevicePosition to TreeModel
        /// </summary>
        /// <param name="devicePosition">current selected device position</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddDevicePositionFromProject(DevicePosition devicePosition)
        {
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The container is created before the null check, so even a rejected call leaves
                // an empty container in place.
                if (DevicePositionsContainer == null)
                {
                    DevicePositionsContainer = new DataContainer<DevicePosition>();
                }

                if (devicePosition == null)
                {
                    LogError.logger.Error($"Device Position Is Null");
                    // A null position is rejected with its own code instead of the generic
                    // failure.
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                if (devicePosition.IsThisDeviceActive)
                {
                    // Logging the active position has its own try, so a failure while reading
                    // DisplayName or ActiveFrameName is logged and the position is still added.
                    try
                    {
                        LogError.logger.Info($"Active Device Position Name: {devicePosition.DisplayName}, Active Frame in this DP: {devicePosition.ActiveFrameName}");
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error($"Exception While Logging Ative DP Details Message: {e.Message}");
                        LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                    }
                }
                // Keyed by the DisplayName the position already carries; no tree update or save
                // happens in this method.
                DevicePositionsContainer.Add(devicePosition.DisplayName, devicePosition);
                // Every frame in the position is drawn, each under its own DisplayName; ToList
                // takes a snapshot of the values before iterating.
                foreach (var frame in devicePosition.FramesInThisPosition.Values.ToList())
                {
                    Hoops.VisualizeUtilities.AddFrame(frame, frame.DisplayName);
                }
                LogError.logger.Info($"Device Position Added: {devicePosition.AllToString(",")}");
                retCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }
        /// <summary>
        /// Add device position with colecrtion frame
        /// </summary>
        /// <param name="displayName">device position display name</param>
        /// <param name="coord3D">Predefined Coordinate frame</param>
        /// <returns>True or False based on the result</returns>
        public ErrorCode AddDevicePosition(ref string displayName, AlignmentFrame coord3D)
        {
            ErrorCode retCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Add Device Position
                string deviceInternalName = displayName;
                // The caller's displayName is the starting key and the frame name starts as
                // "Original"; the tree step may change both through ref.
                string frameInternalName = "Original";

                // Edit tree structure
               
                    MeasureProUtilities.InvokeUIAction( () =>
                    {
                        TreeViewModel.AddDevicePosition(ref deviceInternalName, ref frameInternalName, "");
                    }); 
                
                // Edit Data
                if (DevicePositionsContainer == null)
                {
                    DevicePositionsContainer = new DataContainer<DevicePosition>();
                }
                // The stored position holds the result of coord3D.Copy(), and that result, not
                // coord3D, is renamed to the frame name.
                AlignmentFrame coord3DCopy = coord3D.Copy();
                coord3DCopy.DisplayName = frameInternalName;
                DevicePosition devicePosition = new DevicePosition(deviceInternalName, coord3DCopy, "");
                // displayName receives the key actually used, which can differ from the value
                // passed in if the tree step renamed it.
                DevicePositionsContainer.Add(deviceInternalName, devicePosition); displayName = deviceInternalName;
                Hoops.VisualizeUtilities.AddFrame(coord3D, frameInternalName);
                // This overload ends after drawing the frame, with no save, no active-position
                // step and no path or point-cloud update.
                retCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
            return retCode;
        }

        #endregion
    }
}
