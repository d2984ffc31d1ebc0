/*
 * Shows, filters, recolors and deletes point clouds by name, keeping three things in step: the
 * entries in PointCloudContainer, the drawn segments handled through VisualizeUtilities, and the
 * point cloud nodes in the tree view. Heat map and range filtering share a cache made of
 * current_values_for_filtering, current_filter_type_ and current_segment_for_filter_, and any
 * method here may refill or reset it. Container lookups in the filter methods use the display
 * name, while scene calls use the internal name. The bulk deletions show the loading animation, do
 * the work off the calling thread and report the outcome through CommandManager.CommandFinished.
 */
using log4net.Repository.Hierarchy;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Linq;
using System.Runtime.Hosting;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using LogError = MeasurePro.Utilities.ErrorHandle.LogError;

namespace MeasurePro.Models
{
	public partial class TreeModel
	{
		/// <summary>
		/// Builds the details and filtering view model for one cloud and then asks the main window
		/// model to open the window. The view model is assigned first because the window opener
		/// runs after it. A missing container or name reports a failed command and returns. An
		/// exception is only logged, with no command report.
		/// </summary>
		public void OpenPointCloudDetailsAndFilteringDialogTh(string internalName, string displayName)
		{
			try
			{

				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(internalName))
				{
					LogError.logger.Warn("No Point Clouds available");
					CommandManager.MeasureProCommandManager.CommandFinished("Select All Points in Pointcloud", false); 
					return;
				}

				// Replaces any earlier details view model on this model, so only the last opened
				// cloud is held here.
				this.PCDetailsViewModel = new PointCloudDetailsAndFilteringViewModel(this.MainWindowModel, internalName, displayName);

				this.MainWindowModel.PCDetailsWindowOpenFunc();
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}

		
	

		/// <summary>
		/// Turns the heat map on or off and returns 0 as soon as the drawing task has started, or
		/// -1 when the cloud is missing or an exception is thrown while setting up. The heat map
		/// colours come from the cloud's own GetMaxValue and GetMinValue for the filter type. The
		/// drawing runs on a background task, so its exceptions are not caught by this method's
		/// handler and do not change the return value.
		/// </summary>
		public int DisplayHeatMap(string display_name, string internal_name, bool ShowOrHideHeatMap, API.Globals.FilterDataType filtertype , double max = 100.0 , double min = 0.0) {

			try {
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(display_name))
				{
					LogError.logger.Warn("No Point Cloud available by this Name: " + display_name);
					return -1;
				}


				// The entry is kept in a local so the background task can read its min and max
				// after this method has returned.
				API.Globals.APIPointClouds temp_pc = PointCloudContainer.GetData(display_name);

			
				// The filter values are cached per filter type. They are fetched again only when
				// the type or the cloud changes, so repeated calls with the same type and cloud reuse the existing array.
				if (this.current_filter_type_ != filtertype || this.current_segment_for_filter_ != display_name)
				{
					this.current_values_for_filtering = temp_pc.GetDataByFilter(filtertype);
					this.current_filter_type_ = filtertype;
					this.current_segment_for_filter_ = display_name;
				}

				//set in the pointcloud container
				if (ShowOrHideHeatMap)
				{
					// HeatMapFilter on the container entry records which filter is shown; hiding
					// stores FilterDataType.None.
					PointCloudContainer.GetData(display_name).HeatMapFilter = filtertype;
				}
				else
				{
					PointCloudContainer.GetData(display_name).HeatMapFilter = API.Globals.FilterDataType.None;
				}




				if (ShowOrHideHeatMap)
				{
					// Applies the heat map off the calling thread using the cached values. The
					// lambda reads the shared cache field when it runs, not when the task is
					// created.
					Task task = new Task(() =>
					{
						VisualizeUtilities.SetResetHeatMap(internal_name, ShowOrHideHeatMap, current_values_for_filtering, temp_pc.GetMaxValue(filtertype), temp_pc.GetMinValue(filtertype) , filtertype);
					});

					task.Start();
				}
				else
				{
					//restore color of cloud
					Task task = new Task(() =>
					{
						// Turning the heat map off redraws the cloud's normal colours instead of
						// clearing the heat map values.
						RecolorPointCloud(internal_name);
					});

					task.Start();
				}


				// 0 only means the task was started, not that the scene is already updated.
				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + display_name + "Filtertype : " + filtertype.ToString());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
		}


		/// <summary>
		/// Shows only the points whose filter value lies in the min to max range, or resets the
		/// filter cache when un_hide_all is true. The percent argument is only written to the debug
		/// log. Returns 0 on success and -1 for a missing cloud, for min and max both 0, or for an
		/// exception.
		/// </summary>
		public int FilterPoints(string display_name, string internal_name, API.Globals.FilterDataType filterType, double percent , 
			double max = 100.0, double min = 0.0 , bool un_hide_all = false)
		{
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(display_name))
				{
					LogError.logger.Warn("No Point Cloud available by this Name: " + display_name);
					return -1;
				}

				//not unhiding all
				if (!un_hide_all)
				{
					//max min both cannot be zero 
					if (min == 0 && max ==0 )
					{
						// Example: min 0 and max 0 is rejected with -1, while min 0 and max 50
						// goes on to filtering.
						LogError.logger.Warn("Min and Max both are zeros: " + display_name);
						return -1;
					}

					// Same cache rule as the heat map: the values are fetched again only when the
					// type or cloud name differs from the last fetch, so a heat map call followed
					// by a filter call on the same type and cloud reuses one array.
					if (this.current_filter_type_ != filterType || this.current_segment_for_filter_ != display_name)
					{
						this.current_values_for_filtering = PointCloudContainer.GetData(display_name).GetDataByFilter(filterType);
						this.current_filter_type_ = filterType;
						this.current_segment_for_filter_ = display_name;
					}

					// A null cache only logs a warning, and the method still returns 0.
					if (this.current_values_for_filtering != null)
					{

						//set the selected points visiblity on the basis of max min
						VisualizeUtilities.HideOrShow(internal_name, this.current_values_for_filtering, min , max);
					}
					else
					{
						LogError.logger.Warn("current_values_for_filtering is null");
					}
				}
				//un-hiding 
				else
				{
					//un-hide all
					this.current_filter_type_ = API.Globals.FilterDataType.None;
					// Resetting the type to None and the name to empty makes the next filter or
					// heat map call with a real type and cloud fetch fresh values.
					this.current_segment_for_filter_ = "";

					// Clears the cached collection in place, so any holder of the same collection
					// object also sees it empty. This branch only resets the cache and makes no
					// visualization call; ResetFilter restores the points.
					this.current_values_for_filtering.Clear();
				}


				// Logged for both branches, with the unused range values included.
				LogError.logger.Debug("Point cloud filter with max:" + max.ToString() + " min:" + min.ToString() + " percent:" + percent.ToString());
				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + display_name + "Filtertype : " + filterType.ToString());
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
		}


		/// <summary>
		/// Undoes range filtering on the cloud's drawn segment through UnsetHideShow. It leaves the
		/// filter cache untouched, so a later FilterPoints call with the same type and cloud reuses
		/// the cached values. Returns 0, or -1 for a missing cloud or an exception.
		/// </summary>
		public int ResetFilter(string display_name, string internal_name)
		{
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(display_name))
				{
					LogError.logger.Warn("No Point Cloud available by this Name: " + display_name);
					return -1;
				}

				VisualizeUtilities.UnsetHideShow(internal_name, true);

				
				LogError.logger.Debug("Point cloud filter reset complete");
				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + display_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
		}


		//on item selected for workflow set filter data
		public void SetFilterPCSelected(string segment_name, API.Globals.FilterDataType filterType)
		{
			// Fills the filter cache for the selected cloud and type every time, with no presence
			// check. An unknown name or a failing fetch is only logged, and any earlier cache
			// values are left as they were.
			try
			{
				current_values_for_filtering = PointCloudContainer.GetData(segment_name).GetDataByFilter(filterType);
				current_segment_for_filter_ = segment_name;
				current_filter_type_ = filterType;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}	
		}



		/// <summary>
		/// Stores the reference colour on the cloud entry. A missing name surfaces as an exception
		/// that is logged, not rethrown.
		/// </summary>
		public void SetFilterReferenceColor (API.Globals.PointColor color , string segment_name)
		{
			try
			{
				
				PointCloudContainer.GetData(segment_name).FilterReferenceColor = color;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}



		/// <summary>
		/// Reads the reference colour stored by SetFilterReferenceColor. Any failure, such as a
		/// missing container or name, is logged and null is returned, so callers must handle null.
		/// </summary>
		public API.Globals.PointColor GetFilterReferenceColor(string segment_name)
		{
			try
			{
				return PointCloudContainer.GetData(segment_name).FilterReferenceColor;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return null;
			}
		}


		/// <summary>
		/// Shows or hides a single cloud and returns 0, or -1 for a missing cloud or an exception.
		/// It stores IsVisible on the entry first, then passes one-item lists to the shared segment
		/// call so the cloud's normal lines keep their current display flag and settings.
		/// </summary>
		public int ShowOrShowPointClouds(bool showOrHide, string segment_name)
		{
			try
			{

				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
				{
					LogError.logger.Warn("No Point Cloud available by this Name: " + segment_name);
					return -1;
				}


				PointCloudContainer.GetData(segment_name).IsVisible = showOrHide;
				VisualizeUtilities.ShowOrHidePointCloudsSegments(new List<string>() { segment_name }, showOrHide, new List<bool>() { this.PointCloudContainer.GetData(segment_name).IsNormalShownInViz }, new List<API.Globals.NormalLinesDisplaySettings>() { this.PointCloudContainer.GetData(segment_name).NormalLinesDisplaySettings });

				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
		}

		/// <summary>
		/// Shows or hides several clouds in one scene call. The result is 0 after the call, even
		/// when none of the names exist; -1 means no container, an empty or null list, or an
		/// exception.
		/// </summary>
		public int ShowOrHidePointClouds(bool showOrHide, List<string> segment_names)
		{
			try
			{
				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				if (PointCloudContainer == null)
				{
					LogError.logger.Warn("No Point Clouds available");
					return -1;
				}

				// The container and list checks return before any entry or scene change.
				if (segment_names == null || segment_names.Count <1)
				{
					LogError.logger.Warn("Input list is null or size is zero.");
					return -1;
				}

				// These three lists stay index-aligned: entry i of each belongs to the same cloud,
				// and the scene call pairs them by position.
				List<bool> show_normals = new List<bool>();
				List<API.Globals.NormalLinesDisplaySettings> normals_settings = new List<API.Globals.NormalLinesDisplaySettings>();
				List<string> input_segments = new List<string>();

				foreach (var segment_name in segment_names)
				{
					// Unknown names are skipped. Example: for names a, b and c with b missing, the
					// three lists hold entries for a and c only, and b is left out of the scene
					// call.
					if (!PointCloudContainer.IsDataPresent(segment_name)) continue;

					show_normals.Add(this.PointCloudContainer.GetData(segment_name).IsNormalShownInViz);
					normals_settings.Add(this.PointCloudContainer.GetData(segment_name).NormalLinesDisplaySettings);
					PointCloudContainer.GetData(segment_name).IsVisible = showOrHide;
					input_segments.Add(segment_name);
				}
				

				// Called even when every name was skipped, with empty lists.
				VisualizeUtilities.ShowOrHidePointCloudsSegments(input_segments, showOrHide, show_normals, normals_settings);

				LogError.logger.Debug("Point cloud hide or show called. Names: " + segment_names.ToString2(","));
				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				LogError.logger.Error("Exception Input Details: Name: " + segment_names.ToString2(","));
				return -1;
			}
		}



		/// <summary>
		/// Like ShowOrHidePointClouds, and also shows or hides the matching tree nodes on the UI
		/// thread. Returns an error code instead of an int. The result starts as MP_TASK_FAILED and
		/// becomes MP_TASK_SUCCESS only when every step ran without an exception.
		/// </summary>
		public ErrorHandle.MPError.ErrorCode ShowOrHidePointCloudNodes(bool showOrHide, List<string> segment_names)
		{
			ErrorHandle.MPError.ErrorCode ret_val = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
				
			try
			{
				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				if (PointCloudContainer == null)
				{
					LogError.logger.Warn("No Point Clouds available");
					return ErrorHandle.MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
				}

				if (segment_names == null || segment_names.Count < 1)
				{
					LogError.logger.Warn("Input list is null or size is zero.");
					return ErrorHandle.MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}


				List<bool> show_normals = new List<bool>();
				List<API.Globals.NormalLinesDisplaySettings> normals_settings = new List<API.Globals.NormalLinesDisplaySettings>();
				List<string> input_segments = new List<string>();

				foreach (var segment_name in segment_names)
				{
					if (!PointCloudContainer.IsDataPresent(segment_name)) continue;

					show_normals.Add(this.PointCloudContainer.GetData(segment_name).IsNormalShownInViz);
					normals_settings.Add(this.PointCloudContainer.GetData(segment_name).NormalLinesDisplaySettings);
					PointCloudContainer.GetData(segment_name).IsVisible = showOrHide;
					input_segments.Add(segment_name);
				}


				VisualizeUtilities.ShowOrHidePointCloudsSegments(input_segments, showOrHide, show_normals, normals_settings);


				//show or hide nodes
				MeasureProUtilities.InvokeUIAction(() =>
				{
					// The tree nodes get the full input list, names skipped above included, so the
					// tree and the scene can differ for unknown names.
					if (showOrHide)
					{
						ShowTreeviewNode(segment_names);
					}
					else
					{
						HideTreeviewNode(segment_names);
					}
					
				}, true);

				LogError.logger.Debug("Point cloud hide or show called. Names: " + segment_names.ToString2(","));

				// Reached only after the UI action has been invoked. The true argument given to
				// InvokeUIAction decides whether that action has already run at this point.
				ret_val = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				LogError.logger.Error("Exception Input Details: Name: " + segment_names.ToString2(","));
			}

			return ret_val;
		}


		/// <summary>
		/// Deletes one cloud's data and drawn segment but leaves its tree node, and returns 0, or
		/// -1 for a missing cloud, a failed removal or an exception. When UpdateProjectDirectory is
		/// true it also saves the tree details and deletes the cloud's project file.
		/// DeletePointCloudAndNode does the same steps and also removes the node.
		/// </summary>
		public int DeletePointClouds(string segment_name, bool UpdateProjectDirectory = false)
		{
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
				{
					LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
					return -1;
				}

				// The device position name is read before Remove, because the entry can no longer
				// be looked up afterwards and the device position update below needs it.
				var device_position_name = PointCloudContainer.GetData(segment_name).DevicePositionName;


				// A non-zero result from Remove stops the method before the scene, the project
				// files or the device positions are touched.
				if (PointCloudContainer.Remove(segment_name) != 0)
				{
					LogError.logger.Warn("Error deleting Point Cloud: " + segment_name);
					return -1;
				}

				// The scene segment is deleted only after the data removal succeeded.
				VisualizeUtilities.DeleteSegments(new List<string> { segment_name }, API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, false);

				LogError.logger.Debug("Point clouds delete called. Name: " + segment_name);

				if (UpdateProjectDirectory)
				{
					SaveTreeDetails();
					DeletePCProjectFile(segment_name);
				}

				//update measured data in device positions if a device is selected
				UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_CLOUD,
					device_position_name , segment_name);

				// Device positions are updated whether or not the project directory was updated.
				return 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				return -1;
			}
		}

		/// <summary>
		/// Same order of steps as DeletePointClouds, then removes the tree node. MP_TASK_SUCCESS
		/// requires the node deletion to return true. When it returns false, the data, the segment
		/// and any project file are already gone, yet MP_TASK_FAILED is returned. An unknown name
		/// gives MP_INPUTS_INVALID_PARAMETER before anything is changed.
		/// </summary>
		public ErrorHandle.MPError.ErrorCode DeletePointCloudAndNode(string segment_name, bool UpdateProjectDirectory = false)
		{
			ErrorHandle.MPError.ErrorCode ret_val = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
			try
			{
				if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
				{
					LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
					return ErrorHandle.MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}

				var device_position_name = PointCloudContainer.GetData(segment_name).DevicePositionName;


				if (PointCloudContainer.Remove(segment_name) != 0)
				{
					LogError.logger.Warn("Error deleting Point Cloud: " + segment_name);
					return ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
				}

				VisualizeUtilities.DeleteSegments(new List<string> { segment_name }, API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, false);

				LogError.logger.Debug("Point clouds delete called. Name: " + segment_name);

				if (UpdateProjectDirectory)
				{
					SaveTreeDetails();
					DeletePCProjectFile(segment_name);
				}

				//update measured data in device positions if a device is selected
				UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_CLOUD,
					device_position_name, segment_name);

				// The last step, so a node is removed only after the data and the scene were
				// cleared.
				if (DeleteTreeviewNode(segment_name))
				{
					ret_val = ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
				}

			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Name: " + segment_name);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			return ret_val;
		}


		/// <summary>
		/// Starts clearing every cloud on a background task and returns MP_TASK_STARTED at once.
		/// The outcome is reported later by ClearAllPointCloudsTh through CommandFinished, which
		/// also hides the animation shown here.
		/// </summary>
		public ErrorHandle.MPError.ErrorCode ClearAllPointClouds()
		{
			ErrorHandle.MPError.ErrorCode ret = ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;

			try
			{
				// Shown before the task starts, so the animation is already visible while the
				// clearing runs.
				Views.LoadingAnimationModel.Instance.ShowAnimation();


				Task task = new Task(() => {
					ClearAllPointCloudsTh();
				});

				task.Start();
				ret = ErrorHandle.MPError.ErrorCode.MP_TASK_STARTED;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				// Only reached if starting the task throws. The animation is hidden and the
				// failure reported here, because the worker will not do it.
				Views.LoadingAnimationModel.Instance.HideAnimation();

				CommandManager.MeasureProCommandManager.CommandFinished("Clear All PointClouds", false);
			}

			return ret;
		}


		/// <summary>
		/// Deletes every cloud returned by GetAllPCName. Two tasks run in parallel: one removes
		/// container entries, project files and device position links, and the other deletes all
		/// the scene segments. After both finish, all point cloud leaf nodes are removed and the
		/// tree is saved. The animation is always hidden and CommandFinished always called, with
		/// success only if no step threw.
		/// </summary>
		public void ClearAllPointCloudsTh()
		{
			int ret = -1;
			List<string> segment_names = null;
			try
			{
				Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

				// The names are captured once; both tasks work from this same list.
				segment_names = GetAllPCName();


				//linking with device positions
				Task task_linking_with_device_positions = new Task(() => {

					// Project files are deleted here regardless of any project directory flag,
					// unlike DeleteAllPointCloudsTh.
					foreach (string segment_name in segment_names)
					{
						// if the point cloud exists
						if (PointCloudContainer.IsDataPresent(segment_name))
						{
							var device_position_name = PointCloudContainer.GetData(segment_name).DevicePositionName;


							if (PointCloudContainer.Remove(segment_name) != 0)
							{
								LogError.logger.Warn("Could not delete Point Cloud: " + segment_name);
							}
							else
							{
								// Only a successful removal deletes the project file, but the
								// device position update below runs either way.
								DeletePCProjectFile(segment_name);
							}

							//// update the datastructure for the device positions
							UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_CLOUD,
									device_position_name, segment_name);
						}
					}
				});


				task_linking_with_device_positions.Start();




				// Receives the whole name list, including any name whose container removal failed.
				Task task_delete = new Task(() => {
					VisualizeUtilities.DeleteSegments(segment_names, API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, false);
				});

				task_delete.Start();

				// Wait rethrows a task's exception wrapped in an AggregateException, so a failure
				// in either task lands in the catch below and leaves ret at -1.
				task_linking_with_device_positions.Wait();
				task_delete.Wait();


				//delete all nodes
				TreeViewModel.DeleteAllNode(API.Globals.NodeType.PointCloudsLeafNode);

				// Runs after the node deletion, so the saved tree no longer contains point cloud
				// leaves.
				SaveTreeDetails();

				sw.Stop();
				LogError.logger.Info("Clear all took " + sw.ElapsedMilliseconds + " ms");


				// Runs after both tasks have finished removing all clouds.
				MeasureProUtilities.ForceGarbageCollector();

				ret = 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			// Placed after the try and catch so the animation is hidden on success and on failure
			// alike.
			Views.LoadingAnimationModel.Instance.HideAnimation();

			CommandManager.MeasureProCommandManager.CommandFinished("Clear All PointClouds", ret == 0);
		}



		/// <summary>
		/// Checks the inputs, shows the animation and starts a dedicated thread running
		/// DeleteAllPointCloudsTh. Returns MP_TASK_STARTED without waiting; the thread reports the
		/// real outcome. Each early failure reports CommandFinished itself, because no worker will
		/// run.
		/// </summary>
		public ErrorHandle.MPError.ErrorCode DeleteAllPointClouds(List<string> segment_names, bool UpdateProjectDirectory = true)
		{

			try
			{
				// An empty container is rejected before the name list is examined.
				if (PointCloudContainer == null || PointCloudContainer.Count < 1)
				{
					LogError.logger.Warn("No Point Clouds available");
					CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
					return ErrorHandle.MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
				}

				if (segment_names == null || segment_names.Count < 1)
				{
					LogError.logger.Warn("Input list is null or size is zero.");
					CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
					return ErrorHandle.MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}

				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				LoadingAnimationModel.Instance.ShowAnimation();


				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				// A new Thread is foreground by default, so the process stays alive until the
				// deletion finishes.
				Thread thread_del = new Thread(() => {
					DeleteAllPointCloudsTh(segment_names, UpdateProjectDirectory);
				});

				thread_del.Start();

				// Started only means queued; the data may still exist when the caller gets this
				// code.
				return ErrorHandle.MPError.ErrorCode.MP_TASK_STARTED;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				LoadingAnimationModel.Instance.HideAnimation();
				
				CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
				return ErrorHandle.MPError.ErrorCode.MP_THREW_EXCEPTION;
			}
		}

		/// <summary>
		/// Same as DeleteAllPointClouds, and also deletes the tree nodes before the data deletion
		/// starts.
		/// </summary>
		public ErrorHandle.MPError.ErrorCode DeleteAllPointCloudsAndNodes(List<string> segment_names, bool UpdateProjectDirectory = true)
		{

			try
			{
				if (PointCloudContainer == null || PointCloudContainer.Count < 1)
				{
					LogError.logger.Warn("No Point Clouds available");
					CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
					return ErrorHandle.MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
				}

				if (segment_names == null || segment_names.Count < 1)
				{
					LogError.logger.Warn("Input list is null or size is zero.");
					CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
					return ErrorHandle.MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
				}

				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				LoadingAnimationModel.Instance.ShowAnimation();


				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));

				// Tree nodes are removed on the calling thread before the deletion thread starts.
				// The first node that fails to delete stops the loop and MP_TASK_FAILED is returned,
				// but the data deletion still runs for every name.
				bool nodesDeleted = true;
				foreach (string segment_name in segment_names)
				{
					if (!DeleteTreeviewNode(segment_name))
					{
						nodesDeleted = false;
						break;
					}
				}

				// The thread iterates the caller's list object itself, so the caller should leave
				// it unchanged until the command is reported finished.
				Thread thread_del = new Thread(() => {
					DeleteAllPointCloudsTh(segment_names, UpdateProjectDirectory);
				});

				thread_del.Start();
				
				return nodesDeleted ? ErrorHandle.MPError.ErrorCode.MP_TASK_STARTED : ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Names: " + segment_names.ToString2(","));
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				LoadingAnimationModel.Instance.HideAnimation();
				
				CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", false);
				return ErrorHandle.MPError.ErrorCode.MP_THREW_EXCEPTION;
			}
		}

		/// <summary>
		/// Worker for the multi-cloud delete paths. It removes the named clouds and their scene
		/// segments in two parallel tasks, waits for both, saves the tree details, forces a garbage
		/// collection and reports CommandFinished with the names and the flag. It returns 0 on
		/// success or -1 after an exception, and it hides the animation in both cases.
		/// </summary>
		public int DeleteAllPointCloudsTh(List<string> segment_names, bool UpdateProjectDirectory = true)
		{

			int ret = -1;
			try
			{
				LogError.logger.Info("Input Details: Names: " + segment_names.ToString2(","));


				Stopwatch sw = System.Diagnostics.Stopwatch.StartNew();

				//linking with device positions
				Task task_linking_with_device_positions = new Task(() => {

					foreach (string segment_name in segment_names)
					{
						// if the point cloud exists
						if (PointCloudContainer.IsDataPresent(segment_name))
						{
							var device_position_name = PointCloudContainer.GetData(segment_name).DevicePositionName;


							// Project files are deleted only when UpdateProjectDirectory is true,
							// but SaveTreeDetails below runs in every case.
							if (PointCloudContainer.Remove(segment_name) != 0)
							{
								LogError.logger.Warn("Could not delete Point Cloud: " + segment_name);
							}
							else if (UpdateProjectDirectory)
							{
								DeletePCProjectFile(segment_name);
							}

							//// update the datastructure for the device positions
							UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_CLOUD,
									device_position_name, segment_name);
						}
					}
				});


				task_linking_with_device_positions.Start();



				// Receives every name given, including names not present in the container.
				Task task_delete = new Task(() => {
					VisualizeUtilities.DeleteSegments(segment_names, API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, false);
				});

				task_delete.Start();

				task_linking_with_device_positions.Wait();
				task_delete.Wait();

				// Tree nodes are not touched here; DeleteAllPointCloudsAndNodes removes them
				// before starting this worker.
				SaveTreeDetails();

				sw.Stop();
				LogError.logger.Info("Deleted Point Clouds " + segment_names.ToString2(",") + ".  Took " + sw.ElapsedMilliseconds + " ms");


				MeasureProUtilities.ForceGarbageCollector();

				ret = 0;
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Input Details: Names: " + segment_names);
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}

			LoadingAnimationModel.Instance.HideAnimation();

			// The arguments passed along with the command name report which clouds and which flag
			// this completion belongs to.
			CommandManager.MeasureProCommandManager.CommandFinished("Delete PointClouds", new object[] { segment_names, UpdateProjectDirectory }, ret == 0);
			return ret;
		}

		/// <summary>
		/// Deletes the point cloud most recently added to the tree, if one is recorded. Exceptions
		/// from the lookup or the delete are logged, not rethrown.
		/// </summary>
		public void DeleteLastPointcloud()
		{
			try
			{
				// Reads the last added node name stored for the point cloud leaf node type.
				string node_name = ViewModels.TreeViewModel.LastAddedNode[API.Globals.NodeType.PointCloudsLeafNode];

				if (node_name != null && node_name != string.Empty)
				{
					// Uses the default of false, so the project directory is left unchanged; the
					// returned error code is not checked.
					this.DeletePointCloudAndNode(node_name);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
	}
}
