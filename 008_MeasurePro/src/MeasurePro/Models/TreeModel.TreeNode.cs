/*
 * Turns parsed import data into tree content (point clouds, generated paths, points, CAD models or
 * features), starts exports on a background task, gathers group and data names for scripts, and
 * maintains the auto-save folders and the recent-files list in the current user's registry. An
 * import goes from the ImportDialog's parsed data through one branch per file kind. Those branches
 * move coordinates into the active frame, insert the result into the tree, and store the new name
 * or id in the script variable ImportName. An export runs on a Task that builds the dialog on the
 * UI thread and then writes files. The shared ExportFeatureCalledFromScript flag chooses between
 * the interactive dialog and a fixed TXT feature export. The save checks read
 * ThreadPoolForPointsSave and ProjectLoaded, and CheckIfSavingIsInProgress blocks until the
 * pending point saves have drained.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Security.Policy;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.DialoguesModels;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using SuperSimpleTcp;
using Unity.Resolution;
using Application = System.Windows.Application;
using Clipboard = System.Windows.Clipboard;
using DataObject = System.Windows.DataObject;
using DragDrop = System.Windows.DragDrop;
using DragDropEffects = System.Windows.DragDropEffects;
using DragEventArgs = System.Windows.DragEventArgs;
using File = System.IO.File;
using Path = System.IO.Path;
using Task = System.Threading.Tasks.Task;

namespace MeasurePro.Models
{
    /// <summary>
    /// The TreeModel class represents the model for the TreeViewModel. It handles all File operations related to 
    /// Importing, Exporting, Project Load and Save.
    /// </summary>
    public partial class TreeModel
    {
        #region Private Methods
        #region Import Functions

        /// <summary>
        /// Helper method to process the parsed import data according to its import kind.
        /// </summary>
        /// <returns></returns>
        private int ProcessImportData(ImportDialog importDialog, API.Globals.ImportingFileDetails parsed_details,
            string import_name, string file_name)
        {
            // Returns 0 after a completed import of any kind, 1 when a point-based import yields
            // no file name or no points (after showing an error box), and -1 when anything throws.
            // The loading animation is hidden on every one of these paths.
            try
            {

                //Switch is based on import kind.
                switch (parsed_details.ImportKind)
                {
                    case API.Globals.ImportExportFileKind.Point_Clouds:
                        // The dialog fills the point list, the file details and the group names by
                        // reference. This branch does not use the group names afterwards.
                        List<API.Globals.PointInPointCloud>
                            point_list = new List<API.Globals.PointInPointCloud>();
                        List<string> groups = new List<string>();
                        MPError.ErrorCode imported = importDialog.GetParsedData(ref point_list, ref parsed_details, ref groups);
                        // TrimExcess only releases spare capacity; it does not change the points.
                        if (point_list != null && point_list.Count > 1)
                        {
                            point_list.TrimExcess();
                        }

                        // The parsed details are logged before validation, so failed imports still
                        // leave a record of what the dialog returned.
                        LogError.logger.Info("ImportingFileDetails: " + parsed_details.ToString());

                        //Check if parsed details or point_list are empty or null.
                        if (string.IsNullOrEmpty(parsed_details.FileName) || point_list.Count < 1)
                        {
                            // A missing file name or an empty point list is treated as a format
                            // error. The message is shown on the UI thread with the attempted file
                            // name appended, the list is released, and the method returns 1
                            // without changing the tree.
                            MeasureProUtilities.InvokeUIAction(() =>
                               {
                                   //Show Error.
                                   MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                       Properties.Resources.PopUpFormatErrorPleaseTryLoadingTheFileAgain +
                                       file_name, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK,
                                       MessageBoxImage.Hand, false);
                               }, true);

                            //Dispose unused resources.
                            point_list.Clear();
                            point_list = null;
                            // The dialog's own error code is only logged; the empty-result test
                            // above decides whether the import fails.
                            LogError.logger.Info("GetParsedData Returned " + imported.ToString());
                            LoadingAnimationModel.Instance.HideAnimation();
                            return 1;
                        }

                        // A new point is built from each parsed point and transformed by the
                        // inverse of the active coordinate frame, giving coordinates local to that
                        // frame. The parsed list itself is not transformed.
                        List<API.Globals.PointInPointCloud> point_list_local_frame = new List<PointInPointCloud>();
                        foreach (API.Globals.PointInPointCloud point in point_list)
                        {
                            API.Globals.PointInPointCloud point_input = new PointInPointCloud(point);
                            point_input.ConvertToCoord(ActiveCoordinateFrame.GetInverse4d());
                            point_list_local_frame.Add(point_input);
                        }


                        // The parent instrument comes from the device position named in the file,
                        // if DevicePositionsContainer knows that name. An empty or unknown name
                        // falls back to the active instrument and is logged as a warning.
                        string parent_name = string.Empty;
                        if (string.IsNullOrEmpty(parsed_details.DevicePositionName) ||
                            !DevicePositionsContainer.IsDataPresent(parsed_details.DevicePositionName))
                        {
                            LogError.logger.Warn("parsed_details.DevicePositionName : " + parsed_details.DevicePositionName + ". Getting active dp. ");
                            parent_name = GetActiveInstrumentName();
                        }
                        else
                        {
                            parent_name = GetInstrumentNameFromDPName(parsed_details.DevicePositionName);
                        }

                        // The cloud keeps the file's device position name even when the parent
                        // fell back to the active instrument.
                        string no_name = AddPointClouds(point_list_local_frame, parsed_details.FileName,
                            parsed_details.IsNormalPresent, parsed_details.DevicePositionName, parent_name);

                        // ImportName lets a running script read the name given to the newly added
                        // cloud.
                        MainWindowModel.ScriptHandle.StoreVariable("ImportName", no_name);

                        //Dispose unused resources.
                        point_list.Clear();
                        point_list = null;
                        groups.Clear();
                        groups = null;
                        break;
                    case API.Globals.ImportExportFileKind.Generated_Path:

                        List<LadarInterfaceCSharpWrapper.ScanPathPoint> point_list_gp =
                            new List<LadarInterfaceCSharpWrapper.ScanPathPoint>();
                        // The generated-path branch inserts the parsed path points as they are,
                        // with the file's device position name. This branch applies no frame
                        // conversion.
                        importDialog.GetGeneratedPathParsedData(ref parsed_details, ref point_list_gp);

                        string nameGp = InsertPath(point_list_gp, parsed_details.FileName,
                            parsed_details.DevicePositionName);

                        MainWindowModel.ScriptHandle.StoreVariable("ImportName", nameGp);

                        break;
                    case API.Globals.ImportExportFileKind.Points:
                        // The points branch parses exactly like the cloud branch, then passes each
                        // parsed point through FillPointListVm.AddPoint to build a list of
                        // Point3D.
                        FillPointListVm fill_point_list = new FillPointListVm();
                        List<API.Globals.PointInPointCloud> point_list_p = new List<API.Globals.PointInPointCloud>();
                        List<string> groups_p = new List<string>();
                        MPError.ErrorCode err_code = importDialog.GetParsedData(ref point_list_p, ref parsed_details, ref groups_p);

                        if (point_list_p != null && point_list_p.Count > 1)
                        {
                            point_list_p.TrimExcess();
                        }

                        LogError.logger.Info("ImportingFileDetails: " + parsed_details.ToString());

                        //Check if parsed details or point_list are empty or null.
                        if (string.IsNullOrEmpty(parsed_details.FileName) || point_list_p.Count < 1)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    //Show Error.
                                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                        Properties.Resources.PopUpFormatErrorPleaseTryLoadingTheFileAgain +
                                        file_name, Properties.Resources.PopUpMeasureProProjectHandle,
                                        MessageBoxButton.OK,
                                        MessageBoxImage.Hand, false);
                                }, true);

                            //Dispose unused resources.
                            point_list_p.Clear();
                            point_list_p = null;
                            LogError.logger.Info("GetParsedData Returned " + err_code.ToString());
                            LoadingAnimationModel.Instance.HideAnimation();
                            return 1;
                        }

                        // AddPoint runs once per parsed point and the result is read from
                        // point_list afterwards, so the list has to exist before ForEach.
                        fill_point_list.point_list = new List<API.Globals.Point3D>();
                        point_list_p.ForEach(fill_point_list.AddPoint);


                        // ImportPoints receives the parsed group names, the nominal flag and the
                        // new-group option. Its numeric result is what scripts see as ImportName.
                        int no_pnt = ImportPoints(fill_point_list.point_list, groups_p, parsed_details.DevicePositionName,
                            parsed_details.IsPointNominal, parsed_details.NewGroupForPoints);
                        MainWindowModel.ScriptHandle.StoreVariable("ImportName", no_pnt);

                        //Dispose unused resources.
                        point_list_p.Clear();
                        point_list_p = null;
                        groups_p.Clear();
                        groups_p = null;
                        break;
                    case API.Globals.ImportExportFileKind.CAD:
                        // CAD import works from the raw file name rather than dialog-parsed data.
                        // The extension includes the dot, e.g. ".step" for "part.step". The
                        // returned id becomes ImportName and the file goes onto the recent list.
                        string model_extension = Path.GetExtension(file_name);
                        int cad_id = ImportCAD(file_name, import_name, model_extension);

                        MainWindowModel.ScriptHandle.StoreVariable("ImportName", cad_id);
                        UpdateRegistrywithRecentProjectLoad(file_name);
                        break;
                    case API.Globals.ImportExportFileKind.Features:
                        // Each feature takes its own name, or the file name when its name is
                        // blank. It is converted by the inverse of the active frame and inserted.
                        // ImportName is overwritten per feature, so with three features it ends up
                        // holding the third one's id.
                        List<API.Globals.APIFeatureBase> features_list = new List<API.Globals.APIFeatureBase>();
                        importDialog.GetFeatureParsedData(ref parsed_details, ref features_list);

                        foreach (API.Globals.APIFeatureBase feature in features_list)
                        {
                            string feat_name = feature.FeatureDetails.FeatureName;
                            if (string.IsNullOrEmpty(feat_name))
                            {
                                feat_name = parsed_details.FileName;
                            }

                            API.Globals.APIFeatureBase point_input = feature.ConvertToCoordNew(ActiveCoordinateFrame.GetInverse4d());


                            int featID = InsertFeature(point_input, feat_name, parsed_details.DevicePositionName, parsed_details.IsPointNominal, false, parsed_details.NewGroupForPoints);
                            MainWindowModel.ScriptHandle.StoreVariable("ImportName", featID);
                        }

                        break;
                    // Unrecognised kinds are handled as a point cloud, with the same parse, empty
                    // check and frame conversion as the cloud branch. The cloud is named by
                    // import_name, added without a device position or parent, and ImportName is
                    // left unchanged.
                    default:
                        //Assume it is a Points cloud csv.
                        List<API.Globals.PointInPointCloud> point_list_def =
                            new List<API.Globals.PointInPointCloud>();
                        List<string> groups_def = new List<string>();
                        MPError.ErrorCode err_code_p =
                            importDialog.GetParsedData(ref point_list_def, ref parsed_details, ref groups_def);
                        if (point_list_def != null && point_list_def.Count > 1)
                        {
                            point_list_def.TrimExcess();
                        }

                        LogError.logger.Info("ImportingFileDetails: " + parsed_details.ToString());

                        //Check if parsed details or point_list are empty or null.
                        if (string.IsNullOrEmpty(parsed_details.FileName) || point_list_def.Count < 1)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                              {
                                  //Show Error.
                                  MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                      Properties.Resources.PopUpFormatErrorPleaseTryLoadingTheFileAgain + file_name,
                                      Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK,
                                      MessageBoxImage.Hand, false);
                              }, true);


                            //Dispose unused resources.
                            point_list_def.Clear();
                            point_list_def = null;
                            LogError.logger.Info("GetParsedData Returned " + err_code_p.ToString());
                            LoadingAnimationModel.Instance.HideAnimation();
                            return 1;
                        }

                        List<API.Globals.PointInPointCloud> point_list_local_frame_def =
                            new List<PointInPointCloud>();
                        foreach (API.Globals.PointInPointCloud point in point_list_def)
                        {
                            API.Globals.PointInPointCloud point_input = new PointInPointCloud(point);
                            point_input.ConvertToCoord(ActiveCoordinateFrame.GetInverse4d());
                            point_list_local_frame_def.Add(point_input);
                        }

                        // This call uses only the three-argument form of AddPointClouds, so the
                        // parsed device position plays no part in this branch.
                        AddPointClouds(point_list_local_frame_def, import_name, parsed_details.IsNormalPresent);

                        //Dispose unused resources.
                        point_list_def.Clear();
                        point_list_def = null;
                        groups_def.Clear();
                        groups_def = null;
                        break;
                }

                // Reached only when a branch breaks normally. The parsed file path is then moved
                // to the front of the recent-files list.
                LoadingAnimationModel.Instance.HideAnimation();
                UpdateRegistrywithRecentProjectLoad(parsed_details.FilePath);

                return 0;
            }
            catch (Exception e)
            {
                // Any exception from parsing, frame conversion or tree insertion lands here and is
                // reported as -1, with no message box.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return -1;
            }
        }

        #endregion


        #region Export Functions

        /// <summary>
        /// A null or empty name list gives a message box and -1. Otherwise ExportDataThread starts
        /// on a new Task and 0 is returned at once, so the result does not tell whether the export
        /// succeeded.
        /// </summary>
        public int ExportData(List<string> names, NodeType type)
        {
            LogError.logger.Info("Input Details: Names: " + names.ToString2(","));

            if (names == null || names.Count < 1)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    Properties.Resources.PopUpNoDataFound, Properties.Resources.PopUpMeasureProProjectHandle,
                    MessageBoxButton.OK, MessageBoxImage.Hand, false);
                return -1;
            }

            Task task = new Task(() => { ExportDataThread(names, type); });
            task.Start();

            return 0;
        }

        /// <summary>
        /// Runs off the UI thread. The dialog is a window, so it is created, filled and, for
        /// interactive exports only, shown inside the UI invoke. OkClicked is read after that
        /// invoke.
        /// </summary>
        private int ExportDataThread(List<string> name, NodeType type)
        {
            try
            {
                ExportDialog export_dialog = null;
                MeasureProUtilities.InvokeUIAction(() =>
               {
                   export_dialog = new ExportDialog();
                   export_dialog.UpdateUiElements(this, name, type);
                   if (!ExportFeatureCalledFromScript)
                   {
                       export_dialog.OnShowDialog();
                   }
               }, true);

                // The animation covers only the file writing, which starts after the dialog has
                // closed.
                LoadingAnimationModel.Instance.ShowAnimation();

                // The interactive path exports with the user's dialog choices, and only if OK was
                // pressed. Cancelling just hides the animation.
                if (export_dialog.OkClicked && !ExportFeatureCalledFromScript)
                {
                    export_dialog.ExportData();
                }
                else if (ExportFeatureCalledFromScript)
                {
                    // A scripted export skips the dialog and writes uncompressed TXT feature files
                    // into a folder named after the root node, under AutoSaveDirectory. For
                    // example "…\MPAutoSave4321" and root "Project1" give
                    // "…\MPAutoSave4321\Project1".
                    ExportFileDetails export_details = new ExportFileDetails
                    {
                        CompressToZipFolder = false,
                        DirectoryPath = Path.Combine(AutoSaveDirectory, TreeViewModel.RootTreeNode.TreeNodeDetails.DisplayName),
                        ExportFileExtension = ExportFileExtension.TXT,
                        ExportKind = API.Globals.ImportExportFileKind.Features
                    };
                    export_dialog.ExportData(export_details);
                    // The flag is cleared after use, so the next export shows the dialog again
                    // unless a script sets it once more.
                    ExportFeatureCalledFromScript = false;
                }

                LoadingAnimationModel.Instance.HideAnimation();

                // This is the same list object the caller passed to ExportData, so the caller's
                // list is empty after a successful export and should not be reused.
                name.Clear();
                name = null;
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                // The script flag is also reset on failure, so a failed scripted export does not
                // make the next export bypass the dialog.
                ExportFeatureCalledFromScript = false;
                return -1;
            }
        }
        #endregion



        #region ExportFeatureCalledFromScript

        /// <summary>
        /// Collects point cloud display names first, then CAD file names, and skips any container
        /// that is null. If reading either container throws, it returns null instead of a partial
        /// list.
        /// </summary>
        public List<string> GetAllCADAndPointClouds()
        {
            var names = new List<string>();
            try
            {
                if (PointCloudContainer == null)
                {
                    LogError.logger.Debug("Point Clouds Container is empty");
                }
                else
                {
                    // Point clouds are listed by display name but CAD models by file name, so the
                    // two halves of the list are keyed differently.
                    var point_cloud = PointCloudContainer.GetAllData();
                    foreach (var data in point_cloud)
                    {
                        names.Add(data.DisplayName);
                    }
                }
                if (CadContainer == null)
                {
                    LogError.logger.Debug("Point Clouds Container is empty");
                }
                else
                {
                    var cad = CadContainer.GetAllData();
                    foreach (var data in cad)
                    {
                        names.Add(data.FileName);
                    }
                }
                return names;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }
        /// <summary>
        /// Returns an empty list rather than null when the search fails, so callers can enumerate
        /// the result without a null check.
        /// </summary>
        public List<string> GetAllGroupNames()
        {
            var names = new List<string>();
            try
            {
                names = SearchForGroups(TreeViewModel.RootTreeNode);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return names;
        }
        /// <summary>
        /// Walks the tree depth-first from node. It descends into the listed category parent nodes
        /// and adds the display name of each Group node without searching inside it. All other node
        /// types are ignored. For example, root → Features parent → Group "A" yields ["A"].
        /// </summary>
        private List<string> SearchForGroups(TreeNode node)
        {
            var names = new List<string>();
            try
            {
                foreach (TreeNode treeNode in node.Items)
                {
                    if (treeNode.TreeNodeDetails.NodeType == NodeType.CADParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.PointCloudsParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.GeneratedPathsParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.FeaturesParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.PointsParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.CoordinateFrameParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.ScriptParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.InstrumentParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.SixDofParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.MeshParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.ReportParentNode ||
                        treeNode.TreeNodeDetails.NodeType == NodeType.RelationshipsParentNode||
                        treeNode.TreeNodeDetails.NodeType == NodeType.ReportParentNode)
                    {
                        // Subtree results are appended in tree order, so the names follow the tree
                        // from top to bottom.
                        var temp = SearchForGroups(treeNode);
                        if (temp.Count != 0)
                        {
                            foreach (var tem in temp)
                            {
                                names.Add(tem);
                            }
                        }
                    }
                    else if(treeNode.TreeNodeDetails.NodeType == NodeType.Group)
                    {
                        // Nested groups under a group are not visited, because Group nodes are
                        // never passed back into SearchForGroups.
                        names.Add(treeNode.TreeNodeDetails.DisplayName);

                    }
                }
            }
            catch (Exception e)
            {
                // An exception stops the walk at this level but keeps the names found so far,
                // which are still returned.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return names;
        }
        #endregion


        #region Secret Functions
        /// <summary>
        /// Forwards to MainWindowModel.EnableAPIInternalMode and logs any failure instead of
        /// rethrowing it.
        /// </summary>
        public void EnableAPIInternalModeSecretFunc()
        {
            try
            {
                MainWindowModel.EnableAPIInternalMode();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Opens ProjectDirectory in Windows Explorer only while a project is loaded; otherwise it
        /// does nothing.
        /// </summary>
        public void OpenProjectInFileExplorer()
        {
            try
            {
                if (ProjectLoaded)
                {
                    Process.Start("explorer.exe", ProjectDirectory);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Opens the auto-save folder in Explorer when the path is set and exists; an empty or
        /// missing path is only logged as a warning.
        /// </summary>
        public void OpenAutoSavedDirectoyTempDirectoryInExplorer()
        {
            try
            {
                if (!string.IsNullOrEmpty(AutoSaveDirectory) && Directory.Exists(AutoSaveDirectory))
                {
                    Process.Start("explorer.exe", AutoSaveDirectory);
                }
                else
                {
                    LogError.logger.Warn("AutoSaveDirectory is null or doesn't exist. Path: " + AutoSaveDirectory);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Blocks the calling thread while background point saves are pending. After a 50 ms sleep
        /// it spins until ThreadPoolForPointsSave is empty and CloseWithOutSaving is false, so
        /// while that flag is set it keeps waiting. It returns true once nothing is pending and
        /// false only when an exception occurs.
        /// </summary>
        public bool CheckIfSavingIsInProgress()
        {
            try
            {
                if (ThreadPoolForPointsSave.Count > 0)
                {
                    LogError.logger.Info("Auto saving in progress. Waiting for " + ThreadPoolForPointsSave.Count.ToString() + " threads to complete auto save to complete");
                    Thread.Sleep(50);
                    SpinWait.SpinUntil(() => ThreadPoolForPointsSave.Count < 1 && !CloseWithOutSaving);
                    LogError.logger.Info("CheckIfSavingIsInProgress: Auto saved completed");
                }

                return true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return false;
        }
        /// <summary>
        /// Deletes this instance's auto-save folder, every top-level MPAutoSave* folder in the temp
        /// directory (including those named for other process ids), the MPUnzip folder under the
        /// system temp path and the MPReport folder. The first failure skips the remaining
        /// deletions and returns -1.
        /// </summary>
        public int DeleteTempProjectDirectory()
        {
            try
            {
                if (Directory.Exists(AutoSaveDirectory))
                    Directory.Delete(AutoSaveDirectory, true);

                // The pattern matches any folder whose name starts with MPAutoSave, so it also
                // matches the per-process folders built below.
                string[] temp_folders = Directory.GetDirectories(MeasureProSetting.MPSettings.MeasureProTempDirectory, "MPAutoSave*", SearchOption.TopDirectoryOnly);
                foreach (var tempFolder in temp_folders)
                {
                    if (Directory.Exists(tempFolder))
                        Directory.Delete(tempFolder, true);
                }

                if (Directory.Exists(Path.Combine(System.IO.Path.GetTempPath(), "MPUnzip")))
                    Directory.Delete(Path.Combine(System.IO.Path.GetTempPath(), "MPUnzip"), true);


                string tempReport = Path.Combine(MeasureProSetting.MPSettings.MeasureProTempDirectory, "MPReport");
                if (Directory.Exists(tempReport))
                    Directory.Delete(tempReport, true);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
            return 0;
        }
        /// <summary>
        /// Builds a per-process auto-save path from the current process id, so separate running
        /// instances get separate folders. For example, process 4321 gives MPAutoSave4321 under the
        /// temp directory. Returns an empty string if this fails.
        /// </summary>
        public string UpdateAutoSaveDirectoryIfOtherInstanceOfMPRunning()
        {
            try
            {
                Process currentProcess = Process.GetCurrentProcess();
                return Path.Combine(MeasureProSetting.MPSettings.MeasureProTempDirectory, "MPAutoSave" + currentProcess.Id);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Saves the tree details first, then maps the state to a code. A loaded project with no
        /// pending point saves is success. Pending saves give MP_PROJECT_SAVE when no project is
        /// loaded and MP_PROJECT_AUTOSAVING when one is.
        /// </summary>
        public MPError.ErrorCode CheckIfProjectIsSavedOrSavable()
        {
            try
            {
                SaveTreeDetails("");

                if (ProjectLoaded && ThreadPoolForPointsSave.Count < 1)
                {
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                if (ThreadPoolForPointsSave.Count > 0 && !ProjectLoaded)
                {
                    return MPError.ErrorCode.MP_PROJECT_SAVE;
                }
                if (ThreadPoolForPointsSave.Count > 0 && ProjectLoaded)
                {
                    return MPError.ErrorCode.MP_PROJECT_AUTOSAVING;
                }
                // With no project loaded and nothing pending, an existing auto-save folder gives
                // MP_PROJECT_SAVE when the retrieval check returns a positive count, and success
                // otherwise.
                if (Directory.Exists(AutoSaveDirectory))
                {
                    if (CheckTempProjectDirectoryToRetrieveAutoSavedProject(AutoSaveDirectory) > 0)
                    {
                        return MPError.ErrorCode.MP_PROJECT_SAVE;
                    }

                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // A failure during the check is reported as needing a save rather than as success.
                return MPError.ErrorCode.MP_PROJECT_SAVE;
            }


            // Every other case reports success.
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }


        /// <summary>
        /// Moves file_path to the front of RecentFiles, writes the list to the Files registry
        /// value, and refreshes the main window's recent-project headers.
        /// </summary>
        public void UpdateRegistrywithRecentProjectLoad(string file_path)
        {
            try
            {
                var ourKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\API Metrology\MeasurePro\RecentFiles", true);
                if (ourKey != null)
                {
                    // An existing entry is removed before insertion, so each path appears once.
                    // Otherwise a full list drops its last entry. If the limit were 5, adding f to
                    // [a,b,c,d,e] would give "f;a;b;c;d".
                    if (RecentFiles.Contains(file_path))
                    {
                        RecentFiles.Remove(file_path);
                    }
                    else if (RecentFiles.Count >= Constants.NumberOfFilesForRecentFiles)
                    {
                        RecentFiles.RemoveAt(Constants.NumberOfFilesForRecentFiles - 1);
                    }

                    RecentFiles.Insert(0, file_path);

                    // The registry holds the whole list as one semicolon-joined string, e.g.
                    // "f;a;b", with no trailing separator.
                    string file_list = string.Join(";", RecentFiles.ToArray());

                    ourKey.SetValue("Files", file_list);
                    // The key is closed before the UI refresh.
                    ourKey.Close();
                    MainWindowModel.MainWin.UpdateRecentProjectHeaders(RecentFiles.ToArray());
                }
                else
                {
                    // When the key does not exist yet, it is created under the current user hive
                    // and the list is updated and written the same way.
                    var key = @"SOFTWARE\API Metrology\MeasurePro\RecentFiles";
                    ourKey = Registry.CurrentUser.CreateSubKey(key, true);
                    if (ourKey != null)
                    {
                        if (RecentFiles.Contains(file_path))
                        {
                            RecentFiles.Remove(file_path);
                        }
                        else if (RecentFiles.Count >= Constants.NumberOfFilesForRecentFiles - 1)
                        {
                            RecentFiles.RemoveAt(Constants.NumberOfFilesForRecentFiles - 1);
                        }

                        RecentFiles.Insert(0, file_path);
                        var file_list = string.Join(";", RecentFiles.ToArray());
                        ourKey.SetValue("Files", file_list);
                        ourKey.Close(); //Allow others to use registry
                        MainWindowModel.MainWin.UpdateRecentProjectHeaders(RecentFiles.ToArray());
                    }
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Same update for the list that carries header images. Contains and Remove match entries
        /// through RecentFileListHeaderImages' Equals, and only each entry's FilePath is written.
        /// </summary>
        public void UpdateRegistrywithRecentProjectLoad(RecentFileListHeaderImages file_path)
        {
            try
            {
                var ourKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\API Metrology\MeasurePro\RecentFiles", true);
                if (ourKey != null)
                {
                    if (RecentFilesWithImages.Contains(file_path))
                    {
                        RecentFilesWithImages.Remove(file_path);
                    }
                    else if (RecentFilesWithImages.Count >= Constants.NumberOfFilesForRecentFiles)
                    {
                        RecentFilesWithImages.RemoveAt(Constants.NumberOfFilesForRecentFiles - 1);
                    }

                    RecentFilesWithImages.Insert(0, file_path);

                    string file_list = "";

                    // Each path is followed by a semicolon, so this form ends with a trailing
                    // separator, e.g. "a.mp;b.mp;".
                    foreach (var File in RecentFilesWithImages)
                    {
                        file_list += File.FilePath + ";";
                    }

                    ourKey.SetValue("Files", file_list);
                    ourKey.Close();
                    MainWindowModel.MainWin.UpdateRecentProjectHeaders(RecentFiles.ToArray());
                }
                else
                {
                    var key = @"SOFTWARE\API Metrology\MeasurePro\RecentFiles";
                    ourKey = Registry.CurrentUser.CreateSubKey(key, true);
                    if (ourKey != null)
                    {
                        if (RecentFilesWithImages.Contains(file_path))
                        {
                            RecentFilesWithImages.Remove(file_path);
                        }
                        else if (RecentFilesWithImages.Count >= Constants.NumberOfFilesForRecentFiles - 1)
                        {
                            RecentFilesWithImages.RemoveAt(Constants.NumberOfFilesForRecentFiles - 1);
                        }

                        RecentFilesWithImages.Insert(0, file_path);
                        string file_list = "";
                        foreach (var File in RecentFilesWithImages)
                        {
                            file_list += File.FilePath + ";";
                        }
                        ourKey.SetValue("Files", file_list);
                        ourKey.Close(); //Allow others to use registry
                        MainWindowModel.MainWin.UpdateRecentProjectHeaders(RecentFilesWithImages);
                    }
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Empties the Files registry value, creating the key first if it is missing. The in-memory
        /// RecentFiles list is not cleared here and is passed to the main window as it stands.
        /// </summary>
        public void ClearRegistrywithRecentProjectLoad()
        {
            try
            {
                var ourKey = Registry.CurrentUser.OpenSubKey(@"SOFTWARE\API Metrology\MeasurePro\RecentFiles", true);
                if (ourKey != null)
                {
                    var file_list = string.Empty;
                    ourKey.SetValue("Files", file_list);
                    ourKey.Close();
                    MainWindowModel.MainWin.UpdateRecentProjectHeaders(RecentFiles.ToArray());
                }
                else
                {
                    var key = @"SOFTWARE\API Metrology\MeasurePro\RecentFiles";
                    ourKey = Registry.CurrentUser.CreateSubKey(key, true);
                    if (ourKey != null)
                    {
                        var file_list = string.Empty;
                        ourKey.SetValue("Files", file_list);
                        ourKey.Close(); //Allow others to use registry
                        MainWindowModel.MainWin.UpdateRecentProjectHeaders(RecentFiles.ToArray());
                    }
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        #endregion
        #endregion
    }


}
