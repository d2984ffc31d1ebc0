/*
 * Generates offline LADAR scan paths for sphere, rectangle and slot features, and plays simulated
 * point clouds through the same tree and UI updates a live scan uses. The rectangle and slot
 * generators fill an SDK scan-parameter struct and ask laserRadarDevice for a path. When an I360
 * frame exists, they move the Jog points into the laser tracker frame, insert the path into the
 * tree on the UI thread, and build a synthetic cloud between two of its points. That cloud goes to
 * RunPointCloudCollectionSimulation on a background task, which queues clouds in
 * LDScanningSimulationPoints and uses the SimulatingPointClouds flag so that one caller drains the
 * queue. Hardware data logging and rejection-analysis dumps are also here, each open only in API
 * internal or engineering production mode.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;

using LadarInterfaceCSharpWrapper;
using MeasurePro.DialoguesModels;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Hoops;
using API.Globals;

using static MeasurePro.Utilities.MeasureProUtilities;
using static MeasurePro.Utilities.ErrorHandle.MPError;

using MeasurePro.Simulation;
using P3d = API.Globals.Point3D;
using SVec = API.Globals.SpatialVector3d;
using Vec3 = API.Globals.Vector3D;

namespace MeasurePro.Models
{
    public partial class LADARHandle : MeasurePro.Models.Instruments.Instrument
    {
        /// <summary>
        /// Static, so one event is shared by every LADARHandle instance; it is created unsignaled,
        /// so a WaitOne on it blocks until some code calls Set.
        /// </summary>
        [NonSerialized]
        static ManualResetEvent QvcStepCompleted = new ManualResetEvent(false);
        /// <summary>
        /// Shared across all instances and created unsignaled, like QvcStepCompleted.
        /// </summary>
        [NonSerialized]
        static ManualResetEvent FSBSCallBackReceived = new ManualResetEvent(false);
        /// <summary>
        /// Shared across all instances and created unsignaled, like the two events above.
        /// </summary>
        [NonSerialized]
        static ManualResetEvent ScalebarCaliCompleted = new ManualResetEvent(false);

        /// <summary>
        /// The field: target puts NonSerialized on the auto-property's compiler-generated backing
        /// field; the dictionary is static, so every instance sees the same string-to-count map,
        /// which starts empty.
        /// </summary>
        [field: NonSerialized]
        public static Dictionary<string, int> LDDisplayNameSDKCounter { get; set; } = new Dictionary<string, int> { };

        /// <summary>
        /// Static and shared by all instances; starts at zero.
        /// </summary>
        [field: NonSerialized]
        public static int NumberOfScansActive { get; set; } = 0;

        /// <summary>
        /// Private static counter shared by all instances; starts at zero.
        /// </summary>
        [field: NonSerialized]
        static int DeviceCounterForMultiDevice { get; set; } = 0;

        /// <summary>
        /// A method to generates path as Offline for Sphere Feature.
        /// </summary>
        /// <returns></returns>
        public ErrorCode GeneratePlanarPathOfflineForSphere(Sphere sphereFeature, bool runInAThread, bool is_gimble_fronsight = true)
        {
            // Starts as failure and is set to success only once a path has been generated and
            // inserted.
            ErrorCode result = ErrorCode.MP_TASK_FAILED;

            // Any exception thrown below is logged by the catch block and the method then returns
            // the MP_TASK_FAILED default.
            try
            {                
                // Without a device object nothing is attempted and the method returns failure
                // without logging.
                if (laserRadarDevice != null)
                {
                    ScanParamsSphere scanParameter = new ScanParamsSphere();
                    // The frame conversions below work on this new Point3D object;
                    // ConvertToFrameInverse changes it in place, since its return value is not
                    // used.
                    API.Globals.Point3D center = new API.Globals.Point3D(sphereFeature.GetCenter());
                    // A nominal sphere that was updated from a measured one is converted with the
                    // alignment frame recorded at that update. Every other sphere uses the active
                    // frame of the active device position.
                    if (sphereFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && sphereFeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                    {
                        API.Globals.AlignmentFrame alignmentFrame2 = MainWinM.TreeModel.GetDevicePositionAlignmentFrame(sphereFeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                        center.ConvertToFrameInverse(alignmentFrame2);
                        LogError.logger.Info($"Converted Measured Point {sphereFeature.DisplayName} to this Frame: {alignmentFrame2.DisplayName} . New Center: " + center.ToString());
                    }
                    else
                    {
                        API.Globals.AlignmentFrame alignmentFrame = MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition();
                        center.ConvertToFrameInverse(alignmentFrame);
                        LogError.logger.Info($"Converted Measured Point {sphereFeature.DisplayName} to this Frame: {alignmentFrame.DisplayName} . New Center: " + center.ToString());
                    }
                    API.Globals.Point3D point3DLadar;
                    // InversePoint fills point3DLadar from the frame-converted center; only this
                    // result, not the feature's own center, is sent to the SDK struct.
                    InversePoint(center, out point3DLadar, DisplayName);

                    // Narrows the double coordinates to float for the wrapper type, so a value
                    // such as 1234.56789 is carried as roughly 1234.568.
                    LadarInterfaceCSharpWrapper.Vector3 sphereCenter = new LadarInterfaceCSharpWrapper.Vector3()
                    {
                        x = (float)(point3DLadar).X,
                        y = (float)(point3DLadar).Y,
                        z = (float)(point3DLadar).Z
                    };
                    // The sphere's scan parameters use fixed values for coverage, pitch and
                    // flatness, unlike the rectangle and slot generators, which read spacing and
                    // direction from LADARPathGenerationSettings.
                    scanParameter.sphere_centre = sphereCenter;
                    scanParameter.sphere_radius = (float)sphereFeature.Radius;
                    scanParameter.scan_flat = false;
                    scanParameter.percent_of_radius_to_be_covered = 1.0f;
                    scanParameter.spiral_pitch = 0.1f;
                    ScanPathPoint[] path = new ScanPathPoint[1];
                    GeneratedPath path_generated_set_point;

                    int point_num = -1;

                    if (point_num == 0)
                    {
                        // Stich to master Logic
                        if (I360FrameAvailable())
                        {
                            // Stitching runs only when an I360 frame is available; each Jog point
                            // is moved into the master tracker frame, and points with other
                            // actions keep their coordinates.
                            for (int i = 0; i < path.Length; i++)
                            {                                
                                if(path[i].action == ScanPathAction.Jog) // if its a ScanLine Point path
                                {
                                    // Widens the float coordinates to double; StitchPoint changes
                                    // this object in place and the next three lines read the
                                    // result back.
                                    API.Globals.Point3D point3DMasterLTFrame = new API.Globals.Point3D((double)path[i].position.point.x, (double)path[i].position.point.y, (double)path[i].position.point.z);                                    
                                    MeasurePro.Utilities.MeasureProUtilities.StitchPoint(point3DMasterLTFrame, DisplayName);
                                    // Writing back narrows to float again, so stitched coordinates
                                    // keep about seven significant digits.
                                    path[i].position.point.x = (float)point3DMasterLTFrame.X;
                                    path[i].position.point.y = (float)point3DMasterLTFrame.Y;
                                    path[i].position.point.z = (float)point3DMasterLTFrame.Z;
                                }
                            }
                        }
                        // Stich to master END

                        path_generated_set_point = new GeneratedPath(path.ToArray(), lastestGetPointValue, ActiveDevicePositionName);
                        // The simulation reads its endpoints from this deep clone, so it does not
                        // share objects with the GeneratedPath handed to the tree.
                        GeneratedPath path_generated_set_point_for_offline_scanning = DeepCopyAClass.DeepClone(path_generated_set_point);
                        string insertedPathName = string.Empty;
                        // Tree and script updates go through InvokeUIAction; insertedPathName is
                        // captured by the lambda and set inside it.
                        MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // InsertPath returns the name the tree gave the path, and later
                            // lookups use that name.
                            insertedPathName = MainWinM.TreeModel.InsertPath(path_generated_set_point, InstrumentType.LADAR);
                            if (I360FrameAvailable())
                            {
                                LogError.logger.Info("Converted Generated path to LT Frame.");
                                // Marks the inserted path as already in the laser tracker frame,
                                // matching the stitching done to its Jog points above.
                                MainWinM.TreeModel.GetPath(insertedPathName).InLaserTrackerFrame = true;
                            }
                            // Stores the new path's name in the PathName script variable.
                            MainWinM.ScriptHandle.StoreVariable("PathName", insertedPathName);
                        });

                        // 20000 points, flushed every 50 in RunPointCloudCollectionSimulation,
                        // gives 400 display updates at 50 ms of sleep each.
                        int numberOfSimulatedPoints = 20000;

                        // The synthetic cloud is spanned between the path point at index 1 and the
                        // last path point, and is built against the feature passed in.
                        List<P3d> simulatedPointClouds
                            = LDOfflineSimulationHandle.GenerateRectanglePathPointCloudsWithFeature(new P3d(path_generated_set_point_for_offline_scanning.Paths[1].position.point.x, 
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.y, 
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.z),
                                                                                                  new P3d(path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.z),
                                                                                                  sphereFeature, numberOfSimulatedPoints);
                        // Success is set before the simulation starts, so the return value reports
                        // path insertion, not the outcome of the simulated scan.
                        result = ErrorCode.MP_TASK_SUCCESS;
                        // The task is started and not awaited, so this method returns while points
                        // are still being streamed into the tree.
                        new Task(() =>
                        {
                            RunPointCloudCollectionSimulation(simulatedPointClouds);
                        }).Start();
                    }
                    // The SDK return code is logged whether or not a path was produced.
                    LogError.logger.Info("SDK Returned" + point_num.ToString());
                }
            }
            catch (Exception e)
            {
                // Only the message and stack trace are logged; the exception is not rethrown, so
                // callers see only the returned error code.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Returns MP_TASK_FAILED unless the success branch set MP_TASK_SUCCESS.
            return result;
        }

        /// <summary>
        /// A method to generates path as Offline for Polygon Feature
        /// </summary>
        /// <returns></returns>
        public ErrorCode GeneratePlanarPathOfflineForRectangle(PolygonFeature polygon3D, bool runInAThread, bool is_gimble_fronsight = true)
        {
            // Starts as failure; only a zero SDK return followed by path insertion sets success.
            ErrorCode result = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (laserRadarDevice != null)
                {
                    ScanParamsRectangleCSharp scanParameter = new ScanParamsRectangleCSharp();
                    // Center, length and width come straight from the polygon feature and go into
                    // the SDK struct as floats.
                    API.Globals.Point3D position = polygon3D.GetCenter();
                    double length = polygon3D.Length;
                    double width = polygon3D.Width;
                    scanParameter.centre.x = (float)position.X;
                    scanParameter.centre.y = (float)position.Y;
                    scanParameter.centre.z = (float)position.Z;
                    // lets use a hard code for now which is front face
                    scanParameter.direction_vector.x = 0.0f;
                    // The scan direction vector is fixed at +Z whatever the polygon's own
                    // orientation.
                    scanParameter.direction_vector.y = 0.0f;
                    scanParameter.direction_vector.z = 1.0f;
                    // ensure that rectangle is filled in
                    if (length >= width)
                    {
                        // Swaps so that length is always the larger side: a 200 by 500 polygon
                        // sends length 500 and width 200, and equal sides keep their order.
                        scanParameter.length = (float)length;
                        scanParameter.width = (float)width;
                    }
                    else
                    {
                        scanParameter.length = (float)width;
                        scanParameter.width = (float)length;
                    }
                    // user defined parameters
                    scanParameter.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;
                    // IsVerticalScanning false gives Horizontal lines and true gives Vertical
                    // lines; line_spacing above is the ScanResolution setting.
                    if (LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning == false)
                    {
                        scanParameter.direction = ScanDirection.Horizontal;
                    }
                    else
                    {
                        scanParameter.direction = ScanDirection.Vertical;
                    }
                    // The margin scanned around the feature also comes from the path generation
                    // settings.
                    scanParameter.area_around_feature = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                    ScanPathPoint[] path = null;

                    // The SDK fills path and returns 0 on success; any other value skips insertion
                    // and simulation, leaves the result as failure, and is only logged.
                    int point_num = laserRadarDevice.GeneratePlanarPathOfflineForRectangle(scanParameter, true, out path);

                    if (point_num == 0)
                    {
                        // Stich to master Logic
                        if (I360FrameAvailable())
                        {
                            // The same Jog-only stitching into the master tracker frame as in the
                            // sphere generator, applied before the GeneratedPath is built so that
                            // the tree receives stitched coordinates.
                            for (int i = 0; i < path.Length; i++)
                            {
                                if (path[i].action == ScanPathAction.Jog) // if its a ScanLine Point path
                                {
                                    API.Globals.Point3D point3DMasterLTFrame = new API.Globals.Point3D((double)path[i].position.point.x, (double)path[i].position.point.y, (double)path[i].position.point.z);
                                    MeasurePro.Utilities.MeasureProUtilities.StitchPoint(point3DMasterLTFrame, DisplayName);
                                    path[i].position.point.x = (float)point3DMasterLTFrame.X;
                                    path[i].position.point.y = (float)point3DMasterLTFrame.Y;
                                    path[i].position.point.z = (float)point3DMasterLTFrame.Z;
                                }
                            }
                        }
                        // Stich to master END

                        GeneratedPath path_generated_set_point = new GeneratedPath(path.ToArray(), lastestGetPointValue, ActiveDevicePositionName);
                        // The clone feeds the simulation endpoints below, separate from the object
                        // inserted into the tree.
                        GeneratedPath path_generated_set_point_for_offline_scanning = DeepCopyAClass.DeepClone(path_generated_set_point);
                        string insertedPathName = string.Empty;

                        MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The tree names the path; that name is then used to flag the tracker
                            // frame and is stored for scripts.
                            insertedPathName = MainWinM.TreeModel.InsertPath(path_generated_set_point, InstrumentType.LADAR);
                            if (I360FrameAvailable())
                            {
                                LogError.logger.Info("Converted Generated path to LT Frame.");
                                MainWinM.TreeModel.GetPath(insertedPathName).InLaserTrackerFrame = true;
                            }
                            MainWinM.ScriptHandle.StoreVariable("PathName", insertedPathName);
                        });

                        // With a 50-point flush interval, 20000 points gives 400 visualization
                        // updates.
                        int numberOfSimulatedPoints = 20000; // Currently as this is not connected to actual offline scanning logic held off until DLL is fixed.

                        // The synthetic cloud runs from the second path point to the last, built
                        // against the caller's polygon.
                        List<P3d> simulatedPointClouds
                            = LDOfflineSimulationHandle.GenerateRectanglePathPointCloudsWithFeature(new P3d(path_generated_set_point_for_offline_scanning.Paths[1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.z),
                                                                                                  new P3d(path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.z),
                                                                                                  polygon3D, numberOfSimulatedPoints);
                        // Set before the background simulation starts, so it reflects path
                        // creation only.
                        result = ErrorCode.MP_TASK_SUCCESS;
                        // Started on a new task so the caller is not blocked by the paced point
                        // streaming.
                        new Task(() =>
                        {
                            RunPointCloudCollectionSimulation(simulatedPointClouds);
                        }).Start();
                    }
                    // Logged for both zero and nonzero SDK results.
                    LogError.logger.Info("SDK Returned" + point_num.ToString());
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// A method to generates path as Offline for Polygon Feature
        /// </summary>
        /// <returns></returns>
        public ErrorCode GeneratePlanarPathOfflineForRectangle(LadarInterfaceCSharpWrapper.Vector3[] points, bool runInAThread, bool is_gimble_fronsight = true)
        {
            // Starts as failure; set to success only after the path is inserted.
            ErrorCode result = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (laserRadarDevice != null)
                {
                    ScanParamsRectangleCSharp scanParameter = new ScanParamsRectangleCSharp();
                    // The center is the midpoint of points[0] and points[1]; the array needs at
                    // least two entries, and a shorter one throws an IndexOutOfRangeException that
                    // the catch turns into failure.
                    scanParameter.centre.x = (float)((points[0].x + points[1].x) / 2.0);
                    scanParameter.centre.y = (float)((points[0].y + points[1].y) / 2.0);
                    scanParameter.centre.z = (float)((points[0].z + points[1].z) / 2.0);
                    // lets use a hard code for now which is front face
                    scanParameter.direction_vector.x = 0.0f;
                    scanParameter.direction_vector.y = 0.0f;
                    scanParameter.direction_vector.z = 1.0f;
                    // ensure that rectangle is filled in
                    double x = points[0].x - points[1].x;
                    // For corners (0,0,0) and (3,4,2) the center is (1.5,2,1), the length is 5 and
                    // the width is 2.
                    double y = points[0].y - points[1].y;
                    // Length is the horizontal distance between the two corners in the XY plane,
                    // and ignores their height difference.
                    scanParameter.length = (float)Math.Sqrt(x * x + y * y);
                    // Width is the height difference along Z; Math.Abs on a float returns float,
                    // so no cast is needed here.
                    scanParameter.width = Math.Abs(points[0].z - points[1].z);
                    // user defined parameters
                    scanParameter.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;
                    // Horizontal or vertical line direction follows the IsVerticalScanning
                    // setting.
                    if (LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning == false)
                    {
                        scanParameter.direction = ScanDirection.Horizontal;
                    }
                    else
                    {
                        scanParameter.direction = ScanDirection.Vertical;
                    }
                    ScanPathPoint[] path;

                    // The two-corner rectangle goes through the same SDK rectangle generator as
                    // the polygon overload.
                    int point_num = laserRadarDevice.GeneratePlanarPathOfflineForRectangle(scanParameter, true, out path);

                    // A PolygonFeature is built from the scan center and sizes because the
                    // simulation call needs a feature object; it is created before the SDK result
                    // is checked.
                    PolygonFeature polygon3D = new PolygonFeature();
                    // Fixed vectors orient the constructed polygon, while its length and width are
                    // the float values from scanParameter widened back to double.
                    polygon3D.UpdateFeature(new P3d(scanParameter.centre.x, scanParameter.centre.y, scanParameter.centre.z),
                        new SVec(0.0, -1.0, 0.0), new Vec3(0.0, 0.0, 1.0), (double)scanParameter.length, (double)scanParameter.width);

                    // Only a zero SDK return leads to stitching, insertion and simulation.
                    if (point_num == 0)
                    {
                        // Stich to master Logic
                        if (I360FrameAvailable())
                        {
                            // Jog points are stitched into the master tracker frame in place when
                            // an I360 frame is available.
                            for (int i = 0; i < path.Length; i++)
                            {
                                if (path[i].action == ScanPathAction.Jog) // if its a ScanLine Point path
                                {
                                    API.Globals.Point3D point3DMasterLTFrame = new API.Globals.Point3D((double)path[i].position.point.x, (double)path[i].position.point.y, (double)path[i].position.point.z);
                                    MeasurePro.Utilities.MeasureProUtilities.StitchPoint(point3DMasterLTFrame, DisplayName);
                                    path[i].position.point.x = (float)point3DMasterLTFrame.X;
                                    path[i].position.point.y = (float)point3DMasterLTFrame.Y;
                                    path[i].position.point.z = (float)point3DMasterLTFrame.Z;
                                }
                            }
                        }
                        // Stich to master END

                        GeneratedPath path_generated_set_point = new GeneratedPath(path.ToArray(), lastestGetPointValue, ActiveDevicePositionName);
                        // The simulation reads from this clone rather than from the path given to
                        // the tree.
                        GeneratedPath path_generated_set_point_for_offline_scanning = DeepCopyAClass.DeepClone(path_generated_set_point);
                        string insertedPathName = string.Empty;

                        MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // The returned tree name is used for the tracker-frame flag and the
                            // PathName variable.
                            insertedPathName = MainWinM.TreeModel.InsertPath(path_generated_set_point, InstrumentType.LADAR);
                            if (I360FrameAvailable())
                            {
                                LogError.logger.Info("Converted Generated path to LT Frame.");
                                MainWinM.TreeModel.GetPath(insertedPathName).InLaserTrackerFrame = true;
                            }
                            MainWinM.ScriptHandle.StoreVariable("PathName", insertedPathName);
                        });

                        int numberOfSimulatedPoints = 20000; // Currently as this is not connected to actual offline scanning logic held off until DLL is fixed.

                        // The endpoints are the second and last path points, and the feature is
                        // the polygon constructed above.
                        List<P3d> simulatedPointClouds
                            = LDOfflineSimulationHandle.GenerateRectanglePathPointCloudsWithFeature(new P3d(path_generated_set_point_for_offline_scanning.Paths[1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.z),
                                                                                                  new P3d(path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.z), 
                                                                                                  polygon3D, numberOfSimulatedPoints);
                        // Success here means a path was generated and inserted.
                        result = ErrorCode.MP_TASK_SUCCESS;
                        new Task(() =>
                        {
                            RunPointCloudCollectionSimulation(simulatedPointClouds);
                        }).Start();
                    }
                    // The SDK code is logged on every run that reached the device call.
                    LogError.logger.Info("SDK Returned" + point_num.ToString());
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// A method to generates path as Offline for Slot Feature.
        /// </summary>
        /// <returns></returns>
        public ErrorCode GeneratePlanarPathOfflineForSlot(SlotFeature slotFeature, bool runInAThread, bool is_gimbal_frontface = true)
        {
            // Starts as failure; set to success only on a zero SDK return.
            ErrorCode result = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (laserRadarDevice != null)
                {
                    ScanParamsSlotCSharp scanParameter = new ScanParamsSlotCSharp();
                    // Only the active frame of the active device position is used here; the slot
                    // has no measured-to-nominal branch like the sphere.
                    API.Globals.Point3D position = new API.Globals.Point3D(slotFeature.GetCenter());
                    position.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition());
                    API.Globals.Point3D point3DLadar;
                    MeasurePro.Utilities.MeasureProUtilities.InversePoint(position, out point3DLadar, DisplayName);
                    LadarInterfaceCSharpWrapper.Vector3 slotCenter = new LadarInterfaceCSharpWrapper.Vector3()
                    {
                        x = (float)(point3DLadar).X,
                        y = (float)(point3DLadar).Y,
                        z = (float)(point3DLadar).Z
                    };
                    var dir_vector = slotFeature.GetAxis();
                    // The axis is converted with the same active frame; the result is reassigned
                    // because ConvertToNormalToFrame returns the converted vector.
                    dir_vector = dir_vector.ConvertToNormalToFrame(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition());
                    LadarInterfaceCSharpWrapper.Vector3 direction_vector = new LadarInterfaceCSharpWrapper.Vector3()
                    {
                        x = (float)dir_vector.x,
                        y = (float)dir_vector.y,
                        z = (float)dir_vector.z
                    };
                    scanParameter.centre = slotCenter;
                    scanParameter.direction_vector = direction_vector;

                    // When the axis's Z component strictly dominates, Width and Length are
                    // swapped: an axis of (0.1, 0.2, 0.97) sends length = Width, while a tie such
                    // as (0.7, 0, 0.7) takes the else branch.
                    if (Math.Abs(direction_vector.z) > Math.Abs(direction_vector.x) 
                        && Math.Abs(direction_vector.z) > Math.Abs(direction_vector.y)) {
                        scanParameter.length = (float)slotFeature.Width;
                        scanParameter.width = (float)slotFeature.Length;
                    } else {
                        scanParameter.length = (float)slotFeature.Length;
                        scanParameter.width = (float)slotFeature.Width;
                    }

                    // The margin around the feature and the line spacing both come from the path
                    // generation settings.
                    scanParameter.area_around_feature = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                    // user defined parameters
                    scanParameter.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;
                    
                    // False gives Horizontal scan lines and true gives Vertical.
                    if (LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning == false)
                    {
                        scanParameter.direction = ScanDirection.Horizontal;
                    }
                    else
                    {
                        scanParameter.direction = ScanDirection.Vertical;
                    }

                    ScanPathPoint[] path;

                    // Any nonzero return skips the block below and leaves the result as failure.
                    int point_num = laserRadarDevice.GeneratePlanarPathOfflineForSlot(scanParameter, true, out path);

                    if (point_num == 0)
                    {
                        // Stich to master Logic
                        if (I360FrameAvailable())
                        {
                            // The same in-place Jog-only stitching as in the other generators.
                            for (int i = 0; i < path.Length; i++)
                            {
                                if (path[i].action == ScanPathAction.Jog) // if its a ScanLine Point path
                                {
                                    API.Globals.Point3D point3DMasterLTFrame = new API.Globals.Point3D((double)path[i].position.point.x, (double)path[i].position.point.y, (double)path[i].position.point.z);
                                    MeasurePro.Utilities.MeasureProUtilities.StitchPoint(point3DMasterLTFrame, DisplayName);
                                    path[i].position.point.x = (float)point3DMasterLTFrame.X;
                                    path[i].position.point.y = (float)point3DMasterLTFrame.Y;
                                    path[i].position.point.z = (float)point3DMasterLTFrame.Z;
                                }
                            }
                        }
                        // Stich to master END

                        GeneratedPath path_generated_set_point = new GeneratedPath(path.ToArray(), lastestGetPointValue, ActiveDevicePositionName);
                        // The deep clone supplies the simulation endpoints independently of the
                        // inserted path.
                        GeneratedPath path_generated_set_point_for_offline_scanning = DeepCopyAClass.DeepClone(path_generated_set_point);
                        string insertedPathName = string.Empty;

                        MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Runs on the UI dispatch path; the tree's returned name drives the
                            // two steps that follow.
                            insertedPathName = MainWinM.TreeModel.InsertPath(path_generated_set_point, InstrumentType.LADAR);

                            if (I360FrameAvailable())
                            {
                                LogError.logger.Info("Converted Generated path to LT Frame.");
                                MainWinM.TreeModel.GetPath(insertedPathName).InLaserTrackerFrame = true;
                            }

                            MainWinM.ScriptHandle.StoreVariable("PathName", insertedPathName);
                        });

                        int numberOfSimulatedPoints = 20000; // Currently as this is not connected to actual offline scanning logic held off until DLL is fixed.

                        // The slot feature itself is passed to the cloud generator, with the
                        // endpoints at path index 1 and the last index.
                        List<P3d> simulatedPointClouds
                            = LDOfflineSimulationHandle.GenerateRectanglePathPointCloudsWithFeature(new P3d(path_generated_set_point_for_offline_scanning.Paths[1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[1].position.point.z),
                                                                                                  new P3d(path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.x,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.y,
                                                                                                            path_generated_set_point_for_offline_scanning.Paths[path.Length - 1].position.point.z),
                                                                                                  slotFeature, numberOfSimulatedPoints);
                        // Reports path insertion; the simulated scan runs afterwards on its own
                        // task.
                        result = ErrorCode.MP_TASK_SUCCESS;
                        new Task(() =>
                        {
                            RunPointCloudCollectionSimulation(simulatedPointClouds);
                        }).Start();
                    }
                    // The SDK result is logged for both success and failure.
                    LogError.logger.Info("SDK Returned" + point_num.ToString());
                }
            }
            catch(Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns MP_TASK_FAILED for every call without touching the device, the tree or the
        /// simulation.
        /// </summary>
        public ErrorCode GeneratePlanarPathOfflineForCylinder(ScanParamsCylinderCSharp parameters, bool runInAThread, bool is_gimbal_frontface)
        {
            return ErrorCode.MP_TASK_FAILED;
        }
        /// <summary>
        /// Queues a simulated cloud and, when no simulation is running, drains the queue. It
        /// streams each cloud into a new tree point cloud in batches while driving the same flags,
        /// ribbon buttons and real-time display a live scan uses.
        /// </summary>
        public ErrorCode RunPointCloudCollectionSimulation(List<P3d> simulationPoints)
        {
            ErrorCode result = ErrorCode.MP_TASK_FAILED;

            try
            {
                // Every call enqueues first, so a cloud that arrives while a run is in progress is
                // picked up by that run's loop.
                LDScanningSimulationPoints.Add(simulationPoints);
                // When another call is already draining the queue, this one returns success at
                // once and leaves its cloud to that loop.
                if (SimulatingPointClouds)
                {
                    result = ErrorCode.MP_TASK_SUCCESS;
                    return result;
                }
                // Each pass takes the oldest queued cloud, so clouds are simulated in arrival
                // order until the queue is empty.
                while (LDScanningSimulationPoints.Count > 0)
                {
                    SimulatingPointClouds = true;
                    List<API.Globals.Point3D> simulateData = LDScanningSimulationPoints.First();
                    LDScanningSimulationPoints.RemoveAt(0);

                    // Resets the shared scan state so that each queued cloud starts as a fresh
                    // scan with its own tree entry.
                    ScanningStopped = false;
                    scanIndex = 0;
                    numberOfPointsToUpdateInVisualize = 0;
                    // Every simulated cloud uses the same base name, LADARScan-1.
                    defaultPointCloudsScanName_ = $"LADARScan-1"; // Simulated LADAR point clouds names are always $"LADARScan-1"
                    treeCurrentInternalName = "";
                    IsScanning = true;
                    MainWinM.IScanScanning = true;
                    // Switches the ribbon start/stop button to its scanning state, shows the
                    // generic scanning text and turns the scanning background green.
                    InvokeUIAction(() =>
                    {
                        MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                        MainWinM.PointCloudCountVisibility = Visibility.Visible;
                        MainWinM.PointCloudCount = Properties.Resources.GenericScanning;
                        this.LADARViewModel.LrScanningBackground = "Green";
                    });
                    // Starts the view refresh timer with 10.0; it is stopped after
                    // FinishScanAndUpdate at the end of each pass.
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(10.0);
                    // The returned internal name identifies the new surface cloud for every
                    // append, visualization update and the final FinishScanAndUpdate.
                    treeCurrentInternalName = MainWinM.TreeModel.CreatePointCloudWithoutViz(null, defaultPointCloudsScanName_, "", DisplayName, PointCloudType.PointCloudType_Surface, true, 0);
                    MainWinM.TreeModel.UpdateVisualization(treeCurrentInternalName, 0, 0.1f);

                    // allMeasuredPoints is sized for the whole cloud and collects every point;
                    // points holds only the batch that has not yet been appended.
                    List<PointInPointCloud> allMeasuredPoints = new List<PointInPointCloud>(simulateData.Count);
                    List<PointInPointCloud> points = new List<PointInPointCloud>();
                    for (int i = 0; i < simulateData.Count; i++)
                    {
                        // Each simulated point is wrapped in a new Point3D, which StitchPoint
                        // changes in place when an I360 frame exists; the same object goes into
                        // both lists.
                        Point3D p3d = new Point3D(simulateData[i]);
                       if (I360FrameAvailable())
                        {
                            StitchPoint(p3d, DisplayName);
                        }
                        allMeasuredPoints.Add(new PointInPointCloud { CoordinatePoint = p3d });
                        points.Add(new PointInPointCloud { CoordinatePoint = p3d });
                        // Flushes when i is a multiple of 50: i = 0 sends 1 point and i = 50 sends
                        // the next 50. For 20000 points the last flush is at i = 19950, and the
                        // final 49 points reach only allMeasuredPoints.
                        if (i % 50 == 0)
                        {
                            // ToList passes a separate list because points is cleared right after
                            // the append.
                            MainWinM.TreeModel.AppendPointCloud(points.ToList(), treeCurrentInternalName,
                                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.CalculateNormalDuringScan);
                            MainWinM.TreeModel.UpdateVisualization(treeCurrentInternalName, points.Count, 0.1f);
                            points.Clear();

                            // The last point of each batch is converted to spherical form and
                            // shown with its Cartesian values in the real-time panel.
                            var val = CartesianToSpherical(p3d.X, p3d.Y, p3d.Z);
                            LADARRealTimeDataForDisplay valueToDisplayOnUI = new LADARRealTimeDataForDisplay(p3d.X, p3d.Y, p3d.Z, val.Item1, val.Item2, val.Item3);
                            LADARViewModel.UpdateLADARRealTimeInfo(valueToDisplayOnUI);
                            // The 50 ms pause per flush paces the stream, so 400 flushes for 20000
                            // points spend about 20 seconds sleeping.
                            Thread.Sleep(50);
                        }
                    }
                    // Clears the scanning flags before the UI is reset and the cloud is finalized.
                    IsScanning = false;
                    ScanningStopped = true;
                    // Hides the count, returns the ribbon button to idle, clears the count text
                    // and sets startScanResetEvent, which releases any thread waiting on it.
                    InvokeUIAction(() =>
                    {
                        MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                        MainWinM.IScanScanning = false;
                        MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                        startScanResetEvent.Set();
                        numberOfPointsToUpdateInVisualize = 0;
                        MainWinM.PointCloudCount = "";

                    });
                    // The full point list and this instrument's CoordinateFrame are handed over to
                    // finalize the tree entry.
                    MainWinM.TreeModel.FinishScanAndUpdate(treeCurrentInternalName, allMeasuredPoints, this.CoordinateFrame, true);
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                }
                // Cleared only after the queue is empty, so later calls start a new drain.
                SimulatingPointClouds = false;
            }
            catch (Exception e)
            {
                // An exception ends the current drain; it is logged and the method returns its
                // current result.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }
        /// <summary>
        /// Starts or stops SDK hardware data logging at a fixed frequency of 40.0, only in API
        /// internal or engineering production mode and only with a connected device.
        /// </summary>
        public void SetHardwareDataLog(bool startStop)
        {
            try
            {
                // When both mode flags are false, the call only logs a warning and returns.
                if(MainWindow.APIInternalMode == false && MainWindow.APIEngineeringProductionMode == false)
                {
                    LogError.logger.Warn("Cannot Perform Operation. Dont Have Access Rights");
                    return;
                }
                // Needs both a device object and a live connection; otherwise it only logs an info
                // message.
                if (laserRadarDevice != null && IsDeviceConnected)
                {
                    float frequency = 40.0f;
                    laserRadarDevice.SetHardwareDataLog(startStop, frequency);
                    LogError.logger.Info("startStop: " + startStop.ToString() +  ", Frequency: 40.0f");
                }
                else
                {
                    LogError.logger.Info("Device is not connected or device is null");
                }
            }
            catch(Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        /// <summary>
        /// Asks the SDK to write a rejection analysis into a LaserRadar folder under the parameter
        /// directory, and on a zero return opens that folder in Explorer.
        /// </summary>
        public void DumpRejectionAnalysis()
        {
            try
            {
                // The same access gate as SetHardwareDataLog: both mode flags false means warn and
                // return.
                if (MainWindow.APIInternalMode == false && MainWindow.APIEngineeringProductionMode == false)
                {
                    LogError.logger.Warn("Cannot Perform Operation. Dont Have Access Rights");
                    return;
                }
                // The target folder is the LaserRadar subfolder of the configured parameter
                // directory.
                StringBuilder folderpath = new StringBuilder(Path.Combine(MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"));
                // The folder is created before the SDK call, so it exists even when the device is
                // not connected.
                if (!Directory.Exists(folderpath.ToString()))
                {
                    Directory.CreateDirectory(folderpath.ToString());
                }
                string full_path = folderpath.ToString();
                int retunValueFromLrSdk = -1;
                if (laserRadarDevice != null && IsDeviceConnected)
                {
                    // The SDK writes into full_path; a return of 0 means success, and any other
                    // value is only logged.
                    retunValueFromLrSdk = laserRadarDevice.DumpRejectionAnalysis(full_path);
                    LogError.logger.Info("SDK Returned: " + retunValueFromLrSdk.ToString() + "base_path: "  +full_path);
                    if (retunValueFromLrSdk == 0)
                    {
                        // The path is wrapped in quotes so that a folder name with spaces reaches
                        // Explorer as one argument.
                        Process.Start("explorer.exe", "\"" + full_path + "\"");
                    }
                }
                else
                {
                    LogError.logger.Info("Device is not connected or device is null");
                }
            }
            catch (Exception e)
            {
                // File-system and process errors are caught here, logged, and not rethrown.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
    }
}
