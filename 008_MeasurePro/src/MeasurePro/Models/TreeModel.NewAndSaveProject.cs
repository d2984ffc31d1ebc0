/*
 * Saves, creates and re-homes the project folder on disk. SaveTreeDetails binary-serializes the
 * tree taken from the UI thread into det.apimptd, keeping det_bckup.apimptd as a rollback copy
 * until the write succeeds. NewProject, SaveProject, SaveProjectAs and SaveAutoSaved choose or
 * build a target folder, then move content between it and AutoSaveDirectory, which acts as the
 * live working copy. SaveProjectAPIMPfile writes the small JSON .apimp marker that names a project
 * folder. Shared flags (ProjectLoadingInProgress, ProjectSavingInProgress, ProjectLoaded) and
 * ThreadPoolForPointsSave coordinate these steps with loading and background point saving.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
//Measure Pro
using API.Globals;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
namespace MeasurePro.Models
{
    /// <summary>
    /// To Handle Tree Panel
    /// </summary>
    public partial class TreeModel
    {
        #region File IO
        /// <summary>
        /// Export Details of Tree
        /// </summary>
        /// <param name="path">Folder Path of <see cref="MeasurePro"/> Project</param>
        public MPError.ErrorCode SaveTreeDetails(string path = "")
        {
            // While a project is loading, the tree is not written at all, and the call still
            // reports success so that callers do not treat it as an error. NewProject relies on
            // this: it sets the flag during its own setup.
            if (ProjectLoadingInProgress)
            {
                LogError.logger.Warn("Project Loading In Progress. Returning");
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }

            // Starts as failed and is set to success only after the new file has been fully
            // written, so every early return or caught exception reports failure.
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // An empty path means the auto-save working folder, which is where ongoing edits
                // are kept.
                if (string.IsNullOrEmpty(path))
                    path = AutoSaveDirectory;

                if (!Directory.Exists(path))
                {
                    LogError.logger.Warn("Path doesn't exist: " + path);
                    return errorCode;
                }
                string fileLoc = Path.Combine(path, "det.apimptd");
                string fileLocBackup = Path.Combine(path, "det_bckup.apimptd");

                // Before the existing details file is overwritten, a copy of it is kept as
                // det_bckup.apimptd. If the write below fails, that copy is left in place as the
                // last good tree.
                if (File.Exists(fileLoc))
                {

                    // File.Copy without the overwrite flag throws if the target exists, so a
                    // backup left over from an earlier failed save has to be removed first.
                    if (File.Exists(fileLocBackup))
                    {
                        LogError.logger.Info("Tree Details Backup File Already Present, Was not deleted Before. Deleting now. Loc: " + fileLocBackup + ". File size (Bytes) after save : " + new FileInfo(fileLocBackup).Length);
                        try
                        {
                            File.Delete(fileLocBackup);
                        }
                        catch (Exception exception)
                        {
                            LogError.logger.Error("Deleting backup threw exception: fileLocBackup: " + fileLocBackup + ". File size (Bytes) after save : " + new FileInfo(fileLocBackup).Length);
                            LogError.logger.Error("Exception Message: " + exception.Message);
                            LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                        }
                    }
                    // Throws if the stale backup could not be deleted above; the outer catch then
                    // logs it and the method returns failed without touching det.apimptd.
                    File.Copy(fileLoc, fileLocBackup);
                    FileInfo fileInfo = new FileInfo(fileLocBackup);
                    LogError.logger.Debug("Tree Details Backup created " + fileLocBackup + ". File size (Bytes) after save : " + fileInfo.Length);
                }

                // The tree is serialized into memory first, so det.apimptd is only truncated once
                // serialization has already succeeded and a failure there leaves the old file
                // intact.
                using (var memoryStream = new MemoryStream())
                {
                    TreeDS<TreeNodeDetails> treeUiStruct = null;
                    var binaryFormatter = new BinaryFormatter();

                    // The tree structure is read through InvokeUIAction because it comes from the
                    // tree view model, which belongs to the UI thread; the lambda fills the
                    // captured local before serialization.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        treeUiStruct = TreeViewModel.GetTreeUIStructFromProject();
                    });

                    binaryFormatter.Serialize(memoryStream, treeUiStruct);

                    Stream writer = null;
                    try
                    {
                        // project_details_file_lock_ is a mutex that guards det.apimptd, so that
                        // this write does not interleave with other users of the same lock.
                        project_details_file_lock_.WaitOne();

                        // FileMode.Create truncates an existing file or creates a new one, so the
                        // file holds exactly the bytes in the memory stream.
                        writer = File.Open(fileLoc, FileMode.Create);
                        memoryStream.WriteTo(writer);
                        writer.Close();

                        project_details_file_lock_.ReleaseMutex();
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Writing File Message: " + ex.Message);
                        LogError.logger.Error("Exception Writing File Stack Trace: " + ex.StackTrace);
                        // On a write failure the stream is closed and the mutex released before
                        // returning, and the backup copy made above is kept.
                        writer?.Close();
                        project_details_file_lock_.ReleaseMutex();
                        return errorCode;
                    }

                    errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;

                    FileInfo fileInfo = new FileInfo(fileLoc);
                    LogError.logger.Info("Saved Tree Details in " + path + ". File size (Bytes) after save : " + fileInfo.Length);
                }

                // The backup is removed only after a successful write. A failed delete is only
                // logged, and the next save deletes the stale copy before making a new one.
                if (File.Exists(fileLocBackup))
                {
                    FileInfo fileInfo = new FileInfo(fileLocBackup);
                    try
                    {
                        LogError.logger.Debug("Tree Details Backup File Will be Deleted " + fileLocBackup + ". File size (Bytes) after save : " + fileInfo.Length);
                        File.Delete(fileLocBackup);
                    }
                    catch (Exception exception)
                    {
                        LogError.logger.Error("Deleting backup threw exception: fileLocBackup: " + fileLocBackup + ". File size (Bytes) after save : " + fileInfo.Length);
                        LogError.logger.Error("Exception Message: " + exception.Message);
                        LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                    }
                }
            }
            catch (DirectoryNotFoundException ex)
            {
                LogError.logger.Error("DirectoryNotFoundException Message: " + ex.Message);
                LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + ex.StackTrace);
            }
            catch (SecurityException ex)
            {
                LogError.logger.Error("SecurityException Message: " + ex.Message);
                LogError.logger.Error("SecurityException Stack Trace: " + ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Create New Project
        /// </summary>
        /// <param name="folder_path">Optional </param>
        public MPError.ErrorCode NewProject(string folder_path, NewProjectRetentionPolicy newProjectRetentionPolicy = null)
        {
            // The animation is hidden again on both the success and the failure path at the end of
            // the method.
            LoadingAnimationModel.Instance.ShowAnimation(true, false);
            string importName = "MpNewProject_" + $"{DateTime.Now:yyyyMMddHHmmss}";
            // By default the new folder goes under the configured new-project directory. A
            // non-empty folder_path replaces that parent, and it is created if missing.
            string newDirectory = Path.Combine(MPSettings.MeasureProNewProjectDirectory, importName);

            if (!string.IsNullOrEmpty(folder_path))
            {
                if (!Directory.Exists(folder_path))
                {
                    Directory.CreateDirectory(folder_path);
                }
                newDirectory = Path.Combine(folder_path, importName);
            }

            try
            {
                // Answering Yes saves the current project before anything is cleared: it waits for
                // pending saves, copies the working folder out, then writes the tree details into
                // the current project folder.
                if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpDoYouWantToSaveTheProject,
                "MeasurePro", MessageBoxButton.YesNo, MessageBoxImage.Warning, false, "NewProject") == MessageBoxResult.Yes)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(Resources.PopUpSavingInProgressMeasureProWillBeClosedOnceFinished, StatusBarMessage.Information, 1000000, "NewProject");
                    CheckIfSavingIsInProgress();
                    SaveProject();
                    SaveTreeDetails(this.ProjectDirectory);
                }

                // From here on SaveTreeDetails returns immediately without writing, until the flag
                // is cleared again.
                ProjectLoadingInProgress = true;

                if (!Directory.Exists(newDirectory))
                {
                    Directory.CreateDirectory(newDirectory);
                }

                string newProjectFilePath = Path.Combine(newDirectory, importName + ".apimp");

                ////If any new project retention policy is provided then do not overwrite
                ////else update it.
                ////This is done because while auto opening project, due to any reason
                ////if policy is overwritten, then it may delete project without intention
                if (newProjectRetentionPolicy == null)
                {
                    // The caller's policy is used whenever one is passed; only a null falls back
                    // to the stored setting, so an automatic open cannot have its policy replaced
                    // by the setting.
                    newProjectRetentionPolicy = MPSettings.NewProjectRetentionPolicy;
                }
                // Filled by DeleteAllDataBeforeProjectLoad with what it removed, and handed later
                // to UpdateInstrumentsWithNewDevicePositionAfterClearingDevicePosition so that
                // instruments can be updated after device positions were cleared.
                Dictionary<string, List<string>> filesDeleted = new Dictionary<string, List<string>>();

                DeleteAllDataBeforeProjectLoad(newProjectRetentionPolicy, newDirectory, filesDeleted);

                // The marker is written both into the new folder and into the auto-save folder,
                // and it carries the same name in each.
                SaveProjectAPIMPfile(newDirectory, importName);
                SaveProjectAPIMPfile(this.AutoSaveDirectory, importName);
                // Presumably runs after the clear-out because it frees memory still held by the
                // previous project's data before new data is loaded.
                MeasureProUtilities.ForceGarbageCollector();
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // ProjectDirectory and ProjectName are set on the UI thread, and every later
                    // step uses ProjectDirectory as the new folder.
                    ProjectDirectory = newDirectory;
                    ProjectName = importName;

                    TreeViewModel.UpdateProjectName(importName);
                });
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    InsertWorldFrame(ProjectDirectory);
                });
                ////if New Project is Opened and user wants to not retain data from prev project
                ////Create Project Tree with all the device positions and overview
                if (!newProjectRetentionPolicy.RetainDataFromPreviousProject)
                {
                    ProjectLoadingInProgress = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        AddDevicePositionOnStartUp(ProjectDirectory);

                    });
                }
                else
                {

                    // With retention, the previous tree is read back from det.apimptd in the new
                    // folder, if that file is there.
                    string newProjectDetailsPath = Path.Combine(newDirectory, "det.apimptd");
                    object treedetails = null;
                    if (File.Exists(newProjectDetailsPath))
                    {
                        using (Stream stream = File.Open(newProjectDetailsPath, FileMode.Open))
                        {
                            // The binder supplied to the formatter takes part in mapping the
                            // serialized type names to types while the tree is read back.
                            var formatter = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                            try
                            {
                                // A SerializationException is logged and leaves treedetails null,
                                // so the retained tree is skipped and the project still gets
                                // created.
                                treedetails = formatter.Deserialize(stream);
                            }
                            catch (SerializationException ex)
                            {
                                LogError.logger.Error("SerializationException Message: " + ex.Message);
                                LogError.logger.Error("SerializationException Stack Trace: " + ex.StackTrace);
                            }

                        }

                        if (treedetails != null)
                        {
                            // The tree update runs on a separate task, but Wait blocks here until
                            // it has finished, so the steps below see the updated tree.
                            Task t = new Task(() =>
                            {
                                TreeViewModel.UpdateTreeStructureFromProject(treedetails as TreeDS<TreeNodeDetails>, importName);
                            });
                            t.Start();
                            t.Wait();
                        }
                    }
                }

                SaveTreeDetails(this.ProjectDirectory);
                UpdateRegistrywithRecentProjectLoad(newProjectFilePath);

                // The auto-save folder is wiped and then rebuilt as a full copy of the new project
                // folder, so the working copy starts out identical to what was saved on disk.
                if (Directory.Exists(AutoSaveDirectory))
                {
                    Directory.Delete(AutoSaveDirectory, true);
                }
                Directory.CreateDirectory(AutoSaveDirectory);
                string newProjectAutoSaveFilePath = Path.Combine(AutoSaveDirectory, importName + ".apimp");
                MeasureProUtilities.DirectoryCopy(this.ProjectDirectory, AutoSaveDirectory, true);


                // This uses the policy and the deleted-file map from the clear-out step. It runs
                // after the working copy is in place and before the project is saved.
                UpdateInstrumentsWithNewDevicePositionAfterClearingDevicePosition(newProjectRetentionPolicy, filesDeleted, ProjectDirectory);
                ReorganizeDevicePositionNodes();
                SaveProject();
                ProjectLoaded = true;
                TreeViewModel.UpdateProjectName(ProjectName);
                LogError.logger.Info("New project created: " + newDirectory);
                ProjectLoadingInProgress = false;
                // Stores the project name as a variable in the script handle, which presumably
                // makes it available to scripts.
                MainWindowModel.ScriptHandle.StoreVariable("ProjectName", ProjectName);
                // The folder and the policy are passed as arguments, and the final flag records
                // success; the failure path sends the same arguments with false.
                MeasureProCommandManager.CommandFinished("New Project", new object[] { folder_path, newProjectRetentionPolicy }, true);
                LoadingAnimationModel.Instance.HideAnimation();
                return MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            ProjectLoadingInProgress = false;
            MeasureProCommandManager.CommandFinished("New Project", new object[] { folder_path, newProjectRetentionPolicy }, false);
            LoadingAnimationModel.Instance.HideAnimation();
            return MPError.ErrorCode.MP_TASK_FAILED;

        }

        /// <summary>
        /// Create project directory and save the project.
        /// </summary>
        /// <param name="file_location">location of project</param>
        public int SaveProject(string file_location = "")
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(true, true);
                string projectName = string.Empty;
                ProjectSavingInProgress = true;
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Saving In Progress.", StatusBarMessage.Information, 250000, "SaveProject");
                LogError.logger.Info("file_location: " + file_location + ", ProjectLoaded " + ProjectLoaded);
                ////For first time
                if (!ProjectLoaded)
                {
                    if (!string.IsNullOrEmpty(file_location) && Directory.Exists(file_location))
                    {
                        // When an existing folder is given, a new timestamped folder is made next
                        // to it. If the folder name has an underscore, the text after the last
                        // underscore is replaced: D:\Jobs\Bridge_A becomes D:\Jobs\Bridge_
                        // followed by a 14-digit timestamp.
                        int findIndex = file_location.LastIndexOf('_');
                        //If directory exists with the name like ProjectName_MMDDYYYY
                        if (findIndex != -1 && new DirectoryInfo(file_location).Name.Contains("_"))
                        {
                            file_location = file_location.Substring(0, findIndex) + "_" + $"{DateTime.Now:yyyyMMddHHmmss}" + "\\";
                            Directory.CreateDirectory(file_location);
                            projectName = new DirectoryInfo(file_location).Name;
                        }
                        else
                        {
                            file_location = file_location + "_" + $"{DateTime.Now:yyyyMMddHHmmss}" + "\\";
                            Directory.CreateDirectory(file_location);
                            projectName = new DirectoryInfo(file_location).Name;
                        }
                    }
                    else
                    {
                        // With no usable folder, the user chooses a save file instead. Its file
                        // name becomes the project name, and the path without extension becomes
                        // the folder; for example, D:\Jobs\Bridge.apimp gives the folder
                        // D:\Jobs\Bridge and the name Bridge.
                        file_location = CFileHandle.GetFileSaveLocation("MeasureProProject", "File(*.apimp)|*.apimp|All files (*.*)|*.*", true);
                        if (string.IsNullOrEmpty(file_location))
                        {
                            LogError.logger.Error("User cancelled save location choose operation");
                            LoadingAnimationModel.Instance.HideAnimation();
                            ProjectSavingInProgress = false;
                            return -1;
                        }
                        projectName = Path.GetFileNameWithoutExtension(file_location);
                        if (Path.HasExtension(file_location))
                        {
                            file_location = Path.ChangeExtension(file_location, null);
                        }
                    }
                    LogError.logger.Info("file_location: " + file_location + ", AutoSaveDirectory " + AutoSaveDirectory);

                    // Copies the working folder into the new one and removes any copied .apimp, so
                    // the marker written below is the only one. The returned code is not checked
                    // here.
                    CopyProjectFiles(this.AutoSaveDirectory, file_location);
                }
                else ////Directory already set,Next time onwards
                {
                    // The wait lasts until no point-save thread is left and CloseWithOutSaving is
                    // false, which keeps the copy below from reading files that are still being
                    // written.
                    if (ThreadPoolForPointsSave.Count > 0)
                    {
                        LogError.logger.Info("Auto saving in progress. Waiting for " + ThreadPoolForPointsSave.Count.ToString() + " threads to complete auto save to complete");
                        SpinWait.SpinUntil(() => ThreadPoolForPointsSave.Count < 1 && !CloseWithOutSaving);
                        LogError.logger.Info("CheckIfSavingIsInProgress: Auto saved completed");
                    }
                    // SaveTime is passed into the copy. This branch leaves SaveTime, the marker
                    // and the project name unchanged.
                    MeasureProUtilities.DirectoryCopy(this.AutoSaveDirectory, this.ProjectDirectory, true, SaveTime);
                    LoadingAnimationModel.Instance.HideAnimation();
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Saved.", StatusBarMessage.Successful, 10000, "SaveProject");
                    ProjectSavingInProgress = false;
                    return 0;
                }

                LogError.logger.Info("file_location: " + file_location + ", projectName " + projectName);
                // The marker path is what gets recorded in the registry as the most recently
                // opened project.
                string completeFileLoc = Path.Combine(file_location, projectName + ".apimp");

                SaveProjectAPIMPfile(file_location, projectName);
                SaveProjectAPIMPfile(AutoSaveDirectory, projectName);
                this.ProjectDirectory = file_location;
                this.ProjectName = projectName;
                UpdateRegistrywithRecentProjectLoad(completeFileLoc);
                ProjectLoaded = true;
                ProjectSavingInProgress = false;
                TreeViewModel.UpdateProjectName(ProjectName);
                // Records when the project was last saved; later copies receive this value.
                SaveTime = DateTime.Now;
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Saved.", StatusBarMessage.Successful, 10000, "SaveProject");
                MainWindowModel.ScriptHandle.StoreVariable("ProjectName", ProjectName);
                LoadingAnimationModel.Instance.HideAnimation();
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(Resources.ProjectSaveFailed, StatusBarMessage.Failed, 25000, "SaveProject");
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.ProjectSaveFailed + ". Message: " + ex.Message, Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "SaveProject");
                ProjectSavingInProgress = false;
                return -1;
            }

        }

        /// <summary>
        /// Saved Project As New Project
        /// </summary>
        public int SaveProjectAs(string file_location = "")
        {
            try
            {
                string projectName = string.Empty;

                ProjectSavingInProgress = true;
                if (ProjectLoaded)
                {
                    if (!string.IsNullOrEmpty(file_location))
                    {
                        if (!Directory.Exists(file_location))
                        {
                            ////The folder which was selected doesnt exist so create a folder with the file location
                            Directory.CreateDirectory(file_location);
                        }
                        // The chosen folder's own name is appended once more, so that the new
                        // project ends up inside it. For example, D:\Jobs\Bridge_A becomes
                        // D:\Jobs\Bridge_A\Bridge_A, and the timestamp step then turns that into
                        // D:\Jobs\Bridge_A\Bridge_ followed by the timestamp.
                        file_location = Path.Combine(file_location, Path.GetFileName(file_location));
                        int findIndex = file_location.LastIndexOf('_');
                        //If directory exists with the name like ProjectName_MMDDYYYY
                        if (findIndex != -1 && new DirectoryInfo(file_location).Name.Contains("_"))
                        {
                            // This timestamp is dash-separated, unlike the compact 14-digit form
                            // used in SaveProject and NewProject.
                            file_location = file_location.Substring(0, findIndex) + "_" + $"{DateTime.Now:yyyy-MM-dd-HH-mmss}" + "\\";
                            Directory.CreateDirectory(file_location);
                            projectName = new DirectoryInfo(file_location).Name;
                        }
                        else
                        {
                            file_location = file_location + "_" + $"{DateTime.Now:yyyy-MM-dd-HH-mmss}" + "\\";
                            Directory.CreateDirectory(file_location);
                            projectName = new DirectoryInfo(file_location).Name;
                        }
                    }
                    else
                    {
                        // Unlike SaveProject, this passes false as the last argument to the
                        // save-location dialog; the extension is then stripped from the chosen
                        // path in the same way.
                        file_location = CFileHandle.GetFileSaveLocation("MeasureProProject", "File(*.apimp)|*.apimp|All files (*.*)|*.*", false);
                        if (string.IsNullOrEmpty(file_location))
                        {
                            LogError.logger.Error("User cancelled save location choose operation");
                            ProjectSavingInProgress = false;
                            return -1;
                        }
                        projectName = Path.GetFileNameWithoutExtension(file_location);
                        if (Path.HasExtension(file_location))
                        {
                            file_location = Path.ChangeExtension(file_location, null);
                        }
                    }
                    CopyProjectFiles(this.AutoSaveDirectory, file_location);
                }
                else
                {
                    // With nothing loaded yet, there is no current folder to copy from, so the
                    // first-save logic is used.
                    return SaveProject(file_location);
                }
                ProjectSavingInProgress = true;
                LoadingAnimationModel.Instance.ShowAnimation(true, true);
                //Delete any old apimp file in the folder
                var deleteFileExts = Directory.GetFiles(file_location, "*.apimp");
                if (deleteFileExts.Length > 0)
                {
                    foreach(string file in deleteFileExts)
                    {
                        File.Delete(file);
                    }
                }
                
                string completeFileLoc = Path.Combine(file_location, projectName + ".apimp");
                SaveProjectAPIMPfile(file_location, projectName);
                SaveProjectAPIMPfile(AutoSaveDirectory, projectName);
                this.ProjectDirectory = file_location;
                this.ProjectName = projectName;
                UpdateRegistrywithRecentProjectLoad(completeFileLoc);
                ProjectLoaded = true;
                TreeViewModel.UpdateProjectName(ProjectName);
                SaveTime = DateTime.Now;
                LoadingAnimationModel.Instance.HideAnimation();
                // Writes the new project folder to the log.
                LogError.logger.Error(this.ProjectDirectory);
                MainWindowModel.ScriptHandle.StoreVariable("ProjectName", ProjectName);
                ProjectSavingInProgress = false;
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Saved.", StatusBarMessage.Successful, 10000, "SaveProjectAs");
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                ProjectSavingInProgress = false;
                return -1;
            }

        }

        /// <summary>
        /// Waits for pending point saves, then copies sourceDirectory into destinationDirectory,
        /// creating the destination if needed, and deletes the top-level .apimp files it received
        /// so that the caller can write a marker under a new name. Returns
        /// MP_PROJECT_DIRECTORY_EMPTY or MP_SAVE_LOCATION_INVALID for an empty argument,
        /// MP_PROJECT_COPY_FILES_SUCCESSFUL on success, and MP_TASK_FAILED after logging an
        /// exception.
        /// </summary>
        private MPError.ErrorCode CopyProjectFiles(string sourceDirectory, string destinationDirectory)
        {
            try
            {
                if (ThreadPoolForPointsSave.Count > 0)
                {
                    LogError.logger.Info("Auto saving in progress. Waiting for " + ThreadPoolForPointsSave.Count.ToString() + " threads to complete auto save to complete");
                    SpinWait.SpinUntil(() => ThreadPoolForPointsSave.Count < 1 && !CloseWithOutSaving);
                    LogError.logger.Info("CheckIfSavingIsInProgress: Auto saved completed");
                }
                DirectoryInfo directory = null;
                if (!string.IsNullOrEmpty(sourceDirectory))
                {
                    directory = new DirectoryInfo(sourceDirectory);
                }
                else
                {
                    return MPError.ErrorCode.MP_PROJECT_DIRECTORY_EMPTY;
                }

                if (string.IsNullOrEmpty(destinationDirectory))
                {
                    return MPError.ErrorCode.MP_SAVE_LOCATION_INVALID;
                }

                if (Path.HasExtension(destinationDirectory))
                {
                    Path.ChangeExtension(destinationDirectory, null);
                }
                if (!Directory.Exists(destinationDirectory))
                {
                    Directory.CreateDirectory(destinationDirectory);
                }
                // SaveTime is passed into the copy here as well; subfolders are included because
                // the third argument is true.
                MeasureProUtilities.DirectoryCopy(directory.FullName, destinationDirectory, true, SaveTime);
                foreach (FileInfo file in new DirectoryInfo(destinationDirectory).GetFiles())
                {
                    // This comparison is case-sensitive, and only files directly inside the
                    // destination are checked.
                    if (Path.GetExtension(file.Name) == ".apimp")
                    {
                        file.Delete();
                    }
                }

                return MPError.ErrorCode.MP_PROJECT_COPY_FILES_SUCCESSFUL;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return MPError.ErrorCode.MP_TASK_FAILED;
        }


        /// <summary>
        /// Save Files In Autosaved Folder as New Project Also This is useful In when the Project Load failed.
        /// </summary>
        public int SaveAutoSaved(string autoSavedTempPath = "")
        {
            try
            {
                if (ThreadPoolForPointsSave.Count > 0)
                {
                    LogError.logger.Info("Auto saving in progress. Waiting for " + ThreadPoolForPointsSave.Count.ToString() + " threads to complete auto save to complete");
                    SpinWait.SpinUntil(() => ThreadPoolForPointsSave.Count < 1 && !CloseWithOutSaving);
                    LogError.logger.Info("CheckIfSavingIsInProgress: Auto saved completed");
                }
                DirectoryInfo directory = null;

                if (string.IsNullOrEmpty(autoSavedTempPath))
                {
                    directory = new DirectoryInfo(AutoSaveDirectory);
                    autoSavedTempPath = AutoSaveDirectory;
                }
                else
                {
                    directory = new DirectoryInfo(autoSavedTempPath);
                }

                FileInfo[] fileInfoArray = directory.GetFiles();
                DirectoryInfo[] directoryInfoArray = directory.GetDirectories();

                // A source with subfolders but no top-level files still counts as empty.
                if (fileInfoArray.Length < 1)
                {
                    LogError.logger.Info("Project directory is empty:  " + autoSavedTempPath);
                    return -1;
                }

                //String Variable declaration
                string fileLocation = "";
                fileLocation = CFileHandle.GetFileSaveLocation("MeasureProProject", "File(*.apimp)|*.apimp|All files (*.*)|*.*", false);

                if (string.IsNullOrEmpty(fileLocation))
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseSelectAFile,
                        Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "SaveAutoSaved");
                    LogError.logger.Info("file_location: " + fileLocation);
                    return -1;
                }

                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                string projectName = "";
                try
                {
                    // The project name is everything before the first dot of the chosen file name,
                    // so Bridge.v2.apimp gives Bridge, and the folder is created next to the
                    // chosen file.
                    projectName = Path.GetFileName(fileLocation).Split('.').First();
                    string rootLoc = Path.Combine(Path.GetDirectoryName(fileLocation), projectName);

                    if (!Directory.Exists(rootLoc))
                    {
                        Directory.CreateDirectory(rootLoc);
                    }

                    foreach (FileInfo file in fileInfoArray)
                    {
                        // Existing markers are skipped so that the only marker in the new folder
                        // is the one written below; all other files overwrite same-named files.
                        if (file.Extension != ".apimp")
                        {
                            string tempPath = Path.Combine(rootLoc, file.Name);
                            file.CopyTo(tempPath, true);
                        }
                    }

                    // A subfolder is transferred only if no folder of that name exists yet in the
                    // target. On the same drive root it is moved, so it leaves the source folder;
                    // otherwise it is copied and stays in the source.
                    foreach (DirectoryInfo subdir in directoryInfoArray)
                    {
                        if (Directory.Exists(subdir.FullName))
                        {
                            if (!Directory.Exists(Path.Combine(rootLoc, subdir.Name)))
                            {
                                if (Directory.GetDirectoryRoot(subdir.FullName) == Directory.GetDirectoryRoot(Path.Combine(rootLoc, subdir.Name)))
                                {
                                    // Use the Move method to move between directories, because
                                    // it's immediate.
                                    Directory.Move(subdir.FullName, Path.Combine(rootLoc, subdir.Name));
                                }
                                else
                                {
                                    // If the subdirectories are on different logical drives, use the 
                                    // method to copy and then delete.
                                    MeasureProUtilities.DirectoryCopy(subdir.FullName, Path.Combine(rootLoc, subdir.Name), true);
                                }
                            }
                        }
                    }
                    string completeFileLoc = Path.Combine(rootLoc, projectName + ".apimp");

                    SaveProjectAPIMPfile(rootLoc, projectName);
                    // ProjectLoaded and SaveTime are left unchanged here, unlike in the other save
                    // paths.
                    this.ProjectDirectory = rootLoc;
                    this.ProjectName = projectName;
                    UpdateRegistrywithRecentProjectLoad(completeFileLoc);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return -1;
                }

                LoadingAnimationModel.Instance.HideAnimation();

                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }

        /// <summary>
        /// Generate Project APIMP File
        /// </summary>
        /// <param name="file_location">Location of project</param>
        /// <param name="projectName">Name Of Project</param>
        private int SaveProjectAPIMPfile(string file_location, string projectName)
        {
            try
            {
                string completeFileLoc = Path.Combine(file_location, projectName + ".apimp");

                List<string> ext = new List<string>() { "apimp" };
                // The extension match ignores case and the leading dot, so both Bridge.APIMP and
                // Bridge.apimp are found.
                IEnumerable<string> apimp_file = Directory.EnumerateFiles(file_location, "*.*", SearchOption.AllDirectories)
                                        .Where(s => ext.Contains(Path.GetExtension(s).TrimStart('.').ToLowerInvariant()));
                if (apimp_file.Count() > 0)
                {
                    foreach (string s in apimp_file)
                    {
                        // Paths are compared as plain strings, so a file that is the target but is
                        // spelled differently would also be deleted.
                        if (s != completeFileLoc)
                        {
                            File.Delete(s);
                        }
                    }
                }
                APIMPFileContents fileContents = new APIMPFileContents();
                JObject projectAPIMPFileContent = new JObject(new JProperty("MPVersion", fileContents.Version));
                // WriteAllText creates the file or replaces an existing one, so repeating the call
                // leaves a single current marker.
                File.WriteAllText(completeFileLoc, projectAPIMPFileContent.ToString());
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        #endregion
    }
}
