/*
 * Reads a saved project directory back into the tree model, covering point clouds, point features,
 * other features and CAD objects. Each point cloud sits in its own subdirectory (any folder except
 * "Data"), with one .apimppc details file and numbered .txt chunk files. Point and feature files
 * sit under "Data", and each CAD object sits in a subdirectory with one .apimpcad file. Details
 * files are read with BinaryFormatter through ProjectFileSerializationBinder, and point chunks are
 * read with MessagePack. Point clouds, points and features are loaded on tasks that insert into
 * the shared containers under a lock, while CAD is loaded in sequence. The member flag
 * CancelProjectLoading, set when a file's directory cannot be found, makes tasks that start later
 * and the CAD loop stop early.
 */
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Load all PointClouds from the Project directory
        /// </summary>
        /// <param name="directory_path">Project Directory</param>
        /// <param name="treedetails">TreeModel, for progress tracking</param>
        /// <returns></returns>
        private int LoadPointCloudsFromProject(string directory_path, object treedetails)
        {
            NumberOfPointCLoudFilesInSavedProject = 0;
            var pointCloudContainer = new DataContainer<API.Globals.APIPointClouds>();
            // Every immediate subdirectory is a candidate point cloud folder; each one is
            // inspected in turn below.
            string[] Directories = Directory.GetDirectories(directory_path);

            // Times the whole point cloud load; it is stopped and logged only on the success path
            // near the end.
            System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();
            // Tasks started but not yet awaited; the list is flushed in batches so that only a
            // limited number of clouds are in memory at once.
            List<Task> all_thread_consumers_list = new List<Task>();

            // Grows by the batch size each time a batch is awaited; tasks in the final wait are
            // not added.
            int number_of_pcs_loaded = 0;
            // Incremented with Interlocked from inside the tasks, so it counts tasks that began
            // running, including ones that later return early.
            int numberOfPCDirectoryFound = 0;

            LogError.logger.Debug("input Parameters: " + directory_path);


            var winMarshal = new Win32MarshalWrapper();

            try
            {
                LogError.logger.Info("MaxNumberOfThreadsForLoadingPC: " + MaxNumberOfThreadsForLoadingPC);

                foreach (var file_path in Directories)
                {
                    // The "Data" folder holds point and feature files rather than a point cloud.
                    // The match is exact string equality against Path.Combine, so the same folder
                    // written with different casing would not be skipped.
                    if (file_path.Equals(Path.Combine(directory_path, "Data")))
                    {
                        continue;
                    }
                    else
                    {
                        // The wildcard match returns every .apimppc file, and the loop below
                        // counts only those whose path also contains "pcs_det_".
                        var points_details_file = Directory.GetFiles(file_path, "*.apimppc");
                        int numberOfPCsFound = 0;
                        if (points_details_file.Count() > 0)
                        {
                            foreach (var pcDetails in points_details_file)
                            {
                                // Example: a folder holding pcs_det_A.apimppc and B.apimppc gives
                                // a count of 1 here, so a task is still started for it.
                                if (pcDetails.Contains(".apimppc") && pcDetails.Contains("pcs_det_"))
                                {
                                    numberOfPCsFound++;
                                }
                            }
                        }

                        // A task is started only for folders with exactly one details file;
                        // folders with none or several are logged in the else branch and skipped.
                        if (numberOfPCsFound == 1)
                        {

                            // The lambda captures the foreach variable file_path, which is a fresh
                            // variable per iteration in C# 5 and later, so each task works on its
                            // own folder.
                            var t = Task.Factory.StartNew(() =>
                            {

                                Interlocked.Increment(ref numberOfPCDirectoryFound);
                                // Once any task has set the shared cancel flag, tasks that start
                                // afterwards return at once without reading anything.
                                if (CancelProjectLoading)
                                {
                                    LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                    return;
                                }
                                string pc_filepath = file_path;

                                //Measure how long it takes to deal with all these thread
                                System.Diagnostics.Stopwatch watch_timer1 = System.Diagnostics.Stopwatch.StartNew();

                                // Enumerates all .apimppc entries again, not just "pcs_det_" ones.
                                // The folder from the earlier example (pcs_det_A plus B) therefore
                                // has two entries and is rejected here as "Multiple".
                                var point_data_files = Directory.EnumerateFileSystemEntries(file_path, "*.apimppc").ToList();

                                if (point_data_files.Count > 1)
                                {
                                    LogError.logger.Error("Multiple apimppc files found. File Path: " + pc_filepath);
                                    return;
                                }
                                else if (point_data_files.Count == 0)
                                {
                                    LogError.logger.Error("No apimppc file found. File Path: " + pc_filepath);
                                    return;
                                }

                                // Starts as the default pair (null key, null value) and is
                                // replaced by the deserialized details below.
                                KeyValuePair<string, API.Globals.APIPointClouds> pc = new KeyValuePair<string, API.Globals.APIPointClouds>();

                                BlockingCollection<Tuple<int, byte[]>> point_blocking_collection = new BlockingCollection<Tuple<int, byte[]>>();

                                // Maps each chunk index, parsed from the .txt file name, to that
                                // chunk's points. It is written only by the consumer action, so it
                                // has a single writer.
                                var pointArray = new Dictionary<int, List<API.Globals.PointInPointCloud>>();

                                try
                                {
                                    #region update details file
                                    //only one details file is here
                                    if (point_data_files[0].Contains(".apimppc") && point_data_files[0].Contains("pcs_det_"))
                                    {
                                        MemoryStream PointDetailsMemoryStream = null;

                                        lock (file_path)
                                        {
                                            try
                                            {
                                                // The whole details file is loaded into memory
                                                // before deserializing.
                                                PointDetailsMemoryStream = new MemoryStream(File.ReadAllBytes(point_data_files[0]));
                                            }
                                            catch (DirectoryNotFoundException de)
                                            {
                                                LogError.logger.Error("DirectoryNotFoundException Message: " + de.Message);
                                                LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + de.StackTrace);
                                                // A missing directory sets the shared flag. That
                                                // stops this task, tasks that start later, and makes
                                                // the launching loop return -1.
                                                CancelProjectLoading = true;
                                            }
                                        }

                                        if (CancelProjectLoading)
                                        {
                                            return;
                                        }

                                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formattter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                        // The details stream holds at least two serialized
                                        // objects. The first is read only to move past it, and the
                                        // second is cast to the name/point cloud pair.
                                        var MemoryStreamData = formattter.Deserialize(PointDetailsMemoryStream);
                                        MemoryStreamData = formattter.Deserialize(PointDetailsMemoryStream);
                                        pc = (KeyValuePair<string, API.Globals.APIPointClouds>)MemoryStreamData;
                                    }
                                    #endregion

                                    #region Load PC.apimpcpnt files
                                    // Collects the chunk files and orders them by their numeric
                                    // name, with non-numeric names sorting first as -1. Example:
                                    // "10.txt", "2.txt", "a.txt" becomes a, 2, 10.
                                    var files_in_directory = Directory.GetFiles(file_path, "*.txt").OrderBy(f =>
                                    {
                                        int val;
                                        if (int.TryParse(Path.GetFileNameWithoutExtension(f), out val))
                                            return val;
                                        return -1;
                                    }).ToArray();

                                    int count = files_in_directory.Length;
                                    // Capacity equals the number of chunk files, so the producer
                                    // never waits for room. With zero .txt files,
                                    // BlockingCollection rejects a capacity of 0 and throws. The
                                    // catch below logs that, and the cloud is assembled with no
                                    // points.
                                    point_blocking_collection = new BlockingCollection<Tuple<int, byte[]>>(count);
                                    // Updated only by the consumer, so it needs no
                                    // synchronisation.
                                    int number_of_files_read = 0;

                                    // Message is produced by the producer.
                                    Action producer = () =>
                                    {
                                        System.Diagnostics.Stopwatch all_watch_timer = System.Diagnostics.Stopwatch.StartNew();

                                        foreach (var input_file in files_in_directory)
                                        {
                                            // Checked before each file read, so a close request
                                            // stops further I/O.
                                            if (CloseWithOutSaving)
                                                return;

                                            int file_index = 0;
                                            // TryParse leaves 0 for a non-numeric name. Such a
                                            // file shares index 0 with "0.txt", and the duplicate
                                            // key then makes the consumer's Dictionary.Add throw.
                                            int.TryParse(Path.GetFileNameWithoutExtension(input_file), out file_index);

                                            point_blocking_collection.Add(new Tuple<int, byte[]>(file_index, File.ReadAllBytes(input_file)));
                                        }

                                        if (CloseWithOutSaving)
                                            return;

                                        //Signal to the BlockingCollection that no more data will be added. because consumer would expect
                                        point_blocking_collection.CompleteAdding();
                                        all_watch_timer.Stop();
                                        LogError.logger.Info("Finished I/O Operation of " + pc.Key + ". Took " + all_watch_timer.ElapsedMilliseconds + "ms. Point_concurrent_queue size: " + point_blocking_collection.Count);
                                    };

                                    Action consumer = () =>
                                    {
                                        System.Diagnostics.Stopwatch process_watch_timer = System.Diagnostics.Stopwatch.StartNew();

                                        // GetConsumingEnumerable blocks until an item arrives or
                                        // adding is completed, so the consumer can start before
                                        // the producer has read anything.
                                        foreach (var item in point_blocking_collection.GetConsumingEnumerable())
                                        {
                                            // Each chunk is a MessagePack-encoded list of points,
                                            // stored under the index taken from its file name.
                                            pointArray.Add(item.Item1, MessagePack.MessagePackSerializer.Deserialize<List<API.Globals.PointInPointCloud>>(item.Item2));

                                            number_of_files_read++;
                                            // Logs progress every 50 chunks, for example after the
                                            // 50th and 100th.
                                            if ((number_of_files_read % 50) == 0)
                                                LogError.logger.Debug("number_of_files_read :" + number_of_files_read.ToString());

                                            if (CloseWithOutSaving)
                                                return;
                                        }

                                        process_watch_timer.Stop();
                                        // Logs the task's elapsed time since it started, which
                                        // includes reading the details file.
                                        LogError.logger.Debug("Deserialize of " + file_path + " took: " + watch_timer1.ElapsedMilliseconds + "ms ");

                                    };

                                    //run both callback concurrently
                                    Parallel.Invoke(producer, consumer);

                                }
                                catch (Exception e)
                                {
                                    LogError.logger.Error("Exception While Deserializing Message: " + e.Message);
                                    LogError.logger.Error("Exception while Deserializing Stack Trace: " + e.StackTrace);
                                }

                                #endregion

                                //All collections from individual directories are read
                                //gather them to create a PointCloud
                                #region Create PointCloud
                                int i = 0;
                                try
                                {
                                    var dir_name = Path.GetDirectoryName(file_path);

                                    // The points list is rebuilt from the chunks. If no details
                                    // pair was deserialized, pc.Value is null, this throws, and
                                    // the catch at the end of the region logs it.
                                    pc.Value.Points = new List<API.Globals.PointInPointCloud>();
                                    // Chunks are expected under keys 0 to n-1. Each missing key
                                    // pushes the bound up by one, so all keys from 0 up to the
                                    // largest are visited in ascending order.
                                    int chunkCount = pointArray.Count;
                                    bool loading_error = false;
                                    for (i = 0; i < chunkCount; ++i)
                                    {
                                        if (pointArray.ContainsKey(i))
                                        {
                                            pc.Value.Points.AddRange(pointArray[i]);
                                        }
                                        else
                                        {
                                            // Example: keys {0,1,3} give chunkCount 3. i=2 is
                                            // missing, so the bound becomes 4 and a warning is
                                            // logged, and then chunk 3 is appended.
                                            chunkCount++;
                                            if (!loading_error)
                                                loading_error = true;
                                            LogError.logger.Warn("Missing Point Cloud File: " + pc.Key + ", i: " + i + ". From Path: " + file_path);
                                        }

                                    }

                                    if (loading_error)
                                    {
                                        // A cloud with any gap is still loaded, but its name is
                                        // recorded as having loading errors.
                                        PointCloudLoadingErrors.Add(pc.Key);
                                    }

                                    //add point cloud to main app container
                                    LogError.logger.Debug("Updating hoops and creating tree node. point_concurrent_queue size: " + point_blocking_collection.Count);

                                    if (pc.Value != null && !String.IsNullOrWhiteSpace(pc.Value.DisplayName))
                                    {
                                        if (!String.IsNullOrEmpty(pc.Value.DisplayName))
                                        {
                                            // The lock serialises insertion into the shared point
                                            // cloud container across loading tasks; the cloud's
                                            // folder path is passed along with it.
                                            lock (PointCloudContainer)
                                            {
                                                AddPointCloudsFromProject(pc.Value, pc_filepath, 0.10f);
                                            }
                                        }
                                        else
                                        {
                                            LogError.logger.Warn("Tree could not add this Point Cloud. " + pc.Value.DisplayName + " is null.");
                                        }


                                        watch_timer1.Stop();
                                        int size = 0;
                                        // The logged size comes from the container entry under the
                                        // display name, and is 0 if no entry is found.
                                        if (PointCloudContainer.GetData(pc.Value.DisplayName) != null)
                                        {
                                            size = PointCloudContainer.GetData(pc.Value.DisplayName).Points.Count;
                                        }
                                        LogError.logger.Info("Loading " + pc.Key + " took:  " + watch_timer1.ElapsedMilliseconds + " ms size: " + size);
                                    }
                                    else
                                    {
                                        LogError.logger.Warn("Tree could not add this Point Cloud. Either Data is null or display name is null. Could be from old MP version");
                                    }
                                }
                                catch (Exception e)
                                {
                                    LogError.logger.Error("Exception While Updating PC Message: " + e.Message);
                                    LogError.logger.Error("Exception while Updating PC Stack Trace: " + e.StackTrace);
                                    // Records the folder, the chunk index reached and the loaded
                                    // keys, so the failing chunk can be found from the log.
                                    LogError.logger.Error("Exception Input Details " + file_path + ", i: " + i + ", pointArray.Count: " + pointArray.Count + ", keys: " + pointArray.Keys.ToList().ToString2(","));
                                }

                                #endregion


                            });

                            // If a task has already hit a missing directory, the method returns -1
                            // at once, and tasks already started are not awaited here.
                            if (CancelProjectLoading)
                                return -1;

                            all_thread_consumers_list.Add(t);
                        }
                        else
                        {
                            LogError.logger.Info("Point Cloud path: " + file_path + " , Contains No or More than 1 details file. Cannot load this");
                        }

                        // Throttles memory use. Example: with MaxNumberOfThreadsForLoadingPC = 4,
                        // the wait happens when the fifth task is queued, so batches hold Max + 1
                        // tasks.
                        if (all_thread_consumers_list.Count > MaxNumberOfThreadsForLoadingPC)
                        {
                            try
                            {
                                number_of_pcs_loaded += all_thread_consumers_list.Count;
                                LogError.logger.Info("Waiting For " + all_thread_consumers_list.Count + " Threads To complete.");
                                // Wait rethrows task faults as an AggregateException. Most errors
                                // are caught inside the tasks, so this mainly surfaces errors that
                                // escape them.
                                Task.WhenAll(all_thread_consumers_list).Wait();
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }

                            all_thread_consumers_list.Clear();
                            // Forcing a collection after each batch releases the chunk byte arrays
                            // and point dictionaries held by the finished tasks.
                            MeasureProUtilities.ForceGarbageCollector();
                        }
                    }
                }
                try
                {
                    LogError.logger.Info("Waiting For Remaining " + all_thread_consumers_list.Count + " Threads To complete.");
                    // Awaits the last, partial batch, which may hold fewer tasks than the throttle
                    // limit or none at all.
                    Task.WhenAll(all_thread_consumers_list).Wait();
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

                // A task in the final batch may have set the cancel flag, so this is checked only
                // after all tasks have ended.
                if (CancelProjectLoading)
                {
                    return -1;
                }

                watch.Stop();
                LogError.logger.Info("Loading " + numberOfPCDirectoryFound + " point clouds Took " + watch.ElapsedMilliseconds + " ms.");

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Covers failures outside the tasks, such as a folder that cannot be enumerated;
                // they return -1.
                return -1;
            }
            return 0;
        }

        /// <summary>
        /// Load all Points from the Project directory
        /// </summary>
        /// <param name="directory_path">Project Directory</param>
        /// <param name="treedetails">TreeModel, for progress tracking</param>
        /// <returns></returns>
        private int LoadPointsFromProject(string directory_path, object treedetails)
        {
            var featureContainer = new DataContainer<API.Globals.APIFeatureBase>();
            // If poi.apibin exists, the project uses the older single-file layout; the user is
            // told it cannot be loaded, and the method returns -1.
            string file_path = Path.Combine(directory_path, "poi.apibin");
            string feature_path = Path.Combine(directory_path, "Data");

            if (File.Exists(file_path))
            {
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "LoadPointsFromProject", true);
                return -1;
            }
            else if (Directory.Exists(feature_path))
            {
                var file_paths = Directory.GetFiles(feature_path, "*.apimppoi");
                if (file_paths.Count() > 0)
                {
                    List<Task> all_thread_consumers_list = new List<Task>();
                    try
                    {
                        foreach (var f_path in file_paths)
                        {
                            try
                            {
                                // One task per file with no batching, unlike the point cloud
                                // loader.
                                var t1 = Task.Factory.StartNew(() =>
                                {
                                    // Files whose task starts after a missing directory was
                                    // reported are skipped.
                                    if (CancelProjectLoading)
                                    {
                                        LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + f_path);
                                        return;
                                    }

                                    System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

                                    MemoryStream PointDetailsMemoryStream = null;

                                    lock (f_path)
                                    {
                                        try
                                        {
                                            PointDetailsMemoryStream = new MemoryStream(File.ReadAllBytes(f_path));
                                        }
                                        catch (DirectoryNotFoundException de)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + de.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + de.StackTrace);
                                            // Sets the shared flag so that files whose tasks start
                                            // later are skipped.
                                            CancelProjectLoading = true;
                                        }
                                    }

                                    if (CancelProjectLoading)
                                    {
                                        return;
                                    }

                                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formattter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                    KeyValuePair<string, API.Globals.PointFeature> MemoryStreamData = new KeyValuePair<string, API.Globals.PointFeature>();
                                    // Each file holds one name/point feature pair. This cast and
                                    // deserialize sit outside the inner try, so a failure faults
                                    // the task and is reported by the wait below.
                                    MemoryStreamData = (KeyValuePair<string, API.Globals.PointFeature>)formattter.Deserialize(PointDetailsMemoryStream);

                                    try
                                    {
                                        // Only features with a non-blank name are inserted.
                                        // Insertion runs under the container lock, and the project
                                        // directory is passed along.
                                        if (MemoryStreamData.Value != null && !String.IsNullOrWhiteSpace(MemoryStreamData.Value.FeatureDetails.FeatureName))
                                        {
                                            var feature = MemoryStreamData.Value;

                                            if (!String.IsNullOrEmpty(MemoryStreamData.Value.FeatureDetails.FeatureName))
                                            {
                                                lock (PointFeatureContainer)
                                                {
                                                    InsertPointFromProject(feature, directory_path);
                                                }
                                            }
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                    }

                                    watch.Stop();
                                    LogError.logger.Debug("Deserialize of " + f_path + " took: " + watch.ElapsedMilliseconds + "ms ");

                                    return;
                                });

                                all_thread_consumers_list.Add(t1);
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
                            LogError.logger.Info("Waiting For Remaining " + all_thread_consumers_list.Count + " Threads To complete.");
                            // Waits for every point task, and logs any faults. Grouping and
                            // annotation then run even if some tasks failed.
                            Task.WhenAll(all_thread_consumers_list).Wait();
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

                        // Runs only after all points are inserted, so grouping sees the full set,
                        // and annotations are updated after grouping.
                        GroupNominalAndMeasuredPointsAfterProjectLoad();
                        UpdateAnnotationsForPointsAfterProjectLoad();
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                else
                {
                    LogError.logger.Info("No Point Feature File Found in : " + feature_path);
                }
            }

            // Returns 0 whenever the old-layout file is absent, even if individual files failed to
            // load.
            return 0;
        }

        /// <summary>
        /// Load all Features from the Project directory
        /// </summary>
        /// <param name="directory_path">Project Directory</param>
        /// <param name="treedetails">TreeModel, for progress tracking</param>
        /// <returns></returns>
        private int LoadFeaturesFromProject(string directory_path, object treedetails)
        {
            var featureContainer = new DataContainer<API.Globals.APIFeatureBase>();
            string file_path = Path.Combine(directory_path, "fea.apibin");
            string feature_path = Path.Combine(directory_path, "Data");

            // If fea.apibin exists, the project uses the older layout; the user is told it cannot
            // be loaded. Unlike the point loader, execution then falls through to return 0.
            if (File.Exists(file_path))
            {
                LogError.logger.Info("Loading Old Project Created before v2.3.0 ");
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "LoadFeaturesFromProject", true);
            }
            else if (Directory.Exists(feature_path))
            {
                // In the newer layout, each feature is an individual .apimpfea file under "Data".
                var file_paths = Directory.GetFiles(feature_path, "*.apimpfea");

                #region load from individual feature file
                if (file_paths.Count() > 0)
                {
                    List<Task> all_task_list = new List<Task>();
                    try
                    {
                        foreach (var f_path in file_paths)
                        {
                            try
                            {
                                // One task per feature file with no batching; all of them are
                                // awaited together below.
                                var t1 = Task.Factory.StartNew(() =>
                                {
                                    // Once the shared flag is set, files whose task starts later
                                    // are skipped.
                                    if (CancelProjectLoading)
                                    {
                                        LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + f_path);
                                        return;
                                    }

                                    System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

                                    MemoryStream PointDetailsMemoryStream = null;

                                    lock (f_path)
                                    {
                                        try
                                        {
                                            PointDetailsMemoryStream = new MemoryStream(File.ReadAllBytes(f_path));
                                        }
                                        catch (DirectoryNotFoundException de)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + de.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + de.StackTrace);
                                            // Sets the shared flag so that files whose tasks start
                                            // later are skipped.
                                            CancelProjectLoading = true;
                                        }
                                    }

                                    if (CancelProjectLoading)
                                    {
                                        return;
                                    }

                                    try
                                    {
                                        System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formattter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };

                                        // Each file holds one name/feature pair. A deserialization
                                        // failure here is caught and logged inside the task, so
                                        // the other files still load.
                                        var MemoryStreamData = (KeyValuePair<string, API.Globals.APIFeatureBase>)formattter.Deserialize(PointDetailsMemoryStream);
                                        var feature = MemoryStreamData.Value;

                                        // Only features with a non-blank name are inserted, under
                                        // the feature container lock, with the project directory
                                        // passed along.
                                        if (feature != null && !String.IsNullOrWhiteSpace(feature.FeatureDetails.FeatureName))
                                        {
                                            lock (FeatureContainer)
                                            {
                                                InsertFeatureFromProject(feature, directory_path);
                                            }
                                        }
                                        else
                                        {
                                            LogError.logger.Warn("Tree could not add this Feature. " + feature.FeatureDetails.FeatureName + " is null.");
                                        }
                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                    }

                                    watch.Stop();
                                    LogError.logger.Debug("Deserialize of " + f_path + " took: " + watch.ElapsedMilliseconds + "ms ");

                                    return;
                                });

                                all_task_list.Add(t1);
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
                            LogError.logger.Info("Waiting For Remaining " + all_task_list.Count + " Threads To complete.");
                            // Waits for all feature tasks, and logs any faults, before the
                            // post-load passes run.
                            Task.WhenAll(all_task_list).Wait();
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

                        // Grouping, annotation update and datum setup run in this order, once
                        // every feature is in the container.
                        GroupNominalAndMeasuredFeaturesAfterProjectLoad();
                        UpdateAnnotationsForFeaturesAfterProjectLoad();
                        SetDatumAfterProjectLoad();
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                #endregion
                else
                {
                    LogError.logger.Info("No Feature File Found in : " + feature_path);
                }
            }

            // Returns 0 for both layouts, including when no feature files are found.
            return 0;
        }

        /// <summary>
        /// Load all CAD from the Project directory
        /// </summary>
        /// <param name="directory_path">Project Directory</param>
        /// <param name="treedetails">TreeModel, for progress tracking</param>
        /// <returns></returns>
        private int LoadCADFromProject(string directory_path, object treedetails)
        {
            var CADContainer = new DataContainer<API.Globals.CAD>();
            var file_path = Path.Combine(directory_path, "cad.apibin");
            // Each non-"Data" subdirectory may hold one CAD object; unlike the other loaders, they
            // are processed one at a time on the calling thread.
            var Directories = Directory.GetDirectories(directory_path);
            var cad_path = Path.Combine(directory_path, "Data");

            // Old layout: the user is told the project cannot be loaded, and the method falls
            // through to return -1 at the end.
            if (File.Exists(file_path))
            {
                LogError.logger.Info("Loading Old Project Created before v2.3.0 ");
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "LoadCADFromProject", true);
            }
            else
            {
                foreach (var folder_path in Directories)
                {
                    // Checked before each folder; once the shared flag is set, the method returns
                    // -1 without loading further CAD.
                    if (CancelProjectLoading)
                    {
                        LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + folder_path);
                        return -1;
                    }

                    // The "Data" folder holds features, not CAD.
                    if (folder_path.Equals(Path.Combine(directory_path, "Data")))
                    {
                        continue;
                    }
                    else
                    {
                        var points_details_file = Directory.GetFiles(folder_path, "*.apimpcad");

                        // Only folders with exactly one .apimpcad file are loaded; folders with
                        // none or several are skipped without logging.
                        if (points_details_file.Count() == 1)
                        {
                            List<Task> all_thread_consumers_list = new List<Task>();
                            try
                            {
                                var f_path = points_details_file[0];
                                try
                                {
                                    //print out timing statistics
                                    System.Diagnostics.Stopwatch watch = System.Diagnostics.Stopwatch.StartNew();

                                    MemoryStream PointDetailsMemoryStream = null;

                                    lock (f_path)
                                    {
                                        try
                                        {
                                            PointDetailsMemoryStream = new MemoryStream(File.ReadAllBytes(f_path));
                                        }
                                        catch (DirectoryNotFoundException de)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + de.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + de.StackTrace);
                                            // A missing directory sets the shared flag, and the
                                            // check just below then returns -1.
                                            CancelProjectLoading = true;
                                        }
                                    }

                                    if (CancelProjectLoading)
                                    {
                                        return -1;
                                    }

                                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formattter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };

                                    // Each CAD file holds one name/CAD pair. A failure here is
                                    // caught by the handler further down, so the loop moves on to
                                    // the next folder.
                                    var MemoryStreamData = (KeyValuePair<string, API.Globals.CAD>)formattter.Deserialize(PointDetailsMemoryStream);

                                    try
                                    {
                                        var cad = MemoryStreamData.Value;

                                        // The folder path is passed along with the deserialized
                                        // CAD object; a failure while adding it is logged and the
                                        // load continues.
                                        AddCADFromProject(MemoryStreamData.Value, folder_path);
                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                    }

                                    watch.Stop();
                                    LogError.logger.Debug("Deserialize of " + f_path + " took:  " + watch.ElapsedMilliseconds + " ms ");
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
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }

                        }
                    }
                }
                // Reached after all folders are processed with no cancellation; errors in single
                // folders do not change the result.
                return 0;
            }
            return -1;
        }

    }
}
