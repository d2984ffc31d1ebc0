/*
 * Runs a live CAD inspection session. After a CAD model is chosen, it subscribes to tree events,
 * opens a DRO window and starts a background loop. Every 100 ms the loop reads the first connected
 * instrument, projects the reading onto the CAD mesh and publishes the CAD point, the
 * offset-corrected inspect point and the signed deviation through notifying string properties.
 * While the session runs, the point-added handler turns sampled points into CAD/inspect pairs, and
 * each pair adds its deviation to a color-map list; added point clouds are recorded by name. When
 * the loop sees the DRO reference cleared, it calls Destroy, which builds color maps from the
 * collected data and resets all shared state. The handler and the loop share _objectLock around
 * mesh projection.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using API.Globals;
using FeatureType = API.Globals.FeatureType;
using FeatureDetails = API.Globals.FeatureDetails;
using HPS;
using LadarInterfaceCSharpWrapper;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Wrappers;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using Resources = MeasurePro.Properties.Resources;

namespace MeasurePro.Models
{
    /// <summary>
    /// Holds the state of one inspection session and serves as the data source for the DRO view,
    /// which receives change notifications for the coordinate and deviation strings.
    /// </summary>
    public class CADInspectionModel : WithNotification
    {
        /// <summary>
        /// Name of the CAD model under inspection; the point handler does nothing while it is null
        /// or empty, and Destroy sets it to null.
        /// </summary>
        string CADName;
        MainWindowM mainWindow;
        Dialogues.CADInspection CADInspectionWindow;
        Views.CADInspectionDRO CADInspectionDRO;
        /// <summary>
        /// Last nominal CAD point seen by the handler, kept until the next inspect point pairs with
        /// it.
        /// </summary>
        PointFeature CADPointAdded;
        /// <summary>
        /// Display names of point clouds added during the session; if any exist, Destroy builds a
        /// CAD color map from them and the point color map is not shown.
        /// </summary>
        List<string> collectedPointClouds;
        /// <summary>
        /// One entry per CAD/inspect pair, holding that pair's deviation; it feeds the point color
        /// map built at the end of the session.
        /// </summary>
        List<ColorMapPoint> colormapInspectPoints;
        /// <summary>
        /// Starts at Double.MaxValue, with colormapMax at Double.MinValue; while both sentinels
        /// stand, no deviation has been recorded.
        /// </summary>
        double colormapMin;
        double colormapMax;
        /// <summary>
        /// Serializes GetProjectedPointCloud calls between the point-added handler and the polling
        /// task, which run on different threads.
        /// </summary>
        public readonly object _objectLock = new object();

        /// <summary>
        /// With exactly one CAD name, it uses that name directly; otherwise it shows a modal
        /// selection dialog and takes the chosen name. Unlike the single-name constructor, this one
        /// starts the inspection itself.
        /// </summary>
        public CADInspectionModel(MainWindowM windowM, List<string> cadNames)
        {
            try
            {
                mainWindow = windowM;
                mainWindow.CADInspectionModeChecked = true;
                CADPointAdded = null;
                collectedPointClouds = new List<string>();
                colormapInspectPoints = new List<ColorMapPoint>();
                colormapMin = Double.MaxValue;
                colormapMax = Double.MinValue;

                // The DRO is a WPF view, so it is created on the UI thread; its non-null reference
                // later keeps the polling loop alive.
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    CADInspectionDRO = new Views.CADInspectionDRO(this);
                }));
                if (cadNames.Count == 1)
                {
                    CADName = cadNames[0];
                }
                else
                {
                    if (CADInspectionWindow != null)
                    {
                        CADInspectionWindow.Close();
                        CADInspectionWindow = null;
                    }
                    MeasureProUtilities.InvokeUIAction(new Action(() =>
                    {
                        CADInspectionWindow = new Dialogues.CADInspection(this, cadNames) { Owner = MainWindow.Instance };
                        CADInspectionWindow.ShowDialog();
                    }));
                    CADName = CADInspectionWindow.SelectedCADName;
                }

                StartCADInspection();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }

        }

        /// <summary>
        /// Only prepares state and the DRO; the caller must call StartCADInspection to begin.
        /// </summary>
        public CADInspectionModel(MainWindowM windowM, string cadName)
        {
            try
            {
                mainWindow = windowM;
                mainWindow.CADInspectionModeChecked = true;
                CADPointAdded = null;
                collectedPointClouds = new List<string>();
                colormapInspectPoints = new List<ColorMapPoint>();
                colormapMin = Double.MaxValue;
                colormapMax = Double.MinValue;
                
                //  show DRO
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    CADInspectionDRO = new Views.CADInspectionDRO(this);
                }));
                CADName = cadName;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        public string GetCADName()
        {
            string result = "";
            try
            {
                result = CADName;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns the PCName of each recorded color-map entry, in the order the pairs were
        /// recorded.
        /// </summary>
        public List<string> GetPointNames()
        {
            List<string> result = new List<string>();
            try
            {
                foreach (var point in colormapInspectPoints)
                {
                    result.Add(point.PCName);
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns a copy, so callers cannot change the session's own list.
        /// </summary>
        public List<string> GetPointcloudNames()
        {
            List<string> result = new List<string>();
            try
            {
                foreach (var point in collectedPointClouds)
                {
                    result.Add(point);
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Returns a one-element list with the most recent pair's deviation; if no pair exists,
        /// Last throws, the error is logged and an empty list is returned.
        /// </summary>
        public List<string> GetLastDeviation()
        {
            List<string> result = new List<string>();
            try
            {
                result.Add(colormapInspectPoints.Last().Distance.ToString());
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Classifies each added point by its feature name. A CAD point is stored, an inspect point
        /// completes a pair with the stored CAD point, and any other point is replaced by a
        /// projected CAD point and an offset inspect point.
        /// </summary>
        private void CADInspection_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            try
            {
                if (!String.IsNullOrEmpty(CADName))
                {
                    var point_added = e.SinglePointFeature;
                    if (point_added.FeatureDetails.FeatureName.Contains(Resources.CADPoint))
                    {
                        CADPointAdded = point_added;
                    }
                    else if (point_added.FeatureDetails.FeatureName.Contains(Resources.InspectPoint))
                    {
                        // An inspect point that arrives with no stored CAD point is ignored and
                        // adds no deviation.
                        if (CADPointAdded != null)
                        {
                            mainWindow.TreeModel.TreeViewModel.CombineNominalAndMeasureFeature(CADPointAdded.FeatureDetails.FeatureName, point_added.FeatureDetails.FeatureName);
                            double distance = point_added.DistanceTo(CADPointAdded);
                            ColorMapPoint colorMapPoint = new ColorMapPoint(point_added.FeatureDetails.FeatureName, 0, distance);
                            colormapInspectPoints.Add(colorMapPoint);
                            // Keeps a running range of deviations; for example, deviations 0.2 and
                            // then 0.5 leave min 0.2 and max 0.5.
                            colormapMin = distance < colormapMin ? distance : colormapMin;
                            colormapMax = distance > colormapMax ? distance : colormapMax;
                            // Cleared so each CAD point pairs with at most one inspect point.
                            CADPointAdded = null;
                        } 
                    }
                    else
                    {
                        // The sampled point is moved into the CAD model's frame, because the mesh
                        // projection works in CAD coordinates.
                        CoordinateFrame frame = mainWindow.TreeModel.GetCAD(CADName).CoordinateFrame;
                        PointFeature cadSampledPoint = point_added.ConvertToCoordNew(frame) as PointFeature;
                        IList<HPS.Point> pointList = new List<HPS.Point>(1) { cadSampledPoint.GetCenter().ToHPSPoints };
                        ProjectedPoint[] pointsOnMesh = null;
                        lock (_objectLock)
                        {
                            pointsOnMesh = VisualizeUtilities.GetProjectedPointCloud(CADName, pointList);
                        }
                        if (pointsOnMesh != null && pointsOnMesh.Length > 0)
                        {
                            // The projected mesh point becomes a nominal CAD point and is
                            // converted back out of the CAD frame with the inverse transform.
                            PointFeature cadPoint = new PointFeature(new FeatureDetails(Resources.CADPoint, FeatureType.Point, FeatureNominalType.Nominal),
                                                    pointsOnMesh[0].X, pointsOnMesh[0].Y, pointsOnMesh[0].Z);
                            cadPoint.ConvertToCoord(frame.GetInverse4d());
                            var vector = new SpatialVector3d(point_added, cadPoint);
                            var offset = point_added.FeatureProperties.Offsets.RadialOffset;
                            // The inspect point is the measured center shifted by the radial
                            // offset along the normalized vector built from the measured and CAD
                            // points; for example, offset 2 with a normalized vector (0,0,1)
                            // shifts the center by (0,0,2).
                            var offsetPoint = new PointFeature(new FeatureDetails(Resources.InspectPoint, FeatureType.Point, FeatureNominalType.Measured), 
                                                    point_added.Center.Translate(vector.Normalized * offset));
                            offsetPoint.FeatureProperties.UpdateRadialOffset(offset);
                            // On the UI thread, the raw sampled point is deleted and replaced by
                            // the CAD point and then the inspect point, the same order in which
                            // the branches above pair them.
                            MeasureProUtilities.InvokeUIAction(new Action(() =>
                            {
                                mainWindow.TreeModel.DeletePoints(point_added.FeatureDetails.FeatureName, true);
                                mainWindow.TreeModel.InsertPoint(cadPoint, "", "", false, true);
                                mainWindow.TreeModel.InsertPoint(offsetPoint, "", "", false, true);
                            }), false);
                        }
                    }
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Records only the cloud's display name; the cloud itself is looked up again by name when
        /// the CAD color map is built.
        /// </summary>
        private void CADInspection_PointCloudAddedEvent(object sender, PointCloudAddedEventArgs e)
        {
            try
            {
                collectedPointClouds.Add(e.NodeDisplayName);
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Returns false and shows a message if no instrument is connected. Otherwise it subscribes
        /// to the tree events, sets the operation mode, shows the DRO window and launches polling
        /// on the first connected instrument. A true result means the session started, not that
        /// readings are arriving.
        /// </summary>
        public bool StartCADInspection()
        {
            bool result = false;
            try
            {
                var all_connected_instruments = mainWindow.TreeModel.GetAllConnectedInstrument();
                if (all_connected_instruments == null || all_connected_instruments.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.VizMessPleaseConnectAnInstrument, Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Question, false, "StartCADInspection", true);
                    return false;
                }
                // Static event subscriptions, which Destroy removes.
                TreeModel.PointFeatureAddedEvent += CADInspection_PointFeatureAddedEvent;
                TreeModel.PointCloudAddedEvent += CADInspection_PointCloudAddedEvent;
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    mainWindow.ExitCurrentModeVisibility = Visibility.Visible;
                    VisualizeUtilities.EnableFitView = false;
                }), true);
                TreeModel.MPCurrentOperationMode = MPOperationMode.CADInspection;
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    mainWindow.MainWin.AddDROWindow(CADInspectionDRO, "CAD Inspection DRO", 350, 400);
                    mainWindow.MainWin.ShowOrHideDROWindow(true);
                }), true);
                // Polling runs on the thread pool so this method returns without waiting for the
                // loop, which runs until the session ends.
                Task.Run(() => { 
                    StartCADInspectionTh(all_connected_instruments[0]);
                });
                result = true;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
            return result;
        }

        /// <summary>
        /// Chooses the instrument handle by type and, for a laser tracker, starts probing first. It
        /// then polls real-time positions until the DRO reference is null and finally calls
        /// Destroy.
        /// </summary>
        private void StartCADInspectionTh(Instruments.Instrument instrument)
        {
            try
            {
                LADARHandle l_handle = null;
                LaserTrackerHandle lt_handle = null;
                ProGageHandle lg_handle = null;

                if (instrument.InstrumentType == InstrumentType.LADAR)
                {
                    l_handle = instrument as LADARHandle;
                }
                else if (instrument.InstrumentType == InstrumentType.LaserTracker)
                {
                    // A laser tracker uses continuous probing when IsBeamLockedOnAcc is true and
                    // stable probing otherwise; the other instrument types need no start command
                    // here.
                    lt_handle = instrument as LaserTrackerHandle;
                    // start measure command
                    if (lt_handle.IsBeamLockedOnAcc())
                    {
                        mainWindow.LaserTrackerStartContiProbingCommandFunc(lt_handle.DisplayName);
                    }
                    else
                    {
                        mainWindow.LaserTrackerStableProbingFunc(lt_handle.DisplayName);
                    }
                }
                else if (instrument.InstrumentType == InstrumentType.ProGage)
                {
                    lg_handle = instrument as ProGageHandle;
                }
                else
                {
                    // Unsupported instrument types return here without entering the loop or
                    // calling Destroy.
                    return;
                }

                // The CAD frame is read once, so the whole loop uses the frame that was current at
                // start.
                var frame = mainWindow.TreeModel.GetCAD(CADName).CoordinateFrame;
                while (CADInspectionDRO != null)
                {
                    PointFeature single_point = null;
                    if (l_handle != null)
                    {
                        l_handle.GetRealTimeXYZ(out single_point);
                    }
                    else if (lt_handle != null)
                    {
                        lt_handle.GetRealTimeXYZ(out single_point, false);
                    }
                    else if (lg_handle != null)
                    {
                        lg_handle.GetRealTimeXYZ(out single_point, false);
                    }
                    else
                    {
                        return;
                    }

                    // A missing reading, or one exactly at the origin, counts as no reading: the
                    // marker is removed and every DRO field shows "-".
                    if (single_point == null || single_point.Center == new Point3D(0, 0, 0))
                    {
                        VisualizeUtilities.DeleteCADInspectionPoint();
                        CADx = "-";
                        CADy = "-";
                        CADz = "-";
                        InspectX = "-";
                        InspectY = "-";
                        InspectZ = "-";
                        Deviation = "-";
                    }
                    else
                    {
                        // transform point to cad
                        single_point.ConvertToFrame(mainWindow.TreeModel.GetActiveFrameInActiveDevicePosition());
                        // The reading is first expressed in the active frame of the active device
                        // position and then in the CAD frame, so it can be projected onto the
                        // mesh.
                        PointFeature cadSampledPoint = single_point.ConvertToCoordNew(frame) as PointFeature;
                        // closest point search
                        IList<HPS.Point> pointList = new List<HPS.Point>(1) { cadSampledPoint.GetCenter().ToHPSPoints };
                        ProjectedPoint[] pointsOnMesh = null;
                        lock (_objectLock)
                        {
                            // get points projected to CAD
                            pointsOnMesh = VisualizeUtilities.GetProjectedPointCloud(CADName, pointList);
                        }
                        if (pointsOnMesh != null && pointsOnMesh.Length > 0)
                        {
                            PointFeature cadPoint = new PointFeature(pointsOnMesh[0].X, pointsOnMesh[0].Y, pointsOnMesh[0].Z);
                            cadPoint.ConvertToCoord(frame.GetInverse4d());
                            var vector = new SpatialVector3d(single_point, cadPoint);
                            // As in the handler, the inspect point is the measured center shifted
                            // by its radial offset along the normalized vector built from the
                            // measured and CAD points.
                            var inspectPoint = new PointFeature(single_point.Center.Translate(vector.Normalized * single_point.FeatureProperties.Offsets.RadialOffset));
                            // The sign comes from the projection's Distance: a positive value
                            // keeps the deviation positive, and zero or a negative value makes it
                            // negative. For example, an inspect point 0.3 from the CAD point with
                            // Distance -1.2 gives -0.3.
                            var distance = inspectPoint.DistanceTo(cadPoint) * (pointsOnMesh[0].Distance > 0 ? 1 : -1);
                            VisualizeUtilities.MoveCADInspectionPoint(cadPoint.X, cadPoint.Y, cadPoint.Z, distance);
                            // Both points are shown in the active coordinate frame and converted
                            // to the selected length unit for the DRO.
                            var cadPoint2 = cadPoint.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame) as PointFeature;
                            var inspectPoint2 = inspectPoint.ConvertToCoordNew(TreeModel.ActiveCoordinateFrame) as PointFeature;
                            CADx = UnitsConverter.ConvertToSelectedLengthUnitAndToString(cadPoint2.X);
                            CADy = UnitsConverter.ConvertToSelectedLengthUnitAndToString(cadPoint2.Y);
                            CADz = UnitsConverter.ConvertToSelectedLengthUnitAndToString(cadPoint2.Z);
                            InspectX = UnitsConverter.ConvertToSelectedLengthUnitAndToString(inspectPoint2.X);
                            InspectY = UnitsConverter.ConvertToSelectedLengthUnitAndToString(inspectPoint2.Y);
                            InspectZ = UnitsConverter.ConvertToSelectedLengthUnitAndToString(inspectPoint2.Z);
                            Deviation = UnitsConverter.ConvertToSelectedLengthUnitAndToString(distance);
                        }
                    }
                    // A 100 ms pause gives about ten DRO updates per second.
                    Thread.Sleep(100);
                }
                // Reached only after the DRO reference is cleared.
                Destroy();
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Keeps local references to the name and lists before starting threads. Destroy then
        /// assigns new lists and a null name, while the threads keep working on the session's data.
        /// </summary>
        private void ApplyColorMapToInspectPoints()
        {
            try
            {
                string cadName = CADName;
                List<ColorMapPoint> inspectPoints = colormapInspectPoints;
                List<string> pointClouds = collectedPointClouds;
                // The point color map is built only when at least one pair was recorded. Its range
                // comes from the CAD inspection color map settings; colormapMin and colormapMax
                // only confirm that a deviation exists.
                if (colormapInspectPoints.Count > 0 && colormapMin != Double.MaxValue && colormapMax != Double.MinValue)
                {
                    // Separate threads let Destroy finish without waiting for color map creation.
                    new Thread(
                        delegate ()
                        { 
                            // create point colormap
                            string frameDisplayName = mainWindow.TreeModel.CreateColorMapNode(inspectPoints, Resources.InspectionColorMap, cadName, 
                                MPSettings.VisualizeSettings.CADInspectionColorMapMin, MPSettings.VisualizeSettings.CADInspectionColorMapMax, 
                                false);
                            // The point color map is displayed only when no point clouds were
                            // collected; otherwise only the CAD color map is built.
                            if (pointClouds.Count == 0)
                            {
                                mainWindow.TreeModel.ShowOrHidesColorMap(true, new List<string>() { frameDisplayName });
                            }
                        }
                    ).Start();
                }
                if (collectedPointClouds.Count > 0)
                {
                    new Thread(
                        delegate ()
                        {
                            // create cad colormap
                            mainWindow.TreeModel.CreateCADColorMap(cadName, pointClouds, ColorMapType.CADInspectionColorMap);
                        }
                    ).Start();
                }
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        /// <summary>
        /// Ends the session. It applies color maps from the collected data first, then removes the
        /// DRO window and dialog, resets the fields to their start values, unsubscribes the tree
        /// events, re-enables fit view and sets the operation mode back to None.
        /// </summary>
        public void Destroy()
        {
            try
            {
                // Must run before the fields are reset below, or the color maps would see an empty
                // session.
                ApplyColorMapToInspectPoints();
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    mainWindow.MainWin.DeleteDROWindow("CAD Inspection DRO");
                }), true);
                if (CADInspectionWindow != null)
                {
                    CADInspectionWindow.Close();
                    CADInspectionWindow = null;
                }
                if (CADInspectionDRO != null)
                {
                    // Clearing the DRO reference makes the polling loop exit at its next check.
                    CADInspectionDRO = null;
                }
                VisualizeUtilities.DeleteCADInspectionPoint();
                CADName = null;
                CADPointAdded = null;
                // New lists are assigned instead of clearing the old ones, so the color map
                // threads keep the collected data.
                collectedPointClouds = new List<string>();
                colormapInspectPoints = new List<ColorMapPoint>();
                colormapMin = Double.MaxValue;
                colormapMax = Double.MinValue;
                TreeModel.PointFeatureAddedEvent -= CADInspection_PointFeatureAddedEvent;
                TreeModel.PointCloudAddedEvent -= CADInspection_PointCloudAddedEvent;
                VisualizeUtilities.EnableFitView = true;
                mainWindow.CADInspectionModeChecked = false;
                mainWindow.ExitCurrentModeVisibility = Visibility.Collapsed;
                TreeModel.MPCurrentOperationMode = MPOperationMode.None;
            }
            catch (Exception error)
            {
                LogError.logger.Error("Exception Message: " + error.Message);
                LogError.logger.Error("Exception Stack Trace: " + error.StackTrace);
            }
        }

        private string CADx_;
        /// <summary>
        /// Each coordinate and deviation property raises a change notification for the DRO binding.
        /// It holds a formatted value in the selected length unit, or "-" when there is no reading.
        /// </summary>
        public string CADx
        {
            get
            {
                return CADx_;
            }
            set
            {
                CADx_ = value;
                RaisedPropertyChanged("CADx");
            }
        }

        private string CADy_;
        public string CADy
        {
            get
            {
                return CADy_;
            }
            set
            {
                CADy_ = value;
                RaisedPropertyChanged("CADy");
            }
        }

        private string CADz_;
        public string CADz
        {
            get
            {
                return CADz_;
            }
            set
            {
                CADz_ = value;
                RaisedPropertyChanged("CADz");
            }
        }

        private string InspectX_;
        public string InspectX
        {
            get
            {
                return InspectX_;
            }
            set
            {
                InspectX_ = value;
                RaisedPropertyChanged("InspectX");
            }
        }

        private string InspectY_;
        public string InspectY
        {
            get
            {
                return InspectY_;
            }
            set
            {
                InspectY_ = value;
                RaisedPropertyChanged("InspectY");
            }
        }

        private string InspectZ_;
        public string InspectZ
        {
            get
            {
                return InspectZ_;
            }
            set
            {
                InspectZ_ = value;
                RaisedPropertyChanged("InspectZ");
            }
        }

        private string Deviation_;
        public string Deviation
        {
            get
            {
                return Deviation_;
            }
            set
            {
                Deviation_ = value;
                RaisedPropertyChanged("Deviation");
            }
        }
    }
}
