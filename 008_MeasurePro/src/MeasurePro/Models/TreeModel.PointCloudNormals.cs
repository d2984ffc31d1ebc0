/*
 * Sends a stored point cloud segment to the native point cloud processor in bounded batches, runs
 * processing there, and reads the results back into the segment. Both methods use the
 * pointcloud_processing_ field in the same order: InitiateDataForPCProcess with the first batch,
 * AppendPointClouds for the rest, ProcessData, GetSizes, the result getters, then
 * ReleaseResources. CalculateNormalsTh recomputes only normals, asks the user first when normals
 * already exist, and can refresh the display and start a background save.
 * CalculateNormalsFinishScan uses settings and the source instrument to decide whether boundary,
 * grid and mesh results are also computed, and hands boundary points back through its out
 * parameter. Both wrap their work in the loading animation.
 */
using API.Globals;
using MPUtilitiesCPPProjSettings = MeasurePro.Wrappers.MPUtilitiesCPPProjSettings;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using MeasurePro.Wrappers.PointCloudProcessor;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using static API.Globals.Constants;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Point Clouds

        /// <summary>
        /// Recomputes normals for the named segment and reports completion to the command manager.
        /// update_hoops controls both the visual refresh and the IsNormalShownInViz flag.
        /// update_pc_save starts a background task that appends the segment to its saved file. If
        /// the user declines the recalculation prompt, no processing is done, but CommandFinished
        /// is still called with true.
        /// </summary>
        private ErrorCode CalculateNormalsTh(string segmentName, bool update_hoops, bool update_pc_save)
        {
            ErrorCode return_value = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Starts as true, so a segment without normals is processed without a prompt. Only
                // an existing result triggers the Yes/No question, and any answer other than Yes
                // skips all the processing below.
                bool recalculate_normals = true;
                if (PointCloudContainer.GetData(segmentName).IsNormalCalculated)
                {
                    recalculate_normals = MeasureProUtilities.DisplayMessageBox(MethodInfo.GetCurrentMethod().Name, Properties.Resources.PopUpDoYouWantToCalculateNormalsAgain, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, false, "CalculateNormalsTh", true) == MessageBoxResult.Yes;
                }

                // Shown after the prompt, so the animation does not cover the dialog. It is shown
                // even when recalculation is declined. No return statement sits inside the outer
                // try, so the HideAnimation call at the end closes it on both the success path and
                // the failure path.
                LoadingAnimationModel.Instance.ShowAnimation();

                if (recalculate_normals)
                {
                    Stopwatch stopwatch = Stopwatch.StartNew();
                    List<PointInPointCloud> actual_pointcloud = PointCloudContainer.GetData(segmentName).Points;
                    List<Point3> pointcloud = new List<Point3>(actual_pointcloud.Count);
                    List<Wrappers.Vector3> direction_vectors = new List<Wrappers.Vector3>();

                    DevicePosition device_position = DevicePositionsContainer.GetData(PointCloudContainer.GetData(segmentName).DevicePositionName);
                    // The inverse of the segment's alignment frame is built on a Copy() of the
                    // frame rather than on the frame held by the device position. It moves
                    // coordinates out of the aligned frame before they go to the processor. The
                    // forward frame is used later in UpdateNormalVector.
                    AlignmentFrame alignment_frame_inverse = device_position.GetFrame(PointCloudContainer.GetData(segmentName).AlignmentFrameName).Copy().Inverse();
                    // There are three ways to build the coordinate list. A cloud in the laser
                    // tracker frame is converted point by point, first into the inverted alignment
                    // frame and then through InversePoint for the segment's instrument. Otherwise
                    // the segment's own helpers produce the positions, plus direction vectors when
                    // available. Only the middle branch fills direction_vectors; the other two
                    // leave it empty.
                    if (this.PointCloudContainer.GetData(segmentName).InLaserTrackerFrame)
                    {
                        if (actual_pointcloud != null)
                        {
                            for (int i = 0; i < actual_pointcloud.Count; i++)
                            {
                                // ConvertToFrame works on a Copy() of each CoordinatePoint, not on
                                // the point stored in the segment.
                                API.Globals.Point3D temp = actual_pointcloud[i].CoordinatePoint.Copy();
                                temp.ConvertToFrame(alignment_frame_inverse);
                                var temp_point = temp;
                                API.Globals.Point3D point3d;
                                MeasureProUtilities.InversePoint(new API.Globals.Point3D(temp_point.X, temp_point.Y, temp_point.Z), out point3d, this.PointCloudContainer.GetData(segmentName).InstrumentName);
                                pointcloud.Add(new Point3(point3d.X, point3d.Y, point3d.Z));
                            }
                        }
                    }
                    else if (PointCloudContainer.GetData(segmentName).IsNormalDirectionVectorsAvailable)
                    {
                        var resulttuple = PointCloudContainer.GetData(segmentName).GetPositionAndDirectionVectorInPoint3List(alignment_frame_inverse);
                        pointcloud = resulttuple.Item1;
                        direction_vectors = resulttuple.Item2;
                    }
                    else
                    {
                        pointcloud = PointCloudContainer.GetData(segmentName).GetPositionInPoint3List(alignment_frame_inverse);
                    }

                    bool calculate_boundary = false;
                    // The batch arithmetic uses the length of the stored Points list, not of
                    // pointcloud. Both lists must have the same length, or the GetRange calls
                    // below go out of bounds.
                    int total_point_count = PointCloudContainer.GetData(segmentName).Points.Count;
                    // The stopwatch is stopped to log how long position extraction took, then
                    // restarted. The later log line therefore covers only processing and
                    // retrieval.
                    stopwatch.Stop();
                    LogError.logger.Debug("GetPosition Took " + stopwatch.ElapsedMilliseconds + "ms, Size: " + total_point_count);
                    stopwatch.Restart();

                    bool calculate_grid = false;
                    bool calculate_mesh = false;

                    // A cloud strictly smaller than MaxArraySizeToMoveBetweenCSharpCPP goes across
                    // in a single call. A cloud of that size or larger is split, so no single
                    // transfer exceeds the limit.
                    if (total_point_count < MaxArraySizeToMoveBetweenCSharpCPP)
                    {
                        pointcloud_processing_.InitiateDataForPCProcess(pointcloud.ToArray(), total_point_count, direction_vectors.ToArray(), direction_vectors.Count, null, 0, new PointCloudProcessingSettings(MPSettings.ScanParameterSettings));
                    }
                    else
                    {
                        int rangeStart = 0;
                        int count = MaxArraySizeToMoveBetweenCSharpCPP;
                        int pointCloudsAppended = count;

                        int direction_vector_count = 0;
                        // Direction vectors are counted only when there is exactly one per point.
                        // In that case the first call declares a count equal to the batch size,
                        // even though the whole direction_vectors array is passed. Otherwise the
                        // count passed is zero.
                        if (direction_vectors.Count > 0 && direction_vectors.Count == total_point_count)
                        {
                            direction_vector_count = MaxArraySizeToMoveBetweenCSharpCPP;
                        }

                        pointcloud_processing_.InitiateDataForPCProcess(pointcloud.GetRange(rangeStart, count).ToArray(), count, direction_vectors.ToArray(), direction_vector_count, null, 0, new PointCloudProcessingSettings(MPSettings.ScanParameterSettings));

                        rangeStart = pointCloudsAppended;

                        System.Console.WriteLine("rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended);

                        // Worked example with a limit of 1000 and 2500 points. The initial call
                        // sent points 0 to 999. The first pass appends 1000 to 1999. The second
                        // pass appends the last 500, pointCloudsAppended reaches 2500, and the
                        // loop breaks. With exactly 1000 points, the loop makes one append of zero
                        // points before breaking.
                        while (true)
                        {
                            try
                            {
                                if ((total_point_count - pointCloudsAppended) > MaxArraySizeToMoveBetweenCSharpCPP)
                                {
                                    count = MaxArraySizeToMoveBetweenCSharpCPP;
                                }
                                else
                                {
                                    count = total_point_count - pointCloudsAppended;
                                }
                                System.Console.WriteLine("rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended);
                                if (direction_vectors.Count > 0 && direction_vectors.Count == total_point_count)
                                {
                                    pointcloud_processing_.AppendPointClouds(pointcloud.GetRange(rangeStart, count).ToArray(), count, direction_vectors.GetRange(rangeStart, count).ToArray(), count, null, 0);
                                }
                                else
                                {
                                    pointcloud_processing_.AppendPointClouds(pointcloud.GetRange(rangeStart, count).ToArray(), count, direction_vectors.ToArray(), 0, null, 0);
                                }

                                pointCloudsAppended = pointCloudsAppended + count;
                                rangeStart = pointCloudsAppended;
                                System.Console.WriteLine("pointCloudsAppended: " + pointCloudsAppended);
                                
                                if (pointCloudsAppended >= total_point_count)
                                {
                                    System.Console.WriteLine("Break: rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended + ", totalPCCount: " + total_point_count);
                                    break;
                                }
                            }
                            catch (Exception ex1)
                            {
                                // A failed append is logged and ends the batching. Processing then
                                // continues with the points already transferred instead of
                                // aborting the method.
                                System.Console.WriteLine("ex: " + ex1.Message + ", rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended + ", totalPCCount: " + total_point_count);
                                LogError.logger.Error("Exception Appending PC Message: " + ex1.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex1.StackTrace);
                                break;
                            }
                        }
                    }

                    LogError.logger.Info("MPUtilitiesCPPProjSettings: " + MPSettings.EngineeringSettings.MPUtilitiesCPPProjSettings.ToString());
                    // Only normals are requested here; the boundary, grid and mesh flags passed to
                    // ProcessData are all false in this method.
                    pointcloud_processing_.ProcessData(true, calculate_boundary, calculate_grid, calculate_mesh, new MPUtilitiesCPPProjSettings(MPSettings.EngineeringSettings.MPUtilitiesCPPProjSettings));
                    LogError.logger.Info("calculateNormals: " + true + ", calculateBoundaryPoints: " + calculate_boundary + ", calculateGrid: " + calculate_grid + " CalculateMesh: " + calculate_mesh);
                    LogError.logger.Info("ProcessPointClouds exited");

                    int boundaryPointSize = 0;
                    int meshVerticesSize = 0;
                    int meshTriangleSize = 0;
                    int gridPointsSize = 0;
                    // GetSizes reports how many results of each kind the processor produced. These
                    // sizes set the lengths of the buffers allocated for the getters that follow.
                    pointcloud_processing_.GetSizes(out boundaryPointSize, out meshVerticesSize, out meshTriangleSize, out gridPointsSize);
                    LogError.logger.Info("boundaryPointSize: " + boundaryPointSize + ", meshVerticesSize: " + meshVerticesSize + ", meshTriangleSize: " + meshTriangleSize + ", gridPointsSize: " + gridPointsSize);
                    if ((boundaryPointSize > 0) && calculate_boundary)
                    {
                        try
                        {
                            Point3[] boundaryPoints = new Point3[boundaryPointSize];
                            pointcloud_processing_.GetBoundaryPoints(boundaryPoints, out boundaryPointSize);
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception During Get And Add Boundary Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }

                    if (calculate_mesh && (meshVerticesSize > 0) && (meshTriangleSize > 0))
                    {
                        try
                        {
                            Point3[] meshVertices = new Point3[meshVerticesSize];
                            int[] meshTriangles = new int[meshTriangleSize];
                            Wrappers.Vector3[] TriangleNormals = new Wrappers.Vector3[meshTriangleSize / 3];
                            pointcloud_processing_.GetMeshData(meshVertices, out meshVerticesSize,
                                meshTriangles, out meshTriangleSize, TriangleNormals);
                            this.AddMeshData(meshVertices, meshTriangles, TriangleNormals,
                                segmentName + "_Mesh", segmentName, device_position.DisplayName, 0.1f);
                        }
                        catch (Exception ex)
                        {
                            LogError.logger.Error("Exception During Get And Add Mesh  Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                    }

                    try
                    {
                        // Normals come back in chunks of at most the transfer limit. GetNormals
                        // receives a buffer but no start index, so the chunks are collected only
                        // by calling it repeatedly in order. With a limit of 1000 and 2500 points,
                        // the requests are 1000, 1000 and 500, and the loop stops when the
                        // returned count of 500 is below the limit. Each buffer is added at its
                        // requested length, whatever count GetNormals returns.
                        int countNormals = total_point_count;
                        List<Point3> listToAssign = new List<Point3>();
                        while (countNormals > 0)
                        {
                            int normalsCount = MaxArraySizeToMoveBetweenCSharpCPP;
                            if (countNormals > MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                countNormals -= MaxArraySizeToMoveBetweenCSharpCPP;
                            }
                            else
                            {
                                normalsCount = countNormals;
                                countNormals = 0;
                            }
                            System.Console.WriteLine("countNormals: " + countNormals + ", normalsCount: " + normalsCount + ", API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP: " + API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP);
                            Point3[] PointsWithNormals = new Point3[normalsCount];
                            pointcloud_processing_.GetNormals(PointsWithNormals, out normalsCount);
                            System.Console.WriteLine("points_with_normals.length: " + PointsWithNormals.Length + ", countNormals: " + normalsCount);
                            listToAssign.AddRange(PointsWithNormals.ToList());
                            if (normalsCount < API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                break;
                            }
                        }
                        
                        // UpdateNormalVector receives the forward alignment frame, on a fresh
                        // Copy(), as the counterpart of the inverse used when the coordinates were
                        // sent.
                        PointCloudContainer.GetData(segmentName).UpdateNormalVector(listToAssign.ToArray(),
                            device_position.GetFrame(PointCloudContainer.GetData(segmentName).AlignmentFrameName).Copy());
                        stopwatch.Stop();
                        LogError.logger.Info("Calculating Normals Took " + stopwatch.ElapsedMilliseconds + "ms, Length: " + listToAssign.Count + ", countNormals: " + countNormals);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Get And Add Grid  Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }

                    if (update_hoops)
                    {
                        VisualizeUtilities.UpdateNormalsToPointClouds(this.PointCloudContainer.GetData(segmentName).Points, segmentName, update_hoops);
                    }
                    // IsNormalShownInViz is set to the value of update_hoops, so a call with
                    // update_hoops false marks the normals as not shown.
                    this.PointCloudContainer.GetData(segmentName).IsNormalShownInViz = update_hoops;

                    if (update_pc_save)
                    {
                        // The save runs as a separate task, registered in ThreadPoolForPointsSave
                        // under its Id. This method does not wait for the file write to finish.
                        Task t1 = new Task(() =>
                        {
                            AppendPointCloudSavedFile(segmentName);
                        });
                        t1.Start();
                        ThreadPoolForPointsSave.Add(t1.Id, t1);
                    }

                    // Released in its own try, so a failure here is logged and does not skip the
                    // CommandFinished notification below.
                    try
                    {
                        pointcloud_processing_.ReleaseResources();
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception Message While Releasing Res: " + ex.Message);
                        LogError.logger.Error("Exception While Releasing Res Stack Trace: " + ex.StackTrace);
                    }
                }

                // The command manager is notified through InvokeUIAction, the UI dispatch helper
                // used on both the success path and the failure path. This call runs whether or
                // not recalculation took place.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    CommandManager.MeasureProCommandManager.CommandFinished("Calculate Normal", new object[] { segmentName, update_hoops }, true);
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segmentName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The failure notification uses the overload without the segment name and
                    // update_hoops arguments.
                    MeasurePro.CommandManager.MeasureProCommandManager.CommandFinished("Calculate Normal", false);
                });
            }

            LoadingAnimationModel.Instance.HideAnimation();

            return return_value;
        }

        /// <summary>
        /// To Calculate Normal and Boundary when use clicks finish scan along with the data from scan
        /// </summary>
        private ErrorCode CalculateNormalsFinishScan(string segmentName, out Point3[] boundaryPoints)
        {
            // boundaryPoints stays null unless boundary calculation is enabled, the processor
            // reports boundary points, and the fetch step is reached.
            boundaryPoints = null;
            ErrorCode return_value = ErrorCode.MP_TASK_FAILED;
            try
            {
                int totalPCCount = PointCloudContainer.GetData(segmentName).Points.Count;
                // An empty segment returns MP_TASK_FAILED before ShowAnimation is called, so no
                // HideAnimation is needed on this early exit.
                if (totalPCCount < 1)
                {
                    return return_value;
                }

                LoadingAnimationModel.Instance.ShowAnimation();

                Stopwatch stopwatch = Stopwatch.StartNew();
                List<Point3> pointcloud = new List<Point3>(totalPCCount);
                List<Wrappers.Vector3> direction_vectors = new List<Wrappers.Vector3>();
                bool calculate_normals = true;

                // Unlike CalculateNormalsTh, positions are taken without an alignment frame
                // argument, and there is no laser tracker frame branch.
                if (this.PointCloudContainer.GetData(segmentName).IsNormalDirectionVectorsAvailable)
                {
                    var resulttuple = this.PointCloudContainer.GetData(segmentName).GetPositionAndDirectionVectorInPoint3List();
                    pointcloud = resulttuple.Item1;
                    direction_vectors = resulttuple.Item2;
                }
                else
                {
                    pointcloud = this.PointCloudContainer.GetData(segmentName).GetPositionInPoint3List();
                }
                DevicePosition device_position = this.DevicePositionsContainer.GetData(this.PointCloudContainer.GetData(segmentName).DevicePositionName);

                bool calculate_boundary = false;
                List<int> point_count_lines = new List<int>();

                // Boundary calculation needs the per-line point counts from the scan. It requires
                // the setting to be on, simulation mode to be off, and more than one entry in
                // PointsLineCounts. The counts are copied into a new list before being passed on
                // as an array.
                if (MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.CalculateBoundary && !MainWindowM.SimulationModeON)
                {
                    if (this.PointCloudContainer.GetData(segmentName).PointsLineCounts.Count > 1)
                    {
                        calculate_boundary = true;
                        point_count_lines = new List<int>(this.PointCloudContainer.GetData(segmentName).PointsLineCounts);
                        LogError.logger.Info("PointsLineCounts for boundary size: " + point_count_lines.Count);

                    }                  
                    else
                    {                       
                        LogError.logger.Info("No pointcountArray found");
                    }                    
                }
                else
                {
                    LogError.logger.Info("Not calculating Boundary");
                }

                bool calculate_grid = false;

                // When CalculateGridForMesh is on, the source instrument decides the flags.
                // TRACKER clouds skip grid, normals and boundary entirely. ISCAN3D and LADAR
                // clouds follow the active instrument's own CalculateGrid setting. Any other
                // source always grids. With the setting off, calculate_grid stays false.
                if (MPSettings.ScanParameterSettings.GridForMeshDataSettings.CalculateGridForMesh)
                {
                    LogError.logger.Info("PointCloudGeneratedInstrument: " + PointCloudContainer.GetData(segmentName).PointCloudGeneratedInstrument);
                    if (PointCloudContainer.GetData(segmentName).PointCloudGeneratedInstrument == PointCloudGeneratedInstrument.TRACKER)
                    {
                        calculate_grid = false;
                        calculate_normals = false;
                        calculate_boundary = false;
                        LogError.logger.Info("Forcing calculating Grid,Normals and Boundary To False for iLT");
                    }
                    else if (PointCloudContainer.GetData(segmentName).PointCloudGeneratedInstrument == PointCloudGeneratedInstrument.ISCAN3D)
                    {
                        // The as cast yields null when the active instrument is not a
                        // LaserTrackerHandle, which leaves calculate_grid false. The LADAR branch
                        // below works the same way.
                        LaserTrackerHandle laserTracker = GetActiveInstrument(InstrumentType.LaserTracker) as LaserTrackerHandle;

                        if (laserTracker != null)
                        {
                            calculate_grid = laserTracker.LaserTrackerViewModel.TrackerSettings.CalculateGrid;
                            LogError.logger.Info("TrackerSettings.CalculateGrid : " + calculate_grid);
                        }
                    }
                    else if (PointCloudContainer.GetData(segmentName).PointCloudGeneratedInstrument == PointCloudGeneratedInstrument.LADAR)
                    {
                        LADARHandle ladar = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;

                        if (ladar != null)
                        {
                            calculate_grid = ladar.LADARViewModel.LADARSettings.CalculateGrid;
                            LogError.logger.Info("LADARSettings.CalculateGrid : " + calculate_grid);
                        }
                    }
                    else
                    {
                        calculate_grid = true;
                    }
                    LogError.logger.Info("calculateGrid : " + calculate_grid);
                }               

                stopwatch.Stop();
                LogError.logger.Debug("GetPosition Took " + stopwatch.ElapsedMilliseconds + "ms, Size: " + totalPCCount);
                stopwatch.Restart();

                #region This section calculates normals by passing pointcloud position and direction vectors to actual piece of code which calculates normals. Here I am passing them in batches
                // Same batching as in CalculateNormalsTh, except that the point line counts travel
                // only with the first call. Every append passes null and zero for them.
                if (totalPCCount < MaxArraySizeToMoveBetweenCSharpCPP)
                {
                    pointcloud_processing_.InitiateDataForPCProcess(pointcloud.ToArray(), totalPCCount,
                        direction_vectors.ToArray(), direction_vectors.Count, point_count_lines.ToArray(), point_count_lines.Count,
                        new PointCloudProcessingSettings(MPSettings.ScanParameterSettings));
                }
                else
                {
                    int rangeStart = 0;
                    int count = MaxArraySizeToMoveBetweenCSharpCPP;
                    int pointCloudsAppended = count;

                    int direction_vector_count = 0;

                    if (direction_vectors.Count > 0 && direction_vectors.Count == totalPCCount)
                    {
                        direction_vector_count = MaxArraySizeToMoveBetweenCSharpCPP; // initially we send the number of points
                    }
                    
                    pointcloud_processing_.InitiateDataForPCProcess(pointcloud.GetRange(rangeStart, count).ToArray(), count,
                        direction_vectors.ToArray(), direction_vector_count, point_count_lines.ToArray(), point_count_lines.Count,
                        new PointCloudProcessingSettings(MPSettings.ScanParameterSettings));

                    rangeStart = pointCloudsAppended;

                    System.Console.WriteLine("rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended);

                    // The loop ends either when all points are appended or at the first exception.
                    // After an exception, ProcessData still runs on the points transferred so far.
                    while (true)
                    {
                        try
                        {
                            if ((totalPCCount - pointCloudsAppended) > MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                count = MaxArraySizeToMoveBetweenCSharpCPP;
                            }
                            else
                            {
                                count = totalPCCount - pointCloudsAppended;
                            }
                            System.Console.WriteLine("rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended);
                            if (direction_vectors.Count > 0 && direction_vectors.Count == totalPCCount)
                            {
                                pointcloud_processing_.AppendPointClouds(pointcloud.GetRange(rangeStart, count).ToArray(), count, direction_vectors.GetRange(rangeStart, count).ToArray(),  count, null, 0); // subsequent one will have the number of points in the direction vector
                            }
                            else
                            {
                                pointcloud_processing_.AppendPointClouds(pointcloud.GetRange(rangeStart, count).ToArray(), count, direction_vectors.ToArray(), 0, null, 0);
                            }

                            pointCloudsAppended = pointCloudsAppended + count;
                            rangeStart = pointCloudsAppended;
                            System.Console.WriteLine("pointCloudsAppended: " + pointCloudsAppended);

                            if (pointCloudsAppended >= totalPCCount)
                            {
                                System.Console.WriteLine("Break: rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended + ", totalPCCount: " + totalPCCount);
                                break;
                            }
                        }
                        catch (Exception ex1)
                        {
                            System.Console.WriteLine("ex: " + ex1.Message + ", rangeStart: " + rangeStart + ", count: " + count + ", pointCloudsAppended: " + pointCloudsAppended + ", totalPCCount: " + totalPCCount);
                            LogError.logger.Error("Exception Appending PC Message: " + ex1.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex1.StackTrace);
                            break;
                        }
                    }
                }
#endregion

                LogError.logger.Info("MPUtilitiesCPPProjSettings: " + MPSettings.EngineeringSettings.MPUtilitiesCPPProjSettings.ToString());
                LogError.logger.Info("calculateNormals: " + calculate_normals + ", calculateBoundaryPoints: " + calculate_boundary + ", calculateGrid: " + calculate_grid + " CalculateMesh: " + MPSettings.ScanParameterSettings.MeshDataSettings.CalculateMesh);
                // The mesh flag comes straight from MeshDataSettings and is independent of the
                // instrument rules above. The other three flags come from the decisions made
                // earlier.
                pointcloud_processing_.ProcessData(calculate_normals, calculate_boundary, calculate_grid, MPSettings.ScanParameterSettings.MeshDataSettings.CalculateMesh, new MPUtilitiesCPPProjSettings(MPSettings.EngineeringSettings.MPUtilitiesCPPProjSettings));
                LogError.logger.Info("ProcessPointClouds exited");
                int boundaryPointSize = 0;
                int meshVerticesSize = 0;
                int meshTriangleSize = 0;
                int gridPointsSize = 0;
                pointcloud_processing_.GetSizes(out boundaryPointSize, out meshVerticesSize, out meshTriangleSize, out gridPointsSize);
                LogError.logger.Info("boundaryPointSize: " + boundaryPointSize + ", meshVerticesSize: " + meshVerticesSize + ", meshTriangleSize: " + meshTriangleSize + ", gridPointsSize: " + gridPointsSize);
                // The boundary setting is checked again together with calculate_boundary and the
                // reported size. The buffer is allocated at boundaryPointSize and filled by
                // GetBoundaryPoints. If that call throws, boundaryPoints keeps the allocated array
                // rather than returning to null.
                if (MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.CalculateBoundary && (boundaryPointSize > 0) && calculate_boundary)
                {
                    try
                    {
                        boundaryPoints = new Point3[boundaryPointSize];
                        pointcloud_processing_.GetBoundaryPoints(boundaryPoints, out boundaryPointSize);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Get And Add Boundary Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                // meshTriangleSize counts indices, three per triangle, so the normal buffer holds
                // one entry per triangle; for example, 300 indices give 100 triangle normals. The
                // result is added as a separate object named after the segment with a _Mesh
                // suffix.
                if (MPSettings.ScanParameterSettings.MeshDataSettings.CalculateMesh && (meshVerticesSize > 0) && (meshTriangleSize > 0))
                {
                    try
                    {
                        Point3[] meshVertices = new Point3[meshVerticesSize];
                        int[] meshTriangles = new int[meshTriangleSize];
                        Wrappers.Vector3[] TriangleNormals = new Wrappers.Vector3[meshTriangleSize / 3];
                        pointcloud_processing_.GetMeshData(meshVertices, out meshVerticesSize,
                            meshTriangles, out meshTriangleSize, TriangleNormals);
                        this.AddMeshData(meshVertices, meshTriangles, TriangleNormals,
                            segmentName + "_Mesh", segmentName, device_position.DisplayName, 0.1f);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Get And Add Mesh  Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }

                #region Grid Points
                // Grid results and normals are handled exclusively. When a grid was produced, the
                // grid points are fetched and passed to UpdatePointClouds, and the else branch is
                // skipped: no normal fetch and no SetIsNormalsCalculated.
                if (calculate_grid && gridPointsSize > 0)
                {
                    try
                    {
                        List<Point3> listToAssign = new List<Point3>();
                        // Each pass requests at most the transfer limit. A full pass subtracts the
                        // limit from gridPointsSize. The remainder pass leaves gridPointsSize
                        // unchanged, so it ends the loop only through the break on a returned
                        // count below the limit. With a limit of 1000 and 2500 grid points, the
                        // requests are 1000, 1000 and 500.
                        while (gridPointsSize > 0)
                        {
                            int normalsCount = MaxArraySizeToMoveBetweenCSharpCPP;
                            if (gridPointsSize >= MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                gridPointsSize -= MaxArraySizeToMoveBetweenCSharpCPP;
                            }
                            else
                            {
                                normalsCount = gridPointsSize;
                            }
                            System.Console.WriteLine("gridPointsSize: " + gridPointsSize + ", gridPCCount: " + normalsCount + ", API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP: " + API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP);
                            Point3[] gridPointCloudsArray = new Point3[normalsCount];
                            pointcloud_processing_.GetGridPoints(gridPointCloudsArray, out normalsCount);
                            System.Console.WriteLine("gridPointCloudsArray.length: " + gridPointCloudsArray.Length + ", gridPCCount: " + normalsCount);
                            listToAssign.AddRange(gridPointCloudsArray.ToList());
                            if (normalsCount < API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                            {
                                break;
                            }
                        }
                        PointCloudContainer.GetData(segmentName).UpdatePointClouds(listToAssign.ToArray(), false);
                        LogError.logger.Info("Updated PC with Grid PCs. Size:" + gridPointsSize);
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Get And Add Grid  Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
                #endregion
                else
                {
                    // This else pairs with the grid if above; the #endregion directive between
                    // them does not affect the pairing. It runs when grid calculation was off or
                    // produced no points.
                    try
                    {
                        // Normal retrieval follows the same chunked pattern as in
                        // CalculateNormalsTh: chunks of at most the limit, no start index, and a
                        // stop once a returned count falls below the limit.
                        if (calculate_normals)
                        {
                            int countNormals = totalPCCount;
                            List<Point3> listToAssign = new List<Point3>();
                            while (countNormals > 0)
                            {
                                int normalsCount = MaxArraySizeToMoveBetweenCSharpCPP;
                                if (countNormals > MaxArraySizeToMoveBetweenCSharpCPP)
                                {
                                    countNormals -= MaxArraySizeToMoveBetweenCSharpCPP;
                                }
                                else
                                {
                                    normalsCount = countNormals;
                                    countNormals = 0;
                                }
                                System.Console.WriteLine("countNormals: " + countNormals + ", normalsCount: " + normalsCount + ", API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP: " + API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP);
                                Point3[] PointsWithNormals = new Point3[normalsCount];
                                pointcloud_processing_.GetNormals(PointsWithNormals, out normalsCount);
                                System.Console.WriteLine("points_with_normals.length: " + PointsWithNormals.Length + ", countNormals: " + normalsCount);
                                listToAssign.AddRange(PointsWithNormals.ToList());
                                if (normalsCount < API.Globals.Constants.MaxArraySizeToMoveBetweenCSharpCPP)
                                {
                                    break;
                                }
                            }
                            // Point positions are unchanged, so only the normals are updated, without converting to the device position frame
                            PointCloudContainer.GetData(segmentName).UpdateNormalVector(listToAssign.ToArray());
                        }
                        // Both flags are set even when calculate_normals is false, as it is for
                        // TRACKER clouds. The segment is then marked as having shown normals
                        // without any being fetched in this call.
                        this.PointCloudContainer.GetData(segmentName).SetIsNormalsCalculated(true);

                        this.PointCloudContainer.GetData(segmentName).IsNormalShownInViz = true;
                    }
                    catch (Exception ex)
                    {
                        LogError.logger.Error("Exception During Updating Normals Message: " + ex.Message);
                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    }
                }
            
                stopwatch.Stop();
                LogError.logger.Info("Calculating Normals for " + segmentName + " Took " + stopwatch.ElapsedMilliseconds + "ms, Size: " + totalPCCount);
                // Success is recorded once processing and retrieval have run. Exceptions in the
                // boundary, mesh, grid and normal steps are only logged inside their own catch
                // blocks and do not change this result.
                return_value = ErrorCode.MP_TASK_SUCCESS;

                try
                {
                    // Released after success is recorded and inside its own try, so a failure here
                    // is logged and the returned value stays MP_TASK_SUCCESS.
                    pointcloud_processing_.ReleaseResources();
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message While Releasing Res: " + ex.Message);
                    LogError.logger.Error("Exception While Releasing Res Stack Trace: " + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                // Any exception thrown before return_value is set leaves MP_TASK_FAILED. Unlike
                // CalculateNormalsTh, this method sends no CommandFinished notification.
                LogError.logger.Error("Exception Input Details: Name: " + segmentName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);                
            }

            // Reached after both success and failure. It closes the animation opened once the
            // segment was found to be non-empty.
            LoadingAnimationModel.Instance.HideAnimation();

            return return_value;
        }
        #endregion Point Clouds

    }
}
