/*
 * Renames the autosave files and folders behind tree items when an item is renamed, and wipes
 * in-memory project data before a project loads. The rename methods build paths from
 * AutoSaveDirectory, mostly under its "Data" subfolder with one extension per item kind. Most of
 * them write the file for the new name through an Update...ProjectFile call and then delete the
 * old file. CAD files are moved as they are, while color map and mesh folders are moved and then
 * get a details file re-serialized with BinaryFormatter. Each rename reports an int status instead
 * of throwing. The clear methods disconnect instruments, close their windows, delete their
 * visualization segments and empty the containers; DeleteAllDataBeforeProjectLoad either hands off
 * to retention or clears everything, then clears the tree UI and datum lists on the UI thread.
 */
using API.Globals;
using Globals = API.Globals;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;
using System.Security;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Returns 0 once the feature file for new_name has been written under
        /// AutoSaveDirectory\Data and the old .apimpfea file removed. Returns -1 when the names
        /// match ignoring case or when any step throws. For example, old "Plane1" and new "plane1"
        /// returns -1 and writes nothing.
        /// </summary>
        private int RenameFeatureSavedFile(string old_name, string new_name)
        {
            try
            {
                // The comparison is ordinal and ignores case, so a rename that only changes letter
                // case counts as no change. It returns -1, the same value the catch returns for a
                // real failure.
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenameFeatureSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    // Paths take the form AutoSaveDirectory\Data\<name>.apimpfea. With
                    // AutoSaveDirectory "C:\auto" and new_name "Circle2" this gives
                    // "C:\auto\Data\Circle2.apimpfea".
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimpfea");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimpfea");
                    // The file for the new name is written before the old one is deleted. If the
                    // write throws, the catch returns -1 and the old file is still on disk.
                    UpdateFeatureProjectFile(new_name);
                    // Deletes only when a file was saved under the old name. An item that was
                    // never saved skips this step and still returns 0.
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and not rethrown, so the caller sees only the -1 status.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Same flow as the feature rename, but for .apimpali files, which are written through
        /// UpdateCoordinateFrame. Returns 0 on success and -1 on matching names or any exception.
        /// </summary>
        private int RenameCoordinateSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenameFeatureSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimpali");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimpali");
                    // Writes the coordinate frame under new_name before the old .apimpali file is
                    // removed. A throw here leaves the old file in place and returns -1.
                    UpdateCoordinateFrame(new_name);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Unlike the other single-file renames, this one moves the existing .apimpcad file instead
        /// of regenerating it, so the file's contents carry over unchanged under the new name.
        /// </summary>
        private int RenameCADSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenameFeatureSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimpcad");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimpcad");
                    // File.Move throws if the old file is missing or a file with the new name
                    // already exists. Either case goes to the catch and returns -1, and nothing is
                    // deleted.
                    File.Move(previousMeasureProObjectDirectorypath, newMeasureProObjectDirectorypath);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Works inside the caller-supplied cadprojectDirectoryPath, not AutoSaveDirectory. The
        /// entries are named exactly old_name and new_name, with no extension appended. Same 0/-1
        /// status rules as the other renames.
        /// </summary>
        private int RenameCADContourSavedDirectory(string cadprojectDirectoryPath, string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenameFeatureSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string newMeasureProObjectDirectorypath = Path.Combine(cadprojectDirectoryPath, new_name);
                    string previousMeasureProObjectDirectorypath = Path.Combine(new string[] { cadprojectDirectoryPath, old_name });
                    // Move throws if the source is missing or the target name is already taken,
                    // which returns -1 through the catch.
                    File.Move(previousMeasureProObjectDirectorypath, newMeasureProObjectDirectorypath);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Path variant of the rename: writes the .apimppat file for new_name through
        /// UpdatePathsProjectFile, then removes the old-named file. Returns 0, or -1 on matching
        /// names or an exception.
        /// </summary>
        private int RenamePathSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenamePathSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimppat");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimppat");
                    // The new file is written first, so the old .apimppat file is only removed
                    // after the write has returned.
                    UpdatePathsProjectFile(new_name);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Instrument variant: writes the .apimpint file for new_name through
        /// UpdateInstrumentsProjectFile, then deletes the file under the old name. Same-name input
        /// logs an error and returns -1.
        /// </summary>
        private int RenameInstrumentSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimpint");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimpint");
                    // A throw from this write skips the delete and returns -1, so the old
                    // instrument file survives.
                    UpdateInstrumentsProjectFile(new_name);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Report variant: writes the .apimprep file for new_name through UpdateReportsProjectFile,
        /// then deletes the old-named report file. Returns 0, or -1 on a case-insensitive name
        /// match or any exception.
        /// </summary>
        private int RenameReportSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenamePathSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimprep");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimprep");
                    UpdateReportsProjectFile(new_name);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Relationship variant: writes the .apimprel file for new_name through
        /// UpdateRelationshipsProjectFile, then removes the old-named file. Returns 0 on success
        /// and -1 otherwise.
        /// </summary>
        private int RenameRelationshipSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenamePathSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimprel");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimprel");
                    UpdateRelationshipsProjectFile(new_name);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Color maps each have their own folder directly under AutoSaveDirectory, not under Data,
        /// named after the item. The method moves that folder to the new name, writes a details
        /// file inside it keyed by the new name, and deletes the details file that still carries
        /// the old name.
        /// </summary>
        private int RenameColorMapSavedDirectory(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("RenamePCSavedDirectory: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    var MeasurProObjectDirectory = AutoSaveDirectory;

                    string newMeasureProObjectDirectorypath = Path.Combine(MeasurProObjectDirectory, new_name);
                    string previousMeasureProObjectDirectorypath = Path.Combine(MeasurProObjectDirectory, old_name);
                    // Directory.Move throws if the old folder is missing or the new one already
                    // exists. The catch then returns -1 before any details file is touched.
                    Directory.Move(previousMeasureProObjectDirectorypath, newMeasureProObjectDirectorypath);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }

                    KeyValuePair<string, API.Globals.ColorMap> dataToSave = new KeyValuePair<string, API.Globals.ColorMap>();
                    // Looks the entry up by new_name, so ColorMapContainer must already hold it
                    // under the new name when this runs. The pair's Key also names the output
                    // file.
                    dataToSave = this.ColorMapContainer.GetDataPair(new_name);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new BinaryFormatter();

                    // The whole payload is serialized into memory first, so the output file is
                    // only opened after serialization has succeeded.
                    using (MemoryStream ms = new MemoryStream())
                    {
                        // The file holds two BinaryFormatter records in a row: the string tag
                        // "pc_details", then the key/value pair. A reader has to deserialize them
                        // in that same order.
                        formatter.Serialize(ms, "pc_details");
                        formatter.Serialize(ms, dataToSave);
                        // FileMode.Create overwrites any existing file with that name. For key
                        // "CM1" the file is "<AutoSaveDirectory>\CM1\cms_det_CM1.apimpcm".
                        Stream outFileStream = File.Open(Path.Combine(newMeasureProObjectDirectorypath, "cms_det_" + dataToSave.Key + ".apimpcm"), FileMode.Create);
                        try
                        {
                            ms.WriteTo(outFileStream);
                        }
                        catch (Exception e)
                        {
                            // If the write fails, the stream is closed and -1 returned. By then
                            // the folder has already moved and the old-named details file is still
                            // inside it.
                            outFileStream.Close();
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            return -1;
                        }
                        outFileStream.Close();


                        // The moved folder still holds the details file under the old name. It is
                        // removed only after the new one has been written and closed, leaving one
                        // details file in the folder.
                        if (File.Exists(Path.Combine(newMeasureProObjectDirectorypath, "cms_det_" + old_name + ".apimpcm")))
                        {
                            File.Delete(Path.Combine(newMeasureProObjectDirectorypath, "cms_det_" + old_name + ".apimpcm"));
                        }
                    }
                    return 0;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Device position variant: writes the .apimpdep file for new_name through
        /// UpdateDevicePositionsProjectFile, then deletes the old-named file. Returns 0, or -1 on
        /// matching names or an exception.
        /// </summary>
        private int RenameDevicePositionSavedFile(string old_name, string new_name)
        {
            try
            {
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Error("Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
                    return -1;
                }
                else
                {
                    string MeasurProObjectDirectory = AutoSaveDirectory;
                    string newMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), new_name + ".apimpdep");
                    string previousMeasureProObjectDirectorypath = Path.Combine(Path.Combine(MeasurProObjectDirectory, "Data"), old_name + ".apimpdep");
                    UpdateDevicePositionsProjectFile(new_name);
                    if (File.Exists(previousMeasureProObjectDirectorypath))
                    {
                        File.Delete(previousMeasureProObjectDirectorypath);
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Same move-then-rewrite flow as the color map rename, for mesh folders holding a
        /// mes_det_&lt;key&gt;.apimpme file tagged "mesh_details". Unlike the other renames, a
        /// case-insensitive name match returns 1 with a warning, so a caller can tell "nothing to
        /// do" (1) from failure (-1).
        /// </summary>
        private int RenameMeshDataSavedDirectory(string old_name, string new_name)
        {
            try
            {
                // Logs both names and the autosave root before anything is checked, so every call
                // leaves a trace, including no-op calls.
                LogError.logger.Info($"old_name: {old_name},new_name: {new_name} path: {AutoSaveDirectory}");
                if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
                {
                    LogError.logger.Warn("Old and New name are same. No Update needed. old_name: " + old_name + ", new_name: " + new_name);
                    return 1;
                }
                else
                {
                    var MeasurProObjectDirectory = AutoSaveDirectory;

                    string newMeasureProObjectDirectorypath = Path.Combine(MeasurProObjectDirectory, new_name);
                    string previousMeasureProObjectDirectorypath = Path.Combine(MeasurProObjectDirectory, old_name);
                    Directory.Move(previousMeasureProObjectDirectorypath, newMeasureProObjectDirectorypath);
                    // If a folder still exists at the old path after the move, it is deleted
                    // recursively along with everything in it.
                    if (Directory.Exists(previousMeasureProObjectDirectorypath))
                    {
                        Directory.Delete(previousMeasureProObjectDirectorypath, true);
                    }

                    KeyValuePair<string, API.Globals.MeshData> dataToSave = new KeyValuePair<string, API.Globals.MeshData>();
                    // Takes the mesh entry from MeshDataContainer under new_name, so the in-memory
                    // rename has to be done before this call.
                    dataToSave = this.MeshDataContainer.GetDataPair(new_name);
                    System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new BinaryFormatter();

                    using (MemoryStream ms = new MemoryStream())
                    {
                        formatter.Serialize(ms, "mesh_details");
                        formatter.Serialize(ms, dataToSave);
                        // Written with FileMode.Create inside the moved folder. For key "Mesh2"
                        // the file is "<AutoSaveDirectory>\Mesh2\mes_det_Mesh2.apimpme".
                        Stream outFileStream = File.Open(Path.Combine(newMeasureProObjectDirectorypath, "mes_det_" + dataToSave.Key + ".apimpme"), FileMode.Create);

                        try
                        {
                            ms.WriteTo(outFileStream);
                        }
                        catch (Exception e)
                        {
                            // A failed write closes the stream and returns -1, leaving the folder
                            // moved and the old-named details file in place.
                            outFileStream.Close();
                            LogError.logger.Error("Exception Message: " + e.Message);
                            LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                            return -1;
                        }
                        outFileStream.Close();


                        // The old-named details file is removed only after the new file has been
                        // closed.
                        if (File.Exists(Path.Combine(newMeasureProObjectDirectorypath, "mes_det_" + old_name + ".apimpme")))
                        {
                            File.Delete(Path.Combine(newMeasureProObjectDirectorypath, "mes_det_" + old_name + ".apimpme"));
                        }
                    }
                    return 0;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Rewrites only the details file; it moves and deletes nothing. The folder
        /// AutoSaveDirectory\new_name must already exist, otherwise it logs and returns -1. The
        /// file is written as mes_det_&lt;key&gt;.apimpme with the "mesh_details" tag.
        /// </summary>
        private int RenameMeshDataSavedDetails(string new_name)
        {
            try
            {
                var MeasurProObjectDirectory = AutoSaveDirectory;
                string newMeasureProObjectDirectorypath = Path.Combine(MeasurProObjectDirectory, new_name);
                if (!Directory.Exists(newMeasureProObjectDirectorypath))
                {
                    LogError.logger.Error("RenamePCSavedDetails: looking for " + newMeasureProObjectDirectorypath + ", Not found!");
                    return -1;
                }

                KeyValuePair<string, APIPointClouds> dataToSave = new KeyValuePair<string, APIPointClouds>();
                // The payload comes from PointCloudContainer, not MeshDataContainer, so the
                // serialized pair holds an APIPointClouds value.
                dataToSave = PointCloudContainer.GetDataPair(new_name);
                System.Runtime.Serialization.Formatters.Binary.BinaryFormatter formatter = new BinaryFormatter();

                using (MemoryStream ms = new MemoryStream())
                {
                    formatter.Serialize(ms, "mesh_details");
                    formatter.Serialize(ms, dataToSave);
                    Stream outFileStream = File.Open(Path.Combine(newMeasureProObjectDirectorypath, "mes_det_" + dataToSave.Key + ".apimpme"), FileMode.Create);

                    try
                    {
                        // Copies the buffered records into the file in one write. On failure the
                        // stream is closed and -1 returned before the outer success path.
                        ms.WriteTo(outFileStream);
                    }
                    catch (Exception e)
                    {
                        outFileStream.Close();
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                        return -1;
                    }
                    outFileStream.Close();
                }
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Tears down every instrument in InstrumentsContainer, including those with
        /// InstrumentType.None. It then empties the container, deletes the INSTRUMENTS, FRAME and
        /// SUPPORTING_INSTRUMENTS segments and removes all instrument ribbon tabs. Does nothing if
        /// the container is null; errors are logged and swallowed.
        /// </summary>
        private void ClearAllInstruments()
        {
            try
            {
                if (InstrumentsContainer != null)
                {
                    // Display names are collected during the loop and used afterwards to delete
                    // the visualization segments keyed by those names.
                    List<string> deletedInstruments = new List<string>();

                    foreach (var instruments in InstrumentsContainer.GetAllData())
                    {
                        //Disconnect Instruments
                        if (instruments.IsDeviceConnected)
                        {
                            // The device is disconnected before its data is cleared, and the main
                            // window is told so its connection state stays in step.
                            instruments.DisconnectDevice();
                            MainWindowModel.SetInstrumentsDisconnect(instruments.InstrumentType, instruments.DisplayName);

                        }
                        // Window changes go through InvokeUIAction. DRO windows are named
                        // "<DisplayName> DRO", so an instrument "LT1" closes "LT1 DRO".
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWindowModel.MainWin.DeleteDROWindow(instruments.DisplayName + " DRO");
                        });

                        var instrumentLabel = instruments.DisplayName;
                        deletedInstruments.Add(instrumentLabel);

                        instruments.ClearDataAfterDelete();
                        MainWindowModel.UpdateInstrumentsGUI(instruments.SupportingInstrumentType, false);
                        // ComboLTLD instruments are handled as InstrumentWrapper with
                        // sub-instruments. Besides the combo's stitching label, each
                        // sub-instrument's DRO window, named from its Key, is closed too.
                        if (instruments.InstrumentType == InstrumentType.ComboLTLD)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWindowModel.MainWin.DeleteComboStitchingLabel(instruments.DisplayName);
                            });

                            foreach (var subInstrument in (instruments as InstrumentWrapper).Instrument)
                            {
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    MainWindowModel.MainWin.DeleteDROWindow(subInstrument.Key + " DRO");
                                });

                            }
                        }

                    }

                    // The static LADARHandle display-name counter is emptied along with the
                    // instruments. A null counter is skipped.
                    if (LADARHandle.LDDisplayNameSDKCounter != null)
                    {
                        LADARHandle.LDDisplayNameSDKCounter.Clear();
                    }
                    // The container is cleared only after the loop, so GetAllData is never
                    // enumerated while entries are being removed.
                    InstrumentsContainer.ClearAll();
                    VisualizeUtilities.DeleteSegments(deletedInstruments, Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS);
                    VisualizeUtilities.DeleteSegments(deletedInstruments, Globals.HoopsSegmentKeyIdentifier.FRAME);
                    VisualizeUtilities.DeleteSegments(deletedInstruments, Globals.HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS);

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWindowModel.MainWin.DeleteAllInstrumentRibbonTab();
                    });
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Like ClearAllInstruments, but skips entries whose InstrumentType is None and removes the
        /// rest one at a time by display name, so skipped entries stay in the container. The
        /// SUPPORTING_INSTRUMENTS segments and the LADAR counter are left alone.
        /// </summary>
        private void ClearInstruments()
        {
            try
            {
                if (InstrumentsContainer != null)
                {
                    List<string> deletedInstruments = new List<string>();

                    foreach (var instrument in InstrumentsContainer.GetAllData())
                    {
                        // Entries with no primary instrument type are left untouched: not
                        // disconnected, not cleared and not added to the removal list.
                        if (instrument.InstrumentType == InstrumentType.None)
                        {
                            continue;
                        }

                        //Disconnect Instruments
                        if (instrument.IsDeviceConnected)
                        {
                            instrument.DisconnectDevice();
                            MainWindowModel.SetInstrumentsDisconnect(instrument.InstrumentType, instrument.DisplayName);
                        }

                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWindowModel.MainWin.DeleteDROWindow(instrument.DisplayName + " DRO");
                        });
                        var instrumentLabel = instrument.DisplayName;
                        deletedInstruments.Add(instrumentLabel);

                        instrument.ClearDataAfterDelete();
                        MainWindowModel.UpdateInstrumentsGUI(instrument.SupportingInstrumentType, false);
                        if (instrument.InstrumentType == InstrumentType.ComboLTLD)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWindowModel.MainWin.DeleteComboStitchingLabel(instrument.DisplayName);
                            });

                            foreach (var subInstrument in (instrument as InstrumentWrapper).Instrument)
                            {
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    MainWindowModel.MainWin.DeleteDROWindow(subInstrument.Key + " DRO");
                                });

                            }

                        }
                    }
                    // Removal by name happens after the enumeration ends. Remove is used instead
                    // of ClearAll so the skipped entries survive.
                    foreach (var data in deletedInstruments)
                    {
                        InstrumentsContainer.Remove(data);
                    }
                    // Only the INSTRUMENTS and FRAME segments of the removed names are deleted
                    // here; SUPPORTING_INSTRUMENTS segments are left as they are.
                    VisualizeUtilities.DeleteSegments(deletedInstruments, Globals.HoopsSegmentKeyIdentifier.INSTRUMENTS);
                    VisualizeUtilities.DeleteSegments(deletedInstruments, Globals.HoopsSegmentKeyIdentifier.FRAME);

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWindowModel.MainWin.DeleteAllInstrumentRibbonTab();
                    });
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Counterpart to ClearInstruments: handles only entries whose SupportingInstrumentType is
        /// not None. It disconnects them, clears their data, deletes each one's
        /// SUPPORTING_INSTRUMENTS segment, and finally removes them by name. No DRO windows or
        /// ribbon tabs are touched.
        /// </summary>
        private void ClearSupportingInstruments()
        {
            try
            {
                if (InstrumentsContainer != null)
                {
                    List<string> deletedSupportingInstruments = new List<string>();
                    foreach (var instrument in InstrumentsContainer.GetAllData())
                    {
                        if (instrument.SupportingInstrumentType == SupportingInstrumentType.None)
                        {
                            continue;
                        }

                        if (instrument.IsDeviceConnected)
                        {
                            instrument.DisconnectDevice();
                            MainWindowModel.SetInstrumentsDisconnect(instrument.InstrumentType, instrument.DisplayName);
                        }
                        instrument.ClearDataAfterDelete();
                        MainWindowModel.UpdateInstrumentsGUI(instrument.SupportingInstrumentType, false);
                        // The supporting-instrument segment is deleted inside the loop, one
                        // instrument at a time, not as a batch afterwards.
                        VisualizeUtilities.DeleteSegments(new List<string>() { instrument.DisplayName }, Globals.HoopsSegmentKeyIdentifier.SUPPORTING_INSTRUMENTS);

                        var instrumentLabel = instrument.DisplayName;
                        deletedSupportingInstruments.Add(instrumentLabel);

                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWindowModel.UpdateInstrumentsGUI(instrument.SupportingInstrumentType, false);
                        });
                    }
                    // Entries are removed after iterating, so GetAllData is not modified during
                    // enumeration.
                    foreach (var data in deletedSupportingInstruments)
                    {
                        InstrumentsContainer.Remove(data);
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
        /// With an active retention policy (RetainDataFromPreviousProject true), all data handling
        /// goes to RetainDataForNewProject. Otherwise every container is cleared, report,
        /// coordinate frame and color bar state is reset, instruments are torn down, segments
        /// cleared and the current mode exited. On both paths the tree UI and datum lists are then
        /// cleared and a garbage collection forced. A throw part-way is only logged, so later steps
        /// are skipped.
        /// </summary>
        private void DeleteAllDataBeforeProjectLoad(NewProjectRetentionPolicy newProjectRetentionPolicy = null, string newProjectDirectoryPath = "", Dictionary<string, List<string>> retentionItems = null)
        {
            try
            {
                if (newProjectRetentionPolicy != null && newProjectRetentionPolicy.RetainDataFromPreviousProject == true)
                {
                    if (retentionItems == null)
                    {
                        // A null retentionItems is replaced with an empty dictionary, so
                        // RetainDataForNewProject always receives an instance.
                        retentionItems = new Dictionary<string, List<string>>();
                    }
                    RetainDataForNewProject(newProjectRetentionPolicy, newProjectDirectoryPath, retentionItems);
                }
                else
                {
                    LogError.logger.Info($"Retention Policy is not active: ");
                    // Each container is null-checked on its own, so a container that was never
                    // created doesn't stop the others from being cleared.
                    if (PointCloudContainer != null)
                        PointCloudContainer.ClearAll();
                    if (PointFeatureContainer != null)
                        PointFeatureContainer.ClearAll();
                    if (LadarPathContainer != null)
                        LadarPathContainer.ClearAll();
                    if (FeatureContainer != null)
                        FeatureContainer.ClearAll();
                    if (CadContainer != null)
                        CadContainer.ClearAll();
                    if (ReportsContainer != null)
                    {
                        // Open report dialogs are closed before the reports behind them are
                        // removed; nothing is closed when there are no reports.
                        if (this.ReportsContainer.Count > 0)
                        {
                            CloseAllOpenReportDialogs();
                        }
                        ReportsContainer.ClearAll();
                        // The global report user details and the active report name are reset so
                        // no report state from the old project carries over.
                        ReportModel.GlobalReportUserDetails = new ReportUserDetails();
                        this.ActiveReportInternalName = "";
                    }
                    if (CoordinateFramesContainer != null)
                    {
                        CoordinateFramesContainer.ClearAll();
                        // The active frame is set to null because it would otherwise still refer
                        // to a frame from the emptied container.
                        ActiveCoordinateFrame = null;
                    }
                    if (DevicePositionsContainer != null)
                        DevicePositionsContainer.ClearAll();
                    if (RelationshipContainer != null)
                        RelationshipContainer.ClearAll();
                    if (ColorMapContainer != null)
                    {
                        ColorMapContainer.ClearAll();
                        // The color bar is hidden once the color maps are cleared.
                        MainWindowModel.ColorBarVis = System.Windows.Visibility.Collapsed;
                    }
                    if(RelationshipContainer != null)
                    {
                        RelationshipContainer.ClearAll();
                    }
                    // Instruments are torn down after the data containers. ClearAllSegments then
                    // removes the remaining visualization, and the current mode is exited.
                    ClearAllInstruments();
                    VisualizeUtilities.ClearAllSegments();
                    MainWindowModel.ExitCurrentModeFunc(true);
                }
                LogError.logger.Debug($"Clearing All Remaning viz and tree node data");
                //Clearing UI and Viz Related
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // This UI block runs after either branch, so the tree UI is cleared even when
                    // data was retained.
                    TreeViewModel.ClearTreeUI();
                    if (FeaturesModel.AssignedDatums != null)
                    {
                        FeaturesModel.AssignedDatums.Clear();
                    }
                    if (FeaturesModel.UnassignedDatums != null)
                    {
                        FeaturesModel.UnassignedDatums.Clear();
                    }
                    // After both datum lists are emptied, the unassigned list is repopulated and
                    // the datum view list rebuilt from whatever features the containers now hold.
                    MainWindowModel.FeaturesModel.PopulateUnassignedDatumList();
                    MainWindowModel.FeaturesModel.MakeDatumViewList();
                    ReportStatisticsViewModel.CloseReportStatisticsWindow();
                });
                LogError.logger.Info($"Cleared All Remaning viz and tree node data");
                // A garbage collection is forced after the containers and UI have let go of the
                // previous project's data.
                MeasureProUtilities.ForceGarbageCollector();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }


    }
}
