/*
 * Rebuilds a saved project's coordinate frames, generated paths, instruments, reports and
 * relationships from the per-item files in its Data folder. Each loader gets the project folder
 * and first checks for a single-file archive (such as ali.apibin); if one is found it shows the
 * cannot-load message box and reads nothing. Otherwise it lists files by extension, reads each one
 * whole into memory, and deserializes it with BinaryFormatter and a custom binder into a
 * KeyValuePair<string, T>, whose value goes into the matching tree-model container under a lock.
 * Frames and instruments are read one after another on the calling thread, while paths, reports
 * and relationships start one task per file and block until all of them finish. The shared
 * CancelProjectLoading flag is set when a read hits DirectoryNotFoundException, and each loader
 * checks it before every file.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Linq;
using System.Windows;
using System.Diagnostics;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Newtonsoft.Json;
using API;
using MeasurePro.Models.Instruments;
using Loyc.Collections;
using MeasurePro.ViewModels;
using MeasurePro.Properties;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Reads every *.apimpali file in Data in turn on the calling thread and adds each named
        /// frame to the frame container. Returns -1 if ali.apibin exists, if Data is missing, or if
        /// cancellation is seen while looping. Otherwise it returns 0, even when some files failed,
        /// because per-file errors are only logged. Frames added before a cancellation stay in the
        /// container.
        /// </summary>
        private int LoadCoordinateSystemsFromProject(string directory_path, object treedetails)
        {
            DataContainer<API.Globals.CoordinateFrame> all_coordinate_frames_injested_from_files = new DataContainer<API.Globals.CoordinateFrame>();
            // If this file exists, the message-box branch wins even when a Data folder is also
            // present, and the method ends at the final return -1.
            var old_project_alignment_file = Path.Combine(directory_path, "ali.apibin");
            var project_alignment_directory_path = Path.Combine(directory_path, "Data");

            // The message box is only informational; no frames are loaded and the world-frame
            // fallback below is not reached on this path.
            if (File.Exists(old_project_alignment_file))
            {
                LogError.logger.Info("Loading Old Project Created before v2.3.0 ");
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information,
                 false, "LoadCoordinateSystemsFromProject", true);
            }
            else if (System.IO.Directory.Exists(project_alignment_directory_path))
            {
                //Load All Frames needed for Projects
                var all_alignment_files = Directory.GetFiles(project_alignment_directory_path, "*.apimpali");

                // An empty Data folder is not an error: the else branch below still makes sure a
                // world frame exists and returns 0.
                if (all_alignment_files.Count() > 0)
                {
                    try
                    {
                        foreach (string file_path in all_alignment_files)
                        {
                            // Checked before every file, so a flag set earlier, by this loop or
                            // before this method was called, stops the loop at once and leaves a
                            // partial load.
                            if (CancelProjectLoading == true)
                            {
                                LogError.logger.Warn("Project Loading Cancelled");
                                //Return Incomplete Project Load
                                return -1;
                            }

                            try
                            {
                                // Times only this one file's read and deserialize. The result is
                                // logged after insertion, so the time also includes
                                // AddCoordinateFrameFromProject.
                                Stopwatch sw = Stopwatch.StartNew();
                                MemoryStream deserialized = null;
                                // The file is read completely into a MemoryStream, so the
                                // formatter works on memory and the file is no longer open while
                                // deserializing.
                                lock (file_path)
                                {
                                    try
                                    {
                                        deserialized = new MemoryStream(File.ReadAllBytes(file_path));
                                    }
                                    catch (DirectoryNotFoundException e)
                                    {
                                        LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                        LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                        // The shared flag is set instead of returning here, so the
                                        // check just below and the checks in later loaders also
                                        // stop their work.
                                        CancelProjectLoading = true;
                                    }
                                }

                                // When the read failed, deserialized is still null, so this exit
                                // must come before Deserialize is called.
                                if (CancelProjectLoading == true)
                                {
                                    LogError.logger.Warn("Project Loading Cancelled");
                                    //Return Incomplete Project Load
                                    return -1;
                                }
                                // The binder controls how type names stored in the file are
                                // resolved. Frame files use ProjectFileSerializationBinder, the
                                // same binder as instruments and relationships.
                                BinaryFormatter bPath = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                // The file must hold a KeyValuePair<string, CoordinateFrame>; any
                                // other payload throws InvalidCastException. Like deserialization
                                // errors, this is caught by the per-file catch below and the file
                                // is skipped.
                                KeyValuePair<string, API.Globals.CoordinateFrame> pair = (KeyValuePair<string, API.Globals.CoordinateFrame>)bPath.Deserialize(deserialized);
                                try
                                {

                                    // The stored key is ignored; only the frame itself is used
                                    // from here on.
                                    API.Globals.CoordinateFrame tempFrame = pair.Value;

                                    // Files whose frame is null or has a blank DisplayName are
                                    // dropped without any log entry.
                                    if (tempFrame != null && !string.IsNullOrWhiteSpace(tempFrame.DisplayName))
                                    {
                                        lock (CoordinateFramesContainer)
                                        {
                                            // A new frame built from the deserialized one is
                                            // added, not the deserialized instance itself. The
                                            // lock on the container guards the insertion.
                                            AddCoordinateFrameFromProject(new API.Globals.CoordinateFrame(tempFrame));
                                        }
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogError.logger.Error("Exception Message: " + e.Message);
                                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                }

                                // Unlike the other loaders, which log at Debug, this one logs each
                                // file's timing at Info level.
                                sw.Stop();
                                LogError.logger.Info("LoadAlignmentFromProject: Deserialize of" + file_path + " took:  " + sw.ElapsedMilliseconds + " ms ");
                            }
                            catch (AggregateException e)
                            {
                                // Kept apart from the general catch below only so the log names
                                // the exception type. In either case the current file is skipped
                                // and the loop continues.
                                LogError.logger.Error("AggregateException Message: " + e.Message);
                                LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }
                        }

                        //Validate if World Frame is Available else add world frame
                        if (CoordinateFramesContainer is null || CoordinateFramesContainer.Count == 0)
                        {
                            // Runs after the loop, so a folder whose frame files all failed or had
                            // no name still ends up with a world frame. It also runs when the
                            // container is null.
                            InsertWorldFrameProjectLoadOldProject();
                        }

                    }
                    catch (Exception e)
                    {
                        // Reached only for failures outside the per-file try blocks. Logging here
                        // ends the loop early, but the method still returns 0.
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                else
                {
                    //Validate if World Frame is Available else add world frame
                    if (CoordinateFramesContainer is null || CoordinateFramesContainer.Count == 0)
                    {
                        // A Data folder with no frame files still gets a world frame before
                        // returning 0.
                        InsertWorldFrameProjectLoadOldProject();
                    }
                    LogError.logger.Info("No Alignment File Found in : " + project_alignment_directory_path);
                }
                // 0 means Data was processed, not that every file loaded. For example, with three
                // files where one is corrupt, two frames are added and 0 is returned.
                return 0;

            }
            // Reached when the archive file exists or the Data folder is missing.
            return -1;
        }

        /// <summary>
        /// Loads every *.apimppat file in Data on its own task and inserts each named path through
        /// InsertPathFromProject, passing along the project folder. The calling thread blocks until
        /// all tasks finish. Cancellation inside a task only makes that task skip its file, so the
        /// method returns 0 whenever Data exists and -1 when pat.apibin exists or Data is missing.
        /// </summary>
        private int LoadPathFromProject(string directory_path, object treedetails)
        {
            //Open Save For Each Path And Insert seperatley
            var old_project_path_file = Path.Combine(directory_path, "pat.apibin");
            // All item types share this one Data folder and are told apart only by file extension.
            var project_path_directory_path = Path.Combine(directory_path, "Data");

            //Create All Container List
            DataContainer<API.Globals.GeneratedPath> all_generated_paths = new DataContainer<API.Globals.GeneratedPath>();

            //Just to veryfy against the older project formats. should not happen

            if (File.Exists(old_project_path_file))
            {
                //Older ProjectFile.
                LogError.logger.Warn("Loading Old Project Created before v2.3.0 ");
                // Same cannot-load message as the frame loader, shown with the Asterisk icon; no
                // paths are read afterwards.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk,
                 false, "LoadPathFromProject", true);
            }
            else if (System.IO.Directory.Exists(project_path_directory_path))
            {
                //Load All LD_Paths needed for Projects
                var all_ld_paths_files = Directory.GetFiles(project_path_directory_path, "*.apimppat");


                // When there are no path files, only an Info line is logged; nothing is added and
                // 0 is returned.
                if (all_ld_paths_files.Count() > 0)
                {
                    ////Create List To record/gen tasks for required LD_Paths
                    List<Task> tasks = new List<Task>();

                    try
                    {
                        foreach (string file_path in all_ld_paths_files)
                        {
                            try
                            {
                                // Each task captures its own file_path, because a foreach variable
                                // is a fresh variable on each pass. Tasks run in parallel, so
                                // every container write below happens under a lock.
                                Task t = Task.Factory.StartNew(() =>
                                {
                                    // A task that sees the flag skips its file without reading it.
                                    // Tasks that have already passed this check keep working on
                                    // their own files.
                                    if (CancelProjectLoading == true)
                                    {
                                        LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                        return;
                                    }
                                    //Start Stopwatch
                                    Stopwatch sw = Stopwatch.StartNew();
                                    MemoryStream deserialized = null;
                                    // The read itself is not guarded by any other lock, so many
                                    // files can be read at the same time.
                                    lock (file_path)
                                    {
                                        try
                                        {
                                            deserialized = new MemoryStream(File.ReadAllBytes(file_path));
                                        }
                                        catch (DirectoryNotFoundException e)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                            // Set from a worker thread. Tasks that check the flag
                                            // afterwards skip their files, and this task stops at
                                            // the check just below.
                                            CancelProjectLoading = true;
                                        }

                                    }
                                    // Returning from the lambda ends the task normally, so a
                                    // cancelled file does not fault the task or show up in the
                                    // Wait below.
                                    if (CancelProjectLoading == true)
                                    {
                                        //Return Incomplete Project Load
                                        return;
                                    }
                                    else
                                    {
                                        // Path files use a different binder,
                                        // TypeNameConverterForBinarySerializerLADARPath, which
                                        // reports files share.
                                        BinaryFormatter bPath = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.TypeNameConverterForBinarySerializerLADARPath() };
                                        // This deserialize and cast are outside the inner try, so
                                        // a bad file faults its task. The exception then comes out
                                        // of the Wait below as an AggregateException, after all
                                        // the other tasks have finished.
                                        KeyValuePair<string, API.Globals.GeneratedPath> pair = (KeyValuePair<string, API.Globals.GeneratedPath>)bPath.Deserialize(deserialized);

                                        try
                                        {

                                            API.Globals.GeneratedPath tempPath = pair.Value;

                                            // Paths with a null value or a blank DisplayName are
                                            // skipped, just as frames are.
                                            if (tempPath != null && !string.IsNullOrWhiteSpace(tempPath.DisplayName))
                                            {
                                                // Locks LadarPathContainer so only one task at a
                                                // time runs InsertPathFromProject, even though
                                                // deserialization itself runs in parallel.
                                                lock (LadarPathContainer)
                                                {
                                                    InsertPathFromProject(tempPath, directory_path);
                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            LogError.logger.Error("Exception Message: " + e.Message);
                                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                        }

                                        sw.Stop();
                                        // Per-file timing is logged only at Debug level.
                                        LogError.logger.Debug("Deserialize of" + file_path + " took:  " + sw.ElapsedMilliseconds + " ms ");
                                    }
                                });

                                // Every started task is collected so the WhenAll below can wait
                                // for all of them.
                                tasks.Add(t);
                            }
                            catch (AggregateException e)
                            {
                                // These catches only see errors from starting a task. Errors
                                // raised while the task runs are stored in the task and come out
                                // at the Wait below.
                                LogError.logger.Error("AggregateException Message: " + e.Message);
                                LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }
                        }

                        try
                        {
                            LogError.logger.Info("Waiting For Remaining " + tasks.Count + " Threads To complete.");
                            // Blocks the calling thread until every task has completed, faulted or
                            // returned early. Only after that does the method return, so the
                            // container is complete at that point.
                            Task.WhenAll(tasks).Wait();
                        }
                        catch (AggregateException e)
                        {
                            // If one or more tasks faulted, the paths added by the other tasks
                            // stay in place. Only the message of the combined exception is logged,
                            // and the method still returns 0.
                            LogError.logger.Error("AggregateException Message: " + e.Message);
                            LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        }

                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                else
                {
                    // Logged when Data exists but holds no *.apimppat files.
                    LogError.logger.Info("No LD Path File Found in : " + project_path_directory_path);
                }
                // Returned even when some tasks skipped or failed on their files.
                return 0;
            }
            // Returned only when pat.apibin exists or Data is missing.
            return -1;
        }

        /// <summary>
        /// Reads every *.apimpint file in Data one after another, collects the instruments in a
        /// local container keyed by their stored key, and adds them to InstrumentsContainer only
        /// after all files have been read. Returns -1 if cancelled or if Data is missing, and 0
        /// otherwise. This loader only checks that the Data folder exists.
        /// </summary>
        private int LoadInstrumentFromProject(string directory_path, object treedetails)
        {
            //Open Save For Each Path And Insert seperatley
            var old_project_Instrument_file = Path.Combine(directory_path, "int.apibin");
            // Instrument files sit in the same Data folder as every other item type.
            var project_Instrument_directory_path = Path.Combine(directory_path, "Data");

            //Create All Container List
            DataContainer<Instrument> all_instruments = new DataContainer<Instrument>();
            // There is no message-box branch here; a missing Data folder simply returns -1 without
            // clearing the existing instruments.
            if (Directory.Exists(project_Instrument_directory_path))
            {
                //Load All Intruments needed for Projects
                var all_Instrument_files = Directory.GetFiles(project_Instrument_directory_path, "*.apimpint");

                // With no instrument files, the else branch below clears the existing instruments.
                if (all_Instrument_files.Count() > 0)
                {
                    ////Create List To record/gen tasks for required Intruments
                    List<Task> tasks = new List<Task>();

                    try
                    {
                        foreach (var file_path in all_Instrument_files)
                        {
                            try
                            {
                                // Because instruments are only staged locally during this loop,
                                // returning here leaves InstrumentsContainer untouched. Nothing is
                                // added and ClearAllInstruments is not called.
                                if (CancelProjectLoading == true)
                                {
                                    LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                    //Return Incomplete Project Load
                                    return -1;
                                }
                                //Start Stopwatch
                                Stopwatch sw = Stopwatch.StartNew();
                                MemoryStream deserialized = null;
                                lock (file_path)
                                {
                                    try
                                    {
                                        // Same read as the other loaders: only
                                        // DirectoryNotFoundException cancels the load; any other
                                        // error is logged by the outer catch and the file is
                                        // skipped.
                                        deserialized = new MemoryStream(File.ReadAllBytes(file_path));
                                    }
                                    catch (DirectoryNotFoundException e)
                                    {
                                        LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                        LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                        CancelProjectLoading = true;
                                    }
                                }
                                // When the read failed, deserialized is null, so this exit must
                                // come before Deserialize is called.
                                if (CancelProjectLoading == true)
                                {
                                    //Return Incomplete Project Load
                                    return -1;
                                }

                                try
                                {
                                    BinaryFormatter bPath = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                    // Here the deserialize and cast sit inside the try, so a
                                    // corrupt file is logged and skipped instead of failing the
                                    // whole load.
                                    KeyValuePair<string, Instrument> pair = (KeyValuePair<string, Instrument>)bPath.Deserialize(deserialized);


                                    // Instruments are staged by the key stored in each file. Names
                                    // are not checked until after the loop, so instruments without
                                    // a name are staged as well.
                                    lock (all_instruments)
                                    {
                                        all_instruments.Add(pair.Key, pair.Value);
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogError.logger.Error("Exception Message: " + e.Message);
                                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                }

                                sw.Stop();
                                LogError.logger.Debug("Deserialize of" + file_path + " took:  " + sw.ElapsedMilliseconds + " ms ");
                            }
                            catch (AggregateException e)
                            {
                                LogError.logger.Error("AggregateException Message: " + e.Message);
                                LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }
                        }

                        // When no file produced an instrument, for example because every file
                        // failed to deserialize, the existing instruments are cleared. When at
                        // least one was staged, the existing entries are not cleared here before
                        // the new ones are added.
                        if (all_instruments.Count < 1)
                        {
                            //Clear Instrument List as there are no Instruments to import and project loaded is prior to v4.11
                            ClearAllInstruments();
                        }

                        // Staged entries that are null or have a blank DisplayName are skipped
                        // only now, after staging.
                        foreach (var x in all_instruments.GetAllData())
                        {
                            if (x != null && !string.IsNullOrWhiteSpace(x.DisplayName))
                            {
                                lock (InstrumentsContainer)
                                {
                                    // Each instrument is added on the calling thread under a lock
                                    // on InstrumentsContainer, in the order GetAllData returns
                                    // them.
                                    AddInstrumentFromProject(x);
                                }
                            }
                        }

                    }
                    catch (Exception e)
                    {
                        // A failure here, such as one thrown while adding instruments, is logged
                        // and the method still returns 0. Instruments added before the failure
                        // stay in the container.
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                else
                {
                    //Clear Instrument List as there are no Instruments to import and project loaded is prior to v4.11
                    if (all_instruments.Count < 1)
                    {
                        // Nothing has been staged in this branch, so the existing instruments are
                        // cleared when Data holds no instrument files.
                        ClearAllInstruments();
                    }
                    // Logged after the clear, when Data exists but holds no *.apimpint files.
                    LogError.logger.Info("No Instrument Path File Found in : " + project_Instrument_directory_path);
                }
                // 0 means Data was processed; files that failed were logged and left out.
                return 0;
            }
            // Returned only when the Data folder does not exist.
            return -1;
        }

        /// <summary>
        /// Loads every *.apimprep file in Data on its own task. Each named report is rebuilt as a
        /// new ReportModel and added to ReportsContainer under its DisplayName through
        /// MeasureProUtilities.InvokeUIAction. The calling thread blocks until all tasks finish.
        /// Returns -1 when rep.apibin exists or Data is missing, and 0 otherwise.
        /// </summary>
        private int LoadReportFromProject(string directory_path, object treedetails)
        {
            //Open Save For Each Path And Insert seperatley
            var old_project_path_file = Path.Combine(directory_path, "rep.apibin");
            // Reports are found in the same Data folder as the other item types, by their own
            // extension.
            var project_path_directory_path = Path.Combine(directory_path, "Data");

            //Just to veryfy against the older project formats. should not happen
            if (File.Exists(old_project_path_file))
            {
                //Older ProjectFile.
                LogError.logger.Warn("Loading Old Project Created before v2.3.0 ");
                // Shows the same cannot-load message used by the other loaders; no reports are
                // read.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk,
                 false, "LoadReportFromProject", true);
            }
            else if (System.IO.Directory.Exists(project_path_directory_path))
            {
                //Load All Reports needed for Projects
                var all_ld_paths_files = Directory.GetFiles(project_path_directory_path, "*.apimprep");


                // There is no else branch here, so a Data folder without report files returns 0
                // without any log entry.
                if (all_ld_paths_files.Count() > 0)
                {
                    ////Create List To record/gen tasks for required Reports
                    List<Task> tasks = new List<Task>();

                    try
                    {
                        foreach (string file_path in all_ld_paths_files)
                        {
                            try
                            {
                                // One task per report file; each task captures its own file_path.
                                Task t = Task.Factory.StartNew(() =>
                                {
                                    // A task that sees the flag skips its file; tasks already past
                                    // this check keep going.
                                    if (CancelProjectLoading == true)
                                    {
                                        LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                        return;
                                    }

                                    //Start Stopwatch
                                    Stopwatch sw = Stopwatch.StartNew();
                                    MemoryStream deserialized = null;
                                    lock (file_path)
                                    {
                                        try
                                        {
                                            // Only DirectoryNotFoundException sets the flag. Any
                                            // other read error escapes the lambda and faults this
                                            // task.
                                            deserialized = new MemoryStream(File.ReadAllBytes(file_path));
                                        }
                                        catch (DirectoryNotFoundException e)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                            CancelProjectLoading = true;
                                            //Return Incomplete Project Load
                                        }

                                    }
                                    // An early return ends the task normally instead of faulting
                                    // it.
                                    if (CancelProjectLoading == true)
                                    {
                                        //Return Incomplete Project Load
                                        return;
                                    }
                                    else
                                    {
                                        // Uses the same binder as path files, not the
                                        // ProjectFileSerializationBinder used for frames,
                                        // instruments and relationships.
                                        BinaryFormatter bPath = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.TypeNameConverterForBinarySerializerLADARPath() };
                                        // This is outside the inner try, so a corrupt or wrongly
                                        // typed file faults its task and is reported by the Wait
                                        // below.
                                        KeyValuePair<string, ReportModel> pair = (KeyValuePair<string, ReportModel>)bPath.Deserialize(deserialized);

                                        try
                                        {
                                            ReportModel tempPath = pair.Value;

                                            // Reports with a null value or a blank DisplayName are
                                            // skipped.
                                            if (tempPath != null && !string.IsNullOrWhiteSpace(tempPath.DisplayName))
                                            {
                                                // The lock is taken on the worker thread around the
                                                // InvokeUIAction call; the add itself runs inside
                                                // the action.
                                                lock (ReportsContainer)
                                                {

                                                    // The add is handed to InvokeUIAction at
                                                    // DispatcherPriority.Normal instead of running
                                                    // directly on the worker thread, as relationship
                                                    // adds do.
                                                    MeasureProUtilities.InvokeUIAction(() =>
                                                    {
                                                        // Keyed by DisplayName; a new ReportModel built from
                                                        // the deserialized one is stored, not the
                                                        // deserialized instance itself.
                                                        ReportsContainer.Add(tempPath.DisplayName, new MeasurePro.Models.ReportModel(tempPath));
                                                    }, true, System.Windows.Threading.DispatcherPriority.Normal);

                                                }
                                            }
                                        }
                                        catch (Exception e)
                                        {
                                            LogError.logger.Error("Exception Message: " + e.Message);
                                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                        }

                                        sw.Stop();
                                        // Per-file timing is logged at Debug level.
                                        LogError.logger.Debug("Deserialize of" + file_path + " took:  " + sw.ElapsedMilliseconds + " ms ");
                                    }
                                });

                                // Started tasks are collected so the WhenAll below can wait for
                                // all of them.
                                tasks.Add(t);
                            }
                            catch (AggregateException e)
                            {
                                // Only errors from starting a task land here; errors inside a
                                // running task come out at the Wait below.
                                LogError.logger.Error("AggregateException Message: " + e.Message);
                                LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }
                        }

                        try
                        {
                            // Blocks until every report task has finished. A faulted task turns
                            // into an AggregateException here only after all tasks have completed.
                            Task.WhenAll(tasks).Wait();
                        }
                        catch (AggregateException e)
                        {
                            LogError.logger.Error("AggregateException Message: " + e.Message);
                            // Reports added by the tasks that succeeded stay in ReportsContainer;
                            // only the message of the combined exception is logged.
                            LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        }
                    }
                    catch (Exception e)
                    {
                        // Catches anything thrown outside the per-file and wait blocks; the method
                        // still returns 0.
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                // Returned whenever Data exists, even if tasks were cancelled or faulted.
                return 0;
            }
            // Returned when rep.apibin exists or the Data folder is missing.
            return -1;


        }

        /// <summary>
        /// Loads every *.apimprel file in Data on its own task. Each named relationship is copied
        /// into RelationshipContainer under its DisplayName, directly on the worker thread and
        /// under a lock on the container. The calling thread waits for all tasks to finish. Returns
        /// -1 when rep.apibin exists or Data is missing, and 0 otherwise, with an Info line when no
        /// relationship files are found.
        /// </summary>
        private int LoadRelationshipFromProject(string directory_path, object treedetails)
        {
            //Open Save For Each Path And Insert seperatley
            var old_project_path_file = Path.Combine(directory_path, "rep.apibin");
            // Relationship files share the Data folder with the other item types and are picked
            // out by extension.
            var project_path_directory_path = Path.Combine(directory_path, "Data");

            //Just to veryfy against the older project formats. should not happen
            if (File.Exists(old_project_path_file))
            {
                //Older ProjectFile.
                LogError.logger.Warn("Loading Old Project Created before v2.3.0 ");
                // Shows the cannot-load message box; no relationships are read afterwards.
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Asterisk,
                 false, "LoadRelationshipFromProject", true);
            }
            else if (System.IO.Directory.Exists(project_path_directory_path))
            {
                //Load All Relationships needed for Projects
                var all_ld_paths_files = Directory.GetFiles(project_path_directory_path, "*.apimprel");


                // When there are no relationship files, the else branch below only logs.
                if (all_ld_paths_files.Count() > 0)
                {
                    ////Create List To record/gen tasks for required Relationships
                    List<Task> tasks = new List<Task>();

                    try
                    {
                        foreach (string file_path in all_ld_paths_files)
                        {
                            try
                            {
                                // One task per relationship file; each task captures its own
                                // file_path.
                                Task t = Task.Factory.StartNew(() =>
                                {
                                    // A task that sees the flag skips its file; tasks already past
                                    // this check finish theirs.
                                    if (CancelProjectLoading == true)
                                    {
                                        LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                        return;
                                    }
                                    //Start Stopwatch
                                    Stopwatch sw = Stopwatch.StartNew();
                                    MemoryStream deserialized = null;
                                    lock (file_path)
                                    {
                                        try
                                        {
                                            // Only DirectoryNotFoundException sets the flag. Any
                                            // other read error escapes and faults this task.
                                            deserialized = new MemoryStream(File.ReadAllBytes(file_path));
                                        }
                                        catch (DirectoryNotFoundException e)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                            // Other tasks that check the flag after this point
                                            // skip their files; this task stops at the check
                                            // below.
                                            CancelProjectLoading = true;
                                            //Return Incomplete Project Load
                                        }

                                    }
                                    // Needed because deserialized is still null when the read
                                    // failed. Here there is no else block, so the code below runs
                                    // only when this check passes.
                                    if (CancelProjectLoading == true)
                                    {
                                        //Return Incomplete Project Load
                                        return;
                                    }

                                    // Relationships use ProjectFileSerializationBinder, like
                                    // frames and instruments.
                                    BinaryFormatter bPath = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                    // This sits outside the inner try, so a corrupt or wrongly
                                    // typed file faults the task and comes out at the Wait below.
                                    KeyValuePair<string, API.Globals.RelationshipDetails> pair = (KeyValuePair<string, API.Globals.RelationshipDetails>)bPath.Deserialize(deserialized);

                                    try
                                    {
                                        API.Globals.RelationshipDetails tempPath = pair.Value;

                                        // Relationships with a null value or a blank DisplayName
                                        // are skipped.
                                        if (tempPath != null && !string.IsNullOrWhiteSpace(tempPath.DisplayName))
                                        {
                                            // The lock on RelationshipContainer makes the
                                            // concurrent tasks add one at a time; unlike reports,
                                            // nothing is sent to the UI thread.
                                            lock (RelationshipContainer)
                                            {
                                                // The container stores a new RelationshipDetails
                                                // built from the deserialized one, keyed by its
                                                // DisplayName.
                                                RelationshipContainer.Add(tempPath.DisplayName, new API.Globals.RelationshipDetails(tempPath));
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                    }

                                    sw.Stop();
                                    // Per-file timing is logged at Debug level.
                                    LogError.logger.Debug("Deserialize of" + file_path + " took:  " + sw.ElapsedMilliseconds + " ms ");
                                });

                                // Collected so the WhenAll below can wait for every relationship
                                // task.
                                tasks.Add(t);
                            }
                            catch (AggregateException e)
                            {
                                LogError.logger.Error("AggregateException Message: " + e.Message);
                                LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }
                        }

                        try
                        {
                            // Blocks the calling thread until all relationship tasks have
                            // completed, faulted or returned early.
                            Task.WhenAll(tasks).Wait();
                        }
                        catch (AggregateException e)
                        {
                            // Relationships added by tasks that succeeded stay in place; only the
                            // message of the combined exception is logged.
                            LogError.logger.Error("AggregateException Message: " + e.Message);
                            LogError.logger.Error("AggregateException Stack Trace: " + e.StackTrace);
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        }
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                else
                {

                    // Logged when Data exists but holds no *.apimprel files; 0 is still returned.
                    LogError.logger.Info("No Relationship Path File Found in : " + project_path_directory_path);
                }
                // Returned whenever Data exists, even if some tasks skipped or failed on their
                // files.
                return 0;
            }
            // Returned when rep.apibin exists or the Data folder is missing.
            return -1;

        }


    }
}
