/*
 * Starts laser radar tool ball scans and batches of single point measurements for point features
 * held in the tree model, and closes each run by reporting it to the command manager. Each path
 * looks up a point by its internal name and wraps its center in a new Point3D. It takes that point
 * back out of the alignment frame it is held in and, where InversePoint is called, expresses it in
 * the instrument's own coordinates before handing it to the instrument. The multi-point methods
 * group the converted points by instrument and start one task per instrument. The tool ball run
 * blocks until those tasks end. The batch measurement instead leaves a background waiter that
 * counts the LADAR's GetPoint reports, pairs measured with requested points and reports the
 * command finished. Codes such as MP_TASK_STARTED and MP_TASK_SUCCESS from the entry points mean
 * work was dispatched; the final result travels through CommandFinished.
 */
using MeasurePro.CommandManager;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Collections.Generic;
using System;
using System.Reflection;
using API.Globals;
using System.Linq;
using ScottPlot.Plottables;
using System.Windows.Input;
using HPS;
using System.Net.Mime;
using System.Diagnostics;
using Cursors = System.Windows.Input.Cursors;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Threading;
using MeasurePro.Views;
using System.Windows;
using System.Data;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        /// <summary>
        /// Starts a tool ball scan at one point with the LADAR named on that point. It returns
        /// MP_TASK_STARTED only when StartToolBallScan accepted the scan and does not wait for the
        /// scan to end. The missing-input, missing-instrument and refused-scan paths each report
        /// "LD Tool Ball Scan" finished with false themselves.
        /// </summary>
        public MPError.ErrorCode StartLaserRadarToolBallScan(string internal_name, bool AutoChooseLADARSystem = true)
        {
            // ret records whether the instrument accepted the scan; it decides the returned code
            // and is also the flag passed to CommandFinished in the catch.
            bool ret = false;
            try
            {

                // A missing container and an unknown name both end here, before GetData's result
                // is cast and used.
                if (PointFeatureContainer == null || !this.PointFeatureContainer.IsDataPresent(internal_name))
                {
                    LogError.logger.Warn("No Points available or " + internal_name + " not found.");
                    MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", false);
                    return MPError.ErrorCode.MP_PROJECT_INPUT_NOT_EXIST;
                }

                PointFeature currentPoint = (this.PointFeatureContainer.GetData(internal_name) as PointFeature);

                // Only points measured with a LADAR are scanned; for any other device the block is
                // skipped, ret stays false and the method returns MP_TASK_FAILED.
                if (currentPoint.DeviceUsed == InstrumentType.LADAR)
                {
                    // The instrument is looked up by the name stored on the point, not taken from
                    // whichever LADAR is active.
                    LADARHandle ladarHandle = GetInstrument(currentPoint.InstrumentName) as LADARHandle;
                    if (ladarHandle == null)
                    {
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartLaserRadarToolBallScan", true);
                        MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    }

                    Point3D pointNominalinMeasuredFrame = new Point3D(currentPoint.Center);
                    LogError.logger.Info("Current Point " + currentPoint.DisplayName + " center: " + pointNominalinMeasuredFrame.ToString());

                    // A nominal point that was updated from a measured one is taken back through
                    // the alignment frame recorded at that update. If no frame by that name is
                    // found, the active frame in the active device position for the point's
                    // instrument is used instead.
                    if (currentPoint.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                        currentPoint.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                    {
                        AlignmentFrame alignmentFramewhenUpdated = GetDevicePositionAlignmentFrame(currentPoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                        if (alignmentFramewhenUpdated != null)
                        {
                            LogError.logger.Info("Converted Nominal Point " + currentPoint.DisplayName + " to this Frame: " + alignmentFramewhenUpdated.DisplayName + ". New Center: " + pointNominalinMeasuredFrame.ToString());
                        }
                        else
                        {
                            alignmentFramewhenUpdated = GetActiveFrameInActiveDevicePosition(currentPoint.InstrumentName);
                            LogError.logger.Info("Converted Nominal Point " + currentPoint.DisplayName + " to this Frame: " + alignmentFramewhenUpdated.DisplayName + ". Since " + currentPoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + pointNominalinMeasuredFrame.ToString());
                        }

                        // ConvertToFrameInverse is called for its effect on
                        // pointNominalinMeasuredFrame; its result is not assigned, and the
                        // converted point is what InversePoint receives below.
                        pointNominalinMeasuredFrame.ConvertToFrameInverse(alignmentFramewhenUpdated);
                    }
                    else
                    {
                        // Measured points, and nominal points that never came from a measurement,
                        // use the active frame of the point's own device position.
                        AlignmentFrame actualFrame = GetActiveFrameInDevicePosition(currentPoint.DevicePositionName);
                        pointNominalinMeasuredFrame.ConvertToFrameInverse(actualFrame);
                        LogError.logger.Info("Converted Measured Point " + currentPoint.DisplayName + " to this Frame: " + actualFrame.DisplayName + " . New Center: " + pointNominalinMeasuredFrame.ToString());
                    }

                    API.Globals.Point3D p3dFinal;
                    // InversePoint fills p3dFinal from the frame-converted point for the named
                    // instrument; p3dFinal is the target given to StartToolBallScan.
                    MeasureProUtilities.InversePoint(pointNominalinMeasuredFrame, out p3dFinal, currentPoint.InstrumentName);

                    LogError.logger.Info("Point Centre : " + currentPoint.Center.ToString() + ", In Alignment Frame: " + currentPoint.AlignmentFrameName + ". Converted Point To LD: " + p3dFinal.ToString());
                    // The scan also receives the origin of the active frame in the active device
                    // position. A false return means the scan did not start, and that is reported
                    // at once below.
                    ret = ladarHandle.StartToolBallScan(p3dFinal, internal_name, GetActiveFrameInActiveDevicePosition().Origin);
                    if (ret == false)
                    {
                        MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", false);
                    }

                }
               
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: Name: " + internal_name);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Here ret is false unless the exception was thrown after StartToolBallScan had
                // returned true.
                MeasureProCommandManager.CommandFinished("LD Tool Ball Scan", ret);
            }

            if (ret == false)
            {
                return MPError.ErrorCode.MP_TASK_FAILED;
            }
            return MPError.ErrorCode.MP_TASK_STARTED;

        }

        /// <summary>
        /// Resolves the -1 defaults from the active LADAR and runs StartAllLaserRadarToolBallScan
        /// on a new thread. It returns MP_TASK_SUCCESS as soon as that thread is started. The Task
        /// the worker returns is not kept, so its outcome reaches callers only through the "LD Tool
        /// Ball Scan All" command report.
        /// </summary>
        public MPError.ErrorCode StartAllLaserRadarToolBallScanTh(List<string> internal_name, double radius, double resolution, bool sequentialorparallel)
        {
            const MPError.ErrorCode Failled_operation = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                LADARHandle ladarInstrument = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                if (ladarInstrument == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartAllLaserRadarToolBallScanTh", true);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // -1 is the sentinel for the instrument default. For example, a radius of -1
                // becomes ScanParamsToolBall.radius of the active LADAR, while any other value, 0
                // included, passes through unchanged.
                if (radius == -1)
                {
                    radius = ladarInstrument.ScanParamsToolBall.radius;
                }

                if (resolution == -1)
                {
                    resolution = ladarInstrument.ScanParamsToolBall.line_spacing;
                }

                // The lambda discards the returned Task. StartAllLaserRadarToolBallScan has no
                // await and blocks on Task.WaitAll, so all of its work runs on this new thread
                // rather than on the caller's.
                Thread _thread = new Thread(() => { this.StartAllLaserRadarToolBallScan(internal_name, radius, resolution, sequentialorparallel); });
                _thread.Start();
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Info("Input Details: Names: " + StringExtensions.ToString2(internal_name, ","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return Failled_operation;
            }
        }

        /// <summary>
        /// Scans the tool ball at each named point, grouped by the instrument named on the point.
        /// When sequentialorparallel is false, each point is scanned in turn with
        /// StartToolBallScanSequential, which receives radius and isFocussedPointAtSurface. When it
        /// is true, the whole list goes to StartAllToolBallScan with radius and resolution. Every
        /// instrument runs on its own task, and the method returns only after all of them have
        /// ended.
        /// </summary>
        public async Task<MPError.ErrorCode> StartAllLaserRadarToolBallScan(List<string> internal_name, double radius, double resolution, bool sequentialorparallel, bool isFocussedPointAtSurface = true)
        {

            // Each early return reports "LD Tool Ball Scan All" itself; on every other path the
            // single report at the end carries ret.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {

                if (PointFeatureContainer == null)
                {
                    LogError.logger.Warn("No Points available");
                    ret = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    MeasureProCommandManager.CommandFinished("LD Tool Ball Scan All", ret);
                    return ret;
                }

                if (internal_name == null || internal_name.Count < 1)
                {
                    LogError.logger.Warn("Input list is null or size is zero");
                    ret = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                    MeasureProCommandManager.CommandFinished("LD Tool Ball Scan All", ret);
                    return ret;
                }
                LogError.logger.Info("Input Details: Names: " + StringExtensions.ToString2(internal_name, ","));

                // In simulation mode none of the grouping below runs, and each name goes through
                // the single-point scan instead.
                if (MainWindowM.SimulationModeON == false)
                {
                    // Both dictionaries are keyed by the point's InstrumentName and are filled
                    // together. Position n in one instrument's point list and in its name list
                    // therefore refers to the same feature, and the sequential task relies on
                    // that.
                    Dictionary<string, List<Point3D>> dictInstruments_points3d = new Dictionary<string, List<Point3D>>();
                    Dictionary<string, List<string>> dictInstruments_names = new Dictionary<string, List<string>>();
                    foreach (string name in internal_name)
                    {
                        // Unknown names are skipped with a warning instead of failing the batch.
                        // If every name is unknown, the dictionaries stay empty, no task starts
                        // and the result stays MP_TASK_SUCCESS.
                        if (!PointFeatureContainer.IsDataPresent(name))
                        {
                            LogError.logger.Warn("No Point available by this Name: " + name);
                            continue;
                        }

                        PointFeature currentPoint = (this.PointFeatureContainer.GetData(name) as PointFeature);
                        Point3D pointNominalinMeasuredFrame = new Point3D(currentPoint.Center);
                        LogError.logger.Info("Current Point " + currentPoint.DisplayName + " center: " + pointNominalinMeasuredFrame.ToString());

                        if (currentPoint.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                           currentPoint.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {

                            AlignmentFrame alignmentFramewhenUpdated = GetDevicePositionAlignmentFrame(currentPoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (alignmentFramewhenUpdated != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + currentPoint.DisplayName + " to this Frame: " + alignmentFramewhenUpdated.DisplayName + ". New Center: " + pointNominalinMeasuredFrame.ToString());
                            }
                            else
                            {
                                alignmentFramewhenUpdated = GetActiveFrameInActiveDevicePosition(currentPoint.InstrumentName);
                                LogError.logger.Info("Converted Nominal Point " + currentPoint.DisplayName + " to this Frame: " + alignmentFramewhenUpdated.DisplayName + ". Since " + currentPoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + pointNominalinMeasuredFrame.ToString());
                            }
                            pointNominalinMeasuredFrame.ConvertToFrameInverse(alignmentFramewhenUpdated);
                        }
                        else
                        {
                            // Unlike the single-point method, this branch uses the active frame in
                            // the active device position for the point's instrument, not the frame
                            // of the point's own device position.
                            AlignmentFrame currentframe = GetActiveFrameInActiveDevicePosition(currentPoint.InstrumentName);
                            pointNominalinMeasuredFrame.ConvertToFrameInverse(currentframe);
                            LogError.logger.Info("Converted Measured Point " + currentPoint.DisplayName + " to this Frame: " + currentframe.DisplayName + " . New Center: " + pointNominalinMeasuredFrame.ToString());
                        }
                        // p3dFinal starts as the frame-converted point. It is passed through
                        // InversePoint only when the point's instrument is a LADAR with an I360
                        // frame; otherwise it is sent unchanged.
                        API.Globals.Point3D p3dFinal = new Point3D(pointNominalinMeasuredFrame);
                        if (GetInstrument(currentPoint.InstrumentName) is LADARHandle ldInstrumnet && ldInstrumnet.I360FrameAvailable())
                        {
                            MeasureProUtilities.InversePoint(pointNominalinMeasuredFrame, out p3dFinal, currentPoint.InstrumentName);
                            LogError.logger.Info("Point Centre : " + currentPoint.Center.ToString() + ", In Alignment Frame: " + currentPoint.AlignmentFrameName + ". Converted Point To LD: " + p3dFinal.ToString());
                        }
                        else
                        {
                            LogError.logger.Info("Point Centre : " + currentPoint.Center.ToString() + ", In Alignment Frame: " + currentPoint.AlignmentFrameName + ". Not converted to LD from LT for Combo");
                        }
                       
                        if (dictInstruments_points3d.ContainsKey(currentPoint.InstrumentName))
                        {
                            dictInstruments_points3d[currentPoint.InstrumentName].Add(p3dFinal);
                            dictInstruments_names[currentPoint.InstrumentName].Add(name);
                        }
                        else
                        {
                            dictInstruments_points3d.Add(currentPoint.InstrumentName, new List<Point3D>() { p3dFinal });
                            dictInstruments_names.Add(currentPoint.InstrumentName, new List<string>() { name });
                        }
                    }

                    List<System.Threading.Tasks.Task> taskList = new List<System.Threading.Tasks.Task>();
                    MPError.ErrorCode failure = MPError.ErrorCode.MP_TASK_SUCCESS;
                    foreach (var val in dictInstruments_points3d)
                    {
                        LADARHandle ladarInstrument = GetInstrument(val.Key) as LADARHandle;
                        // An unknown instrument skips its points but does not stop the others. Its
                        // error code is kept as the method's result.
                        if (ladarInstrument == null)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartAllLaserRadarToolBallScan", true);
                            failure = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                            continue;
                        }

                        // When more than one instrument takes part, each one gets its own feature
                        // group, requested as its display name plus "TBScan". With a single
                        // instrument, ToolballGroupName is set empty.
                        if (dictInstruments_points3d.Count > 1)
                        {
                            string gpName = ladarInstrument.DisplayName + "TBScan";
                            // AddAFeatureGroup runs on the UI thread through InvokeUIAction, and
                            // its return value, not the requested name, is what the instrument
                            // stores.
                            MeasureProUtilities.InvokeUIAction(() => {
                                gpName = TreeViewModel.AddAFeatureGroup(gpName, FeatureNominalType.Measured, false);
                            });
                            ladarInstrument.ToolballGroupName = gpName;
                        }
                        else
                        {
                            ladarInstrument.ToolballGroupName = "";
                        }

                        // This is the same -1 default handling as in the threaded entry point, but
                        // the values come from the scan parameters of the instrument in hand.
                        if (radius == -1)
                        {
                            radius = ladarInstrument.ScanParamsToolBall.radius;
                        }

                        if (resolution == -1)
                        {
                            resolution = ladarInstrument.ScanParamsToolBall.line_spacing;
                        }

                        // A false flag selects point-by-point scanning; true sends all of this
                        // instrument's points in one call.
                        if (!sequentialorparallel)
                        {
                            // ladarInstrument and val are fresh variables on each pass of the
                            // loop, so every task works on its own instrument and its own point
                            // list.
                            System.Threading.Tasks.Task t2 = new System.Threading.Tasks.Task(() =>
                            {
                                // i restarts at 0 for each instrument and indexes this
                                // instrument's own point names, kept in step with its points.
                                int i = 0;
                                foreach (var vals in val.Value)
                                {
                                    // Each point is scanned under its matching name. The first
                                    // failure stores its code in the shared failure variable and
                                    // stops this instrument's remaining points, while other
                                    // instruments' tasks keep going.
                                    MPError.ErrorCode error = ladarInstrument.StartToolBallScanSequential(vals, dictInstruments_names[val.Key][i], radius, isFocussedPointAtSurface);
                                    if (error != MPError.ErrorCode.MP_TASK_SUCCESS)
                                    {
                                        failure = error;
                                        break;
                                    }
                                    // ret is set only on the last point; with 3 points that is the
                                    // pass where i is 2. It is replaced by failure after WaitAll
                                    // in any case.
                                    if (i >= val.Value.Count() - 1)
                                    {
                                        ret = error;
                                    }
                                    i++;
                                }
                            });
                            taskList.Add(t2);
                            // Each task starts at once, so the instruments scan at the same time
                            // while this loop moves on to the next instrument.
                            t2.Start();
                        }
                        else
                        {
                            System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() =>
                            {
                                 // One call hands this instrument all of its converted points, and
                                 // only a non-success code is recorded.
                                 MPError.ErrorCode error = ladarInstrument.StartAllToolBallScan(val.Value, radius, resolution);
                                 if (error != MPError.ErrorCode.MP_TASK_SUCCESS)
                                 {
                                     failure = error;
                                 }
                            });
                            taskList.Add(t1);
                            t1.Start();
                        }
                    }
                    // Blocks this thread until every instrument's task has finished, including
                    // each sequential point loop.
                    System.Threading.Tasks.Task.WaitAll(taskList.ToArray());

                    // Every instrument that received a group name publishes it as the script
                    // variable GroupName and then has it cleared, so its next scan starts without
                    // a group.
                    foreach (var val in dictInstruments_points3d)
                    {
                        LADARHandle ladarInstrument = GetInstrument(val.Key) as LADARHandle;
                        if (!string.IsNullOrEmpty(ladarInstrument?.ToolballGroupName))
                        {
                            MainWindowModel.ScriptHandle.StoreVariable("GroupName", ladarInstrument.ToolballGroupName);
                            ladarInstrument.ToolballGroupName = "";
                        }
                    }

                    // Once every task has finished, the method reports success only when no
                    // instrument was missing and no task failed; otherwise it reports a failure code.
                    ret = failure;

                }
                else
                {
                    // The single-point results are ignored here, and radius and resolution are not
                    // used, so this path yields MP_TASK_SUCCESS unless an exception is thrown.
                    foreach (string name in internal_name)
                    {
                        StartLaserRadarToolBallScan(name);
                    }
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                // After an exception, ret keeps the last value it was given, which is
                // MP_TASK_FAILED if no task had recorded a result yet.
                LogError.logger.Info("Input Details: Names: " + StringExtensions.ToString2(internal_name, ","));
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            // On the grouped path, the report carries radius and resolution after any -1 has been
            // replaced by an instrument default.
            MeasureProCommandManager.CommandFinished("LD Tool Ball Scan All", new object[] { internal_name, radius, resolution}, ret);
            return ret;
        }

        /// <summary>
        /// Splits the named points by device and starts the LADAR and laser tracker batches one
        /// after the other. MP_TASK_STARTED means both batches were dispatched, not that they
        /// succeeded. The command is reported finished with the tracker batch's result when the
        /// LADAR batch did not start, and otherwise by the LADAR batch's waiter.
        /// </summary>
        public MPError.ErrorCode StartBatchSinglePointMeasureMent(List<string> names)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Failed input checks return MP_TASK_FAILED without reporting any command
                // finished.
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Error("Input names list is empty.");
                    return ret;
                }

                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Error("Points container is empty.");
                    return ret;
                }
                LogError.logger.Info("Input Details: Names: " + StringExtensions.ToString2(names, ","));

                List<string> LDPointFeatureNames = new List<string>();
                List<string> LTPointFeatureNames = new List<string>();

                // Each name is routed to the LADAR list or the tracker list by the device recorded
                // on its point.
                foreach (string name in names)
                {
                   InstrumentType pointInstrumentTypeDevice = (this.PointFeatureContainer.GetData(name) as PointFeature).DeviceUsed;
                    if (pointInstrumentTypeDevice == InstrumentType.LADAR)
                    {
                        LDPointFeatureNames.Add(name);
                    }
                    else if (pointInstrumentTypeDevice == InstrumentType.LaserTracker)
                    {
                        LTPointFeatureNames.Add(name);
                    }
                    else
                    {
                        // A point with neither device is routed only when exactly one instrument
                        // is connected, and then by that instrument's type. With no connected
                        // instrument, or one of another type, the name is dropped without any
                        // further log line.
                        LogError.logger.Info("Looks like a Nominal Point. Trying connected decices. if multiple devices are connected then " + name + " will be discarded");
                        var ConnectedInstruments = GetAllConnectedInstrument();
                        if (ConnectedInstruments.Count > 1)
                        {
                            LogError.logger.Info("Multiple devices are connected. " + name + " will be discarded");
                            continue;
                        }
                        else if (ConnectedInstruments.Count == 1)
                        {
                            if (ConnectedInstruments[0].InstrumentType == InstrumentType.LADAR)
                            {
                                LDPointFeatureNames.Add(name);
                                LogError.logger.Info(name + " is being treated as ladar.");
                            }
                            else if (ConnectedInstruments[0].InstrumentType == InstrumentType.LaserTracker)
                            {
                                LTPointFeatureNames.Add(name);
                                LogError.logger.Info(name + " is being treated as Radian.");
                            }
                        }
                    }
                }

                // The LADAR batch starts first, then the tracker batch. An empty LADAR list makes
                // the first call return MP_INPUTS_INVALID_PARAMETER and report its own command
                // finished.
                MPError.ErrorCode ldRet = StartLDBatchSinglePointMeasureMent(LDPointFeatureNames);
                MPError.ErrorCode ltRet = StartLTBatchSinglePointMeasureMent(LTPointFeatureNames);
                // For example, a list of only tracker points leaves the LADAR list empty, so ldRet
                // is MP_INPUTS_INVALID_PARAMETER and the overall command is closed here with
                // ltRet.
                if (ldRet != MPError.ErrorCode.MP_TASK_STARTED)
                {
                    MeasureProCommandManager.CommandFinished("Batch Single Point Measurement", new object[] { names }, ltRet);
                }

                return MPError.ErrorCode.MP_TASK_STARTED;

            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Converts each named point into LADAR coordinates and groups the points by the display
        /// name of the measuring LADAR. It then starts a background waiter and, after that, each
        /// instrument's batch measurement. It returns MP_TASK_STARTED once the waiter runs, and the
        /// waiter reports the command finished later. Early failures report "LD Batch Single Point
        /// Measurement" finished themselves.
        /// </summary>
        public MPError.ErrorCode StartLDBatchSinglePointMeasureMent(List<string> names)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            List<string> pointsSentOutForBatchMeasurement;


            try
            {
                if (names == null || names.Count < 1)
                {
                    LogError.logger.Error("Input names list is empty.");
                    ret = MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    MeasureProCommandManager.CommandFinished("LD Batch Single Point Measurement", new object[] { names }, ret);
                    return ret;
                }

                if (PointFeatureContainer == null || PointFeatureContainer.Count < 1)
                {
                    LogError.logger.Error("Points container is empty.");
                    ret = MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                    MeasureProCommandManager.CommandFinished("LD Batch Single Point Measurement", new object[] { names }, ret);
                    return ret;
                }
                LogError.logger.Info("Input Details: Names: " + StringExtensions.ToString2(names, ","));

                Dictionary<string, List<Point3D>> dictInstruments_points3d = new Dictionary<string, List<Point3D>>();



                // This list holds only the names actually queued, in input order. The waiter
                // expects one GetPoint report for each of them and pairs by that order.
                pointsSentOutForBatchMeasurement = new List<string>();
                // The animation shown here is hidden on the nothing-queued path, in the catch, or
                // by the waiter when it ends.
                Views.LoadingAnimationModel.Instance.ShowAnimation();
                foreach (string name in names)
                {
                    if (PointFeatureContainer.IsDataPresent(name))
                    {
                        PointFeature currentPoint = (this.PointFeatureContainer.GetData(name) as PointFeature);
                        // When the point's instrument name does not resolve to a LADAR, the active
                        // LADAR measures the point instead.
                        var LadarInstrument = GetInstrument(currentPoint.InstrumentName) as LADARHandle;
                        if (LadarInstrument == null)
                        {
                            LogError.logger.Warn("No Instrument Found By this name. " + currentPoint.InstrumentName + " using active laser tracker");
                            LadarInstrument = GetActiveInstrument(InstrumentType.LADAR) as LADARHandle;
                        }
                        // A point whose LADAR is disconnected is left out of both the batch and
                        // the waiter's count.
                        if (LadarInstrument.IsDeviceConnected == false)
                        {
                            LogError.logger.Warn("Instrument " + LadarInstrument.DisplayName + " is not connected. Ignoring This point");
                            continue;
                        }

                        Point3D pointNominalinMeasuredFrame = new Point3D(currentPoint.Center);
                        LogError.logger.Info("Current Point " + currentPoint.DisplayName + " center: " + pointNominalinMeasuredFrame.ToString());

                        if (currentPoint.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal &&
                           currentPoint.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            AlignmentFrame alignmentFramewhenUpdated = GetDevicePositionAlignmentFrame(currentPoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            if (alignmentFramewhenUpdated != null)
                            {
                                LogError.logger.Info("Converted Nominal Point " + currentPoint.DisplayName + " to this Frame: " + alignmentFramewhenUpdated.DisplayName + ". New Center: " + pointNominalinMeasuredFrame.ToString());
                            }
                            else
                            {
                                // This fallback, like the branch for other points below, uses the
                                // active frame in the active device position without naming the
                                // point's instrument.
                                alignmentFramewhenUpdated = GetActiveFrameInActiveDevicePosition();
                                LogError.logger.Info("Converted Nominal Point " + currentPoint.DisplayName + " to this Frame: " + alignmentFramewhenUpdated.DisplayName + ". Since " + currentPoint.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal + " was null. New Center: " + pointNominalinMeasuredFrame.ToString());
                            }

                            pointNominalinMeasuredFrame.ConvertToFrameInverse(alignmentFramewhenUpdated);
                        }
                        else
                        {
                            AlignmentFrame currentframe = GetActiveFrameInActiveDevicePosition();
                            pointNominalinMeasuredFrame.ConvertToFrameInverse(currentframe);
                            LogError.logger.Info("Converted Measured Point " + currentPoint.DisplayName + " to this Frame: " + currentframe.DisplayName + " . New Center: " + pointNominalinMeasuredFrame.ToString());
                        }

                        API.Globals.Point3D p3dFinal;
                        // Every queued point goes through InversePoint here; the I360 frame check
                        // used by the tool ball scan does not apply.
                        MeasureProUtilities.InversePoint(pointNominalinMeasuredFrame, out p3dFinal, currentPoint.InstrumentName);

                        // The key is the display name of the LADAR that will measure, which may be
                        // the active LADAR rather than the point's own. GetInstrument is later
                        // called with this key.
                        if (dictInstruments_points3d.ContainsKey(LadarInstrument.DisplayName))
                        {
                            dictInstruments_points3d[LadarInstrument.DisplayName].Add(p3dFinal);
                        }
                        else
                        {
                            dictInstruments_points3d.Add(LadarInstrument.DisplayName, new List<Point3D>() { p3dFinal });
                        }

                        pointsSentOutForBatchMeasurement.Add(name);
                    }
                }

                // When nothing was queued, the command is reported finished here with
                // MP_INSTRUMENT_NOT_CONNECTED and the waiter is never started.
                if (pointsSentOutForBatchMeasurement.Count < 1)
                {
                    Views.LoadingAnimationModel.Instance.HideAnimation();
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericNoneOfTheDevicesAssociatedWithPointFeaturesNotConnected, Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartLDBatchSinglePointMeasureMent", true);
                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Batch Single Point Measurement", ret);
                }
                else
                {
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {

                    // The waiter starts before any instrument is told to measure, so that its
                    // handler can be listening when the GetPoint reports come in.
                    System.Threading.Tasks.Task t1 = new System.Threading.Tasks.Task(() =>
                    {
                        WaitForLDBatchMeasurementToComplete(pointsSentOutForBatchMeasurement);
                    });
                    t1.Start();

                    // Each instrument's code is written into ret and then replaced by
                    // MP_TASK_STARTED after the loop. An instrument that refuses shows up only
                    // through its message box and, later, through the waiter's count falling
                    // short.
                    foreach (var val in dictInstruments_points3d)
                    {
                        var ladarInstrument = GetInstrument(val.Key) as LADARHandle;
                        if (ladarInstrument == null)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "LADAR " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartLDBatchSinglePointMeasureMent", true);
                            ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                        }
                        else if (ladarInstrument.IsDeviceConnected == false)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + " LADAR", Properties.Resources.PopUpMeasureProLADARHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "StartLDBatchSinglePointMeasureMent", true);
                            ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                        }
                        else
                        {
                             ret = ladarInstrument.StartBatchSinglePointMeasurement(val.Value);
                        }

                    }

                    ret = MPError.ErrorCode.MP_TASK_STARTED;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

                Views.LoadingAnimationModel.Instance.HideAnimation();
                MeasureProCommandManager.CommandFinished("LD Batch Single Point Measurement", false);
            }
            return ret;
        }

        /// <summary>
        /// Waits for one GetPoint success event per requested point. It then pairs each requested
        /// nominal with the measured point that arrived at the same position, and closes the batch
        /// command and the batch of both devices that started it.
        /// </summary>
        void WaitForLDBatchMeasurementToComplete(List<string> names)
        {
            // ret stays MP_TASK_FAILED unless every queued point reported a success.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                List<string> pointsAddedNames = new List<string>();
                int pointsReported = 0;

                // The handler sets this event once the number of reports reaches the number of
                // queued names.
                ManualResetEvent taskUpdateResetEvent = new ManualResetEvent(false);
                taskUpdateResetEvent.Reset();

                // The handler is attached to a static event, so it is detached, and the wait
                // handle disposed, once the wait is over.
                LDTaskUpdateDelegate taskUpdateHandler = delegate (object sender, LDTaskUpdateArgs e)
                {
                    if (e.LDUpdateEvent == LDUpdateEvent.GetPoint)
                    {
                        if (e.Sucess)
                        {
                            pointsAddedNames.Add(e.DisplayName);
                            LogError.logger.Info("Point Added: " + e.DisplayName);
                        }
                        else
                        {
                            LogError.logger.Warn("Point Not Added");
                        }

                        // Failed points count too, so the wait ends once every point has reported,
                        // and a failed point leaves the counts unequal below.
                        if (names.Count == Interlocked.Increment(ref pointsReported))
                        {
                            taskUpdateResetEvent.Set();
                        }
                    }
                };
                // The event is static and the handler does not check the sender, so GetPoint
                // reports from any LADAR count toward this batch.
                LADARHandle.LadarTaskUpdateEvent += taskUpdateHandler;

                int i = 0;
                // Each pass waits up to one second on the event and then sleeps 10 ms, for at most
                // names.Count × 1000 passes. For example, 3 names allow 3000 passes of about 1.01
                // s each, roughly 50 minutes, before the wait gives up.
                while (!taskUpdateResetEvent.WaitOne(TimeSpan.FromSeconds(1)) && i < names.Count * 1000)
                {
                    i++;
                    Thread.Sleep(10);
                }
                LADARHandle.LadarTaskUpdateEvent -= taskUpdateHandler;
                taskUpdateResetEvent.Dispose();

                // Pairing is by position. The i-th requested name is joined with the i-th point
                // reported, so this depends on the instrument reporting points in request order.
                // On a timeout or a failed point nothing is paired, and the batch reports failure.
                if (names.Count == pointsAddedNames.Count && names.Count > 0)
                {
                    for (int i1 = 0; i1 < pointsAddedNames.Count; i1++)
                    {
                        // GroupNominalAndMeasuredBackendData links the requested point with its
                        // measured one in the model, and the tree view is combined only when that
                        // call succeeds.
                        ret = GroupNominalAndMeasuredBackendData(names[i1], pointsAddedNames[i1]);


                        if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                        {
                            TreeViewModel.CombineNominalAndMeasureFeature(names[i1], pointsAddedNames[i1]);
                            continue;
                        }
                    }
                    // Once the counts match, a failed pairing does not change the batch result.
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch(Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);

            }

            // This is reached after the try on every path, including a timeout or an exception, so
            // the animation is hidden and both commands are reported.
            Views.LoadingAnimationModel.Instance.HideAnimation();

            // Both commands are closed with the same result. The outer batch method leaves its own
            // report to this waiter whenever the LADAR batch started.
            MeasureProCommandManager.CommandFinished("LD Batch Single Point Measurement", new object[] { names }, ret);
            MeasureProCommandManager.CommandFinished("Batch Single Point Measurement", new object[] { names }, ret);


        }

    }
}
