/*
 * Starts laser radar tool-ball scans and runs a few basic instrument commands: single point, focus
 * search, flashlight and homing. StartToolBallScan sends one scan request to the SDK, or in
 * simulation mode builds the points, the point cloud and an optional sphere itself.
 * StartAllToolBallScan and StartToolBallScanSequential block the calling thread on
 * toolballDataCollectionResetEvent until a ToolBallDataCompleteEvent handler signals it or the
 * wait runs out. The scan methods share ScanParamsToolBall, CurrentToolBallScanName, scanIndex and
 * defaultPointCloudsScanName_. A radius written by StartToolBallScanSequential stays in
 * ScanParamsToolBall for later StartToolBallScan calls.
 */
using LadarInterfaceCSharpWrapper;
using log4net;
using MeasurePro.CommandManager;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Windows;
using System.Windows.Media.Animation;
using System.Text;
using System.Windows.Interop;
using MeasurePro.Simulation;
using API.Globals;

namespace MeasurePro.Models
{
    public partial class LADARHandle : Instrument
    {
        #region Toolball scan

        /// <summary>
        /// Start Toolball scan at new position
        /// </summary>
        /// <param name="focussed_point"> world coordinates position of toolball</param>
        /// <param name="internal_name">name of toolball point cloud </param>
        /// <param name="isFocussedPointAtSurface"></param>
        /// <returns>if command executes successfully; return true, otherwise false</returns>
        public bool StartToolBallScan(API.Globals.Point3D focussed_point, string internal_name,
            API.Globals.Point3D ldLocation = null, API.Globals.Point3D centerOfSphereIfAvailable = null,
            bool isFocussedPointAtSurface = true)
        {
            // Starts at -1 so every path that never gets a status from the SDK or the simulation
            // ends with a false result.
            int ReturnStatus = -1;
            try
            {
                // The counter is cleared before any check, so even a call that fails validation or
                // finds no device leaves it at zero.
                TotalNumberOfScannedPoints = 0;
                // The hardware path needs both a device object and a connected state. Simulation
                // is tried only when one of them is missing.
                if (laserRadarDevice != null && IsDeviceConnected == true)
                {
                    scanIndex = 0;
                    defaultPointCloudsScanName_ = "LADARToolBallPoints";

                    // This check sits after scanIndex and the default cloud name are set, so a
                    // null point returns false with those fields already reset.
                    if (focussed_point == null)
                    {
                        return false;
                    }

                    //define input
                    ScanParamsToolBall.settings = scanSettings;
                    // The SDK vector holds floats, so the double coordinates are narrowed here.
                    // For example, X = 1234.56789 becomes the nearest float, about 1234.5679.
                    LadarInterfaceCSharpWrapper.Vector3 focussedPointSDK = new LadarInterfaceCSharpWrapper.Vector3
                    {
                        x = (float)focussed_point.X,
                        y = (float)focussed_point.Y,
                        z = (float)focussed_point.Z
                    };
                    // These two settings are zeroed after the copy from scanSettings, so a
                    // tool-ball scan always runs with them at 0, whatever the general scan
                    // settings hold. The radius is not set in this method: the value already in
                    // ScanParamsToolBall.radius is sent and logged.
                    ScanParamsToolBall.settings.color_point_cloud = 0;
                    ScanParamsToolBall.settings.temporal_group_average_size = 0;

                    ScanParamsToolBall.focussed_center_point = focussedPointSDK;
                    ScanParamsToolBall.is_focussed_point_at_surface = isFocussedPointAtSurface;
                    // The name is stored before the SDK call so it is in place for whatever
                    // handles the scan result.
                    CurrentToolBallScanName = internal_name;


                    // Zero means the SDK accepted the request. Any other value is an error code
                    // that GetErrorMessage turns into text below.
                    ReturnStatus = laserRadarDevice.StartToolballScan(ScanParamsToolBall);
                    LogError.logger.Info("Started " + internal_name
                        + ", SDK Returned: " + ReturnStatus.ToString() + ", Radius "
                        + ScanParamsToolBall.radius.ToString() + ", isFocussedPointAtSurface: "
                        + isFocussedPointAtSurface.ToString() + ",Focused Center "
                        + focussed_point.X.ToString() + " " + focussed_point.Y.ToString() + " " +
                        focussed_point.Z.ToString());

                    // True only means the scan started. This method does not wait for scan data.
                    // StartToolBallScanSequential is the variant that blocks until completion.
                    if (ReturnStatus == 0)
                    {
                        // The scanning label is a bound UI property, so it is set through
                        // InvokeUIAction rather than from the calling thread.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.PointCloudCountVisibility = Visibility.Visible;
                            MainWinM.PointCloudCount = Properties.Resources.GenericScanningWOExclamation + " Toolball!";
                        });
                        // Listeners of LadarTaskUpdateEvent learn about the start through the
                        // ToolBallScanStarted event type, tagged with this instrument's
                        // DisplayName.
                        API.Globals.LDTaskUpdateArgs LDTaskUpdateArgs =
                            new API.Globals.LDTaskUpdateArgs(true, DisplayName);
                        LDTaskUpdateArgs.LDUpdateEvent = API.Globals.LDUpdateEvent.ToolBallScanStarted;
                        LadarTaskUpdateEvent?.Invoke(this, LDTaskUpdateArgs);
                        return true;
                    }
                    else
                    {
                        // The buffer is sized to MAX_ERRORSTRING_LENGTH and passed to
                        // GetErrorMessage, which fills it with the text shown in the popup next to
                        // the numeric code.
                        StringBuilder stringBuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(ReturnStatus, stringBuilder);
                        string methodname = System.Reflection.MethodBase.GetCurrentMethod().Name;

                        MeasureProUtilities.DisplayMessageBox(methodname,
                            Resources.PopUpToolballScanFailedWithError + ": " + ReturnStatus + "\n" +
                            stringBuilder,
                            Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false,
                            "StartToolBallScan");
                        LogError.logger.Debug("LaserRadarToolballScan:Unsuccessful SDK Returned" +
                                              ReturnStatus.ToString());
                        // Records the failing code so a running script can read the instrument
                        // error.
                        SetInstrumentErrorMessageForScript(ReturnStatus);
                        return false;
                    }
                }
                else if (MainWindowM.SimulationModeON == true)
                {
                    // The completion arguments and the ToolBallScanCompleted update are built up
                    // front and replaced on success. The failure path swaps only the update args
                    // for a failed one.
                    var ScanCompletedArgs = new ToolBallScanCompletedArgs();
                    API.Globals.LDTaskUpdateArgs LDTaskUpdateArgs =
                        new API.Globals.LDTaskUpdateArgs(true, DisplayName);
                    LDTaskUpdateArgs.LDUpdateEvent = API.Globals.LDUpdateEvent.ToolBallScanCompleted;
                    scanIndex = 0;
                    defaultPointCloudsScanName_ = "LADARToolBallPoints";

                    // As in the hardware path, a null point returns false here. Neither completion
                    // event is raised and CommandFinished is not called.
                    if (focussed_point == null)
                    {
                        return false;
                    }

                    CurrentToolBallScanName = internal_name;

                    // Without a known center the simulated sphere starts at the origin. A supplied
                    // center is copied so the caller's object is not changed through the ref
                    // argument below.
                    API.Globals.Point3D centerOfSphereForSimulationData = new API.Globals.Point3D(0, 0, 0);
                    if (centerOfSphereIfAvailable != null)
                    {
                        centerOfSphereForSimulationData = new API.Globals.Point3D(centerOfSphereIfAvailable);
                    }

                    // The center is passed by ref, so the generator can replace it. The sphere
                    // built below uses whatever value comes back. The radius comes from the shared
                    // ScanParamsToolBall.radius.
                    List<API.Globals.Point3D> m_DesiredPointsInTarget =
                        LDOfflineSimulationHandle.GeneratePointsOnHalfSphere(focussed_point, ldLocation, ref centerOfSphereForSimulationData,
                            ScanParamsToolBall.radius, 10000);

                    if (m_DesiredPointsInTarget != null && m_DesiredPointsInTarget.Count > 0)
                    {
                        int LengthOfScannedPoints = m_DesiredPointsInTarget.Count;
                        List<API.Globals.PointInPointCloud> ScannedToolBallDataList =
                            new List<API.Globals.PointInPointCloud>(LengthOfScannedPoints);
                        List<ulong> PointsUsedForFitting = new List<ulong>(LengthOfScannedPoints);
                        // Each generated point is copied, moved into the 360 frame when one
                        // exists, and wrapped as a cloud point. Its list index goes into
                        // PointsUsedForFitting, so for 3 points the fitting list is 0, 1, 2,
                        // matching their positions in the cloud.
                        for (int i = 0; i < LengthOfScannedPoints; i++)
                        {
                            //initialize the point based on LADAR Coordinate Frame
                            API.Globals.Point3D LADAR_point3D = new API.Globals.Point3D(m_DesiredPointsInTarget[i]);

                            //handle LADAR360 then inform the coordinate frame of this point#S_654
                            if (I360FrameAvailable() == true)
                            {
                                // Stitching changes the copied point, not the generated one.
                                MeasureProUtilities.StitchPoint(LADAR_point3D, DisplayName);
                            }

                            ScannedToolBallDataList.Add(new PointInPointCloud(LADAR_point3D));

                            PointsUsedForFitting.Add((ulong)i);
                        }

                        API.Globals.APIFeatureBase SphereFeature = null;

                        // A sphere is made only when auto fit is on. Otherwise SphereFeature stays
                        // null, and the UI block below clears SphereName instead of inserting a
                        // feature.
                        if (LADARViewModel.LRAutoFitSphereAfterToolBall == true)
                        {
                            API.Globals.Point3D SphereCenter = new API.Globals.Point3D(centerOfSphereForSimulationData);

                            //handle LADAR360 then inform the coordinate frame of this Sphere center#S_654
                            if (I360FrameAvailable() == true)
                            {
                                MeasureProUtilities.StitchPoint(SphereCenter, DisplayName);
                            }

                            // The sphere gets the nominal radius and the generated center, with no
                            // fit to the points. It is then marked as a measured Sphere feature.
                            SphereFeature = new Sphere(SphereCenter, ScanParamsToolBall.radius);
                            SphereFeature.FeatureDetails.UpdateFeatureFittingDetails("Sphere",
                                API.Globals.FeatureType.Sphere);
                            SphereFeature.FeatureDetails.UpdateFeatureNominalType(
                                API.Globals.FeatureNominalType.Measured, false, "");
                        }

                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // While a scale bar test runs, no cloud is added to the tree and
                            // PointcloudName is set to empty. treeCurrentInternalName then keeps
                            // its earlier value.
                            if (ScaleBarTestInProgress == false)
                            {
                                treeCurrentInternalName = MainWinM.TreeModel.AddPointCloudFromInstrument(
                                    ScannedToolBallDataList,
                                    defaultPointCloudsScanName_, CoordinateFrame, DisplayName);
                                MainWinM.ScriptHandle.StoreVariable("PointcloudName", treeCurrentInternalName);
                            }
                            else
                            {
                                MainWinM.ScriptHandle.StoreVariable("PointcloudName", "");
                            }

                            // Inserted under ActiveDevicePositionName with its own feature name.
                            // The condition never holds when SphereFeature is null, so the else
                            // branch covers both "no sphere" cases.
                            if (SphereFeature != null &&
                                (LADARViewModel.LRAutoFitSphereAfterToolBall == true ||
                                 LADARViewModel.LADARSettings.LDFitSphereDuringScaleBarTest == true))
                            {
                                MainWinM.TreeModel.InsertFeature(SphereFeature,
                                    SphereFeature.FeatureDetails.FeatureName,
                                    ActiveDevicePositionName, API.Globals.FeatureNominalType.Measured, true, "");
                            }
                            else
                            {
                                MainWinM.ScriptHandle.StoreVariable("SphereName", "");
                            }
                        });

                        //we need this to occur last to guarantee that the PointCloud Name exists
                        if (LADARViewModel.LRAutoFitSphereAfterToolBall == true && ScaleBarTestInProgress == false)
                        {
                            // The fitting points are keyed by the tree name returned by
                            // AddPointCloudFromInstrument, so each index refers to a point in that
                            // stored cloud. The scale bar check matches the case where no cloud
                            // was added.
                            Dictionary<string, List<ulong>> uidsDictForSFitting = new Dictionary<string, List<ulong>>();
                            uidsDictForSFitting.Add(treeCurrentInternalName, PointsUsedForFitting);
                            SphereFeature.PointsUsedForFitting = uidsDictForSFitting;
                        }
                        // The loading animation is hidden before the completion events are raised.
                        LoadingAnimationModel.Instance.HideAnimation();

                        LogError.logger.Debug("Point Cloud Count: " +
                                              ScannedToolBallDataList.Count() + ", CurrentToolBallScanName:" +
                                              CurrentToolBallScanName);
                        // The completion carries the sphere (null when auto fit is off) and the
                        // tree name, and DisplayName lets handlers ignore other instruments.
                        ScanCompletedArgs = new ToolBallScanCompletedArgs(true, SphereFeature, treeCurrentInternalName,
                            DisplayName);
                        LDTaskUpdateArgs.DataAssociated = CurrentToolBallScanName;
                        ReturnStatus = 0;
                    }
                    else
                    {
                        // ReturnStatus is still -1 here because no points were generated, so
                        // CommandFinished below reports failure for this simulated tool-ball
                        // scan.
                        SetInstrumentErrorMessageForScript(ReturnStatus);
                        LDTaskUpdateArgs = new API.Globals.LDTaskUpdateArgs(false, DisplayName);
                    }

                    //Command Manager: finish get measurement state
                    MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", ReturnStatus == 0);
                    // The command manager is told first, then ToolBallDataCompleteEvent, then
                    // LadarTaskUpdateEvent. All three happen on the calling thread before this
                    // method returns.
                    ToolBallDataCompleteEvent?.Invoke(this, ScanCompletedArgs);
                    LadarTaskUpdateEvent?.Invoke(this, LDTaskUpdateArgs);
                }
                else
                {
                    LogError.logger.Warn("LD Not Connected");
                }

                // A simulation that generated points ends here with true; the not-connected path
                // and a simulation without points end here with false.
                return ReturnStatus == 0;
            }
            catch (Exception e)
            {
                // Any exception is logged and turned into false. The simulation path then raises
                // no completion events and does not call CommandFinished.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        #endregion

        #region AutomaticScanning

        /// <summary>
        /// Scans every point in focussed_point on a worker thread and blocks the caller until each
        /// scan reports back, a scan fails, or a wait times out. It returns MP_TASK_SUCCESS only
        /// when every point's wait ended with a signal and no failure was flagged.
        /// </summary>
        public MPError.ErrorCode StartAllToolBallScan(List<API.Globals.Point3D> focussed_point, double radius, double resolution, bool isFocussedPointAtSurface = true)
        {
            try
            {
                EndToolballScanAll = false;
                // The handler is kept in a local so the same instance can be removed later with
                // -=. It ignores completions from other instruments by comparing LADARName with
                // DisplayName.
                ToolBallDataCompletedDelegate CheckToolBallScanCompleted = new ToolBallDataCompletedDelegate((sender, e) =>
                {
                    //reset event, so that the exterior thread can start new scan + eval
                    if (e.LADARName == DisplayName)
                    {
                        // A failed scan sets EndToolballScanAll before signalling, so the waiting
                        // loop sees the flag as soon as it wakes.
                        if (!e.Success)
                        {
                            EndToolballScanAll = true;
                            toolballDataCollectionResetEvent.Set();
                        }
                        else
                        {
                            toolballDataCollectionResetEvent.Set();
                        }
                    }
                });


                try
                {


                    // These early returns come before the handler is subscribed, so none of them
                    // has to unsubscribe.
                    if ((laserRadarDevice == null) || (IsDeviceConnected == false))
                    {
                        LogError.logger.Warn("LADAR is not connected");
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }

                    //list is null or size is zero
                    if (focussed_point == null || focussed_point.Count < 1)
                    {
                        LogError.logger.Warn("Input list is null or size is zero");
                        return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    }

                    // Zero is accepted. Only negative radii are rejected.
                    if (radius < 0)
                    {
                        LogError.logger.Warn("Toolball Radius is size less than zero");
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }

                    // The allowed range is 0 to 10 inclusive. For example, 10 passes and 10.5 is
                    // rejected, and this case is reported with
                    // MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
                    if (resolution < 0 || resolution > 10)
                    {
                        LogError.logger.Warn("Toolball Resolution is outside the bounds of 0 and 10");
                        return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    }

                    // Subscribed before the worker starts, so the first completion can reach the
                    // handler.
                    ToolBallDataCompleteEvent += CheckToolBallScanCompleted;

                    // ScanAllToolballPoints runs on its own thread, so this thread can count
                    // completions without blocking that work.
                    Thread laserRadarToolBallDataScanThread = new Thread(() =>
                    {
                        this.ScanAllToolballPoints(focussed_point, radius, resolution, isFocussedPointAtSurface);
                    });
                    laserRadarToolBallDataScanThread.Start();


                    int ptsInScan;
                    // ptsInScan is declared outside the loop so the result check below can tell
                    // whether the loop ran through every point or left early.
                    for (ptsInScan = 0; ptsInScan < focussed_point.Count; ptsInScan++)
                    {
                        // The event is cleared before each wait, so one signal ends one wait.
                        toolballDataCollectionResetEvent.Reset();


                        int timeSliceCount = 0;
                        // Each try waits up to 3 s. The condition stops after 60 failed tries, so
                        // a silent scan is given up after 61 waits of 3 s plus 60 sleeps of 10 ms,
                        // about 183.6 s.
                        while (!toolballDataCollectionResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && timeSliceCount < 60)
                        {
                            timeSliceCount++;
                            Thread.Sleep(10);
                        }

                        //Check timeslice count in-case something failed and event wasn't tripped
                        if (timeSliceCount >= 60) 
                        {
                            // Leaving here keeps ptsInScan below the point count, so the method
                            // reports MP_INSTR_SDK_FAILED.
                            LogError.logger.Info("Tool Scan failed to return a callback.");
                            break;
                        }

                        if (EndToolballScanAll)
                        {
                            // A reported failure stops the device scan and ends the waiting, so
                            // the remaining points are not awaited.
                            laserRadarDevice.StopScan();
                            break;
                        }
                    }

                    // Removed on every path that reaches here, so later completions no longer
                    // touch this call's state.
                    ToolBallDataCompleteEvent -= CheckToolBallScanCompleted;

                    // For example, with 4 points and a failure on the second, the loop breaks at
                    // ptsInScan 1, and 1 < 4 gives MP_INSTR_SDK_FAILED.
                    if ((ptsInScan < focussed_point.Count) || EndToolballScanAll)
                    {
                        return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                    }
                    else
                    {
                        return MPError.ErrorCode.MP_TASK_SUCCESS;
                    }

                    
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    ToolBallDataCompleteEvent -= CheckToolBallScanCompleted;
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        /// <summary>
        /// Starts one tool-ball scan with an explicit radius and blocks until a completion arrives
        /// or the wait runs out. It returns MP_TASK_SUCCESS only when a completion reported
        /// Success.
        /// </summary>
        public MPError.ErrorCode StartToolBallScanSequential(API.Globals.Point3D focussed_point, string internal_name, double radius, bool isFocussedPointAtSurface = true)
        {
            try
            {
                MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
                // The lambda captures ret, so a successful completion changes the value this
                // method later returns. Unlike StartAllToolBallScan, this handler does not check
                // e.LADARName.
                ToolBallDataCompletedDelegate CheckToolBallScanCompleted = new ToolBallDataCompletedDelegate((sender, e) =>
                {
                    
                    //reset event, so that the exterior thread can start new scan + eval
                    if(e.Success)
                    {
                        // ret is never set back to failure, so one successful completion is
                        // enough.
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    // The event is signalled for success and failure alike, so a failed scan ends
                    // the wait at once instead of running out the timeout.
                    this.toolballDataCollectionResetEvent.Set();
                });

                try
                {
                    TotalNumberOfScannedPoints = 0;
                    if (laserRadarDevice != null && IsDeviceConnected == true)
                    {
                        scanIndex = 0;
                        defaultPointCloudsScanName_ = "LADARToolBallPoints";

                        // Returned before subscribing, so no unsubscribe is needed.
                        if (focussed_point == null)
                        {
                            return (MPError.ErrorCode.MP_PROJECT_INPUT_INVALID);
                        }

                        // Subscribed before the SDK call so a completion raised right after the
                        // start is not missed.
                        ToolBallDataCompleteEvent += CheckToolBallScanCompleted;

                        //define input
                        ScanParamsToolBall.settings = scanSettings;

                        LadarInterfaceCSharpWrapper.Vector3 focussedPointSDK = new LadarInterfaceCSharpWrapper.Vector3
                        {
                            x = (float)focussed_point.X,
                            y = (float)focussed_point.Y,
                            z = (float)focussed_point.Z
                        };
                        ScanParamsToolBall.settings.color_point_cloud = 0;
                        ScanParamsToolBall.settings.temporal_group_average_size = 0;

                        ScanParamsToolBall.focussed_center_point = focussedPointSDK;
                        ScanParamsToolBall.is_focussed_point_at_surface = isFocussedPointAtSurface;

                        // The radius is narrowed to float and stays in the shared
                        // ScanParamsToolBall after this call.
                        ScanParamsToolBall.radius = (float)radius;
                        this.CurrentToolBallScanName = internal_name;

                        // The reset comes before StartToolballScan, so a completion that fires
                        // right after the start is not wiped out.
                        this.toolballDataCollectionResetEvent.Reset();

                        // Same SDK call as in StartToolBallScan. A non-zero status skips the wait,
                        // and no popup is shown here.
                        int status = laserRadarDevice.StartToolballScan(ScanParamsToolBall);
                        LogError.logger.Info("Started " + internal_name
                                                      + ", SDK Returned: " + status.ToString() + ", Radius "
                                                      + ScanParamsToolBall.radius.ToString() + ", isFocussedPointAtSurface: "
                                                      + isFocussedPointAtSurface.ToString() + ",Focused Center "
                                                      + focussed_point.X.ToString() + " " + focussed_point.Y.ToString() + " " +
                                                      focussed_point.Z.ToString());

                        if (status == 0)
                        {
                            // Dispatcher.Invoke runs the update on the UI thread and returns after
                            // it finishes.
                            Application.Current.Dispatcher.Invoke(new Action(() =>
                            {
                                MainWinM.PointCloudCountVisibility = Visibility.Visible;
                                MainWinM.PointCloudCount = Properties.Resources.GenericScanningWOExclamation + " Toolball!";
                            }));

                            API.Globals.LDTaskUpdateArgs LDTaskUpdateArgs = new API.Globals.LDTaskUpdateArgs(true, DisplayName);
                            LDTaskUpdateArgs.LDUpdateEvent = API.Globals.LDUpdateEvent.ToolBallScanStarted;
                            LadarTaskUpdateEvent?.Invoke(this, LDTaskUpdateArgs);

                            // Same timing as in StartAllToolBallScan: up to 61 waits of 3 s with
                            // 10 ms sleeps, about 183.6 s.
                            int timeSliceCount = 0;
                            while (!this.toolballDataCollectionResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && timeSliceCount < 60)
                            {
                                timeSliceCount++;
                                Thread.Sleep(10);
                            }

                            //Check timeslice count in-case something done and event wasn't tripped
                            if (timeSliceCount >= 60)
                            {
                                LogError.logger.Info("Tool Scan failed to return a callback.");
                            }

                            // On timeout ret is still MP_TASK_FAILED unless a successful
                            // completion arrived, so the log line above is the only extra sign of
                            // the timeout.
                            ToolBallDataCompleteEvent -= CheckToolBallScanCompleted;
                            return ret;
                        }
                        else
                        {
                            // The SDK's refusal is only logged. The caller gets
                            // MP_INSTR_SDK_FAILED, and the script error message is not set.
                            LogError.logger.Debug("LaserRadarToolballScan:Unsuccessful SDK Returned" + status.ToString());
                            ToolBallDataCompleteEvent -= CheckToolBallScanCompleted;
                            return MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                        }
                    }
                    else
                    {
                        // There is no simulation branch here, so in simulation mode this always
                        // reports not connected.
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    ToolBallDataCompleteEvent -= CheckToolBallScanCompleted;
                    // Returns the value ret holds at the exception, so an exception after a
                    // successful completion still reports success.
                    return ret;
                }
                
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
        }

        #endregion

        #region PlaneScanning

        /// <summary>
        /// Moves the plane workflow forward by one step. No bounds check is done on the index here.
        /// </summary>
        public void ConfirmPlanePath()
        {
            LADARViewModel.LrPlaneStepIndex += 1;
        }

        /// <summary>
        /// Hides both the estimation and summary panels. LrPlaneStepIndex is not reset.
        /// </summary>
        public void PlaneScanStartOver()
        {
            try
            {
                LADARViewModel.PlaneEstimationVisibility = Visibility.Hidden;
                LADARViewModel.PlaneSummaryVisibility = Visibility.Hidden;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion

            #region Basic Commands
            /// <summary>
            /// Runs the device focus search and returns the SDK status. It returns -1 when not
            /// connected or when an exception comes before the call returns.
            /// </summary>
            public int SearchFocus()
        {
            int ReturnStatus = -1;
            try
            {
                // Only IsDeviceConnected is checked before using laserRadarDevice. An exception
                // from the call is handled by the catch below.
                if (IsDeviceConnected == true)
                {
                    ReturnStatus = laserRadarDevice.SearchFocus();
                    if (ReturnStatus != 0)
                    {
                        StringBuilder stringBuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(ReturnStatus, stringBuilder);
                        string methodname = System.Reflection.MethodBase.GetCurrentMethod().Name;

                        MeasureProUtilities.DisplayMessageBox(methodname,
                            Resources.PopUpSearchFocusFailedWithError + ": " + ReturnStatus + "\n" +
                            stringBuilder,
                            Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false,
                            "SearchFocus");
                        SetInstrumentErrorMessageForScript(ReturnStatus);
                    }

                    LogError.logger.Info("SDK Returned: " + ReturnStatus.ToString());
                }
                else
                {
                    LogError.logger.Warn("LADAR " + Resources.NotConnected);
                }

                // On success and on the not-connected path no CommandFinished is reported here.
                // Only the catch below reports the AutoFocus command as failed.
                return ReturnStatus;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                //Command Manager: finish get measurement state
                MeasureProCommandManager.CommandFinished("LD AutoFocus", false);
                return ReturnStatus;
            }
        }

        /// <summary>
        /// avgTime defaults to 0, which falls outside the accepted range, so a plain call uses the
        /// view model's single-point average time.
        /// </summary>
        public int GetPoint(UInt32 avgTime = 0)
        {
            int ReturnStatus = -1;
            try
            {
                if (IsDeviceConnected == true)
                {
                    // The accepted range is 1 to 2000 inclusive. For example, 0 or 2500 becomes
                    // LDSinglePointAvgTime, while 500 is sent unchanged.
                    if (avgTime < 1 || avgTime > 2000)
                    {
                        avgTime = LADARViewModel.LDSinglePointAvgTime;
                    }
                    // On the hardware path the status is returned as is. CommandFinished is not
                    // called here for success or SDK failure.
                    ReturnStatus = laserRadarDevice.GetPoint(avgTime);
                    if (ReturnStatus != 0)
                    {
                        StringBuilder stringBuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(ReturnStatus, stringBuilder);
                        string methodname = System.Reflection.MethodBase.GetCurrentMethod().Name;
                        MeasureProUtilities.DisplayMessageBox(methodname,
                            Resources.PopUpGetPointFailedWithError + ": " + ReturnStatus + "\n" +
                            stringBuilder,
                            Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false,
                            "GetPoint");
                        SetInstrumentErrorMessageForScript(ReturnStatus);
                    }

                    LogError.logger.Info("SDK Returned: " + ReturnStatus.ToString());
                }
                else if (MainWindowM.SimulationModeON == true)
                {
                    // The readout point comes from the simulated current position, while the
                    // spherical values below come from the set-point fields. The display pairs
                    // both.
                    API.Globals.Point3D simulated_point = new API.Globals.Point3D(
                        LADARViewModel.SimulatedCurrentPositionOfDevice);
                    // The three returned items are passed in order to the readout constructor.
                    var sphericalResult = MeasureProUtilities.CartesianToSpherical(LADARViewModel.LrSetPointX,
                        LADARViewModel.LrSetPointY, LADARViewModel.LrSetPointZ, false);
                    API.Globals.LADARRealTimeDataForDisplay ldRealTimeData =
                        new LADARRealTimeDataForDisplay(simulated_point, sphericalResult.Item1, sphericalResult.Item2,
                            sphericalResult.Item3);
                    LADARViewModel.UpdateLADARRealTimeInfo(ldRealTimeData);

                    LadarInterfaceCSharpWrapper.Vector3 simulated_pointSDK;
                    simulated_point.GetLadarSDKVector3(out simulated_pointSDK);
                    // The simulated point goes through the same SDK-vector path as a device point,
                    // so it is recorded like a measured one.
                    AddGetPointFromLDSDK(simulated_pointSDK, false);

                    // Simulation always succeeds here and reports the Get Point command as
                    // finished.
                    ReturnStatus = 0;

                    //Command Manager: finish get measurement state
                    MeasureProCommandManager.CommandFinished("LD Get Point", true);
                }
                else
                {
                    LogError.logger.Warn("LADAR " + Resources.NotConnected);
                }

                return ReturnStatus;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                //Command Manager: finish get measurement state
                MeasureProCommandManager.CommandFinished("LD Get Point", false);
                return ReturnStatus;
            }
        }

        /// <summary>
        /// Switches the device flashlight on or off and returns the SDK status, or -1 when not
        /// connected or when an exception comes before the call returns. There is no simulation
        /// branch.
        /// </summary>
        public int FlashLightControl(bool on_off)
        {
            int ReturnStatus = -1;
            try
            {
                if (IsDeviceConnected == true)
                {
                    // A non-zero status shows the popup and sets the script error, but it is still
                    // returned to the caller.
                    ReturnStatus = laserRadarDevice.ControlFlashLight(on_off);
                    if (ReturnStatus != 0)
                    {
                        StringBuilder stringBuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(ReturnStatus, stringBuilder);
                        string methodname = System.Reflection.MethodBase.GetCurrentMethod().Name;

                        MeasureProUtilities.DisplayMessageBox(methodname,
                            Resources.PopUpFlashLightControlFailedWithError + ": " + ReturnStatus + "\n" +
                            stringBuilder,
                            Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false,
                            "FlashLightControl");
                        SetInstrumentErrorMessageForScript(ReturnStatus);
                    }

                    LogError.logger.Info("SDK Returned: " + ReturnStatus.ToString());
                }
                else
                {
                    LogError.logger.Warn("LADAR " + Resources.NotConnected);
                }

                return ReturnStatus;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return ReturnStatus;
            }
        }

        /// <summary>
        /// Sends the three set-point fields from the view model to SetPoint. Any returned value is
        /// ignored, and only exceptions are logged.
        /// </summary>
        public void SetPointCommandClicked()
        {
            try
            {
                Vector3 GoPoint = new Vector3() { x = LADARViewModel.LrSetPointX, y = LADARViewModel.LrSetPointY, z = LADARViewModel.LrSetPointZ };
                SetPoint(GoPoint);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Homes the device and returns the SDK status. In simulation it only moves the displayed
        /// position to the simulated home and returns 0.
        /// </summary>
        public int Home()
        {
            int ReturnStatus = -1;
            try
            {
                if (IsDeviceConnected == true)
                {
                    // The view model's LRGoBackAfterHome flag is passed straight to the SDK.
                    ReturnStatus = laserRadarDevice.Home(LADARViewModel.LRGoBackAfterHome);
                    LogError.logger.Debug("Home: SDK Returned" + ReturnStatus.ToString());
                    if (ReturnStatus != 0)
                    {
                        StringBuilder stringBuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(ReturnStatus, stringBuilder);

                        // This failure uses MessageBox.Show directly with a fixed English caption,
                        // unlike the DisplayMessageBox helper used by the other commands.
                        MessageBox.Show("Homing operation failed with error code: " + ReturnStatus +
                                        "\n" + stringBuilder, "MeasurePro LADAR", MessageBoxButton.OK,
                            MessageBoxImage.Hand);
                        SetInstrumentErrorMessageForScript(ReturnStatus);
                    }

                    LogError.logger.Info("SDK Returned: " + ReturnStatus.ToString());
                }
                else if (MainWindowM.SimulationModeON == true)
                {
                    // The simulated home is turned into spherical values and shown as the readout.
                    // No point is recorded and no command is reported finished.
                    var sphericalResult = MeasureProUtilities.CartesianToSpherical(Constants.LDSimulatedHome.X,
                        Constants.LDSimulatedHome.Y, Constants.LDSimulatedHome.Z, false);
                    API.Globals.LADARRealTimeDataForDisplay ldRealTimeData =
                        new LADARRealTimeDataForDisplay(Constants.LDSimulatedHome, sphericalResult.Item1,
                            sphericalResult.Item2, sphericalResult.Item3);
                    LADARViewModel.UpdateLADARRealTimeInfo(ldRealTimeData);
                    ReturnStatus = 0;
                }
                else
                {
                    LogError.logger.Warn("LADAR " + Resources.NotConnected);
                }

                return ReturnStatus;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return ReturnStatus;
            }
        }

        #endregion
    }
}
