using API.Globals;
using log4net;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Data;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;

namespace MeasurePro.Models
{
	public partial class TreeModel
	{
		public void UpdatePointCloudsAndViz(string corresPc, List<Point3D> transformedCorrespondingPoints)
		{
			try
			{
				string thisPC = GetPCSSegmentName(corresPc);
				// An empty segment name means no cloud matches corresPc. Nothing is changed in
				// that case; only a warning is logged.
				if (thisPC != string.Empty)
				{
					List<PointInPointCloud> points_new = new List<PointInPointCloud>();
					foreach (Point3D corresPoint in transformedCorrespondingPoints)
					{
						// Each coordinate is rounded through float before being widened back to
						// double, so the stored points carry only single precision. For example,
						// 0.1 becomes 0.100000001490116.
						points_new.Add(new PointInPointCloud((double)(float)corresPoint.X, (double)(float)corresPoint.Y, (double)(float)corresPoint.Z));

					}

					//update pc views
					UpdatePointClouds(thisPC, points_new);

					// Update points with out Point Cloud color
					VisualizeUtilities.DeleteSegments(new List<string>() { thisPC }, HoopsSegmentKeyIdentifier.POINT_CLOUD, false);
					// The segment is deleted and then re-added from the container, so the view is
					// rebuilt from the points stored by UpdatePointClouds just above.
					VisualizeUtilities.AddPointClouds(PointCloudContainer.GetData(thisPC), false, 0.1f);
				}
				else
				{
					LogError.logger.Warn("No Point Cloud available by this Name: " + corresPc);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + corresPc);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		// Get Points Count of PointCloud by Name
		public int GetNumberOfPoints(string segment_name)
		{
			try
			{
				if (PointCloudContainer != null && PointCloudContainer.IsDataPresent(segment_name))
				{
					return PointCloudContainer.GetData(segment_name).Points.Count;
				}
				else
				{
					LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
					// -1 separates a missing cloud, or a missing container, from a cloud that
					// exists with zero points.
					return -1;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
		}

		// Check if the pointcloud has normal calculated
		public bool IsNormalCalculated(string segment_name)
		{
			try
			{
				if (PointCloudContainer != null && PointCloudContainer.IsDataPresent(segment_name))
				{
					return PointCloudContainer.GetData(segment_name).IsNormalCalculated;
				}
				else
				{
					LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
					return false;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return false;
			}
		}

		/// <summary>
		/// Rename one point cloud.
		/// </summary>
		/// <param name="old_name">Old name of the point cloud</param>
		/// <param name="new_name">New name of the point cloud</param>
		/// <returns>MP_TASK_SUCCESS if no issue with inputs</returns>
		public MPError.ErrorCode RenamePointCloud(string old_name, string new_name)
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(old_name))
				{
					LogError.logger.Warn("No Point Clouds available");
					return MPError.ErrorCode.MP_INPUTS_INVALID_OUT_OF_BOUNDS;
				}
				// The container's integer result is cast straight to an MPError.ErrorCode.
				error = (MPError.ErrorCode)PointCloudContainer.Rename(old_name, new_name);
				if (error != MPError.ErrorCode.MP_TASK_SUCCESS)
				{
					LogError.logger.Error("Rename unsuccessful. old_name: " + old_name + ", new_name: " + new_name);
					return error;
				}

				// The device position name is read under new_name because the container entry has
				// already been renamed at this point.
				string devicePositionName = PointCloudContainer.GetData(new_name).DevicePositionName;

				PointCloudContainer.GetData(new_name).DisplayName = new_name;

				// Save the Data
				SaveTreeDetails("");

				// Rename the pointcloud Folder
				RenamePCSavedDirectory(old_name, new_name);

				// Rename the Name inside Graphics Engine
				VisualizeUtilities.RenameHoopsSegment(HoopsSegmentKeyIdentifier.POINT_CLOUD, old_name, new_name);
				// The device position's record of measured data is renamed as well, so it keeps
				// pointing at this cloud.
				UpdateMeasuredDataInDevicePositions(DataEditOperations.Rename, MPDataType.POINT_CLOUD, devicePositionName, old_name, new_name);

				LogError.logger.Info("Rename Successful. old_name: " + old_name + ", new_name: " + new_name);

				RenamePCNameInMeshData(old_name, new_name);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: old_name: " + old_name + ", new_name: " + new_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return error;
		}

		/// <summary>
		/// Select one point cloud.
		/// </summary>
		/// <param name="name">Name of the point cloud</param>
		/// <returns>MP_TASK_SUCCESS if no issue with inputs</returns>
		public APIPointClouds GetPointCloud(string name)
		{
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(name))
				{
					LogError.logger.Warn("No Point Clouds available");
					return null;
				}
				return PointCloudContainer.GetData(name);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return null;
			}
		}

		/// <summary>
		/// Select all Points In Point Clouds
		/// </summary>
		/// <param name="internal_name">Name of the point cloud</param>
		/// <returns>MP_TASK_SUCCESS if no issue with inputs</returns>
		public MPError.ErrorCode SelecAllPointsInPointClouds(string internal_name)
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(internal_name))
				{
					LogError.logger.Warn("No Point Clouds available");
					MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", false);
					return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
				}

				// The selection runs on a separate task, but Wait blocks the caller until it
				// completes, so feature extraction below always sees the finished selection.
				Task task = new Task(() =>
				VisualizeSelection.SelectAllPointsOfASegment(internal_name, PointCloudContainer.GetData(internal_name).Points.Count));
				task.Start();
				task.Wait();

				MainWindowModel.ExtractFeaturesFromPointcloudsCommandFunc(false);

				/** WARNING!
				 * Due to the nature of ExtractFeaturesFromPointclouds, Command Finish must be performed at the end.
				 * Otherwise, it seems to cause some instability with MeasurePro.
				 */
				error = MPError.ErrorCode.MP_TASK_STARTED;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + internal_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", false);
			}
			return error;
		}

		/// <summary>
		/// Stops at the first cloud whose selection returns neither MP_TASK_SUCCESS nor
		/// MP_TASK_STARTED and returns that code. On a null container, the command is finished here with false.
		/// </summary>
		public MPError.ErrorCode SelectAllPointclouds(List<string> names)
		{
			MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (PointCloudContainer == null)
				{
					LogError.logger.Warn("No Point Clouds available");
					MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", false);
					return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
				}

				foreach (string name in names)
				{
					error = SelecAllPointsInPointClouds(name);
					if (error != MPError.ErrorCode.MP_TASK_SUCCESS && error != MPError.ErrorCode.MP_TASK_STARTED)
					{
						break;
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + names);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", false);
			}
			return error;
		}

		/// <summary>
		/// Show or hide pointcloud colors
		/// </summary>
		/// <param name="show_true_colors">Show real colors if true, else hide real colors.</param>
		/// <returns></returns>
		public async System.Threading.Tasks.Task<bool> ShowOrHideTrueColorsOfPointClouds(bool show_true_colors, bool show_pop_up = true)
		{
			try
			{
				// The work runs on a thread-pool thread, and ConfigureAwait(false) means the
				// continuation does not resume on the caller's context. Exceptions come back here
				// only if they escape the worker method, which catches its own.
				return await Task.Run(() => ShowOrHideTrueColorsOfPointCloudsTh(show_true_colors, show_pop_up))
			.ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: show_true_colors: " + show_true_colors.ToString());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return false;

		}

		/// <summary>
		/// Show or hide pointcloud colors
		/// </summary>
		/// <param name="show_true_colors">Show real colors if true, else hide real colors.</param>
		/// <returns></returns>
		private bool ShowOrHideTrueColorsOfPointCloudsTh(bool show_true_colors, bool show_pop_up = true)
		{
			try
			{
				// With show_pop_up false, the dialog is skipped and the colours are toggled
				// directly. If the user answers No, nothing is toggled, but the method still
				// returns true.
				if (!show_pop_up || MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpToggelTruColorWarning + "\n\n" + Resources.GenericMessDoYouWishToContinue, Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "ShowOrHideTrueColorsOfPointCloudsTh", true) == MessageBoxResult.Yes)
				{
					LoadingAnimationModel.Instance.ShowAnimation(false, false);
					Stopwatch stopwatch1 = Stopwatch.StartNew();
					List<Task> tasks = new List<Task>();
					foreach (var pcs in PointCloudContainer.GetAllData())
					{
						// One task is started per cloud. The foreach variable is fresh on each
						// iteration, so each lambda sees its own cloud.
						Task task = Task.Factory.StartNew(() =>
								   VisualizeUtilities.ShowOrHideTrueColorOfPointClouds(pcs.DisplayName, pcs.Points, show_true_colors));
						tasks.Add(task);
					}
					// This blocks until every cloud is recoloured, so the animation is hidden only
					// after all tasks finish. It runs on the worker thread started by the async
					// wrapper.
					Task.WhenAll(tasks).Wait();
					stopwatch1.Stop();
					LogError.logger.Debug("Update Color took " + stopwatch1.ElapsedMilliseconds + " ms");
					LoadingAnimationModel.Instance.HideAnimation();
				}
				return true;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: show_true_colors: " + show_true_colors.ToString());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				LoadingAnimationModel.Instance.HideAnimation();
			}
			return false;
		}

		/// <summary>
		/// Aligning point clouds with a matrix is not performed here; always returns 0.
		/// </summary>
		/// <param name="segment_names">List of the names of pointclouds to be transformed.</param>
		/// <param name="transformation_matrix">LAT transformation matrix [ row major array ]</param>
		/// <param name="frame_name">New frame name</param>
		/// <returns></returns>
		public int AlignPointCloudsWithMatrix(List<string> segment_names, double[] transformation_matrix, string frame_name)
		{
			try
			{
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
		/// Return the pointcloud offset value when selected.
		/// </summary>
		/// <param name="pc_name"></param>
		/// <returns>Offset</returns>
		public double GetPointCloudOffset(string pc_name)
		{
			try
			{
				// The container is not null-checked here. A null container throws, is caught, and
				// yields 0, the same as a missing cloud or a zero offset.
				if (PointCloudContainer.IsDataPresent(pc_name))
				{
					return PointCloudContainer.GetData(pc_name).PointCloudDetails.Offset;
				}
				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return 0;
		}

		/// <summary>
		/// Return the pointcloud direction value when selected.
		/// </summary>
		/// <param name="pc_name"></param>
		/// <returns>DirectionVector</returns>
		public Vector3f GetPointCloudDirection(string pc_name)
		{
			try
			{
				var dir = PointCloudContainer.GetData(pc_name).PointCloudDetails.DirectionVector.Copy();
				return new Vector3f(dir.x, dir.y, dir.z);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			// On any failure, including a missing cloud, the default Vector3f is returned.
			return default;
		}

		/// <summary>
		/// select all the points of given pointcloud
		/// </summary>
		/// <param name="pcName"></param>
		/// <returns>Success of operation</returns>
		public bool SetPointsinPCToSelected(string pcName)
		{
			try
			{
				// The returned error code is ignored, so this returns true even when the cloud is
				// missing. It returns false only if an exception reaches this level.
				SelecAllPointsInPointClouds(pcName);
				return true;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return false;
		}

		/// <summary>
		/// Deselect points in given pointcloud
		/// </summary>
		/// <param name="pcName"></param>
		/// <returns>Return ErrorCode.</returns>
		public MPError.ErrorCode DeselectPointsInPC(string pcName)
		{
			try
			{
				VisualizeSelection.CleanSelection();

				// The other selection lists are cleared only when selectedPoints is non-null. The
				// graphic selection above is cleaned in either case.
				if (SelectedPointsDetails.selectedPoints != null)
				{
					SelectedPointsDetails.selectedPoints.Clear();
					SelectedPointsDetails.pointNames.Clear();
					SelectedPointsDetails.offsetValue.Clear();
					SelectedPointsDetails.directionVector.Clear();
					SelectedPointsDetails.nominalTypes.Clear();
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return MPError.ErrorCode.MP_TASK_FAILED;
			}
			return MPError.ErrorCode.MP_TASK_SUCCESS;
		}

		/// <summary>
		/// Delete a range of points in a pointcloud
		/// </summary>
		/// <param name="pcName"></param>
		/// <param name="lastCount"></param>
		public void DeletePointsAfterIndexInPC(string pcName, int lastCount)
		{
			try
			{
				if (lastCount != 0)
				{
					lastCount--;
				}
				// lastCount is decremented unless it is zero, so the removal starts one index
				// earlier than the value passed. With 10 points and lastCount 4, indices 3 to 9
				// are removed and 3 points remain. A lastCount of 0 or 1 removes every point. A
				// negative value or one above the count makes RemoveRange throw, which is caught
				// and logged.
				PointCloudContainer.GetData(pcName).GetAllData().RemoveRange(lastCount, PointCloudContainer.GetData(pcName).GetAllData().Count - lastCount);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return;
		}

		public List<string> PointcloudNewProjectRetention(NewProjectDataRetentionEnum newProjectDataRetentionEnum, string newProjectPath, NewProjectDataRetentionEnum devicePositionRetentionEnum)
		{
			List<string> listOfPointcloudsToBeRetained = new List<string>();
			try
			{
				// With None, nothing in the container is touched and an empty list is returned.
				// With NominalAndMeasured, every tree cloud is kept and its saved folder is
				// copied. With Measured or Nominal, clouds whose FeatureNominalType differs are
				// removed from the container, the views and their device positions.
				if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.None)
				{
					LogError.logger.Warn("No Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());
					return listOfPointcloudsToBeRetained;
				}
				if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.NominalAndMeasured)
				{
					LogError.logger.Warn("All Data Being Retained. newProjectDataRetentionEnum: " + newProjectDataRetentionEnum.ToString());

					//Retain Everything
					listOfPointcloudsToBeRetained.AddRange(GetAllPointCloudsNamesFromTreeview());

					foreach (var pointcloudsName in GetAllPointCloudsNamesFromTreeview())
					{
						// Calculate current directory in the autosave directory
						var currentPointcloudSavedDirectory = System.IO.Path.Combine(AutoSaveDirectory, pointcloudsName);
						// Calculate the destination directory in the selected new project path
						var destinationPointcloudSavedDirectory = System.IO.Path.Combine(newProjectPath, pointcloudsName);
						// Perform CopyAllFilesAndSubDirectories in the selected new project path
						MeasureProUtilities.CopyAllFilesAndSubDirectories(currentPointcloudSavedDirectory, destinationPointcloudSavedDirectory);
					}
				}
				else
				{
					//Apply Retention in newProjectDataRetentionEnum
					FeatureNominalType featureNominalType = FeatureNominalType.None;
					// A retention value other than Measured or Nominal leaves featureNominalType
					// as None, so only clouds typed None are kept.
					if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Measured)
					{
						featureNominalType = FeatureNominalType.Measured;
					}
					if (newProjectDataRetentionEnum == NewProjectDataRetentionEnum.Nominal)
					{
						featureNominalType = FeatureNominalType.Nominal;
					}
					foreach (var pointcloudsName in GetAllPointCloudsNamesFromTreeview())
					{
						// Names present in the tree but absent from the container are skipped:
						// they are neither retained nor removed.
						if (PointCloudContainer.IsDataPresent(pointcloudsName))
						{
							if (PointCloudContainer.GetData(pointcloudsName).FeatureNominalType == featureNominalType)
							{
								listOfPointcloudsToBeRetained.Add(pointcloudsName);

								// Calculate current directory in the autosave directory
								var currentPointcloudSavedDirectory = System.IO.Path.Combine(AutoSaveDirectory, pointcloudsName);
								// Calculate the destination directory in the selected new project path
								var destinationPointcloudSavedDirectory = System.IO.Path.Combine(newProjectPath, pointcloudsName);
								// Perform CopyAllFilesAndSubDirectories in the selected new project path
								MeasureProUtilities.CopyAllFilesAndSubDirectories(currentPointcloudSavedDirectory, destinationPointcloudSavedDirectory);
							}
							else
							{
								string devicePositionName = PointCloudContainer.GetData(pointcloudsName).DevicePositionName;
								// The device position name is captured before Remove, because the
								// entry cannot be read afterwards.
								PointCloudContainer.Remove(pointcloudsName, false);
								//Remove geometry from views
								VisualizeUtilities.DeleteSegments(new List<string> { pointcloudsName }, HoopsSegmentKeyIdentifier.POINT_CLOUD, false);
								UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.POINT_CLOUD, devicePositionName, pointcloudsName, "");
							}
						}
					}
				}

				// When device positions are not retained, every remaining cloud is moved back to
				// the identity frame and labelled "Original", so it no longer depends on a device
				// position alignment.
				if (devicePositionRetentionEnum == NewProjectDataRetentionEnum.None)
				{
					foreach (var pc in PointCloudContainer.GetAllData())
					{
						// Transform the points to be aligned in the original frame and save in the new project directory selected
						AlignmentFrame inverseTransform = GetDevicePositionAlignmentFrame(pc.AlignmentFrameName).Inverse();
						inverseTransform.InverseMultiply(AlignmentFrame.Identity);
						PointCloudContainer.GetData(pc.DisplayName).UpdatePointCloudsToFrame(inverseTransform);

						PointCloudContainer.GetData(pc.DisplayName).UpdatePointCloudsToFrame(AlignmentFrame.Identity);
						PointCloudContainer.GetData(pc.DisplayName).AlignmentFrameName = "Original";

						VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.POINT_CLOUD, pc.DisplayName, AlignmentFrame.Identity.GetTransformationMatrixTranspose(), false, false);

						// Saving runs in the background, and the task is registered by its Id in
						// ThreadPoolForPointsSave so the pending save can be found later. This
						// method returns without waiting for it.
						Task task = new Task(() => AppendPointCloudSavedFile(pc.DisplayName, newProjectPath));
						task.Start();
						ThreadPoolForPointsSave.Add(task.Id, task);
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return listOfPointcloudsToBeRetained;
		}

		/// <summary>
		/// Calculate Mesh. This may take a while.
		/// </summary>
		/// <param name="segment_name">Name of the PC Segment.</param>
		/// <param name="calculate_in_separate_thread">Run the calculation in a separate task</param>
		/// <param name="update_pc_save">Update the saved point cloud</param>
		/// <returns></returns>
		public MPError.ErrorCode CalculateMesh(string segment_name, bool calculate_in_separate_thread = true, bool update_pc_save = true)
		{
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
				{
					LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
					// Finishing the command goes through the UI thread, because this method can be
					// reached from a worker thread.
					MeasureProUtilities.InvokeUIAction(() =>
					{
						// Command Finished, since the processing is done
						MeasureProCommandManager.CommandFinished("Calculate Mesh", false);
					});
					return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
				}
				// In separate-thread mode, MP_TASK_STARTED is returned at once and the outcome is
				// known only when the task ends. Otherwise MP_TASK_SUCCESS is returned once
				// CalculateMeshTh returns.
				if (calculate_in_separate_thread)
				{
					Task task = new Task(() => CalculateMeshTh(segment_name, update_pc_save));
					task.Start();

					return MPError.ErrorCode.MP_TASK_STARTED;
				}
				else
				{
					CalculateMeshTh(segment_name, update_pc_save);
					return MPError.ErrorCode.MP_TASK_SUCCESS;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return MPError.ErrorCode.MP_TASK_FAILED;
		}
	}
}
