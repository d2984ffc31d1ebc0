/*
 * Keeps the LADAR generated paths held in LadarPathContainer in step with the tree view, the
 * device positions, the drawn segments and the saved project files. The two InsertPath overloads
 * register a new path under the name that the tree view hands back. They also record its device
 * position and alignment frame, draw it in the active frame and save it. The delete and rename
 * methods first read the path's device position and then update every one of those places under
 * the same key. StartScan and StartAllScan transform copies of stored paths back into each
 * instrument's frame before the instrument scans them.
 */
using API.Globals;
using LadarInterfaceCSharpWrapper;
using log4net;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Shapes;

namespace MeasurePro.Models
{
    public  partial class TreeModel
    {

        /// <summary>
        /// Registers a list of points as a new generated path and returns its key, or "" when the
        /// input is empty or any step throws. The key comes from the tree view, so the same name
        /// links the container entry, the device position record, the drawn segment and the saved
        /// file.
        /// </summary>
        public string InsertPath(System.Collections.Generic.List<Point3D> val, string Display_name = "")
        {
            string internalName;
            try
            {
                // The container is created on first use, so a null container only means no path
                // has been inserted yet.
                if (LadarPathContainer == null)
                {
                    LadarPathContainer = new DataContainer<GeneratedPath>();
                }
                // An empty or null list returns before a tree node is created, so nothing is left
                // half registered.
                if (val == null || val.Count() < 1)
                {
                    LogError.logger.Warn("Input path is null or empty.");
                    return "";
                }
                internalName = "";
                // The tree node has to be added through InvokeUIAction, and its result is captured
                // into the outer variable. The name returned here, not Display_name, is what every
                // later step uses as the key.
                MeasureProUtilities.InvokeUIAction(() =>
                    {
                        //invoke function and store output in outer variable
                        internalName = TreeViewModel.AddLADARGeneratedPaths(Display_name);
                    }
                );
                GeneratedPath newPath = new GeneratedPath(val);
                newPath.DisplayName = internalName;
                // The new path is tied to the device position of the active LADAR instrument.
                // DeletePath and RenamePath read this name back later to update that device
                // position.
                newPath.DevicePositionName = ((LADARHandle)GetActiveInstrument(InstrumentType.LADAR)).ActiveDevicePositionName;
                // Only the display name of the active frame is kept. StartScan and StartAllScan
                // look the frame up again by this name through GetDevicePositionAlignmentFrame.
                newPath.AlignmentFrameName = this.GetActiveFrameInActiveDevicePosition().Copy().DisplayName;
                // The entry must be added before UpdateMeasuredDataInDevicePositions and
                // SavePathDetails, because both refer to the path by internalName.
                LadarPathContainer.Add(internalName, newPath);
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.GENERATED_PATH, newPath.DevicePositionName, internalName);
                // The raw points are drawn in the instrument's coordinate frame, and the segment
                // is then moved by the matrix applied two steps below.
                VisualizeUtilities.AddPath(val, internalName, GetActiveInstrument(InstrumentType.LADAR).CoordinateFrame, true);
                // The stored points are moved into the active frame of the active device position.
                // StartScan later undoes this by passing the inverse of an active frame.
                newPath.UpdatePointsToFrame(GetActiveFrameInActiveDevicePosition(), new AlignmentFrame(""), false, false);
                // The drawn segment gets the transpose of the same active frame's matrix, so the
                // display matches the points just transformed in the container.
                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, internalName, GetActiveFrameInActiveDevicePosition().GetTransformationMatrixTranspose(), false, true);
                // The path file is written before the tree file, so the saved tree does not name a
                // path whose details were never saved.
                SavePathDetails(internalName);
                SaveTreeDetails();
                return internalName;
            }
            catch (Exception ex)
            {
                // val is known to be non-null here, because a null list returns earlier inside the
                // try.
                LogError.logger.Error("Exception Input Details: List<API.Globals.Point3D>: " + val.Count.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Does the same as the Point3D overload for scan path points, and also lets the caller
        /// choose the device position. The path is drawn from newPath.GetPath() because the input
        /// is not a list of Point3D.
        /// </summary>
        public string InsertPath(System.Collections.Generic.List<ScanPathPoint> val, string Display_name, string devicePositionName = "")
        {
            string internalName;
            try
            {
                if (LadarPathContainer == null)
                {
                    LadarPathContainer = new DataContainer<GeneratedPath>();
                }
                if (val == null || val.Count() < 1)
                {
                    LogError.logger.Warn("Input path is null or empty.");
                    return "";
                }
                internalName = "";
                MeasureProUtilities.InvokeUIAction(() =>
                    {
                        //invoke function and store output in outer variable
                        internalName = TreeViewModel.AddLADARGeneratedPaths(Display_name);
                    }
                );
                GeneratedPath newPath = new GeneratedPath(val) { DisplayName = internalName };
                // An empty or unknown device position name falls back to the active LADAR device
                // position. For example, passing "DP2" when only "DP1" is stored and active
                // registers the path under "DP1". The alignment frame and transform below then use
                // that same position.
                if(string.IsNullOrEmpty(devicePositionName) || !this.DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    devicePositionName = ((LADARHandle)GetActiveInstrument(InstrumentType.LADAR)).ActiveDevicePositionName;
                }
                newPath.DevicePositionName = devicePositionName;
                // The frame name and the transforms at the next steps all come from the chosen
                // device position's active frame, not the globally active one.
                newPath.AlignmentFrameName = this.GetActiveFrameInDevicePosition(devicePositionName).Copy().DisplayName;
                LadarPathContainer.Add(internalName, newPath);
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.GENERATED_PATH, devicePositionName, internalName);
                VisualizeUtilities.AddPath(newPath.GetPath(), internalName, GetActiveInstrument(InstrumentType.LADAR).CoordinateFrame, true);
                newPath.UpdatePointsToFrame(GetActiveFrameInDevicePosition(devicePositionName), new AlignmentFrame(""), false, false);
                VisualizeUtilities.ApplyMatrixToItem(HoopsSegmentKeyIdentifier.GENERATED_PATH, internalName, GetActiveFrameInDevicePosition(devicePositionName).GetTransformationMatrixTranspose(), false, true);
                SavePathDetails(internalName);
                SaveTreeDetails();
                return internalName;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: List<API.Globals.Point3D>: " + val.Count.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return "";
            }
        }

        /// <summary>
        /// Wraps InsertPath for a list read under a file name, passing that name as the display
        /// name. The empty check only logs a warning. InsertPath itself returns "" on empty input,
        /// and that result is ignored here, so 0 is returned in that case as well.
        /// </summary>
        private int ImportPaths(System.Collections.Generic.List<Point3D> pointArray, string file_name)
        {
            try
            {

                if (pointArray == null || pointArray.Count < 1)
                {
                    LogError.logger.Warn("Input path is null or empty.");
                }
                InsertPath(pointArray, file_name);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + file_name + ", List<API.Globals.Point3D>: " + pointArray.Count.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Shows or hides one drawn path segment by name. Returns 0, or -1 if the visualization
        /// call throws, and does not check that the path exists.
        /// </summary>
        public int ShowOrHidePath(bool showOrHide, string name)
        {
            try
            {
                VisualizeUtilities.ShowOrHideLADARPathSegments(new System.Collections.Generic.List<string>() { name }, showOrHide);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Shows or hides several path segments in one visualization call, returning an MPError
        /// code instead of an int.
        /// </summary>
        public MPError.ErrorCode ShowOrHidePath(bool showOrHide, System.Collections.Generic.List<string> names)
        {
            MPError.ErrorCode iRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null or empty list is reported as an invalid parameter and leaves the display
                // unchanged.
                if(names == null || names.Count() < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>() );
                VisualizeUtilities.ShowOrHideLADARPathSegments(names, showOrHide);
                iRet = MPError.ErrorCode.MP_TASK_SUCCESS;
                return iRet;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return iRet;
            }
        }

        /// <summary>
        /// Removes one path from the container, the display, its device position record, the saved
        /// tree and its project file. Returns 0 on success and -1 when the path is unknown or a
        /// step throws.
        /// </summary>
        public int DeletePath(string name, bool UpdateProjectDirectory = false)
        {
            try
            {
                if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Paths available or " + name + " not found.");
                    return -1;
                }
                // The device position name has to be read before Remove, because the entry is no
                // longer available after it.
                string device_position_name = LadarPathContainer.GetData(name).DevicePositionName;
                LadarPathContainer.Remove(name);
                VisualizeUtilities.DeleteSegments(new System.Collections.Generic.List<string>() { name }, HoopsSegmentKeyIdentifier.GENERATED_PATH);
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.GENERATED_PATH, device_position_name, name);
                SaveTreeDetails();
                DeletePathProjectFile(name);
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
        /// Removes each listed path that exists, keeping the same order of steps as DeletePath.
        /// Unknown names are skipped without error. MP_TASK_SUCCESS is returned unless the
        /// container is empty, the list is empty or an exception occurs.
        /// </summary>
        public MPError.ErrorCode DeleteAllPaths(System.Collections.Generic.List<string> names, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode iRet = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (LadarPathContainer == null || LadarPathContainer.Count < 1)
                {
                    LogError.logger.Warn("No Paths Available to Delete");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>());
                // The loading animation shown here is hidden on both the normal and the exception
                // path, so every return after this line passes a HideAnimation call.
                LoadingAnimationModel.Instance.ShowAnimation(false);
                foreach (string name in names)
                {
                    // Names not in the container are skipped, yet the whole list is still passed
                    // to DeleteSegments below.
                    if (LadarPathContainer.IsDataPresent(name))
                    {
                        string device_position_name = LadarPathContainer.GetData(name).DevicePositionName;
                        int iRetVal = LadarPathContainer.Remove(name);
                        // A failed Remove is only logged. The project file and the device position
                        // record are still updated for that name.
                        if (iRetVal != 0)
                        {
                            LogError.logger.Error("Path not deleted. Name: " + name);
                        }
                        DeletePathProjectFile(name);
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.GENERATED_PATH, device_position_name, name);

                    }
                }
                // All segments are deleted in one call after the loop, instead of one call per
                // path.
                VisualizeUtilities.DeleteSegments(names, HoopsSegmentKeyIdentifier.GENERATED_PATH);
                SaveTreeDetails();
                MeasurePro.Utilities.MeasureProUtilities.ForceGarbageCollector();
                LoadingAnimationModel.Instance.HideAnimation();
                return iRet;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Does the same as DeleteAllPaths and also removes each name's tree view node after the
        /// segments are deleted.
        /// </summary>
        public MPError.ErrorCode DeleteAllPathsAndNodes(System.Collections.Generic.List<string> names, bool UpdateProjectDirectory = false)
        {
            MPError.ErrorCode iRet = MPError.ErrorCode.MP_TASK_SUCCESS;

            try
            {
                if (LadarPathContainer == null || LadarPathContainer.Count < 1)
                {
                    LogError.logger.Warn("No Paths Available to Delete");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>());
                LoadingAnimationModel.Instance.ShowAnimation(false);
                foreach (string name in names)
                {
                    if (LadarPathContainer.IsDataPresent(name))
                    {
                        string device_position_name = LadarPathContainer.GetData(name).DevicePositionName;
                        int iRetVal = LadarPathContainer.Remove(name);
                        if (iRetVal != 0)
                        {
                            LogError.logger.Error("Path not deleted. Name: " + name);
                        }
                        DeletePathProjectFile(name);
                        UpdateMeasuredDataInDevicePositions(DataEditOperations.Delete, MPDataType.GENERATED_PATH, device_position_name, name);

                    }
                }
                VisualizeUtilities.DeleteSegments(names, HoopsSegmentKeyIdentifier.GENERATED_PATH);


                // Every listed name is passed to DeleteTreeviewNode, including names that were not
                // found in the container.
                foreach (string name in names)
                {
                    this.DeleteTreeviewNode(name);
                }
                SaveTreeDetails();
                MeasurePro.Utilities.MeasureProUtilities.ForceGarbageCollector();
                LoadingAnimationModel.Instance.HideAnimation();
                return iRet;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Starts a scan on a LADAR instrument. With an empty name, the instrument named by
        /// instrumentName scans with a null path. With a path name, the path's own InstrumentName
        /// chooses the instrument, and instrumentName is not used.
        /// </summary>
        public  MPError.ErrorCode StartScan(string name, string instrumentName)
        {
            MPError.ErrorCode iRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The empty-name case returns the instrument's own result directly and reports no
                // command completion.
                if (string.IsNullOrEmpty(name))
                {
                    LADARHandle inst = GetLADARFromName(instrumentName);
                    if (inst != null && inst.IsDeviceConnected)
                    {
                        iRet = inst.StartScan(null);
                        return iRet;
                    }
                    else
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StartScan");
                        iRet = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                        return iRet;
                    }
                }
                else
                {
                    // A missing path is reported through CommandFinished with
                    // MP_PROJECT_INPUT_NOT_EXIST so the command manager sees the command end.
                    if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(name))
                    {
                        LogError.logger.Warn("No Paths available or " + name + " not found.");
                        iRet = MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                        MeasureProCommandManager.CommandFinished("LD Start Scan", new object[] { name }, iRet);
                        return iRet;
                    }
                    // The transform below is applied to the object DeepClone returns, not to the
                    // stored entry. The container keeps the points in the frame that InsertPath
                    // gave them.
                    GeneratedPath path = DeepCopyAClass.DeepClone<GeneratedPath>(LadarPathContainer.GetData(name));
                    if (path != null)
                    {
                        LADARHandle inst = GetLADARFromName(path.InstrumentName);
                        if (inst != null && inst.IsDeviceConnected)
                        {
                            // The frame recorded when the path was inserted is found by name. The
                            // instrument's current active frame is copied so that the Inverse call
                            // does not change the device position's frame.
                            AlignmentFrame camera_frame_to_path_frame = GetDevicePositionAlignmentFrame(path.AlignmentFrameName);
                            AlignmentFrame laser_frame_to_path_frame = GetActiveFrameInDevicePosition(inst.ActiveDevicePositionName).Copy();
                            LogError.logger.Info("previousFrame: " + camera_frame_to_path_frame.DisplayName + " " + camera_frame_to_path_frame.ToString());
                            LogError.logger.Info("framePathWasAdded: " + laser_frame_to_path_frame.DisplayName + " " + camera_frame_to_path_frame.ToString());
                            // Inverting the current active frame undoes the active-frame transform
                            // that InsertPath applied. Together with the path's recorded frame,
                            // this takes the points back into a frame the instrument can scan.
                            laser_frame_to_path_frame.Inverse();
                            LogError.logger.Info("framePathWasAdded inverse: " + laser_frame_to_path_frame.DisplayName + " " + camera_frame_to_path_frame.ToString());
                            path.UpdatePointsToFrame(laser_frame_to_path_frame, camera_frame_to_path_frame, true, true);
                            iRet = inst.StartScan(path);
                            MeasureProCommandManager.CommandFinished("LD Start Scan", new object[] { name }, iRet);
                            return iRet;
                        }
                        else
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StartScan");
                            iRet = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                            return iRet;
                        }
                    }
                    else
                    {
                        // A null clone leaves iRet at MP_PROJECT_INPUT_NOT_EXIST and falls through
                        // to the shared CommandFinished call at the end.
                        LogError.logger.Error("Path: " + name + " is null");
                        iRet = MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                    }
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // The null-clone branch and any exception both reach here, so both still report
            // command completion. After an exception the reported code is MP_TASK_FAILED unless an
            // earlier step had changed it.
            MeasureProCommandManager.CommandFinished("LD Start Scan", new object[] { name }, iRet);
            return iRet;
        }

        /// <summary>
        /// Scans several stored paths, grouped by instrument, with each instrument scanning on its
        /// own task. Returns MP_TASK_SUCCESS only after all tasks have finished, and MP_TASK_FAILED
        /// if anything throws, including a task.
        /// </summary>
        public MPError.ErrorCode StartAllScan(System.Collections.Generic.List<string> names)
        {
            MPError.ErrorCode iRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Unlike the other methods, a null container is reported as
                // MP_PROJECT_INPUT_NOT_EXIST here, and it also goes through CommandFinished.
                if (LadarPathContainer == null)
                {
                    LogError.logger.Warn("No Paths available");
                    iRet = MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                    MeasureProCommandManager.CommandFinished("LD Start All Scan", new object[] { names }, iRet);
                    return iRet;
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    iRet = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    MeasureProCommandManager.CommandFinished("LD Start All Scan", new object[] { names }, iRet);
                    return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;

                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>());

                // The key is the instrument name and the value holds transformed copies of its
                // paths, so each instrument gets one list to scan.
                var instrument_to_path_list_map = new System.Collections.Generic.Dictionary<string, System.Collections.Generic.List<GeneratedPath>>();
                //populate map from device handles to list of path names that belong to those devices
                foreach (string name in names)
                {
                    // Names that are not stored, and paths whose instrument cannot be found, are
                    // skipped without a warning. They only show up as an empty map below.
                    if (LadarPathContainer.IsDataPresent(name))
                    {
                        GeneratedPath path = LadarPathContainer.GetData(name);
                        LADARHandle inst = GetLADARFromName(path.InstrumentName);
                        
                        if (inst != null)
                        {
                            //Transform individual points to coordinate system of project.
                            //PathTransformation from project to path
                            //get frame coordinate system was originally in
                            AlignmentFrame devicePositionFrameToPathFrame = this.GetActiveDevicePosition(path.InstrumentName).GetActiveFrame().Copy();
                            // The active frame of the device position belonging to the path's
                            // instrument is copied and then inverted, which undoes the transform
                            // applied at insertion. The stored frame itself is left unchanged.
                            devicePositionFrameToPathFrame.Inverse();
                            AlignmentFrame camera_frame_to_path_frame = GetDevicePositionAlignmentFrame(path.AlignmentFrameName);
                            
                            GeneratedPath path_to_scan = DeepCopyAClass.DeepClone<GeneratedPath>(path);
                            // A path recorded with the frame name "Identity" uses
                            // AlignmentFrame.Identity instead of the frame looked up by name. The
                            // looked-up frame is then used only for logging.
                            if (path_to_scan.AlignmentFrameName == "Identity")
                            {
                                LogError.logger.Info("previousFrame: " + camera_frame_to_path_frame.DisplayName + " " + camera_frame_to_path_frame.ToString());
                                LogError.logger.Info("framePathWasAdded: DisplayName " + (AlignmentFrame.Identity).ToString());
                                path_to_scan.UpdatePointsToFrame(devicePositionFrameToPathFrame, AlignmentFrame.Identity, true, true);
                            }
                            else
                            {
                                LogError.logger.Info("previousFrame: " + camera_frame_to_path_frame.DisplayName + " " + camera_frame_to_path_frame.ToString());
                                LogError.logger.Info("framePathWasAdded: " + devicePositionFrameToPathFrame.DisplayName + " " + camera_frame_to_path_frame.ToString());
                                path_to_scan.UpdatePointsToFrame(devicePositionFrameToPathFrame, camera_frame_to_path_frame, true, true);
                            }

                            // The first path of an instrument creates its list, and later paths
                            // are appended. For example, names A and B on instrument L1 and C on
                            // L2 give L1 → [A, B] and L2 → [C].
                            if (!instrument_to_path_list_map.ContainsKey(path.InstrumentName))
                            {
                                instrument_to_path_list_map.Add(path.InstrumentName, new System.Collections.Generic.List<GeneratedPath>(1) { path_to_scan });
                            }
                            else
                            {
                                instrument_to_path_list_map[path.InstrumentName].Add(path_to_scan);
                            }
                        }
                    }
                }
                // If every name was skipped, no task is started and the command ends with
                // MP_PROJECT_INPUT_NOT_EXIST.
                if (instrument_to_path_list_map.Count < 1)
                {
                    LogError.logger.Warn("No Paths Found!");
                    iRet = MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                    MeasureProCommandManager.CommandFinished("LD Start All Scan", new object[] { names }, iRet);
                    return iRet;
                }

                //iterate over the map, spawning threads for each of the devices
                var scan_tasks = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
                foreach (var instrumentName_to_Path in instrument_to_path_list_map)
                {
                    var inst = GetInstrument(instrumentName_to_Path.Key) as LADARHandle;
                    // Each loop pass gets its own foreach variable in C#, so each task uses its
                    // own instrument's list. Every instrument is also given the full names list.
                    scan_tasks.Add(new System.Threading.Tasks.Task(() => { inst.StartAllScan(instrumentName_to_Path.Value, names); }));
                    scan_tasks.Last().Start();
                }
                // The caller's thread waits here for every instrument. An exception in any task
                // comes out of WaitAll as an AggregateException and lands in the catch, which
                // leaves iRet at MP_TASK_FAILED.
                System.Threading.Tasks.Task.WaitAll(scan_tasks.ToArray());
                iRet = MPError.ErrorCode.MP_TASK_SUCCESS;
            }

            catch (Exception ex)
            {

                LogError.logger.Info("Exception Input Details: Names: " + names.ToString2<string>());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iRet;
        }

        
        /// <summary>
        /// Renames a path everywhere it is keyed: the container entry, its display name, the saved
        /// tree, the saved file, the drawn segment and the device position record.
        /// </summary>
        public MPError.ErrorCode RenamePath(string old_name, string new_name)
        {
            MPError.ErrorCode iRet = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(old_name))
                {
                    LogError.logger.Warn("No Paths available or " + old_name + " not found.");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                // The device position name is read under the old key before Rename makes that key
                // invalid.
                string device_position_name = LadarPathContainer.GetData(old_name).DevicePositionName;
                LadarPathContainer.Rename(old_name, new_name);
                // DisplayName is set to match the new key, so GetAllPathName keeps returning names
                // that can be used as lookup keys.
                LadarPathContainer.GetData(new_name).DisplayName = new_name;
                SaveTreeDetails();
                RenamePathSavedFile(old_name, new_name);
                VisualizeUtilities.RenameHoopsSegment(HoopsSegmentKeyIdentifier.GENERATED_PATH, old_name, new_name, HoopsSegmentKeyIdentifier.NONE);
                // The device position update receives both names, because it must locate the entry
                // under the old one.
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Rename, MPDataType.GENERATED_PATH, device_position_name, old_name,new_name);
                iRet = MPError.ErrorCode.MP_TASK_SUCCESS;
                return iRet;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Old Name: " + old_name + ", New Name: " + new_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iRet;
        }
        /// <summary>
        /// Returns the stored points, converted by the path's GetPath with the given frame, or null
        /// for an unknown name or a failure. A null coord_frame is passed through unchanged.
        /// </summary>
        public System.Collections.Generic.List<Point3D> GetPathAsListOfPoints(string name, CoordinateFrame coord_frame = null)
        {
            try
            {
                if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Paths available or " + name + " not found.");
                    return null;
                }
                GeneratedPath path = LadarPathContainer.GetData(name);
                if (path != null)
                {
                    return path.GetPath(coord_frame);
                }
                return null;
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
        /// Returns the path's points as strings built by GetPathAsString, or null when the name is
        /// unknown or a failure occurs.
        /// </summary>
        public System.Collections.Generic.List<string> GetPathAsListOfString(string name)
        {
            try
            {
                if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Paths available or " + name + " not found.");
                    return null;
                }
                GeneratedPath path = LadarPathContainer.GetData(name);
                if (path != null)
                {
                    return path.GetPathAsString();
                }
                return null;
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
        /// Returns the container's entry for the name, or null when it is unknown, so callers must
        /// check for null before use.
        /// </summary>
        public GeneratedPath GetPath(string name)
        {
            try
            {
                if (LadarPathContainer == null || !LadarPathContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Paths available or " + name + " not found.");
                    return null;
                }
                GeneratedPath path = LadarPathContainer.GetData(name);
                if (path != null)
                {
                    return path;
                }
                return null;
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
        /// Lists the display names of all stored paths in the order the container enumerates them.
        /// A null container or a failure gives an empty list, never null.
        /// </summary>
        public System.Collections.Generic.List<string> GetAllPathName()
        {
            System.Collections.Generic.List<string> iRet = new System.Collections.Generic.List<string>();
            try
            {
                if(LadarPathContainer == null)
                {
                    return iRet;
                }
                foreach (var item in LadarPathContainer.GetAllData())
                {
                    // DisplayName is used instead of the key. RenamePath and InsertPath keep the
                    // two equal.
                    iRet.Add(item.DisplayName);
                }
                return iRet;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return iRet;
            }
        }

        /// <summary>
        /// Takes path names from the tree view, so the order follows the tree's nodes rather than
        /// the container. A failure returns an empty list.
        /// </summary>
        public System.Collections.Generic.List<string> GetAllPathNamesOrdered()
        {
            System.Collections.Generic.List<string> iRet = new System.Collections.Generic.List<string>();
            try
            {
                iRet = this.GetAllGeneratedPathNamesFromTreeview();
                return iRet;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return iRet;
            }
        }
    }
}
