/*
 * Extends TreeModel with LADAR path work: building a scan path around a named feature and then
 * scanning it, building a rectangle path from two corner points, and drawing a measured feature in
 * the scene. The feature-based method subscribes one handler to the static
 * LADARHandle.LadarTaskUpdateEvent. That handler signals a shared ManualResetEvent that the method
 * blocks on, first while the path is generated and then while the scan runs. Feature geometry is
 * mapped through a chosen frame before it goes to the instrument. The outcome of the feature-based
 * method and of the simulated rectangle path is reported through
 * MeasureProCommandManager.CommandFinished under the command name "LD Generate Path and Scan".
 */
using LadarInterfaceCSharpWrapper;
using FeatureType = API.Globals.FeatureType;
using Vector3D = API.Globals.Vector3D;
using API.Globals;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.Remoting.Contexts;
using System.Threading;
using System.Windows;
using System.Windows.Threading;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Runs a blocking generate-then-scan sequence for one feature. It resolves the LADAR
        /// instrument and settles the path settings, from the argument or from a dialog. It then
        /// asks the instrument for a path shaped to the feature type and waits for the
        /// path-generated update. If that update reported success, it starts a scan and waits for
        /// the scan-completed update. Each early exit reports the command as failed. savePath is
        /// passed through to the instrument's path calls, and contourPath is passed only to the
        /// plane branch.
        /// </summary>
        public void GenerateScanPathFromFeatureAndScanTh(string featureName, LADARPathGenerationSettings ladarPathGenerationSettings,string featureAssociatedInstrumentName, bool savePath, bool contourPath)
        {

            try
            {
                // With no feature container there is nothing to look up, so the command is closed
                // as failed before any instrument is touched.
                if (FeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                    return;
                }
                string featureAssociatedWithInstrument = featureAssociatedInstrumentName;

                // An instrument name taken from the feature is used only when the caller's name
                // fails this test. The feature container is searched before the point container,
                // so a name held in both takes its instrument from the feature container.
                if (string.IsNullOrEmpty(featureAssociatedWithInstrument) && !IsThisInstrumentAdded(featureAssociatedWithInstrument))
                {
                    if (FeatureContainer.IsDataPresent(featureName))
                    {
                        var feature = FeatureContainer.GetData(featureName);
                        featureAssociatedWithInstrument = feature.InstrumentName;

                    }

                    else if (PointFeatureContainer.IsDataPresent(featureName))
                    {
                        var feature = PointFeatureContainer.GetData(featureName);
                        featureAssociatedWithInstrument = feature.InstrumentName;    
                    }
                }
                // The resolved name must lead to a LADARHandle; any other instrument type fails
                // the `as` cast and is treated like a missing instrument.
                var inst = GetInstrument(featureAssociatedWithInstrument) as LADARHandle;
                if (inst == null)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        $"LADAR {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}",
                        Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false,
                        functionName: "GenerateScanPathFromFeatureAndScanTh", waitForCompletion: true);
                    CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                    return;
                }
                // Path generation and scanning both need a live device, so a disconnected LADAR
                // ends the command here.
                if (!inst.IsDeviceConnected)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        $"{Properties.Resources.PopUpGenericPleaseConnect} LADAR",
                        Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false,
                        functionName: "GenerateScanPathFromFeatureAndScanTh", waitForCompletion: true);
                    CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                    return;
                }
                LogError.logger.Info($"Input Details: Names: {featureName}");
                List<string> GeneratedPaths = new List<string>();
                // One event object is shared by the path wait and the scan wait. It starts
                // unsignalled, and later steps reset it before each request so a leftover signal
                // cannot end the next wait early.
                ManualResetEvent taskUpdateResetEvent = new ManualResetEvent(false);
                taskUpdateResetEvent.Reset();
                bool pathGenerated = false;
               
                // This handler can run on another thread when the instrument raises its update. It
                // records each generated path's data and copies the success flag into
                // pathGenerated, which later decides whether scanning starts.
                LDTaskUpdateDelegate pathGeneratedOrScanCompleteAction = (sender, e) =>
                {
                    if (e.LDUpdateEvent == LDUpdateEvent.PathGenerated)
                    {
                        GeneratedPaths.Add((string)e.DataAssociated);
                        pathGenerated = e.Sucess;
                        LogError.logger.Info("Path Generated");
                        taskUpdateResetEvent.Set();

                    }
                    else if (e.LDUpdateEvent == LDUpdateEvent.PathScanCompleted)
                    {
                        // A completed scan only wakes the waiting thread; it does not change
                        // pathGenerated.
                        LogError.logger.Info("Scan Completed");
                        taskUpdateResetEvent.Set();
                    }
                };
                // The event is static on LADARHandle, so the handler is attached to the type
                // rather than to inst. Every return path after this point must detach it again, or
                // later runs would still reach this closure.
                LADARHandle.LadarTaskUpdateEvent += pathGeneratedOrScanCompleteAction;
                // Settings passed in by the caller replace the instrument's stored path settings
                // without showing a dialog.
                if (ladarPathGenerationSettings != null)
                {
                    inst.LADARViewModel.LADARSettings.LADARPathGenerationSettings = ladarPathGenerationSettings;
                }
                else
                {
                    // Set inside the UI callback so the worker side can tell that the dialog was
                    // cancelled after InvokeUIAction returns.
                    bool settingsCancelled = false;
                    //Show path generation settings box at the start of generate path!!!
                    MeasurePro.Utilities.MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The dialog is built on the UI thread and is seeded with the instrument's
                        // current path settings, opened in circle mode.
                        LaserRadarPathGenerationSettings laserRadarPathGenerationSettings = new LaserRadarPathGenerationSettings(inst.LADARViewModel.LADARSettings.LADARPathGenerationSettings,LRPathType.LRPathType_Circle);
                        // Only a true result counts as acceptance. On acceptance, resolution, area
                        // and vertical-scanning choices are written back into the stored settings,
                        // so the next dialog opens with them.
                        if (laserRadarPathGenerationSettings.ShowDialog() == true)
                        {
                            //Save last used value
                            inst.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(laserRadarPathGenerationSettings.ResolutionTextBox, laserRadarPathGenerationSettings.AreaAroundTextBox, laserRadarPathGenerationSettings.IsVerticalScanning);
                        }
                        else
                        {
                            LogError.logger.Info("LaserRadarPathGenerationSettings was cancelled. taking the default values");
                            // The return below leaves only the lambda, so cancellation is handed
                            // back through this flag. The command is already reported as failed
                            // here, before the flag is checked.
                            settingsCancelled = true;
                            CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                            return;
                        }
                        // Captures the stored settings object so the point-feature branch can read
                        // AreaAoundTheFeature from it later.
                        ladarPathGenerationSettings = inst.LADARViewModel.LADARSettings.LADARPathGenerationSettings;
                    });
                    // On cancel the handler is detached before returning, because it was
                    // subscribed above.
                    if (settingsCancelled)
                    {
                        LADARHandle.LadarTaskUpdateEvent -= pathGeneratedOrScanCompleteAction;
                        return;
                    }
                    
                }

                // Counts how many waits have started in this call and is multiplied by 3 in the
                // timeout log messages.
                int timeOutInInts = 0;
                try
                {
                    // Covers shaped features. Each branch resets the event just before its
                    // generate call so that only an update caused by this request can release the
                    // wait that follows.
                    if (FeatureContainer.IsDataPresent(featureName))
                    {
                        var feature = FeatureContainer.GetData(featureName);
                        int ret = -1;
                        // Circle and sphere branches hand the instrument a center, a radius and a
                        // normal. Both are first mapped through a frame chosen by how the feature
                        // became nominal.
                        if (feature.FeatureDetails.Featuretype == FeatureType.Circle)
                        {
                            // Copies the feature's center so that the frame conversion below
                            // changes only this local point and not the stored feature.
                            Point3D center = new Point3D(feature.GetCenter());
                            Vector3D normals = feature.GetNormal().ToMathVector();
                            LogError.logger.Info($"Current Point {feature.DisplayName} center: {center}. Normals: {normals}");
                            
                            //If circle is a nominal circle and it was updated from measured to nominal, it will have AlignmentNameWhenUpdatedFromMeasuredToNominal which we will use to bring it back to measured
                            if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                            {
                                // A nominal feature that was converted from a measured one is
                                // mapped back through the alignment frame recorded at conversion
                                // time. If no frame of that name is found, the active frame of the
                                // instrument's active device position is used instead.
                                var frame = GetDevicePositionAlignmentFrame(feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                if (frame != null)
                                {
                                    LogError.logger.Info($"Converted Nominal Point {feature.DisplayName} to this Frame: {frame.DisplayName}. New Center: {center}");
                                    
                                }
                                else
                                {
                                    frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                    LogError.logger.Info($"Converted Nominal Point {feature.DisplayName} to this Frame: {frame.DisplayName}. Since {feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {center}");
                                }
                                // Both the center and the normal go through the same frame, so the
                                // normal keeps its direction relative to the center in the frame
                                // sent to the instrument.
                                center.ConvertToFrameInverse(frame);
                                normals = normals.ConvertToNormalToFrame(frame);
                            }
                            //Since circle is a feature and feature is always measured, it will follow this route and convert it to a frame like a measured feature.
                            else
                            {
                                //Always use the current frame. This is also the case when opening the session file: since the device frame configuration might be different on opening of session, it is better to convert to the current frame.
                                var frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                // Measured features always use the frame that is active now, so a
                                // session reopened with a different device frame setup still
                                // produces a path in the current frame.
                                center.ConvertToFrameInverse(frame);
                                normals = normals.ConvertToNormalToFrame(frame);
                                LogError.logger.Info($"Converted Measured Point {feature.DisplayName} to this Frame: {frame.DisplayName} . New Center: {center}. Normals: {normals}");
                               
                            }
                            taskUpdateResetEvent.Reset(); 
                            // The instrument takes single-precision values, so the double
                            // coordinates, radius and normal are narrowed to float here. A return
                            // of 0 is what later starts the wait for the path update.
                            ret = inst.GenerateCirclePath((float)center.X, (float)center.Y, (float)center.Z, (float)feature.GetRadius(),
                            (float)normals.x, (float)normals.y, (float)normals.z, savePath);
                        }
                        else if (feature.FeatureDetails.Featuretype == FeatureType.Sphere)
                        {
                            // A sphere follows the circle steps and also asks for a circle path
                            // built from the sphere's center and radius.
                            Point3D center = new Point3D(feature.GetCenter());
                            Vector3D normals = feature.GetNormal().ToMathVector();
                            LogError.logger.Info($"Current Point {feature.DisplayName} center: {center}. Normals: {normals}");

                            //If sphere is a nominal sphere and it was updated from measured to nominal, it will have AlignmentNameWhenUpdatedFromMeasuredToNominal which we will use to bring it back to measured
                            if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                            {
                                var frame = GetDevicePositionAlignmentFrame(feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                if (frame != null)
                                {
                                    LogError.logger.Info($"Converted Nominal Point {feature.DisplayName} to this Frame: {frame.DisplayName}. New Center: {center}");

                                }
                                else
                                {
                                    frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                    LogError.logger.Info($"Converted Nominal Point {feature.DisplayName} to this Frame: {frame.DisplayName}. Since {feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {center}");
                                }
                                center.ConvertToFrameInverse(frame);
                                normals = normals.ConvertToNormalToFrame(frame);
                            }
                            else
                            {
                                //Always use the current frame. This is also the case when opening the session file: since the device frame configuration might be different on opening of session, it is better to convert to the current frame.
                                var frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                center.ConvertToFrameInverse(frame);
                                normals = normals.ConvertToNormalToFrame(frame);
                                LogError.logger.Info($"Converted Measured Point {feature.DisplayName} to this Frame: {frame.DisplayName} . New Center: {center}. Normals: {normals}");
                                
                            }
                            taskUpdateResetEvent.Reset(); 
                            ret = inst.GenerateCirclePath((float)center.X, (float)center.Y, (float)center.Z, (float)feature.GetRadius(),
                            (float)normals.x, 1f, (float)normals.z, savePath);

                        }
                        else if (feature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                        {
                            // Cylinder, cone and slot features are cast to their concrete types
                            // and passed whole; any frame handling for them happens inside the
                            // instrument calls.
                            taskUpdateResetEvent.Reset();
                            var p = (CylinderFeature)feature;
                            ret = inst.GenerateCylinderPath(p, savePath);
                        }
                        else if (feature.FeatureDetails.Featuretype == FeatureType.Cone)
                        {
                            taskUpdateResetEvent.Reset();
                            var p = (ConeFeature)feature;
                            ret = inst.GenerateConePath(p, savePath);
                        }
                        else if (feature.FeatureDetails.Featuretype == FeatureType.Slot)
                        {
                            taskUpdateResetEvent.Reset();
                            var p = (SlotFeature)feature;
                            ret = inst.GenerateSlotPath(p, savePath);
                        }
                        else if (feature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                        {
                            // A rectangle is sent as a converted center plus the polygon's length
                            // and width. Only the center goes through a frame, because length and
                            // width do not depend on position.
                            taskUpdateResetEvent.Reset();
                            var p = (PolygonFeature)feature;
                            Point3D center = p.GetCenter();
                            //If the rectangle is nominal and it was updated from measured to nominal, it will have AlignmentNameWhenUpdatedFromMeasuredToNominal which we will use to bring it back to measured
                            if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                            {
                                var frame = GetDevicePositionAlignmentFrame(feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                if (frame != null)
                                {
                                    LogError.logger.Info($"Converted Nominal Point {feature.DisplayName} to this Frame: {frame.DisplayName}. New Center: {center}");

                                }
                                else
                                {
                                    frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                    LogError.logger.Info($"Converted Nominal Point {feature.DisplayName} to this Frame: {frame.DisplayName}. Since {feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {center}");
                                }
                                center.ConvertToFrameInverse(frame);
                            }
                            else
                            {
                                //Always use the current frame. This is also the case when opening the session file: since the device frame configuration might be different on opening of session, it is better to convert to the current frame.
                                var frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                center.ConvertToFrameInverse(frame);
                                LogError.logger.Info($"Converted Measured Point {p.DisplayName} to this Frame: {frame.DisplayName} . New Center: {center}");

                            }
                            ret = inst.GenerateRectanglePath(center, p.Length, p.Width, savePath);
                        }
                        else if (feature.FeatureDetails.Featuretype == FeatureType.Plane)
                        {
                            // The plane path goes through GeneratePlanePath, which also takes the
                            // contour flag. Its result is cast to int so it can share the ret == 0
                            // test below.
                            taskUpdateResetEvent.Reset();
                            ret =(int)GeneratePlanePath(featureName, featureAssociatedWithInstrument, savePath, contourPath);
                        }

                        // Any nonzero return, including the -1 start value for a feature type with
                        // no branch, skips the wait. pathGenerated then stays false unless an
                        // update arrives anyway.
                        if (ret == 0)
                        {
                            //Wait for about 3 minutes or till the path is generated. We have timeout of 60 times of 3 seconds i.e. 180 seconds
                            timeOutInInts++;
                            int trial = 0;
                            // Each round blocks for up to 3 seconds and stops early as soon as the
                            // handler sets the event. With a limit of 60 rounds this is roughly 60
                            // × 3 s = 180 s before the wait gives up.
                            while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && trial < 60)
                            {
                                trial++;
                                Thread.Sleep(10);
                            }

                            // Reaching the limit is only logged. The method still goes on to the
                            // scan check, which depends on pathGenerated.
                            if (trial >= 60)
                            {
                                LogError.logger.Info($"Generating path for feature: {featureName} Timedout. {timeOutInInts*3} s");
                            }
                        }
                    }
                    // This test is not an else of the feature-container test above, so a name
                    // found in both containers leads to two path requests. In that case the second
                    // request's update decides pathGenerated.
                    if (PointFeatureContainer.IsDataPresent(featureName))
                    {
                        var feature = PointFeatureContainer.GetData(featureName);
                        int ret = -1;
                       
                        // Only point-type entries get a path. Any other type leaves ret at -1 and
                        // skips the wait.
                        if (feature.FeatureDetails.Featuretype == FeatureType.Point)
                        {
                            taskUpdateResetEvent.Reset();
                            var pointFeature = (PointFeature)feature;
                            // Works on the point's center, with the same frame choice as the
                            // shaped features.
                            Point3D center = pointFeature.GetCenter();
                            //If point is a nominal and was updated from measured to nominal, it will have AlignmentNameWhenUpdatedFromMeasuredToNominal which we will use to bring it back to measured
                            if (feature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                            {
                                var frame = GetDevicePositionAlignmentFrame(feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                if (frame != null)
                                {
                                    LogError.logger.Info($"Converted Nominal Point {pointFeature.DisplayName} to this Frame: {frame.DisplayName}. New Center: {center}");
                                   
                                }
                                else
                                {
                                    frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                    LogError.logger.Info($"Converted Nominal Point {pointFeature.DisplayName} to this Frame: {frame.DisplayName}. Since {feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {center}");
                                }
                                center.ConvertToFrameInverse(frame);
                            }
                            //Since point is a feature and feature is always measured, it will follow this route and convert it to a frame like a measured feature.
                            else
                            {
                                //Always use the current frame. This is also the case when opening the session file: since the device frame configuration might be different on opening of session, it is better to convert to the current frame.
                                var frame = GetActiveFrameInActiveDevicePosition(featureAssociatedWithInstrument);
                                center.ConvertToFrameInverse(frame);
                                LogError.logger.Info($"Converted Measured Point {pointFeature.DisplayName} to this Frame: {frame.DisplayName} . New Center: {center}");
                              
                            }
                            // A point has no size, so it gets a square rectangle path whose length
                            // and width both equal the settings' area around the feature. For
                            // example, an area of 10 gives a 10 by 10 square centred on the
                            // converted point.
                            ret = inst.GenerateRectanglePath(center,
                            ladarPathGenerationSettings.AreaAoundTheFeature, ladarPathGenerationSettings.AreaAoundTheFeature, savePath);

                        }

                        // Same bounded wait as for the shaped features: up to 60 rounds of 3
                        // seconds.
                        if (ret == 0)
                        {
                            //Wait for about 3 minutes or till the path is generated
                            timeOutInInts++;
                            int trial = 0;
                            while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && trial <60)
                            {
                                trial++;
                                Thread.Sleep(10);
                            }

                            if (trial >= 60)
                            {
                                LogError.logger.Info($"Generating path for feature: {featureName} Timedout. {timeOutInInts*3} s");
                            }
                        }
                    }
                    // Clears the path-generated signal so that only the scan-completed update can
                    // end the scan wait below.
                    taskUpdateResetEvent.Reset();
                    Thread.Sleep(100);
                    //Start Scanning
                    if (pathGenerated)
                    {
                        // StartScan is called with empty strings. The scan wait starts only when
                        // the call reports MP_TASK_STARTED; any other code ends the sequence
                        // without waiting.
                        if (StartScan(string.Empty, string.Empty) == MPError.ErrorCode.MP_TASK_STARTED)
                        {
                            timeOutInInts++;
                            //Scanning till completion of Scan
                            int trial = 0;
                            // The scan wait uses its own round limit from Constants. Each round
                            // still blocks for up to 3 seconds.
                            while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && trial < Constants.GeneratePathAndScanTimeoutForScanFinish)
                            {
                                trial++;
                                Thread.Sleep(10);
                            }

                            // A scan that reaches the round limit is only logged; the command is
                            // still closed normally below.
                            if (trial >= Constants.GeneratePathAndScanTimeoutForScanFinish)
                            {
                                LogError.logger.Info($"scanning generated path Timedout. {timeOutInInts*3} s");
                            }
                        }
                    }
                    else
                    {
                        // Reached when no update reported a successful path, including after a
                        // timeout or when no generate call returned 0.
                        LogError.logger.Error($"Path did not generate or size was 0. Scanning skipped.");
                    }
                }
                catch (Exception e)
                {
                    LogError.logger.Error($"Exception Message: {e.Message}");
                    LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                    // An inner failure reports the command as failed, detaches the handler and
                    // leaves without reaching the success report below.
                    CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", new object[] { featureName, ladarPathGenerationSettings }, false);
                    // Detaches the handler on this exit too, because the return skips the normal
                    // cleanup below.
                    LADARHandle.LadarTaskUpdateEvent -= pathGeneratedOrScanCompleteAction;
                    return;
                }
                // Normal exit: the handler is detached before the command is reported, so no later
                // instrument update reaches this call's closure.
                LADARHandle.LadarTaskUpdateEvent -= pathGeneratedOrScanCompleteAction;
                // Reported as true whenever the inner block finishes without an exception, whether
                // or not a scan actually ran.
                CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", true);
            }
            catch (Exception e)
            {

                // Outer failures, such as those thrown during lookup or settings handling, are
                // logged and close the command as failed.
                LogError.logger.Info($"Exception Input Details: Names: {featureName}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                return;
            }

        }

        /// <summary>
        /// Builds a rectangle scan path from two corner points, using points[0] and points[1]. With
        /// fewer than two entries, the indexing throws and the catch below logs the exception.
        /// Simulation mode builds an offline path without a dialog. A connected device first shows
        /// the settings dialog.
        /// </summary>
        public void GenerateRectangleScanPath(List<Point3D> points)
        {
            try
            {
                // Uses whichever LADAR is active, not an instrument chosen by name.
                LADARHandle ladarHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (ladarHandle == null)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $"LADAR {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}",
                        Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false,
                        functionName: "GenerateRectangleScanPath", waitForCompletion: true);
                    return;
                }
                // In simulation mode no device connection is needed, so this branch is tested
                // before the connection check below.
                if (MainWindowM.SimulationModeON)
                {
                    // Each corner is copied, mapped through the inverse of the active frame, and
                    // then passed through InversePoint for this instrument. The instrument
                    // receives the result of both steps.
                    var pt1 = new Point3D(points[0].X, points[0].Y, points[0].Z);
                    pt1.ConvertToFrameInverse(GetActiveFrameInActiveDevicePosition(ladarHandle.DisplayName));
                    MeasurePro.Utilities.MeasureProUtilities.InversePoint(pt1, out Point3D pt_unstitch1, ladarHandle.DisplayName);
                    var pt2 = new Point3D(points[1].X, points[1].Y, points[1].Z);
                    pt2.ConvertToFrameInverse(GetActiveFrameInActiveDevicePosition(ladarHandle.DisplayName));
                    MeasurePro.Utilities.MeasureProUtilities.InversePoint(pt2, out Point3D pt_unstitch2, ladarHandle.DisplayName);
                    // The wrapper expects a two-element Vector3 array, with the first corner in
                    // element 0 and the second in element 1, narrowed to float.
                    LadarInterfaceCSharpWrapper.Vector3[] lvec3 = new  Vector3[2] { new Vector3() { }, new Vector3() { } };
                    lvec3[0].x = (float)pt_unstitch1.X;
                    lvec3[0].y = (float)pt_unstitch1.Y;
                    lvec3[0].z = (float)pt_unstitch1.Z;
                    lvec3[1].x = (float)pt_unstitch2.X;
                    lvec3[1].y = (float)pt_unstitch2.Y;
                    lvec3[1].z = (float)pt_unstitch2.Z;

                    // The offline planar path runs in a thread. Its returned error value is passed
                    // straight to CommandFinished as the command result.
                    var err = ladarHandle.GeneratePlanarPathOfflineForRectangle(lvec3, runInAThread: true, is_gimble_fronsight: true);
                    CommandManager.MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", err);

                }
                else if (ladarHandle != null && ladarHandle.IsDeviceConnected)
                {
                    // Live mode asks for resolution and scan direction on every call, starting
                    // from the stored settings.
                    var laserRadarPathGenerationSettings = new LaserRadarPathGenerationSettings(ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);

                    // Anything but an explicit OK leaves the stored settings unchanged and
                    // generates no path.
                    if (laserRadarPathGenerationSettings.ShowDialog() == true)
                    {

                        var p1 = new Point3D(points[0].X, points[0].Y, points[0].Z);
                        p1.ConvertToFrameInverse(GetActiveFrameInActiveDevicePosition(ladarHandle.DisplayName));

                        var p2 = new Point3D(points[1].X, points[1].Y, points[1].Z);
                        p2.ConvertToFrameInverse(GetActiveFrameInActiveDevicePosition(ladarHandle.DisplayName));
                        LadarInterfaceCSharpWrapper.Vector3[] lvec3 = new Vector3[2] { new Vector3() { }, new Vector3() { } };
                        lvec3[0].x = (float)p1.X;
                        lvec3[0].y = (float)p1.Y;
                        lvec3[0].z = (float)p1.Z;
                        lvec3[1].x = (float)p2.X;
                        lvec3[1].y = (float)p2.Y;
                        lvec3[1].z = (float)p2.Z;

                        // Only resolution and vertical scanning are copied into the stored
                        // settings here. The dialog's area value is not used for a rectangle given
                        // by its corners.
                        ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution = laserRadarPathGenerationSettings.ResolutionTextBox;
                        ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning = laserRadarPathGenerationSettings.IsVerticalScanning;

                        // The drawn selection rectangle is cleared only after the path request has
                        // been made.
                        ladarHandle.GenerateRectanglePath(lvec3, true);
                        VisualizeUtilities.ClearRectangle();
                    }
                }
            }

            catch (Exception e)
            {
                // Failures here are only logged; this overload does not report the command result.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Same as the point overload, but the corners are given by point names and mapped with
        /// StitchPoint and the active frame instead. Only the first two names are used, and the
        /// command result is never reported.
        /// </summary>
        public void GenerateRectangleScanPath(List<string> point_names)
        {
            try
            {
                LADARHandle ladarHandle = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (ladarHandle == null)
                {
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $"LADAR {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}",
                        Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false,
                        functionName: "GenerateRectangleScanPath", waitForCompletion: true);
                    return;
                }
                if (ladarHandle != null && ladarHandle.IsDeviceConnected)
                {
                    LaserRadarPathGenerationSettings laserRadarPathGenerationSettings = new LaserRadarPathGenerationSettings(ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);

                    // The dialog is shown before the names are resolved, so the user answers it
                    // even when the name check below then ends the call.
                    bool? generate_path = laserRadarPathGenerationSettings.ShowDialog();

                    // Each name is resolved through GetPoint, in the given order, so the first two
                    // names become the two corners.
                    List<Point3D> points = new List<Point3D>();
                    foreach (string name in point_names)
                    {
                        points.Add(GetPoint(name));
                    }

                    // Fewer than two resolved points end the call silently, with no path and no
                    // message.
                    if (points.Count < 2)
                        return;

                    // Reads .Value of the dialog result, so only an explicit true goes on to build
                    // the path.
                    if (generate_path.Value)
                    {
                        Point3D p1 = new Point3D(points[0].X, points[0].Y, points[0].Z);
                        // Each corner is passed through StitchPoint for this instrument and then
                        // converted into the active frame with ConvertToCoordNew, replacing the
                        // local copy.
                        MeasurePro.Utilities.MeasureProUtilities.StitchPoint(p1, out Point3D pt_stitch, ladarHandle.DisplayName);
                        p1 = pt_stitch.ConvertToCoordNew(GetActiveFrame());

                        Point3D p2 = new Point3D(points[1].X, points[1].Y, points[1].Z);
                        MeasurePro.Utilities.MeasureProUtilities.StitchPoint(p2, out Point3D pt_stitch2, ladarHandle.DisplayName);
                        p2 = pt_stitch2.ConvertToCoordNew(GetActiveFrame());

                        LadarInterfaceCSharpWrapper.Vector3[] lvec3 = new Vector3[2] { new Vector3() { }, new Vector3() { } };
                        lvec3[0].x = (float)p1.X;
                        lvec3[0].y = (float)p1.Y;
                        lvec3[0].z = (float)p1.Z;
                        lvec3[1].x = (float)p2.X;
                        lvec3[1].y = (float)p2.Y;
                        lvec3[1].z = (float)p2.Z;

                        // As in the other overload, only resolution and vertical scanning are
                        // written back before the path is requested.
                        ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution = laserRadarPathGenerationSettings.ResolutionTextBox;
                        ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning = laserRadarPathGenerationSettings.IsVerticalScanning;

                        ladarHandle.GenerateRectanglePath(lvec3, true);
                    }

                }
            }

            catch (Exception e)
            {
                // Exceptions, including those from point lookup, are logged and swallowed.
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Message: {e.Message}");
                MeasurePro.Utilities.ErrorHandle.LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }
        }

        /// <summary>
        /// Adds a measured feature to the scene by sending it to the VisualizeUtilities call that
        /// matches its feature type. inDeviceFrame is passed to most of these calls. Types without
        /// a case are ignored, and any exception is logged rather than thrown.
        /// </summary>
        private void AddMeasuredFeature(string segment_name, APIFeatureBase extFeature, FeatureNominalType featureNominalType =FeatureNominalType.Measured, bool inDeviceFrame =true)
        {

            try
            {
                // The type is read from the feature details, not from the runtime class. Each `as`
                // cast below therefore yields null if the two do not agree.
                var type = extFeature.FeatureDetails.Featuretype;
                switch (type)
                {
                    case FeatureType.Point:
                        // Points are always drawn with FeatureNominalType.Measured, whatever
                        // featureNominalType was given.
                        VisualizeUtilities.AddPoint(extFeature as PointFeature, segment_name, extFeature.FeatureDetails.FeatureName,false,inDeviceFrame, FeatureNominalType.Measured);
                        break;
                    case FeatureType.Plane:
                        VisualizeUtilities.AddPlane(extFeature as Plane3d, segment_name, extFeature.FeatureDetails.FeatureName, false,inDeviceFrame);
                        break;
                    case FeatureType.Circle:
                        VisualizeUtilities.AddCircle(extFeature as Circle3d, extFeature.FeatureDetails.FeatureName, false, inDeviceFrame);
                        break;
                    case FeatureType.Sphere:
                        VisualizeUtilities.AddSphere(extFeature as Sphere, segment_name, false, inDeviceFrame);
                        break;
                    case FeatureType.Line:
                        VisualizeUtilities.AddLineSegment(extFeature as Segment3d, segment_name, extFeature.FeatureDetails.FeatureName, inDeviceFrame: inDeviceFrame);
                        break;
                    case FeatureType.Cylinder:
                        VisualizeUtilities.AddCylinder(extFeature as CylinderFeature, segment_name, false, inDeviceFrame);
                        break;
                    case FeatureType.Slot:
                        VisualizeUtilities.AddSlot(extFeature as SlotFeature, extFeature.FeatureDetails.FeatureName, false, inDeviceFrame);
                        break;
                    case FeatureType.Rectangle:
                        VisualizeUtilities.AddPolygon(extFeature as PolygonFeature, extFeature.FeatureDetails.FeatureName, false, inDeviceFrame);
                        break;
                    case FeatureType.Cone:
                        VisualizeUtilities.AddCone(extFeature as ConeFeature, extFeature.FeatureDetails.FeatureName, false, inDeviceFrame);
                        break;
                    case FeatureType.Edge:
                        // Edge features need the concrete EdgeFeature class to reach their edge
                        // kind and points.
                        EdgeFeature edgeFeature = extFeature as EdgeFeature;
                        // A feature marked as an edge but not of that class is skipped without
                        // drawing anything.
                        if(edgeFeature == null)
                        {
                            return;
                        }
                        // Straight inner and outer edges are drawn as lines through their stored
                        // edge points. Curved edges are drawn only when they are NURBS features.
                        EdgeFeatureType edgeType = edgeFeature.EdgeFeatureType;
                        switch (edgeType)
                        {
                            case EdgeFeatureType.InnerEdge:
                                // These edge calls do not take inDeviceFrame.
                                List<Point3D> Innerpoints = edgeFeature.EdgePoints;
                                VisualizeUtilities.AddEdgeLine(edgeFeature,segment_name, Innerpoints, edgeFeature.FeatureDetails.FeatureName);
                                break;
                            case EdgeFeatureType.OuterEdge:
                                List<Point3D> Outerpoints = edgeFeature.EdgePoints;
                                VisualizeUtilities.AddEdgeLine(edgeFeature,segment_name, Outerpoints, edgeFeature.FeatureDetails.FeatureName);
                                break;
                            case EdgeFeatureType.CurvedOuterEdge:
                                // A curved edge that is not a NurbsFeature is not drawn.
                                if (edgeFeature is NurbsFeature)
                                    VisualizeUtilities.AddNURBSLine(edgeFeature as NurbsFeature, segment_name, extFeature.FeatureDetails.FeatureName);
                                break;
                            case EdgeFeatureType.CurvedInnerEdge:
                                if (edgeFeature is NurbsFeature)
                                    VisualizeUtilities.AddNURBSLine(edgeFeature as NurbsFeature, segment_name, extFeature.FeatureDetails.FeatureName);
                                break;
                            default:
                                break;
                        }
                        break;

                    // Any other feature type adds nothing to the scene.
                    default:
                        break;
                }


            }
            catch (Exception e)
            {
                // Failures while drawing are only logged, so a feature that fails to draw does not
                // stop the caller.
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");

            }

        }

       
    }
}
