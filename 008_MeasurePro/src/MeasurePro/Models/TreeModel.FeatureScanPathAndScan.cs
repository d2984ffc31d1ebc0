/*
 * Turns named measurement features into laser radar scan paths and scans each one, one feature at
 * a time. GenerateScanPathFromFeatureAndScan is the entry point. In simulation mode it produces
 * offline paths at once; otherwise it starts a thread that runs
 * GenerateScanPathFromFeatureAndScanTh. That worker subscribes to the static LADARHandle task
 * update event and shares one ManualResetEvent with its handler: the event is reset before each
 * device request and set by the handler, so the worker can block until a path is generated or a
 * scan completes. For each feature it resolves the instrument, settles the path settings, converts
 * the geometry into the instrument's frame, requests a path and waits, then starts a scan and
 * waits again. Results are reported through MeasureProCommandManager.CommandFinished.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Worker for generate-path-and-scan. It can block for minutes per feature, and the entry
        /// point below runs it on its own thread. Each name is looked up first in FeatureContainer
        /// and then in PointFeatureContainer, so a name present in both goes through both blocks.
        /// Every way out of this method reports at least one CommandFinished, including the early
        /// return and both catch blocks.
        /// </summary>
        public void GenerateScanPathFromFeatureAndScanTh(List<string> featureNames, LADARPathGenerationSettings ladarPathGenerationSettings, string featureAssociatedInstrumentName, bool savePath, bool contourPath)
        {
            try
            {
                // Without a feature container nothing can be looked up. On this path only the main
                // command is reported as failed; the menu command is not reported.
                if (FeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                    return;
                }

                LogError.logger.Info("Input Details: Names: " + featureNames.ToString2<string>(","));

                List<string> GeneratedPaths = new List<string>();
                // Raised from inside the settings dialog callback when the user cancels. It stops
                // the feature loop and keeps the main command from being reported a second time at
                // the end.
                bool pathSettingsCancelled = false;
                // Set by the inner catch so that both final reports carry failure.
                bool featureProcessingFailed = false;

                // Shared between this thread and the task update handler. Each device request is
                // preceded by Reset, so a Set left over from an earlier path or scan cannot end
                // the next wait early.
                ManualResetEvent taskUpdateResetEvent = new ManualResetEvent(false);
                taskUpdateResetEvent.Reset();
                // Handler for the static LADARHandle.LadarTaskUpdateEvent. It releases the waiting
                // loop on a PathGenerated or a PathScanCompleted update and ignores every other
                // update kind. With PathGenerated, the associated data is stored as a string.
                LDTaskUpdateDelegate ladarTaskUpdateHandler = (object sender, LDTaskUpdateArgs e) =>
                {
                    if (e.LDUpdateEvent == LDUpdateEvent.PathGenerated)
                    {
                        GeneratedPaths.Add((string)e.DataAssociated);
                        LogError.logger.Info("Path Generated");
                        taskUpdateResetEvent.Set();
                    }
                    else if (e.LDUpdateEvent == LDUpdateEvent.PathScanCompleted)
                    {
                        LogError.logger.Info("Scan Completed");
                        taskUpdateResetEvent.Set();
                    }
                };
                // Subscribed before any request is sent so that no update from this run is missed.
                // It is removed again after the inner try, and that removal also runs when feature
                // processing throws.
                LADARHandle.LadarTaskUpdateEvent += ladarTaskUpdateHandler;

                // Counts every wait started, for paths and for scans, across all features. The
                // timeout messages log this count times three as seconds.
                int timeOutCountForPathGeneration = 0;

                try
                {
                    // Working copy of the instrument name. If the caller passes none, the first
                    // feature that has an InstrumentName fills it, and it is then replaced with
                    // the handle's DisplayName. The value sticks for all remaining features and
                    // for the scan step.
                    string tempFeatureAssociatedInstrumentName = featureAssociatedInstrumentName;
                    foreach (string featureName in featureNames)
                    {

                        if (FeatureContainer.IsDataPresent(featureName))
                        {

                            APIFeatureBase curfeature = FeatureContainer.GetData(featureName);

                            // Fall back to the instrument the feature was created with only when
                            // no name is known yet.
                            if (string.IsNullOrEmpty(tempFeatureAssociatedInstrumentName))
                            {
                                if (!string.IsNullOrEmpty(curfeature.InstrumentName))
                                {
                                    tempFeatureAssociatedInstrumentName = curfeature.InstrumentName;
                                }
                            }

                            LADARHandle ladarHandle = GetLADARFromName(tempFeatureAssociatedInstrumentName);
                            // When a handle is found, the name becomes the handle's DisplayName,
                            // so the later frame lookups and inverse transforms use that name.
                            tempFeatureAssociatedInstrumentName = ladarHandle?.DisplayName ?? tempFeatureAssociatedInstrumentName;

                            // A missing or disconnected instrument skips this feature entirely,
                            // including its scan step.
                            if (ladarHandle == null)
                            {
                                LogError.logger.Warn($"{tempFeatureAssociatedInstrumentName}: {MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}");
                                continue;
                            }
                            if (!ladarHandle.IsDeviceConnected)
                            {
                                LogError.logger.Warn($"{tempFeatureAssociatedInstrumentName}: Not Connected.");
                                continue;
                            }
                            // Caller-supplied settings are written onto this instrument's view
                            // model before generating. Without them, the user is asked through a
                            // dialog.
                            if (ladarPathGenerationSettings != null)
                            {
                                ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings = ladarPathGenerationSettings;
                            }
                            else
                            {
                                // The dialog is shown through InvokeUIAction because this code
                                // runs on a worker thread. On OK, the instrument's settings are
                                // updated from the dialog fields and ladarPathGenerationSettings
                                // is pointed at them, so later features take the branch above and
                                // are not prompted again. On cancel, the main command is reported
                                // failed here and the flag is raised.
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                     LaserRadarPathGenerationSettings win = new LaserRadarPathGenerationSettings(ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);
                                     if (win.ShowDialog().Value)
                                     {
                                         ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(win.ResolutionTextBox, win.AreaAroundTextBox, win.IsVerticalScanning);
                                     }
                                     else
                                     {
                                         LogError.logger.Info("LaserRadarPathGenerationSettings was cancelled. taking the default values");
                                         MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                                         pathSettingsCancelled = true;
                                         // Returns from the lambda only; the loop is left by the
                                         // flag check after the call.
                                         return;
                                     }
                                     ladarPathGenerationSettings = ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings;
                                 });
                            }
                            // Leaves the whole feature loop, so no later feature is generated or
                            // scanned.
                            if (pathSettingsCancelled)
                            {
                                break;
                            }

                            LogError.logger.Info($"Generating Path for Feature Name: {curfeature.DisplayName} That is FeatureType: {curfeature.FeatureDetails.Featuretype.ToString()}");

                            // Stays -1 for feature types with no branch below. That skips the path
                            // wait, but the scan step still runs.
                            int errorCodePathGen = -1;

                            // Circle: the center and normal are taken out of an alignment frame
                            // and then through InversePoint and InverseRotateNormals for the
                            // instrument. They are sent as floats together with the radius.
                            if (curfeature.FeatureDetails.Featuretype == FeatureType.Circle)
                            {
                                Point3D lCenter = new Point3D(curfeature.GetCenter());
                                Vector3D lNormal = curfeature.GetNormal().ToMathVector();

                                LogError.logger.Info($"Current Point {curfeature.DisplayName} center: {lCenter.ToString()}. Normals: {lNormal.ToString()}");

                                // A nominal that was produced from a measurement is converted with
                                // the frame of the alignment recorded when it was updated. If that
                                // frame is not found, the active frame of the active device
                                // position for this instrument is used instead. Every other
                                // feature uses that active frame directly.
                                if (curfeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && curfeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    AlignmentFrame matchedFrame = GetDevicePositionAlignmentFrame(curfeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                    if (matchedFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point {curfeature.DisplayName} to this Frame: {matchedFrame.DisplayName}. New Center: {lCenter.ToString()}");
                                    }
                                    else
                                    {
                                        matchedFrame = GetActiveFrameInActiveDevicePosition(tempFeatureAssociatedInstrumentName);
                                        LogError.logger.Info($"Converted Nominal Point {curfeature.DisplayName} to this Frame: {matchedFrame.DisplayName}. Since {curfeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {lCenter.ToString()}");
                                    }
                                    lCenter.ConvertToFrameInverse(matchedFrame);
                                    lNormal = lNormal.ConvertToNormalToFrame(matchedFrame);
                                }
                                else
                                {
                                    AlignmentFrame matchedFrame = GetActiveFrameInActiveDevicePosition(tempFeatureAssociatedInstrumentName);
                                    lCenter.ConvertToFrameInverse(matchedFrame);
                                    lNormal = lNormal.ConvertToNormalToFrame(matchedFrame);
                                    LogError.logger.Info($"Converted Measured Point {curfeature.DisplayName} to this Frame: {matchedFrame.DisplayName} . New Center: {lCenter.ToString()}. Normals: {lNormal.ToString()}");
                                }
                                Point3D convertedNominal = new Point3D();
                                // The out values, not lCenter and lNormal, are what reach
                                // GenerateCirclePath.
                                MeasureProUtilities.InversePoint(lCenter, out convertedNominal, tempFeatureAssociatedInstrumentName);
                                MeasureProUtilities.InverseRotateNormals(lNormal, out Vector3D convertedNormal, tempFeatureAssociatedInstrumentName);

                                // Reset right before the request so that only this request's
                                // PathGenerated update can release the wait.
                                taskUpdateResetEvent.Reset();
                                // A return value of 0 is treated as accepted and starts the wait
                                // below; any other value skips the wait.
                                errorCodePathGen = ladarHandle.GenerateCirclePath((float)convertedNominal.X, (float)convertedNominal.Y,
                                                    (float)convertedNominal.Z, (float)curfeature.GetRadius(),
                                                    (float)convertedNormal.x, (float)convertedNormal.y, (float)convertedNormal.z, savePath);
                            }
                            else if (curfeature.FeatureDetails.Featuretype == FeatureType.Sphere)
                            {
                                taskUpdateResetEvent.Reset();
                                // Sphere, cylinder, cone and slot features are passed to the
                                // handle as typed objects; no frame conversion is done here for
                                // them.
                                errorCodePathGen = ladarHandle.GenerateSpherePath(curfeature as Sphere, savePath);
                            }
                            else if (curfeature.FeatureDetails.Featuretype == FeatureType.Cylinder)
                            {
                                taskUpdateResetEvent.Reset();
                                CylinderFeature cylindercurfeature = (CylinderFeature)curfeature;
                                errorCodePathGen = ladarHandle.GenerateCylinderPath(cylindercurfeature, savePath);
                            }
                            else if (curfeature.FeatureDetails.Featuretype == FeatureType.Cone)
                            {
                                taskUpdateResetEvent.Reset();
                                ConeFeature conecurfeature = (ConeFeature)curfeature;
                                errorCodePathGen = ladarHandle.GenerateConePath(conecurfeature, savePath);
                            }
                            else if (curfeature.FeatureDetails.Featuretype == FeatureType.Slot)
                            {
                                taskUpdateResetEvent.Reset();
                                SlotFeature slotcurfeature = (SlotFeature)curfeature;
                                errorCodePathGen = ladarHandle.GenerateSlotPath(slotcurfeature, savePath);
                            }
                            else if (curfeature.FeatureDetails.Featuretype == FeatureType.Rectangle)
                            {
                                taskUpdateResetEvent.Reset();
                                PolygonFeature plcurfeature = (PolygonFeature)curfeature;

                                // Rectangle: only the center is converted, with the same frame
                                // choice as the circle. No InversePoint step is applied before
                                // GenerateRectanglePath, which also takes the feature's Length and
                                // Width.
                                Point3D rectCenter = plcurfeature.GetCenter();
                                if (plcurfeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && plcurfeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    AlignmentFrame matchedFrame = GetDevicePositionAlignmentFrame(plcurfeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                    if (matchedFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point {plcurfeature.DisplayName} to this Frame: {matchedFrame.DisplayName}. New Center: {rectCenter.ToString()}");
                                    }
                                    else
                                    {
                                        matchedFrame = GetActiveFrameInActiveDevicePosition(tempFeatureAssociatedInstrumentName);
                                        LogError.logger.Info($"Converted Nominal Point {plcurfeature.DisplayName} to this Frame: {matchedFrame.DisplayName}. Since {plcurfeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {rectCenter.ToString()}");
                                    }
                                    rectCenter.ConvertToFrameInverse(matchedFrame);
                                }
                                else
                                {
                                    AlignmentFrame matchedFrame = GetActiveFrameInActiveDevicePosition(tempFeatureAssociatedInstrumentName);
                                    rectCenter.ConvertToFrameInverse(matchedFrame);
                                    LogError.logger.Info($"Converted Measured Point {plcurfeature.DisplayName} to this Frame: {matchedFrame.DisplayName} . New Center: {rectCenter.ToString()}");
                                }
                                errorCodePathGen = ladarHandle.GenerateRectanglePath(rectCenter, plcurfeature.Length, plcurfeature.Width, savePath);
                            }
                            else if (curfeature.FeatureDetails.Featuretype == FeatureType.Plane)
                            {
                                taskUpdateResetEvent.Reset();
                                // Plane paths are built by GeneratePlanePath, the only call here
                                // that receives contourPath. Its result is cast to int so the same
                                // zero check applies.
                                errorCodePathGen = (int)GeneratePlanePath(featureName, tempFeatureAssociatedInstrumentName, savePath, contourPath);
                            }

                            // Each try waits up to 3 s. Trace: the counter goes from 0 to 60 over
                            // 60 failed waits, then a 61st wait fails and the 60 < 60 test ends
                            // the loop, so the longest wait is about 61 x 3 = 183 s plus the short
                            // sleeps. An update arriving within the first 60 waits ends the loop
                            // with the count below 60 and no timeout message.
                            if (errorCodePathGen == 0)
                            {
                                timeOutCountForPathGeneration++;
                                int maxTimeOutForPathGeneration = 60;
                                int waitCountForPathGeneration = 0;
                                while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && (waitCountForPathGeneration < maxTimeOutForPathGeneration))
                                {
                                    ++waitCountForPathGeneration;
                                    System.Threading.Thread.Sleep(10);
                                }
                                if (waitCountForPathGeneration >= maxTimeOutForPathGeneration)
                                {
                                    // A timeout is only logged; the feature still goes on to the
                                    // scan step.
                                    LogError.logger.Info("Generating path for feature: " + featureName + $" Timedout. {(timeOutCountForPathGeneration * 3)} s");
                                }
                            }
                        }

                        // Point features live in a separate container. They reuse the same
                        // instrument, settings and wait logic, with a square path drawn around the
                        // point.
                        if (PointFeatureContainer.IsDataPresent(featureName))
                        {

                            APIFeatureBase curfeature = PointFeatureContainer.GetData(featureName);

                            if (string.IsNullOrEmpty(tempFeatureAssociatedInstrumentName) && !IsThisInstrumentAdded(tempFeatureAssociatedInstrumentName))
                            {
                                tempFeatureAssociatedInstrumentName = curfeature.InstrumentName;
                            }

                            // A mismatch between the chosen instrument and the feature's own
                            // instrument is only logged; the chosen instrument is still used.
                            if (tempFeatureAssociatedInstrumentName != curfeature.InstrumentName)
                            {
                                LogError.logger.Warn($"Input Provided Innstrument Name: {featureAssociatedInstrumentName}. And Feature Created Instrument Name: {curfeature.InstrumentName} Are Diff. Not Cry");
                            }
                            // Unlike the feature block, the working name is not replaced with the
                            // handle's DisplayName here.
                            LADARHandle ladarHandle = GetLADARFromName(tempFeatureAssociatedInstrumentName);
                            if (ladarHandle == null)
                            {
                                LogError.logger.Warn($"{tempFeatureAssociatedInstrumentName}: {MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}");
                                continue;
                            }
                            if (!ladarHandle.IsDeviceConnected)
                            {
                                LogError.logger.Warn($"{tempFeatureAssociatedInstrumentName}: Not Connected.");
                                continue;
                            }
                            // Same settings handling as the feature block. A choice made in either
                            // block's dialog carries over to the other, since both write the same
                            // variable.
                            if (ladarPathGenerationSettings != null)
                            {
                                ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings = ladarPathGenerationSettings;
                            }
                            else
                            {
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    LaserRadarPathGenerationSettings win = new LaserRadarPathGenerationSettings(ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings, LRPathType.LRPathType_Circle);
                                    if (win.ShowDialog().Value)
                                    {
                                        ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(win.ResolutionTextBox, win.AreaAroundTextBox, win.IsVerticalScanning);
                                    }
                                    else
                                    {
                                        LogError.logger.Info("LaserRadarPathGenerationSettings was cancelled. taking the default values");
                                        MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                                        pathSettingsCancelled = true;
                                        return;
                                    }
                                    ladarPathGenerationSettings = ladarHandle.LADARViewModel.LADARSettings.LADARPathGenerationSettings;
                                });
                            }
                            if (pathSettingsCancelled)
                            {
                                break;
                            }

                            int errorCodePathGen = -1;

                            // Only the Point type gets a path. Any other type in this container
                            // leaves the code at -1 and goes straight to the scan.
                            if (curfeature.FeatureDetails.Featuretype == FeatureType.Point)
                            {
                                taskUpdateResetEvent.Reset();
                                PointFeature pointcurfeature = (PointFeature)curfeature;
                                Point3D plCenter = pointcurfeature.GetCenter();
                                if (pointcurfeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal && pointcurfeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    AlignmentFrame matchedFrame = GetDevicePositionAlignmentFrame(pointcurfeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                                    if (matchedFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point {pointcurfeature.DisplayName} to this Frame: {matchedFrame.DisplayName}. New Center: {plCenter.ToString()}");
                                    }
                                    else
                                    {
                                        matchedFrame = GetActiveFrameInActiveDevicePosition(tempFeatureAssociatedInstrumentName);
                                        LogError.logger.Info($"Converted Nominal Point {pointcurfeature.DisplayName} to this Frame: {matchedFrame.DisplayName}. Since {pointcurfeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. New Center: {plCenter.ToString()}");
                                    }
                                    plCenter.ConvertToFrameInverse(matchedFrame);
                                }
                                else
                                {
                                    AlignmentFrame matchedFrame = GetActiveFrameInActiveDevicePosition(tempFeatureAssociatedInstrumentName);
                                    plCenter.ConvertToFrameInverse(matchedFrame);
                                    LogError.logger.Info($"Converted Measured Point {pointcurfeature.DisplayName} to this Frame: {matchedFrame.DisplayName} . New Center: {plCenter.ToString()}");
                                }

                                Point3D converted = new Point3D();
                                // The inverse uses ladarHandle.DisplayName rather than the working
                                // name used for the frame lookup.
                                MeasureProUtilities.InversePoint(plCenter, out converted, ladarHandle.DisplayName);

                                // The point becomes a square because AreaAoundTheFeature is used
                                // for both length and width; for example, a value of 10 gives a 10
                                // by 10 rectangle centred on the converted point. The settings are
                                // already set at this point, either by the caller or by the dialog
                                // callback.
                                errorCodePathGen = ladarHandle.GenerateRectanglePath(converted, ladarPathGenerationSettings.AreaAoundTheFeature, ladarPathGenerationSettings.AreaAoundTheFeature, savePath);
                            }

                            // Same bounded wait as for features: at most 61 waits of 3 s each.
                            if (errorCodePathGen == 0)
                            {
                                timeOutCountForPathGeneration++;
                                int maxTimeOutForPathGeneration = 60;
                                int waitCountForPathGeneration = 0;
                                while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && (waitCountForPathGeneration < maxTimeOutForPathGeneration))
                                {
                                    ++waitCountForPathGeneration;
                                    System.Threading.Thread.Sleep(10);
                                }
                                if (waitCountForPathGeneration >= maxTimeOutForPathGeneration)
                                {
                                    LogError.logger.Info("Generating path for feature: " + featureName + $" Timedout. {(timeOutCountForPathGeneration * 3)} s");
                                }
                            }
                        }

                        // Scan step, run for each name that reached here, including a name found
                        // in neither container, on the working instrument name. The event is reset
                        // first so that the scan wait needs a fresh PathScanCompleted update.
                        taskUpdateResetEvent.Reset();
                        System.Threading.Thread.Sleep(100);
                        // Only a started task is waited on. Any other result moves straight to the
                        // next name, with no log here.
                        if (StartScan(string.Empty, tempFeatureAssociatedInstrumentName) == MPError.ErrorCode.MP_TASK_STARTED)
                        {
                            timeOutCountForPathGeneration++;
                            int waitCountForScan = 0;
                            // Bounded by Constants.GeneratePathAndScanTimeoutForScanFinish waits
                            // of 3 s each, checked in the same order as the path waits.
                            while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && (waitCountForScan < Constants.GeneratePathAndScanTimeoutForScanFinish))
                            {
                                ++waitCountForScan;
                                System.Threading.Thread.Sleep(10);
                            }
                            if (waitCountForScan >= Constants.GeneratePathAndScanTimeoutForScanFinish)
                            {
                                LogError.logger.Info("scanning generated path Timedout. " + $"{(timeOutCountForPathGeneration * 3)} s");
                            }
                        }
                    }
                }
                catch (Exception ex)
                {
                    // Any failure while processing features stops the remaining features. It is
                    // logged, and the command is reported as failed below.
                    LogError.logger.Error($"Exception Message: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    featureProcessingFailed = true;
                }

                // Unsubscribed before reporting, so this run's handler stops receiving updates
                // from later commands.
                LADARHandle.LadarTaskUpdateEvent -= ladarTaskUpdateHandler;

                // On cancel, the main command was already reported from the dialog callback, so it
                // is not reported again here. The menu command is reported in every case and fails
                // on cancel or exception.
                if (!pathSettingsCancelled)
                {
                    MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", !featureProcessingFailed);
                }
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", !pathSettingsCancelled && !featureProcessingFailed);
            }
            catch (Exception ex)
            {
                // Catches failures outside the inner try, such as during the early logging or the
                // subscription, and reports both commands as failed.
                LogError.logger.Info("Exception Input Details: Names: " + featureNames.ToString2<string>(","));
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", false);
            }
        }

        /// <summary>
        /// Entry point. By default the generated path is saved and no contour path is requested; in
        /// this code contourPath only reaches plane features.
        /// </summary>
        public void GenerateScanPathFromFeatureAndScan(string featureName, LADARPathGenerationSettings ladarPathGenerationSettings, string featureAssociatedInstrumentName, bool savePath = true, bool contourPath = false)
        {
            try
            {

                // In simulation mode no device is used. Offline paths are produced synchronously
                // and the command is reported successful right away, without a scan.
                if (MainWindowM.SimulationModeON)
                {
                    GenerateOfflinePathForFeatures(new List<string>(1) { featureName });
                    MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", true);
                    return;
                }

                // Otherwise the work runs on a new thread and this method returns at once, leaving
                // the worker to report the command result.
                System.Threading.Thread curthread = new System.Threading.Thread(() =>
                {
                    GenerateScanPathFromFeatureAndScanTh(featureName, ladarPathGenerationSettings, featureAssociatedInstrumentName, savePath, contourPath);
                });
                curthread.Start();
            }
            catch (Exception e)
            {
                // This catch only covers creating and starting the thread. Exceptions inside the
                // worker are handled by the worker's own catch blocks.
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
            }
        }
    }
}
