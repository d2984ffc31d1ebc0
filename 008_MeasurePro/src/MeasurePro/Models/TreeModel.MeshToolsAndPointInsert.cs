using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Utilities;
using MeasurePro.Wrappers;
using System;
using MeasurePro.Wrappers.PointCloudProcessor;
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using FeatureDetails = API.Globals.FeatureDetails;
using System.ComponentModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeasurePro.Views;
using System.Windows.Forms;
using MeasurePro.ViewModels;
using System.Windows.Threading;
using System.Threading.Tasks;
using MeasurePro.DialoguesModels;
using MeasurePro.Properties;
using MeasurePro.Hoops;

namespace MeasurePro.Models
{
    /// <summary>
    /// TreeModel is the Model that handles the features/Data Module for the application
    /// </summary>
    /// <remarks>
    /// It consists of classification of features into box for visual appealing
    /// Each features have its equivalent cloud of points.
    /// Contains functinality to:
    ///     - Display Point Cloud
    ///     - Display Features
    ///     - Get Closest Point
    ///     - CPC
    ///     - SMData
    ///     - DMDD
    ///     - Project Data Maintenance
    ///     - and more..
    /// </remarks>
    public partial class TreeModel
    {
        /// <summary>
        /// Changes the Mesh Data Color
        /// </summary>
        /// <param name="segment_name">
        /// Name of the Mesh Data
        /// </param>
        /// <returns>
        /// API Error Code that specifies Success or Any Failure
        /// </returns>
        public MPError.ErrorCode ChangeMeshDataColor(string segment_name)
        {
            try
            {
                // A missing container or an unknown name returns before any dialog is shown.
                if (MeshDataContainer == null || !MeshDataContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Mesh Data available by this Name: " + segment_name);
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // The dialog runs on the UI thread and this call waits for it. A cancel still
                // returns success.
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    ColorDialog colorDialog = new ColorDialog();
                    colorDialog.CustomColors = VisualizeUtilities.CustomColors;

                    if (colorDialog.ShowDialog() == DialogResult.OK)
                    {
                        VisualizeUtilities.CustomColors = colorDialog.CustomColors;
                        VisualizeUtilities.Red = colorDialog.Color.R;
                        VisualizeUtilities.Green = colorDialog.Color.G;
                        VisualizeUtilities.Blue = colorDialog.Color.B;
                        if (!VisualizeUtilities.UpdateColor(new List<string> { segment_name }, HoopsSegmentKeyIdentifier.MESH))
                        {
                            LogError.logger.Debug("ChangeSingleItem was unsuccessful. Name: " + segment_name);
                        }
                        // The stored colour is updated even when the view update fails, so the
                        // saved details always follow the user's choice.
                        MeshDataContainer.GetData(segment_name).DisplayColor = new PointColor(VisualizeUtilities.Red, VisualizeUtilities.Green, VisualizeUtilities.Blue, ColorFormat.EightBitImage);
                        UpdateMeshDetailsFile(AutoSaveDirectory, segment_name);
                        LogError.logger.Info("Mesh Data color changed. Name: " + segment_name);
                    }
                    else
                    {
                        LogError.logger.Info("Mesh Data color change was cancelled. Name: " + segment_name);
                    }
                }, true);

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
        }

        /// <summary>
        /// Function that simulates sampling points from Mesh Data
        /// </summary>
        /// <param name="segment_name">
        /// Name of the Mesh Data
        /// </param>
        /// <param name="percentage">
        /// The percentage to sample
        /// </param>
        /// <returns>
        /// API Error Code that specifies Success or Any Failure
        /// </returns>
        public MPError.ErrorCode MeshSamplePoints(string segment_name, int percentage = -1)
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false);
                // The sampling task reports its result under the command's name, and the loading
                // animation is hidden by the task itself.
                new Task(() => { CommandManager.MeasureProCommandManager.CommandFinished("Sample Mesh Points", MeshSamplePointsTh(segment_name, percentage)); }).Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return MPError.ErrorCode.MP_TASK_STARTED;
        }

        /// <summary>
        /// Function that simulates sampling points from Mesh Data
        /// </summary>
        /// <param name="segment_name">
        /// Name of the Mesh Data
        /// </param>
        /// <param name="percentage">
        /// The percentage to sample
        /// </param>
        /// <returns>
        /// API Error Code that specifies Success or Any Failure
        /// </returns>
        private MPError.ErrorCode MeshSamplePointsTh(string segment_name, int percentage = -1)
        {
            try
            {
                if (MeshDataContainer == null || !MeshDataContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Mesh Data available by this Name: " + segment_name);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                var meshData = MeshDataContainer.GetData(segment_name);

                if (percentage == -1)
                {
                    // -1 means use the global setting. Any other value is also saved on this
                    // mesh's settings.
                    percentage = MeasureProSetting.MPSettings.ScanParameterSettings.MeshDataSettings.SamplePercentage;
                }
                else
                {
                    MeshDataContainer.GetData(segment_name).MeshDataSettings.SamplePercentage = percentage;
                }

                // The integer division rounds down, for example 1001 vertices at 10 percent gives
                // 100 sampled points. Percentages above 100 give more points than there are
                // vertices.
                int numberOfSampledPointClouds = ((meshData.DataInMesh.Vertices.Count * percentage) / 100);
                Point3[] sampled_point_clouds = new Point3[numberOfSampledPointClouds];

                LogError.logger.Info($"Name: {segment_name}, Vertex Count: {meshData.DataInMesh.Vertices.Count}, Triangles Count: {meshData.DataInMesh.MeshTriangles.Count}, Face Normals Count: {meshData.DataInMesh.FaceNormals.Count}, percentage: {percentage}, numberOfSampledPointClouds: {numberOfSampledPointClouds}");

                if (pointcloud_processing_.SamplePointCloudsFromMesh(meshData.DataInMesh.GetVerticesAndVecticesNormalsInWrapperPoint3(), meshData.DataInMesh.Vertices.Count, meshData.DataInMesh.MeshTriangles.ToArray(), meshData.DataInMesh.GetFaceNormalsInWrapperPoint3(), meshData.DataInMesh.MeshTriangles.Count, numberOfSampledPointClouds, sampled_point_clouds))
                {
                    List<PointInPointCloud> sampled_points = new List<PointInPointCloud>();
                    foreach (var item in sampled_point_clouds)
                    {
                        sampled_points.Add(new PointInPointCloud(item));
                    }

                    // The new cloud is named after the mesh with "_sample" added.
                    AddPointClouds(sampled_points, segment_name + "_sample", true, "", "", null, PointCloudType.PointCloudType_Surface, 0, 0.1f, true);
                }
                else
                {
                    LogError.logger.Warn($"SamplePointCloudsFromMesh returned false");
                }

                LoadingAnimationModel.Instance.HideAnimation();

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Open the Mesh Detail Window
        /// </summary>
        /// <param name="internalName">
        /// Mesh Name which is to be passed to the Mesh Detail Window
        /// </param>
        /// <param name="displayName">
        /// Mesh Name which is to be passed to the Mesh Detail Window
        /// </param>
        /// <returns>
        /// API Error Code that specifies Success or Any Failure
        /// </returns>
        public MPError.ErrorCode OpenMeshDetailsDialog(string internalName, string displayName)
        {
            MPError.ErrorCode returnval = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (MeshDataContainer == null)
                {
                    LogError.logger.Warn("No Mesh Data Available");
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // Presence is checked and the data is fetched with internalName.
                if (MeshDataContainer.IsDataPresent(internalName))
                {
                    MeasureProUtilities.InvokeUIAction(delegate
                    {
                        MainWindowModel.MeshDetailsWindowOpenFunc(MeshDataContainer.GetData(internalName));
                    }, true);
                    returnval = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    LogError.logger.Warn("No Mesh Data Available By Name: " + internalName);
                    returnval = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return returnval;
        }

        /// <summary>
        /// Export Mesh/CAD Data to Stl File Format
        /// </summary>
        /// <param name="segment_name">
        /// Name of the Mesh Data
        /// </param>
        /// <param name="exportCADType">
        /// The Format to Export to Hard Disk
        /// </param>
        /// <param name="sTLExportFormat">
        /// STL Format Export to Hard Disk
        /// </param>
        /// <returns>
        /// API Error Code that specifies Success or Any Failure
        /// </returns>
        public MPError.ErrorCode ExportMesh(string segment_name, ExportCADType exportCADType = ExportCADType.STL, STLExportFormat sTLExportFormat = STLExportFormat.ASCII, string filePath = "")
        {
            try
            {
                LoadingAnimationModel.Instance.ShowAnimation(false);
                LogError.logger.Info("Input Details: Name: " + segment_name + ", ExportCADType " + exportCADType.ToString() + ", STLExportFormat " + sTLExportFormat.ToString() + ", filePath " + filePath);
                new Task(() => { CommandManager.MeasureProCommandManager.CommandFinished("Export Mesh", ExportMeshTh(segment_name, exportCADType, sTLExportFormat, filePath)); }).Start();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return MPError.ErrorCode.MP_TASK_STARTED;
        }

        /// <summary>
        /// Export Mesh/CAD Data to Stl File Format
        /// </summary>
        /// <param name="segment_name">
        /// Name of the Mesh Data
        /// </param>
        /// <param name="exportCADType">
        /// The Format to Export to Hard Disk
        /// </param>
        /// <param name="sTLExportFormat">
        /// STL Format Export to Hard Disk
        /// </param>
        /// <returns>
        /// API Error Code that specifies Success or Any Failure
        /// </returns>
        private MPError.ErrorCode ExportMeshTh(string segment_name, ExportCADType exportCADType, STLExportFormat sTLExportFormat, string filePath)
        {
            try
            {
                if (MeshDataContainer == null || !MeshDataContainer.IsDataPresent(segment_name))
                {
                    LogError.logger.Warn("No Mesh Data available by this Name: " + segment_name);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // When no path is given, the user is asked for a save location.
                if (string.IsNullOrEmpty(filePath))
                {
                    filePath = CFileHandle.GetFileSaveLocation(segment_name, "stl files (*.stl)|*.stl", false);
                }

                // Only STL is written. Other export types finish with success and produce no file.
                if (exportCADType == ExportCADType.STL)
                {
                    MeasureProUtilities.ExportMeshDataToSTL(MeshDataContainer.GetData(segment_name), filePath, sTLExportFormat);
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + segment_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                return MPError.ErrorCode.MP_THREW_EXCEPTION;
            }

            LoadingAnimationModel.Instance.HideAnimation();

            return MPError.ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Insert Point Feature into Data Container and Visualization Tree
        /// </summary>
        /// <remarks>
        /// Calls TreeViewModel.AddPointFeature() and VisualizeUtilities.AddPoint()
        /// Adds the added measured points into the Alignment Coordinate Frame for each device
        /// </remarks>
        /// <param name="val">
        /// Variable that holds all the details of the point Feature
        /// </param>
        /// <param name="devicePositionName">
        /// The DevicePosition to add Point to. If not mentioned, then
        /// The Point gets added to Active Device Position
        /// </param>
        /// <param name="instrumentName">
        /// The Instrument Model that is used (Example Robot)
        /// </param>
        /// <param name="fitView">
        /// if Set to True, then the View moeves to fit Point in View
        /// </param>
        /// <returns>
        /// Insert Point Returns The Internal Name of the point that is added to the Name of The Point and its Feature Type
        /// </returns>
        /// <seealso cref="TreeViewModel.AddPointFeature"/>
        /// <seealso cref="VisualizeUtilities.AddPoint"/>
        public string InsertPoint(PointFeature val, string devicePositionName = "", string instrumentName = "", bool inDeviceFrame = false, bool fitView = true)
        {
            string internal_name;
            try
            {
                if (PointFeatureContainer == null)
                {
                    PointFeatureContainer = new DataContainer<APIFeatureBase>();
                }

                if (val == null)
                {
                    LogError.logger.Warn("Point To Be added is Null.");
                    return string.Empty;
                }

                internal_name = val.FeatureDetails.FeatureName;

                /// Add Feature Item to UI Tree
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    // The tree may rename the feature to keep names unique, so the returned name
                    // replaces the requested one and is used as the key everywhere after this. The
                    // call waits on the UI thread, which keeps internal_name set before the next
                    // line reads it.
                    internal_name = TreeViewModel.AddPointFeature(internal_name, val.FeatureDetails.FeatureNominalType, val.DeviceUsed, val.PointGroupNameInTree);
                }, true);
                val.FeatureDetails.FeatureName = internal_name;

                // An empty or unknown device position falls back to the active one for the
                // instrument. If that also comes back empty, GetData below is given an empty name
                // and the feature is still processed.
                if (string.IsNullOrEmpty(devicePositionName) || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    /// Gets Called only When Called OnlyCreatePointFromScript (More like When we Auto Detect).
                    /// In This Scenario, Point Should be added to Active Device Position by default. 
                    devicePositionName = GetActiveDevicePositionName(instrumentName);
                    if (string.IsNullOrEmpty(devicePositionName))
                    {
                        LogError.logger.Warn("devicePositionName is null even after calling GetActiveDevicePositionName");
                    }
                }

                val.DevicePositionName = devicePositionName;
                DevicePosition device_position = DevicePositionsContainer.GetData(devicePositionName);

                if (val.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    if (!inDeviceFrame)
                    {
                        // A measured point arrives in the alignment frame unless inDeviceFrame is
                        // set, so the inverse of the active frame takes it back to the device
                        // frame before it is drawn. The frame is cloned first so that inversion
                        // does not alter the device position's stored frame.
                        val.ConvertToFrame(device_position.GetActiveFrame().DeepClone().Inverse());
                    }
                    //Points Received are in Device Frame.
                    VisualizeUtilities.AddPoint(val, internal_name, val.FeatureDetails.FeatureName, featureNominalType: FeatureNominalType.Measured);
                    // Convert to Alignment frame.
                    val.ConvertToFrame(device_position.GetActiveFrame());
                    /// Apply the coordinate frame transform such that the feature is
                    /// translated and rotated into the coordinate from whichever frame
                    /// that it was measured into.  This matters only for relative measurements
                    /// since in these measurements devices will be
                    /// oriented to a different frame than they were in when they took the
                    /// 123 point meausurement for aligning.
                    // This function is to rotate the alignment Frame and save all measured points in Alignment Frame with Received Alignment Frame Name.
                    VisualizeUtilities.ApplyMatrixToFeatureItem(val, device_position.GetActiveFrame().GetTransformationMatrixTranspose(), false, fitView);

                    UpdateMeasuredDataInDevicePositions(DataEditOperations.Add, MPDataType.POINT_FEATURES, devicePositionName, internal_name);

                    val.AlignmentFrameName = device_position.GetActiveFrame().DisplayName;

                    // During 3-2-1 alignment picking the measured point is stored but kept out of
                    // both the 3D view and the tree. The tree call does not wait for the UI
                    // thread.
                    if (MPCurrentOperationMode == MPOperationMode.Align321Pick)
                    {
                        VisualizeUtilities.ShowOrHideFeatureSegments(new List<HoopsSegmentKeyIdentifier> { val.FeatureDetails.HoopsSegmentKeyIdentifier }, new List<string> { internal_name }, null, false);
                        MeasureProUtilities.InvokeUIAction(delegate
                        {
                            TreeViewModel.HideOnlyTreeNodeByName(internal_name);
                        }, false);
                    }
                }
                else
                {
                    VisualizeUtilities.AddPoint(val, internal_name, val.FeatureDetails.FeatureName, featureNominalType: val.FeatureDetails.FeatureNominalType);
                    if (MPCurrentOperationMode == MPOperationMode.Align321Pick)
                    {
                        VisualizeUtilities.AddPointTarget(val.Center, internal_name, val.FeatureDetails.FeatureNominalType, val.Normal.ToMathVector(), "");
                    }
                    // Nominal and CAD points are not transformed here. They only record the
                    // alignment that was active when they were added.
                    val.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal = device_position.GetActiveFrame().AlignmentFrameName;
                }

                // The container is locked here because points can arrive from background tasks.
                // The other insert paths in this file add to the container without taking this
                // lock.
                lock (PointFeatureContainer)
                {
                    PointFeatureContainer.Add(internal_name, val);
                }

                // The point is saved before the added event fires, so handlers and scripts see a
                // feature that is already on disk. The script variable FeatureName always holds
                // the name of the last point inserted.
                SavePointsDetails(internal_name);
                SaveTreeDetails("");

                LogError.logger.Debug("Added Point " + internal_name + ", Value: " + val.Center.ToString());

                PointFeatureAddedEventArgs e = new PointFeatureAddedEventArgs(internal_name, val, instrumentName);
                LatestMeasureFeatureAddedInternalName = internal_name;
                MainWindowModel.ScriptHandle.StoreVariable("FeatureName", internal_name);
                PointFeatureAddedEvent?.Invoke(this, e);
                return internal_name;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return string.Empty;
            }
        }

        /// <summary>
        /// Insert Point Feature into Data Container and Visualization Tree in the instrument frame
        /// </summary>
        public string InsertPointFromInstrument(PointFeature val, CoordinateFrame instrumentCoord, string instrumentName = "", bool fitView = true)
        {
            try
            {
                // convert point into the DR frame
                PointFeature pf = (PointFeature)val.ConvertToCoordNew(instrumentCoord.GetInverse4d());
                return (InsertPoint(pf, "", instrumentName, inDeviceFrame: true, fitView: fitView));
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Insert Point Feature into Data Container and Visualization Tree, taking its normal from the CAD frame
        /// </summary>
        public string InsertPointFromCAD(PointFeature val, string cadName)
        {
            try
            {
                if (CadContainer != null && CadContainer.IsDataPresent(cadName))
                {
                    CoordinateFrame cadFrame = CadContainer.GetData(cadName).CoordinateFrame;

                    // convert point into the DR frame
                    PointFeature pf = (PointFeature)val.ConvertToCoordNew(cadFrame.GetInverse4d());
                    val.UpdateNormal(pf.Normal);

                    return (InsertPoint(val, "", "",inDeviceFrame: false));
                }
            }
            catch (System.Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return string.Empty;
        }

        /// <summary>
        /// Insert Point Feature into Data Container and Visualization Tree
        /// </summary>
        /// <remarks>
        /// Calls TreeViewModel.AddPointFeatureBestFit() and VisualizeUtilities.AddPointBestFit()
        /// </remarks>
        /// <param name="val">
        /// Variable that holds all the details of the point Feature
        /// </param>
        /// <param name="devicePositionName">
        /// The DevicePosition to add Point to. If not mentioned, then
        /// The Point gets added to Active Device Position
        /// </param>
        /// <returns>
        /// Insert Point Returns The Internal Name of the point that is added to the Name of The Point and its Feature Type
        /// </returns>
        /// <seealso cref="TreeViewModel.AddPointFeatureBestFit"/>
        /// <seealso cref="VisualizeUtilities.AddPointBestFit"/>
        public string InsertPointBestFit(PointFeature val, string devicePositionName = "", bool inDeviceFrame = false, bool fitView = true)
        {
            string internal_name;
            try
            {
                if (PointFeatureContainer == null)
                {
                    PointFeatureContainer = new DataContainer<APIFeatureBase>();
                }

                if (val == null)
                {
                    LogError.logger.Warn("Point To Be added is Null.");
                    return string.Empty;
                }

                internal_name = val.FeatureDetails.FeatureName;

                /// Add Feature Item to UI Tree
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    internal_name = TreeViewModel.AddPointFeatureBestFit(internal_name, val.FeatureDetails.FeatureNominalType, val.DeviceUsed, val.PointGroupNameInTree);
                }, true);
                val.FeatureDetails.FeatureName = internal_name;

                if (string.IsNullOrEmpty(devicePositionName) || !DevicePositionsContainer.IsDataPresent(devicePositionName))
                {
                    /// Gets Called only When Called OnlyCreatePointFromScript (More like When we Auto Detect).
                    /// In This Scenario, Point Should be added to Active Device Position by default. 
                    devicePositionName = GetActiveDevicePositionName();
                    if (string.IsNullOrEmpty(devicePositionName))
                    {
                        LogError.logger.Warn("devicePositionName is null even after calling GetActiveDevicePositionName");
                    }
                }

                val.DevicePositionName = devicePositionName;
                DevicePosition device_position = DevicePositionsContainer.GetData(devicePositionName);

                if (val.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    // Best-fit points are never converted between frames here, and they are not
                    // saved or announced through the event. The view is always fitted, whatever
                    // fitView says.
                    VisualizeUtilities.AddPointBestFit(val, internal_name, val.FeatureDetails.FeatureName, device_position, inDeviceFrame: true, featureNominalType: FeatureNominalType.Measured);

                    val.AlignmentFrameName = device_position.GetActiveFrame().DisplayName;
                }
                else
                {
                    VisualizeUtilities.AddPointBestFit(val, internal_name, val.FeatureDetails.FeatureName, device_position, inDeviceFrame: true, featureNominalType: val.FeatureDetails.FeatureNominalType);
                    if (MPCurrentOperationMode == MPOperationMode.Align321Pick)
                    {
                        VisualizeUtilities.AddPointTarget(val.Center, internal_name, val.FeatureDetails.FeatureNominalType, val.Normal.ToMathVector(), "");
                    }
                }

                // These dictionary adds throw on a duplicate name, and the catch then returns an
                // empty string. By that point the tree and view entries have already been created.
                BestFitAlignmentViewModel.pointsCollected.Add(internal_name, new Point3D(val.X, val.Y, val.Z));
                BestFitAlignmentViewModel.normalMeasuredCollected.Add(internal_name, val.FeatureDetails.FeatureNominalType);

                PointFeatureContainer.Add(internal_name, val);

                LogError.logger.Debug("Added Point " + internal_name + ", Value: " + val.Center.ToString());

                return internal_name;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return string.Empty;
            }
        }

        public void InsertPointFromProject(PointFeature pointFeature, string currentProjectDirectoryBeingLoaded = "")
        {
            try
            {
                if (PointFeatureContainer == null)
                {
                    PointFeatureContainer = new DataContainer<APIFeatureBase>();
                }

                if (pointFeature == null)
                {
                    LogError.logger.Warn("Point To Be added is Null.");
                    return;
                }

                // The point is cloned so that frame conversions do not change the caller's copy,
                // which is read from the project.
                PointFeature point_feature = pointFeature.DeepClone();
                bool is_instrument_name_updated = false;

                // An empty instrument name is filled from the device position, or failing that
                // from the active instrument. The project file is then rewritten so that the next
                // load finds the name.
                if (string.IsNullOrEmpty(point_feature.InstrumentName))
                {
                    if (!string.IsNullOrEmpty(DevicePositionsContainer.GetData(point_feature.DevicePositionName).InstrumentName))
                    {
                        point_feature.InstrumentName = DevicePositionsContainer.GetData(point_feature.DevicePositionName).InstrumentName;
                    }
                    else
                    {
                        point_feature.InstrumentName = GetActiveInstrumentName();
                        LogError.logger.Info("Instrument Name And Device Position Associated Instrument Name Were Null. Settings the Instrument Name to Active Instrument" + point_feature.InstrumentName);
                    }
                    is_instrument_name_updated = true;
                }

                if (point_feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Measured)
                {
                    //Points Received are in Device Frame.
                    DevicePosition device_position = DevicePositionsContainer.GetData(point_feature.DevicePositionName);
                    string point_from_proj_alignment_frame_name = point_feature.AlignmentFrameName;
                    AlignmentFrame point_from_proj_alignment_frame = null;
                    // A saved frame name that is missing or unknown falls back to the active
                    // frame. The name written back is the display name of whichever frame was
                    // used.
                    if (string.IsNullOrEmpty(point_from_proj_alignment_frame_name) || device_position.GetFrame(point_from_proj_alignment_frame_name) == null)
                    {
                        point_from_proj_alignment_frame = device_position.GetActiveFrame().Copy();
                    }
                    else
                    {
                        point_from_proj_alignment_frame = device_position.GetFrame(point_from_proj_alignment_frame_name).Copy();
                    }

                    point_feature.AlignmentFrameName = point_from_proj_alignment_frame_name = point_from_proj_alignment_frame.DisplayName;

                    LogError.logger.Debug("Point Current Frame" + point_from_proj_alignment_frame);

                    // The stored point is in its alignment frame, so the inverse takes it to the
                    // device frame for drawing. The following conversion restores the
                    // alignment-frame coordinates. The display matrix still comes from the active
                    // frame, not from the saved frame.
                    AlignmentFrame point_instrument_frame = point_from_proj_alignment_frame.Copy().Inverse();

                    LogError.logger.Debug("Point Current Frame Inverse" + point_instrument_frame);
                    point_feature.ConvertToFrame(point_instrument_frame);

                    VisualizeUtilities.AddPoint(point_feature, point_feature.FeatureDetails.FeatureName, point_feature.FeatureDetails.FeatureName,
                                                                    featureNominalType: point_feature.FeatureDetails.FeatureNominalType);
                    // Convert to Alignment frame.
                    point_feature.ConvertToFrame(point_from_proj_alignment_frame);
                    /// Apply the coordinate frame transform such that the feature is
                    /// translated and rotated into the coordinate from whichever frame
                    /// that it was measured into.  This matters only for relative measurements
                    /// since in these measurements devices will be
                    /// oriented to a different frame than they were in when they took the
                    /// 123 point meausurement for aligning.
                    // This function is to rotate the alignment Frame and save all measured points in Alignment Frame with Received Alignment Frame Name.
                    VisualizeUtilities.ApplyMatrixToFeatureItem(point_feature, device_position.GetActiveFrame().GetTransformationMatrixTranspose(), false, false);
                }
                else
                {
                    VisualizeUtilities.AddPoint(point_feature, point_feature.FeatureDetails.FeatureName, point_feature.FeatureDetails.FeatureName,
                                                                    featureNominalType: point_feature.FeatureDetails.FeatureNominalType);
                }

                PointFeatureContainer.Add(point_feature.FeatureDetails.FeatureName, point_feature);

                if (is_instrument_name_updated)
                {
                    UpdatePointsProjectFile(point_feature.FeatureDetails.FeatureName, currentProjectDirectoryBeingLoaded);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Insert Point Feature into Data Container and Visualization
        /// Attach to parent as manual
        /// </summary>
        /// <param name="pointArray">
        /// Holds the List of Point Coordinates
        /// </param>
        /// <param name="point_names">
        /// Names of the Points. Used only if there is one name per point
        /// </param>
        /// <param name="devicePositionName">
        /// Device Position Associated with the Point Received
        /// </param>
        /// <param name="generatedDevice"></param>
        /// <param name="save_reference_point"></param>
        /// <param name="featureNominalType"></param>
        /// <param name="groupName"></param>
        public int InsertPoint(List<Point3D> pointArray, List<string> point_names, string devicePositionName = "", InstrumentType generatedDevice = InstrumentType.None, bool save_reference_point = false, FeatureNominalType featureNominalType = FeatureNominalType.Measured, string groupName = "")
        {
            try
            {
                if (PointFeatureContainer == null)
                {
                    PointFeatureContainer = new DataContainer<APIFeatureBase>();
                }

                int itr = 0;
                bool is_valid_sphere_entry = false;

                // Names are used only when there is exactly one per point. For example, 3 points
                // with 2 names all get the base name "Point", and the tree then decides the final
                // names.
                if (pointArray.Count == point_names.Count)
                {
                    is_valid_sphere_entry = true;
                }

                foreach (Point3D item in pointArray)
                {
                    string feature_name = "Point";
                    if (is_valid_sphere_entry)
                    {
                        /// Point Name valid
                        feature_name = point_names[itr++];
                    }

                    PointFeature pf = new PointFeature(new FeatureDetails(feature_name, FeatureType.Point, featureNominalType), item)
                    {
                        DeviceUsed = generatedDevice,
                        PointGroupNameInTree = groupName
                    };

                    // A failed insert returns an empty string, which is ignored here, so this
                    // method returns 0 even if some points were not added.
                    InsertPoint(pf, devicePositionName);
                }

                return (0);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Names: " + point_names);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

        /// <summary>
        /// Insert Point Feature into Data Container and Visualization
        /// Attach to parent as manual
        /// </summary>
        /// <param name="pointArray">
        /// Holds the List of Point Coordinates
        /// </param>
        /// <param name="point_names">
        /// Names of the Points
        /// </param>
        /// <param name="devicePositionName">
        /// Device Position Associated with the Point Received
        /// </param>
        /// <param name="isnominal"></param>
        /// <param name="groupName"></param>
        private int ImportPoints(List<Point3D> pointArray, List<string> point_names, string devicePositionName = "", FeatureNominalType isnominal = FeatureNominalType.Measured, string groupName = "")
        {
            try
            {
                int numPoints = pointArray.Count;
                // Between 2001 points and the configured maximum, the user is asked to confirm.
                // Above the maximum, the import is refused. A count exactly equal to the maximum
                // passes with no prompt, and so does any count of 2000 or fewer.
                if (numPoints > 2000 && numPoints < MeasureProSetting.MPSettings.MaxPointsImportFromFileOrFromPointClouds)
                {
                    var userResponse = MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Resources.PopNumberofPointsAreMoreThan2000ThisWillTakeSomeTimeToAdd, Resources.PopUpMeasureProProjectHandle, MessageBoxButton.YesNo, MessageBoxImage.Exclamation,false,nameof(ImportPoints),true);

                    if (userResponse == MessageBoxResult.No)
                    {
                        return -1;
                    }
                }
                else if (numPoints > MeasureProSetting.MPSettings.MaxPointsImportFromFileOrFromPointClouds)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Number of Points are more than " + MeasureProSetting.MPSettings.MaxPointsImportFromFileOrFromPointClouds.ToString() + ". Cannot import Point Features.", Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(ImportPoints), true);

                    return -1;
                }

                if (!string.IsNullOrEmpty(groupName))
                {
                    MeasureProUtilities.InvokeUIAction(delegate
                    {
                        // The tree may return a different group name, and that returned name is
                        // the one the points are attached to.
                        groupName = TreeViewModel.AddAPointGroup(groupName, isnominal);
                    }, true);
                }

                InsertPoint(pointArray, point_names, devicePositionName:devicePositionName , featureNominalType: isnominal, groupName: groupName);

                return (0);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Names: " + point_names);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }

    }
    
}
