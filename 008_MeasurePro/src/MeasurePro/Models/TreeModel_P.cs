/*
 * These are the partial TreeModel methods that work on point clouds held by name in
 * PointCloudContainer: they compute and show normals, redraw normal lines, resample, turn cloud
 * points into point features, voxel-downsample, mesh, remove outliers, recolor and read
 * coordinates out. Most public methods check or read the container on the calling thread and then
 * hand the heavy work to a Thread or Task. The worker methods wrap their work in
 * LoadingAnimationModel show and hide calls and report through
 * MeasureProCommandManager.CommandFinished. The dialog-driven methods open a modal dialog through
 * InvokeUIAction and start their worker only from the dialog's Closed handler, and only when it is
 * Confirmed. Downsampled and filtered results are added as new clouds through AddPointClouds under
 * a suffixed name, and exceptions are logged and turned into a failure code or a quiet return.
 */
using System;
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using FeatureDetails = API.Globals.FeatureDetails;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using System.Linq;
using System.Threading.Tasks;
using MeasurePro.Utilities;
using MeasurePro.Wrappers.PointCloudProcessor;
using System.Collections.Generic;
using System.Diagnostics.Eventing.Reader;
using System.Windows;
using System.Windows.Controls;
using System.Threading;
using Microsoft.Win32;
using MessagePack;
using MeasurePro.Wrappers;
using System.Reflection;
using log4net.Plugin;
using Newtonsoft.Json.Linq;
using MeasurePro.Hoops;
using MeasurePro.CommandManager;
using static MeasurePro.CommandManager.MeasureProCommandManager;
using System.Diagnostics;
using MeasurePro.Utilities.ErrorHandle;
using API;
using Markdig.Helpers;
using System.Windows.Threading;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Dialogues;
using MeasurePro.Views;
using AvalonDock;
using Markdig.Parsers;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Methods

        /// <summary>
        /// Computes normals for a batch of newly scanned points and appends them, with their
        /// normals, to the container entry named segmentName; the out parameter is cleared to null
        /// at entry.
        /// </summary>
        private MPError.ErrorCode CalculateNormalsWhileScan(string segmentName, out MeasurePro.Wrappers.Point3[] boundaryPoints, List<PointInPointCloud> listOfPoints)
        {
            // The early return for empty input and the catch path both hand back this initial
            // failure code.
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            boundaryPoints = null;
            try
            {
                // An empty list returns before any arrays are built or any timing is logged.
                var size = listOfPoints.Count;
                if (size < 1)
                    return errorCode;

                // The stopwatch spans the array building, the normal call and the append; its time
                // is logged only when no exception is thrown, because the catch skips the log
                // line.
                Stopwatch sw = Stopwatch.StartNew();
                var inp_points = new MeasurePro.Wrappers.Point3[size];
                var inp_normals = new MeasurePro.Wrappers.Vector3[size];

                // The arrays hold only the new points in listOfPoints, not the points the segment
                // already has.
                for (int i = 0; i < size; i++)
                {
                    // Only entries with a direction vector are copied. Other slots stay at the
                    // default, zero coordinates and a zero normal, so the arrays always stay the
                    // same length as listOfPoints.
                    if (listOfPoints[i].PointCloudDirectionVector != null)
                    {
                        // Coordinates are copied one component at a time into slot i, so the index
                        // in the arrays matches the index in listOfPoints.
                        inp_points[i].x = listOfPoints[i].CoordinatePoint.X;
                        inp_points[i].y = listOfPoints[i].CoordinatePoint.Y;
                        inp_points[i].z = listOfPoints[i].CoordinatePoint.Z;
                        // The point's own direction vector becomes its input normal for the
                        // processing call.
                        inp_normals[i] = listOfPoints[i].PointCloudDirectionVector.ToWrapperVector3;
                    }
                }

                // These are the fixed flag and the out counter handed to the normal call below.
                bool normalsReversed = false;
                int computed_points_count = 0;

                // The call fills each point's normal in place and reports how many points it
                // computed. The points are then appended with their normals, so the segment keeps
                // its points plus this new set.
                pointcloud_processing_.GetPointNormalVectorWithDirectionForEachPoint(inp_points, size, inp_normals, normalsReversed, null, 0, null, out computed_points_count, 0.0, 0.0);
                // The append comes after the normal call, so the points stored in the container
                // already carry the computed normals.
                PointCloudContainer.GetData(segmentName).Append(inp_points, true);

                sw.Stop();
                // A logged line reads, for example, "Calculating Normals for Scan1 Took 120ms,
                // Size: 5000", where Size is the count of the input list and not of the stored
                // cloud.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("Calculating Normals for " + segmentName + " Took " + sw.ElapsedMilliseconds + "ms, Size: " + size);
            }
            catch (Exception e)
            {
                // Only the segment name is logged as input detail; the exception goes no further
                // and the caller gets the failure code.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + segmentName);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return errorCode;
        }
        /// <summary>
        /// Toggles the normal lines of one cloud, first computing the normals if the cloud has
        /// none, then records the new state and refreshes the cloud's details.
        /// </summary>
        public MPError.ErrorCode ShowHideNormals(string segment_name, bool showOrHide)
        {
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Normals are computed only the first time; later toggles on the same cloud go
                // straight to the display step.
                if (!PointCloudContainer.GetData(segment_name).IsNormalCalculated)
                {
                    CalculateNormal(segment_name, true, true, true);
                }
                // The animation is shown after any calculation, so it covers the display update
                // and the details refresh.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // The display call and the flag update run together through InvokeUIAction, so
                // both happen on the UI thread.
                MeasureProUtilities.InvokeUIAction(new System.Action(() =>
                {
                    VisualizeUtilities.ShowOrHidePointCloudNormals(segment_name, showOrHide, PointCloudContainer.GetData(segment_name).NormalLinesDisplaySettings);
                    // UpdateNormalsType(string) reads this flag later to decide whether to show
                    // the normals again after a style change.
                    PointCloudContainer.GetData(segment_name).IsNormalShownInViz = showOrHide;
                }));
                LoadingAnimationModel.Instance.HideAnimation();
                // The details refresh runs after the flag is set, so it sees the new visibility.
                UpdatePCDetailsFile(segment_name, "");

                // Success is reached only when every step above finished without throwing.
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The animation is hidden in the catch as well, so it does not stay on screen
                // after a failure.
                LoadingAnimationModel.Instance.HideAnimation();
            }

            return err;
        }
        /// <summary>
        /// Applies the current global normal-line settings to every cloud that has normals and
        /// redraws them all in one batch call; when the length changed, the lines are rebuilt
        /// first.
        /// </summary>
        public void UpdateNormalsType(bool normalLinesLengthChanged = false)
        {
            try
            {
                // pcs and pcsVisibility are parallel lists: index i in both refers to the same
                // cloud, for example pcs[0] = "Scan1" with pcsVisibility[0] = true.
                List<string> pcs = new List<string>();
                List<bool> pcsVisibility = new List<bool>();
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // The rebuild runs before the settings loop and the batch redraw, so the redraw
                // works on lines already built with the new length.
                if (normalLinesLengthChanged)
                    UpdateNormalLinesLength();

                foreach (var pc in PointCloudContainer.GetAllData())
                {
                    if (pc.IsNormalCalculated)
                    {
                        pcs.Add(pc.DisplayName);
                        pcsVisibility.Add(pc.IsVisible);
                        // Each cloud with normals takes the shared settings object from
                        // MPSettings, replacing any per-cloud settings it had.
                        pc.NormalLinesDisplaySettings = MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings;
                    }
                }
                // Clouds without normals are never added to the lists, so the batch call leaves
                // them untouched.
                VisualizeUtilities.UpdateNormalsType(pcs, pcsVisibility);
                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The catch hides the animation so a failure in the loop or the redraw does not
                // leave it showing.
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        /// <summary>
        /// Redraws the normals of one cloud with that cloud's own stored settings and shown flag,
        /// not the global settings.
        /// </summary>
        public void UpdateNormalsType(string pointCloudName)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                var pc = PointCloudContainer.GetData(pointCloudName);
                VisualizeUtilities.UpdateNormalsType(pointCloudName, pc.IsNormalShownInViz, pc.NormalLinesDisplaySettings);
                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        /// <summary>
        /// Rebuilds the normal lines of every cloud that has normals from its points and current
        /// visibility; it runs inside the animation shown by UpdateNormalsType.
        /// </summary>
        void UpdateNormalLinesLength()
        {
            try
            {
                // Clouds without computed normals are skipped here as well.
                foreach (var pc in PointCloudContainer.GetAllData())
                {
                    if (pc.IsNormalCalculated)
                    {
                        // The cloud is looked up again by its DisplayName to fetch the points and
                        // the visibility passed to the rebuild.
                        VisualizeUtilities.UpdateNormalsToPointClouds(PointCloudContainer.GetData(pc.DisplayName).Points, pc.DisplayName, PointCloudContainer.GetData(pc.DisplayName).IsVisible);
                    }
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // On failure the animation is hidden here, and the caller then goes on to its own
                // redraw and hide.
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        /// <summary>
        /// Starts resampling of one cloud on a new thread and returns at once, with no code and no
        /// wait.
        /// </summary>
        public void ResamplePointClouds(string segment_name , API.Globals.ResamplingCrtiteria criteria)
        {
            try
            {
                // The catch below covers only creating and starting the thread; the resampling
                // itself runs on that thread after this method has returned.
                Thread thread = new Thread(new ThreadStart(() => VisualizeUtilities.ResamplePointClouds(segment_name, criteria)));
                thread.Start();
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + segment_name + ", Criteria: " + criteria.ToString());
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        public void SelectPointsNearProjectedFeature(ref APIFeatureBase feature_details, float threshold)
        {
        }
        /// <summary>
        /// Checks that the named cloud exists and is within the size limit, then starts a task that
        /// turns each of its points into a point feature. The early exits report "Export All
        /// Features" as failed, while the worker reports under "Extract Point Features From PC".
        /// </summary>
        public MPError.ErrorCode ExtractPointFeaturesFromPC(string segment_name)
        {
            List<PointInPointCloud> points;
            try
            {
                // The null check on the container comes first, so a missing container and a
                // missing name both give MP_PROJECT_INPUT_NOT_EXIST.
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
                    MeasureProUtilities.InvokeUIAction(new System.Action(() => MeasureProCommandManager.CommandFinished("Export All Features", false)));
                    return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                }
                // With a limit of 1,000,000, a cloud of 1,000,001 points is refused, while one of
                // exactly 1,000,000 is accepted.
                if(PointCloudContainer.GetData(segment_name).Size() > MeasureProSetting.MPSettings.MaxPointsImportFromFileOrFromPointClouds)
                {
                    // waitForCompletion is true, so the message box is dismissed before the
                    // command is reported finished.
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpNumberOfPointsMoreinPointCloudsToExtract + " " + MeasureProSetting.MPSettings.MaxPointsImportFromFileOrFromPointClouds.ToString(), Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ExtractPointFeaturesFromPC", waitForCompletion: true);
                    MeasureProUtilities.InvokeUIAction(new System.Action(() => MeasureProCommandManager.CommandFinished("Export All Features", false)));
                    return MPError.ErrorCode.MP_TOO_MUCH_DATA_TO_PERFORM_OPERATION;
                }

                // The point list and the device position name are read on the calling thread
                // before the task starts, and the worker uses those values.
                points = PointCloudContainer.GetData(segment_name).GetAllData();
                var thread_cmd_returnpoints = new Task(() => ExtractPointFeaturesFromPCThread(points, segment_name, PointCloudContainer.GetData(segment_name).DevicePositionName));
                thread_cmd_returnpoints.Start();
                // MP_TASK_STARTED means only that the task was started; completion arrives later
                // through CommandFinished.
                return MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProUtilities.InvokeUIAction(new System.Action(() => MeasureProCommandManager.CommandFinished("Export All Features", false)));
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Creates one measured PointFeature per cloud point, named after the segment, and inserts
        /// each one with the cloud's device position frame.
        /// </summary>
        private void ExtractPointFeaturesFromPCThread(List<PointInPointCloud> points, string segment_name, string pcDevicePositionFrame = "")
        {
            try
            {
                // An empty or null list returns before the animation is shown and without any
                // CommandFinished call.
                if (points == null || points.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Input list is null or size is zero: " + segment_name);
                    return;
                }

                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // Extract points from PC
                foreach (var point in points)
                {
                    PointFeature pointFeature = new PointFeature(new FeatureDetails(segment_name, FeatureType.Point, FeatureNominalType.Measured), point.CoordinatePoint);
                    // Each new feature is marked with no instrument as its source device.
                    pointFeature.DeviceUsed = InstrumentType.None;
                    InsertPoint(pointFeature, pcDevicePositionFrame, "", false, true);
                    // The 2 ms pause per point adds up with the cloud size: 10,000 points add at
                    // least 20 seconds.
                    System.Threading.Thread.Sleep(2);
                }
                LoadingAnimationModel.Instance.HideAnimation();
                // Completion is reported on the UI thread, with the segment name as the command
                // argument.
                MeasureProUtilities.InvokeUIAction(new System.Action(() => MeasureProCommandManager.CommandFinished("Extract Point Features From PC", new object[] { segment_name }, true)));
            }
            catch (Exception e)
            {
                // points cannot be null here, because a null list has already returned before any
                // step that could throw.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + segment_name + ", Size : " + points.Count.ToString());
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProUtilities.InvokeUIAction(new System.Action(() => MeasureProCommandManager.CommandFinished("Extract Point Features From PC", new object[] { segment_name }, true)));
            }
        }
      

        public void DataDumpWithImage(string segment_name)
        {
            return;
        }
        /// <summary>
        /// Runs entirely inside InvokeUIAction: it reads the cloud, inverts its alignment frame,
        /// shows the spacing dialog and starts the worker thread only on confirm.
        /// </summary>
        public MPError.ErrorCode VoxelDownsample(string display_name)
        {
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    var pc = PointCloudContainer.GetData(display_name);
                    var points = pc.GetAllData();
                    var devicePosition = this.DevicePositionsContainer.GetData(pc.DevicePositionName);
                    // Inverse is applied to a copy, so the frame held by the device position is
                    // left as it was.
                    var pcCurrentFrameInverse = devicePosition.GetFrame(pc.AlignmentFrameName).Copy().Inverse();

                    var dlg = new DownsampleOptionsDialog();
                    dlg.Topmost = true;
                    // The handler is attached before ShowDialog and reads Spacing from the dialog
                    // after it closes.
                    dlg.Closed += (sender, e) =>
                    {
                        if (dlg.Confirmed)
                        {
                            // points, the device position name and the normals flag were read when
                            // the dialog opened, not when it closed.
                            Thread thread_cmd_voxelDownsample = new Thread(new ThreadStart(() => VoxelDownsampleThread(points, display_name, dlg.Spacing, pc.DevicePositionName, pc.IsNormalCalculated, pcCurrentFrameInverse)));
                            thread_cmd_voxelDownsample.Start();
                        }
                    };
                    // Owner is set to the main window so the modal dialog belongs to it.
                    dlg.Owner = (Window)this.MainWindowModel.MainWin;
                    dlg.ShowDialog();
                }));

                // Success is set once the UI action returns, whether the user confirmed or
                // cancelled.
                err = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + display_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return err;
        }
        /// <summary>
        /// Downsamples the points with the chosen spacing and the inverted alignment frame, then
        /// adds the result as a new surface cloud under the same device position.
        /// </summary>
        private void VoxelDownsampleThread(List<PointInPointCloud> points, string display_name, float spacing, string devicePositionName, bool isNormalpresent, AlignmentFrame alignmentFrame)
        {
            try
            {
                if (points == null || points.Count < 1)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Input list is null or size is zero: " + display_name);
                    return;
                }

                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                var newList = pointcloud_processing_.VoxelDownsample(points, spacing, alignmentFrame);

                // Naming: "Scan1" becomes "Scan1_downsampled", while "Scan1_downsampled", or any
                // name that contains "downsampled", is reused as it is, so repeated runs do not
                // stack suffixes.
                if (display_name.Contains("downsampled"))
                {
                    AddPointClouds(newList, display_name , false, devicePositionName, "", null, PointCloudType.PointCloudType_Surface, 0.0, 0.1f, true);
                }
                else
                {
                    AddPointClouds(newList, display_name + "_downsampled", false, devicePositionName, "", null, PointCloudType.PointCloudType_Surface, 0.0, 0.1f, true);
                }

                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception e)
            {
                // points is non-null here for the same reason as in
                // ExtractPointFeaturesFromPCThread.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + display_name + ", Size : " + points.Count.ToString());
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
        }
        /// <summary>
        /// Checks that the cloud exists and starts a meshing task; MP_TASK_STARTED means only that
        /// the task was launched.
        /// </summary>
        public MPError.ErrorCode CreateTriangleMeshing(string segment_name, string display_name)
        {
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(display_name))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
                    // A missing cloud here gives MP_PROJECT_NOT_ENOUGH_DATA, unlike the not-exist
                    // code that ExtractPointFeaturesFromPC uses.
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                Task task = new Task(() => CreateTriangleMeshingThread(display_name, display_name));
                task.Start();
                err = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + display_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return err;
        }
        /// <summary>
        /// Builds a triangle mesh from the cloud's position array, computing normals into it first
        /// if the cloud has none. CommandFinished is called straight from this worker thread,
        /// without InvokeUIAction.
        /// </summary>
        private void CreateTriangleMeshingThread(string segment_name, string display_name)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);

                var position = PointCloudContainer.GetData(segment_name).GetPosition();

                // The same position array goes to the normal call and then to UpdateNormalVector,
                // and the mesh is built from it afterwards, so this order is what gives the mesh
                // the normals.
                if (!PointCloudContainer.GetData(segment_name).IsNormalCalculated)
                {
                    pointcloud_processing_.GetPointNormalVector(position, PointCloudContainer.GetData(segment_name).Points.Count, null);
                    PointCloudContainer.GetData(segment_name).UpdateNormalVector(position);
                }

                pointcloud_processing_.CreateTriangleMesh(position, PointCloudContainer.GetData(segment_name).Points.Count, display_name);

                MeasureProCommandManager.CommandFinished("Create Triangle Mesh", new List<object>() { segment_name, display_name }.ToArray(), true);

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + display_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Triangle Mesh", new List<object>() { segment_name, display_name }.ToArray(), false);
            }

            // Placed after the try and catch, the animation is hidden on both the success and the
            // failure path.
            LoadingAnimationModel.Instance.HideAnimation();
        }
        /// <summary>
        /// The interactive variant: it reads the points, shows the outlier settings dialog on the
        /// UI thread, and starts the filtering task only when the dialog is confirmed.
        /// </summary>
        public MPError.ErrorCode RemovePointCloudOutlier(string nodeInternalName, string nodeDisplayName)
        {
            List<PointInPointCloud> points;
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The points are read before the dialog opens, outside the UI action, so a missing
                // cloud fails here without showing the dialog.
                points = PointCloudContainer.GetData(nodeDisplayName).GetAllData();

                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    var dlg = new PointCloudOutlierRemovalSetting();
                    dlg.Closed += (sender, e) =>
                    {
                        if (dlg.Confirmed)
                        {
                            // The method, the neighbour count and the std-or-radius value are read
                            // from the dialog after it has closed.
                            Task task = new Task(() => RemovePointCloudOutlierThread(points, nodeDisplayName, dlg.FilterMethod, dlg.NeighborSize, dlg.StdOrRadius));
                            task.Start();
                        }
                    };
                    dlg.Owner = (Window)this.MainWindowModel.MainWin;
                    dlg.ShowDialog();
                }));

                // Success is returned whether the dialog was confirmed or cancelled.
                err = MPError.ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + nodeDisplayName);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return err;
        }
        /// <summary>
        /// The variant without a dialog, for callers that pass the filter values directly; it
        /// returns MP_TASK_STARTED once the task is launched.
        /// </summary>
        public MPError.ErrorCode RemovePointCloudOutlier(string nodeDisplayName, OutlierRemovalMethod dlgFilterMethod, int filterNeighborSize, float filterStdOrRadius)
        {
            List<PointInPointCloud> points;
            MPError.ErrorCode err = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                points = new List<PointInPointCloud>();
                // The inner try separates a failed lookup of the cloud, reported as
                // MP_INPUTS_INVALID_PARAMETER, from other failures.
                try
                {
                    points = PointCloudContainer.GetData(nodeDisplayName).GetAllData();
                }
                catch (Exception e)
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                Task task = new Task(() => RemovePointCloudOutlierThread(points, nodeDisplayName, dlgFilterMethod, filterNeighborSize, filterStdOrRadius));
                task.Start();
                err = MPError.ErrorCode.MP_TASK_STARTED;

            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + nodeDisplayName);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return err;
        }
        /// <summary>
        /// Filters the points, adds the result as a new cloud that inherits the source cloud's
        /// instrument name, stores the new cloud's name for scripts and reports completion.
        /// </summary>
        private void RemovePointCloudOutlierThread(List<PointInPointCloud> points, string nodeDisplayName, OutlierRemovalMethod dlgFilterMethod, int filterNeighborSize, float filterStdOrRadius)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // Extract Points from PC
                var newList = pointcloud_processing_.RemovePointCloudOutlier(points, (int)dlgFilterMethod, filterNeighborSize, filterStdOrRadius);
                // Add new points to the new point PC
                string action_name_for_script = "";
                // The instrument name stays empty when the source cloud can no longer be found by
                // name.
                var instrumentName = string.Empty;
                if (GetPointCloud(nodeDisplayName) != null)
                {
                    instrumentName = GetPointCloud(nodeDisplayName).InstrumentName;
                }
                // Naming follows the downsample rule: "Scan1" becomes "Scan1_filtered", and any
                // name that already contains "filtered" is reused.
                if (nodeDisplayName.Contains("filtered"))
                {
                    action_name_for_script = AddPointClouds(newList, nodeDisplayName, false, instrumentName: instrumentName);
                }
                else
                {
                    action_name_for_script = AddPointClouds(newList, nodeDisplayName + "_filtered", false, instrumentName: instrumentName);
                }

                // The name returned by AddPointClouds is stored under the script variable
                // "Pointcloud", so later script steps can refer to the filtered cloud.
                this.MainWindowModel.ScriptHandle.StoreVariable("Pointcloud", action_name_for_script);

                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Remove Outliers", true);
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + nodeDisplayName);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // On failure the command is reported as not successful, and the hide after the
                // catch still runs.
                MeasureProCommandManager.CommandFinished("Remove Outliers", false);
            }
            // This hide runs on both paths, so on success the animation is hidden twice.
            LoadingAnimationModel.Instance.HideAnimation();
        }
        /// <summary>
        /// Chooses the coloring for one cloud: an active heat-map filter is reapplied, otherwise
        /// the true-color setting decides between the cloud's own colors and a plain heat-map
        /// reset.
        /// </summary>
        public void RecolorPointCloud(string pc_name)
        {
            try
            {
                var pc = PointCloudContainer.GetData(pc_name);
                if (pc.HeatMapFilter != API.Globals.FilterDataType.None)
                {
                    // The heat map is reapplied with the cloud's own maximum and minimum for its
                    // active filter and the shared current_values_for_filtering.
                    VisualizeUtilities.SetResetHeatMap(pc_name, true, current_values_for_filtering, pc.GetMaxValue(pc.HeatMapFilter), pc.GetMinValue(pc.HeatMapFilter), FilterDataType.None);
                }
                else
                {
                    // With true color on, the cloud's points are drawn with their own colors and
                    // DisplayColor.
                    if(MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings)
                        VisualizeUtilities.EnablePointCloudColor(pc_name, pc.Points, pc.DisplayColor);
                    else
                        VisualizeUtilities.SetResetHeatMap(pc_name, false);
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + pc_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);

            }

        }
        /// <summary>
        /// Flat-list variant: both out lists are created before the try, so the caller always gets
        /// non-null lists, and a missing cloud adds nothing.
        /// </summary>
        public void GetPointsInPointCloudsForBundle(string refName, string correspName, out List<Point3D> referencePoints, out List<Point3D> correspondingPoints)
        {
            referencePoints = new List<Point3D>();
            correspondingPoints = new List<Point3D>();

            try
            {
                referencePoints.AddRange(GetAllPointsInPointClouds(refName));
                correspondingPoints.AddRange(GetAllPointsInPointClouds(correspName));
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Dictionary variant: each cloud's points are filed under its own name in a separate
        /// dictionary, so passing the same name twice does not clash.
        /// </summary>
        public void GetPointsInPointCloudsForBundle(string refName, string correspName, out Dictionary<string, List<Point3D>> referencePoints, out Dictionary<string, List<Point3D>> correspondingPoints)
        {
            referencePoints = new Dictionary<string, List<Point3D>>();
            correspondingPoints = new Dictionary<string, List<Point3D>>();

            try
            {

                // Dictionary.Add throws on a null key; the catch logs it, and that dictionary,
                // along with any entry not yet added, stays empty.
                referencePoints.Add(refName, GetAllPointsInPointClouds(refName));
                correspondingPoints.Add(correspName, GetAllPointsInPointClouds(correspName));
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

        }
        /// <summary>
        /// Copies a cloud's coordinates into a new Point3D list; a missing container or cloud, or a
        /// failure, gives an empty or partial list rather than null.
        /// </summary>
        public List<Point3D> GetAllPointsInPointClouds(string name)
        {
            List<Point3D> referencePoints = new List<Point3D>();
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(name))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("Point clouds is empty or " + name + " not found.");
                    return referencePoints;
                }

                if (string.IsNullOrEmpty(name))
                {
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Warn("No items found " + name);
                    return referencePoints;
                }

                var points = PointCloudContainer.GetData(name).GetAllData();
                for (int i = 0; i < points.Count; i++)
                {
                    // Only X, Y and Z are copied; normals and other per-point data are not carried
                    // over.
                    referencePoints.Add(new Point3D(points[i].CoordinatePoint.X, points[i].CoordinatePoint.Y, points[i].CoordinatePoint.Z));
                }
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return referencePoints;
        }
        /// <summary>
        /// Passes the name and the unset flag on to VisualizeUtilities.UnsetHideShow and logs any
        /// exception with the name.
        /// </summary>
        public void UnsetHoopsVertexColor(string internal_name, bool unset = false)
        {
            try
            {
                VisualizeUtilities.UnsetHideShow(internal_name, unset);
            }
            catch (Exception e)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion
    }
}
