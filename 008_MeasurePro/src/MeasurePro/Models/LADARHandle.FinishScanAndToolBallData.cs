/*
 * Turns the laser radar's finished jobs into application data and state. A tool ball result
 * becomes a point cloud and, optionally, a sphere feature in the tree. A finished path scan is
 * closed off and the scan UI is reset. A list of focussed tool ball scans is run one after
 * another. The view refresh rate is chosen from the size of the scan path, a single point is set,
 * and the virtual level frame is written to the registry. Device points are passed to StitchPoint
 * when an I360 frame is available, added to the tree model through InvokeUIAction, and then
 * reported to scripts and the command manager through ToolBallDataCompleteEvent,
 * LadarTaskUpdateEvent and CommandFinished. The methods share treeCurrentInternalName,
 * defaultPointCloudsScanName_, scanIndex and several reset events, so the order of calls matters.
 */
using MeasurePro.CommandManager;
using MeasurePro.Hoops;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    using API.Globals;
    using LadarInterfaceCSharpWrapper;
    using FeatureType = API.Globals.FeatureType;
    using MeasurePro.Utilities;
    using System.Linq;
    using System.Windows.Threading;
    using static MeasurePro.Utilities.MeasureProUtilities;

    public partial class LADARHandle : MeasurePro.Models.Instruments.Instrument
    {
        #region Functions for Getting Toolball Scan Data
        /// <summary>
        /// Every exit except the exception path raises ToolBallDataCompleteEvent, because the
        /// script side waits on it. The two early failure exits send default args, which carry no
        /// sphere and no cloud name. A successful fetch sends args holding the sphere, which can be
        /// null, and the new cloud's internal name.
        /// </summary>
        private void GetToolBallScanData(ref ToolballScanResults results, IntPtr ptr)
        {
            try
            {
                // The size reported by the device sets the length of the buffer that
                // GetToolballPointClouds fills. It is checked below before anything is allocated.
                var pointsBufferSize = (int)results.pointcloud_size;
                ToolBallScanCompletedArgs returnEventArgs = new();
                // The success flag here comes only from error_code. DataAssociated is filled in
                // only on the branch where the point fetch succeeds.
                LDTaskUpdateArgs taskUpdateArgs = new(results.error_code == 0, DisplayName);
                taskUpdateArgs.LDUpdateEvent = LDUpdateEvent.ToolBallScanCompleted;

                if (results.error_code != 0)
                {
                    // GetErrorMessage writes the device's text for the code into this builder,
                    // which has capacity MAX_ERRORSTRING_LENGTH.
                    StringBuilder error = new StringBuilder(MAX_ERRORSTRING_LENGTH);

                    laserRadarDevice.GetErrorMessage(results.error_code, error);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpToolballScanFailedWithError + ": " + results.error_code + "\n" + error, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetToolBallScanData");

                    // To notify the script process that the toolball scan has failed, raise event 
                    ToolBallDataCompleteEvent?.Invoke(this, returnEventArgs);
                    // The failing code is recorded so a script can read it, and then the command
                    // is reported as failed.
                    SetInstrumentErrorMessageForScript(results.error_code);
                    MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", false);

                    return;
                }

                // A zero or negative size means no cloud was produced. Unlike the error-code
                // branch, this branch records no instrument error for the script.
                if (pointsBufferSize < 1)
                {
                    ErrorHandle.LogError.logger.Warn("Tool ball point cloud size is less than 1.");
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpToolBallPointcloudNotGenerated, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "GetToolBallScanData");

                    // To notify the script process that the toolball scan has failed, raise event 
                    ToolBallDataCompleteEvent?.Invoke(this, returnEventArgs);
                    MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", false);

                    return;
                }

                // Each later path hides the animation again, including the fetch-failure branch
                // and the catch.
                LoadingAnimationModel.Instance.ShowAnimation();

                var points_buffer = new Vector3[pointsBufferSize];
                // A return of 0 means the buffer was filled. Any other value is treated as an
                // error code in the else branch.
                var toolball_ret = laserRadarDevice.GetToolballPointClouds(points_buffer);

                if (toolball_ret == 0)
                {
                    // Both lists are sized to the buffer. points_used_for_sphere holds every index
                    // in order, so a 3-point cloud gives the indices 0, 1, 2. That means every
                    // scanned point counts as used for the sphere fit.
                    List<PointInPointCloud> scanned_data = new List<PointInPointCloud>(pointsBufferSize);
                    List<UInt64> points_used_for_sphere = new List<ulong>(pointsBufferSize);
                    for (int i = 0; i < pointsBufferSize; i++)
                    {
                        Point3D point = new Point3D(points_buffer[i].x, points_buffer[i].y, points_buffer[i].z);
                        // Each point is passed to StitchPoint when an I360 frame is available,
                        // before it is stored. The sphere centre below is handled the same way.
                        if (I360FrameAvailable())
                            StitchPoint(point, DisplayName);

                        scanned_data.Add(new PointInPointCloud(point));
                        points_used_for_sphere.Add((ulong)i);
                    }

                    APIFeatureBase SphereFeature = null;
                    // The sphere is not fitted here. It is built from the centre and radius the
                    // device returned with the scan results, and it is tagged as a measured sphere
                    // belonging to this instrument.
                    if (LADARViewModel.LRAutoFitSphereAfterToolBall)
                    {
                        Point3D centerPoint = new Point3D(results.sphere_center.x, results.sphere_center.y, results.sphere_center.z);
                        if (I360FrameAvailable())
                            StitchPoint(centerPoint, DisplayName);

                        SphereFeature = new Sphere(centerPoint, results.sphere_radius);
                        SphereFeature.FeatureDetails.UpdateFeatureFittingDetails("Sphere", FeatureType.Sphere);
                        SphereFeature.FeatureDetails.UpdateFeatureNominalType(FeatureNominalType.Measured, false, "");
                        SphereFeature.InstrumentName = DisplayName;
                    }

                    // Tree and script-variable changes run on the UI thread. The code after this
                    // action reads treeCurrentInternalName, which is assigned inside the action,
                    // so the fitting-point map depends on the action having run first.
                    InvokeUIAction(new Action(() =>
                    {
                        // During a scale bar test, no cloud is added and the script variable is
                        // cleared, so the sphere's fitting points below are not keyed to a cloud.
                        if (!ScaleBarTestInProgress)
                        {
                            // The cloud is named from defaultPointCloudsScanName_, which
                            // ScanAllToolballPoints sets before each scan. The internal name the
                            // tree returns is stored in the PointcloudName script variable.
                            treeCurrentInternalName = MainWinM.TreeModel.AddPointCloudFromInstrument(scanned_data, defaultPointCloudsScanName_, CoordinateFrame, DisplayName);
                            MainWinM.ScriptHandle.StoreVariable("PointcloudName", treeCurrentInternalName);
                            MainWinM.TreeModel.UpdatePointCloudGeneratedInstrument(treeCurrentInternalName, PointCloudGeneratedInstrument.LADAR);
                        }
                        else
                        {
                            MainWinM.ScriptHandle.StoreVariable("PointcloudName", "");
                        }

                        // The sphere is inserted into ToolballGroupName under the active device
                        // position. When no sphere exists, the SphereName script variable is
                        // cleared so a script does not see an old name.
                        if (SphereFeature != null && (LADARViewModel.LRAutoFitSphereAfterToolBall || LADARViewModel.LADARSettings.LDFitSphereDuringScaleBarTest))
                        {
                            MainWinM.TreeModel.InsertFeature(SphereFeature, SphereFeature.FeatureDetails.FeatureName, ActiveDevicePositionName, FeatureNominalType.Measured, true, ToolballGroupName);
                        }
                        else
                        {
                            MainWinM.ScriptHandle.StoreVariable("SphereName", "");
                        }
                    }), true, DispatcherPriority.Normal);

                    // The map keys the new cloud's internal name to all of its point indices. It
                    // is skipped during a scale bar test because no cloud was added then.
                    if (LADARViewModel.LRAutoFitSphereAfterToolBall && !ScaleBarTestInProgress)
                    {
                        Dictionary<string, List<ulong>> points = new Dictionary<string, List<ulong>>();
                        points.Add(treeCurrentInternalName, points_used_for_sphere);
                        SphereFeature.PointsUsedForFitting = points;
                    }

                    LoadingAnimationModel.Instance.HideAnimation();

                    ErrorHandle.LogError.logger.Info($"Point Cloud Count: {scanned_data.Count()}, CurrentToolBallScanName:{CurrentToolBallScanName}");

                    // This replaces the default args, so listeners get the sphere and cloud name
                    // only on this path.
                    returnEventArgs = new ToolBallScanCompletedArgs(true, SphereFeature, treeCurrentInternalName, DisplayName);

                    taskUpdateArgs.DataAssociated = CurrentToolBallScanName;
                }
                else
                {
                    // After a fetch failure the error code is recorded, but the default event args
                    // are kept. Both events below are still raised, and the command is reported as
                    // failed.
                    SetInstrumentErrorMessageForScript(toolball_ret);
                    LoadingAnimationModel.Instance.HideAnimation();
                }

                // The command succeeds only when the point fetch returned 0.
                MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", toolball_ret == 0);

                // To notify the script process that the toolball scan has succeeded, raise event 
                ToolBallDataCompleteEvent?.Invoke(this, returnEventArgs);
                LadarTaskUpdateEvent?.Invoke(this, taskUpdateArgs);
            }
            catch (Exception ex)
            {
                // On an exception no event is raised and no command result is reported. Setting
                // toolballDataCollectionResetEvent releases any thread that is waiting on it.
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                LoadingAnimationModel.Instance.HideAnimation();
                toolballDataCollectionResetEvent.Set();
            }
        }


        private void GetToolBallScanDataWithCentre(float[] task_result_parameter)
        {
        }
        #endregion

        #region Scanning Functions 
        /// <summary>
        /// The task update starts out unsuccessful. It is raised at the end of the method on both
        /// the normal and the exception paths. The no-data branch raises it early and returns,
        /// which skips the HideAnimation call at the end.
        /// </summary>
        private void FinishScan(bool success)
        {
            LDTaskUpdateArgs taskUpdateArgs = new();
            taskUpdateArgs.LDUpdateEvent = LDUpdateEvent.PathScanCompleted;
            taskUpdateArgs.Sucess = false;
            taskUpdateArgs.LADARName = DisplayName;

            try
            {
                // Taking a local copy means every step below uses the same cloud name, even if the
                // field changes.
                string activetreeName = treeCurrentInternalName;
                // The live-view timer is stopped only when fewer than two scans are active. With
                // two or more active, it keeps running.
                if (NumberOfScansActive < 2)
                {
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                }

                // An empty name means no cloud was created for this scan. The counters are reset,
                // the sound is closed, an unsuccessful task update is raised, and the scan buttons
                // and startScanResetEvent are released without touching the tree.
                if (string.IsNullOrEmpty(activetreeName))
                {
                    TotalNumberOfScannedPoints = 0;
                    scanIndex = 0;

                    InvokeUIAction(new Action(() =>
                    {
                        if (ScanningSound != null)
                        {
                            ScanningSound.Close();
                        }
                    }));
                    LadarTaskUpdateEvent?.Invoke(this, taskUpdateArgs);

                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(Properties.Resources.PopUpScanWasUnsuccessfulWithNoData, StatusBarMessage.Failed, 10000, "FinishScan");

                    InvokeUIAction(new Action(() =>
                    {
                        MainWinM.IScanScanning = false;
                        MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                        // Setting startScanResetEvent releases whatever is waiting for the scan to
                        // stop.
                        startScanResetEvent.Set();
                        numberOfPointsToUpdateInVisualize = 0;
                    }));

                    if(NumberOfScansActive < 2)
                    {
                        InvokeUIAction(new Action(() =>
                        {
                            MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                            MainWinM.PointCloudCount = "";
                        }));
                    }

                    // A result is reported here only for a single-path scan that has a path name,
                    // and it uses the first name in ScanPathNames. During scan-all,
                    // CommandFinished is not called from here.
                    if (!ScanAllInProgress && ScanPathNames.Count > 0)
                    {
                        MeasureProCommandManager.CommandFinished("LD Start Scan", [ScanPathNames.ElementAt(0), true]);
                    }

                    ErrorHandle.LogError.logger.Info($"Scan Finished but treeCurrentInternalName is empty null");
                    return;
                }

                ErrorHandle.LogError.logger.Info("Waiting for Scan thread to complete");

                
                // The code waits for the data update thread to end before the queue is replaced.
                // Replacing the queue first could lose lines that thread is still consuming.
                ScanDataUpdateTask.Join();
                // Lines still queued from this scan are dropped, so the next scan starts from an
                // empty queue.
                scannedPointCloudsQueue = new System.Collections.Concurrent.ConcurrentQueue<ScanLine>();
                LoadingAnimationModel.Instance.ShowAnimation(disable_ribbon:false);

                //Update scan status to file even if it is finished
                UpdateScanningStatusToFile(0);

                ScannedData.Clear();
                // The value starts at 1 and changes only on the filtered branch, where the device
                // writes the real count.
                int pointCloudSize = 1;

                // The setting is cleared just before the test below, so the raw-data branch runs
                // and finalises the cloud that was already built in the tree.
                LADARViewModel.LADARSettings.LDUseAreaFilter = false;   //Use raw data instead of filtered data for better visualization quality

                if (!LADARViewModel.LADARSettings.LDUseAreaFilter)
                {
                    MainWinM.TreeModel.FinishScanAndUpdate(activetreeName);
                }
                else
                {
                    ErrorHandle.LogError.logger.Info("Fetching Area filter Point Clouds");
                    
                    ScanPoint[] filteredScanLines = null;
                    // The device fills the array and the count through ref parameters. A non-zero
                    // return or a count below 1 falls back to finishing with the raw data.
                    var returnValue = laserRadarDevice.GetFilteredScanDataPoints(ref filteredScanLines, ref pointCloudSize);
                    ErrorHandle.LogError.logger.Info($"Filtered Scan Data Points returned: {returnValue} Size: {pointCloudSize}");


                    if (returnValue != 0 || pointCloudSize < 1)
                    {
                        SetInstrumentErrorMessageForScript(returnValue);
                        MainWinM.TreeModel.FinishScanAndUpdate(activetreeName);
                    }
                    else
                    {
                        List<PointInPointCloud> scannedLines = new(pointCloudSize);
                        for (int i = 0; i < pointCloudSize; i++)
                        {
                            // Points whose intensity is NaN are skipped and logged at debug level,
                            // so the final cloud can hold fewer than pointCloudSize points.
                            if (!double.IsNaN(filteredScanLines[i].intensity))
                            {
                                Point3D point = new((float)filteredScanLines[i].x, (float)filteredScanLines[i].y, (float)filteredScanLines[i].z);
                                if (I360FrameAvailable())
                                    StitchPoint(point, DisplayName);

                                // Colour is copied only when color_point_cloud is non-zero.
                                // Otherwise each point keeps only its position and intensity.
                                if (scanSettings.color_point_cloud != 0)
                                    scannedLines.Add(new PointInPointCloud()
                                    {
                                        CoordinatePoint = point,
                                        PointExtraDetails = new PointExtraDetails((float)filteredScanLines[i].intensity),
                                        PointCloudColors = new PointColor(filteredScanLines[i].color_r, filteredScanLines[i].color_g, filteredScanLines[i].color_b)
                                    });
                                else
                                {
                                    scannedLines.Add(new PointInPointCloud()
                                    {
                                        CoordinatePoint = point,
                                        PointExtraDetails = new PointExtraDetails((float)filteredScanLines[i].intensity)
                                    });
                                }
                            }
                            else
                            {
                                ErrorHandle.LogError.logger.Debug("NaN encountered in intensity");
                            }
                        }

                        MainWinM.TreeModel.FinishScanAndUpdate(activetreeName, scannedLines, CoordinateFrame, true);
                    }
                }
                // The counters are cleared so that the next scan starts indexing from zero.
                TotalNumberOfScannedPoints = 0;
                scanIndex = 0;
                ErrorHandle.LogError.logger.Info($"{activetreeName} Scan Finished");
                
                // With the area filter off the raw data is used and the task is successful; on the
                // filtered branch it is successful only when more than one point was returned.
                if (!LADARViewModel.LADARSettings.LDUseAreaFilter || pointCloudSize > 1) 
                { 
                    taskUpdateArgs.Sucess = true; 
                }

                // The task update carries the cloud's name whether or not Sucess was set.
                taskUpdateArgs.DataAssociated = activetreeName;
                                
                // The success argument from the caller is passed to CommandFinished. It is
                // separate from taskUpdateArgs.Sucess, which follows the rule above.
                if (!ScanAllInProgress && ScanPathNames.Count > 0)
                {
                    MeasureProCommandManager.CommandFinished("LD Start Scan", 
                        [ScanPathNames.ElementAt(0), true],
                        success);
                }
                
                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    ScanningSound.Close();
                }), true, DispatcherPriority.Normal);
                

                // This is the same UI reset as the no-data branch: scanning is cleared, the ribbon
                // is refreshed, startScanResetEvent is set and the visualize counter goes to zero.
                InvokeUIAction(new Action(() =>
                {
                    MainWinM.IScanScanning = false;
                    MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                    startScanResetEvent.Set();
                    numberOfPointsToUpdateInVisualize = 0;
                }));

                // The point-count label is hidden only when no other scan is active, matching the
                // timer check at the start.
                if (NumberOfScansActive < 2)
                {
                    MeasureProUtilities.InvokeUIAction(new Action(() =>
                        {
                            MainWinM.PointCloudCount = "";
                            MainWinM.PointCloudCountVisibility = Visibility.Hidden; 
                        }));
                }
            }
            catch (Exception ex)
            {
                // On an exception the UI is reset and the waiter is released in the same way. The
                // task update and HideAnimation after the try still run.
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                InvokeUIAction(new Action(() =>
                {
                    MainWinM.PointCloudCountVisibility = Visibility.Hidden;
                    MainWinM.IScanScanning = false;
                    MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, LDRibbonTabNames.RibbonButtonStartStopScan, LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);
                    startScanResetEvent.Set();
                    numberOfPointsToUpdateInVisualize = 0;
                    MainWinM.PointCloudCount = "";

                }));

                MeasureProUtilities.InvokeUIAction(new Action(() =>
                {
                    ScanningSound.Close();
                }), true, DispatcherPriority.Normal);
            }
            LadarTaskUpdateEvent?.Invoke(this, taskUpdateArgs);
            LoadingAnimationModel.Instance.HideAnimation();
        }

        /// <summary>
        /// One focussed tool ball scan is run per point, strictly in sequence. For each point the
        /// scan is started, and the method then blocks until the handler sets taskUpdateResetEvent
        /// or the wait gives up. A handler event other than a completion, for this instrument, ends
        /// the whole series.
        /// </summary>
        private void ScanAllToolballPoints(List<Point3D> focussed_point, double radius, double resolution, bool isFocussedPointAtSurface = true)
        {
            try
            {
                // This event is owned by this method. It is reset before each point and set only
                // by the handler below.
                ManualResetEvent taskUpdateResetEvent = new ManualResetEvent(false);
        
                ToolBallScanCompletedDelegate ldTaskUpdateEventHandler = (sender, e) =>
                {
                    // Events from other instruments are ignored, because the handler is matched on
                    // the instrument's display name.
                    if (e.LADARName == DisplayName)
                    {
                        if(e.LDUpdateEvent == LDUpdateEvent.ToolBallScanCompleted)
                        {
                            ErrorHandle.LogError.logger.Info($"Toolball Scan Completed for {DisplayName}");

                            //Give some time for the data collection thread to wait
                            Thread.Sleep(50);
                            taskUpdateResetEvent.Set();
                        }
                        else
                        {
                            // Any other event for this instrument sets EndToolballScanAll and
                            // releases both this wait and toolballDataCollectionResetEvent. The
                            // loop then breaks once its wait returns.
                            EndToolballScanAll = true;
                            taskUpdateResetEvent.Set();
                            toolballDataCollectionResetEvent.Set();
                        }
                    }
                };
                
                try
                {
                    // The handler stays subscribed for the whole loop and is removed after the
                    // last point.
                    ToolBallScanCompleteEvent += ldTaskUpdateEventHandler;
                    foreach (Point3D point in focussed_point)
                    {
                        taskUpdateResetEvent.Reset();
                        scanIndex = 0;
                        // GetToolBallScanData uses this name when it adds the cloud to the tree,
                        // so every tool ball cloud gets this base name.
                        defaultPointCloudsScanName_ = "LADARToolBallPoints";

                        // The tool ball parameters start from the current scan settings. Colour
                        // and temporal group averaging are then set to zero for this scan.
                        ScanParamsToolBall.settings = scanSettings;

                        Vector3 center = new Vector3
                        {
                            x = (float)point.X,
                            y = (float)point.Y,
                            z = (float)point.Z
                        };
                        ScanParamsToolBall.settings.color_point_cloud = 0;
                        ScanParamsToolBall.settings.temporal_group_average_size = 0;
                        ScanParamsToolBall.focussed_center_point = center;
                        ScanParamsToolBall.is_focussed_point_at_surface = isFocussedPointAtSurface;
                        // The radius and line spacing are narrowed from double to float to match
                        // the SDK parameter fields.
                        ScanParamsToolBall.radius = (float)radius;
                        ScanParamsToolBall.line_spacing = (float)resolution;                      
                       
                        // A return of 0 means the device accepted the scan. A non-zero code shows
                        // a message, records the error and moves on to the next point without
                        // waiting.
                        var ret = laserRadarDevice.StartToolballScan(ScanParamsToolBall);
                        ErrorHandle.LogError.logger.Info($"Started Toolball Scan for {DisplayName}, SDK Returned: {ret}, Radius {ScanParamsToolBall.radius}, isFocussedPointAtSurface: {isFocussedPointAtSurface},Focused Center {point.X} {point.Y} {point.Z}");

                        if (ret == 0)
                        {
                            InvokeUIAction(new Action(() =>
                            {
                                MainWinM.PointCloudCountVisibility = Visibility.Visible;
                                MainWinM.PointCloudCount = Properties.Resources.GenericScanningWOExclamation + " Toolball!";
                            }), true, DispatcherPriority.Normal);

                            //Wait for scan to happen
                            LDTaskUpdateArgs taskUpdateArgs = new(true, DisplayName);
                            taskUpdateArgs.LDUpdateEvent = LDUpdateEvent.ToolBallScanStarted;

                            LadarTaskUpdateEvent?.Invoke(this, taskUpdateArgs);

                            // The && tests WaitOne first, so the loop makes up to 61 waits of 3 s
                            // each, plus 60 sleeps of 10 ms. That is about 183.6 s before it stops
                            // waiting.
                            int count = 0;
                            //Wait for data to be acquired
                            while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && count < 60)
                            {
                                count++;
                                Thread.Sleep(10);
                            }

                            // A count of 60 is logged as a missing callback. The loop still goes
                            // on to the next point.
                            if (count >= 60)
                            {
                                ErrorHandle.LogError.logger.Info("Tool Scan failed to return a callback.");
                            }
                            
                            // EndToolballScanAll is set by the handler for a non-completion event.
                            // It stops the remaining points.
                            if(EndToolballScanAll)
                            {
                                //Error occured
                                break;
                            }
                        }
                        else
                        {
                            // The SDK's text for the code is shown together with the number, and
                            // the code is kept for scripts.
                            StringBuilder error = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                            laserRadarDevice.GetErrorMessage(ret, error);
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                "Tool ball scan failed with error code: " + ret + "\n" + error,
                                Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "ScanAllToolballPoints");
                            ErrorHandle.LogError.logger.Debug("LaserRadarToolballScan:Unsuccessful SDK Returned" + ret.ToString());

                            SetInstrumentErrorMessageForScript(ret);
                        }
                    }

                    ToolBallScanCompleteEvent -= ldTaskUpdateEventHandler;
                }
                catch (Exception ex)
                {
                    ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                    ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The path size is mapped to a point update rate, a view timer interval and, for large
        /// paths, a downsample factor. Every band restarts the timer with its own interval. For
        /// example, 800 gives rate 10 with timer 500, and 40000 gives rate 100, timer 2000 and
        /// downsample 30.
        /// </summary>
        private void UpdateRefreshRateBasedOnPathGeneratedSize(int size)
        {
            try
            {
                // The value 1500 is used only by the final else branch.
                int timer = 1500;
                if (size < 100)
                {
                    scanVizUpdateRate = 3;

                    timer = 100;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                }
                else if (size < 1000)
                {
                    scanVizUpdateRate = 10;
                    timer = 500;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                }
                else if (size < 3000)
                {
                    scanVizUpdateRate = 20;
                    timer = 1000;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                }
                else if (size < 5000)
                {
                    scanVizUpdateRate = 30;
                    timer = 1000;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                }
                else if (size < 15000)
                {
                    scanVizUpdateRate = 60;
                    timer = 1200;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                    // Only the bands from 5000 upward set the downsample factor. Smaller sizes
                    // leave the value that was set before.
                    VisualizeUtilities.DownsampleValueWhileScanning = 20;

                }
                else if(size > 30000 && size <= 50000)
                {
                    scanVizUpdateRate = 100;
                    timer = 2000;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                    VisualizeUtilities.DownsampleValueWhileScanning = 30;
                }
                else if (size > 50000)
                {
                    scanVizUpdateRate = 150;
                    timer = 2500;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                    VisualizeUtilities.DownsampleValueWhileScanning = 50;
                }
                else
                {
                    scanVizUpdateRate = 3;
                    VisualizeUtilities.StopTimerForViewUpdateWhileScanning();
                    VisualizeUtilities.StartTimerForViewUpdateWhileScanning(timer);
                }

                ErrorHandle.LogError.logger.Info("Refresh Rate: " + scanVizUpdateRate + ", Timer: " + timer + ", Down Sample Factor: " + VisualizeUtilities.DownsampleValueWhileScanning);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion 

        #region MISC Functions
        /// <summary>
        /// The method returns the SDK code from SetPoint. It returns -1 when the device is not
        /// connected, including in simulation mode, and when an exception is thrown before the
        /// call.
        /// </summary>
        private int SetPoint(Vector3 set_point_val)
        {
            int ret = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    // reset so that Point can be set
                    getPointResetEvent.Reset();
                    // The point is averaged over the time set in LDSinglePointAvgTime.
                    ret = this.laserRadarDevice.SetPoint(set_point_val, LADARViewModel.LDSinglePointAvgTime);

                    if (ret != 0)
                    {
                        StringBuilder error = new StringBuilder(MAX_ERRORSTRING_LENGTH);

                        laserRadarDevice.GetErrorMessage(ret, error);

                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpSetPointFailedWithError + ": " + ret + "\n" +
                        error, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "SetPoint");
                        SetInstrumentErrorMessageForScript(ret);
                    }
                    // The code is logged whether or not the call succeeded.
                    ErrorHandle.LogError.logger.Info("SDK Returned: " + ret);
                }
                else if (MainWindowM.SimulationModeON)
                {
                    // In simulation mode nothing is sent to a device. The set point from the view
                    // model is converted to spherical coordinates, and the three tuple items are
                    // passed in order to the real-time display.
                    Point3D point3d = new Point3D(LADARViewModel.LrSetPointX, LADARViewModel.LrSetPointY, LADARViewModel.LrSetPointZ);
                    var sphericalCoordinates = MeasureProUtilities.CartesianToSpherical(LADARViewModel.LrSetPointX, LADARViewModel.LrSetPointY, LADARViewModel.LrSetPointZ);
                    var dataInformation = new LADARRealTimeDataForDisplay(point3d, sphericalCoordinates.Item1, sphericalCoordinates.Item2, sphericalCoordinates.Item3);
                    LADARViewModel.UpdateLADARRealTimeInfo(dataInformation);
                }
                else
                {
                    ErrorHandle.LogError.logger.Warn("LADAR " + Properties.Resources.NotConnected);
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return ret;
            }
            return ret;
        }

        private void UpdateLaserRadarTaskInformationLabels()
        {
            LADARViewModel.UpdateLaserRadarTaskInformationLabels();
        }

        /// <summary>
        /// The nine values of the virtual level frame are read from the device and saved only when
        /// that read returns 0. They are joined as comma-separated text with four decimals, so 1,
        /// 0, 0.5 gives "1.0000,0.0000,0.5000". The text goes into the value VL of a current-user
        /// key named after the device serial number.
        /// </summary>
        private void SaveVirtualLevelFrame()//Saves virtual level in registry
        {
            try
            {
                float[] result_data = new float[9];
                if (laserRadarDevice.GetVirtualLevelFrame(result_data) == 0)
                {
                    var vl = "";
                    foreach (var val in result_data)
                    {
                        vl += val.ToString("F4") + ",";
                    }
                    // The trailing comma left by the loop is removed.
                    vl = vl.TrimEnd(',');
                    var regltPathFl = @"SOFTWARE\TorneFen\VirtualLevel\" + LadarSwHwInfo.SerialNumber;
                    // OpenSubKey returns null when the key does not exist. In that case the key is
                    // created and the same value is written.
                    var RegKeyFl = Registry.CurrentUser.OpenSubKey(regltPathFl, true);
                    if (RegKeyFl != null)
                    {
                        RegKeyFl.SetValue("VL", vl);
                        RegKeyFl.Close();
                    }
                    else
                    {
                        using (RegKeyFl = Registry.CurrentUser.CreateSubKey(regltPathFl, true))
                        {
                            if (RegKeyFl != null)
                            {
                                RegKeyFl.SetValue("VL", vl);
                                RegKeyFl.Close();
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        #endregion
    }
}
