/*
 * Starts and stops a continuous TTL measurement on a laser tracker and moves the points it
 * delivers into the application. StartTTLMeasurement asks the tracker SDK to begin with
 * MeasurementCallbackTTLCallBackFunc, switches the mode to TTL and launches TTLDataAdditionThread
 * as a task that drains scannedPointCloudsQueue while TTLMeasurementON is true. Depending on
 * AddTTLDataAsPointclouds, the task turns each queued point into a point feature in the tree or
 * batches points into a scan through GetScanDataUpdate. StopTTLMeasurement clears the flag, waits
 * for the task to drain what is left, then resets the counters and the display. They share the
 * flag, the queue, the counters, PointsCollected and ActivePointGroup.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using api_csharp.lt;
using MeasurePro.Hoops;
using API.Globals;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using System.Reflection;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Properties;
using System.Linq;
using Point3D = API.Globals.Point3D;
using System.Diagnostics;
using RobotInterface;
using System.Threading;
using System.Collections.Concurrent;
using log4net;
using System.Linq.Expressions;

namespace MeasurePro.Models
{
    public partial class LaserTrackerHandle : Instrument
    {
        /// <summary>
        /// Cuts the entry assembly's path at its last backslash to get its folder and appends the
        /// API subfolder, so "C:\App\MeasurePro.exe" gives "C:\App\API\LaserTracker".
        /// </summary>
        public static string sTrackerFolder = Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + @"\API\LaserTracker";

        #region		TTL 
        /// <summary>
        /// Returns MP_INSTRUMENT_NOT_CONNECTED when disconnected, MP_INSTR_SDK_FAILED when the SDK
        /// refuses, MP_TASK_SUCCESS once the drain task is running, and MP_TASK_FAILED if an
        /// exception is caught and logged.
        /// </summary>
        public MPError.ErrorCode StartTTLMeasurement()
        {
            MPError.ErrorCode RetVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (IsDeviceConnected == false)
                {
                    LogError.logger.Warn("Device Not Connected");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // A second call while a measurement runs stops it instead, so the same command
                // toggles TTL on and off.
                if (this.TTLMeasurementON == true)
                {
                    return StopTTLMeasurement();
                }
                ErrorType RetCode = trackerInterface.StartTTLMeasurement(MeasurementCallbackTTLCallBackFunc, null);
                if (RetCode != ErrorType.ERROR_NO_ERROR)
                {
                    LogError.logger.Warn("SDK Returned: " + RetCode.ToString());
                    SetInstrumentErrorMessageForScript(RetCode);
                    RetVal = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    // Fetches the SDK's own text for the error code so the message box shows both
                    // the code and its description.
                    trackerInterface.GetErrorMessage(RetCode, out string message);
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Resources.PopUpLTStartTTLDataCollectionFailed + ": " + RetCode.ToString() + "\n" + message, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "StartTTLMeasurement");
                    return RetVal;
                }
                else
                {
                    // Sets the tracker mode and the DRO display mode together, so both show TTL.
                    DROInformation.Mode = TrackerMode = TrackerMode.TTL;
                    this.TTLMeasurementON = true;
                    // The setting is copied once at start; the drain task and StopTTLMeasurement
                    // read this copy, so changing the setting mid-measurement does not switch
                    // paths.
                    this.AddTTLDataAsPointclouds = LaserTrackerViewModel.TrackerSettings.AddTTLDataAsPointclouds;
                    // Point-cloud mode resets the running count and scanIndex and starts the view
                    // refresh timer that the drain task restarts anyway.
                    if (AddTTLDataAsPointclouds)
                    {
                        this.MainWinM.PointCloudCountVisibility = Visibility.Visible;
                        this.MainWinM.PointCloudCount = "0";
                        this.TotalPointCloudCount = 0;
                        scanIndex = 0;
                        PlaySound(API.Globals.PlaySound.Scanning);
                        VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50);
                    }
                    else
                    {
                        this.MainWinM.PointCloudCountVisibility = Visibility.Visible;
                        this.MainWinM.PointCloudCount = "0";
                        this.TotalPointCloudCount = 0;
                        // The group is created on the UI thread; the name it returns is stamped on
                        // every point the task inserts, until StopTTLMeasurement clears it.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ActivePointGroup = MainWinM.TreeModel.TreeViewModel.AddAPointGroup("TTL Point Group", FeatureNominalType.Measured);
                        });
                    }
                    // Reset before the task starts because the task appends each inserted point
                    // name to this list.
                    PointsCollected = new List<string>();
                    // The task handle is kept so StopTTLMeasurement can wait for it to finish
                    // draining.
                    TTLDataAdditionTask = new System.Threading.Tasks.Task(TTLDataAdditionThread);
                    TTLDataAdditionTask.Start();
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return RetVal;
        }


        public MPError.ErrorCode StopTTLMeasurement()
        {
            MPError.ErrorCode RetVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (IsDeviceConnected == false)
                {
                    LogError.logger.Warn("Device Not Connected");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                // If no measurement is running, nothing is stopped; a warning is logged and
                // MP_TASK_FAILED is returned.
                if (TTLMeasurementON == true)
                {
                    ErrorType RetCode = trackerInterface.StopTTLMeasurement();
                    if (RetCode != ErrorType.ERROR_NO_ERROR)
                    {
                        LogError.logger.Warn("SDK Returned: " + RetCode.ToString());
                        SetInstrumentErrorMessageForScript(RetCode);
                        RetVal = MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                        trackerInterface.GetErrorMessage(RetCode, out string message);
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodInfo.GetCurrentMethod().Name, Resources.PopUpLTStopTTLDataCollectionFailed + ": " + RetCode.ToString() + "\n" + message, Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "StopTTLMeasurement");
                        return RetVal;
                    }
                    // The flag is cleared only after the SDK stop succeeds; if the SDK call fails,
                    // the flag stays true and the drain task keeps running.
                    this.DROInformation.Mode = TrackerMode = TrackerMode.None;
                    this.TTLMeasurementON = false;
                    if (this.TTLDataAdditionTask != null)
                    {
                        LogError.logger.Info("Waiting For TTLDataAdditionTask To Complete");
                        // Blocks until the task has emptied the queue, so every queued point is
                        // processed before the counters and the group name below are reset.
                        this.TTLDataAdditionTask.Wait();
                    }
                    // Cleared only after the wait, so points from the final drain still get the
                    // group name.
                    ActivePointGroup = "";

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        this.MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                        this.MainWinM.IScanScanning = false;
                        this.MainWinM.PointCloudCount = "";
                    }, true);
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    this.TotalPointCloudCount = 0;
                    scanIndex = 0;
                    // In point mode, each collected point name is stored as a "Point" script
                    // variable in the order the points were inserted.
                    if (this.AddTTLDataAsPointclouds == false && PointsCollected != null)
                    {
                        foreach (var item in PointsCollected)
                        {
                            MainWinM.ScriptHandle.StoreVariable("Point", item);
                        }
                    }
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    LogError.logger.Warn("TTL Not Started");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return RetVal;
        }

        /// <summary>
        /// Runs on its own task until TTLMeasurementON goes false, then empties the queue one last
        /// time. Exceptions are logged and end the task without reaching the caller.
        /// </summary>
        void TTLDataAdditionThread()
        {
            try
            {
                if (this.AddTTLDataAsPointclouds == false)
                {
                    // Polls every 1 ms and empties the whole queue on each pass.
                    while (TTLMeasurementON)
                    {
                        Thread.Sleep(1);
                        while (scannedPointCloudsQueue.Count() > 0)
                        {
                            if (scannedPointCloudsQueue.TryDequeue(out Point3D point))
                            {
                                API.Globals.Point3D cloudPoint = new API.Globals.Point3D(point);
                                string ttlName = "TTL Point";
                                // Each point gets a zero normal vector.
                                Vector3f NormalVectorInSensorCoSys = new Vector3f(0, 0, 0);
                                // The radial offset follows the SMR size setting: 1 gives 11.1125,
                                // 2 gives 6.35, and any other value, 0 included, keeps 19.05.
                                uint SMRMasterBallSize = LaserTrackerViewModel.SMRSize;
                                float radialOffset = 19.05f;
                                if (SMRMasterBallSize == 1)
                                {
                                    radialOffset = 11.1125f;
                                }
                                else if (SMRMasterBallSize == 2)
                                {
                                    radialOffset = 6.35f;
                                }
                                PointFeature currentPoint = new PointFeature(new FeatureDetails(ttlName, FeatureType.Point, FeatureNominalType.Measured), cloudPoint)
                                {
                                    DeviceUsed = InstrumentType.LaserTracker,
                                    PointGroupNameInTree = ActivePointGroup
                                };
                                currentPoint.UpdateNormal(new SpatialVector3d(NormalVectorInSensorCoSys));
                                currentPoint.FeatureProperties.UpdateRadialOffset(radialOffset);
                                // The tree returns the name it gave the inserted point, and that
                                // name is what StopTTLMeasurement later stores.
                                string pName = this.MainWinM.TreeModel.InsertPointFromInstrument(currentPoint, this.CoordinateFrame, this.DisplayName,true);
                                this.PointsCollected.Add(pName);
                                PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                                // "#,##" adds group separators, so 1234567 shows as "1,234,567".
                                this.MainWinM.PointCloudCount = this.PointsCollected.Count().ToString("#,##");
                            }
                        }
                    }
                    LogError.logger.Info("TTLMeasurementON: " + TTLMeasurementON + ". scannedPointCloudsQueue.Count(): " + scannedPointCloudsQueue.Count());
                    // Catches points queued between the last pass and the flag going false; they
                    // go through the same steps as in the loop above.
                    while (scannedPointCloudsQueue.Count() > 0)
                    {
                        if (scannedPointCloudsQueue.TryDequeue(out Point3D point))
                        {
                            API.Globals.Point3D cloudPoint = new API.Globals.Point3D(point);
                            string ttlName = "TTL Point";
                            Vector3f NormalVectorInSensorCoSys = new Vector3f(0, 0, 0);
                            uint SMRMasterBallSize = LaserTrackerViewModel.SMRSize;
                            float radialOffset = 19.05f;
                            if (SMRMasterBallSize == 1)
                            {
                                radialOffset = 11.1125f;
                            }
                            else if (SMRMasterBallSize == 2)
                            {
                                radialOffset = 6.35f;
                            }
                            PointFeature currentPoint = new PointFeature(new FeatureDetails(ttlName, FeatureType.Point, FeatureNominalType.Measured), cloudPoint)
                            {
                                DeviceUsed = InstrumentType.LaserTracker,
                                PointGroupNameInTree = ActivePointGroup
                            };
                            currentPoint.UpdateNormal(new SpatialVector3d(NormalVectorInSensorCoSys));
                            currentPoint.FeatureProperties.UpdateRadialOffset(radialOffset);
                            string pName = this.MainWinM.TreeModel.InsertPointFromInstrument(currentPoint, this.CoordinateFrame, this.DisplayName,true);
                            this.PointsCollected.Add(pName);
                            PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                            this.MainWinM.PointCloudCount = this.PointsCollected.Count().ToString("#,##");
                        }
                    }
                }
                else
                {
                    // Points are buffered here and handed to GetScanDataUpdate in batches rather
                    // than one at a time.
                    List<Point3D> currentPointCloud = new List<Point3D>();
                    DateTime lastReadTime = DateTime.Now;
                    // Restarts the view refresh timer and sets the scan view downsample value to 1
                    // for this scan.
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(50);
                    VisualizeUtilities.DownsampleValueWhileScanning = 1;
                    while (TTLMeasurementON)
                    {
                        Thread.Sleep(1);
                        while (scannedPointCloudsQueue.Count() > 0)
                        {
                            if (scannedPointCloudsQueue.TryDequeue(out Point3D point))
                            {
                                this.MainWinM.PointCloudCount = (++this.TotalPointCloudCount).ToString("#,##");
                                currentPointCloud.Add(point);
                                DateTime currentTime = DateTime.Now;
                                TimeSpan elapsed = currentTime - lastReadTime;
                                // The buffer is flushed only when a point arrives more than 20 ms
                                // after the last flush. For example, points arriving every 5 ms
                                // collect about five per batch. Points left in the buffer when
                                // arrivals stop wait for the flush after the loop.
                                if (elapsed.TotalMilliseconds > 20)
                                {
                                    lastReadTime = currentTime;
                                    GetScanDataUpdate(currentPointCloud);
                                    currentPointCloud.Clear();
                                }
                            }
                        }
                    }
                    LogError.logger.Info("TTLMeasurementON: " + TTLMeasurementON + ". scannedPointCloudsQueue.Count(): " + scannedPointCloudsQueue.Count());
                    List<PointInPointCloud> finalScannedPointsList = new List<PointInPointCloud>();
                    // Final drain after the flag is cleared. It ends early if a dequeue fails and
                    // sleeps 1 ms per point.
                    while (!scannedPointCloudsQueue.IsEmpty)
                    {
                        if (!scannedPointCloudsQueue.TryDequeue(out Point3D point))
                        {
                            break;
                        }
                        finalScannedPointsList.Add(new PointInPointCloud { CoordinatePoint = new Point3D(point), PointExtraDetails = new PointExtraDetails() });
                        this.MainWinM.PointCloudCount = (++this.TotalPointCloudCount).ToString("#,##");
                        currentPointCloud.Add(point);
                        Thread.Sleep(1);
                    }
                    // Sends whatever the buffer still holds, so the last points reach the scan.
                    if (currentPointCloud.Count > 0)
                    {
                        GetScanDataUpdate(currentPointCloud);
                        currentPointCloud.Clear();
                    }
                    // Ends the scan in the tree under treeCurrentInternalName once every point has
                    // been passed on.
                    this.MainWinM.TreeModel.FinishScanAndUpdate(this.treeCurrentInternalName);
                    // Above 2,000,000 points, the large object heap is compacted once and a full
                    // collection is forced to release the scan buffers.
                    if (this.TotalPointCloudCount > 2000000)
                    {
                        System.Runtime.GCSettings.LargeObjectHeapCompactionMode = System.Runtime.GCLargeObjectHeapCompactionMode.CompactOnce;
                        GC.Collect();
                        GC.WaitForPendingFinalizers();
                        LogError.logger.Info("GC Cleared Memory.");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region RealTimeWeatherStation
        /// <summary>
        /// Hands the current weather station data to the tracker view model, and does nothing when
        /// there is no view model.
        /// </summary>
        private void DisplayRealTimeWeatherStation()
        {
            if (this.LaserTrackerViewModel != null)
            {
                this.LaserTrackerViewModel.DisplayRealTimeWeatherStation(this.WeatherStationInfo);
            }
        }
        #endregion
    }
}
