/*
 * Sets up the model tree when a new project starts under a retention policy, rebuilds the tree UI
 * from the loaded data containers when the tree details are lost, and offers tree and view
 * commands to API callers and scripts. RetainDataForNewProject goes through each data category. It
 * either runs that category's retention helper and collects the retained names, or clears the
 * container and deletes its visual segments. It then writes a tree built from the collected names
 * to the new project directory. That write backs up det.apimptd, serializes in memory and writes
 * under project_details_file_lock_. Failures are logged, not thrown, and are reported through
 * ErrorCode or bool results.
 */
using System;
using System.Collections.Generic;
using System.IO;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region NEW PROJECT RETENTION

        /// <summary>
        /// This retains data for new project based on the retention policy given.
        /// This also saves the retained data for next project
        /// </summary>
        /// <param name="newProjectRetentionPolicy"></param>
        /// <param name="retentionItems"></param>
        public void RetainDataForNewProject(NewProjectRetentionPolicy newProjectRetentionPolicy, string newProjectDirectoryPath, Dictionary<string, List<string>> retentionItems)
        {
            // Categories run in a fixed order: point clouds, CAD, features, points, paths,
            // instruments, supporting instruments, relationships, then device positions.
            // Coordinate frames and reports are always cleared, whatever the policy. Most helpers
            // also get the DevicePosition policy entry, so their handling can follow how device
            // positions are kept. Device positions are dealt with only after every category that
            // received that entry.
            try
            {
                LogError.logger.Info("Retention Policy is active: " + newProjectRetentionPolicy.ToString());

                // Gathers the retained names from every category. At the end they go to
                // PopulateTreeDataStructFornewprojectRetention, so only these names get tree
                // entries in the new project's tree details.
                List<string> allRetainedNamesList = new List<string>();
                //Pointclouds retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["PointClouds"] != NewProjectDataRetentionEnum.None)
                {
                    // The helper returns the names it kept. For example, ["PC1","PC2"] is appended
                    // to allRetainedNamesList and also stored under retentionItems["Pointclouds"].
                    // Callers reading retentionItems must use this key spelling, which differs
                    // from the policy key "PointClouds".
                    List<string> retainedName = PointcloudNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["PointClouds"], newProjectDirectoryPath,
                        newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"]);
                    allRetainedNamesList.AddRange(retainedName);
                    // Dictionary.Add throws if the key already exists. The outer catch then logs
                    // it, and every later category and the tree save are skipped. The caller must
                    // therefore pass a retentionItems dictionary that does not already hold any of
                    // these keys.
                    retentionItems.Add("Pointclouds", retainedName);
                    LogError.logger.Info("PointClouds Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    if (PointCloudContainer != null)
                    {
                        // Clearing the container removes the model data, and DeleteSegments then
                        // removes the matching HOOPS segments, so neither data nor visuals
                        // survive. The segment deletion runs even when the container is null.
                        PointCloudContainer.ClearAll();
                    }

                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.POINT_CLOUD, true);
                    LogError.logger.Info("PointClouds Not Retained! Everything is Deleted");
                }

                // CAD retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["CAD"] != NewProjectDataRetentionEnum.None)
                {
                    // CAD retention gets no device position entry, unlike the other data helpers.
                    List<string> retainedName = CADNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["CAD"], newProjectDirectoryPath);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("CAD", retainedName);
                    LogError.logger.Info("CAD Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    if (CadContainer != null)
                    {
                        CadContainer.ClearAll();
                    }

                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.CAD_MODEL, true);
                    LogError.logger.Info("CAD Not Retained! Everything is Deleted");
                }

                //Features retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["Features"] != NewProjectDataRetentionEnum.None)
                {
                    List<string> retainedName = FeaturesNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["Features"], newProjectDirectoryPath,
                        newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"]);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("Features", retainedName);
                    LogError.logger.Info("Features Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    if (FeatureContainer != null)
                    {
                        FeatureContainer.ClearAll();
                    }

                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.FEATURES, true);
                    LogError.logger.Info("Features Not Retained! Everything is Deleted");
                }

                //Points retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["Points"] != NewProjectDataRetentionEnum.None)
                {
                    List<string> retainedName = PointsNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["Points"], newProjectDirectoryPath,
                        newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"]);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("Points", retainedName);
                    LogError.logger.Info("Points Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    if (PointFeatureContainer != null)
                    {
                        PointFeatureContainer.ClearAll();
                    }

                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.FEATURE_POINT, true);
                    LogError.logger.Info("Points Not Retained! Everything is Deleted");
                }

                //LD Paths retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["LDPaths"] != NewProjectDataRetentionEnum.None)
                {
                    List<string> retainedName = LadarPathNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["LDPaths"], newProjectDirectoryPath,
                        newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"]);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("LDPaths", retainedName);
                    LogError.logger.Info("LDPaths Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    if (LadarPathContainer != null)
                    {
                        LadarPathContainer.ClearAll();
                    }

                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.GENERATED_PATH, true);
                    LogError.logger.Info("LDPaths Not Retained! Everything is Deleted");
                }

                // Coordinate frames have no policy entry. They are cleared on every call, before
                // instrument retention runs, and no segment deletion is done for them here.
                CoordinateFramesContainer.ClearAll();

                //Instrument retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["Instrument"] != NewProjectDataRetentionEnum.None)
                {
                    List<string> retainedName = InstrumentNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["Instrument"], newProjectDirectoryPath,
                        newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"]);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("Instrument", retainedName);
                    LogError.logger.Info("Instruments Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    // Instrument removal goes through ClearInstruments instead of a container
                    // clear plus segment deletion like the categories above.
                    ClearInstruments();
                    LogError.logger.Info("Instruments Not Retained! Everything is Deleted");
                }

                //Supporting instrument retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"] != NewProjectDataRetentionEnum.None)
                {
                    List<string> retainedName = SupportingInstrumentNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["SupportingInstrument"],
                        newProjectDirectoryPath, newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"]);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("SupportingInstrument", retainedName);
                    LogError.logger.Info("SupportingInstrument Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    ClearSupportingInstruments();
                    LogError.logger.Info("SupportingInstruments Not Retained! Everything is Deleted");
                }

                //Relationship retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["Relationships"] != NewProjectDataRetentionEnum.None)
                {
                    // Relationship retention, like CAD, does not receive the device position
                    // entry.
                    List<string> retainedName = RelationshipsNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["Relationships"], newProjectDirectoryPath);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("Relationships", retainedName);
                    LogError.logger.Info("Relationships Retained, Names:" + retainedName.ToString2(","));
                }
                else
                {
                    if (RelationshipContainer != null)
                    {
                        RelationshipContainer.ClearAll();
                    }

                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.RELATIONSHIPS, true);
                    LogError.logger.Info("Relationships Not Retained! Everything is Deleted");
                }


                //CAD reports retention, we are not saving/retaining this as its equivalent to relationship.
                if (ReportsContainer != null)
                {
                    // Open report dialogs are closed only when reports exist, and before the
                    // container is emptied. Then the active report name is reset, so nothing keeps
                    // pointing at a cleared report. Reports never add names to
                    // allRetainedNamesList.
                    if (ReportsContainer.Count > 0)
                    {
                        CloseAllOpenReportDialogs();
                    }
                    ReportsContainer.ClearAll();
                    ActiveReportInternalName = "";
                }

                //DEVICE POSITION retention
                if (newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] != NewProjectDataRetentionEnum.None)
                {
                    // This runs after the instrument and data helpers, which have already seen the
                    // DevicePosition entry. Its retained names are added last to the aggregate
                    // list.
                    List<string> retainedName = DevicePositionNewProjectRetention(newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"], newProjectDirectoryPath);
                    allRetainedNamesList.AddRange(retainedName);
                    retentionItems.Add("DevicePosition", retainedName);
                    LogError.logger.Info("DevicePosition Retained, Names:" + retainedName.ToString2(","));
                }
                else if (DevicePositionsContainer != null)
                {
                    DevicePositionsContainer.ClearAll();
                    VisualizeUtilities.DeleteSegments(null, HoopsSegmentKeyIdentifier.ALIGNMENT_FRAME, true);
                    LogError.logger.Info("DevicePosition Not Retained! Everything is Deleted");
                }

                // ColorMap Container can be ignored bcz which ever color map is assigned to a point cloud/feature, that will ultimately become part of the retained point cloud features

                SaveTreeDetailsToNewProjectDirectoryWithNewProjectRetention(newProjectDirectoryPath, TreeViewModel.PopulateTreeDataStructFornewprojectRetention(allRetainedNamesList, newProjectRetentionPolicy));
                // The segment dump runs only with detailed logs enabled. Because it comes after
                // the tree save, it records the visual state left by the whole retention pass.
                if (DialoguesModels.MeasureProSetting.MPSettings.EnableDisableDetailedLogs == true)
                {
                    VisualizeUtilities.DumpAllTheSegmentsInTheViz();
                }
            }
            catch (System.Exception e)
            {
                // Any failure ends the pass where it happened, and nothing is rethrown. The caller
                // can only tell how far retention got from which keys were added to
                // retentionItems.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        private void SaveFilesToNewProjectDirectoryWithNewProjectRetention(List<string> retainedNamesList)
        {
        }

        /// <summary>
        /// Returns MP_TASK_SUCCESS only when the tree file was fully written; otherwise it returns
        /// MP_TASK_FAILED. A missing directory is not created. The method logs a warning and fails
        /// without touching any file. Steps: copy det.apimptd to det_bckup.apimptd, serialize into
        /// memory, overwrite det.apimptd under the mutex, and delete the backup only after success.
        /// </summary>
        public ErrorCode SaveTreeDetailsToNewProjectDirectoryWithNewProjectRetention(string path, TreeDS<TreeNodeDetails> treeUiStruct)
        {
            ErrorCode return_code = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (System.IO.Directory.Exists(path) == false)
                {
                    LogError.logger.Warn("Path doesn't exist: " + path);
                    return return_code;
                }

                string fileName = System.IO.Path.Combine(path, "det.apimptd");
                string backUpFileName = System.IO.Path.Combine(path, "det_bckup.apimptd");
                // A backup is made only when a previous tree file exists. In a fresh directory the
                // file is simply created.
                if (System.IO.File.Exists(fileName))
                {
                    if (System.IO.File.Exists(backUpFileName))
                    {
                        LogError.logger.Info("Tree Details Backup File Already Present, Was not deleted Before. Deleting now.");
                        // File.Copy without the overwrite flag throws IOException when the target
                        // exists. A stale backup left by an earlier failed save must therefore be
                        // deleted before the copy.
                        System.IO.File.Delete(backUpFileName);
                    }

                    System.IO.File.Copy(fileName, backUpFileName);
                    FileInfo fileInfo = new FileInfo(backUpFileName);
                    LogError.logger.Info("Tree Details Backup created " + backUpFileName +
                        ". File size (Bytes) after save : " + fileInfo.Length);
                }

                //This is done for thread safety
                using (var memoryStream = new System.IO.MemoryStream())
                {
                    // Serializing into memory first means a failure in BinaryFormatter happens
                    // before the file is opened. FileMode.Create would truncate the file, so the
                    // existing file stays whole in that case. The serialized tree type and its
                    // nodes must be marked serializable.
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter bf =
                        new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
                    bf.Serialize(memoryStream, treeUiStruct);

                    System.IO.Stream stream = null;
                    // lockTaken is set true right after WaitOne and false right after
                    // ReleaseMutex. The finally block therefore releases the mutex only if the
                    // normal path did not. Releasing a mutex this thread no longer owns would
                    // throw.
                    bool lockTaken = false;
                    try
                    {
                        // The mutex guards the tree details file against other writers; it is
                        // released once the write is done, or in the finally block on failure.
                        project_details_file_lock_.WaitOne();
                        lockTaken = true;
                        // FileMode.Create makes a new file or truncates the existing one, so the
                        // whole memory buffer replaces the old content.
                        stream = System.IO.File.Open(fileName, System.IO.FileMode.Create);
                        memoryStream.WriteTo(stream);
                        stream.Close();
                        project_details_file_lock_.ReleaseMutex();
                        lockTaken = false;
                        // Success is recorded only after the stream is closed and the mutex
                        // released. An exception before this point leaves return_code as
                        // MP_TASK_FAILED.
                        return_code = ErrorCode.MP_TASK_SUCCESS;

                        FileInfo fileInfo = new FileInfo(fileName);
                        LogError.logger.Info("Saved Tree Details in " + path + ". File size (Bytes) after save : " +
                            fileInfo.Length);
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        stream.Close();
                    }
                    finally
                    {
                        if (lockTaken)
                        {
                            project_details_file_lock_.ReleaseMutex();
                        }
                    }
                }

                // The backup is deleted only after a successful write. After a failure it stays
                // next to the tree file, and the next save deletes it before making a new backup.
                if (return_code == ErrorCode.MP_TASK_SUCCESS && System.IO.File.Exists(backUpFileName))
                {
                    FileInfo fileInfo = new FileInfo(backUpFileName);
                    LogError.logger.Info("Tree Details Backup Deleted " + backUpFileName +
                        ". File size (Bytes) after save : " + fileInfo.Length);
                    System.IO.File.Delete(backUpFileName);
                }

            }
            catch (DirectoryNotFoundException dirNotFound)
            {
                // This can happen even after the existence check, for example if the directory
                // goes away before the copy or open.
                LogError.logger.Error("DirectoryNotFoundException Message: " + dirNotFound.Message);
                LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + dirNotFound.StackTrace);
            }
            catch (System.Security.SecurityException securityException)
            {
                LogError.logger.Error("SecurityException Message: " + securityException.Message);
                LogError.logger.Error("SecurityException Stack Trace: " + securityException.StackTrace);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // MP_TASK_FAILED covers a missing directory, a serialization or write failure, and
            // every caught exception.
            return return_code;
        }

        /// <summary>
        /// Acts only when the policy asks to retain data from the previous project while device
        /// positions were not retained. In that case RetainDataForNewProject has cleared the
        /// positions, so UpdateInstrumentsWithDevicePositionAfterRetention runs to update the kept
        /// instruments. In every other case the call does nothing.
        /// </summary>
        public void UpdateInstrumentsWithNewDevicePositionAfterClearingDevicePosition(NewProjectRetentionPolicy newProjectRetentionPolicy, Dictionary<string, List<string>> retentionItems, string filePath = "")
        {
            try
            {
                if (newProjectRetentionPolicy.RetainDataFromPreviousProject && newProjectRetentionPolicy.NewProjectRetentionData["DevicePosition"] == NewProjectDataRetentionEnum.None)
                {
                    UpdateInstrumentsWithDevicePositionAfterRetention();
                }
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion NEW PROJECT RETENTION

        #region RECOVER CURRUPTED TREEUI FILE FROM DATA

        /// <summary>
        /// Recover tree if tree is missed out or Tree details file is corrupted. 
        /// This function handles every type of data and regenerates the tree entry for all of those data
        /// </summary>
        public void RecoverCorruptedTreeFileFromData()
        {
            // Rebuilds the tree in three steps. It clears the tree UI, then adds one node per item
            // in each container, then saves. Each add runs through InvokeUIAction. The comparison
            // that follows reads the name assigned inside the action, so it relies on the action
            // having run by then. A null or empty container is skipped.
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeViewModel.ClearTreeUI();
                }, true);
                // Runs between clearing the tree and rebuilding it, before any new node is added.
                MeasureProUtilities.ForceGarbageCollector();

                if (PointCloudContainer != null && PointCloudContainer.Count > 0)
                {
                    foreach (var pc in PointCloudContainer.GetAllData())
                    {
                        var internal_name = pc.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The tree may hand back a name different from the one passed in. A
                            // mismatch is only logged, and the point cloud keeps its own
                            // DisplayName. Every point cloud is re-added as a measured surface
                            // cloud, whatever type it was before.
                            internal_name = TreeViewModel.AddPointCloud(internal_name, pc.IsNormalCalculated, false, PointCloudType.PointCloudType_Surface, FeatureNominalType.Measured);
                        }, true);

                        if (pc.DisplayName != internal_name)
                        {
                            LogError.logger.Error("pc.DisplayName != internal_name" + pc.DisplayName + " " + internal_name);
                        }
                    }
                }

                if (PointFeatureContainer != null && PointFeatureContainer.Count > 0)
                {
                    foreach (PointFeature pf in PointFeatureContainer.GetAllData())
                    {
                        var internal_name = pf.FeatureDetails.FeatureName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The point feature's group name is passed, so the point is put back
                            // under its group. Its nominal type and the device used are kept.
                            internal_name = TreeViewModel.AddPointFeature(internal_name, pf.FeatureDetails.FeatureNominalType, pf.DeviceUsed, pf.PointGroupNameInTree, "");
                        }, true);

                        if (pf.FeatureDetails.FeatureName != internal_name)
                        {
                            LogError.logger.Error("val.FeatureDetails.FeatureName != internal_name" + pf.FeatureDetails.FeatureName + " " + internal_name);
                        }
                    }
                }

                if (LadarPathContainer != null && LadarPathContainer.Count > 0)
                {
                    foreach (GeneratedPath gp in LadarPathContainer.GetAllData())
                    {
                        var internal_name = gp.DisplayName;

                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Generated paths are added by name only, with no other properties.
                            internal_name = TreeViewModel.AddLADARGeneratedPaths(internal_name);
                        }, true);


                        if (gp.DisplayName != internal_name)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + gp.DisplayName + " " + internal_name);
                        }
                    }
                }

                if (FeatureContainer != null && FeatureContainer.Count > 0)
                {
                    foreach (APIFeatureBase feature in FeatureContainer.GetAllData())
                    {
                        var internal_name = feature.FeatureDetails.FeatureName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Features are re-added with FeatureType.None and empty strings, so
                            // only the name and nominal type are restored.
                            internal_name = TreeViewModel.AddFeature(internal_name, feature.FeatureDetails.FeatureNominalType, FeatureType.None, "", "");
                        }, true);

                        if (feature.FeatureDetails.FeatureName != internal_name)
                        {
                            LogError.logger.Error("val.FeatureDetails.FeatureName != internal_name" + feature.FeatureDetails.FeatureName + " " + internal_name);
                        }
                    }
                }

                if (CadContainer != null && CadContainer.Count > 0)
                {
                    foreach (API.Globals.CAD cad in CadContainer.GetAllData())
                    {
                        var internal_name = cad.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            internal_name = TreeViewModel.AddCAD(internal_name);
                        }, true);


                        if (cad.DisplayName != internal_name)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + cad.DisplayName + " " + internal_name);
                        }
                    }
                }

                if (InstrumentsContainer != null && InstrumentsContainer.Count > 0)
                {
                    foreach (Instrument instrument in InstrumentsContainer.GetAllData())
                    {
                        var internalName = instrument.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The instrument's own DisplayName is passed, which is the same value
                            // as internalName at this point. The range display and active flags
                            // are restored with it.
                            internalName = TreeViewModel.AddInstrument(instrument.DisplayName, instrument.InstrumentType, instrument.IsRangeInfoVizualized, instrument.IsActiveInstrument);
                        }, true);

                        if (instrument.DisplayName != internalName)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + instrument.DisplayName + " " + internalName);
                        }
                    }
                }

                if (ReportsContainer != null && ReportsContainer.Count > 0)
                {
                    foreach (ReportModel report in ReportsContainer.GetAllData())
                    {
                        var internalName = report.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Reports are re-added with false as the second argument for every
                            // report.
                            internalName = TreeViewModel.AddReport(internalName, false);
                        }, true);


                        if (report.DisplayName != internalName)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + report.DisplayName + " " + internalName);
                        }
                    }
                }

                if (CoordinateFramesContainer != null && CoordinateFramesContainer.Count > 0)
                {
                    foreach (CoordinateFrame frame in CoordinateFramesContainer.GetAllData())
                    {
                        var internalName = frame.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Frames keep their active state through IsThisActive.
                            internalName = TreeViewModel.AddFrame(internalName, frame.IsThisActive);
                        }, true);

                        if (frame.DisplayName != internalName)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + frame.DisplayName + " " + internalName);
                        }
                    }
                }

                if (DevicePositionsContainer != null && DevicePositionsContainer.Count > 0)
                {
                    foreach (DevicePosition devicePosition in DevicePositionsContainer.GetAllData())
                    {
                        var dpName = devicePosition.DisplayName;
                        // One AddDevicePosition call is made per frame key in the position. dpName
                        // and the frame name go by ref, so any rename of the position carries on
                        // to the next frame of the same position. Example: a position with frames
                        // F1 and F2 makes two calls, and the second uses dpName as left by the
                        // first.
                        foreach (var frames in devicePosition.FramesInThisPosition)
                        {
                            var internalName = frames.Key;
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                TreeViewModel.AddDevicePosition(ref dpName, ref internalName, "", true);
                            }, true);


                            // The check compares the position's DisplayName with the frame name
                            // returned in internalName. It therefore logs whenever the frame key
                            // differs from the position name.
                            if (devicePosition.DisplayName != internalName)
                            {
                                LogError.logger.Error("val.DisplayName != internal_name" + devicePosition.DisplayName + " " + internalName);
                            }
                        }
                    }
                }

                if (RelationshipContainer != null && RelationshipContainer.Count > 0)
                {
                    foreach (RelationshipDetails relationship in RelationshipContainer.GetAllData())
                    {
                        var internalName = relationship.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            internalName = TreeViewModel.AddRelationship(internalName);
                        }, true);


                        if (relationship.DisplayName != internalName)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + relationship.DisplayName + " " + internalName);
                        }
                    }
                }

                if (ColorMapContainer != null && ColorMapContainer.Count > 0)
                {
                    foreach (ColorMap colorMap in ColorMapContainer.GetAllData())
                    {
                        var internalName = colorMap.DisplayName;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            internalName = TreeViewModel.AddColorMap(internalName);
                        }, true);


                        if (colorMap.DisplayName != internalName)
                        {
                            LogError.logger.Error("val.DisplayName != internal_name" + colorMap.DisplayName + " " + internalName);
                        }
                    }
                }
                // Reached only if every container was walked without an exception. Otherwise the
                // tree may be rebuilt in the UI but not saved for ProjectDirectory.
                SaveTreeDetails(ProjectDirectory);
            }
            catch (Exception e)
            {
                // Errors are logged and not rethrown. The caller gets no signal that recovery
                // stopped part way.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion
        #region:API Functions

        /// <summary>
        /// Returns DeleteNode's result. It returns false both when the node was not deleted and
        /// when an exception was thrown.
        /// </summary>
        public bool DeleteTreeviewNode(string name)
        {
            bool ret = false;
            try
            {
                ret = TreeViewModel.DeleteNode(name);
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }

        /// <summary>
        ///     This functions will be called by API
        /// </summary>
        /// <returns></returns>
        public ErrorCode HideTreeviewNode(List<string> name)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // All names in the list are handed over in one call, and success depends on the
                // single bool returned for the whole list.
                if (TreeViewModel.HideOnlyTreeNodeByName(name))
                    ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        public ErrorCode ShowTreeviewNode(List<string> name)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Mirrors HideTreeviewNode: the names go over as one list, and the result is
                // MP_TASK_SUCCESS only if ShowOnlyTreeNodeByName returns true.
                if (TreeViewModel.ShowOnlyTreeNodeByName(name))
                    ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }



        public ErrorCode ExportAllFeaturesFromScript()
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The flag tells ExportData's worker that the export comes from a script, so it
                // writes every feature without its dialog. The worker runs on this thread, so its
                // result is the command's.
                ExportFeatureCalledFromScript = true;
                // Sends every feature name with the features parent node type. A return of zero
                // from ExportDataThread is success, and any other value leaves MP_TASK_FAILED.
                if (ExportDataThread(GetAllFeaturesNames(), NodeType.FeaturesParentNode) == 0)
                {
                    ret = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // On an exception the script flag is cleared before failure is returned.
                ExportFeatureCalledFromScript = false;
            }
            return ret;
        }

        /// <summary>
        /// Only feature leaf nodes get a specific HOOPS segment identifier, taken from that
        /// feature's details. Every other node type, or a feature name that is not in the
        /// container, keeps NONE. Success is returned whenever FitViewSegments does not throw, even
        /// when the name was not found.
        /// </summary>
        public ErrorCode FitViewASegment(string segment_name, NodeType nodeType)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                HoopsSegmentKeyIdentifier identifier = HoopsSegmentKeyIdentifier.NONE;
                if (nodeType == NodeType.FeaturesLeafNode)
                {
                    if (FeatureContainer != null && FeatureContainer.IsDataPresent(segment_name))
                    {
                        // GetData is called only after IsDataPresent confirms the name, so a
                        // missing feature never reaches this lookup.
                        identifier = FeatureContainer.GetData(segment_name).FeatureDetails.HoopsSegmentKeyIdentifier;
                    }
                }

                VisualizeUtilities.FitViewSegments(segment_name, nodeType, identifier);

                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ret;
        }



        #endregion
    }
}
