/*
 * Writes a point cloud to disk as a folder named by the cloud's key. The folder holds numbered
 * MessagePack chunk files of its points and one BinaryFormatter details file of the key/cloud
 * pair. The folder sits under AutoSaveDirectory or under a caller-supplied root. The other methods
 * save points, features, CAD, coordinate frames and paths by passing the work to per-kind update
 * methods once the target directory exists and the matching container is not empty. The
 * point-cloud savers check the shared CloseWithOutSaving flag between chunks and remove the
 * current task's id from ThreadPoolForPointsSave before they return. Every method returns 0 on
 * success and -1 otherwise.
 */
using API.Globals;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using MessagePack;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Task = System.Threading.Tasks.Task;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Saves one point cloud and returns 0 on success or -1 on any caught failure. With
        /// updateOnlyDetails true (the default) only the details file is rewritten. With false the
        /// cloud's folder is rebuilt from scratch: its points are written as chunk files and then
        /// the details file. Task.CurrentId.Value is read on every exit path, so the method must
        /// run inside a Task; outside one, reading Value throws.
        /// </summary>
        public int SavePCDetails(string displayName = "", bool updateOnlyDetails = true)
        {
            int returnValue = -1;
            try
            {
                var path = AutoSaveDirectory;

                var pc = new KeyValuePair<string, APIPointClouds>();

                // If the name is empty or not in the container, the last pair is saved instead. A
                // name that does not match therefore saves a different cloud without any warning.
                if (!string.IsNullOrEmpty(displayName) && PointCloudContainer.IsDataPresent(displayName))
                {
                    pc = PointCloudContainer.GetDataPair(displayName);
                }
                else
                {
                    pc = PointCloudContainer.GetDataPairLast();
                }

                if (!updateOnlyDetails)
                {
                    var test_points = pc.Value.Points;
                    // Maximum number of points per chunk file. The loop below lowers it for the
                    // final, shorter chunk.
                    int number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime;
                    int index = 0;

                    Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

                    // The old folder is deleted first because chunk files are named only by their
                    // position. Suppose a previous save left 0.txt to 4.txt and this one writes
                    // three chunks. Without the delete, 3.txt and 4.txt would stay behind next to
                    // the new files.
                    if (Directory.Exists(System.IO.Path.Combine(path, pc.Key)))
                    {
                        Directory.Delete(System.IO.Path.Combine(path, pc.Key), true);
                    }

                    var dir_info = Directory.CreateDirectory(System.IO.Path.Combine(path, pc.Key));

                    int counter = 0;
                    // The collection has no capacity limit. The two actions below run one after
                    // the other on this thread, so every serialized chunk is held in memory before
                    // the first file is written.
                    var point_blocking_collection = new System.Collections.Concurrent.BlockingCollection<byte[]>();
                    var serialize_action = new System.Action(() =>
                    {
                        var stopwatch = Stopwatch.StartNew();

                        // A do-while runs at least once. For an empty cloud the size is clamped to
                        // 0, GetRange(0, 0) gives an empty list, and a single chunk, 0.txt,
                        // holding an empty list is written.
                        do
                        {
                            // When the flag is set, production stops early and the task id is
                            // removed from ThreadPoolForPointsSave. The loop exit still reaches
                            // CompleteAdding, so the writer ends after the chunks produced so far.
                            if (CloseWithOutSaving)
                            {
                                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                                break;
                            }

                            // Clamps the last chunk to the points left. With 250 points and a
                            // chunk size of 100, the ranges are 0–99, 100–199 and 150 left is not
                            // reached: after index 200 the size drops to 50, giving 200–249. Index
                            // ends at 250 and the loop stops.
                            if ((test_points.Count - index) < number_of_serialize)
                            {
                                number_of_serialize = test_points.Count - index;
                            }

                            // GetRange copies the slice into a new list, and MessagePack encodes
                            // that list to a byte array.
                            var down = MessagePackSerializer.Serialize(test_points.GetRange(index, number_of_serialize));

                            point_blocking_collection.Add(down);
                            index += number_of_serialize;
                        }
                        while (index < test_points.Count);

                        // Marks the collection complete so the writer's consuming foreach ends
                        // once it is drained. Without this call the writer, running on this same
                        // thread, would block forever waiting for more items.
                        point_blocking_collection.CompleteAdding();

                        stopwatch.Stop();

                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("Serialize of " + pc.Key + ". Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");
                    });
                    var save_point_file_action = new System.Action(() =>
                    {
                        var stopwatch = Stopwatch.StartNew();


                        // Takes the chunks out in the order they were added, so file numbers
                        // follow point order.
                        foreach (var current_data in point_blocking_collection.GetConsumingEnumerable())
                        {
                            // Checked before each file write. When set, the remaining chunks are
                            // dropped, but the method still goes on to write the details file.
                            if (CloseWithOutSaving)
                            {
                                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                                break;
                            }

                            // Files are named 0.txt, 1.txt, and so on from the captured counter.
                            // FileMode.Create overwrites a file of the same name.
                            using (Stream stream = File.Open(System.IO.Path.Combine(dir_info.FullName, counter.ToString() + ".txt"), FileMode.Create, FileAccess.Write))
                            {
                                stream.Write(current_data, 0, current_data.Length);
                            }
                            counter++;
                        }

                        stopwatch.Stop();

                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("Writing " + pc.Key + ". Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");
                    });
                    // The order matters: the writer only finishes because the producer has already
                    // called CompleteAdding. Swapping these two calls would block forever on the
                    // first consume.
                    serialize_action();
                    save_point_file_action();

                    sw.Stop();
                    ErrorHandle.LogError.logger.Info("Serialize and writing for " + displayName + " took:  " + sw.ElapsedMilliseconds.ToString() + " ms" + " size: " + test_points.Count.ToString());

                    // Both objects are serialized into memory before the file is opened. If
                    // serialization throws, the existing details file is not created or truncated.
                    using (var ms = new MemoryStream())
                    {

                        var sw1 = System.Diagnostics.Stopwatch.StartNew();
                        var formatter = new BinaryFormatter();

                        Stream fs = null;
                        
                        try
                        {
                            // The file holds two BinaryFormatter objects back to back: the marker
                            // string, then the key/cloud pair. Reading it back takes two
                            // Deserialize calls in that order.
                            formatter.Serialize(ms, "pc_details");
                            formatter.Serialize(ms, pc);

                            // FileMode.Create replaces any existing details file for this key.
                            fs = File.Open(System.IO.Path.Combine(dir_info.FullName, "pcs_det_" + pc.Key + ".apimppc"), FileMode.Create);

                            ms.WriteTo(fs);

                            sw1.Stop();
                            fs.Close();
                        }
                        catch (Exception ex)
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }

                            sw1.Stop();

                            // Failures while writing the details file are handled here and return
                            // -1 directly, so the outer catch blocks never see them.
                            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                            returnValue = -1;
                            return returnValue;
                        }
                    }
                }
                else
                {
                    // Directory.CreateDirectory returns an existing folder without clearing it.
                    // The chunk files from an earlier full save are kept, and only the details
                    // file is replaced.
                    var dir_info = Directory.CreateDirectory(System.IO.Path.Combine(path, pc.Key));

                    using (var ms = new MemoryStream())
                    {

                        var sw1 = System.Diagnostics.Stopwatch.StartNew();
                        var formatter = new BinaryFormatter();

                        Stream fs = null;

                        try
                        {
                            formatter.Serialize(ms, "pc_details");
                            formatter.Serialize(ms, pc);

                            fs = File.Open(System.IO.Path.Combine(dir_info.FullName, "pcs_det_" + pc.Key + ".apimppc"), FileMode.Create);

                            ms.WriteTo(fs);

                            sw1.Stop();
                            fs.Close();
                        }
                        catch (Exception ex)
                        {
                            if (fs != null)
                            {
                                fs.Close();
                            }

                            sw1.Stop();

                            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                            ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                            returnValue = -1;
                            return returnValue;
                        }
                    }
                }

                // Success is recorded only after the branch above finished without returning -1.
                returnValue = 0;
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
            }
            catch (System.Security.SecurityException sex)
            {
                // This handler does not return. Control falls through to the tail, which removes
                // the task id again and returns the still -1 returnValue.
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (System.IO.IOException ioex)
            {
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);

                // On an I/O failure, an error message box is shown through the UI dispatcher
                // before the error is logged, and the method returns -1.
                MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    _ = MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "SavePCDetails", true);
                }, true, DispatcherPriority.Normal);

                ErrorHandle.LogError.logger.Error("IOException Message: " + ioex.Message);
                ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                returnValue = -1;
                return returnValue;
            }
            catch (Exception ex)
            {
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                returnValue = -1;
                return returnValue;
            }
            // Reached on success and after a SecurityException. returnValue is 0 or -1
            // respectively.
            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
            return returnValue;
        }

        /// <summary>
        /// Always fully rewrites the selected cloud's folder under AutoSaveDirectory: it deletes
        /// the folder, writes the chunk files, then writes the details file. If the container is
        /// empty it returns -1 at once without touching disk. It returns 0 only once the details
        /// file has been written, and like SavePCDetails it must run inside a Task.
        /// </summary>
        private int AppendPointCloudSavedFile(string displayName)
        {
            int returnValue = -1;
            List<PointInPointCloud> test_points;
            int index;
            int number_of_serialize;
            BlockingCollection<byte[]> point_blocking_collection;
            KeyValuePair<string, APIPointClouds> pc;
            DirectoryInfo dir_info;
            int counter;
            try
            {
                // With no clouds there is nothing to pick, so the method leaves before
                // GetDataPairLast is reached.
                if (PointCloudContainer.Count < 1)
                {
                    ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                    return returnValue;
                }

                ErrorHandle.LogError.logger.Info("1");

                pc = new KeyValuePair<string, APIPointClouds>();

                // Same fallback as SavePCDetails: an empty or unknown name selects the last pair.
                if (!string.IsNullOrEmpty(displayName) && PointCloudContainer.IsDataPresent(displayName))
                {
                    pc = PointCloudContainer.GetDataPair(displayName);
                }
                else
                {
                    pc = PointCloudContainer.GetDataPairLast();
                }
                test_points = pc.Value.Points;
                number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime;
                index = 0;

                Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

                // Deleting the folder first keeps stale higher-numbered chunk files from an
                // earlier, larger save from staying next to the new ones.
                if (Directory.Exists(System.IO.Path.Combine(AutoSaveDirectory, pc.Key)))
                {
                    Directory.Delete(System.IO.Path.Combine(AutoSaveDirectory, pc.Key), true);
                }

                dir_info = Directory.CreateDirectory(System.IO.Path.Combine(AutoSaveDirectory, pc.Key));

                counter = 0;
                point_blocking_collection = new BlockingCollection<byte[]>();
                var serialize_action = new Action(() =>
                {
                    var stopwatch = Stopwatch.StartNew();

                    do
                    {
                        if (CloseWithOutSaving)
                        {
                            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                            break;
                        }

                        // Same clamp as in SavePCDetails. For example, 250 points in chunks of 100
                        // give chunks of 100, 100 and 50.
                        if ((test_points.Count - index) < number_of_serialize)
                        {
                            number_of_serialize = test_points.Count - index;
                        }

                        var down = MessagePackSerializer.Serialize(test_points.GetRange(index, number_of_serialize));

                        point_blocking_collection.Add(down);
                        index += number_of_serialize;
                    }
                    while (index < test_points.Count);

                    // Lets the consuming foreach below end. Both actions run on this thread one
                    // after the other, so leaving this out would hang the writer.
                    point_blocking_collection.CompleteAdding();

                    stopwatch.Stop();

                    ErrorHandle.LogError.logger.Info("Serialize of " + pc.Key + ". Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");
                });
                var save_point_file_action = new Action(() =>
                {
                    var stopwatch = Stopwatch.StartNew();


                    // When CloseWithOutSaving is set mid-write, later chunks are skipped, but the
                    // details file below is still written and 0 is returned.
                    foreach (var current_data in point_blocking_collection.GetConsumingEnumerable())
                    {
                        if (CloseWithOutSaving)
                        {
                            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                            break;
                        }

                        using (Stream stream = File.Open(System.IO.Path.Combine(dir_info.FullName, counter.ToString() + ".txt"), FileMode.Create, FileAccess.Write))
                        {
                            stream.Write(current_data, 0, current_data.Length);
                        }
                        counter++;
                    }

                    stopwatch.Stop();

                    ErrorHandle.LogError.logger.Info("Writing " + pc.Key + ". Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");
                });
                // The producer must finish before the consumer starts, because both run
                // synchronously on the calling thread.
                serialize_action();
                save_point_file_action();

                sw.Stop();
                ErrorHandle.LogError.logger.Info("Serialize and writing for " + displayName + " took:  " + sw.ElapsedMilliseconds.ToString() + " ms" + " size: " + test_points.Count.ToString());

                // Serializing into memory before opening the file means a serialization error
                // leaves any existing details file untouched.
                using (var ms = new MemoryStream())
                {

                    var sw1 = System.Diagnostics.Stopwatch.StartNew();
                    var formatter = new BinaryFormatter();

                    Stream fs = null;

                    try
                    {
                        formatter.Serialize(ms, "pc_details");
                        formatter.Serialize(ms, pc);

                        fs = File.Open(System.IO.Path.Combine(dir_info.FullName, "pcs_det_" + pc.Key + ".apimppc"), FileMode.Create);

                        ms.WriteTo(fs);

                        sw1.Stop();
                        fs.Close();
                        // This is the only assignment of 0, so any path that skips it returns -1.
                        returnValue = 0;
                    }
                    catch (Exception ex)
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }

                        sw1.Stop();

                        ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                        ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                        return -1;
                    }
                }

                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
            }
            catch (System.Security.SecurityException sex)
            {
                // No return here: the SecurityException path falls through to the tail and returns
                // -1.
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (System.IO.IOException ioex)
            {
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);

                // An I/O failure shows an error dialog on the UI thread, then logs and returns -1.
                MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    _ = MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AppendPointCloudSavedFile", true);
                }, true, DispatcherPriority.Normal);

                ErrorHandle.LogError.logger.Error("IOException Message: " + ioex.Message);
                ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                return -1;
            }
            catch (Exception ex)
            {
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
            // Reached on success with returnValue 0, or after a SecurityException with -1.
            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
            return returnValue;
        }
        /// <summary>
        /// Same full rewrite as the overload above, but the cloud's folder is placed under
        /// newProjectFilePath instead of AutoSaveDirectory. The method does not check that the root
        /// exists; Directory.CreateDirectory creates any missing parent folders.
        /// </summary>
        private int AppendPointCloudSavedFile(string displayName, string newProjectFilePath)
        {
            int returnValue = -1;
            List<PointInPointCloud> test_points;
            int index;
            int number_of_serialize;
            BlockingCollection<byte[]> point_blocking_collection;
            KeyValuePair<string, APIPointClouds> pc;
            DirectoryInfo dir_info;
            int counter;
            try
            {
                // An empty container returns -1 before any directory under newProjectFilePath is
                // deleted or created.
                if (PointCloudContainer.Count < 1)
                {
                    ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                    return returnValue;
                }

                ErrorHandle.LogError.logger.Info("1");

                pc = new KeyValuePair<string, APIPointClouds>();

                if (!string.IsNullOrEmpty(displayName) && PointCloudContainer.IsDataPresent(displayName))
                {
                    pc = PointCloudContainer.GetDataPair(displayName);
                }
                else
                {
                    pc = PointCloudContainer.GetDataPairLast();
                }
                test_points = pc.Value.Points;
                number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime;
                index = 0;

                Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

                // Only the cloud's own subfolder under the given root is deleted, not the root
                // itself.
                if (Directory.Exists(System.IO.Path.Combine(newProjectFilePath, pc.Key)))
                {
                    Directory.Delete(System.IO.Path.Combine(newProjectFilePath, pc.Key), true);
                }

                dir_info = Directory.CreateDirectory(System.IO.Path.Combine(newProjectFilePath, pc.Key));

                ErrorHandle.LogError.logger.Info("2");

                counter = 0;
                point_blocking_collection = new BlockingCollection<byte[]>();
                var serialize_action = new Action(() =>
                {
                    var stopwatch = Stopwatch.StartNew();

                    do
                    {
                        if (CloseWithOutSaving)
                        {
                            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                            break;
                        }

                        // Lowers the chunk size for the final remainder. For example, 1050 points
                        // with a chunk size of 500 produce chunks of 500, 500 and 50.
                        if ((test_points.Count - index) < number_of_serialize)
                        {
                            number_of_serialize = test_points.Count - index;
                        }

                        var down = MessagePackSerializer.Serialize(test_points.GetRange(index, number_of_serialize));

                        point_blocking_collection.Add(down);
                        index += number_of_serialize;
                    }
                    while (index < test_points.Count);

                    // Needed so the consuming loop below stops once the buffered chunks are
                    // written.
                    point_blocking_collection.CompleteAdding();

                    stopwatch.Stop();

                    ErrorHandle.LogError.logger.Info("Serialize of " + pc.Key + ". Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");
                });
                var save_point_file_action = new Action(() =>
                {
                    var stopwatch = Stopwatch.StartNew();


                    foreach (var current_data in point_blocking_collection.GetConsumingEnumerable())
                    {
                        if (CloseWithOutSaving)
                        {
                            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                            break;
                        }

                        using (Stream stream = File.Open(System.IO.Path.Combine(dir_info.FullName, counter.ToString() + ".txt"), FileMode.Create, FileAccess.Write))
                        {
                            stream.Write(current_data, 0, current_data.Length);
                        }
                        counter++;
                    }

                    stopwatch.Stop();

                    ErrorHandle.LogError.logger.Info("Writing " + pc.Key + ". Took " + stopwatch.ElapsedMilliseconds.ToString() + " ms.");
                });
                // The producer has to run first; the consumer depends on CompleteAdding having
                // been called.
                serialize_action();
                save_point_file_action();

                sw.Stop();
                ErrorHandle.LogError.logger.Info("Serialize and writing for " + displayName + " took:  " + sw.ElapsedMilliseconds.ToString() + " ms" + " size: " + test_points.Count.ToString());

                using (var ms = new MemoryStream())
                {

                    var sw1 = System.Diagnostics.Stopwatch.StartNew();
                    var formatter = new BinaryFormatter();

                    Stream fs = null;

                    try
                    {
                        // The marker string is written before the pair, so a reader gets the
                        // string first and the cloud second.
                        formatter.Serialize(ms, "pc_details");
                        formatter.Serialize(ms, pc);

                        fs = File.Open(System.IO.Path.Combine(dir_info.FullName, "pcs_det_" + pc.Key + ".apimppc"), FileMode.Create);

                        ms.WriteTo(fs);

                        sw1.Stop();
                        fs.Close();
                        // Set only after the details file is written and closed.
                        returnValue = 0;
                    }
                    catch (Exception ex)
                    {
                        if (fs != null)
                        {
                            fs.Close();
                        }

                        sw1.Stop();

                        ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                        ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                        ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                        return -1;
                    }
                }

                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
            }
            catch (System.Security.SecurityException sex)
            {
                // Falls through to the tail, which returns -1.
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (System.IO.IOException ioex)
            {
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);

                MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    _ = MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AppendPointCloudSavedFile", true);
                }, true, DispatcherPriority.Normal);

                ErrorHandle.LogError.logger.Error("IOException Message: " + ioex.Message);
                ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + ioex.StackTrace);
                return -1;
            }
            catch (Exception ex)
            {
                ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
            // Removes the task id and returns 0 or -1.
            ThreadPoolForPointsSave.Remove(System.Threading.Tasks.Task.CurrentId.Value);
            return returnValue;
        }

        /// <summary>
        /// Saves the point features through UpdatePointsProjectFile and returns 0, or -1 when
        /// AutoSaveDirectory is missing, the container is empty, or the update throws. A missing
        /// folder, an empty container and a failure all give -1, so the return value alone cannot
        /// tell them apart. Unlike the point-cloud savers, it does not touch
        /// ThreadPoolForPointsSave.
        /// </summary>
        public int SavePointsDetails(string displayName)
        {
            int returnValue = -1;
            // This check sits outside the try, so only exceptions thrown after it are caught and
            // logged.
            if (!Directory.Exists(AutoSaveDirectory))
            {
                ErrorHandle.LogError.logger.Warn("Path doesn't exist: " + AutoSaveDirectory);
                return returnValue;
            }

            try
            {
                // An empty container means nothing is written and -1 is returned.
                if (PointFeatureContainer.Count < 1)
                {
                    return returnValue;
                }

                UpdatePointsProjectFile(displayName);

                // Reached only if UpdatePointsProjectFile returns without throwing.
                returnValue = 0;
            }
            catch (System.Security.SecurityException sex)
            {
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Saves the features through UpdateFeatureProjectFile. It returns 0 only when
        /// AutoSaveDirectory exists, FeatureContainer is not empty and the update does not throw;
        /// every other case logs where there is an error and returns -1.
        /// </summary>
        public int SaveFeaturesDetails(string displayName)
        {
            int returnValue = -1;
            if (!Directory.Exists(AutoSaveDirectory))
            {
                ErrorHandle.LogError.logger.Warn("Path doesn't exist: " + AutoSaveDirectory);
                return returnValue;
            }

            try
            {
                // With no features, -1 is returned without calling the update.
                if (FeatureContainer.Count < 1)
                {
                    return returnValue;
                }

                UpdateFeatureProjectFile(displayName);

                returnValue = 0;
            }
            catch (System.Security.SecurityException sex)
            {
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Saves CAD data through UpdateCADFile, passing the optional assemblePaths list through
        /// unchanged, which may be null. It returns 0 only when AutoSaveDirectory exists,
        /// CadContainer is not empty and the update does not throw.
        /// </summary>
        private int SaveCADDetails(string displayName, List<string> assemblePaths = null)
        {
            int returnValue = -1;
            if (!Directory.Exists(AutoSaveDirectory))
            {
                ErrorHandle.LogError.logger.Warn("Path doesn't exist: " + AutoSaveDirectory);
                return returnValue;
            }

            try
            {
                if (CadContainer.Count < 1)
                {
                    return returnValue;
                }

                // The third argument is always passed as an empty string here.
                UpdateCADFile(displayName, assemblePaths, "");

                returnValue = 0;
            }
            catch (System.Security.SecurityException sex)
            {
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Saves coordinate frames through UpdateCoordinateFrame into filePath, or into
        /// AutoSaveDirectory when filePath is empty. The directory check is inside the try, unlike
        /// in the other savers. It returns 0 only when the directory exists,
        /// CoordinateFramesContainer is not empty and the update does not throw.
        /// </summary>
        private int SaveCoordinateDetails(string displayName, string filePath = "")
        {
            int returnValue = -1;
            try
            {
                // Only the empty string selects the default. A null filePath is kept, and
                // Directory.Exists(null) returns false, so the method logs a warning and returns
                // -1.
                if (filePath == "")
                {
                    filePath = AutoSaveDirectory;
                }
                if (!Directory.Exists(filePath))
                {
                    ErrorHandle.LogError.logger.Warn("Path doesn't exist: " + filePath);
                    return returnValue;
                }

                // Checked after the directory, so a missing folder is reported even when there are
                // no frames to save.
                if (CoordinateFramesContainer.Count < 1)
                {
                    return returnValue;
                }

                // The resolved path is passed on, so the update writes into the same directory
                // that was just checked.
                UpdateCoordinateFrame(displayName, filePath);

                returnValue = 0;
            }
            catch (System.Security.SecurityException sex)
            {
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnValue;
        }

        /// <summary>
        /// Saves ladar paths through UpdatePathsProjectFile. It returns 0 only when
        /// AutoSaveDirectory exists, LadarPathContainer is not empty and the update does not throw;
        /// otherwise it returns -1 and logs caught exceptions.
        /// </summary>
        private int SavePathDetails(string displayName)
        {
            int returnValue = -1;
            if (!Directory.Exists(AutoSaveDirectory))
            {
                ErrorHandle.LogError.logger.Warn("Path doesn't exist: " + AutoSaveDirectory);
                return returnValue;
            }

            try
            {
                // An empty path container returns -1 without calling the update, the same result
                // as a failure.
                if (LadarPathContainer.Count < 1)
                {
                    return returnValue;
                }

                UpdatePathsProjectFile(displayName);

                returnValue = 0;
            }
            catch (System.Security.SecurityException sex)
            {
                ErrorHandle.LogError.logger.Error("SecurityException Message: " + sex.Message);
                ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + sex.StackTrace);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return returnValue;
        }
    }
}
