/*
 * Turns feature geometry into scan-path parameter structures for the laser radar device and asks
 * the device to generate a planar path from them. The geometry can be two corner points, a centre
 * with sizes, a slot, a cone, a tessellated mesh or a 3D circle. Most methods first map centres
 * and axes from the measurement frame into the instrument's frame, then take scan spacing,
 * direction and margins from the shared path-generation settings. Each online call stores its
 * savePath flag in SaveGeneratedPaths just before the device call. The int methods start at -1 and
 * return it unchanged when the device is disconnected, missing or throws; otherwise they return
 * the SDK code. The offline circle method also inserts the path into the tree and runs a simulated
 * point-cloud collection.
 */
using System;
using System.Collections.Generic;
using MeasurePro.Utilities;
using System.Windows;
using System.ComponentModel;
using System.IO;
using System.Threading;
using System.Linq;
using System.Diagnostics;
using System.Reflection;
using MeasurePro.Properties;
using MeasurePro.Simulation;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    public partial class LADARHandle : Instruments.Instrument
    {
        #region userInterface
        /// <summary>
        /// Builds a rectangle scan from two opposite corners, using the points exactly as given
        /// with no frame conversion. The centre is their midpoint, length is their distance in the
        /// x-y plane and width is their z difference, with the axis fixed at +Z. For example,
        /// (0,0,0) and (3,4,2) give centre (1.5,2,1), length 5 and width 2. Points after the first
        /// two are ignored. Fewer than two points only logs and returns -1, and a null array throws
        /// inside the try, so it also returns -1.
        /// </summary>
        public int GenerateRectanglePath(LadarInterfaceCSharpWrapper.Vector3[] points, bool savePath = true)
        {
            var sdkReturnedValue = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        if (points.Length >= 2)
                        {
                            // The centre and direction vector are built here so that the
                            // per-component assignments below have targets to write into.
                            LadarInterfaceCSharpWrapper.ScanParamsRectangleCSharp scanParamsRectangle = new LadarInterfaceCSharpWrapper.ScanParamsRectangleCSharp()
                            {
                                centre = new LadarInterfaceCSharpWrapper.Vector3(),
                                direction_vector = new LadarInterfaceCSharpWrapper.Vector3()
                            };

                            // The midpoint of the two corners becomes the rectangle centre.
                            scanParamsRectangle.centre.x = (points[0].x + points[1].x) / 2;
                            scanParamsRectangle.centre.y = (points[0].y + points[1].y) / 2;
                            scanParamsRectangle.centre.z = (points[0].z + points[1].z) / 2;
                            // The axis is always +Z in this overload, whatever the corners are.
                            scanParamsRectangle.direction_vector.x = 0;
                            scanParamsRectangle.direction_vector.y = 0;
                            scanParamsRectangle.direction_vector.z = 1;

                            // Only x and y enter the length, so corners that differ diagonally in
                            // the horizontal plane still give one straight length. The z
                            // difference is kept separately as the width.
                            double delX = points[0].x - points[1].x;
                            double delY = points[0].y - points[1].y;
                            // The square root is taken in double and then narrowed to float to fit
                            // the SDK field.
                            scanParamsRectangle.length = (float)Math.Sqrt(delX * delX + delY * delY);
                            scanParamsRectangle.width = Math.Abs(points[0].z - points[1].z);
                            // Line spacing comes from the shared ScanResolution setting, so
                            // changing that setting changes every path this file builds.
                            scanParamsRectangle.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                            // IsVerticalScanning false means horizontal lines and true means
                            // vertical lines. The same choice is repeated in each generator below.
                            if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                            {
                                scanParamsRectangle.direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                            }
                            else
                            {
                                scanParamsRectangle.direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                            }

                            // area_around_feature is not assigned in this overload, so the log
                            // shows whatever value the new structure holds.
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"Parameters for feature generation: Center - {scanParamsRectangle.centre.x}, {scanParamsRectangle.centre.y}, {scanParamsRectangle.centre.z}" +
                                                                                  $" Width - {scanParamsRectangle.width} Length - {scanParamsRectangle.length} Axis - {scanParamsRectangle.direction_vector.x}, {scanParamsRectangle.direction_vector.y}, {scanParamsRectangle.direction_vector.z}" +
                                                                                  $" Area - {scanParamsRectangle.area_around_feature} Spacing - {scanParamsRectangle.line_spacing} Direction - {scanParamsRectangle.direction}");

                            // SaveGeneratedPaths is a shared property. It is set right before the
                            // device call and is not reset afterwards, so it keeps this call's
                            // flag until the next generator runs.
                            SaveGeneratedPaths = savePath;
                            // The parameters are passed by ref, so the device can write back into
                            // scanParamsRectangle.
                            sdkReturnedValue = laserRadarDevice.GeneratePlanarPathForRectangle(ref scanParamsRectangle);

                            // Zero is success. Any other code is reported to the script error
                            // message and still returned to the caller.
                            if (sdkReturnedValue != 0)
                            {
                                SetInstrumentErrorMessageForScript(sdkReturnedValue);
                            }
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"SDK Returned: {sdkReturnedValue.ToString()}, SaveGeneratedPaths: {SaveGeneratedPaths}");
                        }
                        else
                        {
                            MeasurePro.Utilities.ErrorHandle.LogError.logger.Debug("Points size is: " + points.Length);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged and swallowed, so callers only ever see the -1 default
                // after a failure.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return sdkReturnedValue;
        }

        /// <summary>
        /// Builds a rectangle scan around a centre given in the measurement frame. InversePoint
        /// maps it into this instrument's frame. The length argument goes to the SDK width field
        /// and the width argument to the SDK length field. For example, length 100 and width 40
        /// produce an SDK length of 40 and an SDK width of 100. Unlike the corner-point overload,
        /// this one also sets the margin around the feature.
        /// </summary>
        public int GenerateRectanglePath(API.Globals.Point3D rectangleCenter, double length, double width, bool savePath = true)
        {
            var sdkReturnedValue = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        LadarInterfaceCSharpWrapper.ScanParamsRectangleCSharp scanParamsRectangle = new LadarInterfaceCSharpWrapper.ScanParamsRectangleCSharp();

                        // The converted centre, not rectangleCenter, is what the device receives.
                        // The conversion is keyed by this instrument's DisplayName.
                        MeasurePro.Utilities.MeasureProUtilities.InversePoint(rectangleCenter, out API.Globals.Point3D transformedPoint, this.DisplayName);

                        scanParamsRectangle.centre.x = (float)transformedPoint.X;
                        scanParamsRectangle.centre.y = (float)transformedPoint.Y;
                        scanParamsRectangle.centre.z = (float)transformedPoint.Z;
                        scanParamsRectangle.direction_vector.x = 0;
                        scanParamsRectangle.direction_vector.y = 0;
                        scanParamsRectangle.direction_vector.z = 1;
                        // The crosswise assignment is deliberate. Keep it when editing, because
                        // callers' sizes rely on this mapping.
                        scanParamsRectangle.length = (float)width;
                        scanParamsRectangle.width = (float)length;
                        scanParamsRectangle.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                        if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                        {
                            scanParamsRectangle.direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                        }
                        else
                        {
                            scanParamsRectangle.direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                        }
                        // The margin around the feature comes from the shared AreaAoundTheFeature
                        // setting.
                        scanParamsRectangle.area_around_feature = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;

                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"Parameters for feature generation: Center - {scanParamsRectangle.centre.x}, {scanParamsRectangle.centre.y}, {scanParamsRectangle.centre.z }" +
                                                                              $" Width - {scanParamsRectangle.width} Length - {scanParamsRectangle.length} Axis - {scanParamsRectangle.direction_vector.x}, {scanParamsRectangle.direction_vector.y}, {scanParamsRectangle.direction_vector.z}" +
                                                                              $" Area - {scanParamsRectangle.area_around_feature} Spacing - {scanParamsRectangle.line_spacing} Direction - {scanParamsRectangle.direction}");

                        SaveGeneratedPaths = savePath;
                        // The device call is the same as in the corner-point overload. Only the
                        // way the parameters are filled differs.
                        sdkReturnedValue = laserRadarDevice.GeneratePlanarPathForRectangle(ref scanParamsRectangle);

                        if (sdkReturnedValue != 0)
                        {
                            SetInstrumentErrorMessageForScript(sdkReturnedValue);
                        }
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"SDK Returned: {sdkReturnedValue}, SaveGeneratedPaths: {SaveGeneratedPaths}");
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return sdkReturnedValue;
        }


        /// <summary>
        /// Builds a slot scan. The slot centre is first taken out of the active frame for this
        /// instrument's device position and then through InversePoint into the instrument frame.
        /// The axis goes through the active frame's normal conversion and InverseRotateNormals.
        /// Length and width are swapped depending on which axis component dominates.
        /// </summary>
        public int GenerateSlotPath(API.Globals.SlotFeature slotFeature, bool savePath = true)
        {
            var sdkReturnedValue = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        LadarInterfaceCSharpWrapper.ScanParamsSlotCSharp scanParamsSlot = new LadarInterfaceCSharpWrapper.ScanParamsSlotCSharp();
                        // A new Point3D copies the centre, so ConvertToFrameInverse changes the
                        // copy and not the slot feature.
                        var transform = new API.Globals.Point3D(slotFeature.GetCenter());
                        // The order matters. The frame inverse is applied before the instrument
                        // inverse, and swapping them would give a different point.
                        transform.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(this.DisplayName));
                        MeasurePro.Utilities.MeasureProUtilities.InversePoint(transform, out API.Globals.Point3D transformedPoint, this.DisplayName);

                        LadarInterfaceCSharpWrapper.Vector3 circle_centre = new LadarInterfaceCSharpWrapper.Vector3()
                        {
                            x = (float)transformedPoint.X,
                            y = (float)transformedPoint.Y,
                            z = (float)transformedPoint.Z
                        };

                        // Normals are rotated, not translated, which is why a separate
                        // InverseRotateNormals call is used for the axis.
                        MeasurePro.Utilities.MeasureProUtilities.InverseRotateNormals(slotFeature.GetAxis().ConvertToNormalToFrame(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition()), out API.Globals.Vector3D inverseNormalVector, this.DisplayName);

                        LadarInterfaceCSharpWrapper.Vector3 direction_vector = new LadarInterfaceCSharpWrapper.Vector3()
                        {
                            x = (float)inverseNormalVector.x,
                            y = (float)inverseNormalVector.y,
                            z = (float)inverseNormalVector.z
                        };
                        scanParamsSlot.centre = circle_centre;
                        scanParamsSlot.direction_vector = direction_vector;
                        // When |z| is strictly larger than both |x| and |y|, the slot's Width
                        // becomes the SDK length and its Length becomes the SDK width. Otherwise
                        // they pass straight through. For example, axis (0,0,1) swaps them and
                        // axis (1,0,0) does not. A tie such as (0.707,0,0.707) takes the else
                        // branch and is not swapped.
                        if (Math.Abs(direction_vector.z) > Math.Abs(direction_vector.x) && Math.Abs(direction_vector.z) > Math.Abs(direction_vector.y))
                        {
                            scanParamsSlot.length = (float)slotFeature.Width;
                            scanParamsSlot.width = (float)slotFeature.Length;
                        }
                        else
                        {
                            scanParamsSlot.length = (float)slotFeature.Length;
                            scanParamsSlot.width = (float)slotFeature.Width;
                        }
                        // The margin and line spacing come from the same shared settings as the
                        // rectangle paths.
                        scanParamsSlot.area_around_feature = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                        scanParamsSlot.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                        if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                        {
                            scanParamsSlot.direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                        }
                        else
                        {
                            scanParamsSlot.direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                        }
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"Parameters for feature generation: Center - {scanParamsSlot.centre.x}, {scanParamsSlot.centre.y}, {scanParamsSlot.centre.z}" +
                                                                               $" Width - {scanParamsSlot.width} Length - {scanParamsSlot.length} Axis - {scanParamsSlot.direction_vector.x}, {scanParamsSlot.direction_vector.y}, {scanParamsSlot.direction_vector.z}" +
                                                                               $" Area - {scanParamsSlot.area_around_feature} Spacing - {scanParamsSlot.line_spacing} Direction - {scanParamsSlot.direction}");
                        SaveGeneratedPaths = savePath;
                        // The result code is handled the same way as in the rectangle methods.
                        sdkReturnedValue = laserRadarDevice.GeneratePlanarPathForSlot(ref scanParamsSlot);

                        if (sdkReturnedValue != 0)
                        {
                            SetInstrumentErrorMessageForScript(sdkReturnedValue);
                        }
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"SDK Returned: {sdkReturnedValue}, SaveGeneratedPaths: {SaveGeneratedPaths}");
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return sdkReturnedValue;
        }

        /// <summary>
        /// Builds a scan for a cone using the cylinder parameter structure. The centre and axis go
        /// through the same frame and instrument inverses as the slot. The cylinder's height is the
        /// cone height, and its radius is the larger of the cone's two radii, so the cylinder
        /// encloses the cone.
        /// </summary>
        public int GenerateConePath(API.Globals.ConeFeature coneFeature, bool savePath = true)
        {
            var sdkReturnedValue = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        LadarInterfaceCSharpWrapper.ScanParamsCylinderCSharp scanParamsCylinder = new LadarInterfaceCSharpWrapper.ScanParamsCylinderCSharp();
                        // A copy of the cone centre is converted, so the cone feature itself is
                        // left unchanged.
                        var transform = new API.Globals.Point3D(coneFeature.GetCenter());
                        transform.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(this.DisplayName));
                        MeasurePro.Utilities.MeasureProUtilities.InversePoint(transform, out API.Globals.Point3D transformedPoint, this.DisplayName);

                        LadarInterfaceCSharpWrapper.Vector3 circle_centre = new LadarInterfaceCSharpWrapper.Vector3()
                        {
                            x = (float)transformedPoint.X,
                            y = (float)transformedPoint.Y,
                            z = (float)transformedPoint.Z
                        };

                        // The axis is converted as a normal, meaning rotation only, exactly as for
                        // the slot.
                        MeasurePro.Utilities.MeasureProUtilities.InverseRotateNormals(coneFeature.GetAxis().ConvertToNormalToFrame(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition()), out API.Globals.Vector3D inverseNormalVector, this.DisplayName);

                        LadarInterfaceCSharpWrapper.Vector3 direction_vector = new LadarInterfaceCSharpWrapper.Vector3()
                        {
                            x = (float)inverseNormalVector.x,
                            y = (float)inverseNormalVector.y,
                            z = (float)inverseNormalVector.z
                        };

                        scanParamsCylinder.center = circle_centre;
                        scanParamsCylinder.direction_vector = direction_vector;
                        scanParamsCylinder.height = (float)coneFeature.Height;
                        // The larger radius is chosen. For example, Radius1 5 and Radius2 8 give
                        // 8. When the radii are equal, Radius2 is taken, which is the same value.
                        scanParamsCylinder.radius = coneFeature.Radius1 > coneFeature.Radius2 ? (float)coneFeature.Radius1 : (float)coneFeature.Radius2;
                        scanParamsCylinder.area_around_feature = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                        scanParamsCylinder.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                        if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                        {
                            scanParamsCylinder.direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                        }
                        else
                        {
                            scanParamsCylinder.direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                        }

                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"Parameters for feature generation: Center - {scanParamsCylinder.center.x}, {scanParamsCylinder.center.y}, {scanParamsCylinder.center.z}" +
                                                                              $" Radius - {scanParamsCylinder.radius} Height - {scanParamsCylinder.height} Axis - {scanParamsCylinder.direction_vector.x}, {scanParamsCylinder.direction_vector.y}, {scanParamsCylinder.direction_vector.z}" +
                                                                              $" Area - {scanParamsCylinder.area_around_feature} Spacing - {scanParamsCylinder.line_spacing} Direction - {scanParamsCylinder.direction}");
                        SaveGeneratedPaths = savePath;
                        // A cone uses the cylinder generator. No cone-specific SDK call is made
                        // here.
                        sdkReturnedValue = laserRadarDevice.GeneratePlanarPathForCylinder(ref scanParamsCylinder);

                        if (sdkReturnedValue != 0)
                        {
                            SetInstrumentErrorMessageForScript(sdkReturnedValue);
                        }
                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"SDK Returned: {sdkReturnedValue}, SaveGeneratedPaths: {SaveGeneratedPaths}");
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return sdkReturnedValue;
        }

        /// <summary>
        /// Sends a tessellated CAD surface to the device as a contour path. Each vertex is mapped
        /// through InversePoint into the instrument frame. The face index array is passed
        /// unchanged, with its full length as the count. The method returns nothing: the SDK code
        /// is only logged and, when nonzero, sent to the script error message. An empty point list
        /// still calls the device with zero vertices.
        /// </summary>
        public void GenerateContourPathFromCAD(List<API.Globals.Point3D> CADTessalationPoints, int[] CADTessalationFaceLists, bool savePath = true)
        {
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        // NP is the vertex count sent with the array and must match its length.
                        // Both come from the same list count here.
                        var NP = (uint)CADTessalationPoints.Count;
                        // Vector3 elements start at their default value and each one is filled in
                        // place by the loop below.
                        var LT_vertices_list = new LadarInterfaceCSharpWrapper.Vector3[NP];

                        for (int i = 0; i < CADTessalationPoints.Count; i++)
                        {
                            // Each vertex is converted one at a time, so the cost grows with the
                            // mesh size.
                            MeasurePro.Utilities.MeasureProUtilities.InversePoint(CADTessalationPoints[i], out API.Globals.Point3D transformedPoint, this.DisplayName);
                            LT_vertices_list[i].x = (float)transformedPoint.X;
                            LT_vertices_list[i].y = (float)transformedPoint.Y;
                            LT_vertices_list[i].z = (float)transformedPoint.Z;
                        }

                        // This is the number of ints in the face list, not divided by three or
                        // otherwise reinterpreted.
                        var num_triangle_face_list = (uint)CADTessalationFaceLists.Length;
                        LadarInterfaceCSharpWrapper.ScanParamsContourDetailsCSharp contourPathParams = new LadarInterfaceCSharpWrapper.ScanParamsContourDetailsCSharp();
                        contourPathParams.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;
                        // Vertical is the default and is switched to Horizontal only when
                        // IsVerticalScanning is false. The result matches the if/else used by the
                        // other generators.
                        contourPathParams.scan_direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                        // The depth-of-field ratio and overlap come only from the settings and are
                        // used only by the contour paths.
                        contourPathParams.depth_of_field_ratio = LADARViewModel.LADARSettings.LADARPathGenerationSettings.DepthOfFieldRatio;
                        contourPathParams.depth_of_field_overlap = LADARViewModel.LADARSettings.LADARPathGenerationSettings.DepthOfFieldOverlap;

                        if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                        {
                            contourPathParams.scan_direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                        }

                        SaveGeneratedPaths = savePath;
                        // The vertex array, its count, the face indices, their count and the
                        // parameters all go to the device in one call.
                        var sdkReturnedValue = laserRadarDevice.GeneratePlanarPathForContour(LT_vertices_list, NP, CADTessalationFaceLists, num_triangle_face_list, ref contourPathParams);

                        if (sdkReturnedValue != 0)
                        {
                            SetInstrumentErrorMessageForScript(sdkReturnedValue);
                        }

                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"SDK Returned: {sdkReturnedValue}, SaveGeneratedPaths: {SaveGeneratedPaths}, NP: {NP}, num_triangle_face_list: {num_triangle_face_list}");
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }


        /// <summary>
        /// Identical to the CAD contour method except that vertices are copied as given, with no
        /// InversePoint. The supplied points must therefore already be expressed in the frame the
        /// device expects.
        /// </summary>
        public void GenerateContourPathFromPlane(List<API.Globals.Point3D> CADTessalationPoints, int[] CADTessalationFaceLists, bool savePath = true)
        {
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        var NP = (uint)CADTessalationPoints.Count;
                        var LT_vertices_list = new LadarInterfaceCSharpWrapper.Vector3[NP];

                        for (int i = 0; i < CADTessalationPoints.Count; i++)
                        {
                            // The doubles are narrowed to float with no frame conversion.
                            LT_vertices_list[i].x = (float)CADTessalationPoints[i].X;
                            LT_vertices_list[i].y = (float)CADTessalationPoints[i].Y;
                            LT_vertices_list[i].z = (float)CADTessalationPoints[i].Z;
                        }

                        var num_triangle_face_list = (uint)CADTessalationFaceLists.Length;
                        LadarInterfaceCSharpWrapper.ScanParamsContourDetailsCSharp contourPathParams = new LadarInterfaceCSharpWrapper.ScanParamsContourDetailsCSharp();
                        contourPathParams.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;
                        contourPathParams.scan_direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                        contourPathParams.depth_of_field_ratio = LADARViewModel.LADARSettings.LADARPathGenerationSettings.DepthOfFieldRatio;
                        contourPathParams.depth_of_field_overlap = LADARViewModel.LADARSettings.LADARPathGenerationSettings.DepthOfFieldOverlap;

                        if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                        {
                            contourPathParams.scan_direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                        }

                        SaveGeneratedPaths = savePath;
                        // The contour call and error handling are the same as in the CAD method.
                        var sdkReturnedValue = laserRadarDevice.GeneratePlanarPathForContour(LT_vertices_list, NP, CADTessalationFaceLists, num_triangle_face_list, ref contourPathParams);

                        if (sdkReturnedValue != 0)
                        {
                            SetInstrumentErrorMessageForScript(sdkReturnedValue);
                        }

                        MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"SDK Returned: {sdkReturnedValue}, SaveGeneratedPaths: {SaveGeneratedPaths}, NP: {NP}, num_triangle_face_list: {num_triangle_face_list}");
                    }
                }
            }
            catch (Exception ex)
            {
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        #endregion


        #region GUI Helpers
        /// <summary>
        /// Runs the plane-estimation sequence. It hides the estimation panel, shows the animation
        /// and steps its status message on fixed delays rather than on device feedback. It then
        /// builds a two-point planar scan from the typed reference coordinates and generates the
        /// path. Finally it restores the panel. The sleeps block the calling thread for about 1.4 s
        /// in total (500 + 3 × 300 ms) before any device work starts.
        /// </summary>
        void PlaneEstimationAnimation()
        {
            LADARViewModel.PlaneEstimationVisibility = Visibility.Hidden;
            LADARViewModel.PlaneEstimationAnimationVisibility = Visibility.Visible;
            LADARViewModel.PlaneEstimationMessage = "Start Measurement";
            // These pauses only pace the on-screen messages.
            Thread.Sleep(500);
            LADARViewModel.PlaneEstimationMessage = "1 Point Measured";
            Thread.Sleep(300);
            LADARViewModel.PlaneEstimationMessage = "2 Points Measured";
            Thread.Sleep(300);
            LADARViewModel.PlaneEstimationMessage = "3 Points Measured";
            Thread.Sleep(300);
            try
            {
                // Only the connection is checked here, not whether laserRadarDevice is null. A
                // null device throws at the generate call and ends up in the catch.
                if (IsDeviceConnected)
                {
                    LadarInterfaceCSharpWrapper.ScanParams2dTriangle PlaneScanParams = new LadarInterfaceCSharpWrapper.ScanParams2dTriangle();
                    // The resolution comes from the view model's plane scan field, not from the
                    // shared path settings. Vertical scanning is forced off.
                    PlaneScanParams.horizontalResolution = LADARViewModel.LrPlaneScanResolution;
                    PlaneScanParams.is_vertical_scanning = false;
                    var width = LADARViewModel.LrPlaneScanWidth;
                    var height = LADARViewModel.LrPlaneScanHeight;
                    // The width-by-height offset is rotated by LrPlaneScanAngle, converted from
                    // degrees to radians. For example, at 0° with width 10 and height 4, delX is
                    // 10 and delZ is 4. At 90°, delX is -4 and delZ is 10.
                    var delX = (float)(Math.Cos(LADARViewModel.LrPlaneScanAngle * Math.PI / 180) * width - Math.Sin(LADARViewModel.LrPlaneScanAngle * Math.PI / 180) * height);
                    var delZ = (float)(Math.Cos(LADARViewModel.LrPlaneScanAngle * Math.PI / 180) * height + Math.Sin(LADARViewModel.LrPlaneScanAngle * Math.PI / 180) * width);
                    // In top-left mode, point1 is the reference point and point2 is moved by delX
                    // along x only. delZ is not used in this mode.
                    if (LADARViewModel.PlaneModeTopLeftRefPtSelected)
                    {
                        // Each coordinate is parsed from the text before the first space in the
                        // field. A field with no space makes IndexOf return -1, so Substring
                        // throws and the catch shows the error. Parsing follows the current
                        // culture's number format.
                        PlaneScanParams.point1.x = float.Parse(LADARViewModel.LrXText.Substring(0, LADARViewModel.LrXText.IndexOf(' ')));
                        PlaneScanParams.point1.y = float.Parse(LADARViewModel.LrYText.Substring(0, LADARViewModel.LrYText.IndexOf(' ')));
                        PlaneScanParams.point1.z = float.Parse(LADARViewModel.LrZText.Substring(0, LADARViewModel.LrZText.IndexOf(' ')));
                        PlaneScanParams.point2.x = float.Parse(LADARViewModel.LrXText.Substring(0, LADARViewModel.LrXText.IndexOf(' '))) + delX;
                        PlaneScanParams.point2.y = float.Parse(LADARViewModel.LrYText.Substring(0, LADARViewModel.LrYText.IndexOf(' ')));
                        PlaneScanParams.point2.z = float.Parse(LADARViewModel.LrZText.Substring(0, LADARViewModel.LrZText.IndexOf(' ')));

                    }
                    else if (LADARViewModel.PlaneModeMiddleRefPtSelected)
                    {
                        PlaneScanParams.point1.x = float.Parse(LADARViewModel.LrXText.Substring(0, LADARViewModel.LrXText.IndexOf(' '))) - delX / 2;
                        PlaneScanParams.point1.y = float.Parse(LADARViewModel.LrYText.Substring(0, LADARViewModel.LrYText.IndexOf(' ')));
                        PlaneScanParams.point1.z = float.Parse(LADARViewModel.LrZText.Substring(0, LADARViewModel.LrZText.IndexOf(' '))) + delZ / 2;
                        PlaneScanParams.point2.x = float.Parse(LADARViewModel.LrXText.Substring(0, LADARViewModel.LrXText.IndexOf(' '))) + delX / 2;
                        PlaneScanParams.point2.y = float.Parse(LADARViewModel.LrYText.Substring(0, LADARViewModel.LrYText.IndexOf(' ')));
                        PlaneScanParams.point2.z = float.Parse(LADARViewModel.LrZText.Substring(0, LADARViewModel.LrZText.IndexOf(' '))) + delZ / 2;
                    }
                    // If neither reference mode is selected, both points keep their default values
                    // when the path is generated.
                    LADARViewModel.PlaneEstimationMessage = "Simulating path";
                    laserRadarDevice.GeneratePlanarPath(ref PlaneScanParams);
                }
            }
            catch (Exception ex)
            {
                // Unlike the generators above, this method also shows the exception in a message
                // box, because it runs from the UI flow.
                MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"Laser Radar Path Generation Exception: {ex.Message}",
                    Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, OverrideDisablePopUp: false, functionName: "PlaneEstimationAnimation");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            // These two lines sit outside the try, so the panel is restored even when parsing or
            // generation fails.
            LADARViewModel.PlaneEstimationAnimationVisibility = Visibility.Hidden;
            LADARViewModel.PlaneEstimationVisibility = Visibility.Visible;
        }

        /// <summary>
        /// Scans the planar path that plane estimation left on the device, then takes the loading
        /// animation away that PlaneScan showed.
        /// </summary>
        void PlaneScanAnimation()
        {
            // The loading animation is hidden only after StartScan returns, so it stays up for the
            // whole scan call.
            StartScan();
            MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
        }
        #endregion

        /// <summary>
        /// Generates a circle path offline and then simulates its measurement. The circle's centre
        /// and normal go to the SDK as given, with no frame conversion. Only a null device is
        /// checked, not the connection. The method returns MP_TASK_FAILED unless the SDK returns 0
        /// and every following step completes without throwing.
        /// </summary>
        public MPError.ErrorCode GeneratePlanarPathOfflineForCircle(API.Globals.Circle3d circle3D, bool runInAThread, bool is_gimble_fronsight = true)
        {
            string internal_name;
            List<API.Globals.Point3D> simulatedPointClouds;
            var returnError = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                if (laserRadarDevice != null)
                {
                    LadarInterfaceCSharpWrapper.ScanParamsCircleCSharp scanParamsCircle = new LadarInterfaceCSharpWrapper.ScanParamsCircleCSharp();
                    LadarInterfaceCSharpWrapper.Vector3 circle_centre = new LadarInterfaceCSharpWrapper.Vector3()
                    {
                        x = (float)circle3D.Center.X,
                        y = (float)circle3D.Center.Y,
                        z = (float)circle3D.Center.Z
                    };
                    LadarInterfaceCSharpWrapper.Vector3 direction_vector = new LadarInterfaceCSharpWrapper.Vector3()
                    {
                        x = (float)circle3D.Normal.X,
                        y = (float)circle3D.Normal.Y,
                        z = (float)circle3D.Normal.Z
                    };
                    scanParamsCircle.circle_centre = circle_centre;
                    scanParamsCircle.circle_radius = (float)circle3D.GetRadius();
                    scanParamsCircle.direction_vector = direction_vector;
                    // The margin and line spacing come from the same shared settings as the online
                    // generators.
                    scanParamsCircle.area_around_circle = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                    scanParamsCircle.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                    if (!LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning)
                    {
                        scanParamsCircle.direction = LadarInterfaceCSharpWrapper.ScanDirection.Horizontal;
                    }
                    else
                    {
                        scanParamsCircle.direction = LadarInterfaceCSharpWrapper.ScanDirection.Vertical;
                    }

                    // The SDK returns the generated path through the out array, so the code below
                    // depends on errorCode being 0 before it reads return_scan_path.
                    var errorCode = laserRadarDevice.GeneratePlanarPathOfflineForCircle(scanParamsCircle, true, out LadarInterfaceCSharpWrapper.ScanPathPoint[] return_scan_path);


                    if (errorCode == 0)
                    {
                        // When an I360 frame is available, only Jog points are stitched into that
                        // frame, and they are written back in place. Points with any other action
                        // keep their original coordinates.
                        if (I360FrameAvailable())
                        {
                            for (int i = 0; i < return_scan_path.Length; i++)
                            {
                                if (return_scan_path[i].action == LadarInterfaceCSharpWrapper.ScanPathAction.Jog)
                                {
                                    API.Globals.Point3D Point = new API.Globals.Point3D(return_scan_path[i].position.point.x, return_scan_path[i].position.point.y, return_scan_path[i].position.point.z);
                                    MeasurePro.Utilities.MeasureProUtilities.StitchPoint(Point, this.DisplayName);
                                    return_scan_path[i].position.point.x = (float)Point.X;
                                    return_scan_path[i].position.point.y = (float)Point.Y;
                                    return_scan_path[i].position.point.z = (float)Point.Z;
                                }
                            }
                        }

                        // The path is built with the latest get-point value and the active device
                        // position name. Paths is the deep-cloned copy used for the simulation,
                        // while the original goes into the tree.
                        API.Globals.GeneratedPath path_generated_set_point = new API.Globals.GeneratedPath(return_scan_path.ToArray(), lastestGetPointValue, ActiveDevicePositionName);
                        API.Globals.GeneratedPath Paths = API.Globals.DeepCopyAClass.DeepClone<API.Globals.GeneratedPath>(path_generated_set_point);
                        internal_name = string.Empty;
                        // This runs on the UI thread and waits for completion. The tree insertion
                        // and the script variable are therefore in place before the simulation
                        // starts.
                        MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                        {
                            internal_name = MainWinM.TreeModel.InsertPath(path_generated_set_point, API.Globals.InstrumentType.LADAR, "", "LADARPath");

                            if (I360FrameAvailable())
                            {
                                MeasurePro.Utilities.ErrorHandle.LogError.logger.Info($"Converted Generated path to LT Frame.");
                                // The flag is set only when the Jog points above were stitched, so
                                // the path's frame flag matches its coordinates.
                                MainWinM.TreeModel.GetPath(internal_name).InLaserTrackerFrame = true;
                            }

                            // The inserted path's tree name is exposed to scripts under the
                            // variable "PathName".
                            MainWinM.ScriptHandle.StoreVariable("PathName", internal_name);
                        }, waitForCompletion: true, dispatcherPriority: System.Windows.Threading.DispatcherPriority.Normal);

                        // The simulated cloud spans from element 1 to the last element of the
                        // path, with element 0 skipped. A path with fewer than two elements throws
                        // here and the method returns MP_TASK_FAILED, even though the path is
                        // already in the tree.
                        var NPNumber = return_scan_path.Length;
                        simulatedPointClouds = MeasurePro.Simulation.LDOfflineSimulationHandle.GenerateRectanglePathPointCloudsWithFeature(
                                new API.Globals.Point3D(Paths.Paths[1].position.point.x, Paths.Paths[1].position.point.y, Paths.Paths[1].position.point.z),
                                new API.Globals.Point3D(Paths.Paths[NPNumber - 1].position.point.x, Paths.Paths[NPNumber - 1].position.point.y, Paths.Paths[NPNumber - 1].position.point.z),
                                circle3D, 20000);

                        // With runInAThread, the simulation runs on a started Task that is not
                        // awaited. Success is returned at once, and exceptions inside that task do
                        // not reach this catch.
                        if (runInAThread)
                        {
                            var simulation_thread = new System.Threading.Tasks.Task(() =>
                            {
                                RunPointCloudCollectionSimulation(simulatedPointClouds);
                            });
                            simulation_thread.Start();
                        }
                        else
                        {
                            RunPointCloudCollectionSimulation(simulatedPointClouds);
                        }
                        // Success is set only after the simulation has started or, in the
                        // synchronous case, finished.
                        returnError = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    // The SDK code is logged whether or not generation succeeded.
                    MeasurePro.Utilities.ErrorHandle.LogError.logger.Info("SDK Returned" + errorCode);
                }
            }
            catch (Exception ex)
            {
                // Any exception leaves returnError at MP_TASK_FAILED.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {ex.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return returnError;
        }
    }
}
