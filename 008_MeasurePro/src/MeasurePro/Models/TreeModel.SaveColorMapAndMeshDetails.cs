/*
 * Saves parts of the TreeModel project into AutoSaveDirectory and returns 0 on success or -1 on
 * failure or when there is nothing to save, logging exceptions instead of rethrowing them.
 * Instruments, reports, relationships and device positions are checked for a folder and a
 * non-empty container, then handed to the matching Update…ProjectFile method. Colour maps and
 * meshes are written here: the chosen entry's bulk data becomes numbered MessagePack chunk files
 * in a folder named by its key, followed by a BinaryFormatter details file. Those methods use the
 * current Task id with ThreadPoolForPointsSave and check CloseWithOutSaving between chunks.
 */
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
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
using API;
using API.Globals;
using log4net.Appender;
using MessagePack;

namespace MeasurePro.Models
{
  public partial class TreeModel
  {
    /// <summary>
    /// Returns -1 when AutoSaveDirectory is missing or InstrumentsContainer is empty, 0 once
    /// UpdateInstrumentsProjectFile returns without throwing, and -1 after logging any exception it
    /// throws.
    /// </summary>
    private int SaveInstrumentDetails(string displayName)
    {
      int rtnValue = -1;

      // The folder check sits outside the try because Directory.Exists returns false rather than
      // throwing for an unreachable or invalid path.
      if (!Directory.Exists(AutoSaveDirectory))
      {
        ErrorHandle.LogError.logger.Warn($"Path doesn't exist: {AutoSaveDirectory}");
        return rtnValue;
      }


      try
      {
        if (InstrumentsContainer.Count < 1)
        {
          return rtnValue;
        }

        UpdateInstrumentsProjectFile(displayName);

        rtnValue = 0;
      }
      catch (System.Security.SecurityException sex)
      {
        // SecurityException is logged apart from the general case; both leave rtnValue at -1 for
        // the final return.
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (Exception ex)
      {
        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
      }

      return rtnValue;
    }

    /// <summary>
    /// Same contract as SaveInstrumentDetails, applied to ReportsContainer and
    /// UpdateReportsProjectFile.
    /// </summary>
    private int SaveReportDetails(string displayName)
    {
      int rtnValue = -1;

      if (!Directory.Exists(AutoSaveDirectory))
      {
        ErrorHandle.LogError.logger.Warn($"Path doesn't exist: {AutoSaveDirectory}");
        return rtnValue;
      }

      try
      {
        if (ReportsContainer.Count < 1)
        {
          return rtnValue;
        }

        UpdateReportsProjectFile(displayName);
        rtnValue = 0;
      }
      catch (System.Security.SecurityException sex)
      {
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (Exception ex)
      {
        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
      }

      return rtnValue;
    }

    /// <summary>
    /// Same contract as SaveInstrumentDetails for RelationshipContainer and
    /// UpdateRelationshipsProjectFile, but public so callers outside TreeModel can use it.
    /// </summary>
    public int SaveRelationshipDetails(string displayName)
    {
      int rtnValue = -1;

      if (!Directory.Exists(AutoSaveDirectory))
      {
        ErrorHandle.LogError.logger.Warn($"Path doesn't exist: {AutoSaveDirectory}");
        return rtnValue;
      }

      try
      {
        if (RelationshipContainer.Count < 1)
        {
          return rtnValue;
        }

        UpdateRelationshipsProjectFile(displayName);
        rtnValue = 0;
      }
      catch (System.Security.SecurityException sex)
      {
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (Exception ex)
      {
        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
      }

      return rtnValue;
    }

    /// <summary>
    /// An empty filePath means AutoSaveDirectory; the folder is checked for existence and passed
    /// with displayName to UpdateDevicePositionsProjectFile. Returns 0 on success and -1 when the
    /// folder is missing, DevicePositionsContainer is empty, or an exception was logged.
    /// </summary>
    private int SaveDevicePositionDetails(string displayName, string filePath = "")
    {
      int rtnValue = -1;
      try
      {
        // The substitution has to come before the existence check, since Directory.Exists on an
        // empty string returns false and would make every call with the default fail.
        if (filePath == "")
        {
          filePath = AutoSaveDirectory;
        }

        if (!Directory.Exists(filePath))
        {
          ErrorHandle.LogError.logger.Warn($"Path doesn't exist: {filePath}");
          return rtnValue;
        }

        if (DevicePositionsContainer.Count < 1)
        {
          return rtnValue;
        }

        UpdateDevicePositionsProjectFile(displayName, filePath);

        if(filePath == "")
        {
          filePath = AutoSaveDirectory;
        }

        // The logged path is built here as <folder>/Data/<displayName>.apimpdep, and the entry for
        // displayName is read from the container again so its values can be printed
        // comma-separated.
        ErrorHandle.LogError.logger.Info($"Device Position Saved Path: {Path.Combine(Path.Combine(filePath, "Data"), displayName + ".apimpdep")}. DP Details:  {DevicePositionsContainer.GetData(displayName).AllToString(",")}");

        rtnValue = 0;
      }
      catch (System.Security.SecurityException sex)
      {
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (Exception ex)
      {
        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
      }

      return rtnValue;
    }

    /// <summary>
    /// Writes one colour map as MessagePack chunk files plus a details file in a folder named by
    /// its key. Returns 0 on success, and -1 on failure or when there is nothing to save.
    /// </summary>
    private int SaveColorMapDetails(string displayName)
    {
      int rtnValue = -1;

      try
      {
        // An empty container ends the save at once; the current task id is still removed from
        // ThreadPoolForPointsSave, as on the other exit paths.
        if (ColorMapContainer.Count < 1)
        {
          // Task.CurrentId is null outside a Task, so this .Value and the later Remove calls throw
          // unless the method runs as the body of a Task.
          ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
          return rtnValue;
        }

        var pc = new KeyValuePair<string, ColorMap>();
        // A named entry is used only when displayName is non-empty and present in the container;
        // otherwise the last pair in the container is saved instead.
        if(!string.IsNullOrEmpty(displayName) && ColorMapContainer.IsDataPresent(displayName)) 
        {
          pc = ColorMapContainer.GetDataPair(displayName);
        }
        else 
        {
          pc = ColorMapContainer.GetDataPairLast();
        }

        var test_points = pc.Value.PointData;

        // Chunk size counted in points; this local copy shrinks for the final partial chunk while
        // the constant itself is left unchanged.
        int number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime;
        int index = 0;

        Stopwatch stop_watch = Stopwatch.StartNew();

        // Deleting the whole key folder first drops chunk files from an earlier, larger save,
        // which would otherwise remain next to the new ones because files are only replaced by
        // number.
        if (Directory.Exists(Path.Combine(AutoSaveDirectory, pc.Key)))
        {
          Directory.Delete(Path.Combine(AutoSaveDirectory, pc.Key), true);
        }

        var dir_info = Directory.CreateDirectory(Path.Combine(AutoSaveDirectory, pc.Key));
        int counter = 0;
        // Unbounded queue between the serializing and writing steps; with no capacity set, Add
        // never blocks, which the two sequential Invoke calls below rely on.
        var point_blocking_collection = new BlockingCollection<byte[]>();

        // Producer: cuts PointData into consecutive ranges and MessagePack-serializes each. With
        // 2500 points and a chunk size of 1000 it queues ranges 0–999, 1000–1999 and 2000–2499,
        // the last after number_of_serialize drops to 500. With no points the do-while still runs
        // once with a count of 0 and queues one empty list.
        Action PointProcessor = () =>
        {
          var stop_watch_for_serialize = Stopwatch.StartNew();
          do
          {
            // Cancelling leaves the loop with break rather than return so CompleteAdding below
            // still runs; without it the writer's consuming enumeration would wait forever for
            // more items.
            if(CloseWithOutSaving)
            {
              ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
              break;
            }

            if (test_points.Count - index < number_of_serialize)
            {
              number_of_serialize = test_points.Count - index;
            }

            var sersialized_points = MessagePackSerializer.Serialize(test_points.GetRange(index, number_of_serialize));
            point_blocking_collection.Add(sersialized_points);

            index += number_of_serialize;
          } while (index < test_points.Count);

          point_blocking_collection.CompleteAdding();

          stop_watch_for_serialize.Stop();

          ErrorHandle.LogError.logger.Debug($"Serialize of {pc.Key}. Took {stop_watch_for_serialize.ElapsedMilliseconds} ms.");
        };

        // Consumer: drains the queue in insertion order and writes chunk n to n.txt, so reading
        // 0.txt, 1.txt and onward in order yields the ranges of PointData in sequence.
        Action FileWriter = () =>
        {
          var stop_watch_for_file_write = Stopwatch.StartNew();
          foreach (var point_data in point_blocking_collection.GetConsumingEnumerable())
          {
            if (CloseWithOutSaving)
            {
              ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
              break;
            }

            using (var fs = File.Open(Path.Combine(dir_info.FullName, counter.ToString() + ".txt"),
                     FileMode.Create,
                     FileAccess.Write))
            {
              fs.Write(point_data, 0, point_data.Length);
            }
            counter++;
          }

          stop_watch_for_file_write.Stop();

          ErrorHandle.LogError.logger.Debug($"Writing {pc.Key}. Took {stop_watch_for_file_write.ElapsedMilliseconds} ms.");
        };

        // The producer runs to completion before the writer starts, both on the calling thread, so
        // every serialized chunk is held in memory before any chunk file is written.
        PointProcessor.Invoke();
        FileWriter.Invoke();

        stop_watch.Stop();

        ErrorHandle.LogError.logger.Info($"Serialize and writing for {displayName} took:  {stop_watch.ElapsedMilliseconds} ms size: {test_points.Count}");

        // The details bytes are built in memory and the file is opened only after both
        // BinaryFormatter calls succeed, so a serialization failure creates no details file.
        using (MemoryStream byte_strm = new MemoryStream())
        {
          Stopwatch open_file_watch = Stopwatch.StartNew();

          BinaryFormatter bin_format = new BinaryFormatter();
          Stream file_strm = null;
          try
          {
            // The tag string goes in before the pair, so a reader must deserialize the string
            // first and then the KeyValuePair<string, ColorMap>.
            bin_format.Serialize(byte_strm, "cm_details");
            bin_format.Serialize(byte_strm, pc);

            file_strm = File.Open(Path.Combine(dir_info.FullName, "cms_det_" + pc.Key + ".apimpcm"),
                                FileMode.Create);

            byte_strm.WriteTo(file_strm);

            open_file_watch.Stop();
            file_strm.Close();

          }
          catch (Exception ex)
          {
            // This inner handler closes any opened stream, clears the task id and returns -1
            // itself, so errors in the details step never reach the outer handlers or the
            // IOException message box.
            if (file_strm != null)
            {
              file_strm.Close();
            }

            open_file_watch.Stop();

            ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

            ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
            ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            return -1;
          }
        }

        rtnValue = 0;
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
      }
      catch (System.Security.SecurityException sex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (System.IO.IOException ioex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
        // Only IO failures from the folder and chunk steps reach here; a save-failed message built
        // from resources and the exception text is passed to MeasureProUtilities.InvokeUIAction
        // for display.
        MeasureProUtilities.InvokeUIAction(() =>
        {
          MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message,
            Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK,
            MessageBoxImage.Error, false, nameof(SaveColorMapDetails));

        });
        ErrorHandle.LogError.logger.Error($"IOException Message: {ioex.Message}");
        ErrorHandle.LogError.logger.Error($"IOException Stack Trace: {ioex.StackTrace}");

        return -1;
      }
      catch (Exception ex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");

        return -1;
      }

      // Reached after success and after a SecurityException; rtnValue holds 0 or -1 respectively.
      ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

      return rtnValue;
    }

    /// <summary>
    /// Saves the mesh chosen by displayName, or the last one when the name is empty or absent. With
    /// updateOnlyDetails true, the default, only the details file is rewritten and existing chunk
    /// files are kept; with false the key folder is rebuilt and the chunks are written as well.
    /// </summary>
    public int SaveMeshDataDetails(string displayName = "", bool updateOnlyDetails = true)
    {
      int rtnValue = -1;

      string filepath = AutoSaveDirectory;

      byte[] bytes;

      try
      {
        KeyValuePair<string, MeshData> meshData = new KeyValuePair<string, MeshData>();
        if(!string.IsNullOrEmpty(displayName) && MeshDataContainer.IsDataPresent(displayName)) 
        {
          meshData = MeshDataContainer.GetDataPair(displayName);
        }
        else 
        {
          meshData = MeshDataContainer.GetDataPairLast();
        }

        if (!updateOnlyDetails)
        {
          // Here the chunk size counts bytes of a single MessagePack payload rather than points,
          // because DataInMesh is serialized whole before it is split.
          int number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime;
          int index = 0;

          Stopwatch stop_watch = Stopwatch.StartNew();

          if (Directory.Exists(Path.Combine(filepath, meshData.Key)))
          {
            Directory.Delete(Path.Combine(filepath, meshData.Key), true);
          }

          var dir_info = Directory.CreateDirectory(Path.Combine(filepath, meshData.Key));

          var dataInMesh = meshData.Value.DataInMesh;

          // The whole mesh data becomes one byte array and the chunk files are plain slices of it,
          // so concatenating 0.txt, 1.txt and onward in order gives back this array.
          bytes = MessagePackSerializer.Serialize(dataInMesh);

          int counter = 0;
          var point_blocking_collection = new BlockingCollection<byte[]>();

          ErrorHandle.LogError.logger.Debug($"Serialize of {meshData.Key}. bytes {bytes.Length}");

          // Slices and writes in one pass, with nothing consuming the queue: for 2500 bytes and a
          // chunk size of 1000, 0.txt and 1.txt get 1000 bytes each and 2.txt the last 500.
          Action PointProcessor = () =>
          {
            var stop_watch_for_serialize = Stopwatch.StartNew();
            do
            {
              // A cancelled save breaks out keeping the chunks written so far, and the details
              // file below is still written afterwards.
              if (CloseWithOutSaving)
              {
                ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
                break;
              }

              if (bytes.Length - index < number_of_serialize)
              {
                number_of_serialize = bytes.Length - index;
              }

              byte[] temp = new byte[number_of_serialize];

              Array.Copy(bytes, index, temp, 0, number_of_serialize);

              using (var fs = File.Open(Path.Combine(dir_info.FullName, counter.ToString() + ".txt"),
                       FileMode.Create,
                       FileAccess.Write))
              {
                fs.Write(temp, 0, temp.Length);
              }

              counter++;

              index += number_of_serialize;

            } while (index < bytes.Length);

            point_blocking_collection.CompleteAdding();

            stop_watch_for_serialize.Stop();

            ErrorHandle.LogError.logger.Info($"Serialize of {meshData.Key}. Took {stop_watch_for_serialize.ElapsedMilliseconds} ms.");
          };

          PointProcessor.Invoke();

          stop_watch.Stop();

          ErrorHandle.LogError.logger.Info($"Serialize and writing for {displayName} took:  {stop_watch.ElapsedMilliseconds} ms");

          using (MemoryStream byte_strm = new MemoryStream())
          {
            Stopwatch open_file_watch = Stopwatch.StartNew();

            BinaryFormatter bin_format = new BinaryFormatter();
            Stream file_strm = null;
            try
            {
              // Same tag-then-pair layout as the colour-map details file, with a mesh tag and the
              // .apimpme name.
              bin_format.Serialize(byte_strm, "mesh_details");
              bin_format.Serialize(byte_strm, meshData);

              file_strm = File.Open(Path.Combine(dir_info.FullName, "mes_det_" + meshData.Key + ".apimpme"),
                                  FileMode.Create);

              byte_strm.WriteTo(file_strm);

              open_file_watch.Stop();
              file_strm.Close();

            }
            catch (Exception ex)
            {
              if (file_strm != null)
              {
                file_strm.Close();
              }

              open_file_watch.Stop();

              ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

              ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
              ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
              return -1;
            }
          }
        }
        else
        {
          // CreateDirectory returns the existing folder without clearing it, so chunk files from
          // an earlier full save stay in place and only the details file is replaced.
          var dir_info = Directory.CreateDirectory(Path.Combine(filepath, meshData.Key));

          using (MemoryStream byte_strm = new MemoryStream())
          {
            Stopwatch open_file_watch = Stopwatch.StartNew();

            BinaryFormatter bin_format = new BinaryFormatter();
            Stream file_strm = null;
            try
            {
              bin_format.Serialize(byte_strm, "mesh_details");
              bin_format.Serialize(byte_strm, meshData);

              file_strm = File.Open(Path.Combine(dir_info.FullName, "mes_det_" + meshData.Key + ".apimpme"),
                                  FileMode.Create);

              byte_strm.WriteTo(file_strm);

              open_file_watch.Stop();
              file_strm.Close();

            }
            catch (Exception ex)
            {
              if (file_strm != null)
              {
                file_strm.Close();
              }

              open_file_watch.Stop();

              ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

              ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
              ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
              return -1;
            }
          }
        }

        rtnValue = 0;
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
      }
      catch (System.Security.SecurityException sex)
      {
        // As in SaveColorMapDetails, a SecurityException falls through to return -1, while an
        // IOException from outside the details-file block shows a save-failed message box.
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (System.IO.IOException ioex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
        MeasureProUtilities.InvokeUIAction(() =>
        {
          MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message,
            Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK,
            MessageBoxImage.Error, false, nameof(SaveMeshDataDetails));

        });
        ErrorHandle.LogError.logger.Error($"IOException Message: {ioex.Message}");
        ErrorHandle.LogError.logger.Error($"IOException Stack Trace: {ioex.StackTrace}");

        return -1;
      }
      catch (Exception ex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");

        return -1;
      }

      ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

      return rtnValue;
    }

    /// <summary>
    /// Rebuilds the mesh folder from scratch like SaveMeshDataDetails with updateOnlyDetails false,
    /// but returns -1 early on an empty MeshDataContainer and cuts chunks 50 times larger.
    /// </summary>
    private int AppendMeshDataSavedFile(string displayName)
    {
      byte[] bytes;

      int rtnValue = -1;

      try
      {
        if (MeshDataContainer.Count < 1)
        {
          ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
          return rtnValue;
        }

        ErrorHandle.LogError.logger.Info($"1");

        KeyValuePair<string, MeshData> meshData = new KeyValuePair<string, MeshData>();
        if(!string.IsNullOrEmpty(displayName) && MeshDataContainer.IsDataPresent(displayName)) 
        {
          meshData = MeshDataContainer.GetDataPair(displayName);
        }
        else 
        {
          meshData = MeshDataContainer.GetDataPairLast();
        }

        Stopwatch stop_watch = Stopwatch.StartNew();

        // Clearing the folder first removes stale higher-numbered chunk files left by an earlier
        // save of the same key.
        if (Directory.Exists(Path.Combine(AutoSaveDirectory, meshData.Key)))
        {
          Directory.Delete(Path.Combine(AutoSaveDirectory, meshData.Key), true);
        }

        var dir_info = Directory.CreateDirectory(Path.Combine(AutoSaveDirectory, meshData.Key));

        var dataInMesh = meshData.Value.DataInMesh;

        bytes = MessagePackSerializer.Serialize(dataInMesh);

        int index = 0;
        int counter = 0;
        // With a base constant of 1000 this gives 50000 bytes per file, so a 120000-byte payload
        // becomes 0.txt and 1.txt at 50000 bytes each and 2.txt at 20000.
        int number_of_serialize = Constants.NumberOfPointsToSerialzeAtTime * 50;
        var point_blocking_collection = new BlockingCollection<byte[]>();

        ErrorHandle.LogError.logger.Debug($"Serialize of {meshData.Key}. bytes {bytes.Length}");

        Action PointProcessor = () =>
        {
          var stop_watch_for_serialize = Stopwatch.StartNew();
          do
          {

            if(CloseWithOutSaving)
            {
              ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
              break;
            }

            if (bytes.Length - index < number_of_serialize)
            {
              number_of_serialize = bytes.Length - index;
            }
            
            byte[] temp = new byte[number_of_serialize];

            Array.Copy(bytes, index, temp, 0, number_of_serialize);

            using (var fs = File.Open(Path.Combine(dir_info.FullName, counter.ToString() + ".txt"),
                     FileMode.Create,
                     FileAccess.Write))
            {
              fs.Write(temp, 0, temp.Length);
            }

            counter++;

            index += number_of_serialize;
            
          } while (index < bytes.Length);

          point_blocking_collection.CompleteAdding();

          stop_watch_for_serialize.Stop();

          ErrorHandle.LogError.logger.Info($"Serialize of {meshData.Key}. Took {stop_watch_for_serialize.ElapsedMilliseconds} ms.");
        };

        PointProcessor.Invoke();

        stop_watch.Stop();

        using (MemoryStream byte_strm = new MemoryStream())
        {
          Stopwatch open_file_watch = Stopwatch.StartNew();

          BinaryFormatter bin_format = new BinaryFormatter();
          Stream file_strm = null;
          try
          {
            bin_format.Serialize(byte_strm, "mesh_details");
            bin_format.Serialize(byte_strm, meshData);

            file_strm = File.Open(Path.Combine(dir_info.FullName, "mes_det_" + meshData.Key + ".apimpme"),
                                FileMode.Create);

            byte_strm.WriteTo(file_strm);

            open_file_watch.Stop();
            file_strm.Close();
          }
          catch (Exception ex)
          {
            if (file_strm != null)
            {
              file_strm.Close();
            }

            open_file_watch.Stop();

            ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

            ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
            ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            return -1;
          }
        }

        rtnValue = 0;
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
      }
      catch (System.Security.SecurityException sex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
        ErrorHandle.LogError.logger.Error($"SecurityException Message: {sex.Message}");
        ErrorHandle.LogError.logger.Error($"SecurityException Stack Trace: {sex.StackTrace}");
      }
      catch (System.IO.IOException ioex)
      {
        // Same IO handling as the other mesh save, with this method's name passed to the message
        // box.
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
        MeasureProUtilities.InvokeUIAction(() =>
        {
          MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.ProjectSaveFailed + ". Message: " + ioex.Message,
            Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK,
            MessageBoxImage.Error, false, nameof(AppendMeshDataSavedFile));

        });
        ErrorHandle.LogError.logger.Error($"IOException Message: {ioex.Message}");
        ErrorHandle.LogError.logger.Error($"IOException Stack Trace: {ioex.StackTrace}");

        return -1;
      }
      catch (Exception ex)
      {
        ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

        ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
        ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
        
        return -1;
      }
      
      // Reached after success and after a SecurityException; rtnValue tells the two apart.
      ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);

      return rtnValue;
    }

  }
}
