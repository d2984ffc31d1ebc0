/*
 * Generates laser radar scan paths for a list of named features and waits for the instrument to
 * report each path. GenerateScanPathFromFeatureAndScan returns at once after starting a background
 * thread, which runs an offline generator in simulation mode and
 * GenerateScanPathFromFeatureAndScanTh otherwise. GenerateScanPathFromFeature does the blocking
 * work. It looks each name up in FeatureContainer and PointFeatureContainer, resolves and checks
 * the instrument, settles the path-generation settings, and moves the feature geometry into the
 * instrument's frame where needed. It then calls the matching Generate...Path method. A handler on
 * the static LADARHandle.LadarTaskUpdateEvent signals a ManualResetEvent when a PathGenerated
 * update arrives, and the loop resets that event before each generation call and waits on it
 * afterwards, so features are handled one after another. Completion is reported through
 * MeasureProCommandManager.CommandFinished as well as through the returned error code.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Shapes;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Dialogues;
using MeasurePro.Properties;
using MeasurePro.ViewModels;
using MeasurePro.CommandManager;

namespace MeasurePro.Models
{
    ///<summary>
    ///The Tree Model.
    ///<para>Handles the datastructures for the project tree</para>
    ///</summary>
    public partial class TreeModel
    {

        /// <summary>
        /// Blocks the calling thread until every name has been tried. A null
        /// ladarPathGenerationSettings means the settings come from a dialog. An empty
        /// featureAssociatedInstrumentName means each feature's own instrument is used. savePath is
        /// passed to every generation call, while contourPath is used only for planes. A skipped or
        /// timed-out feature does not change the result; an exception inside the loop, a cancelled
        /// dialog or a null FeatureContainer gives MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode GenerateScanPathFromFeature(List<string> featureNames, API.Globals.LADARPathGenerationSettings ladarPathGenerationSettings, string featureAssociatedInstrumentName, bool savePath, bool contourPath)
        {
            // The outer try catches exceptions raised outside the per-feature loop, such as in the
            // input logging, the subscription or the final reporting.
            try
            {
                // Only FeatureContainer is checked before work starts. Because this return comes
                // before the update handler is subscribed, nothing has to be removed, and only the
                // "LD Generate Path and Scan" command is marked finished.
                if (FeatureContainer == null)
                {
                    LogError.logger.Warn("No Features available");
                    MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                // Logs the requested names joined with commas, so a run can be traced against its
                // input.
                LogError.logger.Info($"Input Details: Names: {featureNames.ToString2(",")}");

                // Receives the data carried by each PathGenerated update, appended by the handler
                // below in the order the updates arrive.
                List<string> GeneratedPaths = new List<string>();

                // Starts unsignalled. The handler sets it and the loop waits on it, so the calling
                // thread stays blocked until the instrument reports each generated path or the
                // wait runs out.
                System.Threading.ManualResetEvent taskUpdateResetEvent = new System.Threading.ManualResetEvent(false);
                taskUpdateResetEvent.Reset();
                // Runs on whatever thread raises the event. Every update other than PathGenerated
                // is ignored, so only a finished path releases the wait.
                LDTaskUpdateDelegate OnLDTaskUpdate = (sender, e) =>
                {
                    if (e.LDUpdateEvent == API.Globals.LDUpdateEvent.PathGenerated)
                    {
                        // DataAssociated is cast to string, so a PathGenerated update must carry a
                        // string or the cast throws inside the handler.
                        GeneratedPaths.Add((string)e.DataAssociated);
                        LogError.logger.Info("Path Generated");
                        taskUpdateResetEvent.Set();
                    }
                };
                // The event is reached through the type name, so it is static and shared by all
                // instruments. The handler is removed again before the returns below and after the
                // loop.
                LADARHandle.LadarTaskUpdateEvent += OnLDTaskUpdate;

                // Counts the features whose generation call returned 0 and was then waited on. It
                // is used only in the timeout log message.
                int c = 0;
                // Set only when an exception escapes the loop. It decides the reported result and
                // the returned code.
                bool featureProcessingFailed = false;
                try
                {
                    // Names are handled in list order, one at a time. A name present in both
                    // containers is processed by both blocks, because the point-feature check
                    // below is not an else.
                    foreach (var featureName in featureNames)
                    {
                        if(FeatureContainer.IsDataPresent(featureName))
                        {
                            var Feature = FeatureContainer.GetData(featureName);

                            // The explicit input name takes priority. When it is null or empty,
                            // the feature's InstrumentName is used. For example, input "" with a
                            // feature made on "LR1" resolves to "LR1". If both are empty, the
                            // empty name goes to the lookup.
                            string _featureAssociatedInstrumentName = featureAssociatedInstrumentName;
                            if (string.IsNullOrEmpty(_featureAssociatedInstrumentName))
                            {
                                if(!string.IsNullOrEmpty(Feature.InstrumentName))
                                {
                                    _featureAssociatedInstrumentName = Feature.InstrumentName;
                                }
                            }

                            // A missing or disconnected instrument skips only this feature, with a
                            // warning. The loop continues, and the skip does not make the run
                            // fail.
                            var Instrument = GetLADARFromName(_featureAssociatedInstrumentName);
                            if (Instrument == null)
                            {
                                LogError.logger.Warn($"{_featureAssociatedInstrumentName}: {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}");
                                continue;
                            }

                            if (!Instrument.IsDeviceConnected)
                            {
                                LogError.logger.Warn($"{_featureAssociatedInstrumentName}: Not Connected.");
                                continue;
                            }

                            //If Input is not set, Then take the values from the Instrument or opeing the dialogue
                            if (ladarPathGenerationSettings != null)
                            {
                                // The same settings object is assigned to every instrument used in
                                // this run, so all features share one resolution and area setting.
                                Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings = ladarPathGenerationSettings;
                            }
                            else
                            {
                                // The dialog is shown on the UI thread, prefilled with the
                                // instrument's current settings and the circle path type. On OK,
                                // the instrument's settings are updated and stored into
                                // ladarPathGenerationSettings. Later features then take the
                                // non-null branch above, so the dialog appears at most once per
                                // call. On cancel, the lambda returns before that assignment and
                                // leaves the variable null.
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    LaserRadarPathGenerationSettings settings = new LaserRadarPathGenerationSettings(Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings, API.Globals.LRPathType.LRPathType_Circle);
                                    // ShowDialog returns a nullable bool, and true means the user
                                    // accepted the values.
                                    if ((bool)settings.ShowDialog())
                                    {
                                        Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(settings.ResolutionTextBox,
                                            settings.AreaAroundTextBox, settings.IsVerticalScanning);
                                    }
                                    else
                                    {
                                        // This marks only the "LD Generate Path and Scan" command
                                        // as failed; the method's own return follows from the null
                                        // check below.
                                        LogError.logger.Info($"LaserRadarPathGenerationSettings was cancelled. taking the default values");
                                        MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                                        return;
                                    }
                                    ladarPathGenerationSettings = Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings;
                                });
                                // The variable was null when this branch began and is assigned
                                // only on the OK path, so null here means the dialog was
                                // cancelled. Paths already generated for earlier names stay, and
                                // the remaining names are not processed.
                                if (ladarPathGenerationSettings == null)
                                {
                                    LADARHandle.LadarTaskUpdateEvent -= OnLDTaskUpdate;
                                    return MPError.ErrorCode.MP_TASK_FAILED;
                                }
                            }

                            LogError.logger.Info($"Generating Path for Feature Name: {Feature.DisplayName} That is FeatureType: {Feature.FeatureDetails.Featuretype.ToString()}");

                            // -1 means no generation call was made. A feature type not matched
                            // below keeps -1, so its wait is skipped and the loop moves on.
                            var ret = -1;
                            // A point feature is scanned with a circle path around its center,
                            // using the feature's radius and normal.
                            if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Point)
                            {
                                var point = new API.Globals.Point3D(Feature.GetCenter());
                                API.Globals.Vector3D normals = Feature.GetNormal().ToMathVector();

                                LogError.logger.Info($"Current Point " +
                                                    $"{Feature.DisplayName} " +
                                                    $"center: {point.ToString()}. " +
                                                    $"Normals: {normals.ToString()}");

                                // A nominal feature that was converted from measured uses the
                                // alignment frame recorded at that conversion. When that frame
                                // cannot be found by name, the active frame in the instrument's
                                // active device position is used instead.
                                if (Feature.FeatureDetails.FeatureNominalType == API.Globals.FeatureNominalType.Nominal
                                    && Feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    //If it was nominalized during the measurement. Later in DMS Choose to be measured instead.
                                    //To Invert the nominal points to the LD frame. Use the nominal frame that the has to be used to update.
                                    //If Modified nominal frame not available do action on already there active frame.

                                    var alignmentFrame = GetDevicePositionAlignmentFrame(Feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);

                                    if (alignmentFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{Feature.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"New Center: {point.ToString()}");
                                    }
                                    else
                                    {
                                        alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);

                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{Feature.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"Since {Feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. " +
                                                $"New Center: {point.ToString()}");
                                    }

                                    // The point is converted by a call whose result is not
                                    // assigned, while normals is reassigned from the vector the
                                    // conversion returns. Both end up in the selected frame before
                                    // the path is built.
                                    point.ConvertToFrameInverse(alignmentFrame);
                                    normals = normals.ConvertToNormalToFrame(alignmentFrame);
                                }
                                else
                                {
                                    // Measured features, and nominal features that were never
                                    // converted from measured, always use the instrument's active
                                    // frame.
                                    var alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);
                                    point.ConvertToFrameInverse(alignmentFrame);
                                    normals = normals.ConvertToNormalToFrame(alignmentFrame);

                                    LogError.logger.Info($"Converted Measured Point " +
                                                $"{Feature.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName} . " +
                                                $"New Center: {point.ToString()}. " +
                                                $"Normals: {normals.ToString()}");
                                }

                                //Created Point and then Inverted and then sent in the laser radar it measures wrong
                                //So we need to invert before sending to LD
                                API.Globals.Point3D pointIprobe;
                                // InversePoint is given the feature's own InstrumentName, not the
                                // resolved _featureAssociatedInstrumentName. Its output, not the
                                // frame-converted point, is what is sent to the instrument.
                                MeasurePro.Utilities.MeasureProUtilities.InversePoint(point, out pointIprobe, Feature.InstrumentName);
                                // Clearing the event right before the call means a signal left
                                // over from an earlier feature cannot end this feature's wait.
                                taskUpdateResetEvent.Reset();
                                // Coordinates, radius and normal are narrowed from their stored
                                // type to float for the instrument call.
                                ret = Instrument.GenerateCirclePath((float)pointIprobe.X, (float)pointIprobe.Y, (float)pointIprobe.Z,
                                    (float)Feature.GetRadius(),
                                    (float)normals.x, (float)normals.y, (float)normals.z,
                                    savePath);
                            }
                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Circle)
                            {
                                // Circles follow the same frame logic as points, but the converted
                                // center goes straight to GenerateCirclePath without InversePoint.
                                var point = new API.Globals.Point3D(Feature.GetCenter());
                                API.Globals.Vector3D normals = Feature.GetNormal().ToMathVector();

                                LogError.logger.Info($"Current Point " +
                                                    $"{Feature.DisplayName} " +
                                                    $"center: {point.ToString()}. " +
                                                    $"Normals: {normals.ToString()}");

                                if (Feature.FeatureDetails.FeatureNominalType == API.Globals.FeatureNominalType.Nominal
                                    && Feature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    var alignmentFrame = GetDevicePositionAlignmentFrame(Feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);

                                    if (alignmentFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{Feature.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"New Center: {point.ToString()}");
                                    }
                                    else
                                    {
                                        alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);

                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{Feature.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"Since {Feature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. " +
                                                $"New Center: {point.ToString()}");
                                    }

                                    point.ConvertToFrameInverse(alignmentFrame);
                                    normals = normals.ConvertToNormalToFrame(alignmentFrame);
                                }
                                else
                                {
                                    var alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);
                                    point.ConvertToFrameInverse(alignmentFrame);
                                    normals = normals.ConvertToNormalToFrame(alignmentFrame);

                                    LogError.logger.Info($"Converted Measured Point " +
                                                $"{Feature.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName} . " +
                                                $"New Center: {point.ToString()}. " +
                                                $"Normals: {normals.ToString()}");
                                }
                                taskUpdateResetEvent.Reset();
                                ret = Instrument.GenerateCirclePath((float)point.X, (float)point.Y, (float)point.Z,
                                    (float)Feature.GetRadius(),
                                    (float)normals.x, (float)normals.y, (float)normals.z,
                                    savePath);
                            }
                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Sphere)
                            {
                                // Spheres, cylinders, cones and slots are passed whole to the
                                // instrument with no frame conversion here. The `as` cast gives
                                // null for a non-Sphere, while the explicit casts below throw
                                // InvalidCastException, which the inner catch turns into a failed
                                // run.
                                taskUpdateResetEvent.Reset();
                                ret = Instrument.GenerateSpherePath(Feature as API.Globals.Sphere, savePath);
                            }
                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Cylinder)
                            {
                                taskUpdateResetEvent.Reset();
                                var cylinder = (API.Globals.CylinderFeature)Feature;
                                ret = Instrument.GenerateCylinderPath(cylinder, savePath);
                            }

                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Cone)
                            {
                                taskUpdateResetEvent.Reset();
                                var cone = (API.Globals.ConeFeature)Feature;
                                ret = Instrument.GenerateConePath(cone, savePath);
                            }
                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Slot)
                            {
                                taskUpdateResetEvent.Reset();
                                var slot = (API.Globals.SlotFeature)Feature;
                                ret = Instrument.GenerateSlotPath(slot, savePath);
                            }
                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Rectangle)
                            {
                                taskUpdateResetEvent.Reset();
                                // A rectangle's center goes through the same frame selection as a
                                // point, but no normal is converted. Length and Width set the path
                                // size.
                                var rectangle = (API.Globals.PolygonFeature)Feature;
                                var point = rectangle.GetCenter();

                                if (rectangle.FeatureDetails.FeatureNominalType == API.Globals.FeatureNominalType.Nominal
                                    && rectangle.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    //If it was nominalized during the measurement. Later in DMS Choose to be measured instead.
                                    //To Invert the nominal points to the LD frame. Use the nominal frame that the has to be used to update.
                                    //If Modified nominal frame not available do action on already there active frame.
                                    var alignmentFrame = GetDevicePositionAlignmentFrame(rectangle.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);

                                    if (alignmentFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{rectangle.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"New Center: {point.ToString()}");
                                    }
                                    else
                                    {
                                        alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);

                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{rectangle.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"Since {rectangle.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. " +
                                                $"New Center: {point.ToString()}");
                                    }

                                    point.ConvertToFrameInverse(alignmentFrame);
                                }
                                else
                                {
                                    var alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);
                                    point.ConvertToFrameInverse(alignmentFrame);

                                    LogError.logger.Info($"Converted Measured Point " +
                                                $"{rectangle.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName} . " +
                                                $"New Center: {point.ToString()}");
                                }
                                ret = Instrument.GenerateRectanglePath(point, rectangle.Length, rectangle.Width, savePath);
                            }
                            else if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Plane)
                            {
                                taskUpdateResetEvent.Reset();
                                // Planes are handed to GeneratePlanePath with the resolved
                                // instrument name and contourPath. Its error code is cast to int,
                                // so the wait below starts only when that code's numeric value is
                                // 0.
                                ret = (int)GeneratePlanePath(featureName, _featureAssociatedInstrumentName, savePath, contourPath);
                            }


                            // Only a call that returned 0 is counted and waited on. Any other
                            // value moves straight to the next name without a wait.
                            if(ret == 0)
                            { 
                                c++;
                                var k2 = 0;
                                // Each pass blocks for up to 3 s. WaitOne is evaluated before the
                                // k2 check, so after 60 timed-out passes one more 3 s wait
                                // happens. That gives up to 61 waits, about 183 s, plus 60 sleeps
                                // of 10 ms. A signal ends the loop at once.
                                while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && k2 < 60)//About 3 mins within which if process have not finished. Exit
                                {
                                    k2++;
                                    System.Threading.Thread.Sleep(10);
                                }

                                // After a timeout the run goes on to the next name and is not
                                // marked failed. The seconds shown are c*3, so the third waited
                                // feature logs "9 s".
                                if (k2 >= 60)
                                {
                                    LogError.logger.Info($"Generating path for feature: {featureName} Timedout. {c*3} s");
                                }
                            }
                            
                        }
                        // Features from PointFeatureContainer are scanned with a square rectangle
                        // path sized by the settings' area around the feature.
                        if(PointFeatureContainer.IsDataPresent(featureName))
                        {
                            var Feature = PointFeatureContainer.GetData(featureName);
                          
                            // Resolution differs from the block above. When the input is empty,
                            // IsThisInstrumentAdded is asked about that empty name, and only if it
                            // reports not added is the feature's InstrumentName used.
                            string _featureAssociatedInstrumentName = featureAssociatedInstrumentName;
                            if(string.IsNullOrEmpty(_featureAssociatedInstrumentName))
                            {
                                if(!IsThisInstrumentAdded(_featureAssociatedInstrumentName))
                                {
                                    _featureAssociatedInstrumentName = Feature.InstrumentName; 
                                }
                            }
                            // A mismatch between the given and the creating instrument only logs a
                            // warning, and the feature is still processed.
                            if(_featureAssociatedInstrumentName != Feature.InstrumentName)
                            {
                                LogError.logger.Warn($"Input Provided Innstrument Name: {featureAssociatedInstrumentName}. And Feature Created Instrument Name: {Feature.InstrumentName} Are Diff. Not Cry");
                            }
                            // GetInstrument is cast with `as`, so an instrument that is not a
                            // LADARHandle yields null and the feature is skipped like a missing
                            // one.
                            var Instrument = GetInstrument(_featureAssociatedInstrumentName) as LADARHandle;
                            if(Instrument == null)
                            {
                                LogError.logger.Warn($"{_featureAssociatedInstrumentName}: {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}");
                                continue;
                            }
                            if (!Instrument.IsDeviceConnected)
                            {
                                LogError.logger.Warn($"{_featureAssociatedInstrumentName}: Not Connected.");
                                continue;
                            }

                            //If Input is not set, Then take the values from the Instrument or opeing the dialogue
                            if (ladarPathGenerationSettings != null)
                            {
                                Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings = ladarPathGenerationSettings;
                            }
                            else
                            {
                                // This is the same dialog flow as above. If an earlier feature
                                // already settled the settings, this branch is not reached.
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    LaserRadarPathGenerationSettings settings = new LaserRadarPathGenerationSettings(Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings, API.Globals.LRPathType.LRPathType_Circle);
                                    if ((bool)settings.ShowDialog())
                                    {
                                        Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings.Update(settings.ResolutionTextBox,
                                            settings.AreaAroundTextBox, settings.IsVerticalScanning);
                                    }
                                    else
                                    {
                                        LogError.logger.Info($"LaserRadarPathGenerationSettings was cancelled. taking the default values");
                                        MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                                        return;
                                    }
                                    ladarPathGenerationSettings = Instrument.LADARViewModel.LADARSettings.LADARPathGenerationSettings;
                                });
                                if (ladarPathGenerationSettings == null)
                                {
                                    LADARHandle.LadarTaskUpdateEvent -= OnLDTaskUpdate;
                                    return MPError.ErrorCode.MP_TASK_FAILED;
                                }
                            }

                            // Only Point features are handled here. Any other type keeps -1 and is
                            // skipped without a wait.
                            var ret = -1;
                            if (Feature.FeatureDetails.Featuretype == API.Globals.FeatureType.Point)
                            {
                                taskUpdateResetEvent.Reset();
                                var point = (API.Globals.PointFeature)Feature;
                                // The center is converted in place through the same frame
                                // selection used for nominal-from-measured and measured features
                                // above.
                                var pointToENU = point.GetCenter();
                                if (point.FeatureDetails.FeatureNominalType == API.Globals.FeatureNominalType.Nominal
                                    && point.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                                {
                                    //If it was nominalized during the measurement. Later in DMS Choose to be measured instead.
                                    //To Invert the nominal points to the LD frame. Use the nominal frame that the has to be used to update.
                                    //If Modified nominal frame not available do action on already there active frame.

                                    var alignmentFrame = GetDevicePositionAlignmentFrame(point.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);

                                    if (alignmentFrame != null)
                                    {
                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{point.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"New Center: {pointToENU.ToString()}");
                                    }
                                    else
                                    {
                                        alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);

                                        LogError.logger.Info($"Converted Nominal Point " +
                                                $"{point.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName}. " +
                                                $"Since {point.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal} was null. " +
                                                $"New Center: {pointToENU.ToString()}");
                                    }

                                    pointToENU.ConvertToFrameInverse(alignmentFrame);
                                }
                                else
                                {
                                    var alignmentFrame = GetActiveFrameInActiveDevicePosition(_featureAssociatedInstrumentName);
                                    pointToENU.ConvertToFrameInverse(alignmentFrame);

                                    LogError.logger.Info($"Converted Measured Point " +
                                                $"{point.DisplayName}" +
                                                $" to this Frame: {alignmentFrame.DisplayName} . " +
                                                $"New Center: {pointToENU.ToString()}");
                                }
                                // AreaAoundTheFeature is used for both length and width, giving a
                                // square. The settings are non-null here because the branch above
                                // either had them or already returned.
                                ret = Instrument.GenerateRectanglePath(pointToENU, ladarPathGenerationSettings.AreaAoundTheFeature,ladarPathGenerationSettings.AreaAoundTheFeature, savePath);
                            }
                            if (ret == 0)
                            {
                                c++;
                                var k2 = 0;
                                // This is the same bounded wait as above: up to 61 waits of 3 s
                                // before the timeout is logged.
                                while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(3)) && k2 < 60)//About 3 mins within which if process have not finished. Exit
                                {
                                    k2++;
                                    System.Threading.Thread.Sleep(10);
                                }
                                if (k2 >= 60)
                                {
                                    LogError.logger.Info($"Generating path for feature: {featureName} Timedout. {c*3} s");
                                }
                            }
                        }
                        // Clears any signal before the next name, including a late PathGenerated
                        // update from a feature whose wait timed out.
                        taskUpdateResetEvent.Reset();
                    }
                }
                catch (System.Exception ex)
                {
                    // Any exception ends the whole loop, so the remaining names are not processed,
                    // and the run is reported as failed.
                    LogError.logger.Error($"Exception Message: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                    featureProcessingFailed = true;
                }
                // The shared static handler is removed before completion is reported, so later
                // runs do not also signal this run's event.
                LADARHandle.LadarTaskUpdateEvent -= OnLDTaskUpdate;
                // Both command names are reported finished, so whichever command started this run
                // sees it complete. Success is reported even if individual features were skipped
                // or timed out, but not when a feature threw and ended the loop.
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", !featureProcessingFailed);
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", !featureProcessingFailed);
                // The returned code follows the same flag that was reported to the command
                // manager.
                return featureProcessingFailed ? MPError.ErrorCode.MP_TASK_FAILED : MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (System.Exception ex)
            {
                // Reached only for exceptions outside the inner loop's try. Both command names are
                // marked failed, and the method falls through to return MP_TASK_FAILED.
                LogError.logger.Info($"Exception Input Details: Names: {featureNames.ToString2(",")}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", false);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }


        /// <summary>
        /// Non-blocking entry point with savePath defaulting to true and contourPath to false. It
        /// returns MP_TASK_STARTED once a worker thread has started; the outcome of the work is not
        /// returned here.
        /// </summary>
        public MPError.ErrorCode GenerateScanPathFromFeatureAndScan(List<string> featureNames, API.Globals.LADARPathGenerationSettings ladarPathGenerationSettings, string featureAssociatedInstrumentName, bool savePath=true, bool contourPath=false)
        {
            // This stays MP_TASK_FAILED only if creating or starting a thread throws.
            MPError.ErrorCode RetVal = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // In simulation mode, only the feature names reach the offline generator. The
                // settings, instrument name, savePath and contourPath are not passed on.
                if(MainWindowM.SimulationModeON)
                {
                    System.Threading.Thread ExecuteScanningThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                    {
                        GenerateOfflinePathForFeatures(featureNames);
                    }));
                    ExecuteScanningThread.Start();

                    RetVal = MPError.ErrorCode.MP_TASK_STARTED;
                    return RetVal;
                }
                // The worker thread is neither kept nor joined, so its result and any failure
                // inside it are not seen by this method.
                System.Threading.Thread generateScanPathFromFeatureThread = new System.Threading.Thread(new System.Threading.ThreadStart(() =>
                {
                    GenerateScanPathFromFeatureAndScanTh(featureNames, ladarPathGenerationSettings, featureAssociatedInstrumentName, savePath, contourPath);
                }));
                generateScanPathFromFeatureThread.Start();

                RetVal = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (System.Exception ex)
            {
                // This catch covers only creating and starting the thread. Both command names are
                // marked failed so a waiting command sees the run end.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan", false);
                MeasureProCommandManager.CommandFinished("LD Generate Path and Scan Menu", false);
            }
            return RetVal;
        }
    }
}
