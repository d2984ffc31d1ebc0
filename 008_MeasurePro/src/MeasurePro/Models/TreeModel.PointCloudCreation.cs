/*
 * Manages point clouds in the project tree model: it creates tree entries, builds point cloud
 * objects, registers them in PointCloudContainer, links them to device positions, draws them,
 * saves them and raises PointCloudAddedEvent. CreatePointCloudWithoutViz is the shared first step;
 * AddPointClouds and AddBoundaryPointClouds call it, then draw the cloud and move it into the
 * active frame of its device position. The copy methods follow the same path but start from an
 * existing cloud. Across all paths the tree node is created first on the UI thread, because the
 * name it returns is the key used in the container, the device position and the save tasks.
 * PointCloudContainer is created lazily, appends are serialized through append_pointcloud_lock_,
 * and background save tasks are kept by Id in ThreadPoolForPointsSave.
 */
using log4net;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Wrappers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows.Threading;
using ErrorCode = MeasurePro.Utilities.ErrorHandle.MPError.ErrorCode;
using Point3 = MeasurePro.Wrappers.Point3;
using Vector3D = API.Globals.Vector3D;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region New Added

        /// <summary>
        /// Creates the tree node and container entry for a new cloud without drawing it. values
        /// goes untyped to the APIPointClouds constructor; callers here pass either a List of
        /// PointInPointCloud or a Point3 array. Returns the tree's internal name, or an empty
        /// string if the tree refused the cloud or an exception was thrown.
        /// </summary>
        public string CreatePointCloudWithoutViz(object values, string Display_name = "", string devicePositionName = "", string instrumentName = "", API.Globals.PointCloudType pctype = API.Globals.PointCloudType.PointCloudType_Surface, bool isnormalpresent = false, double offset = 0, API.Globals.Vector3D directionVector = null, List<int> scannedDataLineCount = null, API.Globals.InstrumentType instrument = API.Globals.InstrumentType.None)
        {
            string internal_name;
            try
            {
                // The container is created on first use, so the first cloud of a project can be
                // stored.
                if (PointCloudContainer == null)    //Segments in project
                {
                    PointCloudContainer = new DataContainer<API.Globals.APIPointClouds>();
                }

                var stopWatch = System.Diagnostics.Stopwatch.StartNew();    // For debugging and performance calculation purpose only
                internal_name = "";
                // The tree node must be created on the UI thread. The name it returns can differ
                // from Display_name, and it becomes the key for every later step.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    internal_name = TreeViewModel.AddPointCloud(Display_name, true, isnormalpresent, pctype);   // Key
                }, true, DispatcherPriority.Normal);

                // An empty name means the tree did not add the node; nothing else is created and
                // the warning below is logged.
                if (!string.IsNullOrEmpty(internal_name))
                {
                    //Adding AlignmentFrames in DevicePositions of project
                    if (string.IsNullOrEmpty(devicePositionName) || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                    {
                        // Without a known device position, the instrument is resolved first,
                        // falling back to the active one, and its active device position is then
                        // used.
                        if (string.IsNullOrEmpty(instrumentName) || !InstrumentsContainer.IsDataPresent(instrumentName))     // Transformation of points should be done using DevicePositionModel
                            instrumentName = GetActiveInstrumentName();

                        devicePositionName = GetActiveDevicePositionName(instrumentName);
                        if (string.IsNullOrEmpty(devicePositionName))
                        {
                            LogError.logger.Warn("devicePositionName is null even after calling GetActiveDevicePositionName");
                            // At this point the tree node exists, but nothing has been stored in
                            // PointCloudContainer under this name.
                            return internal_name;
                        }

                    }



                    API.Globals.APIPointClouds pointCloud = new API.Globals.APIPointClouds(values, internal_name, isnormalpresent)
                    {
                        DevicePositionName = devicePositionName
                    };

                    pointCloud.PointCloudDetails.Offset = offset;
                    pointCloud.InstrumentName = instrumentName;
                    // A missing direction becomes the zero vector, so PointCloudDetails always
                    // holds a vector.
                    if (directionVector == null)
                    {
                        // if null then set the dir to 0,0,0
                        pointCloud.PointCloudDetails.DirectionVector = new API.Globals.Vector3D(0, 0, 0);

                    }
                    else
                    {
                        pointCloud.PointCloudDetails.DirectionVector = directionVector;
                    }

                    // The type and instrument are set on the stored entry, which is read back
                    // through GetData by the same key.
                    PointCloudContainer.Add(internal_name, pointCloud);
                    PointCloudContainer.GetData(internal_name).pointCloudType = pctype;
                    PointCloudContainer.GetData(internal_name).InstrumentType = instrument;

                    TreeViewModel.UpdatePointCloudInstrumentType(internal_name, instrument);

                    // A new list is built, so later changes to the caller's list do not reach the
                    // stored line counts.
                    if (scannedDataLineCount != null)
                    {
                        PointCloudContainer.GetData(internal_name).PointsLineCounts = new List<int>(scannedDataLineCount);
                    }

                    stopWatch.Stop();
                    // The display name is set to the internal key, so lookups by display name and
                    // by key match.
                    pointCloud.DisplayName = internal_name;

                    // Registers the cloud in its device position's measured data.
                    // devicePositionName is either the caller's valid name or the one resolved
                    // above.
                    UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add, API.Globals.MPDataType.POINT_CLOUD, devicePositionName, internal_name);

                    LogError.logger.Debug("Added to DS in " + stopWatch.ElapsedMilliseconds + "ms. Size: " + pointCloud.Points.Count);   // For debugging and performance calculation purpose only
                    API.Globals.PointCloudAddedEventArgs pointCloudAddedEventArgs = new API.Globals.PointCloudAddedEventArgs(internal_name, instrumentName);
                    // The event is raised only after the cloud is stored and linked to its device
                    // position.
                    PointCloudAddedEvent?.Invoke(this, pointCloudAddedEventArgs);


                }
                else
                {
                    LogError.logger.Warn("Tree could not add this Point Cloud: " + Display_name);
                }

                // This is also logged on the failure path, with an empty name.
                LogError.logger.Info("Added new point cloud. Name: " + internal_name);
                return internal_name;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }

        }

        /// <summary>
        /// Appends points to an existing cloud, for example while scanning. With
        /// calulateNormalAndAppend set, CalculateNormalsWhileScan computes normals and appends the
        /// points, and lineCounts is not passed on. Otherwise the points and lineCounts go straight
        /// to the cloud's Append. Returns 0 on success and -1 if anything throws.
        /// </summary>
        public int AppendPointCloud(List<API.Globals.PointInPointCloud> points, string internal_name, bool calulateNormalAndAppend = false, List<int> lineCounts = null)
        {
            try
            {

                Wrappers.Point3[] mypoint;
                if (calulateNormalAndAppend)
                {
                    // Waits up to 1000 ms for the shared mutex that serializes appends. The
                    // finally releases it even when the normal calculation throws.
                    append_pointcloud_lock_.WaitOne(1000);
                    try
                    {
                        CalculateNormalsWhileScan(internal_name, out mypoint, points);
                    }
                    finally
                    {
                        append_pointcloud_lock_.ReleaseMutex();
                    }
                }
                else
                {
                    append_pointcloud_lock_.WaitOne(1000);
                    try
                    {
                        // Plain append with the normal flag false, passing the scan line counts
                        // through to the cloud.
                        PointCloudContainer.GetData(internal_name).Append(points, false, lineCounts);
                    }
                    finally
                    {
                        append_pointcloud_lock_.ReleaseMutex();
                    }
                }


                return 0;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Takes the same two paths as the other overload, but without taking
        /// append_pointcloud_lock_ and without line counts. Returns 0 on success and -1 on
        /// exception.
        /// </summary>
        public int AppendPointCloud(List<API.Globals.PointInPointCloud> values, string internal_name, List<Wrappers.Vector3> directionVector, bool calulateNormalAndAppend = false)
        {
            try
            {
                if (calulateNormalAndAppend)
                {
                    Wrappers.Point3[] array;
                    CalculateNormalsWhileScan(internal_name, out array, values);
                }
                else
                    PointCloudContainer.GetData(internal_name).Append(values, false);

                return 0;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Replaces the cloud's points through its own UpdatePointClouds and returns that call's
        /// result. Returns -1 if the lookup or the update throws.
        /// </summary>
        public int UpdatePointClouds(string internal_name, List<API.Globals.PointInPointCloud> values)
        {
            try
            {
                return PointCloudContainer.GetData(internal_name).UpdatePointClouds(values, false);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Slows the scan-time view refresh as the cloud grows. Example: at 1,500,000 points with
        /// Update_already false, the timer restarts at 500 ms. The 1000 ms and 1500 ms branches run
        /// only when the first one does not, which means with Update_already true, and only at the
        /// exact sizes 2,000,001 and 5,000,001.
        /// </summary>
        public void UpdateRefreshRate(string internal_name)
        {
            try
            {
                if (PointCloudContainer.GetData(internal_name).Size() >= 1000000 && !Update_already)
                {
                    // The running timer is stopped before it is started again with the new
                    // interval.
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    double uirefresh = 500;
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(uirefresh);
                    LogError.logger.Debug("Refresh Rate: " + uirefresh);
                }
                else if (PointCloudContainer.GetData(internal_name).Size() == 2000001)
                {
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    double uirefresh = 1000;
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(uirefresh);
                    LogError.logger.Debug("Refresh Rate: " + uirefresh);
                }
                else if (PointCloudContainer.GetData(internal_name).Size() == 5000001)
                {
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    double uirefresh = 1500;
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(uirefresh);
                    LogError.logger.Debug("Refresh Rate: " + uirefresh);
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Records which instrument generated the cloud. An unknown name or a missing container
        /// only logs a warning and returns.
        /// </summary>
        public void UpdatePointCloudGeneratedInstrument(string internalName, API.Globals.PointCloudGeneratedInstrument pointCloudGeneratedInstrument)
        {
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn("No Point Clouds available");
                    return;
                }
                PointCloudContainer.GetData(internalName).PointCloudGeneratedInstrument = pointCloudGeneratedInstrument;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Full add path: validate the input, detect normals, create the entry, set its alignment
        /// frame, draw it, move it into the active frame, then save. Returns the internal name, or
        /// an empty string for empty input, a failed insert or an exception.
        /// </summary>
        public string AddPointClouds(List<API.Globals.PointInPointCloud> pointArray, string file_name, bool isnormalpresent = false, string devicePositionName = "", string instrumentName = "", Vector3D directionVector = null, API.Globals.PointCloudType pctype = API.Globals.PointCloudType.PointCloudType_Surface, double offset = 0, float pointsize = 0.1f, bool updateTransform = true)
        {
            string segment_name;
            try
            {
                if (pointArray == null || pointArray.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero: " + file_name);
                    return "";
                }

                // The caller's isnormalpresent is ignored; it is recomputed from the first point's
                // normal.
                isnormalpresent = CheckIfPointCloudHasNormals(pointArray);

                segment_name = CreatePointCloudWithoutViz(pointArray, file_name, devicePositionName, instrumentName, pctype, isnormalpresent, offset, directionVector);


                // Looks up the entry that CreatePointCloudWithoutViz just stored under the
                // returned name.
                API.Globals.APIPointClouds pointCloud = PointCloudContainer.GetData(segment_name);
                pointCloud.CheckIfPointCloudHasNormals();
                // The alignment frame is the active frame of the device position that was resolved
                // during creation.
                pointCloud.AlignmentFrameName = GetActiveFrameInDevicePosition(pointCloud.DevicePositionName).DisplayName;
                isnormalpresent = pointCloud.IsNormalCalculated;
                if (string.IsNullOrEmpty(segment_name))
                {
                    LogError.logger.Warn("Point cloud insertion to tree failed and returned no name");
                    return "";
                }

                // The cloud is drawn before any transform, so the graphics segment receives the
                // points as they were passed in.
                VisualizeUtilities.AddPointClouds(pointCloud, false, pointsize);


                // Heat maps and calls with updateTransform false keep their coordinates. Otherwise
                // the stored points are moved into the active frame and the same frame's
                // transposed matrix is applied to the drawn segment.
                if (pctype != API.Globals.PointCloudType.PointCloudType_HeatMap && updateTransform)
                {
                    pointCloud.UpdatePointCloudsToFrame(GetActiveFrameInDevicePosition(pointCloud.DevicePositionName));
                    VisualizeUtilities.ApplyMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, segment_name, GetActiveFrameInDevicePosition(pointCloud.DevicePositionName).GetTransformationMatrixTranspose());
                }

                // The tree is saved first; the point data is written in a background task that is
                // kept by its Id in ThreadPoolForPointsSave.
                SaveTreeDetails("");
                Task task = new Task(() => AppendPointCloudSavedFile(segment_name));
                task.Start();
                this.ThreadPoolForPointsSave.Add(task.Id, task);

                return segment_name;

            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + file_name + "Size : " + pointArray.Count);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }


        }

        /// <summary>
        /// Adds a new cloud that takes its settings from copyFromThis but holds the points in
        /// pointArray, and marks it as mirrored if asked. No frame transform is applied, and the
        /// point size is fixed at 0.1. Returns the new internal name, or an empty string on empty
        /// input, a failed insert or an exception.
        /// </summary>
        public string AddPointCloudsFromAnother(List<API.Globals.PointInPointCloud> pointArray, string segment_name, API.Globals.APIPointClouds copyFromThis, bool isMirrored = false)
        {
            try
            {


                if (pointArray == null || pointArray.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero: ");
                    return "";
                }

                if (PointCloudContainer == null)    //Segments in project
                {
                    PointCloudContainer = new DataContainer<API.Globals.APIPointClouds>();
                }


                var stopWatch = System.Diagnostics.Stopwatch.StartNew();    // For debugging and performance calculation purpose only
                string internal_name = "";
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The normal flag and cloud type of the new tree node come from the source
                    // cloud.
                    internal_name = TreeViewModel.AddPointCloud(segment_name, true, copyFromThis.IsNormalCalculated, copyFromThis.pointCloudType);   // Key
                }, true, DispatcherPriority.Normal);

                API.Globals.APIPointClouds pointCloud = new API.Globals.APIPointClouds(copyFromThis);
                // segment_name is overwritten with the tree's key. From here on it names the new
                // cloud, not the requested name.
                segment_name = pointCloud.DisplayName = internal_name;

                // The points copied from the source are replaced with pointArray; normals are then
                // rechecked on the new points.
                pointCloud.UpdatePointClouds(pointArray, false);
                TreeViewModel.UpdatePointCloudInstrumentType(internal_name, pointCloud.InstrumentType);
                pointCloud.CheckIfPointCloudHasNormals();
                pointCloud.Mirrored = isMirrored;
                UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add, API.Globals.MPDataType.POINT_CLOUD, pointCloud.DevicePositionName, internal_name);


                // An empty tree name stops here, before the cloud is stored, drawn or saved.
                if (string.IsNullOrEmpty(segment_name))
                {
                    LogError.logger.Warn("Point cloud insertion to tree failed and returned no name");
                    return "";
                }

                PointCloudContainer.Add(internal_name, pointCloud);
                VisualizeUtilities.AddPointClouds(pointCloud, false, 0.1f);

                SaveTreeDetails("");
                Task task = new Task(() => AppendPointCloudSavedFile(segment_name));
                task.Start();
                ThreadPoolForPointsSave.Add(task.Id, task);

                stopWatch.Stop();
                LogError.logger.Info("Added New PC: " + segment_name + " in " + stopWatch.ElapsedMilliseconds + "ms. Size: " + pointCloud.Points.Count);   // For debugging and performance calculation purpose only

                API.Globals.PointCloudAddedEventArgs pointCloudAddedEventArgs = new API.Globals.PointCloudAddedEventArgs(internal_name, pointCloud.InstrumentName);
                PointCloudAddedEvent?.Invoke(this, pointCloudAddedEventArgs);

                return segment_name;


            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }


        /// <summary>
        /// Copies a stored cloud by name. The new name defaults to the source display name plus
        /// "-Copy", so "Scan1" becomes "Scan1-Copy" unless the tree changes it. newCopiedPCName
        /// gets the tree's key. Returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION for an unknown
        /// source, MP_THREW_EXCEPTION on exception, otherwise MP_TASK_SUCCESS.
        /// </summary>
        public ErrorCode AddPointCloudsFromAnother(string copiedFromPCName, string newName, out string newCopiedPCName)
        {
            ErrorCode projErrorCode = ErrorCode.MP_TASK_FAILED;
            newCopiedPCName = string.Empty;
            try
            {


                if (PointCloudContainer == null)    //Segments in project
                {
                    PointCloudContainer = new DataContainer<API.Globals.APIPointClouds>();
                }
                if (!PointCloudContainer.IsDataPresent(copiedFromPCName))
                {
                    projErrorCode = ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    LogError.logger.Warn($"PC not found: {copiedFromPCName}");
                    return projErrorCode;
                }


                // A deep clone is used, so building the copy cannot change the stored source.
                API.Globals.APIPointClouds copyFromThis = PointCloudContainer.GetDataDeepClone(copiedFromPCName);
                var stopWatch = System.Diagnostics.Stopwatch.StartNew();    // For debugging and performance calculation purpose only

                string segment_name = "";

                if (String.IsNullOrEmpty(newName))
                {
                    newName = $"{copyFromThis.DisplayName}-Copy";
                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    segment_name = TreeViewModel.AddPointCloud(newName, true, copyFromThis.IsNormalCalculated, copyFromThis.pointCloudType);   // Key
                }, true, DispatcherPriority.Normal);

                API.Globals.APIPointClouds pointCloud = new API.Globals.APIPointClouds(copyFromThis);
                pointCloud.DisplayName = newCopiedPCName = segment_name;
                // Each point is rebuilt with the PointInPointCloud copy constructor. If the clone
                // has no point list, the points are copied from the stored source instead.
                if (copyFromThis.Points != null)
                {
                    pointCloud.Points = new List<API.Globals.PointInPointCloud>();
                    pointCloud.Points = copyFromThis.Points.Select<API.Globals.PointInPointCloud, API.Globals.PointInPointCloud>((API.Globals.PointInPointCloud pt) => new API.Globals.PointInPointCloud(pt)).ToList();
                }
                else
                {
                    pointCloud.Points = new List<API.Globals.PointInPointCloud>();
                    pointCloud.Points = PointCloudContainer.GetData(copiedFromPCName).Points.Select<API.Globals.PointInPointCloud, API.Globals.PointInPointCloud>((API.Globals.PointInPointCloud pt) => new API.Globals.PointInPointCloud(pt)).ToList();
                }


                // The tree node is told the copy's instrument type, which came over from the
                // source.
                TreeViewModel.UpdatePointCloudInstrumentType(segment_name, pointCloud.InstrumentType);

                UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add, API.Globals.MPDataType.POINT_CLOUD, pointCloud.DevicePositionName, segment_name);


                // The copy is stored, drawn and saved the same way as in the overload above; no
                // frame transform is applied.
                PointCloudContainer.Add(segment_name, pointCloud);
                VisualizeUtilities.AddPointClouds(pointCloud, false, 0.1f);

                SaveTreeDetails();
                Task task = new Task(() => AppendPointCloudSavedFile(segment_name));
                task.Start();
                ThreadPoolForPointsSave.Add(task.Id, task);

                stopWatch.Stop();
                LogError.logger.Info("Added New PC: " + segment_name + " in " + stopWatch.ElapsedMilliseconds + "ms. Size: " + pointCloud.Points.Count);   // For debugging and performance calculation purpose only

                API.Globals.PointCloudAddedEventArgs pointCloudAddedEventArgs = new API.Globals.PointCloudAddedEventArgs(segment_name, pointCloud.InstrumentName);
                PointCloudAddedEvent?.Invoke(this, pointCloudAddedEventArgs);
                projErrorCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                projErrorCode = ErrorCode.MP_THREW_EXCEPTION;
            }

            return projErrorCode;

        }

        /// <summary>
        /// Converts points from the given instrument coordinate frame with
        /// ConvertPtsInPCToOrigCoordNew, then adds them through AddPointClouds. The device position
        /// is passed as empty, so creation resolves the active device position of instrumentName.
        /// Returns an empty string on exception.
        /// </summary>
        public string AddPointCloudFromInstrument(List<API.Globals.PointInPointCloud> pointArray, string pcName, API.Globals.CoordinateFrame instrumentCoord, string instrumentName)
        {
            try
            {
                
                List<API.Globals.PointInPointCloud> ptArray = ConvertPtsInPCToOrigCoordNew(pointArray, instrumentCoord);
                return AddPointClouds(ptArray, pcName, false, "", instrumentName: instrumentName, updateTransform: true);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + pcName + "Size : " + pointArray.Count);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }

        }

        /// <summary>
        /// Adds a boundary cloud derived from a parent cloud. It is named from the parent plus
        /// "-Boundary", so "Scan1" becomes "Scan1-Boundary" unless the tree changes it. It is then
        /// drawn, transformed, saved and also sent to the WCF server. Returns the name, or an empty
        /// string on empty input, a failed insert or an exception.
        /// </summary>
        public string AddBoundaryPointClouds(Point3[] pointArray, string parentPCName, string devicePositionName, string instrumentName, API.Globals.PointCloudType pctype = API.Globals.PointCloudType.PointCloudType_Boundary, float pointsize = 0.1f)
        {
            string segment_name;
            try
            {
                if (pointArray == null || pointArray.Length < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero: ");
                    return "";
                }

                // The normal flag is forced to true here, as the inline comment notes; the Point3
                // array is passed to the APIPointClouds constructor untyped.
                segment_name = CreatePointCloudWithoutViz(pointArray, parentPCName + "-Boundary", isnormalpresent: true,
                    devicePositionName: devicePositionName, instrumentName: instrumentName, pctype: pctype);   //isnormalpresent = true   , hardcoded because neccessary for later processing




                API.Globals.APIPointClouds pointCloud = PointCloudContainer.GetData(segment_name);
                pointCloud.CheckIfPointCloudHasNormals();
                pointCloud.AlignmentFrameName = GetActiveFrameInDevicePosition(pointCloud.DevicePositionName).DisplayName;

                
                // A fixed display color is set only when the setting for different cloud colors is
                // off.
                if (!MPSettings.VisualizeSettings.UseDifferentColorForPC)
                {
                    pointCloud.DisplayColor = new API.Globals.PointColor(7, 131, 19, API.Globals.ColorFormat.EightBitImage);
                }

                if (string.IsNullOrEmpty(segment_name))
                {
                    LogError.logger.Warn("Point cloud insertion to tree failed and returned no name");
                    return "";
                }

                VisualizeUtilities.AddPointClouds(pointCloud, false, pointsize);



                // Boundary is the default type, so the cloud is normally moved into the active
                // frame; only a heat map skips this.
                if (pctype != API.Globals.PointCloudType.PointCloudType_HeatMap)
                {
                    pointCloud.UpdatePointCloudsToFrame(GetActiveFrameInDevicePosition(pointCloud.DevicePositionName));
                    VisualizeUtilities.ApplyMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, segment_name, GetActiveFrameInDevicePosition(pointCloud.DevicePositionName).GetTransformationMatrixTranspose());
               }

                SaveTreeDetails("");
                Task task = new Task(() => AppendPointCloudSavedFile(segment_name));
                task.Start();
                this.ThreadPoolForPointsSave.Add(task.Id, task);

                // A second background task sends the stored points to the WCF server. It is not
                // added to ThreadPoolForPointsSave.
                Task wcfTask3 = new Task(() =>
                {

                    this.MainWindowModel.SendPointCloudsToWCFServer(PointCloudContainer.GetData(segment_name).Points,
                        segment_name);
                });
                wcfTask3.Start();

                return segment_name;


            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }

        }

        /// <summary>
        /// Decides from the first point alone: true when the sum I + J + K of its normal is not
        /// zero. Example: (0, 0, 1) gives 1, so true; (1, -1, 0) gives 0, so false. The sum over
        /// all points is only logged. A null or empty list, a null first normal, or an exception
        /// (such as a later point with a null normal inside Sum) all give false.
        /// </summary>
        public bool CheckIfPointCloudHasNormals(List<API.Globals.PointInPointCloud> Points)
        {
            try
            {
                if (Points != null && Points.Count > 0)
                {
                    if (Points[0].NormalVector != null)
                    {
                        double sum = Points.Sum(val =>
                            val.NormalVector.I + val.NormalVector.J + val.NormalVector.K);
                        double sum_test = Points[0].NormalVector.I + Points[0].NormalVector.J +
                                          Points[0].NormalVector.K;

                        LogError.logger.Info("Pointcloud Normal Sum is " + sum + " I: " + Points[0].NormalVector.I +
                                                                           " J: " + Points[0].NormalVector.J + " K: " +
                                                                           Points[0].NormalVector.K);

                        if (sum_test != 0)
                        {
                            return true;
                        }
                        else
                        {
                            return false;
                        }
                    }

                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return false;

        }

        /// <summary>
        /// Restores a cloud loaded from a saved project. It copies the cloud, fills in a missing
        /// instrument name, picks the alignment frame, draws the untransformed points with the
        /// frame applied as a matrix, and stores the copy with its points in that frame. Exceptions
        /// are logged, and nothing is returned.
        /// </summary>
        public void AddPointCloudsFromProject(API.Globals.APIPointClouds pointClouds, string currentProjectDirectoryBeingLoaded = "", float pointsize = 0.1f)
        {
            try
            {
                if (pointClouds == null)
                {
                    LogError.logger.Error(" Pointclouds is null");
                    return;
                }
                bool updatePCDetails = false;
                API.Globals.APIPointClouds pointCloud = new API.Globals.APIPointClouds(pointClouds);
                // The device position is looked up by the name saved with the cloud; the steps
                // below use it without a null check.
                API.Globals.DevicePosition devicePosition = DevicePositionsContainer.GetData(pointCloud.DevicePositionName);
                string associatedFrameName = pointCloud.AlignmentFrameName;
                // Instrument name order: the cloud's own, then the device position's, then the
                // active instrument of the cloud's instrument type.
                if (String.IsNullOrEmpty(pointCloud.InstrumentName))
                {

                    if (String.IsNullOrEmpty(devicePosition.InstrumentName))
                    {
                        pointCloud.InstrumentName = GetActiveInstrumentName(pointCloud.InstrumentType);
                        LogError.logger.Info("Instrument Name And Device Position Associated Instrument Name Were Null. Settings the Instrument Name to Active Instrument" + pointCloud.InstrumentName);
                    }
                    else
                        pointCloud.InstrumentName = devicePosition.InstrumentName;

                    updatePCDetails = true;
                }

                API.Globals.AlignmentFrame alignmentFrame = null;
                // Uses the saved frame if the device position still has it, otherwise its active
                // frame. Both are copied, so the device position's frames are not changed.
                if (devicePosition.GetFrame(associatedFrameName) == null)
                    alignmentFrame = devicePosition.GetActiveFrame().Copy();
                else
                    alignmentFrame = devicePosition.GetFrame(associatedFrameName).Copy();

                // The cloud's frame name is updated to the frame actually chosen, so the matrix
                // lookup below finds it.
                pointCloud.AlignmentFrameName = associatedFrameName = alignmentFrame.DisplayName;

                LogError.logger.Debug("Point Current Frame" + alignmentFrame);

                // The inverse is built from another copy, leaving alignmentFrame unchanged for the
                // forward step.
                API.Globals.AlignmentFrame inverseFrame = alignmentFrame.Copy().Inverse();

                LogError.logger.Debug("Point Current Frame Inverse" + inverseFrame);

                // Saved points are in the frame. They are taken back with the inverse, drawn, and
                // then moved forward again, so the graphics get raw points plus the frame matrix
                // while the stored points stay in the frame.
                pointCloud.UpdatePointCloudsToFrame(inverseFrame);

                VisualizeUtilities.AddPointClouds(pointCloud, false, pointsize);

                pointCloud.UpdatePointCloudsToFrame(alignmentFrame);

                VisualizeUtilities.ApplyMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD, pointCloud.DisplayName, devicePosition.GetFrame(associatedFrameName).GetTransformationMatrixTranspose());
                PointCloudContainer.Add(pointCloud.DisplayName, pointCloud);

                // This only clears the local parameter; the caller's reference is unaffected.
                pointClouds = null;

                // The details file is rewritten only when the instrument name had to be filled in
                // above.
                if (updatePCDetails)
                {

                    UpdatePCDetailsFile(pointCloud.DisplayName, currentProjectDirectoryBeingLoaded);

                }



            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets a cloud's nominal type and saves the cloud details and the tree. Measured adds the
        /// cloud to its device position's measured data; any other type removes it. Returns
        /// MP_PROJECT_NOT_ENOUGH_DATA for an unknown cloud, MP_TASK_SUCCESS on success, and leaves
        /// MP_TASK_FAILED when an exception is thrown.
        /// </summary>
        public ErrorCode SetPointCloudAsNominal(string segment_name, API.Globals.FeatureNominalType featureNominalType)
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (PointCloudContainer != null && PointCloudContainer.IsDataPresent(segment_name))
                {
                    PointCloudContainer.GetData(segment_name).FeatureNominalType = featureNominalType;
                    this.SavePCDetails(segment_name, true);

                    SaveTreeDetails("");
                    string devicePositionName = PointCloudContainer.GetData(segment_name).DevicePositionName;
                    if (featureNominalType == API.Globals.FeatureNominalType.Measured)    //measured points update in project for data in devicePosition
                        UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Add, API.Globals.MPDataType.POINT_CLOUD, devicePositionName, segment_name);
                    else
                        UpdateMeasuredDataInDevicePositions(API.Globals.DataEditOperations.Delete, API.Globals.MPDataType.POINT_CLOUD, devicePositionName, segment_name);

                    errorCode = ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    LogError.logger.Warn("No PointClouds Available or " + segment_name + " not found.");
                    errorCode = ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }


            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name + " , featureNominalType: " + featureNominalType);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return errorCode;
        }


            /// <summary>
            /// Replaces the details view model and opens the details and filtering window on the UI
            /// thread. Returns MP_PROJECT_NOT_ENOUGH_DATA for an unknown cloud, MP_TASK_FAILED on
            /// exception, otherwise MP_TASK_SUCCESS.
            /// </summary>
            public ErrorCode OpenPointCloudDetailsAndFilteringDialog(string internalName, string displayName)
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(internalName))
                {
                    LogError.logger.Warn("No Point Clouds available");
                    return ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                if (this.PCDetailsViewModel != null)
                {
                    this.PCDetailsViewModel = null;
                }

                MeasureProUtilities.InvokeUIAction(
                    () => { 
                        // The view model is built before PCDetailsWindowOpenFunc is called, inside
                        // the same UI action, so the window opens with the new model.
                        this.PCDetailsViewModel = new PointCloudDetailsAndFilteringViewModel(MainWindowModel, internalName,displayName);
                    this.MainWindowModel.PCDetailsWindowOpenFunc(); }, true, DispatcherPriority.Normal);

                errorCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }

        #endregion



    }
}
