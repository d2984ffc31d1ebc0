/*
 * Manages point clouds in the tree model. It recolors a cloud, deletes selected points, exports or
 * copies the current selection, shows a downsampled preview while scanning and finishes a scan. It
 * also answers filter range queries and name lookups, and starts normal calculation. All of it
 * reads and updates the shared PointCloudContainer, and the selection methods use
 * VisualizeSelection.selectedPC. Finishing a scan runs in a fixed order: the overloads that take
 * raw values first load them into the named cloud and then hand off to the name-only overload.
 * That overload moves points into the instrument frame, handles normals and boundaries, then moves
 * points into the active device frame before saving. Background point-file saves are tracked in
 * ThreadPoolForPointsSave by task Id.
 */
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using MeasurePro.Wrappers.PointCloudProcessor;
using MessagePack;
using Newtonsoft.Json;
using RobotInterface;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Compression;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// The user picks a color in a WinForms ColorDialog run through InvokeUIAction, and it is
        /// applied to the cloud's data and its Hoops segment. MP_TASK_SUCCESS is set once
        /// InvokeUIAction returns, so a cancelled dialog also reports success.
        /// MP_PROJECT_NOT_ENOUGH_DATA comes back only when the container itself is null, and
        /// MP_TASK_FAILED only when an exception reaches the outer catch.
        /// </summary>
        public MPError.ErrorCode ChangePointCloudsColor(string segment_name)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only a null container is rejected here. A name that is not in the container is
                // left to GetData to handle.
                if (PointCloudContainer == null)
                {
                    LogError.logger.Warn("No Point Cloud available by this Name: " + segment_name);
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
               
                    MeasureProUtilities.InvokeUIAction(() =>
                    {

                        System.Windows.Forms.ColorDialog colorDialog = new System.Windows.Forms.ColorDialog();
                        // The custom swatches are seeded from VisualizeUtilities.CustomColors and
                        // written back on OK, so they carry over from one call to the next.
                        colorDialog.CustomColors = VisualizeUtilities.CustomColors;
                        if (colorDialog.ShowDialog() == System.Windows.Forms.DialogResult.OK)
                        {
                            VisualizeUtilities.CustomColors = colorDialog.CustomColors;
                            // The picked components come from Color.R/G/B, so they lie in 0–255
                            // and the later byte casts keep their values.
                            VisualizeUtilities.Red = colorDialog.Color.R;
                            VisualizeUtilities.Green = colorDialog.Color.G;
                            VisualizeUtilities.Blue = colorDialog.Color.B;
                            PointCloudContainer.GetData(segment_name).UpdatePointCloudColor((byte)VisualizeUtilities.Red, (byte)VisualizeUtilities.Green, (byte)VisualizeUtilities.Blue);
                            // The Hoops result only decides whether a debug line is logged. The
                            // cloud's stored color and details file are updated even when this
                            // returns false.
                            bool visibilityChangeStatus = VisualizeUtilities.UpdateColor(new List<string> { segment_name }, API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD);
                            if (!visibilityChangeStatus)
                            {
                                LogError.logger.Debug("ChangeSingleItem was unsuccessful. Name: " + segment_name);
                            }
                            // Runs only on the OK path, so cancelling leaves the details file as
                            // it was.
                            UpdatePCDetailsFile(segment_name, "");
                            LogError.logger.Info("Point clouds color changed. Name: " + segment_name);
                        }
                        else
                        {
                            LogError.logger.Info("Point clouds color change was cancelled. Name: " + segment_name);
                        }
                    });


                error = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return error;
        }
         /// <summary>
         /// Removes the given indices from the named cloud, resets the current filter type, saves
         /// the tree details and starts a background task that appends the cloud's saved point
         /// file. A HashSet cannot hold duplicate indices. It returns 0 on success and -1 when
         /// anything throws, such as a missing cloud or a null set.
         /// </summary>
         public int DeleteSelectedPoints(string segmentName, HashSet<ulong> indices)
        {
            try
            {
                PointCloudContainer.GetData(segmentName).DeletePointsByIndex(indices.ToArray());
                current_filter_type_ = API.Globals.FilterDataType.None;
                SaveTreeDetails("");
                // The file append runs on a separate task so the caller does not wait for it. The
                // task is started and then stored by its unique Id in ThreadPoolForPointsSave.
                Task AppendFile = new Task(() => AppendPointCloudSavedFile(segmentName));
                AppendFile.Start();
                ThreadPoolForPointsSave.Add(AppendFile.Id, AppendFile);

                LogError.logger.Error($"Deleted {indices.Count} number of points from {segmentName}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segmentName);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }

            LogError.logger.Debug("Success");
            return 0;
        }
        /// <summary>
        /// Needs at least one entry in VisualizeSelection.selectedPC, otherwise it shows a message
        /// and returns -1. The "Save Selection" command is always reported finished, and its
        /// success flag matches the return value: true with 0, false with -1.
        /// </summary>
        public int SaveSelectedPoints()
        {
            try
            {
                if (VisualizeSelection.selectedPC.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.NoPointCloudsSelected, Properties.Resources.PopUpMeasureProDataExportHandle,
                    System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false,"SaveSelectedPoints");
                    MeasureProCommandManager.CommandFinished("Save Selection", false);
                    return -1;
                }
                ExportDialog exportDialog = null;
                // exportDialog is assigned inside the UI action and used after it. The export call
                // below therefore depends on InvokeUIAction having run the lambda by then; if it
                // has not, the null reference lands in the catch and the command is reported as
                // failed.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    exportDialog = new ExportDialog();
                    // Even when several clouds are selected, only the first key of selectedPC is
                    // handed to the dialog.
                    exportDialog.UpdateUiElements(this, new List<string>{ VisualizeSelection.selectedPC.Keys.First() }, API.Globals.NodeType.PointCloudsLeafNode);
                    exportDialog.OnShowDialog();
                });
                exportDialog.ExportSelectedPointCLoudsData();
                MeasureProCommandManager.CommandFinished("Save Selection", true);
                return 0;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Save Selection", false);
                return -1;
            }

        }
        /// <summary>
        /// Each selected cloud is copied into a new cloud built from its selected point indices.
        /// The inverse of the cloud's alignment frame, taken from its device position, is passed
        /// along with the indices. The points are read on the UI thread, and the new cloud is added
        /// once the UI action returns.
        /// </summary>
        public int CreateNewFromSelectedPoints()
        {
            try
            {
                List<API.Globals.PointInPointCloud> pointArray = new List<API.Globals.PointInPointCloud>();
                try
                {
                    foreach (KeyValuePair<string, SelectedPointCloudDetails> kvp in VisualizeSelection.selectedPC)
                    {
                        pointArray = new List<API.Globals.PointInPointCloud>();
                        var devicePosition = DevicePositionsContainer.GetData(PointCloudContainer.GetData(kvp.Key).DevicePositionName);
                        var pcCurrentFrameInverse = devicePosition.GetFrame(PointCloudContainer.GetData(kvp.Key).AlignmentFrameName).Copy().Inverse();
                        // kvp and pcCurrentFrameInverse are captured by the lambda. Because the
                        // foreach variable is fresh on each pass, each UI action sees its own
                        // cloud.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            pointArray.AddRange(PointCloudContainer.GetData(kvp.Key).GetAllPointDetailsByIndex(kvp.Value.PointsIndices.ToArray(), pcCurrentFrameInverse));
                        });
                        // pointArray is renewed for each cloud, so each copy holds only the points
                        // of its own source cloud. The copy is named after the source with
                        // "_copy" and keeps its normal flag and device position.
                        AddPointClouds(pointArray, kvp.Key + "_copy",
                        PointCloudContainer.GetData(kvp.Key).IsNormalCalculated,
                        PointCloudContainer.GetData(kvp.Key).DevicePositionName,"");
                    }
                }
                catch (Exception exception)
                {
                    LogError.logger.Error("Exception Message: " + exception.Message);
                    LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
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
        /// Builds a live preview during scanning. The cloud returns a downsampled list of about
        /// NumberOFPoints points from its active device frame and the inverse of its instrument
        /// frame, and the list is drawn with pointSize (default 0.1). It returns 0 only when a
        /// non-empty list was drawn, and -1 for null, empty or failed results.
        /// </summary>
        public int UpdateVisualization(string name, int NumberOFPoints, float pointSize=0.1f)
        {
            try
            {
                API.Globals.APIPointClouds pCloud = PointCloudContainer.GetData(name);
                List<API.Globals.PointInPointCloud> downsampledCloud = pCloud.GetRangeValues(NumberOFPoints, GetActiveFrameInDevicePosition(pCloud.DevicePositionName),
                    GetInstrument(pCloud.InstrumentName).CoordinateFrame.GetInverse4d());
                if (downsampledCloud != null && downsampledCloud.Count > 0)
                {
                    VisualizeUtilities.AddDownSampledPointCloudsWhileScanning(downsampledCloud, true, name, pointSize);
                    return 0;

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name + ", NumberOFPoints: " + NumberOFPoints);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return -1;
        }
        /// <summary>
        /// Finishes a scan for the named cloud, holding MutexForCalculatingNormalsAfterScanFinish
        /// so that two finishes cannot run at once. An empty name does nothing and returns -1. On
        /// success the cloud is moved into the active device frame, saved and its name stored as a
        /// script variable, and the method returns 0; otherwise it returns -1.
        /// </summary>
        public int FinishScanAndUpdate(string name, bool calculateNormals = true)
        {
            int retVal = -1;
            
            try
            {
                LogError.logger.Info("DisplaName: " + name + ", calculateNormals: " + calculateNormals);
                lock (MutexForCalculatingNormalsAfterScanFinish)
                {
                    if (name != "")
                    {
                        // A missing cloud or one with zero points has its tree node deleted. This
                        // return leaves before the HideAnimation call at the end of the method.
                        if (!PointCloudContainer.IsDataPresent(name) || PointCloudContainer.GetData(name).Size() < 1)
                        {
                            LogError.logger.Info("No Point Cloud Found By This Name Or No Point Clouds were collected:");
                            TreeViewModel.DeleteNode(name);
                            return -1;
                        }
                        var pCloud = PointCloudContainer.GetData(name);
                        // Drops spare list capacity left over from appending points during the
                        // scan.
                        pCloud.Points.TrimExcess();
                        Stopwatch stopwatch = Stopwatch.StartNew();
                        // Points are transformed by the inverse of the instrument's coordinate
                        // frame. The stopwatch times only this step for the debug log.
                        pCloud.UpdatePointCloudsToCoord(GetInstrument(pCloud.InstrumentName).CoordinateFrame.GetInverse4d());
                        stopwatch.Stop();
                        LogError.logger.Debug($"UpdatePointCloudsToCoord took {stopwatch.ElapsedMilliseconds}ms, Size: {pCloud.Points.Count}");
                        LoadingAnimationModel.Instance.ShowAnimation(false, false);

                        // This default color is passed by ref to UpdateAfterScanFinish, so the
                        // call may replace it.
                        byte[] modelColor = new byte[] { 255, 204, 0 };
                        string boundaryPCName = string.Empty;
                        // When normals are requested, CalculateNormalsFinishScan also returns
                        // boundary points. A non-empty boundary becomes its own
                        // PointCloudType_Boundary cloud with point size 0.2 and is combined with
                        // the surface cloud in the tree. Errors in the visualization and boundary
                        // step are caught locally, so the frame transform and save below still
                        // run.
                        if (calculateNormals)
                        {
                            Point3[] boundary;
                            CalculateNormalsFinishScan(name, out boundary);
                            try
                            {
                                VisualizeUtilities.UpdateAfterScanFinish(pCloud, ref modelColor);
                                if (boundary != null && boundary.Length != 0)
                                {

                                    // boundaryPCName is set only here. It stays empty when there
                                    // are no boundary points, and later decides whether a second
                                    // script variable is stored.
                                    boundaryPCName = AddBoundaryPointClouds(boundary, name, pCloud.DevicePositionName, pCloud.InstrumentName, API.Globals.PointCloudType.PointCloudType_Boundary, 0.2f);
                                    bool success = TreeViewModel.CombineSurfaceAndBoundaryPointClouds(name, boundaryPCName);
                                    LogError.logger.Warn("Addded Boundary Points. PC Name: " + name + ". CombineSurfaceAndBoundaryPointClouds returned: " + success);
                                }
                                else if (boundary != null)
                                {
                                    LogError.logger.Error("Could Not Add Boundary Points PC Name: " + name + ". Boundary Points Length: " + boundary.Length);
                                }
                                else
                                {
                                    LogError.logger.Warn("Could Not Add Boundary Points. PC Name: " + name + ". Boundary is null");
                                }


                            }
                            catch (Exception ex)
                            {
                                LogError.logger.Error("Exception Message: " + ex.Message);
                                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                if (boundary != null && boundary.Length != 0)
                                {

                                    LogError.logger.Error("Exception During Adding Boundary Points. PC Name: " + name + ". Boundary Points Length: " + boundary.Length);
                                }
                                else
                                {
                                    LogError.logger.Error("Exception During Adding Boundary Points. PC Name: " + name + ". Boundary is null");
                                }
                            }
                            
                        }
                        else
                        {
                            // Without a fresh calculation, the normal flags come from checking
                            // whether the existing points already carry normals.
                            var checkNormals = CheckIfPointCloudHasNormals(pCloud.Points);
                            pCloud.SetIsNormalsCalculated(checkNormals);
                            pCloud.IsNormalShownInViz = checkNormals;
                            VisualizeUtilities.UpdateAfterScanFinish(pCloud, ref modelColor);
                        }
                        
                        // PointsLineCounts is cleared both before and after the frame update, so
                        // it is empty when this method continues.
                        pCloud.PointsLineCounts.Clear();
                        stopwatch.Restart();
                        var activeFrame = GetActiveFrameInDevicePosition(pCloud.DevicePositionName);
                        // The active frame is copied separately for the point transform and for
                        // the segment matrix, so the two calls do not share one frame object.
                        pCloud.UpdatePointCloudsToFrame(activeFrame.Copy());
                        LogError.logger.Debug($"UpdatePointCloudsToFrame took {stopwatch.ElapsedMilliseconds}ms, Size: {pCloud.Points.Count}");
                        pCloud.PointsLineCounts.Clear();
                        // The Hoops segment receives the transposed transformation matrix of the
                        // same active frame that was applied to the points.
                        VisualizeUtilities.ApplyMatrixToItem(API.Globals.HoopsSegmentKeyIdentifier.POINT_CLOUD,
                                    name, activeFrame.Copy().GetTransformationMatrixTranspose());
                        SaveTreeDetails("");
                        Task AppendFile = new Task(() => AppendPointCloudSavedFile(name));
                        // Here the task is registered before it is started, so it is in
                        // ThreadPoolForPointsSave before it can run.
                        ThreadPoolForPointsSave.Add(AppendFile.Id, AppendFile);
                        AppendFile.Start();
                        // The scanned cloud's name is stored under the "Pointclouds" script
                        // variable. A boundary cloud created above is stored under the same
                        // variable as well.
                        MainWindowModel.ScriptHandle.StoreVariable("Pointclouds", name);
                        if (boundaryPCName != string.Empty)
                        {
                            MainWindowModel.ScriptHandle.StoreVariable("Pointclouds", boundaryPCName);
                        }
                        LogError.logger.Info("PC size: " + PointCloudContainer.GetData(name).Points.Count());

                        retVal = 0;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached after success, after a caught exception and for an empty name. The
            // missing-or-empty-cloud return skips it.
            LoadingAnimationModel.Instance.HideAnimation();
            return retVal;

        }
        /// <summary>
        /// Converts raw values from instrumentCoord with ConvertPtsInPCToOrigCoordNew, replaces the
        /// named cloud's points through UpdatePointClouds, then runs the name-only finish. The
        /// inner result is not checked, so this returns 0 whenever no exception escapes, and also
        /// for an empty name.
        /// </summary>
        public int FinishScanAndUpdate(string name, List<API.Globals.PointInPointCloud> values, API.Globals.CoordinateFrame instrumentCoord, bool calculateNormals = true)
        {

            try
            {
                if (name != "")
                {
                    var ConvertedValues = ConvertPtsInPCToOrigCoordNew(values, instrumentCoord);
                    PointCloudContainer.GetData(name).UpdatePointClouds(ConvertedValues, false);

                    FinishScanAndUpdate(name, calculateNormals);
                }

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
        /// Identical to the previous overload, except that the converted points are appended to the
        /// cloud's existing points instead of replacing them.
        /// </summary>
        public int FinishScanAndUpdateRadian(string name, List<API.Globals.PointInPointCloud> values, API.Globals.CoordinateFrame instrumentCoord, bool calculateNormals = true)
        {

            try
            {
                if (name != "")
                {
                    var ConvertedValues = ConvertPtsInPCToOrigCoordNew(values, instrumentCoord);
                    PointCloudContainer.GetData(name).AppendPointClouds(ConvertedValues, false);

                    FinishScanAndUpdate(name, calculateNormals);
                }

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
        #region Filter value range
        /// <summary>
        /// Returns -1 when the container is null, the name is absent or the query throws. Otherwise
        /// it returns the cloud's own maximum for the filter type.
        /// </summary>
        public double GetMaxValue(string segment_name, API.Globals.FilterDataType type)
        {
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
                    return -1;
                }
                return PointCloudContainer.GetData(segment_name).GetMaxValue(type);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// For IncidenceAngle, normals and then incidence angles are computed on demand and stored
        /// on the cloud before the minimum is read. Other filter types go straight to the cloud's
        /// query. It returns -1 on a missing cloud or an exception.
        /// </summary>
        public double GetMinValue(string segment_name, API.Globals.FilterDataType type)
        {
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
                    return -1;
                }
                if (API.Globals.FilterDataType.IncidenceAngle == type)
                {
                    if (!PointCloudContainer.GetData(segment_name).IsNormalCalculated)
                    {
                        // When normals are missing, the position array is passed to
                        // GetPointNormalVector with the point count, then written back through
                        // UpdateNormalVector.
                        double[,] pc_array = PointCloudContainer.GetData(segment_name).GetPosition();
                        pointcloud_processing_.GetPointNormalVector(pc_array, PointCloudContainer.GetData(segment_name).Points.Count(), null);
                        PointCloudContainer.GetData(segment_name).UpdateNormalVector(pc_array);
                    }
                    if (!PointCloudContainer.GetData(segment_name).IsIncidentAnglesCalculated)
                    {
                        // The array has positions in columns 0–2, normals in 3–5 and incidence in
                        // column 6, which is the layout GetPointsIncidentAngles reads and fills.
                        double[,] pc_array = PointCloudContainer.GetData(segment_name).GetPositionAndIncident();

                        API.Globals.APIPointClouds pc = PointCloudContainer.GetData(segment_name);

                        GetPointsIncidentAngles(pc_array, pc.Points.Count);
                        PointCloudContainer.GetData(segment_name).UpdateIncidentAngles(pc_array);
                    }
                }
                return PointCloudContainer.GetData(segment_name).GetMinValue(type);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name + ", Type: " + type);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// For each row, finds the angle in degrees between the unit vector from the point back to
        /// the origin and the normal in columns 3–5, and writes it to column 6. Example: point
        /// (0,0,2) gives the vector (0,0,-1); normal (0,0,-1) gives a dot of 1 and 0°, (1,0,0)
        /// gives 90°, and (0,0,1) gives 180°.
        /// </summary>
        private void GetPointsIncidentAngles(double[,] point_clouds, int point_cloud_size)
        {
            try
            {
                for (int i = 0; i < point_cloud_size; i++)
                {
                    double magnitude = Math.Sqrt(point_clouds[i, 0] * point_clouds[i, 0] + point_clouds[i, 1] * point_clouds[i, 1] + point_clouds[i, 2] * point_clouds[i, 2]);

                    // A point at the origin has no direction back to it, so its column 6 is left
                    // unchanged.
                    if (magnitude != 0)
                    {

                        double vec_x = -point_clouds[i, 0] / magnitude;
                        double vec_y = -point_clouds[i, 1] / magnitude;
                        double vec_z = -point_clouds[i, 2] / magnitude;

                        double dotproduct = vec_x * point_clouds[i, 3] + vec_y * point_clouds[i, 4] + vec_z * point_clouds[i, 5];
                        // Clamping keeps Acos defined when rounding or a normal longer than one
                        // pushes the dot product just past ±1.
                        dotproduct = API.Globals.MathUtil.Clamp(dotproduct, -1.0, 1.0);
                        // The angle is rounded to float precision before it is stored in the
                        // double array. An exception stops the loop, and later rows keep their
                        // earlier values.
                        point_clouds[i, 6] = (float)(Math.Acos(dotproduct) * 180.0 / Math.PI);
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion Filter value range
        /// <summary>
        /// Returns display_name itself when some cloud has that display name, and an empty string
        /// when none does, when the container is null or on an exception. In effect it tests
        /// whether the name is present.
        /// </summary>
        private string GetPCSSegmentName(string display_name)
        {
            try
            {
                if (PointCloudContainer == null)
                {
                    return string.Empty;
                }
                foreach (API.Globals.APIPointClouds pc in PointCloudContainer.GetAllData())
                {
                    if (pc.DisplayName == display_name)
                    {
                        return pc.DisplayName;
                    }
                }
                return string.Empty;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + display_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return string.Empty;
            }
        }
        /// <summary>
        /// Display names are listed in the container's GetAllData order. A null container gives an
        /// empty list, and an exception returns the names collected so far.
        /// </summary>
        public List<string> GetAllPCName()
        {
            List<string> names = new List<string>();
            try
            {
                if (PointCloudContainer == null)
                {
                    return names;
                }
                foreach (API.Globals.APIPointClouds pc in PointCloudContainer.GetAllData())
                {

                    names.Add(pc.DisplayName);

                }
                return names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return names;
            }
        }
        /// <summary>
        /// The order comes from the tree view. The local list is returned only when that lookup
        /// throws, and it is always empty.
        /// </summary>
        public List<string> GetAllPCNameOrdered()
        {
            List<string> names = new List<string>();
            try
            {
                return GetAllPointCloudsNamesFromTreeview();

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return names;
            }
        }

        /// <summary>
        /// Returns only the clouds whose FeatureNominalType matches, in container order, with the
        /// same empty or partial results as the unfiltered overload.
        /// </summary>
        public List<string> GetAllPCName(API.Globals.FeatureNominalType featureNominalType)
        {
            List<string> names = new List<string>();
            try
            {
                if (PointCloudContainer == null)
                {
                    return names;
                }
                foreach (API.Globals.APIPointClouds pc in PointCloudContainer.GetAllData())
                {
                    if (pc.FeatureNominalType == featureNominalType)
                    {
                        names.Add(pc.DisplayName);
                    }
                }
                return names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return names;
            }
        }
        /// <summary>
        /// Filters clouds by pointCloudType. Every cloud's type is logged at debug level, whether
        /// it matches or not.
        /// </summary>
        public List<string> GetAllPCName(API.Globals.PointCloudType pointCloudType)
        {
            List<string> names = new List<string>();
            try
            {
                if (PointCloudContainer == null)
                {
                    return names;
                }
                foreach (API.Globals.APIPointClouds pc in PointCloudContainer.GetAllData())
                {
                    if (pc.pointCloudType == pointCloudType)
                    {
                        names.Add(pc.DisplayName);
                    }
                    LogError.logger.Debug($"PC name: {pc.DisplayName}. PC type: {pc.pointCloudType}");
                }
                return names;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return names;
            }
        }
        /// <summary>
        /// A missing cloud reports "Calculate Normal" as failed on the UI thread and returns
        /// MP_PROJECT_INPUT_NOT_EXIST. Otherwise CalculateNormalsTh runs either on a new task,
        /// returning MP_TASK_STARTED at once, or inline, returning MP_TASK_SUCCESS once it finishes
        /// without throwing. Its outcome is not inspected in either mode. The task is not stored in
        /// ThreadPoolForPointsSave.
        /// </summary>
        public MPError.ErrorCode CalculateNormal(string segment_name, bool update_hoops, bool calculate_in_separate_thread = true, bool update_pc_save = true)
        {
            try
            {
                if (PointCloudContainer == null || !PointCloudContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("Point clouds is empty or " + segment_name + " not found.");
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MeasureProCommandManager.CommandFinished("Calculate Normal", false);
                    });
                    return ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;

                }
                else
                {
                    if (calculate_in_separate_thread)
                    {
                        new Task(() => CalculateNormalsTh(segment_name, update_hoops, update_pc_save)).Start();
                        return ErrorCode.MP_TASK_STARTED;
                    }
                    CalculateNormalsTh(segment_name, update_hoops, update_pc_save);
                    return ErrorCode.MP_TASK_SUCCESS;
                }


            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }
    }
}
