/*
 * Aims an instrument at a stored point or at raw coordinates, builds a point cloud from chosen
 * points, fills the shared selection lists used for feature extraction, and renames a point
 * everywhere it is referenced. The PointTo overload that takes a name looks up the point feature
 * and picks the instrument named on it, or else the active instrument of the feature's device
 * type. It then converts the point's centre with an alignment frame and hands it to that
 * instrument's handle, reporting to MeasureProCommandManager under "LD Point to" or "LT Point to".
 * The selection methods append to static lists on SelectedPointsDetails, and
 * ExtractFeaturesFromPoints then calls ExtractFeaturesFromPointsRightClick. RenamePoint renames
 * the container entry first and then updates reports, graphics, device positions, linked features
 * and saved files in that order.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using API.Globals;
using Object = System.Object;
using HPS;
using log4net;
using MathNet.Numerics.LinearAlgebra.Complex;
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.Simulation;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using static API.Globals.Constants;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using LogError = MeasurePro.Utilities.ErrorHandle.LogError;
using MeasureProUtilities = MeasurePro.Utilities.MeasureProUtilities;
using Point3D = API.Globals.Point3D;


namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region "Points"



        /// <summary>
        /// Points instrument towards a point which exists in MeasurePro Tree
        /// </summary>
        /// <param name="internal_name"> name of the point to which the instrument will move to</param>
        /// <returns> error code </returns>
        public ErrorCode PointTo(string internal_name)
        {
            // Starts as MP_TASK_FAILED, so any path that falls through to the end reports and
            // returns failure: no connected instrument, an unknown device type, or a caught
            // exception.
            ErrorCode error_code = ErrorCode.MP_TASK_FAILED;

            try
            {
                // The device type is not known yet, so a missing container or unknown name reports
                // failure under both the LADAR and the tracker command names.
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No Points available or " + internal_name + " not found.");
                    error_code = ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                    MeasureProCommandManager.CommandFinished("LD Point to", new Object[] { internal_name }, error_code);
                    MeasureProCommandManager.CommandFinished("LT Point to", new Object[] { internal_name }, error_code);
                    return error_code;
                }

                //all point features are stored as point feature, so
                PointFeature point_feature =
                    PointFeatureContainer.GetData(internal_name) as PointFeature;

                // Result code from the LADAR handle, where 0 means success; for example a return
                // of -1 maps to MP_TASK_FAILED.
                int point = -1;

                // The device type stored on the feature picks the branch: LADAR, laser tracker, or
                // an error pop-up for any other type.
                if (point_feature.DeviceUsed == InstrumentType.LADAR)
                {
                    LADARHandle current_ladar_handle = null;
                    // Prefers the instrument named on the feature. If that name is empty or does
                    // not resolve to a LADARHandle, the active LADAR is used instead.
                    if (!string.IsNullOrEmpty(PointFeatureContainer.GetData(internal_name).InstrumentName))
                    {
                        current_ladar_handle = GetInstrument(
                                PointFeatureContainer.GetData(internal_name).InstrumentName)
                            as LADARHandle;
                    }
                    else
                    {
                        LogError.logger.Info($"{internal_name} Doesn't Have Any Instrument Name Associated.");
                    }

                    if (current_ladar_handle == null)
                    {
                        current_ladar_handle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                    }

                    LogError.logger.Info("LadarHandle: " + current_ladar_handle.DisplayName);

                    // Hardware path, taken only when simulation is off and the handle reports a
                    // connection. With simulation off and no connection, neither branch runs and
                    // the method reaches the failure report at the end.
                    if (MainWindowM.SimulationModeON == false && current_ladar_handle.IsDeviceConnected)
                    {
                        // The feature centre is the starting coordinate that the frame conversion
                        // below turns into the value sent to the LADAR.
                        Point3D currentPoint = new Point3D(point_feature.Center);
                        LogError.logger.Info(
                            "Current Point " + point_feature.DisplayName + " center: " + currentPoint);

                        // A nominal point that was set from a measured one uses the frame of the
                        // alignment recorded at that update. Every other point uses the active
                        // frame of this instrument's active device position.
                        if (point_feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                            point_feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            // The frame is looked up by the stored alignment name; a null result
                            // falls back to the instrument's active frame in the else branch.
                            var frame = GetDevicePositionAlignmentFrame(point_feature.FeatureDetails
                                .AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (frame != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + point_feature.DisplayName +
                                                     " to this Frame: " + frame.DisplayName + ". New Center: " +
                                                     currentPoint);
                            }
                            else
                            {
                                frame = GetActiveFrameInActiveDevicePosition(current_ladar_handle.DisplayName);
                                LogError.logger.Info("Converted Nominal Point " + point_feature.DisplayName +
                                                     " to this Frame: " + frame.DisplayName + ". Since " +
                                                     point_feature.FeatureDetails
                                                         .AlignmentNameWhenUpdatedFromMeasuredToNominal +
                                                     " was null. New Center: " + currentPoint);
                            }

                            // Both frame choices end in the same inverse-frame conversion of the
                            // working point.
                            currentPoint.ConvertToFrameInverse(frame);

                        }
                        else
                        {
                            AlignmentFrame activeFrame =
                                GetActiveFrameInActiveDevicePosition(current_ladar_handle.DisplayName);
                            currentPoint.ConvertToFrameInverse(activeFrame);
                            LogError.logger.Info("Converted Measured Point " + point_feature.DisplayName +
                                                 " to this Frame: " + activeFrame.DisplayName + " . New Center: " +
                                                 currentPoint);
                        }

                        // Sends the converted point, the name and the feature's stitch inverse
                        // matrix. A result of 0 counts as success.
                        point = current_ladar_handle.PointTo(currentPoint, internal_name,
                            point_feature.StitchTransformationMatrixInverse);

                        // Reported only under "LD Point to", since this branch drives a LADAR.
                        MeasureProCommandManager.CommandFinished("LD Point to", new Object[] { internal_name }, (point == 0));

                        return (point == 0) ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;


                    }
                    else if (MainWindowM.SimulationModeON)
                    {
                        // Simulation path. The point is converted only when a linear rail exists
                        // and its simulation has a segment linked under this LADAR's display name;
                        // otherwise the centre is sent as stored.
                        Point3D currentPoint = new Point3D(point_feature.Center);

                        // Active frame of the active device position, fetched without an
                        // instrument name. It is used when the linked segment's added frame
                        // matches the current one.
                        var activeFrame = GetActiveFrameInActiveDevicePosition();

                        if (GetInstrument(SupportingInstrumentType.LinearRail) != null)
                        {
                            if ((GetInstrument(SupportingInstrumentType.LinearRail) as LinearRail).CreateSimulationInstrument.LinkedSegments.ContainsKey(current_ladar_handle.DisplayName))
                            {
                                LinkedObjects linkedObjects = (GetInstrument(SupportingInstrumentType.LinearRail) as LinearRail).CreateSimulationInstrument.LinkedSegments[current_ladar_handle.DisplayName];

                                // When the linked objects report that the added frame and the
                                // current frame differ, the segment's modelling matrix serves as
                                // the frame instead of the active alignment frame.
                                if (linkedObjects != null && linkedObjects.IsFrameAddedAndCurrentFrameSame() == false)
                                {
                                    MatrixKit matrix;
                                    // The modelling matrix elements are read column-major and
                                    // reordered to row-major before an unnamed AlignmentFrame is
                                    // built from them.
                                    linkedObjects.SegmentKey.ShowModellingMatrix(out matrix);
                                    matrix.ShowElements(out var elements);

                                    AlignmentFrame activeModelFrame =
                                        new AlignmentFrame(
                                            MeasurePro.Utilities.MeasureProUtilities.GetRowMajorFromColumnMajor(
                                                elements),
                                            "");
                                    currentPoint.ConvertToFrameInverse(activeModelFrame);
                                    Console.WriteLine($"Point 2: {currentPoint}");
                                }
                                else
                                {
                                    currentPoint.ConvertToFrameInverse(activeFrame);
                                }
                            }
                        }

                        // Same LADAR call and the same 0-means-success mapping as the hardware
                        // path.
                        point = current_ladar_handle.PointTo(currentPoint, internal_name,
                            point_feature.StitchTransformationMatrixInverse);

                        MeasureProCommandManager.CommandFinished("LD Point to", new Object[] { internal_name }, (point == 0));
                        return (point == 0) ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;
                    }
                }
                else if (point_feature.DeviceUsed == InstrumentType.LaserTracker)
                {
                    // Same instrument choice as the LADAR branch: the named tracker first,
                    // otherwise the active laser tracker.
                    LaserTrackerHandle current_lt_handle = null;
                    if (!string.IsNullOrEmpty(PointFeatureContainer.GetData(internal_name).InstrumentName))
                    {
                        current_lt_handle = GetInstrument(
                                PointFeatureContainer.GetData(internal_name).InstrumentName)
                            as LaserTrackerHandle;
                    }
                    else
                    {
                        LogError.logger.Info($"{internal_name} Doesn't Have Any Instrument Name Associated.");
                    }

                    if (current_lt_handle == null)
                    {
                        current_lt_handle = GetActiveInstrument(InstrumentType.LaserTracker) as LaserTrackerHandle;
                    }

                    LogError.logger.Info("LaserTrackerHandle: " + current_lt_handle.DisplayName);

                    // Unlike the LADAR branch, real hardware and simulation share one path here,
                    // with no linear-rail handling.
                    if (current_lt_handle.IsDeviceConnected || MainWindowM.SimulationModeON)
                    {
                        Point3D currentPoint = new Point3D(point_feature.Center);
                        LogError.logger.Info(
                            "Current Point " + point_feature.DisplayName + " center: " + currentPoint);

                        // Same frame choice as for the LADAR: the recorded alignment for nominal
                        // points updated from measured ones, otherwise the tracker's active frame.
                        if (point_feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                            point_feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            var frame = GetDevicePositionAlignmentFrame(point_feature.FeatureDetails
                                .AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (frame != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + point_feature.DisplayName +
                                                     " to this Frame: " + frame.DisplayName + ". New Center: " +
                                                     currentPoint);
                            }
                            else
                            {
                                frame = GetActiveFrameInActiveDevicePosition(current_lt_handle.DisplayName);
                                LogError.logger.Info("Converted Nominal Point " + point_feature.DisplayName +
                                                     " to this Frame: " + frame.DisplayName + ". Since " +
                                                     point_feature.FeatureDetails
                                                         .AlignmentNameWhenUpdatedFromMeasuredToNominal +
                                                     " was null. New Center: " + currentPoint);
                            }

                            currentPoint.ConvertToFrameInverse(frame);

                        }
                        else
                        {
                            AlignmentFrame activeFrame =
                                GetActiveFrameInActiveDevicePosition(current_lt_handle.DisplayName);
                            currentPoint.ConvertToFrameInverse(activeFrame);
                            LogError.logger.Info("Converted Measured Point " + point_feature.DisplayName +
                                                 " to this Frame: " + activeFrame.DisplayName + " . New Center: " +
                                                 currentPoint);
                        }

                        // The tracker takes the converted point plus the feature's stored Angles
                        // and returns an ErrorCode. That code is returned directly, with no
                        // CommandFinished call on this path.
                        error_code = current_lt_handle.PointTo(currentPoint, point_feature.Angles);

                        return error_code;


                    }
                }
                else
                {
                    // Any device type other than LADAR or laser tracker shows an error pop-up. The
                    // method then falls through to report failure under both command names.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Resources.PopUpPointNotAssociatedWithInstrumentType,
                        Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "PointTo");
                }

            }
            catch (System.Exception ex)
            {
                // Exceptions are logged with the point name, and the shared report below still
                // runs with MP_TASK_FAILED.
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // Every failure that did not return earlier is reported here under both command names,
            // as for a missing point.
            MeasureProCommandManager.CommandFinished("LD Point to", new Object[] { internal_name }, error_code);
            MeasureProCommandManager.CommandFinished("LT Point to", new Object[] { internal_name }, error_code);
            return error_code;
        }

        /// <summary>
        /// Points instrument towards the given coordinates
        /// </summary>
        /// <param name="PointTo"> coordinates to which the instrument will move to</param>
        /// <param name="instrumentName"> name of the instrument, the active one is used if not found</param>
        /// <param name="device_used"> type of the instrument</param>
        /// <returns> error code </returns>
        public ErrorCode PointTo(Point3D PointTo, string instrumentName, InstrumentType device_used = InstrumentType.None)
        {
            try
            {
                // A null target reports failure under both "Set XYZ" command names and returns
                // MP_PROJECT_INPUT_INVALID.
                if (PointTo == null)
                {
                    LogError.logger.Warn("Input null: ");
                    MeasureProCommandManager.CommandFinished("LD Point to Set XYZ", false);
                    MeasureProCommandManager.CommandFinished("LT Point to Set XYZ", false);
                    return ErrorCode.MP_PROJECT_INPUT_INVALID;
                }

                // Stays -1 unless the LADAR call runs. So device_used None, or an unresolved or
                // disconnected LADAR, ends in MP_TASK_FAILED with no CommandFinished report.
                int point = -1;

                if (device_used == InstrumentType.LADAR)
                {
                    // A missing or wrong-typed instrument name falls back to the active LADAR. If
                    // that is also null, nothing is sent.
                    LADARHandle current_ladar_handle = GetInstrument(instrumentName) as LADARHandle;
                    if (current_ladar_handle == null)
                    {
                        current_ladar_handle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                    }

                    if (current_ladar_handle != null && current_ladar_handle.IsDeviceConnected)
                    {
                        LogError.logger.Info("Current Point: " + PointTo);
                        // The coordinates go to the LADAR as given. Unlike the overload that takes
                        // a point name, this one applies no alignment-frame conversion.
                        point = current_ladar_handle.PointTo(PointTo);
                        MeasureProCommandManager.CommandFinished("LD Point to Set XYZ", new Object[] { PointTo }, point == 0);
                    }
                }
                else if (device_used == InstrumentType.LaserTracker)
                {
                    LaserTrackerHandle current_lt_handle = GetInstrument(instrumentName) as LaserTrackerHandle;
                    if (current_lt_handle == null)
                    {
                        current_lt_handle = GetActiveInstrument(InstrumentType.LaserTracker) as LaserTrackerHandle;
                    }

                    if (current_lt_handle != null && current_lt_handle.IsDeviceConnected)
                    {
                        // Any code other than MP_TASK_STARTED is reported at once, as true only
                        // for MP_TASK_SUCCESS. The tracker's code is returned unchanged in every
                        // case.
                        ErrorCode error_code = current_lt_handle.PointTo(PointTo);
                        // A started point-to is finished by the tracker's task report.
                        if (error_code != ErrorCode.MP_TASK_STARTED)
                            MeasureProCommandManager.CommandFinished("LT Point to Set XYZ", new Object[] { PointTo },
                                error_code == ErrorCode.MP_TASK_SUCCESS);
                        return error_code;
                    }
                }
                // Only LADAR paths and unmatched device types reach here. A result of 0 gives
                // success; the initial -1 gives failure.
                return (point == 0) ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;
            }
            catch (System.Exception ex)
            {
                // An exception reports failure under both "Set XYZ" names and returns
                // MP_TASK_FAILED.
                LogError.logger.Error("Exception Input Details: Point3D: " + PointTo);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("LD Point to Set XYZ", false);
                MeasureProCommandManager.CommandFinished("LT Point to Set XYZ", false);
                return ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Creates Point Cloud from Points within MeasurePro
        /// </summary>
        /// <param name="names"> internal names of points</param>
        /// <returns> error code</returns>
        public ErrorCode CreatePCFromPoints(List<string> names)
        {
            // Success only when CreatePCsFromPoints returns a non-empty string. Each of its null
            // returns (no points, empty list, mixed offsets, exception) becomes MP_TASK_FAILED.
            ErrorCode error_code = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (!string.IsNullOrEmpty(this.CreatePCsFromPoints(names)))
                {
                    error_code = ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// Builds a heat-map point cloud from the centres of the named point features. Returns the
        /// string from AddPointClouds, or null on any refusal or exception.
        /// </summary>
        public string CreatePCsFromPoints(List<string> list_of_internal_names_of_points)
        {
            try
            {
                // At least one point must be stored in the project before a cloud is built.
                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Warn("No Points available");
                    return null;
                }

                // An empty list returns null. A null list throws on Count, and the catch below
                // returns null.
                if (list_of_internal_names_of_points.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    return null;
                }

                // The first point's radial offset, and a copy of its axis, become the offset and
                // axis of the whole cloud.
                var offset = (PointFeatureContainer.GetData(list_of_internal_names_of_points[0]) as PointFeature)
                    .FeatureProperties
                    .Offsets
                    .RadialOffset;
                var axis = (PointFeatureContainer.GetData(list_of_internal_names_of_points[0]) as PointFeature)
                    .Axis
                    .Copy();

                /*ensure all points in point cloud have same offsets*/
                foreach (var internal_name in list_of_internal_names_of_points)
                {
                    // Every point must match the first point's radial offset exactly. For example,
                    // offsets 0.5, 0.5, 0.25 stop at the third name with a pop-up and a null
                    // return. The first name is checked too and always matches.
                    if (offset !=
                        (PointFeatureContainer.GetData(internal_name) as PointFeature)
                        .FeatureProperties
                        .Offsets
                        .RadialOffset)
                    {
                        LogError.logger.Warn("Points having varying offsets associated");
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpPointsHaveVaryingOffsetsAssociatedWithThemCannotCreateAPointcloudWithMoreThan1Offset,
                            Resources.PopUpMeasureProHandle, MessageBoxButton.OK,
                            MessageBoxImage.Asterisk, false, "CreatePCsFromPoints");
                        return null;
                    }
                }

                /*Storing all passed points into List*/
                List<PointInPointCloud> point_list = new List<PointInPointCloud>(list_of_internal_names_of_points.Count);

                // Stays empty unless a device position claims the whole list. The first device
                // position whose check passes supplies the parent name, and the search stops
                // there.
                var parentdevicepositionname = "";
                foreach (DevicePosition device_position in DevicePositionsContainer.GetAllData())
                {
                    if (device_position.CheckIfTheseBelongToThisDevicePosition(MPDataType.POINT_FEATURES,list_of_internal_names_of_points))
                    {
                        parentdevicepositionname = device_position.DisplayName;
                        break;
                    }
                }

                // Cloud points follow the input order, each built from a deep clone of the
                // feature's centre made by DeepCopyAClass.DeepClone.
                foreach (var internal_name in list_of_internal_names_of_points)
                {
                    point_list.Add(
                        new PointInPointCloud(
                            DeepCopyAClass.DeepClone(
                                (PointFeatureContainer.GetData(internal_name) as PointFeature)
                                .Center
                            )
                        )
                    );
                }


                // The cloud gets the fixed name "Point Cloud", the found parent device position
                // (or empty), the first point's axis and offset, and the heat-map type. The
                // returned string is what CreatePCFromPoints tests.
                return AddPointClouds(point_list, "Point Cloud", false, parentdevicepositionname, "", axis, PointCloudType.PointCloudType_HeatMap, offset);
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Names: " + list_of_internal_names_of_points);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return null;
            }
        }

        /// <summary>
        /// mainly to extract features from group of points.
        /// </summary>
        /// <param name="groupPointName"> Name of the group containing points</param>
        /// <returns>MP_SUCCESS</returns>
        public ErrorCode ExtractFeaturesFromPoints(string groupPointName)
        {
            // Set to success only after the right-click handler runs; an exception anywhere
            // returns MP_TASK_FAILED.
            ErrorCode error_code = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The selection lives in static lists on SelectedPointsDetails. This method
                // appends to selectedPoints, offsetValue, directionVector, pointNames and
                // nominalTypes together, so index i of each describes the same point. Nothing here
                // clears them first.
                SelectedPointsDetails spd = new SelectedPointsDetails();

                /*
                 * When Right clicked on PARENT NODE of POINT_NODE
                 */

                if (groupPointName == "")
                {
                    /*
                    * Saving Points from TreeView which are multiselected into MultiSelect variables.
                    */
                    if (TreeViewModel.SelectedNodes.Count > 1)
                    {
                        // An empty group name uses the tree's multi-selection, and only when more
                        // than one node is selected; a single selected node adds nothing. Only
                        // PointsLeafNode entries are taken.
                        foreach (TreeNode j in TreeViewModel.SelectedNodes)
                        {
                            if (j.TreeNodeDetails.NodeType == NodeType.PointsLeafNode)
                            {
                                // Centre, offset and direction come from GetPoint, GetPointOffset
                                // and GetPointDirection by internal name. The nominal type comes
                                // from the tree node itself.
                                API.Globals.Point3D pointCenter = GetPoint(j.TreeNodeDetails.InternalName);
                                Vector3D point = new Vector3D(pointCenter.X, pointCenter.Y, pointCenter.Z);
                                SelectedPointsDetails.selectedPoints.Add(point);
                                SelectedPointsDetails.offsetValue.Add(GetPointOffset(j.TreeNodeDetails.InternalName));
                                SelectedPointsDetails.directionVector.Add(GetPointDirection(j.TreeNodeDetails.InternalName));
                                SelectedPointsDetails.pointNames.Add(j.TreeNodeDetails.InternalName);
                                SelectedPointsDetails.nominalTypes.Add(j.TreeNodeDetails.FeatureNominalType);
                            }
                        }
                    }
                }
                else
                {
                    /*
                     * When Right clicked on GROUP_POINT_NODE in TreeView
                     */

                    bool groupFound = false;
                    Groups g = null;
                    if (groupPointName != "")
                    {
                        /*
                        Iterating through Points tree and looking for group containing name groupPointName.
                         */
                        foreach (object tn in TreeViewModel.RootTreeNode.Items)
                        {
                            // Searches only top-level root items that are PointsParentNode, then
                            // each node GetAllChildren returns for them. The first non-leaf node
                            // whose display name equals the group name wins, and both loops stop.
                            if (tn is TreeNode && (tn as TreeNode).TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                            {
                                foreach (TreeNode child in TreeViewModel.GetAllChildren((tn as TreeNode)))
                                {
                                    if (child.TreeNodeDetails.NodeType != NodeType.PointsLeafNode)
                                    {
                                        // Any non-leaf node under a points parent is treated as a
                                        // Groups node for the name comparison.
                                        Groups temp_g = child as Groups;
                                        if (temp_g.GetDisplayName() == groupPointName)
                                        {
                                            groupFound = true;
                                            g = temp_g;
                                            break;
                                        }
                                    }
                                }

                                if (groupFound)
                                {
                                    break;
                                }
                            }
                        }

                        /*
                         Adding multiselect variable with points from Group containing groupPointName.
                         */
                        if (groupFound)
                        {
                            // Every node under the found group is walked as a PointFeatureNode and
                            // appended to the five lists in the same order. A group that is not
                            // found adds nothing.
                            List<TreeNode> pointsUnderGroup = TreeViewModel.GetAllChildren(g);
                            if (pointsUnderGroup.Count > 0)
                            {
                                foreach (PointFeatureNode ptNode in pointsUnderGroup)
                                {
                                    API.Globals.Point3D pointCenter = GetPoint(ptNode.TreeNodeDetails.InternalName);
                                    Vector3D point = new Vector3D(pointCenter.X, pointCenter.Y, pointCenter.Z);
                                    SelectedPointsDetails.selectedPoints.Add(point);
                                    SelectedPointsDetails.offsetValue.Add(GetPointOffset(ptNode.TreeNodeDetails.InternalName));
                                    SelectedPointsDetails.directionVector.Add(GetPointDirection(ptNode.TreeNodeDetails.InternalName));
                                    SelectedPointsDetails.pointNames.Add(ptNode.TreeNodeDetails.InternalName);
                                    SelectedPointsDetails.nominalTypes.Add(ptNode.TreeNodeDetails.FeatureNominalType);
                                }
                            }
                        }
                    }
                }

                // Called on both paths, even when no points were added, with the original group
                // name passed through.
                MainWindowModel.ExtractFeaturesFromPointsRightClick(groupPointName);
                error_code = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return error_code;
        }

        /// <summary>
        /// set group point to selected which will be used for extraction of features from points
        /// </summary>
        /// <param name="groupName">Group point name</param>
        /// <returns>true if successful</returns>
        public bool SetGroupPointsToSelected(string groupName)
        {
            try
            {
                SelectedPointsDetails spd = new SelectedPointsDetails();

                // Same group search and appending as the group branch of
                // ExtractFeaturesFromPoints, but without the multi-selection path and without the
                // right-click call.
                bool groupFound = false;
                Groups g = null;
                // An empty name skips everything. The method still returns true, as it also does
                // when no group matches.
                if (groupName != "")
                {
                    /*
                    Iterating through Points tree and looking for group containing name groupName.
                     */
                    foreach (object tn in TreeViewModel.RootTreeNode.Items)
                    {
                        if (tn is TreeNode && (tn as TreeNode).TreeNodeDetails.NodeType == NodeType.PointsParentNode)
                        {
                            foreach (TreeNode child in TreeViewModel.GetAllChildren((tn as TreeNode)))
                            {
                                if (child.TreeNodeDetails.NodeType != NodeType.PointsLeafNode)
                                {
                                    Groups temp_g = child as Groups;
                                    if (temp_g.GetDisplayName() == groupName)
                                    {
                                        groupFound = true;
                                        g = temp_g;
                                        break;
                                    }
                                }
                            }

                            if (groupFound)
                            {
                                break;
                            }
                        }
                    }

                    /*
                     Adding multiselect variable with points from Group containing groupName.
                     */
                    if (groupFound)
                    {
                        // Appends each point under the found group to the five static lists
                        // together, keeping their indexes aligned.
                        List<TreeNode> pointsUnderGroup = TreeViewModel.GetAllChildren(g);
                        if (pointsUnderGroup.Count > 0)
                        {
                            foreach (PointFeatureNode ptNode in pointsUnderGroup)
                            {
                                API.Globals.Point3D pointCenter = GetPoint(ptNode.TreeNodeDetails.InternalName);
                                Vector3D point = new Vector3D(pointCenter.X, pointCenter.Y, pointCenter.Z);
                                SelectedPointsDetails.selectedPoints.Add(point);
                                SelectedPointsDetails.offsetValue.Add(GetPointOffset(ptNode.TreeNodeDetails.InternalName));
                                SelectedPointsDetails.directionVector.Add(GetPointDirection(ptNode.TreeNodeDetails.InternalName));
                                SelectedPointsDetails.pointNames.Add(ptNode.TreeNodeDetails.InternalName);
                                SelectedPointsDetails.nominalTypes.Add(ptNode.TreeNodeDetails.FeatureNominalType);
                            }
                        }
                    }

                }

                return true;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Returns false only on an exception. Points appended before the exception stay in
                // the lists.
                return false;
            }
        }

        /// <summary>
        /// set points to selected which will be used for extraction of features from points
        /// </summary>
        /// <param name="pointNames"> Points names to be set to Selected</param>
        /// <returns>true if successful</returns>
        public bool SetPointsToSelected(List<string> pointNames)
        {
            try
            {
                SelectedPointsDetails spd = new SelectedPointsDetails();

                // Appends one entry per name to each of the five lists, in the same order as the
                // tree-based methods. A name repeated in pointNames is appended twice.
                foreach (var point in pointNames)
                {
                    // Values come straight from the PointFeature: X, Y, Z, radial offset, Axis and
                    // nominal type. If GetPointFeature returns null, the member access throws and
                    // the catch returns false, with earlier names already appended.
                    PointFeature pt = GetPointFeature(point);
                    Vector3D pointVector = new Vector3D(pt.X, pt.Y, pt.Z);
                    SelectedPointsDetails.selectedPoints.Add(pointVector);
                    SelectedPointsDetails.offsetValue.Add(pt.FeatureProperties.Offsets.RadialOffset);
                    SelectedPointsDetails.directionVector.Add(pt.Axis);
                    SelectedPointsDetails.pointNames.Add(point);
                    SelectedPointsDetails.nominalTypes.Add(pt.FeatureDetails.FeatureNominalType);
                }

                return true;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Renames a Point which exists in the MeasurePro Tree
        /// </summary>
        /// <param name="old_name"> Old name of the Point</param>
        /// <param name="new_name"> New name for the Point</param>
        /// <returns> error code </returns>
        public ErrorCode RenamePoint(string old_name, string new_name)
        {
            // Stays MP_TASK_FAILED unless every step below completes.
            var errorcode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // A missing container or old name returns MP_PROJECT_NOT_ENOUGH_DATA, a different
                // code from a failed container rename.
                if (PointFeatureContainer == null || !PointFeatureContainer.IsDataPresent(old_name))
                {
                    LogError.logger.Warn("No Points available or " + old_name + " not found.");
                    return ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }

                // A failed rename is logged and the method returns MP_TASK_FAILED without touching
                // any other data.
                if (PointFeatureContainer.Rename(old_name, new_name) == -1)
                {
                    LogError.logger.Warn("Rename unsuccessful. old_name: " + old_name + ", new_name: " +
                                         new_name);
                    return errorcode;
                }

                // Looked up by the new name, because the container rename above has already moved
                // the entry under it.
                var pointToRename = PointFeatureContainer.GetData(new_name);
                // The feature's own name is set to match its new container key.
                pointToRename.FeatureDetails.FeatureName = new_name;

                // From here, reports, the Hoops segment, device-position data, annotation, linked
                // features, the saved tree and the point's saved file are updated in turn. An
                // exception part way leaves the earlier steps applied and returns MP_TASK_FAILED.
                RenameItemInReports(pointToRename.GetType(), old_name, new_name);

                VisualizeUtilities.RenameHoopsSegment(HoopsSegmentKeyIdentifier.FEATURE_POINT, old_name, new_name, HoopsSegmentKeyIdentifier.NONE);

                // Uses the point's DevicePositionName, so the edit targets the measured data of
                // the device position that owns the point.
                UpdateMeasuredDataInDevicePositions(DataEditOperations.Rename, MPDataType.POINT_FEATURES, pointToRename.DevicePositionName, old_name, new_name);

                VisualizeUtilities.UpdateNewAnnotation(pointToRename, false);

                // Each corresponding nominal or measured feature is told of the rename. Their
                // annotations are refreshed only when the renamed point is nominal.
                if (pointToRename.CorrespondingNominalOrMeasuredFeatures.Count > 0)
                {
                    foreach (APIFeatureBase apiFeatureBase in pointToRename.CorrespondingNominalOrMeasuredFeatures.Values)
                    {
                        apiFeatureBase.RenameMeasuredFeature(old_name, new_name);
                        if (pointToRename.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal)
                        {
                            VisualizeUtilities.UpdateNewAnnotation(apiFeatureBase,false);
                        }
                    }
                }

                // The tree is saved only after all in-memory updates, then the point's saved file
                // is renamed to match.
                SaveTreeDetails("");
                RenamePointSavedFile(old_name, new_name);

                LogError.logger.Info("Rename Successful. old_name: " + old_name + ", new_name: " +
                                     new_name);

                // Relationships are updated with the old name and the renamed feature after
                // saving.
                UpdateRelationshipAfterFeatureRename(old_name, pointToRename);

                // The event carries typeof(APIFeatureBase) rather than the point's concrete type,
                // together with the old and new names. It is raised only when there are
                // subscribers.
                var renamedItem = new ItemRenamedEventArgs(typeof(APIFeatureBase), old_name, new_name);
                TreeItemRenamedEvent?.Invoke(this, renamedItem);
                errorcode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + old_name + ", New Name: " + new_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorcode;
        }

        #endregion

       
    }
}
