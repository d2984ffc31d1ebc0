/*
 * Carries out per-feature operations on the features held in FeatureContainer and
 * PointFeatureContainer: property edits, properties display, segment export, plane sub-sampling,
 * LADAR path generation, duplication, mirroring about a plane, and relationship creation. Each
 * public method looks features up by name and wraps its work in a try/catch that logs the
 * exception. Each reports an ErrorCode, starting from MP_TASK_FAILED and moving to a success or
 * started code only once the work gets there. Several methods also report completion to
 * MeasureProCommandManager under a command name. Mirroring and plane sub-sampling run their work
 * off the calling thread, with the loading animation shown until it ends.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using System.Xml.Serialization;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Replaces the stored feature's properties with a copy of val's properties, refreshes its
        /// annotation when the GD&amp;T tolerance length changed, re-applies the radial and planar
        /// offsets, and saves the feature. Only the feature whose FeatureName matches val's is
        /// touched. Returns MP_TASK_SUCCESS after saving, or MP_TASK_FAILED if there is no
        /// container, the name is missing, or any step throws.
        /// </summary>
        public ErrorCode UpdateFeatureProperties(APIFeatureBase val)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;

            try
            {
                string name = val.FeatureDetails.FeatureName;

                if (FeatureContainer == null || !FeatureContainer.IsDataPresent(name))
                {
                    LogError.logger.Warn("No Features available or " + name + " not found.");
                    return ret;
                }

                // The comparison has to be made before the assignment below, because afterwards
                // the stored and incoming tolerance lengths are equal and the change could no
                // longer be detected.
                bool toleranceLengthChanged = FeatureContainer.GetData(name).FeatureProperties.GDTToleranceLength != val.FeatureProperties.GDTToleranceLength;

                FeatureContainer.GetData(name).FeatureProperties = new FeatureProperties(val.FeatureProperties);

                if(toleranceLengthChanged)
                {
                    // The annotation refresh receives a deep clone, so the stored feature object
                    // itself is not passed to the visualizer.
                    VisualizeUtilities.UpdateNewAnnotation(DeepCopyAClass.DeepClone(FeatureContainer.GetData(name)), true);
                }

                // Offsets are applied through their update methods on the newly assigned
                // properties object, after the copy constructor has run, using the values carried
                // in val.
                FeatureContainer.GetData(name).FeatureProperties.UpdateRadialOffset(val.FeatureProperties.Offsets.RadialOffset);
                FeatureContainer.GetData(name).FeatureProperties.UpdatePlanarOffset(val.FeatureProperties.Offsets.PlanarOffset);             

                // Saving happens only after the properties, annotation and offsets are all
                // updated, so the saved details reflect every step above.
                SaveFeaturesDetails(name);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Fetches the feature by its internal name and asks the features model, on the UI thread,
        /// to show it under display_name. The properties tab is opened only when that call returns
        /// 0. The method returns MP_TASK_STARTED whenever no exception occurs, even if nothing was
        /// shown, and reports the shown flag as the command result.
        /// </summary>
        public ErrorCode DisplayFeatureProperties(string internal_name, string display_name)
        {
            APIFeatureBase feature_details;
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;

            try
            {
                feature_details = FeatureContainer.GetData(internal_name);
                bool shown = false;
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (MainWindowModel.FeaturesModel.DisplayFeatureProperties(feature_details, display_name) == 0)
                    {
                        MainWindowModel.MainWin.DisplayFeaturePropertiesTab();
                        shown = true;
                    }
                });
                // The display has run on the UI thread by now, and is reported under the command's
                // name.
                ret = ErrorCode.MP_TASK_STARTED;
                MeasureProCommandManager.CommandFinished("Feature Properties Menu", shown);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // This path returns MP_TASK_FAILED, which the command manager reports itself.
                MeasureProCommandManager.CommandFinished("Finished Feature Properties", false);
            }
            return ret;
        }

        /// <summary>
        /// Collects the Hoops segment keys of the named features and passes them, with the names,
        /// to VisualizeUtilities for export to files. The method's result is whatever that export
        /// returns. It returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION when both containers are
        /// empty or null, or when names is null or empty.
        /// </summary>
        public ErrorCode ExportFeatureAsCADHSFFile(List<string> names)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;

            try
            {
                // The early exit needs both containers to be empty; a name list made only of point
                // features is accepted when FeatureContainer has nothing.
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                    {
                        LogError.logger.Warn("No Feature available");
                        return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    }
                }

                if (names == null || names.Count < 1)
                {
                    LogError.logger.Warn("Input Features list is null.");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                LogError.logger.Info("Input Details: Names: " + names.ToString2<string>(","));

                // HoopsKeys and file_names are appended together for each resolved name, so index
                // i in one list always matches index i in the other when they reach the export
                // call.
                List<HoopsSegmentKeyIdentifier> HoopsKeys = new List<HoopsSegmentKeyIdentifier>();
                List<string> file_names = new List<string>();

                foreach (string name in names)
                {
                    try
                    {
                        APIFeatureBase val;

                        // FeatureContainer is searched first, so a name present in both containers
                        // is exported from the feature container. Names found in neither are
                        // skipped without a log entry.
                        if (FeatureContainer.IsDataPresent(name))
                        {
                            val = FeatureContainer.GetData(name);
                        }
                        else if (PointFeatureContainer.IsDataPresent(name))
                        {
                            val = PointFeatureContainer.GetData(name);
                        }
                        else
                        {
                            continue;
                        }

                        HoopsKeys.Add(val.FeatureDetails.HoopsSegmentKeyIdentifier);
                        file_names.Add(name);
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + name);
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
                ret = VisualizeUtilities.ExportFeatureSegmentToAFile(HoopsKeys, file_names);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Sub-samples a stored plane at its own SamplingSpacing and inserts the resulting points
        /// as "Sampled Point" entries. The work runs on a thread-pool task while the loading
        /// animation is shown. Returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION for an empty
        /// container and MP_INPUTS_INVALID_PARAMETER if the name is missing or not a plane. It
        /// returns MP_TASK_FAILED when the plane has fewer than three vertices, since nothing is
        /// sampled then.
        /// </summary>
        public async Task<ErrorCode> SubSamplePlaneFeature(string name)
        {
            Plane3d plane;

            ErrorCode ret = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Feature available");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                // The type check reads FeatureDetails.Featuretype before the cast below, so the
                // cast to Plane3d happens only for plane features.
                if (!FeatureContainer.IsDataPresent(name) || FeatureContainer.GetDataPair(name).Value.FeatureDetails.Featuretype != FeatureType.Plane)
                {
                    LogError.logger.Warn(name + " does not exist or is not a plane.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                plane = (Plane3d)FeatureContainer.GetDataPair(name).Value;
                if (plane.Vertices != null && plane.Vertices.Count >= 3)
                {
                    LoadingAnimationModel.Instance.ShowAnimation();
                    await Task.Run(() =>
                    {
                        List<Point3D> sampled_points = new List<Point3D>();

                        // ret is captured by the lambda, so the sub-sampling result set here is
                        // what the method returns after the await. The points are inserted
                        // whatever that result is; an empty sampled_points list gives an empty
                        // name list.
                        ret = MainWindowModel.FeaturesModel.SubSamplePlane(plane, plane.FeatureProperties.SamplingSpacing, sampled_points);

                        // Every sampled point gets the same name, one per point; e.g. 12 sampled
                        // points give 12 "Sampled Point" names, which keeps the name list the same
                        // length as the point list.
                        List<string> sampled_points_name = Enumerable.Repeat("Sampled Point", sampled_points.Count).ToList();
                        InsertPoint(sampled_points, sampled_points_name, "", InstrumentType.None, false, plane.FeatureDetails.FeatureNominalType, "Sampled Plane Points");
                    });
                    LoadingAnimationModel.Instance.HideAnimation();
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The animation is hidden here as well, because an exception in the task skips the
                // HideAnimation call after the await.
                LoadingAnimationModel.Instance.HideAnimation();
            }
            return ret;
        }

        /// <summary>
        /// Builds a scan path for a stored plane on the LADAR named by instrumentName. Boundary
        /// points and the centre are moved into the instrument's own coordinates, and then either a
        /// rectangle path or a contour path from a sub-sampled mesh is generated. savePath is
        /// passed through to the LADAR call. Returns MP_INSTRUMENT_NOT_FOUND, after an error box,
        /// when no LADAR handle is found.
        /// </summary>
        public ErrorCode GeneratePlanePath(string name, string instrumentName = "", bool savePath = true, bool contourPath = false)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Feature available");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (!FeatureContainer.IsDataPresent(name) || FeatureContainer.GetDataPair(name).Value.FeatureDetails.Featuretype != FeatureType.Plane)
                {
                    LogError.logger.Warn(name + " does not exist or is not a plane.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                LADARHandle ladarHandle = GetLADARFromName(instrumentName);
                if (ladarHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        "LADAR " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "GeneratePlanePath", true);
                    LoadingAnimationModel.Instance.HideAnimation();
                    return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                var pair = FeatureContainer.GetDataPair(name);
                Plane3d plane = (Plane3d)pair.Value;
                List<Point3D> path_points_original = new List<Point3D>();
                List<int> indices = new List<int>();

                // The margin around the feature comes from the LADAR's path-generation settings
                // and enlarges the boundary in both branches below.
                double areaAroundTheFeature = ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                Point3D centre = plane.GetCenter();
                SpatialVector3d normal = plane.GetNormal();
                AlignmentFrame devicePositionAlignmentFrame;
                // A nominal plane that was converted from a measured one is taken back through the
                // alignment it was converted under. If that alignment can no longer be found, or
                // for any other plane, the active frame of the instrument's active device position
                // is used.
                if (plane.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                    plane.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                {
                    devicePositionAlignmentFrame = GetDevicePositionAlignmentFrame(plane.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                    if (devicePositionAlignmentFrame == null)
                    {
                        devicePositionAlignmentFrame = GetActiveFrameInActiveDevicePosition(instrumentName);
                    }
                }
                else
                {
                    devicePositionAlignmentFrame = GetActiveFrameInActiveDevicePosition(instrumentName);
                }

                // With more than three vertices, i.e. four or more, the plane's own outline is
                // used: it is copied point by point, so the shift and conversions below change
                // only the copies, and the stored vertices stay as they are.
                if (plane.Vertices != null && plane.Vertices.Count > 3)
                {
                    foreach (Point3D point in plane.Vertices)
                    {
                        path_points_original.Add(new Point3D(point.X, point.Y, point.Z));
                    }

                    // The copied outline is pushed outward on the plane by the margin before any
                    // frame conversion, so the margin is measured in the plane's own coordinates.
                    MainWindowModel.FeaturesModel.ShiftPointsOnPlane(path_points_original, areaAroundTheFeature, plane);

                    // Each point is first taken out of the alignment frame and then through the
                    // instrument inverse. The result is written back into the same Point3D object,
                    // so the list ends up holding instrument coordinates.
                    foreach (Point3D point in path_points_original)
                    {
                        point.ConvertToFrameInverseWoShift(devicePositionAlignmentFrame);
                        MeasureProUtilities.InversePoint(point, out Point3D point_Mtd, instrumentName);
                        point.X = point_Mtd.X;
                        point.Y = point_Mtd.Y;
                        point.Z = point_Mtd.Z;
                    }
                }
                else
                {
                    // Without a usable outline, a rectangle centred on the plane is built from
                    // half its length and width plus the margin. For example, Length 100, Width 40
                    // and margin 5 give half-sizes 55 and 25, so the corners are (55,25),
                    // (-55,25), (-55,-25) and (55,-25) in the plane's 2D axes.
                    List<Point2D> corners2d = new List<Point2D>();

                    double rectangle_length = plane.Length / 2 + areaAroundTheFeature;
                    double rectangle_width = plane.Width / 2 + areaAroundTheFeature;

                    corners2d.Add(new Point2D(rectangle_length, rectangle_width, new Matrix3d(true)));
                    corners2d.Add(new Point2D(-rectangle_length, rectangle_width, new Matrix3d(true)));
                    corners2d.Add(new Point2D(-rectangle_length, -rectangle_width, new Matrix3d(true)));
                    corners2d.Add(new Point2D(rectangle_length, -rectangle_width, new Matrix3d(true)));

                    foreach (Point2D corner in corners2d)
                    {
                        // Each corner is lifted into 3D about the plane centre and normal, then
                        // goes through the same frame and instrument conversions as outline
                        // points.
                        Point3D v = corner.To3D(centre, normal.ToMathVector());
                        v.ConvertToFrameInverseWoShift(devicePositionAlignmentFrame);
                        MeasureProUtilities.InversePoint(v, out Point3D v_mtd, instrumentName);
                        path_points_original.Add(v_mtd);
                    }
                }

                // The centre is converted only after the corners above have used it in plane
                // coordinates. The normal goes through the matching frame and instrument rotation,
                // so the centre and normal handed to the LADAR are both in instrument terms.
                centre.ConvertToFrameInverseWoShift(devicePositionAlignmentFrame);
                MeasureProUtilities.InversePoint(centre, out Point3D centre_cpp, instrumentName);
                centre = centre_cpp;
                MeasureProUtilities.InverseRotateNormals(normal.ToMathVector().ConvertToNormalToFrame(devicePositionAlignmentFrame), out Vector3D normal_cpp, instrumentName);

                LogError.logger.Info("Converted Measured Point " + plane.DisplayName + " to this Frame: " + devicePositionAlignmentFrame.DisplayName + " . New Center: " + centre.ToString());

                var plane_length = plane.Length;
                var plane_width = plane.Width;

                // The boundary list gates both kinds of path. The rectangle path is built from the
                // converted centre and the plane's length and width, not from the boundary points;
                // only the contour path uses the boundary points.
                if (path_points_original.Count > 0)
                {
                    if (!contourPath)
                    {
                        ladarHandle.GenerateRectanglePath(centre, plane_length, plane_width, savePath);
                    }
                    else
                    {
                        // The sub-sampling step is a tenth of the shorter side, capped at 1000.
                        // For example, 200 by 50 gives steps 20 and 5, so 5 is used; 20000 by
                        // 15000 gives 2000 and 1500, so the cap of 1000 applies.
                        double spacing = plane.Length / 10;
                        double spacing_y = plane.Width / 10;
                        double sub_sampling_area = spacing;

                        if (spacing_y < spacing)
                            sub_sampling_area = spacing_y;

                        if (sub_sampling_area > 1e3)
                            sub_sampling_area = 1e3;

                        List<Point3D> path_points = new List<Point3D>();
                        // A temporary plane in instrument coordinates is built from the converted
                        // centre, normal and boundary. It is sampled, and the samples are meshed
                        // with the same step; the mesh indices then drive the contour path
                        // together with the sampled points.
                        Plane3d pathPlane = new Plane3d(plane.FeatureDetails, centre, normal_cpp.ToSpatialVector, path_points_original);
                        ret = MainWindowModel.FeaturesModel.SubSamplePlane(pathPlane, sub_sampling_area, path_points);
                        List<Point3D> outVertices = new List<Point3D>();
                        List<int> outIndices = new List<int>();
                        ret = MainWindowModel.FeaturesModel.CreateMeshFromSubSampledPlane(path_points, pathPlane, 4, sub_sampling_area, ref outVertices, ref outIndices);

                        ladarHandle.GenerateContourPathFromPlane(path_points, outIndices.ToArray(), savePath);
                    }
                    ret = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Generates offline LADAR paths on the active LADAR for each named feature. Circles,
        /// polygon features and slot features get their own path calls, and other types are
        /// skipped. Completion is always reported to both "LD Generate Path and Scan" commands:
        /// with false on an empty container, otherwise with the last ret. On the normal path the
        /// main command also receives the feature names and the active LADAR's scan resolution,
        /// margin and vertical-scanning setting.
        /// </summary>
        public ErrorCode GenerateOfflinePathForFeatures(List<string> featureNames)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Feature available");
                    MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                    MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", false);
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                // Every path call is made with runInBackGround false.
                bool runInBackGround = false;
                foreach (var name in featureNames)
                {
                    try
                    {
                        if (FeatureContainer.IsDataPresent(name))
                        {
                            APIFeatureBase feature = FeatureContainer.GetData(name);
                            // The type checks are tried in order, circle first, then polygon, then
                            // slot, and the first match decides which path generator is used.
                            Circle3d circle = feature as Circle3d;
                            if (circle != null)
                            {
                                Point3D center = new Point3D(feature.GetCenter());
                                Vector3D normal = feature.GetNormal().ToMathVector();

                                LogError.logger.Info("Current Point " + feature.DisplayName + " center: " + center.ToString() +
                                    ". Normals: " + normal.ToString());

                                // The frame rule matches the plane path: a nominal circle
                                // converted from a measured one uses its recorded alignment, or
                                // the active device-position frame if that alignment is gone. Any
                                // other circle uses the active frame directly.
                                if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                                    feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    AlignmentFrame devicePositionAlignmentFrame = GetDevicePositionAlignmentFrame(feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                    if (devicePositionAlignmentFrame != null)
                                    {
                                        LogError.logger.Info("Converted Nominal Point " + feature.DisplayName + " to this Frame: " + devicePositionAlignmentFrame.DisplayName + ". New Center: " + center.ToString());
                                    }
                                    else
                                    {
                                        devicePositionAlignmentFrame = GetActiveFrameInActiveDevicePosition();
                                        LogError.logger.Info("Converted Nominal Point " + feature.DisplayName + " to this Frame: " + devicePositionAlignmentFrame.DisplayName +
                                            ". Since " + feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + center.ToString());
                                    }
                                    center.ConvertToFrameInverse(devicePositionAlignmentFrame);
                                    normal = normal.ConvertToNormalToFrame(devicePositionAlignmentFrame);
                                }
                                else
                                {
                                    AlignmentFrame activeFrame = GetActiveFrameInActiveDevicePosition();
                                    center.ConvertToFrameInverse(activeFrame);
                                    normal = normal.ConvertToNormalToFrame(activeFrame);
                                    LogError.logger.Info("Converted Measured Point " + feature.DisplayName + " to this Frame: " + activeFrame.DisplayName +
                                        " . New Center: " + center.ToString() + ". Normals: " + normal.ToString());
                                }

                                // The circle is converted into the coordinates of its own
                                // instrument. A deep clone then receives the new centre and
                                // normal, so the stored circle keeps its original geometry.
                                MeasureProUtilities.InversePoint(center, out Point3D center_cpp, feature.InstrumentName);
                                MeasureProUtilities.InverseRotateNormals(normal, out Vector3D normal_cpp, feature.InstrumentName);
                                Circle3d convertedCircle = DeepCopyAClass.DeepClone(circle);
                                convertedCircle.SetCenter(center_cpp);
                                convertedCircle.SetNormal(normal_cpp.ToSpatialVector);
                                ret = MainWindowModel.GetActiveLADAR().GeneratePlanarPathOfflineForCircle(convertedCircle, runInBackGround, true);
                            }
                            else
                            {
                                PolygonFeature rect = feature as PolygonFeature;
                                if (rect != null)
                                {
                                    // Rectangles and slots are passed as stored, without the frame
                                    // and instrument conversion applied to circles.
                                    ret = MainWindowModel.GetActiveLADAR().GeneratePlanarPathOfflineForRectangle(rect, runInBackGround, true);
                                }
                                else
                                {
                                    SlotFeature slot = feature as SlotFeature;
                                    if (slot != null)
                                    {
                                        ret = MainWindowModel.GetActiveLADAR().GeneratePlanarPathOfflineForSlot(slot, runInBackGround, true);
                                    }
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        LogError.logger.Error("Exception Input Details: Name: " + name);
                        LogError.logger.Error("Exception Message: " + e.Message);
                        LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", new object[] { featureNames, MainWindowModel.GetActiveLADAR().LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution,
                MainWindowModel.GetActiveLADAR().LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature,
                MainWindowModel.GetActiveLADAR().LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning, true}
            , ret);
            MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", ret);
            return ret;
        }

        /// <summary>
        /// Inserts a deep clone of the named feature as a new feature called its display name plus
        /// "-Copy", in the same device position, with the same nominal type, into currentGroupName.
        /// The deep clone keeps the copy and the original independent.
        /// </summary>
        public ErrorCode CreateDuplicateFeature(string displayName, string currentGroupName)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FeatureContainer == null || FeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Feature available");
                    return ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }

                if (!FeatureContainer.IsDataPresent(displayName))
                {
                    LogError.logger.Warn(displayName + " does not exist or is not a plane.");
                    return ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                }

                APIFeatureBase feature = FeatureContainer.GetDataDeepClone(displayName);
                InsertFeature(feature, feature.DisplayName + "-Copy", feature.DevicePositionName, feature.FeatureDetails.FeatureNominalType, false, currentGroupName);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Mirrors the named features about a plane on a background task. When planeName is empty,
        /// the plane is chosen in a dialog on the UI thread; if the choice is cancelled or empty,
        /// an error box is shown and MP_TASK_FAILED is returned. Returns MP_TASK_STARTED once the
        /// task is launched; the animation is hidden and the command is reported by
        /// MirrorFeaturesTh when it ends.
        /// </summary>
        public ErrorCode MirrorFeatures(List<string> segment_names, string planeName = "", bool CreateANewOneOrUpdateThis = true)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;

            try
            {
                if (string.IsNullOrEmpty(planeName))
                {
                    DataSelection dataSelection = null;
                    bool planeSelected = false;
                    // The dialog runs inside a UI-thread action. planeName, the flag and
                    // planeSelected are captured locals, so the choice made there is visible to
                    // the code after this call.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        dataSelection = new DataSelection();
                        dataSelection.Title = Resources.DialogueTitleSelectPlaneForMirroringFeature;

                        dataSelection.AddComboBox(TreeViewModel.GetAllFeatureNames(FeatureType.Plane));

                        dataSelection.ShowDialog();
                        if (dataSelection.DialogResult.GetValueOrDefault() && dataSelection.selectedData.Count > 0)
                        {
                            planeName = dataSelection.selectedData[0];
                            CreateANewOneOrUpdateThis = true;
                            planeSelected = true;
                        }
                        else
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpPleaseSelectAPlaneAndTryAgain, Resources.PopUpMeasureProHandle,
                            MessageBoxButton.OK, MessageBoxImage.Error, false, "MirrorFeatures", true);
                        }
                    });
                    if (planeSelected)
                    {
                        // The chosen plane is looked up again, because the dialog offers names and
                        // the plane may no longer be stored under that name.
                        if (!FeatureContainer.IsDataPresent(planeName))
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpCouldNotFindPlane + planeName + ". " + Resources.PopUpPleaseMakeSurePlaneIsNotDeletedOrRenamed,
                            Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "MirrorFeatures", true);
                        }
                        else
                        {
                            LoadingAnimationModel.Instance.ShowAnimation();
                            // The task is created and started without being awaited, so this
                            // method returns while mirroring is still running.
                            new Task(() => MirrorFeaturesTh(segment_names, planeName, CreateANewOneOrUpdateThis)).Start();
                            ret = ErrorCode.MP_TASK_STARTED;
                        }
                    }
                }
                else
                {
                    LoadingAnimationModel.Instance.ShowAnimation();
                    new Task(() => MirrorFeaturesTh(segment_names, planeName, CreateANewOneOrUpdateThis)).Start();
                    ret = ErrorCode.MP_TASK_STARTED;
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("Mirror Features", false);
            }
            return ret;
        }

        /// <summary>
        /// Mirrors each named feature or point about the plane planeName, inserting each successful
        /// result as a new entry named after the original with "-mirrored". A name found in neither
        /// container is logged and skipped. The command reports success when at least one mirror
        /// succeeded.
        /// </summary>
        public void MirrorFeaturesTh(List<string> segment_names, string planeName, bool CreateANewOneOrUpdateThis = true)
        {
            bool Finished_successfully = false;
            try
            {
                // The flag is set to true before the loop, so the copy-and-insert branch runs for
                // every name that is found.
                CreateANewOneOrUpdateThis = true;
                LogError.logger.Warn("Mirroring Features " + segment_names.ToString2<string>(",") + " Along Plane: " + planeName + ", CreateANewOneOrUpdateThis: " + CreateANewOneOrUpdateThis.ToString());
                foreach (var name in segment_names)
                {
                    if (FeatureContainer != null && FeatureContainer.IsDataPresent(name))
                    {
                        // The plane is fetched with an as-cast, so a name that is not a Plane3d
                        // yields null, which is then handed to MirrorFeature.
                        Plane3d plane = FeatureContainer.GetData(planeName) as Plane3d;
                        if (CreateANewOneOrUpdateThis)
                        {
                            // Mirroring is applied to a deep clone, so the original stays in the
                            // container and the mirror is added alongside it. Mirrored features
                            // are always inserted as Measured with an empty device-position name.
                            APIFeatureBase feature = FeatureContainer.GetDataDeepClone(name);
                            ErrorCode ret = feature.MirrorFeature(plane);
                            if (ret == ErrorCode.MP_TASK_SUCCESS)
                            {
                                InsertFeature(feature, feature.FeatureDetails.FeatureName + "-mirrored", "", FeatureNominalType.Measured);
                                Finished_successfully = true;
                            }
                            else
                            {
                                LogError.logger.Warn("Ret: " + ret);
                            }
                        }
                    }
                    else if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(name))
                    {
                        Plane3d plane = FeatureContainer != null ? FeatureContainer.GetData(planeName) as Plane3d : null;
                        if (CreateANewOneOrUpdateThis)
                        {
                            PointFeature feature = PointFeatureContainer.GetDataDeepClone(name) as PointFeature;
                            ErrorCode ret = feature.MirrorFeature(plane);
                            if (ret == ErrorCode.MP_TASK_SUCCESS)
                            {
                                InsertPoint(feature, feature.FeatureDetails.FeatureName + "-mirrored", "", false, true);
                                Finished_successfully = true;
                            }
                            else
                            {
                                LogError.logger.Warn("Ret: " + ret);
                            }
                        }
                    }
                    else
                    {
                        LogError.logger.Warn("Feature Container is empty or " + name + " not found.");
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // These calls sit after the try/catch, so the animation is hidden and the command
            // reported even when the loop throws part way through.
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("Mirror Features", Finished_successfully);
        }

        /// <summary>
        /// Looks up both features by name, computes the relationship of the given type between
        /// them, then sizes its visualizer, stores it, displays it and saves its display name in
        /// the script variable "RelationshipName". Any result other than MP_TASK_SUCCESS from the
        /// calculation is returned at once, and nothing is stored or shown.
        /// </summary>
        public ErrorCode CalculateRelationshipAndAdd(string dimensionName, string feature1Name, string feature2Name, RelationshipType dimensionType)
        {
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                LogError.logger.Info(" dimensionName: " + dimensionName + " feature1Name: " + feature1Name +
                    " feature2Name: " + feature2Name + " dimensionType: " + dimensionType.ToString());

                APIFeatureBase feature1 = GetFeature(feature1Name);
                APIFeatureBase feature2 = GetFeature(feature2Name);

                RelationshipDetails dimension_details = new RelationshipDetails(dimensionName, dimensionType);

                ret = CalculateRelationship(feature1, feature2, dimension_details);
                if (ret != ErrorCode.MP_TASK_SUCCESS)
                {
                    return ret;
                }

                // The visualizer size is set before the details are inserted, so the stored
                // relationship already carries it when it is displayed.
                SetVisualizerSize(dimension_details);
                InsertRelationshipDetails(dimension_details);
                RelationshipViewModel.DisplayRelationshipDetails(dimension_details, false);
                MainWindowModel.ScriptHandle.StoreVariable("RelationshipName", dimension_details.DisplayName);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }
    }

}
