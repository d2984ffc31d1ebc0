/*
 * Keeps the project's data containers and the tree view consistent after a project is opened, and
 * recovers work left in the auto-save folder after an abnormal exit. After loading, each
 * container's keys are compared with the matching tree node names. Container entries with no node
 * are added to the tree, and nodes with no container entry are removed and reported in the
 * load-error dialogue. Device positions are then attached to instruments, either as tree moves or
 * as rewritten project files. Supporting methods count auto-saved files, read and compare the
 * version stored in a project file, and rename a point cloud folder while rewriting its binary
 * details file. Every tree change goes through MeasureProUtilities.InvokeUIAction.
 */
using API.Globals;
using log4net;
using MeasurePro;
using MeasurePro.Dialogues;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static MeasurePro.Utilities.ErrorHandle.MPError;
namespace MeasurePro.Models
{
    /// <summary>
    /// Class that manages tree, project global containers and save/load of project
    /// </summary>
    public partial class TreeModel
    {
        #region<< Handle Project: out of sync >>
        /// <summary>
        /// This function is needed because if for some reason the tree or the project container is out of sync
        /// </summary>
        /// <returns></returns>
        private ErrorCode ProjectLoadOutOfSyncCheck(ProjectLoadError errorDialogue)
        {
            // Stays MP_TASK_FAILED only if an exception escapes; once every container has been
            // compared and any dialogue queued, it becomes MP_TASK_SUCCESS, even when mismatches
            // were found.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {

                // notInContainer collects tree node names that have no container key; these nodes
                // are deleted at the end. notInTree collects the names returned by the tree's Add
                // calls for container entries that had no node.
                List<string> notInContainer = new List<string>();//Delete in the tree
                List<string> notInTree = new List<string>();//Added to the tree

                // Each kind is compared only when its container is non-empty, so if a container is
                // empty none of its tree nodes are checked or deleted.
                if (PointCloudContainer.Count > 0)
                {
                    //Compare PC in Project vs tree
                    List<string> pcs = TreeViewModel.GetAllPointCloudsNames();
                    // Copying the keys into a list lets matched names be removed, so whatever is
                    // left has no tree node. Example: keys {A, B, C} and tree {A, D} leave {B, C}
                    // to be added to the tree and put D in notInContainer.
                    var pointCloudsInContainter = PointCloudContainer.Keys.ToList();
                    foreach (var pc in pcs)
                    {
                        // List.Contains is case-sensitive and linear. Because a matched key is
                        // removed, a name that appears twice in the tree matches only once, and
                        // its second occurrence is recorded as missing from the container.
                        if (pointCloudsInContainter.Contains(pc))
                        {
                            pointCloudsInContainter.Remove(pc);
                        }
                        else
                        {
                            notInContainer.Add(pc);
                        }
                    }
                    foreach (var PC_in_container in pointCloudsInContainter)
                    {
                        // The stored object supplies the display name and the flags passed to the
                        // tree. The name recorded is the one AddPointCloud returns, not the
                        // container key.
                        var pc = GetPointCloud(PC_in_container);
                        MeasureProUtilities.InvokeUIAction(
                            delegate ()
                            {
                                string addedpc = TreeViewModel.AddPointCloud(pc.DisplayName, true, pc.IsNormalCalculated, pc.pointCloudType, FeatureNominalType.Measured);
                                notInTree.Add(addedpc);
                            }, true, DispatcherPriority.Normal);
                    }
                }

                if (PointFeatureContainer.Count > 0)
                {
                    //Check tree for point features
                    List<string> pfs = TreeViewModel.GetAllPointNames();
                    var pointFeaturesInContainter = PointFeatureContainer.Keys.ToList();
                    foreach (var pf in pfs)
                    {
                        if (pointFeaturesInContainter.Contains(pf))
                        {
                            pointFeaturesInContainter.Remove(pf);
                        }
                        else
                        {
                            notInContainer.Add(pf);
                        }
                    }
                    //Check if any point feature is in the project but not in the tree
                    foreach (var PC_in_container in pointFeaturesInContainter)
                    {
                        // The point's nominal type, device and point group name in the tree are
                        // taken from the stored object, so the node is rebuilt under the same
                        // group.
                        var pt = GetPointFeature(PC_in_container);
                        MeasureProUtilities.InvokeUIAction(
                           delegate ()
                           {
                               string addedpf = TreeViewModel.AddPointFeature(pt.DisplayName, pt.FeatureDetails.FeatureNominalType, pt.DeviceUsed, pt.PointGroupNameInTree, "");
                               notInTree.Add(addedpf);
                           }, true, DispatcherPriority.Normal);
                    }
                }

                if (FeatureContainer.Count > 0)
                {
                    //Check tree for features
                    List<string> features = TreeViewModel.GetAllFeatureNames();
                    var featuresInContainer = FeatureContainer.Keys.ToList();
                    foreach (var feature in features)
                    {
                        if (featuresInContainer.Contains(feature))
                        {
                            featuresInContainer.Remove(feature);
                        }
                        else
                        {
                            notInContainer.Add(feature);
                        }
                    }
                    //Check if any feature is in the project but not in the tree
                    foreach (var PC_in_container in featuresInContainer)
                    {
                        // Only the display name and nominal type carry over; the feature type is
                        // passed as FeatureType.None and the last two arguments as empty strings.
                        var fr = GetFeature(PC_in_container);

                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addedFeature = TreeViewModel.AddFeature(fr.DisplayName, fr.FeatureDetails.FeatureNominalType, FeatureType.None,"","");
                             notInTree.Add(addedFeature);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (CadContainer.Count > 0)
                {
                    //Check tree for CAD
                    List<string> cadNames = TreeViewModel.GetAllCADNames();
                    var cadsInContainter = CadContainer.Keys.ToList();
                    foreach (var cad in cadNames)
                    {
                        if (cadsInContainter.Contains(cad))
                        {
                            cadsInContainter.Remove(cad);
                        }
                        else
                        {
                            notInContainer.Add(cad);
                        }
                    }
                    //Check if any CAD is in the project but not in the tree
                    foreach (var PC_in_container in cadsInContainter)
                    {
                        // CAD entries are rebuilt from their display name alone.
                        var cad = GetCAD(PC_in_container);
                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addedCAD = TreeViewModel.AddCAD(cad.DisplayName);
                             notInTree.Add(addedCAD);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (ColorMapContainer.Count > 0)
                {
                    //Check tree for color maps
                    List<string> colormapsinTree = TreeViewModel.GetAllColorMapNames();
                    var colormapsInContainer = ColorMapContainer.Keys.ToList();
                    foreach (var colormap in colormapsinTree)
                    {
                        if (colormapsInContainer.Contains(colormap))
                        {
                            colormapsInContainer.Remove(colormap);
                        }
                        else
                        {
                            notInContainer.Add(colormap);
                        }
                    }
                    //Check if any color map is in the project but not in the tree
                    foreach (var cmap in colormapsInContainer)
                    {
                        // Color maps are also rebuilt from their display name alone.
                        var colormap = GetColormap(cmap);
                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addedCmap = TreeViewModel.AddColorMap(colormap.DisplayName);
                             notInTree.Add(addedCmap);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (CoordinateFramesContainer.Count > 0)
                {
                    //Check tree for frames 
                    List<string> frames = TreeViewModel.GetAllCoordinateSystemFrameNames();
                    var framesInContainter = CoordinateFramesContainer.Keys.ToList();
                    foreach (var frame in frames)
                    {
                        if (framesInContainter.Contains(frame))
                        {
                            framesInContainter.Remove(frame);
                        }
                        else
                        {
                            notInContainer.Add(frame);
                        }
                    }
                    //Check if any coordinates is in the project but not in the tree
                    foreach (var coordKeys in framesInContainter)
                    {
                        // Frames are re-added by display name, with the second argument passed as
                        // false.
                        var coordinate = GetCoordinateFrame(coordKeys);

                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addedFrame = TreeViewModel.AddFrame(coordinate.DisplayName, false);
                             notInTree.Add(addedFrame);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (DevicePositionsContainer.Count > 0)
                {
                    //Check tree for device positions
                    List<string> devicePosFrames = TreeViewModel.GetAllDevicePositonFrameNames();
                    // Device position frame names and device position names are merged into one
                    // list and checked against the same key set.
                    devicePosFrames.AddRange(TreeViewModel.GetAllDevicePositonNames());
                    var devpositionbInContainter = DevicePositionsContainer.Keys.ToList();
                    foreach (var devicePosFrame in devicePosFrames)
                    {
                        if (devpositionbInContainter.Contains(devicePosFrame))
                        {
                            devpositionbInContainter.Remove(devicePosFrame);
                        }
                        else
                        {
                            //check if present in the device position container for frame
                            bool foundInDevicePosition = false;
                            // A tree name that is not a device position key is still accepted when
                            // it is one of the frames held by a device position. Only keys that
                            // are still unmatched at this point are searched, so a position
                            // matched earlier in the loop is not consulted.
                            foreach (var DP_in_container in devpositionbInContainter)
                            {
                                if (DevicePositionsContainer.GetData(DP_in_container).FramesInThisPosition.ContainsKey(devicePosFrame))
                                {
                                    foundInDevicePosition = true;
                                }
                            }
                            if (!foundInDevicePosition)
                            { notInContainer.Add(devicePosFrame); }
                        }
                    }

                    foreach (var DP_in_container in devpositionbInContainter)
                    {
                        var devPosition = GetDevicePositionAlignmentFrame(DP_in_container);
                        // If no alignment frame is found for a key, that position is neither added
                        // to the tree nor reported.
                        if (devPosition != null)
                        {
                            MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             // AddDevicePosition takes both names by ref, so they are copied into
                             // locals inside the UI delegate.
                             string dpName = devPosition.DevicePositionName;
                             string framename = devPosition.AlignmentFrameName;
                             string addDP = TreeViewModel.AddDevicePosition(ref dpName, ref framename, "", false);
                             notInTree.Add(addDP);
                         }, true, DispatcherPriority.Normal);
                        }
                    }
                }
                if (InstrumentsContainer.Count > 0)
                {
                    //Check tree for instruments
                    List<string> instrumentsInTree = TreeViewModel.GetAllInstrumentNames();
                    // Supporting instruments are in the same container, so their tree names are
                    // merged in before comparison. Otherwise they would be reported as missing.
                    instrumentsInTree.AddRange(TreeViewModel.GetAllSupportingInstrumentNames());

                    var instrumentsInContainter = InstrumentsContainer.Keys.ToList();
                    foreach (var instrument in instrumentsInTree)
                    {
                        if (instrumentsInContainter.Contains(instrument))
                        {
                            instrumentsInContainter.Remove(instrument);
                        }
                        else
                        {
                            notInContainer.Add(instrument);
                        }
                    }
                    //Check if any instrument is in the project but not in the tree
                    foreach (var instrumentKey in instrumentsInContainter)
                    {
                        var instrumentEntry = GetInstrument(instrumentKey);
                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string instrmentAddedeInTree = TreeViewModel.AddInstrument(instrumentEntry.DisplayName, instrumentEntry.InstrumentType, false, false);
                             notInTree.Add(instrmentAddedeInTree);
                         }, true, DispatcherPriority.Normal);
                    }
                }
                if (LadarPathContainer.Count > 0)
                {
                    // Generated paths follow the same match-and-remove comparison, keyed by path
                    // name.
                    List<string> Paths = TreeViewModel.GetAllGeneratedPathNames();
                    var generatedPaths = LadarPathContainer.Keys.ToList();
                    foreach (var path in Paths)
                    {
                        if (generatedPaths.Contains(path))
                        {
                            generatedPaths.Remove(path);
                        }
                        else
                        {
                            notInContainer.Add(path);
                        }
                    }
                    //Check if any generated path is in the project but not in the tree
                    foreach (var path in generatedPaths)
                    {
                        // The path object's display name, not the container key, is passed to the
                        // tree.
                        var generatedPath = GetPath(path);

                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addpath = TreeViewModel.AddLADARGeneratedPaths(generatedPath.DisplayName);
                             notInTree.Add(addpath);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (MeshDataContainer.Count > 0)
                {
                    List<string> Meshdatas = TreeViewModel.GetAllMeshDataNames();
                    var MeshdataContainer = MeshDataContainer.Keys.ToList();
                    foreach (var name in Meshdatas)
                    {
                        if (MeshdataContainer.Contains(name))
                        {
                            MeshdataContainer.Remove(name);
                        }
                        else
                        {
                            notInContainer.Add(name);
                        }
                    }
                    //Check if any mesh is in the project but not in the tree
                    foreach (var meshpair in MeshdataContainer)
                    {
                        // Meshes, relationships and reports are added to the tree directly by
                        // their container key, without looking up a stored object.
                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addpath = TreeViewModel.AddMesh(meshpair);
                             notInTree.Add(addpath);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (RelationshipContainer.Count > 0)
                {
                    List<string> RelationshipsInTree = TreeViewModel.GetAllRelationshipNames();
                    var relationshipInContainer = RelationshipContainer.Keys.ToList();
                    foreach (var name in RelationshipsInTree)
                    {
                        if (relationshipInContainer.Contains(name))
                        {
                            relationshipInContainer.Remove(name);
                        }
                        else
                        {
                            notInContainer.Add(name);
                        }
                    }
                    //Check if any relationship is in the project but not in the tree
                    foreach (var RelationName in relationshipInContainer)
                    {
                        // The relationship key itself is the name passed to AddRelationship.
                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addRR = TreeViewModel.AddRelationship(RelationName);
                             notInTree.Add(addRR);
                         }, true, DispatcherPriority.Normal);
                    }
                }

                if (ReportsContainer.Count > 0)
                {
                    List<string> ReportsinTree = TreeViewModel.GetAllReportNames();
                    var reportsInContainer = ReportsContainer.Keys.ToList();
                    foreach (var name in ReportsinTree)
                    {
                        if (reportsInContainer.Contains(name))
                        {
                            reportsInContainer.Remove(name);
                        }
                        else
                        {
                            notInContainer.Add(name);
                        }
                    }
                    //Check if any report is in the project but not in the tree
                    foreach (var ReportName in reportsInContainer)
                    {
                        // Reports are added by key, with false as the second argument.
                        MeasureProUtilities.InvokeUIAction(
                         delegate ()
                         {
                             string addRE = TreeViewModel.AddReport(ReportName, false);
                             notInTree.Add(addRE);
                         }, true, DispatcherPriority.Normal);
                    }
                }
                
                // The dialogue is also shown when point clouds failed to load, even if the tree
                // and containers agree.
                if (notInContainer.Count > 0 || notInTree.Count > 0 || PointCloudLoadingErrors.Count>0)
                {
                    // Both lists are logged before the UI work, so the mismatches are recorded
                    // even if the dialogue later fails.
                    LogError.logger.Error("Objects in the Tree but not Project: " + string.Join(", ", notInContainer.ToArray()));
                    LogError.logger.Error("Objects in the Project but not Tree: " + string.Join(", ", notInTree.ToArray()));
                    MeasureProUtilities.InvokeUIAction(() =>
                                
                    {

                        // Stale nodes are deleted on the UI dispatcher in the same action that
                        // fills and shows the dialogue, so the tree is pruned before the user sees
                        // the report.
                        foreach (var name in notInContainer)
                        {
                            DeleteTreeviewNode(name);
                        }
                        // The names added back to the tree go to SetDeletedTreeItems, and the tree
                        // names that had no container entry go to SetMissingContainerItems.
                        errorDialogue.SetDeletedTreeItems(notInTree);
                        errorDialogue.SetMissingContainerItems(notInContainer);
                        errorDialogue.SetPointcloudItems(PointCloudLoadingErrors);
                        errorDialogue.Show();
                    }, true, DispatcherPriority.Normal);
                }
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// This function will reorganize device positions and instruments.
        /// This is handled here instead of Json Model because json does not guarantee the serialization in correct order.
        /// Thus, all instruments and device position read from Json. They are reassigned necessary members after wards
        /// </summary>
        /// <returns></returns>
        private ErrorCode ReorganizeDevicePositionNodes()
        {
            // ret is overwritten by each MoveDevicePositions call, so it reports the most recent
            // move. If no move is attempted, it stays MP_TASK_FAILED.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {

                // Tree moves are decided per instrument. Device position names saved on an
                // instrument take priority; without them, the links are inferred from the device
                // positions.
                foreach (var instr in InstrumentsContainer.GetAllData())
                {
                    // Supporting instruments with a specific SupportingInstrumentType are skipped
                    // and keep their current tree placement. A supporting instrument whose type is
                    // None goes through the normal handling.
                    if (instr.InstrumentType == InstrumentType.SupportingInstrument && instr.SupportingInstrumentType != SupportingInstrumentType.None)
                    {
                        LogError.logger.Info("Skipping This Instrument. Name: " + instr.DisplayName + ", InstrumentType: " + instr.InstrumentType.ToString() + ", SupportingInstrumentType: " + instr.SupportingInstrumentType.ToString());
                        continue;
                    }

                    // Names saved on the instrument are used as they are. Only the tree is moved;
                    // the instrument's list and active position are not changed here.
                    if (instr.DevicePositionNames.Count > 0)
                    {
                        foreach (var dp in instr.DevicePositionNames)
                        {
                            MeasureProUtilities.InvokeUIAction(delegate ()
                            {
                                ret = TreeViewModel.MoveDevicePositions(dp, instr.DisplayName);

                            }, true, DispatcherPriority.Normal);
                        }
                    }
                    else
                    {
                        // With a single instrument, every device position belongs to it. On each
                        // successful move the link is written both ways, and the last position
                        // visited becomes the active one.
                        if (InstrumentsContainer.Count == 1)
                        {
                            //if only one instrument, then just assign
                            foreach (var dp in DevicePositionsContainer.Values)
                            {
                                MeasureProUtilities.InvokeUIAction(delegate ()
                                {
                                    ret = TreeViewModel.MoveDevicePositions(dp.DisplayName, instr.DisplayName);

                                }, true, DispatcherPriority.Normal);

                                // The link is recorded only after a successful move, so the model
                                // and the tree stay in step when a move fails.
                                if (ret == ErrorCode.MP_TASK_SUCCESS)
                                {
                                    // The Contains check keeps repeated runs from adding the same
                                    // position name twice.
                                    if (!instr.DevicePositionNames.Contains(dp.DisplayName))
                                    {
                                        instr.DevicePositionNames.Add(dp.DisplayName);
                                    }
                                    instr.ActiveDevicePositionName = dp.DisplayName;
                                    dp.InstrumentName = instr.DisplayName;
                                }
                            }
                        }
                        else
                        {
                            //otherwise check all instruments
                            foreach (var dp in DevicePositionsContainer.Values)
                            {
                                // With several instruments, each device position names its
                                // instruments under MPDataType.INSTRUMENTS. Only names present in
                                // InstrumentsContainer are moved and linked. This scan does not
                                // depend on the current outer instrument, so it repeats for every
                                // instrument that has no saved positions.
                                foreach (var item in dp.ListOfMeasuredDataAssociated[MPDataType.INSTRUMENTS])
                                {
                                    if (InstrumentsContainer.IsDataPresent(item))
                                    {
                                        // Because instrItem is the instrument listed by the
                                        // position, a position can be linked to an instrument
                                        // other than the one in the outer loop.
                                        var instrItem = InstrumentsContainer.GetData(item);
                                        MeasureProUtilities.InvokeUIAction(delegate ()
                                        {
                                            ret = TreeViewModel.MoveDevicePositions(dp.DisplayName, item);
                                        }, true, DispatcherPriority.Normal);

                                        if (ret == ErrorCode.MP_TASK_SUCCESS)
                                        {
                                            // The duplicate check and the add both use instrItem,
                                            // the instrument listed by the position.
                                            if (!instrItem.DevicePositionNames.Contains(dp.DisplayName))
                                            {
                                                instrItem.DevicePositionNames.Add(dp.DisplayName);
                                            }
                                            instrItem.ActiveDevicePositionName = dp.DisplayName;
                                            dp.InstrumentName = instrItem.DisplayName;

                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                // Persists the tree layout after all moves, and also after a run in which nothing
                // moved.
                SaveTreeDetails("");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        private ErrorCode ReorganizeDevicePositionAndInstrumentsForOldProject(string path = "")
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Unlike ReorganizeDevicePositionNodes, this works only on the objects and their
                // project files under path; the tree is not moved.
                foreach (var instrument in InstrumentsContainer.GetAllData())
                {
                    // Single-instrument case: every device position is linked to the one
                    // instrument, and each position's file is rewritten straight away.
                    if (InstrumentsContainer.Count == 1)
                    {
                        foreach (var dp in DevicePositionsContainer.Values)
                        {
                            // No duplicate check is made here, so a position name already in the
                            // instrument's list is added again.
                            instrument.DevicePositionNames.Add(dp.DisplayName);
                            instrument.ActiveDevicePositionName = dp.DisplayName;
                            dp.InstrumentName = instrument.DisplayName;
                            UpdateDevicePositionsProjectFile(dp.DisplayName, path);
                        }
                    }
                    else
                    {
                        // Multi-instrument case: links come from each position's INSTRUMENTS list,
                        // with a duplicate check, as in the tree version.
                        foreach (var dp in DevicePositionsContainer.Values)
                        {
                            foreach (var item in dp.ListOfMeasuredDataAssociated[MPDataType.INSTRUMENTS])
                            {
                                if (InstrumentsContainer.IsDataPresent(item))
                                {
                                    var instrItem = InstrumentsContainer.GetData(item);
                                    if (!instrItem.DevicePositionNames.Contains(dp.DisplayName))
                                    {
                                        instrItem.DevicePositionNames.Add(dp.DisplayName);
                                    }
                                    instrItem.ActiveDevicePositionName = dp.DisplayName;
                                    dp.InstrumentName = instrItem.DisplayName;
                                }

                            }
                            // Each position's file is rewritten after its instrument links are
                            // processed, including positions that listed no known instrument.
                            UpdateDevicePositionsProjectFile(dp.DisplayName, path);
                        }
                    }
                    // The outer instrument's file is written after the positions are processed. In
                    // the multi-instrument case, an instrument linked through another position has
                    // its file written only when its own turn in the loop comes.
                    UpdateInstrumentsProjectFile(instrument.DisplayName, path);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        #endregion

        #region<< Handle Project: Crash Save Load >>

        /// <summary>
        /// This function will check if there somepresense of previous unsaved projects
        /// </summary>
        /// <returns></returns>
        public bool CheckPreviousAutoSaveProjectPresent(bool startUpCheck)
        {
            bool ret = false;
            try
            {
                // Auto-save folders are found by the "MPAutoSave*" prefix in the MeasurePro temp
                // directory. If that directory does not exist, GetDirectories throws and the catch
                // returns false, skipping the cleanup and start-up defaults below.
                string[] dirs = Directory.GetDirectories(MPSettings.MeasureProTempDirectory, "MPAutoSave*");
                int totalFilesAndFolders = 0;
                if (dirs.Length != 0)
                {
                    // Only the first matching folder is examined. With no match, the count stays 0
                    // and the recovery prompt is never shown.
                    totalFilesAndFolders = CheckTempProjectDirectoryToRetrieveAutoSavedProject(dirs[0]);
                }
                // The prompt appears only when the setting is enabled and the count exceeds 3. The
                // count is evaluated first, so a small auto-save never shows the prompt. Example:
                // a Data folder with two countable files plus two other subfolders gives 4, so the
                // user is asked.
                while (MPSettings.MeasureProCheckUnSavedProjectAfterStart
                    && totalFilesAndFolders > 3 //Modified because 1 directory for Data and 2 file for PMP files (i.e. Providing empty sample project, if user had created empty project)
                    && MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    Properties.Resources.PopUpUnsavedProjectFoundWishToSaveAndLoad, Properties.Resources.PopUpMeasureProProjectHandle,
                             MessageBoxButton.YesNo, MessageBoxImage.Asterisk, false, "CheckPreviousAutoSaveProjectPresent", true) == MessageBoxResult.Yes)
                {
                    // If the auto-save cannot be saved, the user is asked again, so the temp
                    // directory is deleted only once the user declines to recover it.
                    if ((ErrorCode)SaveAutoSaved(dirs[0]) == ErrorCode.MP_TASK_SUCCESS)
                    {
                        //User wants to veiw the unsaved project
                        DeleteTempProjectDirectory();
                        // Loading starts on a new task and is not awaited, so true is returned
                        // while the project is still loading.
                        new Task(async () => await Load(ProjectDirectory, true)).Start();
                        return true;
                    }
                }

                // Reached when there is nothing to recover or the user declines. The old temp
                // content is removed and an empty auto-save folder is recreated for the new
                // session.
                DeleteTempProjectDirectory();
                Directory.CreateDirectory(AutoSaveDirectory);
                // At start-up, the new empty project gets a world frame and a device position.
                if (startUpCheck)
                {
                    InsertWorldFrame("");
                    AddDevicePositionOnStartUp("");
                }
                return ret;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ret;
            }
        }

        private int CheckTempProjectDirectoryToRetrieveAutoSavedProject(string path)
        {
            int totalFilesAndFolders = 0;

            try
            {
                // Only subdirectories of path are listed; files directly inside path are not
                // counted by this method.
                string[] subdirs = Directory.GetDirectories(path);
                if (subdirs.Length != 0)
                {
                    foreach (var subdir in subdirs)
                    {
                        // The test runs on the full path string, so it also matches when "Data"
                        // appears in a parent folder name. Every subfolder then has its files
                        // counted instead of counting as one.
                        if (subdir.Contains("Data"))
                        {
                            string[] files = Directory.GetFiles(subdir);
                            // Only top-level files are read, and files whose path contains any of
                            // the three ignored markers do not count. Example: a Data folder
                            // holding x.apimpali, y and z counts 2.
                            foreach (var f in files)
                            {
                                //Ignore apimpali, apimpdep and apimpint files if present
                                if (!f.Contains("apimpali") && !f.Contains("apimpdep") && !f.Contains("apimpint"))
                                {
                                    totalFilesAndFolders++;
                                }
                            }
                        }
                        else
                        {
                            // Any other subfolder counts as one entry, whatever it contains.
                            totalFilesAndFolders++;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return totalFilesAndFolders;
        }

        private APIMPFileContents LoadAPIMPFile(string path)
        {
            try
            {
                // A missing file gives null without an exception, and callers treat null as "no
                // version".
                if (!File.Exists(path))
                {
                    return null;
                }

                APIMPFileContents file = new APIMPFileContents();
                using (StreamReader reader = File.OpenText(path))
                {
                    // The root must be a JSON object; any other root fails the cast, which is
                    // caught by the outer handler and returns null.
                    JObject json = (JObject)JToken.ReadFrom(new JsonTextReader(reader));
                    try
                    {
                        // Only the MPVersion property is read into APIMPFileContents. An exception
                        // while reading it is logged and gives null.
                        file.Version = json["MPVersion"].Value<string>();
                        return file;
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        return null;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Compare versions
        /// </summary>
        /// <param name="path"></param>
        /// <param name="checkwiththisverion"></param>
        /// <returns></returns>
        private int CompareProjectVersion(string path, Version checkwiththisverion = null)
        {
            try
            {
                APIMPFileContents mainProjectFile = LoadAPIMPFile(path);
                if (mainProjectFile == null)
                {
                    // -1 is used for a missing or unreadable file, for an empty version and for
                    // errors, so callers cannot tell these apart from an older project version.
                    return -1;
                }
                string projectVersion = mainProjectFile.Version;
                if (!String.IsNullOrEmpty(projectVersion))
                {
                    // System.Version accepts only two to four numeric parts. Any other text throws
                    // and ends in the catch with -1.
                    System.Version tempProjectVersion = new Version(projectVersion);
                    if (checkwiththisverion == null)
                    {
                        // With no version given, the comparison is against
                        // Constants.NewProjectVersion.
                        checkwiththisverion = Constants.NewProjectVersion;
                    }
                    LogError.logger.Info("Project Created MP Version: " + tempProjectVersion);
                    // Version.CompareTo returns a negative value when the project is older, 0 when
                    // equal and a positive value when newer. Example: 2.1.0 against 2.3.0 is
                    // negative.
                    return (tempProjectVersion).CompareTo(checkwiththisverion);
                }
                else
                {
                    return -1;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// This function renames the user selected directory to one that uses MeasurePro Internals
        /// </summary>
        private void RenamePCFileAfterLoad(string old_name, string new_name, string path, string pc_internal_name)
        {
            try
            {
                LogError.logger.DebugFormat($"input Parameters: ", old_name, new_name, path, pc_internal_name);
                // Names that differ only in letter case count as unchanged, so no move and no
                // rewrite of the details file take place.
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    // no change required
                    return;
                }

                string newPCFullPath = Path.Combine(path, new_name);
                try
                {
                    // If the folder move fails, the method returns before the details files are
                    // touched, leaving the old folder and its files unchanged.
                    Directory.Move(Path.Combine(path, old_name), newPCFullPath);//NEw name
                }
                catch (IOException ex)
                {
                    LogError.logger.Error("IOException Message: " + ex.Message);
                    LogError.logger.Error("IOException Stack Trace: " + ex.StackTrace);
                    return;
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    return;
                }

                //Overwrite the APIPC Object
                KeyValuePair<string, APIPointClouds> pcpairToUpdate = new KeyValuePair<string, APIPointClouds>();

                // Without an internal name, or if it is not in the container, the pair stays
                // default, with null key and null value, and that default is what gets serialized.
                if (!string.IsNullOrEmpty(pc_internal_name) && PointCloudContainer.IsDataPresent(pc_internal_name))
                {
                    pcpairToUpdate = PointCloudContainer.GetDataPair(pc_internal_name);
                }
              

                //Delete the old file name
                string oldDetailsPath = Path.Combine(newPCFullPath, $"pcs_det_{old_name}.apibin");
                // The old details file is looked up inside the folder that was just moved, because
                // it travelled with it.
                if (File.Exists(oldDetailsPath))
                {
                    File.Delete(oldDetailsPath);
                }

                //Make the new file names
                using (MemoryStream stream = new MemoryStream())
                {
                    var t1 = Stopwatch.StartNew();
                    BinaryFormatter bformatter = new BinaryFormatter();
                    // The "pc_details" marker string is serialized ahead of the key/value pair
                    // into the same stream, so the file holds two objects in that order.
                    bformatter.Serialize(stream, "pc_details");
                    bformatter.Serialize(stream, pcpairToUpdate);
                    // The file is named after the container key, not new_name, and FileMode.Create
                    // overwrites an existing file of the same name.
                    Stream SaveFileStream = File.Open(Path.Combine(newPCFullPath, $"pcs_det_{pcpairToUpdate.Key}.apibin"), FileMode.Create);
                    try
                    {
                        { stream.WriteTo(SaveFileStream); }
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                    // Close runs after the inner catch, so the file handle is released even when
                    // writing the buffer fails.
                    SaveFileStream.Close();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion
    }
}
