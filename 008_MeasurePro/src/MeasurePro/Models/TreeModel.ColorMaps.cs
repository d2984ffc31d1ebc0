/*
 * Converts relationships into the active coordinate frame, opens the frame dialogs, and builds,
 * stores, shows, hides and renames color maps of point deviations. The public Create methods check
 * their inputs and start a worker thread (the methods ending in Th) that does the real work. Each
 * worker computes one signed distance per point as a ColorMapPoint and picks a min/max range. It
 * then calls SetScaleBarSettings, CreateColorMapNode and ResetColormapVisibility, sends the values
 * to VisualizeUtilities, and reports through MeasureProCommandManager.CommandFinished. Stored maps
 * live in ColorMapContainer, keyed by the name the tree returns, and GetColormap reads them back.
 * ShowOrHidesColorMap and ShowOrHideColorMapPointFeature redraw stored maps from that container.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.Utilities.MeasureProUtilities;
using MeasurePro.Dialogues;
using MeasurePro.Wrappers;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Convert relationship to active coordinate frame
        /// </summary>
        /// <param name="relationship"></param>
        /// <returns></returns>
        public RelationshipDetails ConvertRelationshipToActiveCoordNew(RelationshipDetails relationship)
        {
            try
            {
                APIFeatureBase feature1;
                APIFeatureBase feature2;

                // Each feature is looked up in FeatureContainer first and PointFeatureContainer
                // second, so a name found in both resolves to the FeatureContainer entry. If
                // neither container has it, the method returns null before anything is cloned.
                if (FeatureContainer != null && FeatureContainer.IsDataPresent(relationship.FeatureUsed1))
                {
                    feature1 = FeatureContainer.GetData(relationship.FeatureUsed1).ConvertToCoordNew(ActiveCoordinateFrame);
                }
                else if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(relationship.FeatureUsed1))
                {
                    feature1 = PointFeatureContainer.GetData(relationship.FeatureUsed1).ConvertToCoordNew(ActiveCoordinateFrame);
                }
                else
                    return null;

                if (FeatureContainer != null && FeatureContainer.IsDataPresent(relationship.FeatureUsed2))
                {
                    feature2 = FeatureContainer.GetData(relationship.FeatureUsed2).ConvertToCoordNew(ActiveCoordinateFrame);
                }
                else if (PointFeatureContainer != null && PointFeatureContainer.IsDataPresent(relationship.FeatureUsed2))
                {
                    feature2 = PointFeatureContainer.GetData(relationship.FeatureUsed2).ConvertToCoordNew(ActiveCoordinateFrame);
                }
                else
                    return null;

                // The object returned by DeepClone, not the argument, gets the active frame's name
                // and is filled in by CalculateRelationship. It is returned only when that call
                // reports MP_TASK_SUCCESS.
                RelationshipDetails relationshipDetails = DeepCopyAClass.DeepClone(relationship);
                relationshipDetails.CoordinateFrameName = ActiveCoordinateFrame.DisplayName;

                if (CalculateRelationship(feature1, feature2, relationshipDetails) == ErrorCode.MP_TASK_SUCCESS)
                {
                    return relationshipDetails;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Null covers three cases: a missing feature, a calculation that did not succeed, or
            // an exception, which is only logged.
            return null;
        }

        /// <summary>
        /// Constructs coordinate frame by matrix
        /// </summary>
        /// <returns> status of the operation </returns>
        public ErrorCode ConstructFrameWithMatrix()
        {
            // The result does not depend on what the user does in the dialog; ret becomes
            // MP_TASK_SUCCESS whenever InvokeUIAction returns without throwing.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Setting Owner to the main window keeps this modal WPF dialog tied to it.
                    ConstructFrameWithMatrix dialogue = new ConstructFrameWithMatrix(MainWindowModel)
                    {
                        Owner = MainWindow.Instance
                    };
                    dialogue.ShowDialog();
                });
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Dialog to edit a coordinate frame
        /// </summary>
        /// <param name="coordName"></param>
        /// <returns></returns>
        public ErrorCode EditCoordinateFrameDialog(string coordName)
        {
            // This follows the same pattern as ConstructFrameWithMatrix: success only means that
            // no exception reached the catch block.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The frame is fetched by name inside the UI action, so any failure from
                    // GetData is raised there and lands in the catch below.
                    CoordinateFrame coord = CoordinateFramesContainer.GetData(coordName);
                    EditFrame editFrameWindow = new EditFrame(MainWindowModel, coord);
                    editFrameWindow.ShowDialog();
                });
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Create a colormap for CAD
        /// </summary>
        /// <param name="cadName"></param>
        /// <param name="PCNames"></param>
        /// <returns></returns>
        public ErrorCode CreateCADColorMap(string cadName, List<string> PCNames = null, ColorMapType colorMapType = ColorMapType.Normal)
        {
            // On the threaded paths this returns MP_TASK_STARTED, not success; the outcome of the
            // colormap itself is reported later by CreateCADColorMapTh through CommandFinished. A
            // missing CAD is only logged, while a missing point cloud also shows an error box.
            // Both return MP_TASK_FAILED.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (CadContainer == null || CadContainer.IsDataPresent(cadName) == false)
                { 
                    LogError.logger.Warn("No CAD available or " + cadName + " not found.");
                    return ret;
                }


                if (PointCloudContainer == null || PointCloudContainer.Count < 1)
                {
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.NoPointCloudsAvailable, Properties.Resources.PopUpMeasureProColorMapHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, nameof(CreateCADColorMap));
                    return ret;
                }

                // A null PCNames means the user picks clouds in a dialog. A non-null list, even an
                // empty one, skips the dialog and goes straight to the worker.
                if (PCNames == null)
                {
                    // dRet is captured by the UI lambda and read after InvokeUIAction returns. It
                    // alone decides STARTED or CANCELLED below, whatever the selection count.
                    bool dRet = false;
                    InvokeUIAction(() =>
                    {
                        PointCloudSelect PCSelection = new PointCloudSelect(MainWindowModel);
                        dRet = PCSelection.ShowDialog().Value;
                        if (dRet && PCSelection.selectedPC.Count > 0)
                        {
                            // The loading animation is shown before the worker starts, and the
                            // worker hides it on both success and failure.
                            LoadingAnimationModel.Instance.ShowAnimation(false, false); new Thread(() => CreateCADColorMapTh(cadName, PCSelection.selectedPC, colorMapType)).Start();
                        }
                    });
                    if (dRet)
                    {
                        ret = ErrorCode.MP_TASK_STARTED;
                    }
                    else
                    {
                        ret = ErrorCode.MP_TASK_CANCELLED;
                        DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.NoPointCloudsSelected + Properties.Resources.TryAgain, Properties.Resources.PopUpMeasureProColorMapHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, nameof(CreateCADColorMap));
                    }
                }
                else
                {
                    // The scripted path logs its input and does not show the animation, though the
                    // worker still calls HideAnimation when it ends.
                    LogError.logger.Info("Input Details: Names: " + PCNames.ToString2(","));
                    new Thread(() => CreateCADColorMapTh(cadName, PCNames, colorMapType)).Start();
                    ret = ErrorCode.MP_TASK_STARTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // The animation is hidden here in case it was shown before the exception.
                LoadingAnimationModel.Instance.HideAnimation();
                ret = ErrorCode.MP_TASK_FAILED;
            }
            return ret;
        }

        /// <summary>
        /// This is the worker thread body. Each selected cloud is converted into the CAD's frame,
        /// projected onto the CAD, and turned into one ColorMapPoint per point with an
        /// offset-adjusted signed distance. All clouds go into one map that shares a single min/max
        /// range.
        /// </summary>
        public ErrorCode CreateCADColorMapTh(string cadName, List<string> PCNames, ColorMapType colorMapType)
        {
            try
            {
                /* Get Ranges and Distance Values For Colormap*/
                double maximum = 0.0;
                // These starting bounds act as sentinels. If every offset distance is negative,
                // maximum stays 0; if no point with a nonzero Distance falls below 1000, minimum
                // stays 1000.
                double minimum = 1000.0;
                List<ColorMapPoint> colorMapPointInfos = new List<ColorMapPoint>();
                // cadFrame is used in both directions: cloud points go into it before projection,
                // and projected points come back out through GetInverse4d before they are compared
                // with the stored point coordinates.
                CoordinateFrame cadFrame = GetCAD(cadName).CoordinateFrame;

                foreach (string PCName in PCNames)
                {
                    // index walks pointIn and projectedPoints together. This relies on the
                    // projection returning one result per input point, in input order.
                    int index = 0;
                    List<HPS.Point> points = new List<HPS.Point>();
                    APIPointClouds pointCloudInfo = GetPointCloud(PCName);
                    List<PointInPointCloud> pointIn = pointCloudInfo.GetAllData();
                    foreach (var p in pointIn)
                    {
                        // The conversion runs on temp, a PointInPointCloud built from p, and not
                        // on p, whose CoordinatePoint is read later as originalPoint.
                        var temp = new PointInPointCloud(p);
                        temp.ConvertToCoord(cadFrame);
                        HPS.Point temS = new HPS.Point();
                        // Coordinates are narrowed to float for HPS.Point, so the projection works
                        // at single precision.
                        temS.x = (float)temp.CoordinatePoint.X;
                        temS.y = (float)temp.CoordinatePoint.Y;
                        temS.z = (float)temp.CoordinatePoint.Z;
                        points.Add(temS);
                    }

                    ProjectedPoint[] projectedPoints;
                    if (MainWindowModel.CADInspectionModel != null)
                    {
                        // The projection holds the CAD inspection model's lock when that model
                        // exists, so it is serialised with other code locking _objectLock. Without
                        // the model, no lock is taken.
                        lock (MainWindowModel.CADInspectionModel._objectLock)
                        {
                            projectedPoints = VisualizeUtilities.GetProjectedPointCloud(cadName, points);
                        }
                    }
                    else
                    {
                        projectedPoints = VisualizeUtilities.GetProjectedPointCloud(cadName, points);
                    }

                    // The range update only fires when the distance minus the cloud's offset beats
                    // the current bound, and that value is stored. With maximum at 0
                    // and minimum at 1000, a cloud of distances 2.0 and 1.5 with offset 0.5 ends
                    // with maximum 1.5 and minimum 1.0. A zero distance never lowers the minimum,
                    // and each point is checked against both bounds.
                    foreach (ProjectedPoint projectedPoint in projectedPoints)
                    {
                        /*Range Calculation*/
                        double offsetDistance = projectedPoint.Distance - pointCloudInfo.PointCloudDetails.Offset;
                        if (offsetDistance > maximum)
                            maximum = offsetDistance;
                        if (offsetDistance < minimum && projectedPoint.Distance != 0)
                            minimum = offsetDistance;

                        /*Colormap Point info Creation*/
                        if (pointIn[index].PointFilterDetails == null)
                        {
                            // A missing PointFilterDetails is created on the stored cloud point
                            // itself, so building a colormap changes the cloud's data.
                            pointIn[index].PointFilterDetails = new PointFilterDetails();
                        }

                        Point3D originalPoint = pointIn[index].CoordinatePoint;
                        Point3D pointOnCAD = new Point3D(projectedPoint.X, projectedPoint.Y, projectedPoint.Z);
                        pointOnCAD.ConvertToCoord(cadFrame.GetInverse4d());
                        // The original point is moved along the unit vector toward its projection
                        // by the cloud's Offset. For example, with the points 2.0 apart and Offset
                        // 0.5, offsetPoint is 1.5 from pointOnCAD. If they are only 0.3 apart, the
                        // move overshoots and the result is 0.2.
                        SpatialVector3d vector3Dtance = new SpatialVector3d(originalPoint, pointOnCAD);
                        Point3D offsetPoint = originalPoint.Translate(vector3Dtance.Normalized * pointCloudInfo.PointCloudDetails.Offset);

                        // The magnitude is always non-negative, so the sign comes only from
                        // projectedPoint.Distance. A positive Distance gives +, and zero or
                        // negative gives −.
                        ColorMapPoint colorMapPointInfo = new ColorMapPoint(PCName, index, offsetPoint.DistanceTo(pointOnCAD) * (projectedPoint.Distance > 0 ? 1 : -1));
                        colorMapPointInfos.Add(colorMapPointInfo);
                        index++;
                    }

                    // This override sits inside the per-cloud loop, so a later cloud's points are
                    // compared against the configured bounds, not the running ones. Because it
                    // runs again after the last cloud, the final range is always the configured
                    // one for this type.
                    if (colorMapType == ColorMapType.CADInspectionColorMap)
                    {
                        maximum = MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMax;
                        minimum = MeasureProSetting.MPSettings.VisualizeSettings.CADInspectionColorMapMin;
                    }
                }

                // The scale bar is set to the final range before the node is created, so it
                // matches the min/max stored in the ColorMap.
                SetScaleBarSettings(minimum, maximum);

                // The last argument is true because a CAD map is always built from point cloud
                // points, never from point features.
                string gotColorMap = CreateColorMapNode(colorMapPointInfos, "Color CAD Map", cadName, minimum, maximum, true);
                List<string> gotColorMaps = new List<string>();
                gotColorMaps.Add(gotColorMap);
                // ResetColormapVisibility is given only the new map's name, the same call
                // ShowOrHidesColorMap makes before showing maps.
                ResetColormapVisibility(gotColorMaps, false);
                MainWindowModel.ColorBarVis = Visibility.Visible;

                /*Visualize ColorMap*/
                foreach (string PCName in PCNames)
                {
                    // The distances are gathered from the stored map, not the local list, and
                    // filtered by cloud name. Since they were appended in point order, position i
                    // matches point i of that cloud.
                    List<double> distIfcs = new List<double>();
                    foreach (ColorMapPoint colorMapPointInfo in GetColormap(gotColorMap).PointData)
                    {
                        if (colorMapPointInfo.PCName == PCName)
                            distIfcs.Add(colorMapPointInfo.Distance);
                    }
                    VisualizeUtilities.ShowOrHideColormap(PCName, distIfcs, true, minimum, maximum);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // On failure the command is reported as unsuccessful and HidePopups is left
                // unchanged; only the success path resets it below.
                MeasureProCommandManager.CommandFinished("Create CAD Colormap", false);
                LoadingAnimationModel.Instance.HideAnimation();
                return ErrorCode.MP_TASK_FAILED;
            }
            // On success the CAD name and cloud names are passed as the command's arguments before
            // the animation is hidden.
            MeasureProCommandManager.CommandFinished("Create CAD Colormap", new object[] { cadName, PCNames }, true);
            MeasureProUtilities.HidePopups = false;
            LoadingAnimationModel.Instance.HideAnimation(); ;
            return ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Create Colormap for a feature that works for both FeatureBased and PointBased
        /// </summary>
        /// <param name="featureName"></param>
        /// <returns></returns>
        public ErrorCode CreateFeatureColorMap(string featureName)
        {
            // Unlike the CAD path, this checks only that PointCloudContainer is non-null, not its
            // count, and shows no animation. The worker shows the animation itself once it finds
            // points to use.
            ErrorCode ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (FeatureContainer == null || FeatureContainer.IsDataPresent(featureName) == false)
                {
                    LogError.logger.Warn("No Features available or " + featureName + " not found.");
                    return ret;
                }

                if (PointCloudContainer == null)
                {
                    LogError.logger.Warn("No PointClouds available.");
                    return ret;
                }

                new Thread(() => CreateFeatureColorMapTh(featureName)).Start();

                ret = ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                ret = ErrorCode.MP_TASK_FAILED;
            }
            return ret;
        }

        /// <summary>
        /// This is the worker body for feature colormaps. It computes distances from the feature to
        /// the points it was fitted from, using either point cloud indices or point features. It
        /// then picks a range and draws the result per cloud or per point feature.
        /// </summary>
        public ErrorCode CreateFeatureColorMapTh(string featureName)
        {
            try
            {
                /* Get Ranges and Distance Values For Colormap*/
                double maximum = 0.0;
                double minimum = 1000.0;
                // pos is reset for each entry and pairs every distance with the index at the same
                // position.
                int numOfPointsSelected = 0, pos = 0;
                List<ColorMapPoint> colorMapPointInfos = new List<ColorMapPoint>();
                Dictionary<string, ulong[]> pcAndindices = new Dictionary<string, ulong[]>();

                /* Identify the point clouds selected and points in it */
                foreach (KeyValuePair<string, SelectedPointCloudDetails> kvp in VisualizeSelection.selectedPC)
                {
                    numOfPointsSelected += kvp.Value.PointsIndices.Count;
                }
                // The fitting points come from the feature's PointsUsedForFitting, keyed by source
                // name. Each index list is copied into an array.
                if (GetFeature(featureName).PointsUsedForFitting.Count > 0)
                {
                    foreach (KeyValuePair<string, List<ulong>> kvp in GetFeature(featureName).PointsUsedForFitting)
                    {
                        pcAndindices.Add(kvp.Key, kvp.Value.ToArray());
                    }
                }
                else
                {
                    // With no fitting points, the method returns before the animation is shown, so
                    // there is nothing to hide on this path.
                    DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpSelectPointsFromPCToExtract, Properties.Resources.PopUpMeasureProFeatureExtractionHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, nameof(CreateFeatureColorMapTh));
                    MeasureProCommandManager.CommandFinished("Create Feature Colormap", false);
                    return ErrorCode.MP_TASK_FAILED;
                }

                LoadingAnimationModel.Instance.ShowAnimation(false, false);

                /* Get distance for the points from its corresponding features*/
                bool allPCPoints = false;
                foreach (var kvp in pcAndindices)
                {
                    pos = 0;
                    // An entry with more than one index is treated as a point cloud subset. An
                    // entry with zero or one index is treated as a point feature named by its key,
                    // measured from its X, Y, Z and stored with index 0.
                    if (kvp.Value.Length > 1)
                    {
                        // indices and pointsOfOnePCAndFeature are filled in the same Keys order.
                        // This relies on GetFeatureDistances returning one distance per point, in
                        // that order.
                        var indexOfTwoPoints = GetPointCloud(kvp.Key).GetAllPointsByIndex(kvp.Value);
                        List<ulong> indices = new List<ulong>();
                        List<Point3D> pointsOfOnePCAndFeature = new List<Point3D>();
                        foreach (var point in indexOfTwoPoints.Keys)
                        {
                            indices.Add(point);
                            Point3D temp = new Point3D(indexOfTwoPoints[point].CoordinatePoint.X, indexOfTwoPoints[point].CoordinatePoint.Y, indexOfTwoPoints[point].CoordinatePoint.Z);
                            pointsOfOnePCAndFeature.Add(temp);
                        }
                        // Once any entry is a cloud subset, the whole map is treated as point
                        // cloud based, both in CreateColorMapNode and in the drawing branch below.
                        allPCPoints = true;

                        foreach (double distance in GetFeatureDistances(featureName, pointsOfOnePCAndFeature))
                        {
                            // The ulong cloud index is cast to int for ColorMapPoint.PCIndex.
                            ColorMapPoint colorMapPointInfo = new ColorMapPoint(kvp.Key, (int)indices[pos], distance);
                            colorMapPointInfos.Add(colorMapPointInfo);
                            pos++;
                        }
                    }
                    else
                    {
                        var pointFeature = GetPointFeature(kvp.Key);
                        ulong pointIndex = 0;
                        List<Point3D> pointsOfOnePCAndFeature = new List<Point3D>();
                        Point3D temp = new Point3D(pointFeature.X, pointFeature.Y, pointFeature.Z);
                        pointsOfOnePCAndFeature.Add(temp);
                        foreach (double distance in GetFeatureDistances(featureName, pointsOfOnePCAndFeature))
                        {
                            ColorMapPoint colorMapPointInfo = new ColorMapPoint(kvp.Key, (int)pointIndex, distance);
                            colorMapPointInfos.Add(colorMapPointInfo);
                            pos++;
                        }
                    }
                }

                // The feature's stored deviation range wins. The range is recomputed from the
                // distances only when both stored values are exactly 0.
                minimum = GetFeature(featureName).FeatureDetails.MinimumDeviation;
                maximum = GetFeature(featureName).FeatureDetails.MaximumDeviation;

                if (minimum == 0 && maximum == 0)
                {
                    // These sentinels are replaced by the first distance. For example, distances
                    // -0.2 and 0.4 give min -0.2 and max 0.4, while an empty list leaves min 1000
                    // and max -1000.
                    double max = -1000.0;
                    double min = 1000.0;

                    foreach (var colorMapPoint in colorMapPointInfos)
                    {
                        if (colorMapPoint.Distance > max)
                        {
                            max = colorMapPoint.Distance;
                        }
                        if (colorMapPoint.Distance < min)
                        {
                            min = colorMapPoint.Distance;
                        }
                    }
                    minimum = min;
                    maximum = max;
                }
                SetScaleBarSettings(minimum, maximum);

                /* Generate the color map information and store it*/
                string gotColorMap = CreateColorMapNode(colorMapPointInfos, "Color Feature Map", featureName, minimum, maximum, allPCPoints);
                List<string> gotColorMaps = new List<string>();
                gotColorMaps.Add(gotColorMap);
                ResetColormapVisibility(gotColorMaps, false);
                MainWindowModel.ColorBarVis = Visibility.Visible;

                /* Visualize the color map information*/
                if (allPCPoints)
                {
                    foreach (var kvp in pcAndindices)
                    {
                        // One 0.0 is written for every point in the cloud, then fitted indices are
                        // overwritten. For example, a 5-point cloud fitted at indices 1 and 3
                        // gives [0, d1, 0, d3, 0].
                        List<double> distances = new List<double>();
                        ColorMap colormap = GetColormap(gotColorMap);
                        foreach (PointInPointCloud eachPoint in GetPointCloud(kvp.Key).GetAllData())
                        {
                            distances.Add(0.0);
                        }
                        foreach (ColorMapPoint eachPoint in colormap.PointData)
                        {
                            if (eachPoint.PCName == kvp.Key)
                            {
                                distances[eachPoint.PCIndex] = eachPoint.Distance;
                            }
                        }
                        VisualizeUtilities.ShowOrHideColormap(kvp.Key, distances, true, minimum, maximum);
                    }
                }
                else
                {
                    // Point features are drawn one by one using the range stored on the ColorMap.
                    ColorMap colormap = GetColormap(gotColorMap);
                    foreach (ColorMapPoint pointInfo in colormap.PointData)
                    {
                        ShowOrHideColorMapPointFeature(pointInfo, true, colormap.minValue, colormap.maxValue);
                    }
                }
                /* Clean Selection in Point Cloud */
                VisualizeSelection.CleanSelection();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Create Feature Colormap", false);
                LoadingAnimationModel.Instance.HideAnimation();
                return ErrorCode.MP_TASK_FAILED;
            }
            // On success the command is reported with the feature name, HidePopups is reset, and
            // the animation started above is hidden.
            MeasureProCommandManager.CommandFinished("Create Feature Colormap", new object[] { featureName },true);
            MeasureProUtilities.HidePopups = false;
            LoadingAnimationModel.Instance.HideAnimation();
            return ErrorCode.MP_TASK_SUCCESS;
        }

        /// <summary>
        /// Creates a color map node to store color map information
        /// </summary>
        /// <param name="pcNames"></param>
        /// <param name="displayName"></param>
        /// <param name="cadName"></param>
        /// <returns></returns>
        public string CreateColorMapNode(List<ColorMapPoint> pcNames, string displayName, string cadName, double min, double max, bool PForPC)
        {
            // The returned name is the one TreeViewModel.AddColorMap hands back, not displayName.
            // That name becomes both the ColorMap's DisplayName and its key in ColorMapContainer,
            // and "" signals failure.
            string temp;
            try
            {
                // The container is created on first use, as in AddColorMapFromProject.
                if (ColorMapContainer == null)
                {
                    ColorMapContainer = new DataContainer<ColorMap>();
                }
                // temp must be definitely assigned before it is read after the lambda, because the
                // compiler does not count the assignment made inside the lambda.
                temp = "";
                ColorMap colorMap = new ColorMap(pcNames, displayName, cadName, min, max, PForPC);
                InvokeUIAction(() =>
                {
                    temp = TreeViewModel.AddColorMap(displayName);
                });
                colorMap.DisplayName = temp;
                ColorMapContainer.Add(temp, colorMap);

                /* Save Tree Details */
                SaveTreeDetails();
                // The tree details are saved synchronously, but SaveColorMapDetails runs on a
                // started Task that is not awaited, so this method can return before the map's
                // details are written.
                Task task = new Task(() => SaveColorMapDetails(temp));
                task.Start();
                // The new name is stored as the script variable ColormapName, so a script can
                // refer to the map just created.
                MainWindowModel.ScriptHandle.StoreVariable("ColormapName", temp);
                return temp;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return "";

        }


        /// <summary>
        /// This registers a map loaded from a project. It adds a ColorMap built from the argument
        /// under that copy's DisplayName, without adding a tree node or saving anything. A null
        /// argument is logged and still passed to the constructor, and any exception from that is
        /// caught below.
        /// </summary>
        public void AddColorMapFromProject (ColorMap colorMap)
        {
            try
            {
                if (colorMap == null)
                    LogError.logger.Error(" Pointclouds is null");
                if (ColorMapContainer == null)
                {
                    ColorMapContainer = new DataContainer<ColorMap>();
                }
                ColorMap      copiedColorMap           = new ColorMap(colorMap);
                ColorMapContainer.Add(copiedColorMap.DisplayName, copiedColorMap);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// ToggleColorMap
        /// </summary>
        public async Task<ErrorCode> ShowOrHidesColorMap(bool showOrHide, List<string> names)
        {
            // Names not found in ColorMapContainer are skipped. When showing, the visibility reset
            // runs first, with the same list.
            try
            {
                if (showOrHide)
                {
                    ResetColormapVisibility(names, false);
                }
                LogError.logger.Info("Input Details: Names: " + names.ToString2(","));
                foreach (var name in names)
                {
                    if (ColorMapContainer.IsDataPresent(name))
                    {
                        ColorMap colormap = GetColormap(name);
                        colormap.isVisible = showOrHide;
                        // A true PointFeatureOrPC marks a point cloud based map; false marks a map
                        // of point features.
                        if (colormap.PointFeatureOrPC == true)
                        {
                            List<string> pcNames = new List<string>();

                            // Distinct cloud names are found by comparing each point only with the
                            // previous one, so this relies on each cloud's points being contiguous
                            // in PointData, as both creators add them. For example, A, A, B gives
                            // [A, B], but A, B, A gives [A, B, A] and redraws A twice.
                            string temp = "";
                            foreach (ColorMapPoint pointInfo in colormap.PointData)
                            {
                                if (temp != pointInfo.PCName)
                                {
                                    pcNames.Add(pointInfo.PCName);
                                    temp = pointInfo.PCName;
                                }
                            }
                            foreach (string pcName in pcNames)
                            {
                                List<double> distIfcs = new List<double>();
                                var PCOb = GetPointCloud(pcName);
                                // A zero is written for every cloud point before the map's indices
                                // are filled, the same layout CreateFeatureColorMapTh draws with.
                                foreach (PointInPointCloud eachPoint in GetPointCloud(pcName).GetAllData())
                                {
                                    distIfcs.Add(0.0);
                                }
                                foreach (ColorMapPoint eachPoint in colormap.PointData)
                                {
                                    if (eachPoint.PCName == pcName)
                                    {
                                        distIfcs[eachPoint.PCIndex] = eachPoint.Distance;
                                    }
                                }
                                // When hiding, with true colors enabled and the cloud's first
                                // point carrying PointCloudColors, true colors are restored
                                // instead of the map being redrawn. The await with
                                // ConfigureAwait(false) lets the rest of the loop continue off the
                                // calling context.
                                if (MeasureProSetting.MPSettings.VisualizeSettings.TrueColorForPointCloudsSettings && !showOrHide && PCOb.Points[0].PointCloudColors != null)
                                {
                                    await Task.Run(() => ShowOrHideTrueColorsOfPointClouds(true, false)).ConfigureAwait(false);
                                }
                                else
                                {
                                    VisualizeUtilities.ShowOrHideColormap(pcName, distIfcs, showOrHide, colormap.minValue, colormap.maxValue, null, PCOb.DisplayColor);
                                }
                            }
                        }
                        else
                        {
                            foreach (ColorMapPoint pointInfo in colormap.PointData)
                            {
                                // Each point feature gets its own thread, and the threads are not
                                // joined, so the method can return and set ColorBarVis before they
                                // finish.
                                new Thread(() => ShowOrHideColorMapPointFeature(pointInfo, showOrHide, colormap.minValue, colormap.maxValue)).Start();
                            }
                        }
                        // The scale bar takes each processed map's range, so with several names
                        // the last one found wins.
                        SetScaleBarSettings(colormap.minValue, colormap.maxValue);
                    }
                }
                // The color bar follows showOrHide even when none of the names were found.
                if (showOrHide)
                {
                    MainWindowModel.ColorBarVis = Visibility.Visible;
                }
                else
                {
                    
                    MainWindowModel.ColorBarVis = Visibility.Collapsed;
                }
                return ErrorCode.MP_TASK_SUCCESS;
            } 
            catch (Exception ex) 
            { 
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            }
        }


        public void ShowOrHideColorMapPointFeature (ColorMapPoint pointInfo, bool showOrHide, double min, double max)
        {
            try
            {
                PointFeature correspondingPoint;
                // The ColorMapPoint's PCName holds a point feature name here. If no such feature
                // exists, the method returns without drawing.
                var correspondingPointCloud = GetPointFeature(pointInfo.PCName);
                if (correspondingPointCloud == null)
                    return;
                // The feature's PointCloudColors are used when present; otherwise its PointColor
                // is used.
                PointColor color = correspondingPointCloud.PointCloudColors;
                if (color == null)
                {
                    color = correspondingPointCloud.PointColor;
                }
                // When the point has a nominal or measured counterpart and is visible, the first
                // counterpart's tree node and feature are set to the opposite state: showing the
                // colormap hides the counterpart, and hiding the colormap shows it again.
                if (correspondingPointCloud.CorrespondingNominalOrMeasuredFeatures.Count() > 0)
                {
                    correspondingPoint = correspondingPointCloud.CorrespondingNominalOrMeasuredFeatures.First().Value as PointFeature;
                    if (correspondingPointCloud.IsVisible == true)
                    {
                        if (showOrHide == true)
                        {
                            InvokeUIAction(() =>
                            {
                                TreeViewModel.HideOnlyTreeNodeByName(correspondingPoint.FeatureDetails.FeatureName);
                            }, false);
                        }
                        else
                        {
                            InvokeUIAction(() =>
                            {
                                TreeViewModel.ShowOnlyTreeNodeByName(correspondingPoint.FeatureDetails.FeatureName);
                            }, false);
                        }
                        ShowOrHideFeatures(!showOrHide, new List<string>() { correspondingPoint.FeatureDetails.FeatureName });
                    }
                }
                // The point itself is colored with the distance and range given, whether or not a
                // counterpart exists.
                VisualizeUtilities.ShowOrHideColormapPointFeature(pointInfo.PCName, pointInfo.Distance, showOrHide, min, max, color);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }
        /// <summary>
        /// Rename ColorMap
        /// </summary>
        /// <param name="old_name"> Name in the map </param>
        /// <param name="new_name"> New name to be found</param>
        /// <returns></returns>
        public ErrorCode RenameColorMap(string old_name, string new_name)
        {
            try
            {
                // Failure is returned when the map is missing or Rename returns anything other
                // than 0. In both cases nothing is saved.
                ErrorCode ret = ErrorCode.MP_TASK_FAILED;
                if (ColorMapContainer == null || !ColorMapContainer.IsDataPresent(old_name))
                {
                    LogError.logger.Warn("No Colormap available");
                    return ret;
                }
                int status = ColorMapContainer.Rename(old_name, new_name);
                if (status != 0)
                {
                    LogError.logger.Warn("Rename unsuccessful. old_name: " + old_name + ", new_name: " + new_name);
                    return ret;
                }
                // The container is renamed first, then the tree is saved and the saved directory
                // renamed, so the stored name and the files follow the new key.
                SaveTreeDetails();
                RenameColorMapSavedDirectory(old_name, new_name);
                LogError.logger.Info("Rename Successful. old_name: " + old_name + ", new_name: " + new_name);
                return ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: old_name: " + old_name + ", new_name: " + new_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Get Color Map
        /// </summary>
        /// <param name="name"></param>
        /// <returns></returns>
        public ColorMap GetColormap(string name)
        {
            // Null is returned when the container is missing or empty. Otherwise the result is
            // whatever DataContainer.GetData returns for that name.
            if (ColorMapContainer == null || ColorMapContainer.Count < 1) { return null; }
            return ColorMapContainer.GetData(name);
        }
    }
}
