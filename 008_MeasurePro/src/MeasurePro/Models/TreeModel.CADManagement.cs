/*
 * Manages the CAD models held in CadContainer, which are keyed by display name. It reloads them
 * from a saved project, adds their pre-extracted geometric features to the tree, shows or hides
 * them, deletes them and their contour paths, and lists them. Most operations pair a change to
 * CadContainer with a matching change to the Hoops scene through VisualizeUtilities, then persist
 * with SaveTreeDetails or SaveCADDetails, and some also delete files under AutoSaveDirectory.
 * Feature extraction and scanable path display run on a Task and report back through the command
 * manager or the loading animation, not the return value. Exceptions are caught, logged and turned
 * into -1, null or an MPError code.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Windows;
using System.Threading.Tasks;
using System.Xml.Linq;
using System.Reflection;
using System.Windows.Documents;

using API.Globals;

using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

using HPS;

using MeasurePro;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Hoops;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {

        /// <summary>
        /// Restores one CAD from the project saved in directory. A null CAD or one with a blank
        /// FileName is skipped without a log entry. Any exception is only logged, so one bad entry
        /// does not reach the caller.
        /// </summary>
        private void AddCADFromProject(CAD cad, string directory)
        {
            try
            {
                if (cad != null && !string.IsNullOrWhiteSpace(cad.FileName))
                {
                    if (!string.IsNullOrEmpty(cad.FileName))
                    {
                        // Picks the load route by extension: a null or empty extension, or
                        // .apicad, goes to AddMPToolBallCadFromProject. Every other extension is
                        // registered in CadContainer and imported into the Hoops scene as a CAD
                        // model.
                        if (string.IsNullOrEmpty(cad.FileExtension) || cad.FileExtension == ".apicad")
                        {
                            AddMPToolBallCadFromProject(cad);
                        }
                        else
                        {
                            // The add is done under a lock on the container. The entry must exist
                            // before ImportCadFromFile, which is handed the stored object through
                            // GetData.
                            lock (CadContainer)
                            {
                                CadContainer.Add(cad.DisplayName, cad);
                            }

                            // First tries FileLocation with the extension appended. If no file is
                            // there, it falls back to FileName plus the extension inside the
                            // project directory.
                            string path = cad.FileLocation + "." + cad.FileExtension;

                            if (!File.Exists(path))
                            {
                                path = Path.Combine(directory, cad.FileName + "." + cad.FileExtension);
                            }

                            // A CAD saved without a frame is given the global coordinate system,
                            // so the import below always receives a frame.
                            if (cad.CoordinateFrame == null)
                            {
                                cad.CoordinateFrame = API.Globals.CoordinateFrame.GlobalCS();
                            }

                            CoordinateFrame image_Frame = cad.CoordinateFrame;
                            VisualizeUtilities.ImportCadFromFile(path, cad.FileExtension, cad.DisplayName,
                                                                CadContainer.GetData(cad.DisplayName), image_Frame, false);
                            // Every *.hpseg file in the project directory is attached to this CAD
                            // as a contour path, named by its file name without extension. For
                            // example, directory/Edge1.hpseg becomes contour Edge1. If several
                            // CADs share one directory, each of them gets all of these files.
                            var contournames = Directory.GetFiles(directory, "*.hpseg");
                            foreach (var name in contournames)
                            {
                                var contourname = Path.GetFileNameWithoutExtension(name);
                                CadContainer.GetData(cad.DisplayName).AddCADContourScanPathGenerationDetails(contourname,
                                    VisualizeUtilities.LoadCADContourPathShell(name, cad.DisplayName), true);
                            }
                            // Applies the placement stored on cad once the model's segments exist
                            // in the scene.
                            VisualizeUtilities.MoveCADAfterProjectLoad(cad.DisplayName, cad);

                            // Visibility is applied last, after import, contour loading and the
                            // move. The IsVisible flag itself is left as it was loaded.
                            if (!cad.IsVisible)
                            {
                                VisualizeUtilities.ShowOrHideCADSegments(new List<string>(1) { cad.DisplayName }, false);
                            }
                        }
                    }
                    else
                    {
                        LogError.logger.Warn("Tree could not add this Feature. " + cad.FileName + " is null.");
                    }
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Starts ExtractFeaturesFromCADThread on a new task and returns MP_TASK_STARTED at once,
        /// so the count that method computes is not seen here. The outcome reaches the user through
        /// the command manager and the pick-features view model. MP_TASK_FAILED is returned only if
        /// creating or starting the task throws, and that path also reports the command as failed.
        /// </summary>
        public MPError.ErrorCode ExtractFeaturesFromCAD(string seg_name, ExtractFeaturesEnum extract_feature_type)
        {
            try
            {
                new Task(() => {
                    ExtractFeaturesFromCADThread(seg_name, extract_feature_type);
                }).Start();
                return MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                CommandManager.MeasureProCommandManager.CommandFinished("Extract Features From CAD", false);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Adds every pre-extracted feature of the requested type, or all types when the value is
        /// All, from the named CAD to the tree. The Add*FromCADNew helpers are called with false
        /// and count as a success only when they return 0. The return value starts at 0 and goes
        /// up by one per success, so it is the number of features added. For example,
        /// 3 successes give 3 and no success gives 0. Hoops view updates and the loading animation
        /// are always restored after the try block, even when an exception is thrown.
        /// </summary>
        public int ExtractFeaturesFromCADThread(string internal_name, ExtractFeaturesEnum extract_feature_type)
        {
            int extracted_feature_count = 0;
            try
            {
                // Returns -1 before view updates are paused and the animation is shown, so it also
                // skips the restore and refresh steps at the end. The command is still reported as
                // failed.
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Features From CAD", false);
                    return -1;
                }

                // Hoops redraws are paused while features are added one by one. The matching
                // re-enable and refresh run after the catch block.
                VisualizeUtilities.EnableHoopsViewUpdate = false;
                Views.LoadingAnimationModel.Instance.ShowAnimation(false);
    
                // Extract All Circle Features 
                if(extract_feature_type == ExtractFeaturesEnum.Circle || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    // Only the keys of each Extracted*Feature dictionary are used. Each key is
                    // passed to the matching Add helper together with the CAD's internal name.
                    foreach(string circle_name in CadContainer.GetData(internal_name).ExtractedCirclesFeature.Keys)
                    {
                        if(AddCircleFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // Extract All Sphere Features 
                if ((int)extract_feature_type == (int)ExtractFeaturesEnum.Sphere || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    foreach (string circle_name in CadContainer.GetData(internal_name).ExtractedSpheresFeature.Keys)
                    {
                        if (AddSphereFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // Extract All Cylinder Features 
                if (extract_feature_type == ExtractFeaturesEnum.Cylinder || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    foreach (string circle_name in CadContainer.GetData(internal_name).ExtractedCylindersFeature.Keys)
                    {
                        if (AddCylinderFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // Extract All Cone Features 
                if (extract_feature_type == ExtractFeaturesEnum.Cone || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    foreach (string circle_name in CadContainer.GetData(internal_name).ExtractedConesFeature.Keys)
                    {
                        if (AddConeFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // Extract All Slot Features 
                if (extract_feature_type == ExtractFeaturesEnum.Slot || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    foreach (string circle_name in CadContainer.GetData(internal_name).ExtractedSlotsFeature.Keys)
                    {
                        if (AddSlotFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // Extract All Rectangle Features 
                if (extract_feature_type == ExtractFeaturesEnum.Rectangle || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    // The Rectangle choice reads ExtractedPolygonFeature and adds its entries with
                    // AddPolygonFeatureFromCADNew.
                    foreach (string circle_name in CadContainer.GetData(internal_name).ExtractedPolygonFeature.Keys)
                    {
                        if (AddPolygonFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // Extract All Plane Features 
                if (extract_feature_type == ExtractFeaturesEnum.Plane || extract_feature_type == ExtractFeaturesEnum.All)
                {
                    // With All, each of the seven blocks runs in turn, so the count sums all
                    // types. For example, 2 circles and 1 plane added successfully give 3.
                    foreach (string circle_name in CadContainer.GetData(internal_name).ExtractedPlanesFeature.Keys)
                    {
                        if (AddPlaneFeatureFromCADNew(internal_name, circle_name, false) == 0)
                        {
                            extracted_feature_count++;
                        }
                    }
                }

                // The value 0 means nothing was added. When PickFeaturesFromCADViewModel is null,
                // the text is not updated but the command result is still reported.
                if (extracted_feature_count < 0)
                {
                    PickFeaturesFromCADViewModel?.UpdateText(Properties.Resources.VizErrorExtractingAllAvailableFeatures);
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Features From CAD", false);
                }
                else if (extracted_feature_count == 0)
                {
                    PickFeaturesFromCADViewModel?.UpdateText(Properties.Resources.VizNoFeaturesWereExtracted);
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Features From CAD", false);
                }
                else
                {
                    // The text shows extracted_feature_count, which is the number of
                    // features actually added.
                    PickFeaturesFromCADViewModel?.UpdateText(extracted_feature_count.ToString() + Properties.Resources.VizFeaturesWereExtracted);
                    // Only on success are the CAD name and feature type passed along with the
                    // finished command.
                    CommandManager.MeasureProCommandManager.CommandFinished("Extract Features From CAD",
                            new object[] {internal_name, extract_feature_type},
                            true);
                }
                
            }
            catch (Exception exception)
            {
                // An exception leaves extracted_feature_count at whatever it had reached by then,
                // and that partial count is what the method returns.
                LogError.logger.Error("Exception Input Details: Name: " + internal_name +
                    ", Extract Feature Type: " + extract_feature_type.ToString());
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                CommandManager.MeasureProCommandManager.CommandFinished("Extract Features From CAD", false);
            }
            Views.LoadingAnimationModel.Instance.HideAnimation();
            VisualizeUtilities.EnableHoopsViewUpdate = true;
            // A full redraw after re-enabling updates shows every feature that was added while
            // updates were off.
            VisualizeUtilities.RefreshHoopsView(HPS.Window.UpdateType.Default);

            return extracted_feature_count;
        }

        /// <summary>
        /// Shows or hides one CAD: first its Hoops segments, then its stored IsVisible flag, which
        /// AddCADFromProject reads when a project is reloaded. Returns 0 on success, or -1 when the
        /// container is missing, the name is unknown or an exception is thrown. Unlike the list
        /// overload, it does not touch PMI and saves nothing.
        /// </summary>
        public int ShowOrHideCAD(bool ShowOrHide, string name)
        {
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No CADs available");
                    return -1;
                }
                VisualizeUtilities.ShowOrHideCADSegments(new List<string> { name }, ShowOrHide);
                CadContainer.GetData(name).IsVisible = ShowOrHide;
                return 0;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Works on each named CAD that exists and has a loaded CADModel: it sets IsVisible, shows
        /// or hides PMI on the canvas and saves that CAD's details. It then changes the segments
        /// for the whole list in one call and saves the tree. Names that are unknown or have no
        /// model are still passed to ShowOrHideCADSegments.
        /// </summary>
        public MPError.ErrorCode ShowOrHideCAD(bool ShowOrHide, List<string> names)
        {
            // Starts as failed, so the catch path returns MP_TASK_FAILED without setting it. By
            // then some CADs may already have been changed and saved.
            MPError.ErrorCode error_status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (CadContainer == null)
                {
                    LogError.logger.Warn("No CADs available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                // An empty or null list is rejected before anything is logged or changed.
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));

                foreach (string name in names)
                {
                    if(CadContainer.IsDataPresent(name) && CadContainer.GetData(name).CADModel != null)
                    {
                        CadContainer.GetData(name).IsVisible = ShowOrHide;
                        if (ShowOrHide)
                        {
                            CadContainer.GetData(name).CADModel.ShowAllPMI(Views.ToolGrid.HoopsSprocketControl.Canvas);
                        }
                        else
                        {
                            CadContainer.GetData(name).CADModel.HideAllPMI(Views.ToolGrid.HoopsSprocketControl.Canvas);
                        }
                        SaveCADDetails(name);
                    }
                }
                // Applied after the loop, so the flags and PMI of every CAD are updated before the
                // scene changes.
                VisualizeUtilities.ShowOrHideCADSegments(names, ShowOrHide);
                SaveTreeDetails("");
                error_status = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exception)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
            return error_status;

        }

        /// <summary>
        /// Removes one CAD in this order: the container entry, its model file at FileLocation, its
        /// Hoops segments, a tree save and its autosave project file. Returns 0 once these steps
        /// have run, even if the inner removal failed. Returns -1 only for a missing container, an
        /// unknown name or an error in the outer steps.
        /// </summary>
        public int DeleteCAD(string name, bool UpdateProjectDirectory = false)
        {
            try
            {
                if (CadContainer == null || !CadContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No CADs available");
                    return -1;
                }
                string path = "";
                // A nested try means a failure to remove the entry or delete the file is only
                // logged. The scene segments and the autosave file are still cleaned up below.
                try
                {
                    // FileLocation is read first, while the entry is still in the container.
                    path = CadContainer.GetData(name).FileLocation;
                    // The model file on disk is deleted only when Remove returns 0. With any other
                    // result the file stays.
                    if(CadContainer.Remove(name, false) == 0)
                    {
                        //Still Have CAD filpath, Delete CAD
                        if (File.Exists(path))
                        {
                            File.Delete(path);
                        }
                    }
                }
                catch (Exception exception)
                {
                    LogError.logger.Error("Exception Input Details: Name: " + name);
                    LogError.logger.Error("Exception Message: " + exception.Message);
                    LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                }


                VisualizeUtilities.DeleteSegments(new List<string> { name }, HoopsSegmentKeyIdentifier.CAD_MODEL, false);
                SaveTreeDetails("");
                // The CAD's project file under AutoSaveDirectory is removed after the tree has
                // been saved without it.
                DeleteCADProjectFile(AutoSaveDirectory, name);
                return 0;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Remove contour path details from the CAD in container; the first name is the CAD, the rest are the contours
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        public MPError.ErrorCode DeleteCADContourPathDetails(List<string> names)
        {
            try
            {
                string internal_name = "";
                // The first element is removed from the caller's own list, so after the call names
                // holds only the contour names. With fewer than two entries nothing is removed and
                // internal_name keeps its initial value, so the container check below decides
                // whether to go on.
                if(names != null && names.Count > 1)
                {
                    internal_name = names[0];
                    names.RemoveAt(0);
                }
                // The CAD must be found before any contour is touched. Otherwise this returns with
                // nothing changed except that the list has lost its first name.
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // Inner try: if removing one contour throws, the rest of the list is skipped, but
                // the tree is still saved and MP_TASK_SUCCESS is returned.
                try
                {
                    LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));
                    foreach (string node_name in names)
                    {
                        CadContainer.GetData(internal_name).RemoveCADContourScanPathGenerationDetails(node_name);
                        // Contour files are looked up in a folder named after the CAD under
                        // AutoSaveDirectory. For example, CAD Part1 with contour Edge1 calls
                        // DeleteCADContourDirectory with AutoSaveDirectory/Part1 and Edge1.
                        DeleteCADContourDirectory(Path.Combine(AutoSaveDirectory, internal_name),node_name);
                    }
                }
                catch (Exception exception)
                {
                    LogError.logger.Error("Exception Message: " + exception.Message);
                    LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                }
                SaveTreeDetails("");
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exception)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Delete Node from treeview and remove from object in container return MP_TASK_SUCCESS or MP_TASK_FAILED
        /// </summary>
        /// <param name="names"></param>
        /// <returns></returns>
        public MPError.ErrorCode DeleteCADContourPathDetailsAndNode(List<string> names)
        {
            try
            {
                string internal_name = "";
                // Splits the list the same way as DeleteCADContourPathDetails: names[0] is the CAD
                // and is removed from the caller's list.
                if (names != null && names.Count > 1)
                {
                    internal_name = names[0];
                    names.RemoveAt(0);
                }
                if (CadContainer == null || !CadContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No CADs available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                try
                {
                    LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));
                    foreach (string node_name in names)
                    {
                        CadContainer.GetData(internal_name).RemoveCADContourScanPathGenerationDetails(node_name);
                        DeleteCADContourDirectory(Path.Combine(AutoSaveDirectory, internal_name), node_name);
                    }
                }
                catch (Exception exception)
                {
                    LogError.logger.Error("Exception Message: " + exception.Message);
                    LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                }
                // Tree nodes are removed only after the data and files. The first node that
                // DeleteTreeviewNode cannot remove stops the loop with MP_TASK_FAILED, which
                // leaves later nodes in place and the tree unsaved.
                foreach(string node_name in names)
                {
                    if (!DeleteTreeviewNode(node_name))
                        return MPError.ErrorCode.MP_TASK_FAILED;
                }
                SaveTreeDetails("");
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exception)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Deletes several CADs. For each name, a background task removes the container entry,
        /// deletes the model file and removes the autosave file, while the calling thread deletes
        /// the Hoops segments for the whole list. Returns MP_TASK_SUCCESS once both are done and
        /// the tree is saved. Per-name failures are only logged, so the result does not show which
        /// names were actually removed.
        /// </summary>
        public MPError.ErrorCode DeleteAllCADs(List<string> names, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode return_status = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // An empty container fails before the name list is checked.
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Data is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));
                Task delete_file = new Task(() =>
                {
                    foreach (string name in names)
                    {
                        // Unknown names are skipped by the task but are still passed to
                        // DeleteSegments below.
                        if (CadContainer.IsDataPresent(name))
                        {
                            string path = "";
                            try
                            {
                                path = CadContainer.GetData(name).FileLocation;
                                if (CadContainer.Remove(name, false) != 0)
                                {
                                    LogError.logger.Warn("Delete unsuccessful. Name: " + name);
                                }
                                else
                                {
                                    //delete Actual File with file location
                                    if (File.Exists(path))
                                    {
                                        File.Delete(path);
                                    }
                                }
                                // Called even when Remove did not return 0, so the autosave file
                                // is removed either way.
                                DeleteCADProjectFile(AutoSaveDirectory, name);
                            }
                            catch (Exception exception)
                            {
                                LogError.logger.Error("Exception Input Details: Name: " + name);
                                LogError.logger.Error("Exception Message: " + exception.Message);
                                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                            }
                        }
                    }
                }); 
                // Started before DeleteSegments so the disk work overlaps the scene update. Wait
                // then blocks until the task ends, so SaveTreeDetails sees the final container.
                delete_file.Start();
                VisualizeUtilities.DeleteSegments(names, HoopsSegmentKeyIdentifier.CAD_MODEL, false);
                // Task.Wait rethrows any exception that escaped the task, wrapped in an
                // AggregateException, into the outer catch.
                delete_file.Wait();
                SaveTreeDetails("");
                return return_status;
            }
            catch (Exception exception)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Does the same work as DeleteAllCADs, then removes each name's tree node once the disk
        /// and scene work are done.
        /// </summary>
        public MPError.ErrorCode DeleteAllCADAndNodes(List<string> names, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode return_status = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Data is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));
                Task delete_file = new Task(() =>
                {
                    foreach (string name in names)
                    {
                        if (CadContainer.IsDataPresent(name))
                        {
                            string path = "";
                            try
                            {
                                path = CadContainer.GetData(name).FileLocation;
                                if (CadContainer.Remove(name, false) != 0)
                                {
                                    LogError.logger.Warn("Delete unsuccessful. Name: " + name);
                                }
                                else
                                {
                                    //delete Actual File with file location
                                    if (File.Exists(path))
                                    {
                                        File.Delete(path);
                                    }
                                }
                                DeleteCADProjectFile(AutoSaveDirectory, name);
                            }
                            catch (Exception exception)
                            {
                                LogError.logger.Error("Exception Input Details: Name: " + name);
                                LogError.logger.Error("Exception Message: " + exception.Message);
                                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                            }
                        }
                    }
                });
                delete_file.Start();
                VisualizeUtilities.DeleteSegments(names, HoopsSegmentKeyIdentifier.CAD_MODEL, false);
                delete_file.Wait();
                // The first node that cannot be removed returns MP_TASK_FAILED, which skips the
                // remaining nodes and the tree save even though every CAD was already deleted.
                foreach(string name in names)
                {
                    if (!DeleteTreeviewNode(name))
                        return MPError.ErrorCode.MP_TASK_FAILED;
                }
                SaveTreeDetails("");
                return return_status;
            }
            catch (Exception exception)
            {
                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>(","));
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }


        /// <summary>
        /// Returns an empty list when there are no CADs, the names read from the treeview rather
        /// than from CadContainer otherwise, and null on an exception. Callers must handle both
        /// empty and null.
        /// </summary>
        public List<string> GetAllCADName()
        {
            try
            {
                List<string> Cads = new List<string>();
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    return Cads;
                }

                return GetAllCADNamesFromTreeview();
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns a new list filled from the container's stored CAD entries. It is empty when
        /// there are none and null on an exception.
        /// </summary>
        public List<CAD> GetAllCAD()
        {
            try
            {
                List<CAD> Cads = new List<CAD>();
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    return Cads;
                }

                foreach (var CadData in CadContainer.GetAllData())
                {
                    Cads.Add(CadData);
                }

                return Cads;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// Returns the CAD stored under cadName, or null when the container is empty, the name is
        /// unknown or the lookup throws.
        /// </summary>
        public CAD GetCAD(string cadName)
        {
            try
            {
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    return null;
                }

                if (CadContainer.IsDataPresent(cadName))
                {
                    return CadContainer.GetData(cadName);
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Lists the DisplayName of each stored CAD, which is the key AddCADFromProject uses when
        /// it adds to CadContainer. The list is empty when there are none and null on an exception.
        /// </summary>
        public List<string> GetAllCADInternalName()
        {
            try
            {
                List<string> Cads = new List<string>();
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    return Cads;
                }

                foreach (var CadData in CadContainer.GetAllData())
                {
                    Cads.Add(CadData.DisplayName);
                }

                return Cads;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return null;
            }
        }


        /// <summary>
        /// Generate Scanablepath on selected CAD
        /// </summary>
        /// <returns></returns>
        public int ShowScanablePathOnCAD(bool ShowOrHide = true)
        {
            // Shows the loading animation on the calling thread, then runs ShowScanablePathOnCADTh
            // on a task and returns 0 right away. Each exit of that method hides the animation
            // again.
            try
            {
                Views.LoadingAnimationModel.Instance.ShowAnimation(false);
                new Task(() => {
                    ShowScanablePathOnCADTh(ShowOrHide);
                }).Start();

                return 0;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Generate Scanablepath on selected CAD
        /// </summary>
        /// <returns></returns>
        public int ShowScanablePathOnCADTh(bool ShowOrHide = true)
        {
            // Shows or hides the scanable path over all loaded CADs as seen from the active LADAR
            // instrument, using that instrument's contour path settings. Returns 0 on success and
            // -1 otherwise.
            try
            {
                if (CadContainer == null || CadContainer.Count < 1)
                {
                    LogError.logger.Warn("No CADs available");
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    return -1;
                }

                // An active LADAR instrument is required. Without one the user sees an error
                // message box and the method returns -1.
                LADARHandle ladarHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (ladarHandle == null)
                {
                    Utilities.MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ShowScanablePathOnCADTh");
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    return -1;
                }

                double[] ld_cad_loc;
                // The preferred origin is the LADAR's CAD location in the Hoops scene, returned as
                // a row-major matrix and wrapped in an AlignmentFrame named Local.
                if (VisualizeUtilities.GetInstrumentCADLocationInHoopsInRowMajor(ladarHandle.DisplayName, out ld_cad_loc) == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    VisualizeUtilities.ShowScanablePathOnCAD(GetAllCAD(), ShowOrHide,
                        new AlignmentFrame(ld_cad_loc, "Local"), ladarHandle.LADARViewModel.LADARSettings.LDCADContourPathSettings);
                }
                else
                {
                    LogError.logger.Warn("Could Not fetch LD CAD location. Using LD Alignment Frame");
                    // As a fallback, a copy of the active frame of the LADAR's current device
                    // position is used as the origin instead.
                    AlignmentFrame LDCADLocation = DevicePositionsContainer.GetData(ladarHandle.ActiveDevicePositionName).GetActiveFrame().Copy();
                    VisualizeUtilities.ShowScanablePathOnCAD(GetAllCAD(), ShowOrHide,
                        LDCADLocation, ladarHandle.LADARViewModel.LADARSettings.LDCADContourPathSettings);
                }
                
                Views.LoadingAnimationModel.Instance.HideAnimation();
                return 0;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
            // Reached only after an exception: hides the animation before returning -1.
            Views.LoadingAnimationModel.Instance.HideAnimation();
            return -1;
        }
    }
}
