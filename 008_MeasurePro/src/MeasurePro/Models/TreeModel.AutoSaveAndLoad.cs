/*
 * Saves large point lists to disk and loads a whole project back into the tree model. Saving
 * splits a list into MessagePack chunks: one delegate serializes them into a blocking queue while
 * another writes each chunk to its own numbered file, and the running task's entry is removed from
 * ThreadPoolForPointsSave when it finishes. The autosave timer handler waits for that registry to
 * empty before calling SaveProject, so an autosave does not overlap chunk writes. Load checks and
 * resolves the project file, clears current data, runs the per-type loaders in parallel, copies
 * the project into AutoSaveDirectory, then rebuilds the tree hierarchy; each of its return paths
 * sets ProjectLoadWaitEvent and clears ProjectLoadingInProgress.
 */
using API.Globals;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Views;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using Newtonsoft.Json;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Management;
using System.Reflection;
using System.Runtime.Serialization;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Threading;
using System.Threading.Tasks;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using System.Xml.Linq;
using MeasurePro.Dialogues;
using System.Linq.Expressions;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Auto Save DIrectory
        /// </summary>
        public string AutoSaveDirectory { get; set; }

        /// <summary>
        /// Writes points in chunks under DirectoryName/identifierName, one file per chunk named by
        /// a running counter plus extension. If the chunk size were 1000 and the list held 2500
        /// points, the files would be 0.txt, 1.txt and 2.txt holding 1000, 1000 and 500 points.
        /// Serializing and writing overlap through a producer/consumer queue, and the caller's task
        /// id is removed from ThreadPoolForPointsSave on the way out so waiting autosaves can
        /// proceed.
        /// </summary>
        private int SaveLargeListDataUsingMessagePackSerializer<T>(List<T> points, MPDataType mPDataType, string DirectoryName, string identifierName, string extension = ".txt")
        {
            int return_type = -1;
            int index;
            int number_of_serialize;
            BlockingCollection<byte[]> point_blocking_collection;
            try
            {
                DirectoryInfo dir_info = new DirectoryInfo(DirectoryName);
                // An empty list returns before the target folder is touched, so any folder left by
                // an earlier save of this identifier stays as it was.
                if (points.Count < 1)
                {
                    ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                    return return_type;
                }

                number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime;
                index = 0;
                Stopwatch watch_timer = Stopwatch.StartNew();
                // The whole folder is deleted first so that chunk files from an earlier, longer
                // save (for example a stale 5.txt) cannot remain beside the new, shorter set.
                if (Directory.Exists(Path.Combine(DirectoryName, identifierName)))
                {
                    Directory.Delete(Path.Combine(DirectoryName, identifierName), true);
                }
                dir_info = Directory.CreateDirectory(Path.Combine(DirectoryName, identifierName));
                // CAD data is written in chunks twice the normal size, which halves the number of
                // files for the same point count.
                if (mPDataType == MPDataType.CAD)
                {
                    number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime * 2;
                }
                int counter = 0;
                // The queue is unbounded, so the serializer never blocks on Add even when the
                // writer falls behind or has stopped.
                point_blocking_collection = new BlockingCollection<byte[]>();
                var SerializeTask = new System.Action(() =>
                {
                    Stopwatch serialize_time = Stopwatch.StartNew();
                    do
                    {
                        // Checked before every chunk; breaking out of the loop still reaches
                        // CompleteAdding below, so the writer's enumeration can end.
                        if (CloseWithOutSaving)
                        {
                            ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                            break;
                        }
                        // The captured chunk size shrinks for the final slice so GetRange never
                        // reads past the end; with 2500 points and index 2000, a chunk size of
                        // 1000 becomes 500.
                        if ((points.Count - index) < number_of_serialize)
                        {
                            number_of_serialize = (points.Count - index);
                        }
                        // GetRange copies the slice, and each chunk is serialized on its own as a
                        // List<T>, so every file can be deserialized independently.
                        byte[] bData = MessagePackSerializer.Serialize(points.GetRange(index, number_of_serialize));
                        point_blocking_collection.Add(bData);
                        index += number_of_serialize;
                    } while (index < points.Count);
                    // Marking the queue complete is what ends GetConsumingEnumerable in the
                    // writer; without it the writer would block forever and Parallel.Invoke would
                    // never return.
                    point_blocking_collection.CompleteAdding();
                    serialize_time.Stop();
                    LogError.logger.Debug("Serialize of " + identifierName + ". Took " + serialize_time.ElapsedMilliseconds.ToString() + " ms.");
                });
                var WriteTask = new System.Action(() =>
                {
                    Stopwatch write_timer = Stopwatch.StartNew();
                    // Blocks until a chunk is queued or adding is complete, and yields chunks in
                    // the order they were added.
                    foreach (var item in point_blocking_collection.GetConsumingEnumerable())
                    {
                        // When the writer stops early the serializer can keep adding, which the
                        // unbounded queue absorbs without blocking.
                        if (CloseWithOutSaving)
                        {
                            ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                            break;
                        }
                        // Only this one consumer increments counter, so file numbers follow the
                        // order of the chunks in the list; FileMode.Create overwrites a file of
                        // the same name.
                        using (Stream stream = File.Open(Path.Combine(dir_info.FullName, counter++.ToString() + extension), FileMode.Create, FileAccess.Write))
                        {
                            stream.Write(item, 0, item.Length);
                        }
                    }
                    write_timer.Stop();
                    LogError.logger.Debug("Writing " + identifierName + ". Took " + write_timer.ElapsedMilliseconds.ToString() + " ms.");
                });
                // Runs both delegates concurrently and returns only when both have finished; an
                // exception inside either reaches the handlers below wrapped in an
                // AggregateException.
                Parallel.Invoke(SerializeTask, WriteTask);
                watch_timer.Stop();
                LogError.logger.Info("Serialize and writing for " + identifierName + " took:  " + watch_timer.ElapsedMilliseconds.ToString() + " ms size: " + points.Count.ToString());
            }
            catch (SecurityException sec_ex)
            {
                LogError.logger.Error("SecurityException Message: " + sec_ex.Message);
                LogError.logger.Error("SecurityException Stack Trace: " + sec_ex.StackTrace);
            }
            catch (IOException ioex)
            {
                // The message box is raised through InvokeUIAction because this method runs off
                // the UI thread.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "SaveLargeListDataUsingMessagePackSerializer");
                });
                LogError.logger.Error("IOException Message: " + ioex.Message);
                LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Removes this task's entry from the shared registry so that SaveElapsed's wait for
            // running chunk saves can finish.
            if ((ThreadPoolForPointsSave != null) && (ThreadPoolForPointsSave.Count > 0))
            {
                ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
            }
            return return_type;
        }

        /// <summary>
        /// Timer callback for autosave. Nothing is saved until a project is loaded, and any
        /// exception is logged rather than allowed to escape into the timer thread.
        /// </summary>
        public void SaveElapsed(Object source, ElapsedEventArgs e)
        {
            try
            {
                LogError.logger.Info("Auto Save Triggered");
                if (!ProjectLoaded)
                {
                    return;
                }
                if (ThreadPoolForPointsSave.Count > 0)
                {
                    LogError.logger.Info("Auto saving in progress. Waiting for " + ThreadPoolForPointsSave.Count.ToString() + " threads to complete auto save to complete");
                    // Spins until every chunk-saving task has removed itself from the registry and
                    // CloseWithOutSaving is false, so the project save that follows does not start
                    // while chunk files are still being written.
                    SpinWait.SpinUntil(() =>
                   {
                       return (ThreadPoolForPointsSave.Count < 1 && !CloseWithOutSaving);
                   });
                    LogError.logger.Info("CheckIfSavingIsInProgress: Auto saved completed");
                }
                // ProjectSavingInProgress prevents a second save from starting while one is
                // already running; in that case this tick is only logged.
                if (!ProjectSavingInProgress)
                {
                    SaveProject(ProjectDirectory);
                }
                else
                {
                    LogError.logger.Error("Project Save Already In Progress. Autosave skipped.");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Wraps UpdateHoopsCameraDetails so the camera state is stored at path, returning 0 on
        /// success and -1 after logging any exception; the empty default path is passed through
        /// unchanged.
        /// </summary>
        public int SaveHoopsCameraDetails(string path = "")
        {
            int return_type = -1;
            try
            {
                UpdateHoopsCameraDetails(path);
                return_type = 0;
            }
            catch (SecurityException sec_ex)
            {
                LogError.logger.Error("SecurityException Message: " + sec_ex.Message);
                LogError.logger.Error("SecurityException Stack Trace: " + sec_ex.StackTrace);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return return_type;
        }

        /// <summary>
        /// Loads the project at file_location, a folder or a file, and returns 0 on success or -1
        /// on any refusal or failure. load_after_save allows reloading the folder that is already
        /// the current ProjectDirectory, which is otherwise refused.
        /// </summary>
        public async Task<int> Load(string file_location, bool load_after_save = false)
        {
            try
            {
                LogError.logger.Info("Started Loading Project");
                // Loading is refused while any instrument is connected; the wait event is set
                // before returning so callers waiting on a load are released.
                if (AnyInstrumentConnected())
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProjectInstrumentIsConnectedPleaseDisconnectAndTryAgain, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Information);
                    ProjectLoadWaitEvent.Set();
                    ProjectLoadingInProgress = false;
                    return -1;
                }
                // Resetting the event makes any code waiting on ProjectLoadWaitEvent block until
                // this load ends and sets it again.
                ProjectLoadingInProgress = true;
                ProjectLoadWaitEvent.Reset();
                CancelProjectLoading = false;
                ProjectLoadError ProjectLoadErrorDialogue = null;
                // The error dialogue is constructed through InvokeUIAction so the WPF window is
                // created on the UI thread; it is handed to ProjectLoadOutOfSyncCheck near the
                // end.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProjectLoadErrorDialogue = new ProjectLoadError();
                });
                
                // A path with no extension is treated as a folder and the first *.apimp file found
                // in it is used, so a folder Proj holding Bridge.apimp becomes Proj\Bridge.apimp.
                if (!Path.HasExtension(file_location))
                {
                    DirectoryInfo DirInfo = new DirectoryInfo(file_location);
                    var files_info = DirInfo.GetFiles("*.apimp");
                    if (files_info.Length == 0)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpThisDirectoryDoesntHaveAn_apimpFilePleaseCheckAndLoadAgain, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                        ProjectLoadWaitEvent.Set();
                        ProjectLoadingInProgress = false;
                        return -1;
                    }
                    file_location = Path.Combine(file_location, files_info[0].ToString());
                }
                string directory_path = Path.GetDirectoryName(file_location);
                // Plain string equality is used, so a path differing only in letter case or a
                // trailing separator counts as a different project.
                if ((directory_path == ProjectDirectory) && !load_after_save)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpThisProjectIsAlreadyLoaded, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                    LogError.logger.Error("Project Already Loaded: " + directory_path);
                    ProjectLoadWaitEvent.Set();
                    ProjectLoadingInProgress = false;
                    return -1;
                }
                // The project name is the file name without its extension, with "Unknown Project"
                // used when that comes out empty.
                string import_name = Path.GetFileNameWithoutExtension(file_location);
                if (String.IsNullOrEmpty(import_name))
                {
                    import_name = "Unknown Project";
                    LogError.logger.Info("No Improt name parsed. Setting project name to Unknown Project");
                }
                LogError.logger.Info("Loading Project from :" + file_location);
                Stopwatch watch_timer = Stopwatch.StartNew();

                Object treedetails = null;
                bool old_project_handle = false;
                // The project file is rebuilt from the folder and the name, so passing
                // Proj\Bridge.xyz still requires Proj\Bridge.apimp to exist.
                string project_file_location = Path.Combine(directory_path, import_name + ".apimp");
                if (File.Exists(project_file_location))
                {
                    // Three version cases: below InstrumentChangesVersion the project is treated
                    // as old and upgraded; at or above NewProjectVersion it loads normally;
                    // anything between the two is refused.
                    if (CompareProjectVersion(project_file_location, Constants.InstrumentChangesVersion) < 0)
                    {
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupMakeABackupOfOldProject + "\n\n" + Properties.Resources.PopUpLoadingTimeToLoadThisProjectWillVaryBasedOnTheProjectSize, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question) == MessageBoxResult.Yes)
                        {
                            Stopwatch backup_watch_timer = Stopwatch.StartNew();
                            // The backup copies the whole folder before anything is changed; an
                            // empty returned path means it failed, and the user may then abort or
                            // continue without a backup.
                            string backup_path = MeasureProUtilities.CreateBackUpOfWholeDirectory(directory_path, false, "_old_project_bckup");
                            backup_watch_timer.Stop();
                            LogError.logger.Info("Backup Of Old Project took :" + backup_watch_timer.ElapsedMilliseconds.ToString() + " ms.");
                            if (String.IsNullOrEmpty(backup_path))
                            {
                                if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopupMakeABackupOfOldProjectFailed + "\n\n" + Properties.Resources.GenericMessDoYouWishToContinue, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Error) == MessageBoxResult.No)
                                {
                                    ProjectLoadWaitEvent.Set();
                                    ProjectLoadingInProgress = false;
                                    return -1;
                                }
                            }
                            else
                            {
                                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpABackUpIsCreatedInThisLocation + "\n\n" + backup_path, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Information);
                            }
                        }
                        // Set whether or not the user asked for a backup, so old projects are
                        // always reorganized and have their .apimp file rewritten later.
                        old_project_handle = true;
                    }
                    else
                    {
                        if (CompareProjectVersion(project_file_location, Constants.NewProjectVersion) >= 0)
                        {
                            old_project_handle = false;
                        }
                        else
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error);
                            ProjectLoadWaitEvent.Set();
                            ProjectLoadingInProgress = false;
                            return -1;
                        }

                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpThisDirectoryDoesntHaveAn_apimpFilePleaseCheckAndLoadAgain, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Information);
                    ProjectLoadWaitEvent.Set();
                    ProjectLoadingInProgress = false;
                    return -1;
                }
                // From here the current model is cleared, so later failures leave no previous
                // project to fall back on.
                LoadingAnimationModel.Instance.ShowAnimation(true, true);
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project is Loading.", StatusBarMessage.Information, 1800000);
                DeleteAllDataBeforeProjectLoad();

                VisualizeUtilities.ClearAllSegments();

                // These are UI features, not actual items in the tree.
                bool displayAnnotationsCurrentSetting = MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations;
                // Annotations are switched off for the duration of the load and switched back on
                // after a successful load.
                if (displayAnnotationsCurrentSetting)
                {
                    MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations = false;
                    LogError.logger.Info("Display Annotation Set To False.");
                }
                // This section of the code loads all the data from the MPD files. 
                {
                    // Coordinate systems, device positions and instruments load synchronously on
                    // this thread, and old projects are reorganized, all before any of the
                    // parallel loaders below start.
                    LoadCoordinateSystemsFromProject(directory_path, treedetails);
                    LoadDeviePositionFromProject(directory_path, treedetails);
                    LoadInstrumentFromProject(directory_path, treedetails);
                    if (old_project_handle)
                    {
                        ReorganizeDevicePositionAndInstrumentsForOldProject(directory_path);
                        LogError.logger.Info("Old Project. Reorganizing DP and Instruments.");
                    }
                    // Each data type loads on its own task started on the default scheduler, so
                    // points, features, paths, reports, relationships, colormaps, meshes and point
                    // clouds are read concurrently.
                    var load_points_task = new System.Threading.Tasks.Task(() => { LoadPointsFromProject(directory_path, treedetails); }
                        );
                    load_points_task.Start();
                    var load_features_task = new System.Threading.Tasks.Task(() =>
                    {
                        LoadFeaturesFromProject(directory_path, treedetails);
                    });
                    load_features_task.Start();
                    var load_path_task = new System.Threading.Tasks.Task(() => { LoadPathFromProject(directory_path, treedetails); });
                    load_path_task.Start();
                    var load_report_task = new System.Threading.Tasks.Task(() => { LoadReportFromProject(directory_path, treedetails); });
                    load_report_task.Start();
                    var load_relationship_task = new System.Threading.Tasks.Task(() => { LoadRelationshipFromProject(directory_path, treedetails); });
                    load_relationship_task.Start();
                    var load_colormaps_task = new System.Threading.Tasks.Task(() => { LoadColormapFromProject(directory_path, treedetails); });
                    load_colormaps_task.Start();
                    Task load_mesh_task = new System.Threading.Tasks.Task(() => { LoadMeshDataFromProject(directory_path, treedetails); });
                    load_mesh_task.Start();

                    Task load_cad_task = new System.Threading.Tasks.Task(() => { LoadPointCloudsFromProject(directory_path, treedetails); });
                    load_cad_task.Start();

                    // Copying project to AutoSaveDirectory 
                    if (Directory.Exists(AutoSaveDirectory))
                    {
                        Directory.Delete(AutoSaveDirectory, true);
                    }
                    Directory.CreateDirectory(AutoSaveDirectory);
                    Task copy_project_task = null;
                    // For current-format projects the copy into the autosave folder runs alongside
                    // the loaders; old projects are copied only after all loaders finish.
                    if (!old_project_handle)
                    {
                        copy_project_task = new System.Threading.Tasks.Task(() => { MeasureProUtilities.DirectoryCopy(directory_path, AutoSaveDirectory, true); });
                        copy_project_task.Start();
                    }

                    try
                    {
                        if (copy_project_task != null)
                        {
                            // ConfigureAwait(false) lets the rest of Load continue on a
                            // thread-pool thread rather than the caller's context. WhenAll
                            // surfaces one failure, which is logged, and loading carries on with
                            // whatever data did load.
                            await System.Threading.Tasks.Task.WhenAll(load_points_task, load_features_task, load_path_task, load_report_task, load_relationship_task, load_colormaps_task, load_mesh_task, load_cad_task, copy_project_task).ConfigureAwait(false);
                        }
                        else
                        {
                            await System.Threading.Tasks.Task.WhenAll(load_points_task, load_features_task, load_path_task, load_report_task, load_relationship_task, load_colormaps_task, load_mesh_task, load_cad_task).ConfigureAwait(false);
                        }
                    }
                    catch (OperationCanceledException ocex)
                    {
                        LogError.logger.Error("OperationCanceledException Message: " + ocex.Message);
                        LogError.logger.Error("OperationCanceledException Stack Trace: " + ocex.StackTrace);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                    if (old_project_handle)
                    {
                        Stopwatch copy_timer = Stopwatch.StartNew();
                        MeasureProUtilities.DirectoryCopy(directory_path, AutoSaveDirectory, true);
                        copy_timer.Stop();
                        LogError.logger.Info("Copying Project Data To Auto Save Directory Took :" + copy_timer.ElapsedMilliseconds.ToString() + " ms.");
                    }
                    // Writes a .apimp file for the project name into the autosave folder next to
                    // the copied data.
                    SaveProjectAPIMPfile(AutoSaveDirectory, import_name);
                }
                // Project loading Cancelation Handle
                if (CancelProjectLoading)
                {
                    // When CancelProjectLoading has been set, the partly loaded data and the
                    // temporary project folder are removed, the autosave folder is recreated, and
                    // a world frame and starting device position are added back, leaving an empty
                    // working model.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpDirectoryPathLongForWindows, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Information);
                    LoadingAnimationModel.Instance.HideAnimation();
                    ProjectLoadWaitEvent.Set();
                    ProjectLoadingInProgress = false;
                    DeleteAllDataBeforeProjectLoad();
                    DeleteTempProjectDirectory();
                    Directory.CreateDirectory(AutoSaveDirectory);
                    InsertWorldFrame();
                    AddDevicePositionOnStartUp();
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Loading Failed.", StatusBarMessage.Failed, 50000);
                    return -1;
                }
                // This just loads all the hierarchy structure.
                string file_name = Path.Combine(directory_path, "det.apimptd");
                Task construct_tree_task = null;
                if (File.Exists(file_name))
                {
                    using (Stream stream = File.Open(file_name, FileMode.Open))
                    {
                        // The binder given to BinaryFormatter decides which types the stream's
                        // type names are resolved to.
                        var bformatter = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                        try
                        {
                            treedetails = bformatter.Deserialize(stream);
                        }
                        catch (SerializationException ex)
                        {
                            LogError.logger.Error("SerializationException Message: " + ex.Message);
                            LogError.logger.Error("SerializationException Stack Trace: " + ex.StackTrace);
                        }
                    }
                    if (treedetails != null)
                    {
                        // The tree is rebuilt on a background task; the as cast gives null if the
                        // stored object is not a TreeDS of TreeNodeDetails.
                        construct_tree_task = new System.Threading.Tasks.Task(() => { TreeViewModel.UpdateTreeStructureFromProject(treedetails as API.Globals.TreeDS<API.Globals.TreeNodeDetails>, import_name); });
                        construct_tree_task.Start();
                    }
                }
                else
                {
                    // Without a hierarchy file the tree is rebuilt from the loaded data instead,
                    // after telling the user the project looks corrupted.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProjectSeemsCorruptedTryingToRecover, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Information);
                    RecoverCorruptedTreeFileFromData();
                    LoadingAnimationModel.Instance.HideAnimation();
                }

                // Just in case to make sure that all the relationship are calculated.
                ReCalculateRelationShip();
                UpdateAnnotationsForRelationshipsAfterProjectLoad();
                LoadCADFromProject(directory_path, treedetails);

                // ProjectDirectory changes only here, so until this point the already-loaded check
                // compares against the previous project.
                ProjectDirectory = directory_path;
                ProjectLoadOutOfSyncCheck(ProjectLoadErrorDialogue);
                ProjectLoaded = true;
                ProjectName = import_name;
                UpdateRegistrywithRecentProjectLoad(file_location);
                if (construct_tree_task != null)
                {
                    // Waits for the tree to be built before colormap visibility is reset with an
                    // empty exclusion list; an exception from the tree task comes out of Wait
                    // wrapped in AggregateException and is handled by the outer catch.
                    construct_tree_task.Wait();
                    List<string> exclude_guids = new List<string>();
                    ResetColormapVisibility(exclude_guids,true);
                }
                ReorganizeDevicePositionNodes();

                if (old_project_handle)
                {
                    // For old projects the .apimp file in the original folder is written again
                    // through SaveProjectAPIMPfile after the data has been reorganized.
                    SaveProjectAPIMPfile(directory_path, import_name);
                }
                MeasureProUtilities.ForceGarbageCollector();
                watch_timer.Stop();
                LogError.logger.Info("Project Loading took :" + watch_timer.ElapsedMilliseconds.ToString() + " ms");
                // Restoring it to whatever value it was before the load.
                if (displayAnnotationsCurrentSetting)
                {
                    watch_timer.Restart();
                    MeasureProSetting.MPSettings.FeatureProperties.DisplayAnnotations = displayAnnotationsCurrentSetting;
                    watch_timer.Stop();
                    LogError.logger.Info("Turning Back Annotations On Took:" + watch_timer.ElapsedMilliseconds.ToString() + " ms");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                ProjectLoadWaitEvent.Set();
                ProjectLoadingInProgress = false;
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Loading Failed.", StatusBarMessage.Failed, 50000);
                return -1;
            }
            // Normal completion releases waiters and clears the loading flag before the camera and
            // point cloud messages below.
            LoadingAnimationModel.Instance.HideAnimation();
            ProjectLoadWaitEvent.Set();
            ProjectLoadingInProgress = false;
            // The saved camera is restored from the project folder when that setting is on;
            // otherwise the view is fitted to the loaded model.
            if (MeasureProSetting.MPSettings.VisualizeSettings.SaveVisualizerCameraLocationWithProject)
            {
                LoadHoopsCameraDetailsFromProject(ProjectDirectory);
            }
            else
            {
                VisualizeUtilities.FitView();
            }
            VisualizeUtilities.DumpMemoryUsuageDetailsOfHoops();
            // Setting save time to release any flag set when project is loaded and saved.
            SaveTime = DateTime.Now;
            // Showing error message about any reason for not loading point cloud and exception related in Hoops is any
            foreach (var point_cloud_name in PointCloudLoadingErrors)
            {
                SavePCDetails(point_cloud_name, false);
            }
            MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Project Loaded.", StatusBarMessage.Successful, 10000);
            return 0;
        }
    }
}
