/*
 * Handles the tree model's point-cloud operations that either feed data to the native processor or
 * build new clouds from existing ones. These are: building a mesh for one segment (plus normals
 * when it has none), merging several clouds, mirroring across a plane, duplicating, moving by the
 * offset between two point features, and moving clouds to another device position. For the mesh,
 * points are converted to the segment's frame and sent to pointcloud_processing_ in chunks no
 * larger than Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP; then ProcessData runs, sizes
 * and results are read back, and native resources are released. Mirror and move each have a public
 * entry that shows the loading animation and starts a Task, and a worker that ends with
 * HideAnimation and CommandFinished. Names of results are handed to scripts through
 * MainWindowModel.ScriptHandle.StoreVariable.
 */
using Globals = API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Hoops;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using MeasurePro.Wrappers.PointCloudProcessor;
using Microsoft.Win32;
using Newtonsoft.Json;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.IO.Compression;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Resources;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Documents;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Xml.Linq;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Runs on the calling thread. The UI learns the outcome through CommandFinished("Calculate
        /// Mesh", ...), invoked on the UI thread: true with the segment name when the main body
        /// finishes, false when it throws. update_pc_save only matters when normals were computed
        /// here, because it starts a background rewrite of the saved cloud.
        /// </summary>
        private MPError.ErrorCode CalculateMeshTh(string segmentName, bool update_pc_save)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Normals are requested from the native side only when the segment has none yet.
                // The same flag later decides whether normals are read back and stored.
                bool calculateNormals = !PointCloudContainer.GetData(segmentName).IsNormalCalculated;
                LoadingAnimationModel.Instance.ShowAnimation(false, disableDataTree: false);
                var totalstopwatch = Stopwatch.StartNew();

                // seg is the segment's point list. Its count sets how many points are sent and how
                // many normals are read back.
                var seg = PointCloudContainer.GetData(segmentName).Points;
                var pointcounts = seg.Count;
                var devicePos = DevicePositionsContainer.GetData(PointCloudContainer.GetData(segmentName).DevicePositionName);
                // Points are converted with the inverse of the segment's alignment frame. The
                // normals step later passes the non-inverted frame to UpdateNormalVector.
                var frame = devicePos.GetFrame(PointCloudContainer.GetData(segmentName).AlignmentFrameName).Copy().Inverse();
                
                // pos is pre-sized for the laser-tracker branch; the other branches replace it
                // with lists built by the point cloud. dir_vecs stays empty unless direction
                // vectors are available, and an empty list means no vectors are sent.
                List<Point3> pos = new List<Point3>(seg.Count);
                List<Wrappers.Vector3> dir_vecs = new List<Wrappers.Vector3>();
                if (PointCloudContainer.GetData(segmentName).InLaserTrackerFrame)
                {
                    if (seg != null)
                    {
                        // Laser-tracker clouds: each point is copied, converted by the inverse
                        // frame, then passed through InversePoint for the cloud's instrument. No
                        // direction vectors are collected in this branch.
                        for (var i = 0; i < seg.Count; i++)
                        {
                            var p = seg[i].CoordinatePoint.Copy();
                            p.ConvertToFrame(frame);
                            var t = p;
                            Globals.Point3D truLoc;                            
                            MeasureProUtilities.InversePoint(new Globals.Point3D(t.X,t.Y,t.Z), out truLoc, PointCloudContainer.GetData(segmentName).InstrumentName);
                            pos.Add(new Point3(truLoc.X,truLoc.Y,truLoc.Z));
                        }
                    }
                }
                else if(PointCloudContainer.GetData(segmentName).IsNormalDirectionVectorsAvailable)
                {
                    // Item1 holds the positions and Item2 the matching direction vectors, both
                    // produced with the inverse frame.
                    var positions_and_vectors = PointCloudContainer.GetData(segmentName).GetPositionAndDirectionVectorInPoint3List(frame);
                    pos = positions_and_vectors.Item1;
                    dir_vecs = positions_and_vectors.Item2;
                }
                else
                {
                    pos = PointCloudContainer.GetData(segmentName).GetPositionInPoint3List(frame);
                }

                totalstopwatch.Stop();
                LogError.logger.Debug($"GetPosition Took {totalstopwatch.ElapsedMilliseconds}ms, Size: {pointcounts}");

                // The stopwatch first timed only position extraction. From here it times transfer,
                // native processing and readback together.
                totalstopwatch.Restart();

                bool calculateGrid = false;
                if (MeasureProSetting.MPSettings.ScanParameterSettings.GridForMeshDataSettings.CalculateGridForMesh)
                {
                    calculateGrid = true;
                }

                // A cloud below the transfer limit is sent in one InitiateDataForPCProcess call
                // with all its direction vectors; null and 0 leave the extra array empty. A larger
                // cloud is sent as a first block followed by AppendPointClouds calls.
                if (pointcounts < Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                {
                    pointcloud_processing_.InitiateDataForPCProcess(pos.ToArray(), pointcounts, dir_vecs.ToArray(), dir_vecs.Count, null, 0,
                                        pointcloud_processing_settings: new PointCloudProcessingSettings(MeasureProSetting.MPSettings.ScanParameterSettings));
                }
                else
                {
                    int rangeStart = 0;
                    var rangeEnd = Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP;
                    int pointCloudsAppended = rangeEnd;
                    int num_of_dir = 0;
                    // Direction vectors are sent only when there is exactly one per point, so that
                    // slices of both lists line up. Otherwise the vector count passed is 0.
                    if (dir_vecs.Count > 0 && dir_vecs.Count == pointcounts)
                    {
                        num_of_dir = Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP;
                    }
                    // The first block is exactly the limit in size. The whole vector array is
                    // passed, but only num_of_dir entries are declared.
                    pointcloud_processing_.InitiateDataForPCProcess(pos.GetRange(rangeStart, rangeEnd).ToArray(), rangeEnd, dir_vecs.ToArray(), num_of_dir, null, 0,
                                                                                pointcloud_processing_settings: new PointCloudProcessingSettings(MeasureProSetting.MPSettings.ScanParameterSettings));

                    rangeStart = pointCloudsAppended;

                    Console.WriteLine("rangeStart: " + rangeStart + ", count: " + rangeEnd + ", pointCloudsAppended: " + pointCloudsAppended);
                    // With a limit of 1000 and 2500 points, the first block covers 0–999. The loop
                    // then appends 1000 points starting at 1000 and 500 points starting at 2000,
                    // after which pointCloudsAppended is 2500 and the loop breaks. With exactly
                    // 1000 points, the single pass appends a zero-length range and then breaks.
                    while (true)
                    {
                        try
                        {
                            // Each chunk is either the limit or whatever remains, whichever is
                            // smaller.
                            if (pointcounts - pointCloudsAppended > Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                                rangeEnd = Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP;
                            else
                                rangeEnd = pointcounts - pointCloudsAppended;
                            Console.WriteLine("rangeStart: " + rangeStart + ", count: " + rangeEnd + ", pointCloudsAppended: " + pointCloudsAppended);
                            if (dir_vecs.Count > 0 && dir_vecs.Count == pointcounts)
                            {
                                pointcloud_processing_.AppendPointClouds(pos.GetRange(rangeStart, rangeEnd).ToArray(), rangeEnd, dir_vecs.GetRange(rangeStart, rangeEnd).ToArray(), rangeEnd, null, 0);
                            }
                            else
                            {
                                pointcloud_processing_.AppendPointClouds(pos.GetRange(rangeStart, rangeEnd).ToArray(), rangeEnd, dir_vecs.ToArray(), 0, null, 0);
                            }
                            pointCloudsAppended += rangeEnd;
                            rangeStart = pointCloudsAppended;
                            Console.WriteLine("pointCloudsAppended: " + pointCloudsAppended);
                            if (pointCloudsAppended >= pointcounts)
                            {
                                Console.WriteLine("Break: rangeStart: " + rangeStart + ", count: " + rangeEnd + ", pointCloudsAppended: " + pointCloudsAppended + ", totalPCCount: " + pointcounts);
                                break;
                            }
                        }
                        catch (Exception ex)
                        {
                            // A failed append ends the loop. Points already sent stay on the
                            // native side, and processing continues with them.
                            Console.WriteLine("ex: " + ex.Message + ", rangeStart: " + rangeStart + ", count: " + rangeEnd + ", pointCloudsAppended: " + pointCloudsAppended + ", totalPCCount: " + pointcounts);
                            LogError.logger.Error("Exception Appending PC Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                            break;
                        }
                    }
                }
               

                LogError.logger.Info("calculateNormals: " + calculateNormals + ", calculateboundary: " + false + ", calculateGrid: " + calculateGrid + ", CalculateMesh: " + true);
                LogError.logger.Info("MPUtilitiesCPPProjSettings: " + MeasureProSetting.MPSettings.EngineeringSettings.MPUtilitiesCPPProjSettings.ToString());
                // The ProcessData flags are, in order: normals, boundary (always off here), grid
                // (from the grid-for-mesh setting) and mesh (always on).
                pointcloud_processing_.ProcessData(calculateNormals, false, calculateGrid, true, new MPUtilitiesCPPProjSettings(MeasureProSetting.MPSettings.EngineeringSettings.MPUtilitiesCPPProjSettings));


                int buffer_size_normals = 0, buffer_size_mesh = 0, buffer_size_meshindex = 0, buffer_size_grid = 0;
                // GetSizes reports the buffer lengths so managed arrays can be allocated before
                // results are copied out.
                pointcloud_processing_.GetSizes(out buffer_size_normals, out buffer_size_mesh, out buffer_size_meshindex, out buffer_size_grid);

                LogError.logger.Info("meshVerticesSize: " + buffer_size_mesh + ", meshTriangleSize: " + buffer_size_meshindex + ", gridPointsSize: " + buffer_size_grid);
                // A mesh is added only when both vertices and triangle indices came back. A
                // failure inside this block is logged and does not stop the normals step.
                if (buffer_size_mesh > 0 && buffer_size_meshindex > 0)
                {
                    try
                    {
                        Point3[] meshVertices = new Point3[buffer_size_mesh];
                        int[] meshTriangles = new int[buffer_size_meshindex];
                        // Sized at one entry per three indices, that is, one per triangle: 300
                        // indices give 100 entries.
                        Vector3[] vertexNormals = new Vector3[buffer_size_meshindex / 3];
                        pointcloud_processing_.GetMeshData(meshVertices, out buffer_size_mesh, meshTriangles, out buffer_size_meshindex, vertexNormals);
                        // The mesh is named after the segment with "_Mesh" appended, and is tied
                        // to the segment and to the device position's display name.
                        AddMeshData(meshVertices, meshTriangles, vertexNormals, segmentName + "_Mesh", segmentName, devicePos.DisplayName);

                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Get And Add Mesh  Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                if (calculateNormals)
                {
                    try
                    {
                        // Normals are read in blocks of at most the transfer limit. With a limit
                        // of 1000 and 2500 points, countNormals goes to 1500, then 500, and the
                        // third pass requests 500; a returned count below the limit ends the loop.
                        // With exactly 1000 points, countNormals reaches 0 after the first full
                        // block and the while condition ends the loop.
                        int countNormals = pointcounts;
                       
                        List<Point3> normals_with_points = new List<Point3>();
                        while (countNormals > 0)
                        {
                            int normalsCount = Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP;
                            if (countNormals >= Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                countNormals = countNormals - Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP;
                            }
                            else
                            {
                                normalsCount = countNormals;
                            }
                            Console.WriteLine("countNormals: " + countNormals + ", normalsCount: " + normalsCount + ", API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP: " + Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP);

                            Point3[] points_with_normals = new Point3[normalsCount];
                            // The count returned by GetNormals decides whether to stop. The full
                            // array is appended either way.
                            pointcloud_processing_.GetNormals(points_with_normals, out normalsCount);
                            Console.WriteLine("points_with_normals.length: " + points_with_normals.Length + ", countNormals: " + normalsCount);
                            normals_with_points.AddRange(points_with_normals.ToList());
                            if (normalsCount < Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                break;
                            }
                            
                        }
                        
                        // Normals are stored with the non-inverted alignment frame, the
                        // counterpart of the inverse used when the points were sent.
                        PointCloudContainer.GetData(segmentName).UpdateNormalVector(normals_with_points.ToArray(), devicePos.GetFrame(PointCloudContainer.GetData(segmentName).AlignmentFrameName).Copy());


                        // The display is refreshed and the shown flag is set from
                        // calculateNormals, which is true on this path.
                        VisualizeUtilities.UpdateNormalsToPointClouds(PointCloudContainer.GetData(segmentName).Points, segmentName, calculateNormals);
                        PointCloudContainer.GetData(segmentName).IsNormalShownInViz = calculateNormals;
                        if (update_pc_save)
                        {
                            // The saved file is rewritten on a background Task registered in
                            // ThreadPoolForPointsSave under its Id, so this method does not wait
                            // for the save.
                            var Task_temp = new Task(() =>
                            {
                                AppendPointCloudSavedFile(segmentName);
                            });
                            Task_temp.Start();
                            ThreadPoolForPointsSave.Add(Task_temp.Id, Task_temp);
                        }
                        
                        LogError.logger.Info("Updated Normals while calculating Mesh");
                    }

                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Get And Add Grid  Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                totalstopwatch.Stop();
                LogError.logger.Info($"Calculating mesh Took {totalstopwatch.ElapsedMilliseconds}ms, Size: {pointcounts}");
                try
                {
                    // Native buffers are released once all results have been copied out; a failure
                    // here is only logged. This call sits inside the main try, so it is skipped
                    // when an earlier step throws to the outer catch.
                    pointcloud_processing_.ReleaseResources();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message While Releasing Res: " + ex.Message);
                    LogError.logger.Error("Exception While Releasing Res Stack Trace: " + ex.StackTrace);
                }
                MeasureProUtilities.InvokeUIAction(() => { MeasureProCommandManager.CommandFinished("Calculate Mesh", new object[] { segmentName }, true); });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segmentName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProUtilities.InvokeUIAction(() => { MeasureProCommandManager.CommandFinished("Calculate Mesh", false); });
            }
            // The animation is hidden on both the completed and the failed path.
            LoadingAnimationModel.Instance.HideAnimation();

            return ret;
        }
        /// <summary>
        /// Moves point clouds whose DevicePositionName matches the given device position so they
        /// are listed under it. Wherever such a cloud appears in any device position's POINT_CLOUD
        /// list, it is removed there and added to the given position through
        /// UpdateMeasuredDataInDevicePositions. The cloud's frame is then reconciled with that
        /// position's active frame. Errors are logged, not rethrown.
        /// </summary>
        public void UpdateDevicePositionContainerDataBasedOnPointCloud(string devicePositionName)
        {
            try
            {
                List<string> pathNamesWithDevicePositionName = new List<string>();
                foreach (Globals.APIPointClouds pointCloud in PointCloudContainer.GetAllData())
                {
                    if (pointCloud.DevicePositionName == devicePositionName)
                    {
                        // Display names are collected because device positions list their clouds
                        // by those names.
                        pathNamesWithDevicePositionName.Add(pointCloud.DisplayName);
                    }
                }
                LogError.logger.Info("pathNamesWithDevicePositionName: " + pathNamesWithDevicePositionName.ToString2(","));

                List<string> devicePositioNamesWithPCs = new List<string>();

                foreach (Globals.DevicePosition devicePosition in DevicePositionsContainer.GetAllData())
                {
                    if (devicePosition.ListOfMeasuredDataAssociated.ContainsKey(Globals.MPDataType.POINT_CLOUD))
                    {
                        List<string> PCsInDevicePosition = devicePosition.ListOfMeasuredDataAssociated[Globals.MPDataType.POINT_CLOUD];
                        foreach (string pathName in pathNamesWithDevicePositionName)
                        {
                            // A cloud already listed under the target position is removed and
                            // added back there in the same way.
                            if (PCsInDevicePosition.Contains(pathName))
                            {
                                devicePosition.ListOfMeasuredDataAssociated[Globals.MPDataType.POINT_CLOUD].Remove(pathName);
                                devicePositioNamesWithPCs.Add(pathName);
                                UpdateMeasuredDataInDevicePositions(Globals.DataEditOperations.Add, dataType: Globals.MPDataType.POINT_CLOUD, devicePositionName: devicePositionName, name: pathName);

                                string currentAlignementFrame = PointCloudContainer.GetData(pathName).AlignmentFrameName;
                                // A cloud whose alignment frame has the same display name as the
                                // target position's active frame is moved into that frame. Any
                                // other cloud keeps its points, and its frame name is set to
                                // "Identity".
                                if (PointCloudContainer.GetData(pathName).AlignmentFrameName == GetActiveFrameInDevicePosition(devicePositionName).DisplayName)
                                {

                                    PointCloudContainer.GetData(pathName).UpdatePointCloudsToFrame(GetActiveFrameInDevicePosition(devicePositionName));
                                    LogError.logger.Info("Path updated because active frame in current device position match path alignment frame");
                                }
                                else
                                {
                                    LogError.logger.Info("Path not updated because active frame in current device position doesnt match path alignment frame");
                                    PointCloudContainer.GetData(pathName).AlignmentFrameName = "Identity";
                                }

                            }
                        }
                    }
                }
                LogError.logger.Info("devicePositioNamesWithPCs: " + devicePositioNamesWithPCs.ToString2(","));
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Merges the named clouds into new ones under the shared device position: surface clouds
        /// into "MergedPointCloud" and boundary clouds into "MergedPointCloud-Boundary". The first
        /// cloud supplies the device position, offset, instrument type and instrument name. A later
        /// cloud with a different offset resets the offset to 0.0, while a different device
        /// position aborts with MP_INPUTS_INVALID_PARAMETER.
        /// </summary>
        public MPError.ErrorCode MergePointclouds(List<string> pcNames)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<Globals.APIPointClouds> pointclouds = new List<Globals.APIPointClouds>();
                List<Globals.APIPointClouds> boundaryclouds = new List<Globals.APIPointClouds>();
                string DvPName = string.Empty;
                double offset = 0.0;
                Globals.InstrumentType instrument_type = Globals.InstrumentType.None;
                int count = 0;
                string devName = string.Empty;
                foreach (string pcName in pcNames)
                {
                    Globals.APIPointClouds pc = GetPointCloud(pcName);
                    if (pc != null)
                    {
                        // Missing normals are computed first, synchronously, and the updated cloud
                        // is saved. Their display is updated only when normal line display is
                        // enabled in settings.
                        if (!pc.IsNormalCalculated)
                        {
                            bool dirflag = false;
                            if (MeasureProSetting.MPSettings.VisualizeSettings.NormalLinesDisplaySettings != 0)
                            {
                                dirflag = true;
                            }
                            CalculateNormal(pc.DisplayName, update_hoops: dirflag, calculate_in_separate_thread: false, update_pc_save: true);
                        }
                        // count advances for every name, found or not, so it tracks position in
                        // pcNames rather than the number of clouds found. If the first name is
                        // missing, the next cloud is compared with an empty device position name.
                        if (count == 0)
                        {
                            DvPName = pc.DevicePositionName;
                            offset = pc.PointCloudDetails.Offset;
                            instrument_type = pc.InstrumentType;
                            devName = pc.InstrumentName;
                        }
                        else
                        {
                            if (offset != pc.PointCloudDetails.Offset)
                                offset = 0.0;
                            if (instrument_type != pc.InstrumentType)
                                instrument_type = Globals.InstrumentType.None;
                            if (DvPName != pc.DevicePositionName)
                            {
                                ret = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                                // Breaking before count++ keeps count below pcNames.Count, and
                                // that is how the merge below is skipped. For example, with three
                                // names and a mismatch at the third, count stops at 2.
                                break;
                            }
                        }
                        if (pc.pointCloudType == Globals.PointCloudType.PointCloudType_Surface)
                            pointclouds.Add(pc);
                        if (pc.pointCloudType == Globals.PointCloudType.PointCloudType_Boundary)
                            boundaryclouds.Add(pc);
                    }
                    count++;
                }

                // The merge runs only when every name was visited without a device-position
                // mismatch.
                if (count == pcNames.Count())
                {
                    LoadingAnimationModel.Instance.ShowAnimation(false, disableDataTree: false);
                    string uniqueKey = string.Empty;
                    if(pointclouds.Count>0)
                    {
                        // Each point is wrapped in a new PointInPointCloud built from the source
                        // point, following the order of pcNames.
                        List<Globals.PointInPointCloud> pointCloud = new List<Globals.PointInPointCloud>();
                        foreach (Globals.APIPointClouds pointsScan in pointclouds)
                            foreach (Globals.PointInPointCloud pp in pointsScan.Points)
                                pointCloud.Add(new Globals.PointInPointCloud(pp));
                        if (pointCloud.Count > 0)
                        {
                            // AddPointClouds returns the key under which the merged cloud was
                            // added, and that key is published to scripts as PointcloudName.
                            uniqueKey = AddPointClouds(pointCloud, "MergedPointCloud", true, DvPName, devName, offset: offset);
                            MainWindowModel.ScriptHandle.StoreVariable("PointcloudName", uniqueKey);
                        }
                        else
                        {
                            ret = MPError.ErrorCode.MP_TASK_FAILED;
                        }
                    }
                    if (boundaryclouds.Count > 0)
                    {
                        List<Globals.PointInPointCloud> boundPointCloud = new List<Globals.PointInPointCloud>();
                        foreach (Globals.APIPointClouds pointsScan in boundaryclouds)
                            foreach (Globals.PointInPointCloud pp in pointsScan.Points)
                                boundPointCloud.Add(new Globals.PointInPointCloud(pp));
                        if (boundPointCloud.Count > 0)
                        {
                            string uniqueBoundaryKey = AddPointClouds(boundPointCloud, "MergedPointCloud-Boundary", true, DvPName, devName, offset: offset, pctype: Globals.PointCloudType.PointCloudType_Boundary);
                            // The boundary cloud is linked to the merged surface cloud only when
                            // one was created. The script variable ends up holding the boundary
                            // key.
                            if(uniqueKey != string.Empty)
                            {
                                TreeViewModel.CombineSurfaceAndBoundaryPointClouds(uniqueKey, uniqueBoundaryKey);
                            }
                            
                            MainWindowModel.ScriptHandle.StoreVariable("PointcloudName", uniqueBoundaryKey);
                        }
                        else
                        {
                            ret = MPError.ErrorCode.MP_TASK_FAILED;
                        }
                    }
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            return ret;
        }
        /// <summary>
        /// Entry point for mirroring. With no plane name, a dialog on the UI thread asks for a
        /// plane and whether to create new clouds, and the chosen plane is checked for existence;
        /// with a plane name, both steps are skipped. The work runs in MirrorPointCloudsTh on a new
        /// Task and MP_TASK_STARTED is returned, and that worker reports completion.
        /// </summary>
        public MPError.ErrorCode MirrorPointClouds(List<string> segment_names, string planeName = "", bool CreateANewOneOrUpdateThis = true)
        {
            MPError.ErrorCode retcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (string.IsNullOrEmpty(planeName))
                {
                    DataSelection dataSelection = null;

                    bool planeSelected = false;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        dataSelection = new DataSelection();
                        dataSelection.Title = Properties.Resources.DialogueTitleSelectPlaneForMirroringPointClouds;
                        dataSelection.AddComboBox(TreeViewModel.GetAllFeatureNames(Globals.FeatureType.Plane));
                        dataSelection.AddCheckBoxIfNeeded(Properties.Resources.DialogueCreateANewPointCloud);
                        dataSelection.ShowDialog();
                        // Cancelling, or confirming with nothing selected, shows a message and
                        // leaves planeSelected false. Nothing is started and MP_TASK_FAILED is
                        // returned.
                        if (dataSelection.DialogResult.GetValueOrDefault() && dataSelection.selectedData.Count > 0)
                        {
                            planeName = dataSelection.selectedData[0];
                            CreateANewOneOrUpdateThis = dataSelection.CheckBoxChecked;
                            planeSelected = true;
                        }
                        else
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                                    Properties.Resources.PopUpPleaseSelectAPlaneAndTryAgain,
                                                                    MeasurePro.Properties.Resources.PopUpMeasureProHandle,
                                                                    MessageBoxButton.OK, MessageBoxImage.Hand, false, "MirrorPointClouds", true);
                    });

                    if (planeSelected)
                    {
                        // The chosen name is looked up in FeatureContainer before the worker
                        // starts. If it is absent, a message names it and nothing starts.
                        if (!FeatureContainer.IsDataPresent(planeName))
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                                    Properties.Resources.PopUpCouldNotFindPlane + planeName + ". " + Properties.Resources.PopUpPleaseMakeSurePlaneIsNotDeletedOrRenamed,
                                                                    MeasurePro.Properties.Resources.PopUpMeasureProHandle,
                                                                    MessageBoxButton.OK, MessageBoxImage.Hand, false, "MirrorPointClouds", true);
                        }
                        else
                        {
                            LoadingAnimationModel.Instance.ShowAnimation(false , disableDataTree: false);
                            Task task = new Task(() =>
                            {
                                MirrorPointCloudsTh(segment_names, planeName, CreateANewOneOrUpdateThis);
                            });
                            task.Start();
                            retcode = MPError.ErrorCode.MP_TASK_STARTED;
                        }
                    }

                }
                else
                {
                    // A supplied plane name goes straight to the worker, without the existence
                    // check applied to dialog choices.
                    LoadingAnimationModel.Instance.ShowAnimation(false, disableDataTree: false);
                    Task task = new Task(() =>
                    {
                        MirrorPointCloudsTh(segment_names, planeName, CreateANewOneOrUpdateThis);
                    });
                    task.Start();
                    retcode = MPError.ErrorCode.MP_TASK_STARTED;
                }
                
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Mirror Pointclouds", false);

            }

            return retcode;
        }
        /// <summary>
        /// Mirrors each named cloud across the plane, either into a new cloud named
        /// "&lt;segment&gt;-Mirrored" or in place. Missing segments are skipped with a warning.
        /// After the loop the animation is hidden and the command is reported finished with true,
        /// including when the catch ran.
        /// </summary>
        public void MirrorPointCloudsTh(List<string> segment_names, string planeName, bool CreateANewOneOrUpdateThis = true)
        {
            try
            {
                LogError.logger.Info("Mirroring PointClouds " + segment_names.ToString2(",") + " Along Plane: " + planeName + ", CreateANewOneOrUpdateThis: " + CreateANewOneOrUpdateThis);

                foreach (string segmentName in segment_names)
                {
                    if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segmentName))
                    {
                        LogError.logger.Warn("Point clouds is empty or " + segmentName + " not found.");
                        continue;
                    }

                    Globals.APIPointClouds originalPointCloud = PointCloudContainer.GetData(segmentName);

                    // The plane is looked up with an as cast, so a feature that is not a Plane3d
                    // reaches MirrorPointClouds as null.
                    Globals.Plane3d plane = FeatureContainer.GetData(planeName) as Globals.Plane3d;

                    // The flag is passed down too. In the in-place case the returned list is not
                    // used here; the original cloud is redrawn instead.
                    List<Globals.PointInPointCloud> results = originalPointCloud.MirrorPointClouds(CreateANewOneOrUpdateThis, plane);
                    
                    if (CreateANewOneOrUpdateThis)
                    {
                        // The returned points become a new cloud created with originalPointCloud
                        // as its source. Its unique name goes to the "Pointcloud Name" script
                        // variable, which is spelled differently from the "PointcloudName" used by
                        // merging.
                        string uniqueName = AddPointCloudsFromAnother(results, segmentName + "-Mirrored", originalPointCloud);
                        //added this for clarity while making it a script.
                        MainWindowModel.ScriptHandle.StoreVariable("Pointcloud Name", uniqueName);
                        
                    }
                    else
                    {
                        // The in-place result is redrawn with point size 0.1, the same size the
                        // move operation uses.
                        VisualizeUtilities.RereshPointClouds(pointClouds: originalPointCloud, pointSize: 0.1f);
                        MainWindowModel.ScriptHandle.StoreVariable("Pointcloud Name", originalPointCloud.DisplayName);
                       
                    }
                    
                    
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("Mirror Pointclouds", true);
        }
        /// <summary>
        /// Copies a cloud under a new name through AddPointCloudsFromAnother and returns that
        /// call's code. The unique name it produced goes to the "Pointcloud Name" script variable.
        /// A missing source returns MP_TASK_FAILED before anything is stored.
        /// </summary>
        public MPError.ErrorCode CreateDuplicatePointCloud(string displayName, string newPointCloudName)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(displayName))
                {
                    LogError.logger.Warn("Point clouds is empty or " + displayName + " not found.");
                    return ret;
                }
                LogError.logger.Warn("Duplicating PointCloud " + displayName);
                string uniqueName;
                ret = AddPointCloudsFromAnother(displayName, newPointCloudName, out uniqueName);
                //added this for clarity while making it a script.
                MainWindowModel.ScriptHandle.StoreVariable("Pointcloud Name", uniqueName);
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        /// <summary>
        /// Starts MovePointCloudsTh on a new Task and returns MP_TASK_STARTED at once. The
        /// animation shown here is hidden by the worker's finally block.
        /// </summary>
        public MPError.ErrorCode MovePointClouds(string pointCloudName, string referencePoint, string nominalPoint, bool CreateANewOneOrUpdateThis = true)
        {
            MPError.ErrorCode retcode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                LoadingAnimationModel.Instance.ShowAnimation(false, disableDataTree: false);
                Task task = new Task(() =>
                {
                    MovePointCloudsTh(pointCloudName, referencePoint, nominalPoint, CreateANewOneOrUpdateThis);
                });
                task.Start();
                retcode = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Move Pointclouds", false);

            }

            return retcode;
        }
        /// <summary>
        /// Translates a cloud by the difference between two point features, either on a copy named
        /// "&lt;name&gt;-Moved" or in place. Every early return still passes through the finally
        /// block, so the animation is hidden and the command is reported with ret, which stays
        /// false unless a cloud was moved.
        /// </summary>
        public void MovePointCloudsTh(string pointCloudName, string referencePoint, string nominalPoint, bool CreateANewOneOrUpdateThis = true)
        {
            bool ret = false;
            try
            {
                LogError.logger.Info("Move PointClouds " + pointCloudName + " referencePoint: " + referencePoint
                                                         + " measuredPoint: " + nominalPoint
                                                         + ", CreateANewOneOrUpdateThis: " + CreateANewOneOrUpdateThis);

                // Each missing input logs a warning and returns. The order of checks is: cloud,
                // point container, reference point, then nominal point.
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(pointCloudName))
                {
                    LogError.logger.Warn("Point clouds is empty or " + pointCloudName + " not found.");
                    return;
                }

                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn("Point container is empty");
                    return;
                }

                if (!PointFeatureContainer.IsDataPresent(referencePoint))
                {
                    LogError.logger.Warn("Reference Point " + referencePoint + " not found.");
                    return;
                }

                if (!PointFeatureContainer.IsDataPresent(nominalPoint))
                {
                    LogError.logger.Warn("Nominal Point " + nominalPoint + " not found.");
                    return;
                }

                // The translation is the reference centre minus the nominal centre: reference (10,
                // 5, 0) and nominal (8, 5, 1) give (2, 0, -1). A feature that is not a
                // PointFeature becomes null through the as cast, and the resulting exception ends
                // in the catch.
                Globals.Point3D t = (PointFeatureContainer.GetData(referencePoint) as Globals.PointFeature).Center -
                                    (PointFeatureContainer.GetData(nominalPoint) as Globals.PointFeature).Center;
                LogError.logger.Info("delta :" + t.ToString());

                // The translation vector is wrapped in a Frame3d and then an AlignmentFrame, the
                // form that MovePointCloudsToFrame takes.
                Globals.AlignmentFrame f = new Globals.AlignmentFrame(new Globals.Frame3d(t.ToMathVector));

                if (CreateANewOneOrUpdateThis)
                {

                    // The copy is looked up by the unique name returned, not by the requested one.
                    // If it is absent, the returned code f1 is logged and ret stays false.
                    MPError.ErrorCode f1 = AddPointCloudsFromAnother(pointCloudName, pointCloudName + "-Moved", out string uniqueOutName);
                    Globals.APIPointClouds m = PointCloudContainer.GetData(uniqueOutName);
                    if (m != null)
                    {
                        m.MovePointCloudsToFrame(f);
                        //added this for clarity while making it a script.
                        MainWindowModel.ScriptHandle.StoreVariable("Pointcloud Name", uniqueOutName);
                        VisualizeUtilities.RereshPointClouds(pointClouds: m, pointSize: 0.1f);
                        ret = true;
                    }
                    else
                    {
                        LogError.logger.Warn("new pc was not created. Ret: " + f1.ToString());
                    }
                }
                else
                {
                    // In-place move: the original cloud is moved and redrawn, and its own name is
                    // published to scripts.
                    Globals.APIPointClouds m = PointCloudContainer.GetData(pointCloudName);
                    if (m != null)
                    {
                        m.MovePointCloudsToFrame(f);
                        //added this for clarity while making it a script.
                        MainWindowModel.ScriptHandle.StoreVariable("Pointcloud Name", pointCloudName);
                        VisualizeUtilities.RereshPointClouds(pointClouds: m, pointSize: 0.1f);
                        ret = true;
                    }
                    else
                    {
                        LogError.logger.Warn("No PC by name: " + pointCloudName);
                    }
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            finally
            {
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Move Pointclouds", ret);
            }
        }
    }
}
