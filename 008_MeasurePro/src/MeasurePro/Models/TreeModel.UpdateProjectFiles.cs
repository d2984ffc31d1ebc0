/*
 * Persists items from TreeModel's containers to disk, under a folder that defaults to
 * AutoSaveDirectory when the path argument is empty. A point cloud gets a folder named after its
 * key, which is deleted and rebuilt: the points go out as numbered MessagePack chunk files, then
 * the key/cloud pair is written with BinaryFormatter. Point features, features, coordinate frames,
 * ladar paths, reports and relationships each write their container's key/value pair to one file
 * in a shared "Data" subfolder, with a different extension per kind. A CAD item gets its own
 * folder holding its pair, any copied assembly files and its contour shell segments. Each writer
 * serializes to a MemoryStream and copies it into a file opened with FileMode.Create, and logs
 * errors instead of throwing. The two point cloud methods remove Task.CurrentId from
 * ThreadPoolForPointsSave, so they expect to run inside a Task.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

using API.Globals;
using MeasurePro.Hoops;

using MessagePack;


namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Writes one point cloud, found by internal name, into a folder under path named after the
        /// cloud's key. The points go into numbered .txt chunks, and the key/cloud pair goes into
        /// &lt;Key&gt;.apimppc. After the folder is built, the exits shown remove Task.CurrentId
        /// from ThreadPoolForPointsSave, so this must run inside a Task; outside one, CurrentId is
        /// null, .Value throws, and the outer catch only logs it.
        /// </summary>
        private void UpdatePCFile(string path, string internal_name)
        {
            try
            {
                // A default pair has a null Key, and the check below treats that as "nothing to
                // save".
                KeyValuePair<string, APIPointClouds> pc_view_model = new KeyValuePair<string, APIPointClouds>();
                if (!String.IsNullOrEmpty(internal_name) && this.PointCloudContainer.IsDataPresent(internal_name)) // If internal name is found
                {
                    pc_view_model = PointCloudContainer.GetDataPair(internal_name); // Returns Key,ValuesPair
                }

                // A null Key is reached when the name was empty or absent from
                // PointCloudContainer, and an empty Key when the stored key itself is empty;
                // either way nothing is written.
                if (String.IsNullOrEmpty(pc_view_model.Key))
                {
                    return;
                }

                List<PointInPointCloud> points_list = pc_view_model.Value.Points;

                // chunkSize is the number of points per chunk file; it is lowered only for the
                // final, shorter chunk.
                int chunkSize = Constants.NumberOfPointsToSerialzeAtTime;
                int currentLocation = 0;
                Stopwatch stopWatch = Stopwatch.StartNew();

                // Clear this folder of files.
                if(Directory.Exists(Path.Combine(path, pc_view_model.Key)))
                {
                    // Deleting the whole folder first removes chunk files left by an earlier,
                    // larger save. Example: a previous save wrote 0.txt to 4.txt and this one
                    // writes only 0.txt to 2.txt; without the delete, 3.txt and 4.txt would remain
                    // beside the new files.
                    Directory.Delete(Path.Combine(path, pc_view_model.Key), true);
                }
                // Create Point Directory
                DirectoryInfo di = Directory.CreateDirectory(Path.Combine(path, pc_view_model.Key));
                // Counts the chunk files and names them 0.txt, 1.txt, and so on, in the order of
                // the points they hold.
                int txtFiles = 0;
                
                // Example with 25 points and a chunk size of 10: 0.txt gets points 0 to 9 and
                // 1.txt gets 10 to 19. Then 5 remain, so chunkSize drops to 5 and 2.txt gets 20 to
                // 24. currentLocation reaches 25 and the loop breaks. With a positive chunk size,
                // an empty list still writes one 0.txt holding an empty list, since chunkSize
                // becomes 0 and the test 0 >= 0 succeeds after that first write.
                while (true) // Run Until BREAK
                {
                    // If CloseWithOutSaving is true exit the Current Thread
                    if (this.CloseWithOutSaving)
                    {
                        // The flag is checked once per chunk, so a cancel takes effect between
                        // writes. The chunk files already written stay in the folder, and no
                        // .apimppc details file is written.
                        this.ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                        return;
                    }

                    // Clamps the last chunk so that GetRange never reads past the end of the list.
                    if ((points_list.Count - currentLocation) < chunkSize)
                    {
                        chunkSize = points_list.Count - currentLocation;
                    }

                    // GetRange returns a new list holding this slice, so serializing and clearing
                    // it leaves points_list itself unchanged.
                    List<PointInPointCloud> temp = points_list.GetRange(currentLocation, chunkSize);
                    // Each chunk is a self-contained MessagePack array of PointInPointCloud, so
                    // each .txt file can be deserialized on its own.
                    byte[] bytes = MessagePackSerializer.Serialize<List<PointInPointCloud>>(temp);
                    // FileMode.Create creates the file or truncates an existing one, and the using
                    // block closes it before the next chunk is written.
                    using(Stream fs = System.IO.File.Open(Path.Combine(di.FullName, txtFiles.ToString() + ".txt"), FileMode.Create, FileAccess.Write))
                    {
                        fs.Write(bytes, 0, bytes.Length);
                    }
                    txtFiles++;
                    // Advancing by the possibly clamped chunkSize makes currentLocation land
                    // exactly on Count after the last chunk.
                    currentLocation += chunkSize;
                    if (currentLocation >= points_list.Count)
                    {
                        break;
                    }
                    // Only reached when more chunks remain; the slice is dropped before the next
                    // GetRange allocates a new one.
                    temp.Clear();
                    temp = null;
                }
                

                // The measured time covers the folder delete, the folder creation and all chunk
                // writes, and the log line pairs it with the total point count.
                stopWatch.Stop();
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SavePCDetails: Serialize and writing for " + internal_name + " took:  " + stopWatch.ElapsedMilliseconds.ToString() + " ms size: " + points_list.Count.ToString());

                using (MemoryStream ms = new MemoryStream())
                {
                    Stopwatch MemoryWritestopWatch = Stopwatch.StartNew();
                    BinaryFormatter serializer = new BinaryFormatter();
                    Stream fs = null;
                    try
                    {
                        // Two objects go into one stream in sequence: the marker string
                        // "pc_details", then the key/cloud pair. Whatever reads the .apimppc file
                        // must deserialize them in that same order.
                        serializer.Serialize(ms, "pc_details");
                        serializer.Serialize(ms, pc_view_model);
                        // The details file sits in the same folder as the chunks and is named
                        // after the key, so the folder ends up holding the .txt chunks plus
                        // <Key>.apimppc.
                        fs = System.IO.File.Open(Path.Combine(di.FullName, pc_view_model.Key + ".apimppc"), FileMode.Create);
                        // The stream was filled in memory before the file was opened, so the file
                        // is only created once both objects have serialized.
                        ms.WriteTo(fs);
                        MemoryWritestopWatch.Stop();
                        fs.Close();
                    }
                    catch (Exception e)
                    {
                        // fs is still null if the failure came from serialization or from
                        // File.Open itself, hence the check.
                        if (fs != null)
                        {
                            fs.Close();
                        }
                        MemoryWritestopWatch.Stop();
                        this.ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                

                // Removes this task's id from ThreadPoolForPointsSave on the normal path after the
                // details file is handled.
                this.ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

                // At this point chunkSize holds the size of the last chunk written, and stopWatch
                // was stopped after the chunk writes.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Writing to memory took:  " + stopWatch.ElapsedMilliseconds.ToString() + " ms size: " + chunkSize.ToString());

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


        /// <summary>
        /// Rewrites only the details file of a point cloud, leaving its point chunks alone, and
        /// returns 0 on success or -1 on any failure. The file is named
        /// pcs_det_&lt;Key&gt;.apimppc, which is distinct from the &lt;Key&gt;.apimppc that
        /// UpdatePCFile writes, and it goes into the cloud's existing folder under path.
        /// </summary>
        private int UpdatePCDetailsFile(string pc_internal_name, string path = "")
        {
            try
            {
                // An empty path means the autosave folder, the same default the other writers use.
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }
                KeyValuePair<string, APIPointClouds> pc_view_model = new KeyValuePair<string, APIPointClouds>();

                // An empty or unknown name does not abort here; instead it falls back to the pair
                // that GetDataPairLast returns, so a cloud is still chosen.
                if (!String.IsNullOrEmpty(pc_internal_name) && this.PointCloudContainer.IsDataPresent(pc_internal_name)) // If internal name is found
                {
                    pc_view_model = PointCloudContainer.GetDataPair(pc_internal_name); // Returns Key,ValuesPair
                }
                else
                {
                    pc_view_model = PointCloudContainer.GetDataPairLast(); // Returns Key,ValuesPair
                }

                // This method does not create the folder, unlike UpdatePCFile. If <path>/<Key>
                // does not exist, File.Open throws DirectoryNotFoundException and the outer catch
                // returns -1.
                string dir_info = Path.Combine(path, pc_view_model.Key);
                using (MemoryStream ms = new MemoryStream())
                {
                    Stopwatch stopWatch = Stopwatch.StartNew();
                    BinaryFormatter serializer = new BinaryFormatter();
                    // This uses the same layout as the details file from UpdatePCFile: the marker
                    // string first, then the pair, to be read back in that order.
                    serializer.Serialize(ms, "pc_details");
                    serializer.Serialize(ms, pc_view_model);

                    // FileMode.Create overwrites an earlier details file of the same name.
                    Stream fs = System.IO.File.Open(Path.Combine(dir_info, "pcs_det_" + pc_view_model.Key + ".apimppc"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. dir_info: " + dir_info + ", displayName: " + pc_view_model.Key);
                    }
                    try
                    {
                        ms.WriteTo(fs);
                        stopWatch.Stop();
                    }
                    catch (Exception e)
                    {
                        stopWatch.Stop();
                        // The current task's id is removed from ThreadPoolForPointsSave only when
                        // the write fails; on success this method leaves it in place. This
                        // requires running inside a Task, or .Value throws and the outer catch
                        // returns -1.
                        this.ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                        return -1;
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

                // Reached only after the write and the close both succeed.
                return 0;

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }


        }

        /// <summary>
        /// Saves one point feature, found by displayName in PointFeatureContainer, as
        /// &lt;displayName&gt;.apimppoi in the Data subfolder of path, overwriting any earlier
        /// file. A missing name logs a warning and returns; other failures are logged and nothing
        /// is returned.
        /// </summary>
        private void UpdatePointsProjectFile(string displayName, string path = "")
        {
            try
            {

                // Count < 1 is checked first, so an empty container logs its count and returns
                // without a lookup; IsDataPresent then rejects names that are not in the
                // container.
                if (this.PointFeatureContainer.Count < 1 || !this.PointFeatureContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.PointFeatureContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }

                // The path default is applied after the guard, so a rejected name never touches
                // the disk.
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }

                Stream fs = null;
                // The Data folder is shared by point features, features, coordinate frames, paths,
                // reports and relationships. The extension keeps same-named items of different
                // kinds apart, while two saves of the same kind and name overwrite each other.
                string points_path = Path.Combine(path, "Data");
                if (!Directory.Exists(points_path))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Path " + points_path + " doesn't exist. Created a new one ");
                    Directory.CreateDirectory(points_path);
                }

                try
                {
                    // Opening sits in its own try, so a failed open is logged and execution
                    // continues with fs still null. The write below then throws on the null
                    // stream, that is logged as well, and no file is produced.
                    fs = System.IO.File.Open(Path.Combine(points_path, displayName + ".apimppoi"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. points_path: " + points_path + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();
                    
                    var p_cont_pair = this.PointFeatureContainer.GetDataPair(displayName);
                    // The pair is rebuilt so that the serialized object has the type
                    // KeyValuePair<string, PointFeature>, and a reader must expect that type. If
                    // the stored value is not a PointFeature, "as" yields null, and the GetType
                    // call below throws a NullReferenceException that the outer catch logs.
                    KeyValuePair<string, PointFeature> pfp = new KeyValuePair<string, PointFeature>(p_cont_pair.Key, p_cont_pair.Value as PointFeature);
                    string type_name = pfp.Value.GetType().ToString();

                    // Serialization runs entirely into memory before anything reaches the file.
                    serializer.Serialize(ms, pfp);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        // After a failed write the stream is closed here and again below; calling
                        // Close on an already closed stream does nothing, so the second call has
                        // no effect.
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }

                }
            }
            catch (SecurityException e)
            {
                // SecurityException is caught apart from other exceptions only to log it with its
                // own prefix; both paths return without rethrowing.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }


        }


        /// <summary>
        /// Follows the same steps as UpdatePointsProjectFile for an item of FeatureContainer,
        /// written as &lt;displayName&gt;.apimpfea in the Data subfolder.
        /// </summary>
        private void UpdateFeatureProjectFile(string displayName, string path = "")
        {
            try
            {

                if (this.FeatureContainer.Count < 1 || !this.FeatureContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.FeatureContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }
                // An empty path means AutoSaveDirectory; it is applied only after the item has
                // passed the guard above.
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }

                Stream fs = null;
                string points_path = Path.Combine(path, "Data");
                if (!Directory.Exists(points_path))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Path " + points_path + " doesn't exist. Created a new one ");
                    Directory.CreateDirectory(points_path);
                }

                try
                {
                    // A failed open leaves fs null; the write below then throws, that is logged,
                    // and no feature file is produced.
                    fs = System.IO.File.Open(Path.Combine(points_path, displayName + ".apimpfea"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. points_path: " + points_path + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();

                    var ff_cont_pair = this.FeatureContainer.GetDataPair(displayName);
                    // The pair is rebuilt with APIFeatureBase as its value type, so the serialized
                    // type is KeyValuePair<string, APIFeatureBase> whatever concrete feature is
                    // stored. BinaryFormatter still records the concrete type of the value object
                    // itself.
                    KeyValuePair<string, APIFeatureBase> ff_pair = new KeyValuePair<string, APIFeatureBase>(ff_cont_pair.Key, ff_cont_pair.Value);

                    serializer.Serialize(ms, ff_pair);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }

                }
            }
            catch (SecurityException e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Saves one CAD item into its own folder, &lt;path&gt;/&lt;displayName&gt;, rather than
        /// into the Data folder. The key/value pair goes to &lt;displayName&gt;.apimpcad, and each
        /// contour path of the item goes to a .hpseg file beside it. When the folder is new, the
        /// given assembly files are copied into it as well.
        /// </summary>
        private void UpdateCADFile(string displayName, List<string> assemblyPaths = null, string path = "")
        {
            try
            {
                if (this.CadContainer.Count < 1 || !this.CadContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.CadContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }
                Stream fs = null;
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }
                // All setup in the block below happens only when the folder is first created. On
                // later saves the folder already exists, so FileLocation is left as it is and the
                // assembly files are not copied again.
                string cadPath = Path.Combine(path, displayName);
                if (!Directory.Exists(cadPath))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Path " + path + " doesn't exist. Created a new one ");
                    Directory.CreateDirectory(cadPath);
                    // FileLocation is pointed at the new folder only when it already held a value;
                    // a null or empty location stays as it is.
                    if (!String.IsNullOrEmpty(this.CadContainer.GetData(displayName).FileLocation))
                    {
                        this.CadContainer.GetData(displayName).FileLocation = cadPath;
                    }
                    if (assemblyPaths != null)
                    {
                        // Each copy has its own try, so one failing file is logged and the rest
                        // are still copied. File.Copy without overwrite throws IOException when
                        // the target already exists. For instance, if two assembly paths share a
                        // file name, the second copy fails and is skipped.
                        foreach (var assemblyPath in assemblyPaths)
                        {
                            try
                            {
                                FileInfo fi = new FileInfo(assemblyPath);
                                string destPath = Path.Combine(cadPath, fi.Name);
                                System.IO.File.Copy(assemblyPath, Path.Combine(cadPath, fi.Name));
                            }
                            catch (IOException e)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Message: " + e.Message);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("IOException Stack Trace: " + e.StackTrace);
                            }
                            catch (UnauthorizedAccessException e)
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("UnauthorizedAccessException Message: " + e.Message);
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("UnauthorizedAccessException Stack Trace: " + e.StackTrace);
                            }
                        }
                    }

                }

                try
                {
                    // FileMode.Create replaces the .apimpcad file on every save, even though the
                    // folder setup above runs only once.
                    fs = System.IO.File.Open(Path.Combine(cadPath, displayName + ".apimpcad"), FileMode.Create);

                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. cadPath: " + cadPath + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();
                    var cad_pair = this.CadContainer.GetDataPair(displayName);
                    // The container's pair is serialized as returned, without being rebuilt as the
                    // point and feature writers do.
                    serializer.Serialize(ms, cad_pair);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }
                }

                // Contour shells are saved after the .apimpcad write whether or not that write
                // succeeded, since a failed write is caught and logged above.
                var cad = this.CadContainer.GetData(displayName);

                if (cad != null && cad.CADContourPathDetails != null)
                {

                    foreach (var cont in cad.CADContourPathDetails)
                    {
                        // Each entry's key names its segment file, <key>.hpseg, in the CAD folder,
                        // and is passed together with its ShellKey to SaveCADContourPathShell. If
                        // one entry throws, the .hpseg files already written stay, and the outer
                        // catch logs the error and skips the rest.
                        VisualizeUtilities.SaveCADContourPathShell(Path.Combine(cadPath, cont.Key + ".hpseg"), cont.Key, cont.Value.ShellKey);
                    }
                }

            }
            catch (SecurityException e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }

        }

        /// <summary>
        /// Saves one coordinate frame from CoordinateFramesContainer as
        /// &lt;displayName&gt;.apimpali in the Data subfolder, with the same guard, open, serialize
        /// and close steps as the other Data writers.
        /// </summary>
        private void UpdateCoordinateFrame(string displayName, string path = "")
        {
            try
            {
                if (this.CoordinateFramesContainer.Count < 1 || !this.CoordinateFramesContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.CoordinateFramesContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }
                Stream fs = null;
                string points_path = Path.Combine(path, "Data");
                if (!Directory.Exists(points_path))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn(path + " doesn't exist. Created a new one.");
                    Directory.CreateDirectory(points_path);
                }

                try
                {
                    // A failed open leaves fs null; the write below then throws, that is logged,
                    // and no frame file is produced.
                    fs = System.IO.File.Open(Path.Combine(points_path, displayName + ".apimpali"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. points_path: " + points_path + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();

                    var datapair = this.CoordinateFramesContainer.GetDataPair(displayName);
                    // The pair is serialized as the container returns it, so a reader of the
                    // .apimpali file must expect that same pair type.
                    serializer.Serialize(ms, datapair);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }

                    if (fs != null)
                    {
                        fs.Close();
                    }

                }
            }
            catch (SecurityException e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }


        /// <summary>
        /// Saves one ladar path from LadarPathContainer as &lt;displayName&gt;.apimppat in the Data
        /// subfolder; an empty path means AutoSaveDirectory.
        /// </summary>
        private void UpdatePathsProjectFile(string displayName, string path = "")
        {
            try
            {

                if (this.LadarPathContainer.Count < 1 || !this.LadarPathContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.LadarPathContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }
                Stream fs = null;

                string points_path = Path.Combine(path, "Data");
                if (!Directory.Exists(points_path))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("UpdatePaths: Path " + path + " doesn't exist. Created a new one ");
                    Directory.CreateDirectory(points_path);
                }

                try
                {
                    // FileMode.Create replaces an earlier file saved under the same display name.
                    fs = System.IO.File.Open(Path.Combine(points_path, displayName + ".apimppat"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. points_path: " + points_path + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }

                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();

                    var ladar_path_pair = this.LadarPathContainer.GetDataPair(displayName);

                    // The pair is serialized exactly as LadarPathContainer returns it, with no
                    // rebuilt value type.
                    serializer.Serialize(ms, ladar_path_pair);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }

                }
            }
            catch (SecurityException e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }

        /// <summary>
        /// Saves one report from ReportsContainer as &lt;displayName&gt;.apimprep in the Data
        /// subfolder, following the same steps as the other Data writers.
        /// </summary>
        private void UpdateReportsProjectFile(string displayName, string path = "")
        {
            try
            {

                if (this.ReportsContainer.Count < 1 || !this.ReportsContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.ReportsContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }
                Stream fs = null;

                string points_path = Path.Combine(path, "Data");
                if (!Directory.Exists(points_path))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("UpdatePaths: Path " + path + " doesn't exist. Created a new one ");
                    Directory.CreateDirectory(points_path);
                }

                try
                {
                    // A failed open leaves fs null; the write below then throws, that is logged,
                    // and no report file is produced.
                    fs = System.IO.File.Open(Path.Combine(points_path, displayName + ".apimprep"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. reports_path: " + points_path + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();

                    var reportModel_pair = this.ReportsContainer.GetDataPair(displayName);
                    // The report pair is serialized as the container returns it, so a reader must
                    // expect that same pair type.
                    serializer.Serialize(ms, reportModel_pair);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }

                }
            }
            catch (SecurityException e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }


        /// <summary>
        /// Saves one relationship from RelationshipContainer as &lt;displayName&gt;.apimprel in the
        /// Data subfolder; a missing item only logs a warning.
        /// </summary>
        private void UpdateRelationshipsProjectFile(string displayName, string path = "")
        {
            try
            {

                if (this.RelationshipContainer.Count < 1 || !this.RelationshipContainer.IsDataPresent(displayName))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Count: " + this.RelationshipContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
                    return;
                }
                if (path == "")
                {
                    path = this.AutoSaveDirectory;
                }
                Stream fs = null;

                string points_path = Path.Combine(path, "Data");
                if (!Directory.Exists(points_path))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("UpdatePaths: Path " + path + " doesn't exist. Created a new one ");
                    Directory.CreateDirectory(points_path);
                }

                try
                {
                    // FileMode.Create empties any earlier .apimprel file of this name as soon as
                    // it is opened.
                    fs = System.IO.File.Open(Path.Combine(points_path, displayName + ".apimprel"), FileMode.Create);
                    if (fs == null)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("File Is Null. reports_path: " + points_path + ", displayName: " + displayName);
                    }
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                using (MemoryStream ms = new MemoryStream())
                {
                    BinaryFormatter serializer = new BinaryFormatter();

                    var relationshipModel = this.RelationshipContainer.GetDataPair(displayName);
                    // The file was already opened above, so if serialization throws here, an
                    // earlier file of this name has already been emptied before the outer catch
                    // logs the error.
                    serializer.Serialize(ms, relationshipModel);
                    try
                    {
                        ms.WriteTo(fs);
                    }
                    catch (Exception e)
                    {
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        if (fs != null)
                        {
                            fs.Close();
                        }
                    }
                    if (fs != null)
                    {
                        fs.Close();
                    }

                }
            }
            catch (SecurityException e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("SecurityException Stack Trace: " + e.StackTrace);
                return;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return;
            }
        }
    }
}
