/*
 * Restores the saved parts of a project folder into the tree model: device positions and the
 * camera come from the Data subfolder, and colour maps and meshes come from the other subfolders.
 * Each item has a detail file that is read whole into memory and unpacked with a BinaryFormatter
 * using ProjectFileSerializationBinder. The bulk points or mesh bytes sit in numbered .txt chunk
 * files, which are passed through a BlockingCollection and unpacked with MessagePack. Colour maps
 * and meshes load on one background task per subfolder, and the method waits for all of them
 * before returning. The shared CancelProjectLoading flag is raised when a file's directory
 * vanishes and stops later files and tasks, while CloseWithOutSaving cuts chunk reading short.
 * Most per-item failures are logged and skipped rather than thrown.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using API.Globals;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MessagePack;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Reads every .apimpdep file in the Data subfolder. Each file holds one
        /// BinaryFormatter-serialized KeyValuePair whose value is a DevicePosition, and a copy of
        /// each named position is added to the tree. Returns -1 for a project with rep.apibin, a
        /// missing Data folder or a cancel. Returns 0 otherwise, including when no position files
        /// exist or some files fail to load. Positions added before a cancel stay in the container.
        /// </summary>
        private int LoadDeviePositionFromProject(string directory_path, object treedetails)
        {
            // The presence of rep.apibin alone routes to the information dialog and a -1 result,
            // without loading anything from Data.
            string mainpath = Path.Combine(directory_path, "rep.apibin");
            string fullpath_data = Path.Combine(directory_path, "Data");
            if(File.Exists(mainpath))
            {
                LogError.logger.Warn("Loading Old Project Created before v2.3.0 ");
                MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopUpProjectCreatedInOlderVersionCannotLoad, Properties.Resources.PopUpMeasureProProjectHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Information);
            }
            else
            {
                // Without a Data subfolder there are no position files to read, so the call
                // reports -1.
                if (Directory.Exists(fullpath_data))
                {
                    string[] files = Directory.GetFiles(fullpath_data, "*.apimpdep");
                    if (files.Count() > 0)
                    {
                        try
                        {
                            foreach (var file in files)
                            {
                                try
                                {
                                    // CancelProjectLoading is shared with the other loaders and
                                    // may already have been raised by them. Checking it before
                                    // each file stops this loop early, and positions from earlier
                                    // files remain loaded.
                                    if (CancelProjectLoading)
                                    {
                                        LogError.logger.Warn("Project Loading Cancelled");
                                        return -1;
                                    }
                                    var watch_timer = System.Diagnostics.Stopwatch.StartNew();
                                    MemoryStream memStream = null;
                                    lock (file)
                                    {
                                        try
                                        {
                                            memStream = new MemoryStream(File.ReadAllBytes(file));
                                        }
                                        catch (DirectoryNotFoundException e)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                            // Raising the shared flag makes the check just below
                                            // return -1. It also stops any other loader or task
                                            // that checks the flag afterwards.
                                            CancelProjectLoading = true;
                                        }
                                    }
                                    if (CancelProjectLoading)
                                    {
                                        LogError.logger.Warn("Project Loading Cancelled");
                                        return -1;
                                    }
                                    // The binder takes part in resolving which types the formatter
                                    // rebuilds. Every detail file in this class is read with the
                                    // same formatter and binder setup.
                                    BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                    // The cast throws if the file holds anything other than a
                                    // KeyValuePair of string and DevicePosition. The per-file
                                    // catch below handles that exception, so the loop moves on to
                                    // the next file.
                                    KeyValuePair<string, DevicePosition> point_cloud_from_file = (KeyValuePair<string, DevicePosition>)binaryFormatter.Deserialize(memStream);
                                    try
                                    {
                                        DevicePosition pt = point_cloud_from_file.Value;
                                        // Entries with a null value or a blank DisplayName are
                                        // skipped without a log entry. The pair's key is not used
                                        // for device positions.
                                        if (pt != null && !string.IsNullOrWhiteSpace(pt.DisplayName))
                                        {
                                            lock (DevicePositionsContainer)
                                            {
                                                // A new DevicePosition is built from the
                                                // deserialized one before adding. The add runs under
                                                // a lock on DevicePositionsContainer, so it is
                                                // serialized with other code that locks the same
                                                // container.
                                                AddDevicePositionFromProject(new DevicePosition(pt));
                                            }
                                        }

                                    }
                                    catch (Exception e)
                                    {
                                        LogError.logger.Error("Exception Message: " + e.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                                    }
                                    watch_timer.Stop();
                                    LogError.logger.Debug("Deserialize of" + file + " took:  " + watch_timer.ElapsedMilliseconds + " ms ");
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
                        }
                        catch (Exception e)
                        {
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        }
                    }
                    else
                    {
                        LogError.logger.Info("No Device Position File Found in : " + fullpath_data);
                    }
                    // Reached after the whole loop even when individual files failed, so 0 only
                    // means that the Data folder existed and loading was not cancelled.
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            // Only the rep.apibin branch falls through to here.
            return -1;
        }

        /// <summary>
        /// Loads one ColorMap per project subfolder other than Data. A subfolder qualifies when
        /// exactly one of its .apimpcm paths contains cms_det_. Each qualifying folder loads on its
        /// own task, which reads the detail file for the map and then joins the MessagePack point
        /// chunks from the folder's .txt files into PointData. The method blocks until all tasks
        /// end and returns 0, or -1 if an exception escapes the folder scan inside the outer try.
        /// </summary>
        private int LoadColormapFromProject(string directory_path, object treedetails)
        {
            // This call sits outside the try, so a missing directory_path throws to the caller
            // instead of producing -1.
            string[] directories = Directory.GetDirectories(directory_path);
            var watch_timer = System.Diagnostics.Stopwatch.StartNew();
            List<Task> task_list = new List<Task>();
            LogError.logger.Debug("input Parameters: " + directory_path);
            try
            {
                foreach (string file_path in directories) //each directory contains each project
                {
                    // Data holds device positions and the camera rather than colour maps, so it is
                    // compared by full combined path and skipped.
                    if (!file_path.Equals(Path.Combine(directory_path, "Data")))
                    {
                        string[] all_files = Directory.GetFiles(file_path, "*.apimpcm");
                        int number_of_detail_files = 0;
                        if (all_files.Count() > 0)
                        {
                            foreach (string file in all_files)
                            {
                                if (file.Contains(".apimpcm") && file.Contains("cms_det_"))
                                {
                                    number_of_detail_files += 1;
                                }
                            }
                        }
                        // Folders with no cms_det_ file are passed over without a log entry.
                        // Folders with two or more are logged below and skipped, so only a count
                        // of exactly 1 starts a task.
                        if (number_of_detail_files == 1)
                        {
                            // file_path is the foreach variable, which C# captures fresh on each
                            // iteration. Each task therefore works on its own folder even though
                            // tasks start while the loop continues.
                            Task task = Task.Factory.StartNew(() =>
                            {
                                // A task that starts after another loader or task has raised
                                // CancelProjectLoading ends here without reading anything.
                                if (CancelProjectLoading)
                                {
                                    LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                    return;
                                }

                                //to view the file path as input in the debug window - for reference during debuging. Do Not Delete.
                                _ = file_path;
                                var watch_timer1 = System.Diagnostics.Stopwatch.StartNew();
                                // The first entry in enumeration order is taken as the detail
                                // file.
                                List<string> path_details_list = System.IO.Directory.EnumerateFileSystemEntries(file_path, "*.apimpcm").ToList();

                                if (path_details_list.Count > 0)
                                {
                                    KeyValuePair<string, ColorMap> color_map = new KeyValuePair<string, ColorMap>();
                                    if (path_details_list[0].Contains(".apimpcm"))
                                    {
                                        MemoryStream memStream = null;
                                        lock (file_path)
                                        {
                                            try
                                            {
                                                memStream = new MemoryStream(File.ReadAllBytes(path_details_list[0]));
                                            }
                                            catch (DirectoryNotFoundException e)
                                            {
                                                LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                                LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                                // A vanished directory cancels the whole project
                                                // load: this task returns just below, and later
                                                // tasks and loaders see the flag.
                                                CancelProjectLoading = true;
                                            }
                                        }
                                        if (CancelProjectLoading)
                                        {
                                            return;
                                        }
                                        BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };

                                        // The detail file holds two serialized objects in
                                        // sequence. The first is read only to advance the stream
                                        // and is discarded. The second is the KeyValuePair of name
                                        // and ColorMap.
                                        binaryFormatter.Deserialize(memStream);
                                        color_map = (KeyValuePair<string, ColorMap>)binaryFormatter.Deserialize(memStream);
                                    }

                                    // Chunk files are ordered by the integer in their file name
                                    // rather than by text, so 2.txt comes before 10.txt. Names
                                    // that are not integers get -1 and sort ahead of all numbered
                                    // chunks. This order decides the order of points in PointData.
                                    string[] files_in_directory = Directory.GetFiles(file_path, "*.txt").OrderBy(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var n) ? n : -1).ToArray();
                                    int numberOfFiles = files_in_directory.Length;
                                    // Capacity equals the file count, so the producer can add
                                    // every chunk without blocking even though it runs to
                                    // completion before the consumer starts. With no .txt files
                                    // the capacity is zero, which BlockingCollection rejects with
                                    // an ArgumentOutOfRangeException. The task then faults, and
                                    // that failure is logged after the wait below.
                                    var point_blocking_collection = new BlockingCollection<byte[]>(numberOfFiles);
                                    // The initial capacity is the chunk count times
                                    // Constants.NumberOfPointsToSerialzeAtTime; for example, 4
                                    // files give room for 4 times that constant. The list still
                                    // grows if the chunks hold more.
                                    List<ColorMapPoint> pointArray = new List<ColorMapPoint>(numberOfFiles * Constants.NumberOfPointsToSerialzeAtTime);

                                    int number_of_files_read = 0;

                                    // Producer: reads each chunk file whole and queues its bytes.
                                    // On both its normal exit and its CloseWithOutSaving exit it
                                    // calls CompleteAdding, so the consumer's enumeration can
                                    // finish instead of waiting for more items.
                                    var read_files = new Action(() =>
                                    {
                                        var read_timer_watch = System.Diagnostics.Stopwatch.StartNew();
                                        foreach (string file in files_in_directory)
                                        {
                                            if (CloseWithOutSaving)
                                            {
                                                point_blocking_collection.CompleteAdding();
                                                return;
                                            }
                                            point_blocking_collection.Add(File.ReadAllBytes(file));
                                        }
                                        if (CloseWithOutSaving)
                                        {
                                            point_blocking_collection.CompleteAdding();
                                            return;
                                        }
                                        point_blocking_collection.CompleteAdding();
                                        read_timer_watch.Stop();
                                        LogError.logger.Debug("Finished I/O Operation of " + color_map.Key + ". Took " + read_timer_watch.ElapsedMilliseconds + "ms. Point_concurrent_queue size: " + point_blocking_collection.Count);
                                        return;

                                    });
                                    // Consumer: each chunk is a MessagePack list of ColorMapPoint,
                                    // appended in queue order to pointArray. Progress is logged
                                    // once per 50 chunks, for example after the 50th and the
                                    // 100th.
                                    var deserialse_all_bytes = new Action(() =>
                                    {
                                        var serialize_timer_watch = System.Diagnostics.Stopwatch.StartNew();
                                        // GetConsumingEnumerable removes items as it yields them.
                                        // It finishes once adding is complete and the queue is
                                        // empty.
                                        foreach (byte[] bytes_from_files in point_blocking_collection.GetConsumingEnumerable())
                                        {
                                            pointArray.AddRange(MessagePackSerializer.Deserialize<List<ColorMapPoint>>(bytes_from_files));
                                            number_of_files_read++;
                                            if (number_of_files_read % 50 == 0)
                                            {
                                                LogError.logger.Debug("number_of_files_read :" + number_of_files_read);
                                            }
                                            // Stopping on CloseWithOutSaving leaves pointArray
                                            // holding only the chunks decoded so far. The code
                                            // after this still assigns that list to the colour
                                            // map.
                                            if (CloseWithOutSaving)
                                            {
                                                return;
                                            }
                                        }
                                        serialize_timer_watch.Stop();
                                        LogError.logger.Debug("Deserialize of " + file_path + " took: " + watch_timer1.ElapsedMilliseconds + "ms ");
                                    });
                                    // Producer and consumer run one after the other on this task,
                                    // not in parallel. All chunk bytes therefore sit in the queue
                                    // at once before any is decoded, which works only because the
                                    // queue capacity matches the file count.
                                    read_files.Invoke();
                                    deserialse_all_bytes.Invoke();

                                    // PointData receives the list itself, so the map and
                                    // pointArray refer to the same list.
                                    color_map.Value.PointData = pointArray;
                                    LogError.logger.Debug("Updating hoops and creating tree node. point_concurrent_queue size: " + point_blocking_collection.Count);
                                    if (color_map.Value != null && !string.IsNullOrWhiteSpace(color_map.Value.DisplayName))
                                    {
                                        if (!string.IsNullOrEmpty(color_map.Value.DisplayName))
                                        {
                                            // The pair's key replaces the stored DisplayName
                                            // before the map is added, so the tree name comes from
                                            // the detail file's key. The point-count lookup below
                                            // uses this new name.
                                            color_map.Value.DisplayName = color_map.Key;
                                            // Tasks for different folders can finish concurrently,
                                            // so adding to the shared ColorMapContainer is done
                                            // under a lock on it.
                                            lock (ColorMapContainer)
                                            {
                                                AddColorMapFromProject(color_map.Value);
                                            }
                                        }
                                        else
                                        {
                                            LogError.logger.Warn("Tree could not add this Colormap. " + color_map.Value.DisplayName + " is null.");
                                        }
                                        watch_timer1.Stop();
                                        int numberOfPoints = 0;
                                        // The point count for the log is read back from the
                                        // container by name. It stays 0 when no entry is found
                                        // under that name.
                                        if (ColorMapContainer.GetData(color_map.Value.DisplayName) != null)
                                        {
                                            numberOfPoints = ColorMapContainer.GetData(color_map.Value.DisplayName).PointData.Count;
                                        }

                                        LogError.logger.Info("Loading " + color_map.Key + " took:  " + watch_timer1.ElapsedMilliseconds + " ms size: " + numberOfPoints);
                                    }
                                }
                                else
                                {
                                    LogError.logger.Error("No apimpcm file found ");
                                }
                            });
                            // Each task has already been started by StartNew; the list only lets
                            // the method wait for every folder below.
                            task_list.Add(task);
                        }
                        else if (number_of_detail_files > 1)
                        {
                            LogError.logger.Info("Color Map Path: " + file_path + " , Contains more than 1 details file. Cannot load this");
                        }
                    }
                }

                try
                {
                    // Blocks the calling thread until every colour-map task ends. A task that
                    // threw surfaces here as an AggregateException, which is logged, and the
                    // method still returns 0.
                    Task.WhenAll(task_list).Wait();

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
                watch_timer.Stop();
                LogError.logger.Info("Loading all colormaps Took " + watch_timer.ElapsedMilliseconds + " ms.");
                // 0 is returned after the wait regardless of how many folders actually loaded.
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Loads one MeshData per project subfolder other than Data, using the same detail-file
        /// count rule as the colour maps but with .apimpme files and mes_det_. Here the .txt chunks
        /// are not separate MessagePack lists. Their raw bytes are joined in numeric file order and
        /// decoded once as a single DataInMesh. Returns 0 after all tasks finish, or -1 if loading
        /// was cancelled or an exception escapes the folder scan.
        /// </summary>
        private int LoadMeshDataFromProject(string directory_path, object treedetails)
        {
            string[] directories = Directory.GetDirectories(directory_path);
            var watch_timer = System.Diagnostics.Stopwatch.StartNew();
            List<Task> task_list = new List<Task>();
            LogError.logger.Debug("input Parameters: " + directory_path);

            MeasurePro.Utilities.Win32MarshalWrapper win32MarshalWrapper = new MeasurePro.Utilities.Win32MarshalWrapper();

            try
            {
                foreach (string file_path in directories) //each directory contains each project
                {
                    if (!file_path.Equals(Path.Combine(directory_path, "Data")))
                    {
                        string[] all_files = Directory.GetFiles(file_path, "*.apimpme");
                        int number_of_detail_files = 0;
                        if (all_files.Count() > 0)
                        {
                            foreach (string file in all_files)
                            {
                                if  (file.Contains(".apimpme") && file.Contains("mes_det_"))
                                {
                                    number_of_detail_files += 1;
                                }
                            }
                        }
                        if (number_of_detail_files == 1)
                        {
                            // Each task checks the shared cancel flag first. It then requires
                            // exactly one .apimpme entry in its folder; with more or fewer, it
                            // logs and ends without adding a mesh.
                            Task task = Task.Factory.StartNew(() =>
                            {
                                if (CancelProjectLoading)
                                {
                                    LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file_path);
                                    return;
                                }

                                var watch_timer1 = System.Diagnostics.Stopwatch.StartNew();

                                string file_path_i = file_path;

                                List<string> path_details_list = System.IO.Directory.EnumerateFileSystemEntries(file_path, "*.apimpme").ToList();

                                if (path_details_list.Count > 1)
                                {
                                    LogError.logger.Error("Multiple apimpme files found. File Path: " + file_path_i);
                                    return;
                                }
                                else if (path_details_list.Count == 0)
                                {
                                    LogError.logger.Error("No apimpmefile found. File Path: " + file_path_i);
                                    return;
                                }

                                KeyValuePair<string, MeshData> MeshObjectDataMap = new KeyValuePair<string, MeshData>();
                                if (path_details_list[0].Contains(".apimpme") && path_details_list[0].Contains("mes_det_"))
                                {
                                    MemoryStream memStream = null;
                                    lock (file_path)
                                    {
                                        try
                                        {
                                            memStream = new MemoryStream(File.ReadAllBytes(path_details_list[0]));
                                        }
                                        catch (DirectoryNotFoundException e)
                                        {
                                            LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                            LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                            CancelProjectLoading = true;
                                        }
                                    }
                                    if (CancelProjectLoading)
                                    {
                                        return;
                                    }
                                    BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };

                                    // As with colour maps, the first serialized object is skipped,
                                    // and the second is the pair of name and MeshData.
                                    binaryFormatter.Deserialize(memStream);
                                    MeshObjectDataMap = (KeyValuePair<string, MeshData>)binaryFormatter.Deserialize(memStream);
                                }

                                // The chunks are concatenated and decoded as one payload, so this
                                // order is the byte order MessagePack reads. For 1.txt, 2.txt and
                                // 10.txt the bytes join as 1, 2, 10 rather than in the text order
                                // 1, 10, 2.
                                string[] files_in_directory = Directory.GetFiles(file_path, "*.txt").OrderBy(f => int.TryParse(Path.GetFileNameWithoutExtension(f), out var n) ? n : -1).ToArray();
                                int numberOfFiles = files_in_directory.Length;
                                var point_blocking_collection = new BlockingCollection<byte[]>(numberOfFiles);
                                int number_of_files_read = 0;
                                // byte_read collects every chunk's bytes end to end and grows to
                                // the total size of all chunk files.
                                List<byte> byte_read = new List<byte> { };

                                var read_files = new Action(() =>
                                {
                                    var read_timer_watch = System.Diagnostics.Stopwatch.StartNew();
                                    foreach (string file in files_in_directory)
                                    {
                                        if (CloseWithOutSaving)
                                        {
                                            point_blocking_collection.CompleteAdding();
                                            return;
                                        }
                                        point_blocking_collection.Add(File.ReadAllBytes(file));
                                    }
                                    if (CloseWithOutSaving)
                                    {
                                        point_blocking_collection.CompleteAdding();
                                        return;
                                    }
                                    point_blocking_collection.CompleteAdding();
                                    read_timer_watch.Stop();
                                    LogError.logger.Debug("Finished I/O Operation of " + MeshObjectDataMap.Key + ". Took " + read_timer_watch.ElapsedMilliseconds + "ms. Point_concurrent_queue size: " + point_blocking_collection.Count);
                                    return;

                                });
                                var deserialse_all_bytes = new Action(() =>
                                {
                                    var serialize_timer_watch = System.Diagnostics.Stopwatch.StartNew();
                                    foreach (var bytes_from_files in point_blocking_collection.GetConsumingEnumerable())
                                    {
                                        // ToList copies each chunk, and AddRange places its bytes
                                        // after those of the earlier chunks.
                                        byte_read.AddRange(bytes_from_files.ToList());
                                        number_of_files_read++;
                                        if (number_of_files_read % 50 == 0)
                                        {
                                            LogError.logger.Debug("number_of_files_read :" + number_of_files_read);
                                        }
                                        if (CloseWithOutSaving)
                                        {
                                            return;
                                        }
                                    }
                                    serialize_timer_watch.Stop();
                                    LogError.logger.Debug("Deserialize of " + file_path + " took: " + watch_timer1.ElapsedMilliseconds + "ms ");
                                });
                                read_files.Invoke();
                                deserialse_all_bytes.Invoke();

                                // Decoding happens once, after all chunks are joined. A
                                // CloseWithOutSaving exit leaves byte_read holding only the chunks
                                // joined so far, and this decode receives it as it is.
                                MeshObjectDataMap.Value.DataInMesh = MessagePackSerializer.Deserialize<DataInMesh>(byte_read.ToArray());

                                LogError.logger.Debug("Updating hoops and creating tree node. point_concurrent_queue size: " + point_blocking_collection.Count);
                                if (MeshObjectDataMap.Value != null && !string.IsNullOrWhiteSpace(MeshObjectDataMap.Value.DisplayName))
                                {
                                    if (!string.IsNullOrEmpty(MeshObjectDataMap.Value.DisplayName))
                                    {
                                        lock (MeshDataContainer)
                                        {
                                            // Unlike the colour-map path, DisplayName is kept as
                                            // deserialized rather than replaced by the pair's key.
                                            // The add runs under a lock on MeshDataContainer
                                            // because several folder tasks may finish together.
                                            AddMeshDataFromProject(MeshObjectDataMap.Value, 0.1f);
                                        }
                                    }
                                    else
                                    {
                                        LogError.logger.Warn("Tree could not add this Point Cloud. " + MeshObjectDataMap.Value.DisplayName + " is null.");
                                    }
                                    watch_timer1.Stop();
                                }
                                else
                                {
                                    LogError.logger.Warn("Tree could not add this Point Cloud. Either Data is null or display name is null. Could be from old MP version");
                                }
                            });
                            // A cancel seen while scheduling returns -1 at once. Tasks already
                            // started for earlier folders keep running and are not awaited.
                            if (CancelProjectLoading)
                            {
                                return -1;
                            }
                            else
                            {
                                task_list.Add(task);
                            }

                        }
                        else if (number_of_detail_files > 1)
                        {
                            LogError.logger.Info("Mesh Path: " + file_path + " , Contains more than 1 details file. Cannot load this");
                        }
                    }
                }

                try
                {
                    Task.WhenAll(task_list).Wait();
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
                // A cancel raised by any task during the wait turns the result into -1, even
                // though the wait itself completed.
                if (CancelProjectLoading)
                {
                    return -1;
                }
                watch_timer.Stop();
                LogError.logger.Info("Loading all Mesh Data Took " + watch_timer.ElapsedMilliseconds + " ms.");
                return 0;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Decodes every .txt file in DirectoryName as a MessagePack List&lt;T&gt; and replaces
        /// pointsRef with all items concatenated. Files are taken in the order Directory.GetFiles
        /// returns them, without the numeric sort used by the loaders above. The result comes back
        /// only through pointsRef, and the returned integer is -1 on every path. On an exception,
        /// pointsRef is left unchanged.
        /// </summary>
        private int LoadLargeListDataUsingMessagePackSerializer<T>(ref List<T> pointsRef, MPDataType mPDataType, string DirectoryName)
        {
            try
            {
                string[] files_in_directory = Directory.GetFiles(DirectoryName, "*.txt");
                int numberOfFilesToReadAtAtimeInitialValue = Constants.NumberOfPointsToSerialzeAtTime;
                // CAD data doubles the per-file size estimate used for pre-sizing. For example,
                // with 3 files the list starts at 3 × 2 ×
                // Constants.NumberOfPointsToSerialzeAtTime.
                if (mPDataType == MPDataType.CAD)
                {
                    numberOfFilesToReadAtAtimeInitialValue = 2 * numberOfFilesToReadAtAtimeInitialValue;
                }
                int numberOfFiles = files_in_directory.Length;
                // Capacity matches the file count, so the producer never blocks. Zero files make
                // the constructor throw, which the catch logs, leaving pointsRef as it was.
                var point_blocking_collection = new BlockingCollection<byte[]>(numberOfFiles);
                List<T> points = new List<T>(numberOfFiles * numberOfFilesToReadAtAtimeInitialValue);

                int number_of_files_read = 0;

                var read_files = new Action(() =>
                {
                    var read_timer_watch = System.Diagnostics.Stopwatch.StartNew();
                    foreach (string file in files_in_directory)
                    {
                        if (CloseWithOutSaving)
                        {
                            point_blocking_collection.CompleteAdding();
                            return;
                        }
                        point_blocking_collection.Add(File.ReadAllBytes(file));
                    }
                    if (CloseWithOutSaving)
                    {
                        point_blocking_collection.CompleteAdding();
                        return;
                    }
                    point_blocking_collection.CompleteAdding();
                    read_timer_watch.Stop();
                    return;
                });
                var deserialse_all_bytes = new Action(() =>
                {
                    var serialize_timer_watch = System.Diagnostics.Stopwatch.StartNew();
                    foreach (var bytes_from_files in point_blocking_collection.GetConsumingEnumerable())
                    {
                        points.AddRange(MessagePackSerializer.Deserialize<List<T>>(bytes_from_files));
                        number_of_files_read++;
                        if (number_of_files_read % 50 == 0)
                        {
                            LogError.logger.Debug("number_of_files_read :" + number_of_files_read);
                        }
                        if (CloseWithOutSaving)
                        {
                            return;
                        }
                    }
                    serialize_timer_watch.Stop();
                });
                // Here producer and consumer run concurrently, so decoding starts while later
                // files are still being read. Parallel.Invoke returns only after both finish, and
                // an exception in either is rethrown as an AggregateException that the catch below
                // logs.
                Parallel.Invoke(read_files, deserialse_all_bytes);

                // A new list is built from points, so pointsRef does not share the working list.
                pointsRef = new List<T>(points);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return (-1);
        }

        /// <summary>
        /// Restores the saved view by deserializing the camera from the first .apimpcam file in the
        /// Data folder and applying it through VisualizeUtilities.FitViewOrientation. Returns -1
        /// when Data is missing or loading was cancelled. Returns 0 otherwise, including when no
        /// camera file exists or the camera could not be read, in which case FitViewOrientation is
        /// not called.
        /// </summary>
        private int LoadHoopsCameraDetailsFromProject(string directory_path)
        {
            string file_path = Path.Combine(directory_path, "Data");
            if (Directory.Exists(file_path))
            {
                string[] files = Directory.GetFiles(file_path, "*.apimpcam");


                if (files.Count() > 0)
                {
                    try
                    {
                        // Only the first match is used; any other .apimpcam files in Data are
                        // ignored.
                        string file = files[0];

                        try
                        {
                            if (CancelProjectLoading)
                            {
                                LogError.logger.Error("Exception Thrown due to file path long. Skipping Other files. Current file: " + file);
                                return -1;
                            }
                            var watch_timer = System.Diagnostics.Stopwatch.StartNew();
                            MemoryStream memStream = null;
                            lock (file)
                            {
                                try
                                {
                                    memStream = new MemoryStream(File.ReadAllBytes(file));
                                }
                                catch (DirectoryNotFoundException e)
                                {
                                    LogError.logger.Error("DirectoryNotFoundException Message: " + e.Message);
                                    LogError.logger.Error("DirectoryNotFoundException Stack Trace: " + e.StackTrace);
                                    CancelProjectLoading = true;
                                }
                            }
                            if (CancelProjectLoading)
                            {
                                return -1;
                            }
                            try
                            {
                                BinaryFormatter binaryFormatter = new BinaryFormatter() { Binder = new MeasurePro.InteropWrappers.ProjectFileSerializationBinder() };
                                // Deserialize and cast failures are caught right here and logged,
                                // so the method still reaches the timing log and returns 0.
                                VisualizeUtilities.FitViewOrientation((HoopsCameraDetails)binaryFormatter.Deserialize(memStream));
                            }
                            catch (Exception e)
                            {
                                LogError.logger.Error("Exception Message: " + e.Message);
                                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            }
                            watch_timer.Stop();
                            LogError.logger.Debug("Deserialize of" + file + " took:  " + watch_timer.ElapsedMilliseconds + " ms ");
                            return 0;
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
                else
                {
                    LogError.logger.Info("No HPS Cam File Found in : " + file_path);
                }
                // Also reached after a failure logged by the outer catch blocks, so 0 does not by
                // itself mean the camera was applied.
                return 0;
            }
            else
            {
                return -1;
            }
        }
    }
}
