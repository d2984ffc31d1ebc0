/*
 * Writes and removes the per-item files that mirror the tree's data under a project save folder,
 * which defaults to AutoSaveDirectory. Device positions, instruments and the camera are serialized
 * with BinaryFormatter into a MemoryStream and then copied into a file in the folder's Data
 * subfolder. Mesh and point cloud details instead go into a subfolder named after the item and
 * start with a string tag. The delete methods use two layouts: items kept as a folder named after
 * the item are removed recursively, and items kept as one file in Data are found by display name
 * plus a type extension. Failures are logged through LogError.logger and swallowed; int results
 * are 0 on success and -1 on failure or absence, and one rename also returns 1 when no work is
 * needed.
 */
using System;
using System.IO;
using API.Globals;
using System.Linq;
using System.Windows;
using Path = System.IO.Path;
using MeasurePro.Models;
using System.Windows.Controls;
using System.Collections.Generic;
using MeasurePro.Hoops;
using MeasurePro.Views;
using Microsoft.Win32.SafeHandles;
using System.Runtime.CompilerServices;
using MeasurePro.Utilities.ErrorHandle;
using System.Reflection;
using System.Threading.Tasks;
using MeasurePro.Models.Instruments;
using static MeasurePro.Models.TreeModel;
using log4net;
using Newtonsoft.Json;
using System.Diagnostics;

namespace MeasurePro.Models
{
	public partial class TreeModel
	{
		#region Update
		/// <summary>
		/// Saves one device position entry, looked up by displayName in DevicePositionsContainer,
		/// to Data/&lt;displayName&gt;.apimpdep under path. Nothing is written when the container
		/// is empty or lacks the name, so a caller must add the entry before calling. The whole
		/// key-value pair from GetDataPair is serialized, so the file holds the name alongside the
		/// data.
		/// </summary>
		private void UpdateDevicePositionsProjectFile(string displayName, string path = "")
		{
			try
			{
				// Count < 1 covers an empty container, and IsDataPresent keeps GetDataPair below
				// from being asked for a name it does not hold.
				if(DevicePositionsContainer.Count < 1 || !DevicePositionsContainer.IsDataPresent(displayName))
				{
					LogError.logger.Warn("Count: " + DevicePositionsContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
					return;
				}
				// An empty path means the project's auto-save folder; any other value is used as
				// given, for example an explicit save target.
				if (path == "")
				{
					path = AutoSaveDirectory;
				}

				Stream myStream = null;

				// The Data subfolder is created on demand, so the first save into a fresh folder
				// succeeds instead of failing in File.Open.
				string devicePosition_path = Path.Combine(path, "Data");
				if (!Directory.Exists(devicePosition_path))
				{
					LogError.logger.Warn("Path " + path + " doesn't exist. Created a new one ");
					Directory.CreateDirectory(devicePosition_path);
				}
				try
				{
					// FileMode.Create makes a new file or truncates an existing one, so each call
					// replaces the previous contents for this name.
					myStream = File.Open(Path.Combine(devicePosition_path, displayName + ".apimpdep"), FileMode.Create); ;

					if (myStream == null)
					{
						LogError.logger.Warn("File Is Null. devicePosition_path: " + devicePosition_path + ", displayName: " + displayName);
					}
				}
				catch (Exception ex)
				{
					LogError.logger.Error("Exception Message: " + ex.Message);
					LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				}

				// Serializing into memory first means the object graph is fully built before any
				// bytes reach the file; WriteTo then copies the buffer in one step.
				using (MemoryStream mStream = new MemoryStream())
				{
					// BinaryFormatter writes .NET type information, so reading the file back needs
					// a BinaryFormatter and the same serializable types.
					System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					var devicePosition_with_id = DevicePositionsContainer.GetDataPair(displayName);
					formatter.Serialize(mStream, devicePosition_with_id);

					try
					{
						mStream.WriteTo(myStream);
					}
					catch (Exception ex)
					{
						LogError.logger.Error("Exception Message: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

						myStream?.Close();
					}
					myStream?.Close();
				}
			}
			catch (System.Security.SecurityException ex)
			{
				// SecurityException is caught ahead of the general handler so it is logged under
				// its own label; the more specific catch has to come first to be reachable.
				LogError.logger.Error("SecurityException Message: " + ex.Message);
				LogError.logger.Error("SecurityException Stack Trace: " + ex.StackTrace);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Same flow as UpdateDevicePositionsProjectFile, but for InstrumentsContainer and the
		/// .apimpint extension; DeleteInstrumentProjectFile removes the file this writes.
		/// </summary>
		private void UpdateInstrumentsProjectFile(string displayName, string path = "")
		{
			try
			{
				// Example: with three instruments and displayName "Tracker" missing from the
				// container, the warning is logged and no file is created or truncated.
				if(InstrumentsContainer.Count < 1 || !InstrumentsContainer.IsDataPresent(displayName))
				{
					LogError.logger.Warn("Count: " + InstrumentsContainer.Count.ToString() + " or displayName doesn't exist: " + displayName);
					return;
				}
				if (path == "")
				{
					path = AutoSaveDirectory;
				}

				Stream myStream = null;

				string instruments_path = Path.Combine(path, "Data");
				if (!Directory.Exists(instruments_path))
				{
					LogError.logger.Warn("Path " + path + " doesn't exist. Created a new one ");
					Directory.CreateDirectory(instruments_path);
				}
				try
				{
					// For displayName "T1" and the default path this is
					// AutoSaveDirectory/Data/T1.apimpint.
					myStream = File.Open(Path.Combine(instruments_path, displayName + ".apimpint"), FileMode.Create); ;

					if (myStream == null)
					{
						LogError.logger.Warn("File Is Null. instruments_path: " + instruments_path + ", displayName: " + displayName);
					}
				}
				catch (Exception ex)
				{
					LogError.logger.Error("Exception Message: " + ex.Message);
					LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				}

				using (MemoryStream mStream = new MemoryStream())
				{
					System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					var instruments_with_id = InstrumentsContainer.GetDataPair(displayName);
					formatter.Serialize(mStream, instruments_with_id);

					try
					{
						mStream.WriteTo(myStream);
					}
					catch (Exception ex)
					{
						LogError.logger.Error("Exception Message: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

						myStream?.Close();
					}
					myStream?.Close();
				}
			}
			catch (System.Security.SecurityException ex)
			{
				LogError.logger.Error("SecurityException Message: " + ex.Message);
				LogError.logger.Error("SecurityException Stack Trace: " + ex.StackTrace);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Writes the details of one mesh to &lt;path&gt;/&lt;key&gt;/mes_det_&lt;key&gt;.apimpme
		/// and returns 0, or -1 after logging a failure. The mesh is chosen by pc_internal_name
		/// when it is non-empty and present in MeshDataContainer, otherwise the last pair from
		/// GetDataPairLast is used. The per-mesh folder is not created here, so it must already
		/// exist under path; otherwise File.Open throws and the outer handler returns -1.
		/// </summary>
		private int UpdateMeshDetailsFile(string path, string pc_internal_name)
		{
			try
			{
				KeyValuePair<string, MeshData> current_mesh_details = new KeyValuePair<string, MeshData>();
				// Example: pc_internal_name "" or a name the container lacks falls through to the
				// last stored pair, so the key, and with it the folder and file name, come from
				// that pair.
				if (!string.IsNullOrEmpty(pc_internal_name) && MeshDataContainer.IsDataPresent(pc_internal_name))
				{
					current_mesh_details = MeshDataContainer.GetDataPair(pc_internal_name);
				}
				else
				{
					current_mesh_details = MeshDataContainer.GetDataPairLast();
				}

				string dir_info = Path.Combine(path, current_mesh_details.Key);
				using (MemoryStream mStreamInfo = new MemoryStream())
				{
					Stopwatch sw = Stopwatch.StartNew();
					System.Runtime.Serialization.IFormatter InfoFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					// The string tag is written before the pair, so a reader must deserialize two
					// objects in this order and can check the tag to tell a mesh details file from
					// a point cloud one.
					InfoFormatter.Serialize(mStreamInfo, "mesh_details");
					InfoFormatter.Serialize(mStreamInfo, current_mesh_details);

					// The file name repeats the key: key "M1" gives <path>/M1/mes_det_M1.apimpme.
					Stream myStreamInfo = File.Open(Path.Combine(dir_info, "mes_det_" + current_mesh_details.Key + ".apimpme"), FileMode.Create); ;
					if (myStreamInfo == null)
					{
						LogError.logger.Warn("File Is Null. dir_info: " + dir_info + ", displayName: " + current_mesh_details.Key);
					}
					try
					{
						mStreamInfo.WriteTo(myStreamInfo);
						sw.Stop();
					}
					catch (Exception ex)
					{
						sw.Stop();
						// On a write failure the current task's id is removed from
						// ThreadPoolForPointsSave; if Task.CurrentId is null here, reading .Value
						// throws and the outer handler still returns -1.
						ThreadPoolForPointsSave.Remove(Task.CurrentId.Value);
						LogError.logger.Error("Exception Message: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
						myStreamInfo?.Close();
						return -1;
					}
					myStreamInfo?.Close();
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
			return 0;
		}
		/// <summary>
		/// Saves the current camera state from VisualizeUtilities.GetCameraDetails to
		/// Data/hpsCamFile.apimpcam under path. The file name is fixed, so there is one camera file
		/// per save folder and each call replaces it. Unlike the other update methods it does not
		/// create the Data folder: when Data is missing it logs a warning and returns without
		/// writing.
		/// </summary>
		private void UpdateHoopsCameraDetails(string path = "")
		{
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}

				Stream myStream = null;

				string instruments_path = Path.Combine(path, "Data");
				if (!Directory.Exists(instruments_path))
				{
					LogError.logger.Warn("Path " + path + " doesn't exist. Returned");
					return;
				}
				try
				{
					myStream = File.Open(Path.Combine(instruments_path, "hpsCamFile.apimpcam"), FileMode.Create); ;
				}
				catch (Exception ex)
				{
					LogError.logger.Error("Exception Message: " + ex.Message);
					LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				}

				using (MemoryStream mStream = new MemoryStream())
				{
					System.Runtime.Serialization.IFormatter formatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					var cameraDetails = VisualizeUtilities.GetCameraDetails();
					formatter.Serialize(mStream, cameraDetails);

					try
					{
						mStream.WriteTo(myStream);
					}
					catch (Exception ex)
					{
						LogError.logger.Error("Exception Message: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
						myStream?.Close();
					}
					myStream?.Close();
				}
			}
			catch (System.Security.SecurityException ex)
			{
				LogError.logger.Error("SecurityException Message: " + ex.Message);
				LogError.logger.Error("SecurityException Stack Trace: " + ex.StackTrace);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Deletes a point cloud's saved folder, &lt;path&gt;/&lt;displayName&gt;, with everything
		/// in it, and returns 0, or -1 when the folder is missing or deletion throws. displayName
		/// defaults to empty, and Path.Combine(path, "") yields path itself, so an empty name
		/// targets the whole save folder.
		/// </summary>
		private int DeletePCProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(path, displayName);
				if (Directory.Exists(fileLoc))
				{
					Directory.Delete(fileLoc, true);
					returns = 0;
					// StackTrace().GetFrame(1) is the caller of this method, so the log line
					// records which routine asked for the delete.
					LogError.logger.Info(displayName + " Deleted. File Path: " + fileLoc + ". Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Deletes Data/&lt;displayName&gt;.apimppoi under path; returns 0 if the file existed and
		/// was removed, -1 if it was absent or File.Delete threw. With an empty displayName the
		/// target is Data/.apimppoi.
		/// </summary>
		private int DeletePointsProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				// Points are one file per item in Data, whereas point clouds each have their own
				// folder.
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimppoi");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Info(displayName + " Deleted. File Path: " + fileLoc + ". Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Same single-file delete as DeletePointsProjectFile, for the .apimpfea extension in Data.
		/// </summary>
		private int DeleteFeaturesProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimpfea");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Info(displayName + " Deleted. File Path: " + fileLoc + ". Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Same single-file delete, for Data/&lt;displayName&gt;.apimpali.
		/// </summary>
		private int DeleteCoordinateProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimpali");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Info(displayName + " Deleted. File Path: " + fileLoc + ". Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Folder-style delete like DeletePCProjectFile: &lt;path&gt;/&lt;displayName&gt; and its
		/// contents are removed recursively.
		/// </summary>
		private int DeleteCADProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(path, displayName);
				if (Directory.Exists(fileLoc))
				{
					Directory.Delete(Path.Combine(path, displayName), true);
					returns = 0;
					LogError.logger.Info(displayName + " Deleted. File Path: " + fileLoc + ". Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Removes the folder &lt;cadprojectDirectoryPath&gt;/&lt;displayName&gt; recursively.
		/// There is no AutoSaveDirectory default: the caller passes the CAD item's folder and the
		/// target sits one level below it, so "CAD1" with "Contour2" gives CAD1/Contour2.
		/// </summary>
		private int DeleteCADContourDirectory(string cadprojectDirectoryPath, string displayName)
		{
			int returns = -1;
			try
			{
				string fileLoc = Path.Combine(cadprojectDirectoryPath, displayName);
				if (Directory.Exists(fileLoc))
				{
					Directory.Delete(fileLoc, true);
					returns = 0;
					LogError.logger.Info(displayName + " Deleted. File Path: " + fileLoc + ". Calling Function name: " + new System.Diagnostics.StackTrace().GetFrame(1).GetMethod().Name);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Single-file delete for Data/&lt;displayName&gt;.apimppat; a successful delete is logged
		/// with the name and path but without the caller's method name.
		/// </summary>
		private int DeletePathProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimppat");
				if (File.Exists(fileLoc))
				{
					File.Delete(Path.Combine(Path.Combine(path, "Data"), displayName + ".apimppat"));
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Folder-style delete: the 6DOF item's folder &lt;path&gt;/&lt;displayName&gt; is removed
		/// with its contents.
		/// </summary>
		private int Delete6DOFProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(path, displayName);
				if (Directory.Exists(fileLoc))
				{
					Directory.Delete(fileLoc, true);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Removes the file that UpdateInstrumentsProjectFile writes,
		/// Data/&lt;displayName&gt;.apimpint; 0 on removal, -1 otherwise.
		/// </summary>
		private int DeleteInstrumentProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimpint");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Single-file delete for reports, Data/&lt;displayName&gt;.apimprep.
		/// </summary>
		private int DeleteReportProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimprep");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Single-file delete for relationships, Data/&lt;displayName&gt;.apimprel.
		/// </summary>
		private int DeleteRelationshipProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimprel");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Folder-style delete for a color map's folder &lt;path&gt;/&lt;displayName&gt;.
		/// </summary>
		private int DeleteColorMapProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(path, displayName);
				if (Directory.Exists(fileLoc))
				{
					Directory.Delete(fileLoc, true);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Removes the file that UpdateDevicePositionsProjectFile writes,
		/// Data/&lt;displayName&gt;.apimpdep.
		/// </summary>
		private int DeleteDevicePositionProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(Path.Combine(path, "Data"), displayName + ".apimpdep");
				if (File.Exists(fileLoc))
				{
					File.Delete(fileLoc);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Folder-style delete for mesh data; &lt;path&gt;/&lt;displayName&gt; is the folder
		/// UpdateMeshDetailsFile writes its mes_det_ file into when the path and key match.
		/// </summary>
		private int DeleteMeshDataProjectFile(string displayName = "", string path = "", bool update_last = false)
		{
			int returns = -1;
			try
			{
				if (path == "")
				{
					path = AutoSaveDirectory;
				}
				string fileLoc = Path.Combine(path, displayName);
				if (Directory.Exists(fileLoc))
				{
					Directory.Delete(fileLoc, true);
					returns = 0;
					LogError.logger.Error("DisplayName: " + displayName + ". fileLoc: " + fileLoc);
				}
				else
				{
					LogError.logger.Warn(displayName + " not found. Full Path: " + fileLoc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return returns;
		}
		/// <summary>
		/// Renames a point cloud's folder under AutoSaveDirectory from old_name to new_name and
		/// rewrites its details file. Returns 1 when the names differ only by case (nothing is
		/// moved), 0 on success and -1 on any failure. PointCloudContainer must already hold the
		/// entry under new_name, since the details are read from it after the move.
		/// </summary>
		private int RenamePCSavedDirectory(string old_name, string new_name)
		{
			try
			{
				LogError.logger.Info("old_name: " + old_name + ",new_name: " + new_name + " path: " + AutoSaveDirectory);
				if (string.Equals(old_name, new_name, StringComparison.CurrentCultureIgnoreCase))//Case Insensitive: MSFT PC1 is same as msft pc1
				{
					LogError.logger.Warn("Old and New name are same. No Update needed. old_name: " + old_name + ", new_name: " + new_name);
					// A case-only change therefore keeps the folder's existing casing on disk, and
					// the distinct 1 lets a caller tell it from a completed rename (0).
					return 1;
				}

				string fileLocNew = Path.Combine(AutoSaveDirectory, new_name);
				string fileLocOld = Path.Combine(AutoSaveDirectory, old_name);

				// Directory.Move throws if the source is missing or the destination already
				// exists; either case lands in the outer catch and returns -1 before any details
				// file is touched.
				Directory.Move(fileLocOld, fileLocNew);

				if (Directory.Exists(fileLocOld))
				{
					Directory.Delete(fileLocOld, true);
				}
				var key_value_pair = new KeyValuePair<string, APIPointClouds>();

				// Looked up by new_name, so the container rename must happen before this call.
				key_value_pair = PointCloudContainer.GetDataPair(new_name);

				using (MemoryStream mStreamInfo = new MemoryStream())
				{
					System.Runtime.Serialization.IFormatter InfoFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					// Same tagged layout as the mesh details: the string "pc_details" first, then
					// the pair.
					InfoFormatter.Serialize(mStreamInfo, "pc_details");
					InfoFormatter.Serialize(mStreamInfo, key_value_pair);

					// The moved folder still holds pcs_det_<old_name>.apimppc; this writes a fresh
					// file named after the pair's key next to it.
					Stream myStreamInfo = File.Open(Path.Combine(fileLocNew, "pcs_det_" + key_value_pair.Key + ".apimppc"), FileMode.Create); ;
					try
					{
						mStreamInfo.WriteTo(myStreamInfo);
					}
					catch (Exception ex)
					{
						myStreamInfo?.Close();
						LogError.logger.Error("Exception Message: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
						return -1;
					}
					myStreamInfo?.Close();
				}

				// Example: renaming PC1 to ScanA, with a key of ScanA, leaves
				// ScanA/pcs_det_ScanA.apimppc and removes the carried-over
				// ScanA/pcs_det_PC1.apimppc.
				if (File.Exists(Path.Combine(fileLocNew, "pcs_det_" + old_name + ".apimppc")))
				{
					File.Delete(Path.Combine(fileLocNew, "pcs_det_" + old_name + ".apimppc"));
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
		/// Rewrites pcs_det_&lt;key&gt;.apimppc inside the existing folder
		/// &lt;path&gt;/&lt;new_name&gt; from PointCloudContainer, without moving anything. Returns
		/// -1 when that folder is missing, so it must be in place first. Unlike
		/// RenamePCSavedDirectory, it leaves any details file under an older name where it is.
		/// </summary>
		private int RenamePCSavedDetails(string path, string new_name)
		{
			try
			{
				string fileLocNew = Path.Combine(path, new_name);

				if (!Directory.Exists(fileLocNew))
				{
					LogError.logger.Error("RenamePCSavedDetails: looking for " + fileLocNew + ", Not found!");
					return -1;
				}

				var key_value_pair = new KeyValuePair<string, APIPointClouds>();

				key_value_pair = PointCloudContainer.GetDataPair(new_name);

				using (MemoryStream mStreamInfo = new MemoryStream())
				{
					System.Runtime.Serialization.IFormatter InfoFormatter = new System.Runtime.Serialization.Formatters.Binary.BinaryFormatter();
					InfoFormatter.Serialize(mStreamInfo, "pc_details");
					InfoFormatter.Serialize(mStreamInfo, key_value_pair);

					// FileMode.Create replaces an existing details file with the same key.
					Stream myStreamInfo = File.Open(Path.Combine(fileLocNew, "pcs_det_" + key_value_pair.Key + ".apimppc"), FileMode.Create); ;
					try
					{
						mStreamInfo.WriteTo(myStreamInfo);
					}
					catch (Exception ex)
					{
						myStreamInfo?.Close();
						LogError.logger.Error("Exception Message: " + ex.Message);
						LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
						return -1;
					}
					myStreamInfo?.Close();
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
		/// Renames a point's saved file by producing the data under new_name and then deleting
		/// Data/&lt;old_name&gt;.apimppoi under AutoSaveDirectory. Names equal under an ordinal
		/// case-insensitive comparison return -1, whereas RenamePCSavedDirectory returns 1 in that
		/// case.
		/// </summary>
		private int RenamePointSavedFile(string old_name, string new_name)
		{
			try
			{
				if (string.Equals(old_name, new_name, StringComparison.OrdinalIgnoreCase))
				{
					LogError.logger.Error("RenamePointSavedFile: Old and New name are same. No Update needed. old_name: " + old_name + ",new_name " + new_name);
					return -1;
				}
				string fileLocNew = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), new_name + ".apimppoi");
				string fileLocOld = Path.Combine(Path.Combine(AutoSaveDirectory, "Data"), old_name + ".apimppoi");

				// If this call throws, the catch returns -1 before the old file is deleted, so the
				// old copy is kept.
				UpdatePointsProjectFile(new_name);

				// The old file is removed only once the update call has returned.
				if (File.Exists(fileLocOld))
				{
					File.Delete(fileLocOld);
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
		#endregion Update
	}
}
