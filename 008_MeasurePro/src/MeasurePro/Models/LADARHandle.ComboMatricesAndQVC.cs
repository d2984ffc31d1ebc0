/*
 * Builds stitching transforms that place this instrument's frame into a combo parent, then drives
 * several device operations through laserRadarDevice. The two Multiply methods differ only in how
 * they get their first 4x4 matrix: sixteen supplied values, or a frame built from three matched
 * probed points. Each multiplies it with the stored accessory frame and writes the product and its
 * inverse into shared MeasureProUtilities dictionaries under DisplayName. Each then moves the
 * instrument in the tree and updates a UI label. The other methods read one real-time point, start
 * batch measurement, restore park, toggle a streaming timer and run a QVC sequence that blocks on
 * IsQvcStepCompleted and QvcStepCompleted between steps.
 */
using API.Globals;
using LadarInterfaceCSharpWrapper;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Numerics;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using Color = System.Drawing.Color;
using Application = System.Windows.Application;
using Timer = System.Timers.Timer;
using Vector3 = LadarInterfaceCSharpWrapper.Vector3;

namespace MeasurePro.Models
{
    public partial class LADARHandle : Instrument
    {
        #region Private Members for laser tracker stitching

        /// <summary>
        /// Multiplies LD2LT Accessory matrix with LT Accessory matrix.
        /// </summary>
        /// <param name="LTi360Frame">LT accessory frame as 16 values.</param>
        /// <returns>Error code</returns>
        public MPError.ErrorCode MultiplyLD2LTAccMatrixWithLTAccMatrix(List<double> LTi360Frame)
        {
            // The result stays at the not-enough-data code unless every step below finishes; an
            // exception turns it into MP_THREW_EXCEPTION instead.
            MPError.ErrorCode result = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
            try
            {
                // Exactly sixteen values are required, read row by row into M11..M44; any other
                // count returns early without touching the shared dictionaries, the tree or the
                // label.
                if (LTi360Frame.Count != 16)
                {
                    LogError.logger.Warn($"LTi360Frame.Count: {LTi360Frame.Count}");
                    return result;
                }
                // The stored accessory frame is indexed 0..15 with no count check of its own, so a
                // shorter list throws and ends in the catch block.
                List<double> LD2LTaccessoryFrame = LD2LTaccessoryComboCalibrationData.LD2LTaccessoryTransformationFrame;
                // Values are narrowed from double to float because System.Numerics.Matrix4x4 holds
                // single-precision fields, so everything stored below carries about seven
                // significant digits.
                Matrix4x4 ld2ltMatrix =
                    new(
                        (float)LD2LTaccessoryFrame[0], (float)LD2LTaccessoryFrame[1], (float)LD2LTaccessoryFrame[2], (float)LD2LTaccessoryFrame[3],
                        (float)LD2LTaccessoryFrame[4], (float)LD2LTaccessoryFrame[5], (float)LD2LTaccessoryFrame[6], (float)LD2LTaccessoryFrame[7],
                        (float)LD2LTaccessoryFrame[8], (float)LD2LTaccessoryFrame[9], (float)LD2LTaccessoryFrame[10], (float)LD2LTaccessoryFrame[11],
                        (float)LD2LTaccessoryFrame[12], (float)LD2LTaccessoryFrame[13], (float)LD2LTaccessoryFrame[14], (float)LD2LTaccessoryFrame[15]
                        );
                Matrix4x4 lt2dMatrix =
                    new(
                        (float)LTi360Frame[0], (float)LTi360Frame[1], (float)LTi360Frame[2], (float)LTi360Frame[3],
                        (float)LTi360Frame[4], (float)LTi360Frame[5], (float)LTi360Frame[6], (float)LTi360Frame[7],
                        (float)LTi360Frame[8], (float)LTi360Frame[9], (float)LTi360Frame[10], (float)LTi360Frame[11],
                        (float)LTi360Frame[12], (float)LTi360Frame[13], (float)LTi360Frame[14], (float)LTi360Frame[15]
                    );
                // Identity by default: if the inversion below fails, this identity is what gets
                // stored as the inverse, while the forward product is still stored as computed.
                double[] CoordinateFrame = { 1, 0, 0, 0,
                                         0, 1, 0, 0,
                                         0, 0, 1, 0,
                                         0, 0, 0, 1 };
                // Matrix4x4 uses row vectors, so transforming a point by this product applies
                // lt2dMatrix first and ld2ltMatrix second. Example: lt2dMatrix a pure translation
                // by (10,0,0) and ld2ltMatrix identity give d2lMatrix with M41 = 10, and its
                // inverse below has M41 = -10.
                Matrix4x4 d2lMatrix = Matrix4x4.Multiply(lt2dMatrix, ld2ltMatrix);
                // Invert returns false for a singular matrix, for instance one whose rotation part
                // has an all-zero row; in that case l2dMatrix is not copied.
                if (Matrix4x4.Invert(d2lMatrix, out Matrix4x4 l2dMatrix))
                {
                    // Copied in row-major order, so index 4*r+c holds row r+1, column c+1, the
                    // same layout as the input lists and the accessory frame.
                    CoordinateFrame[0] = l2dMatrix.M11;
                    CoordinateFrame[1] = l2dMatrix.M12;
                    CoordinateFrame[2] = l2dMatrix.M13;
                    CoordinateFrame[3] = l2dMatrix.M14;
                    CoordinateFrame[4] = l2dMatrix.M21;
                    CoordinateFrame[5] = l2dMatrix.M22;
                    CoordinateFrame[6] = l2dMatrix.M23;
                    CoordinateFrame[7] = l2dMatrix.M24;
                    CoordinateFrame[8] = l2dMatrix.M31;
                    CoordinateFrame[9] = l2dMatrix.M32;
                    CoordinateFrame[10] = l2dMatrix.M33;
                    CoordinateFrame[11] = l2dMatrix.M34;
                    CoordinateFrame[12] = l2dMatrix.M41;
                    CoordinateFrame[13] = l2dMatrix.M42;
                    CoordinateFrame[14] = l2dMatrix.M43;
                    CoordinateFrame[15] = l2dMatrix.M44;
                }
                // Each name gets its array once; later calls overwrite that same array in place,
                // so any holder of the array reference sees the new values.
                if (!MeasureProUtilities.StitchTransformationMatrixInverse.ContainsKey(DisplayName))
                {
                    MeasureProUtilities.StitchTransformationMatrixInverse.Add(DisplayName, new double[16]);
                }
                CoordinateFrame.CopyTo(MeasureProUtilities.StitchTransformationMatrixInverse[DisplayName], 0);

                // The forward product is flattened in the same row-major order, once for storage
                // and once for the log line.
                float[] CoordinateFrameF =
                {
                        d2lMatrix.M11, d2lMatrix.M12, d2lMatrix.M13, d2lMatrix.M14,
                        d2lMatrix.M21, d2lMatrix.M22, d2lMatrix.M23, d2lMatrix.M24,
                        d2lMatrix.M31, d2lMatrix.M32, d2lMatrix.M33, d2lMatrix.M34,
                        d2lMatrix.M41, d2lMatrix.M42, d2lMatrix.M43, d2lMatrix.M44
                };
                if (!MeasureProUtilities.StitchTransformationMatrix.ContainsKey(DisplayName))
                {
                    MeasureProUtilities.StitchTransformationMatrix.Add(DisplayName, new double[16]);
                }
                // Array.CopyTo widens each float into the double buffer; if an existing entry for
                // this name is shorter than sixteen, CopyTo throws and the catch returns
                // MP_THREW_EXCEPTION.
                CoordinateFrameF.CopyTo(MeasureProUtilities.StitchTransformationMatrix[DisplayName], 0);

                // Move stitched LD into Combo
                MainWinM.TreeModel.MoveLDInstrumentInCombo(DisplayName, ComboParentInstrumentName);
                // Logged only after both dictionaries are updated and the tree move has returned.
                LogError.logger.Info($"New Matrix Calculated:{MeasureProUtilities.ConvertFloatArrayToString(CoordinateFrameF)}");
                // The label change goes through InvokeUIAction rather than touching MainWin
                // directly; true is passed for the parent named by ComboParentInstrumentName.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWinM.MainWin.SetComboStitchingStatusLabelColor(ComboParentInstrumentName, true);
                });
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                // Failures are logged with message and stack trace and reported only through the
                // returned code; dictionary entries written before the exception stay as written.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                result = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return result;
        }

        /// <summary>
        /// Multiplies LD2LT 2 SMR matrix with LT 2 SMR matrix.
        /// </summary>
        /// <param name="threeSMRs">List of Point3D (should be 3 points) that are probed by ladar.</param>
        /// <returns>Error code</returns>
        public MPError.ErrorCode MultiplyLD2LT2SMRMatrixWithLT2SMRMatrix(List<Point3D> threeSMRs)
        {
            // Same result convention as the sixteen-value method: not-enough-data for a wrong
            // point count or an unmatched point set, success only at the very end.
            MPError.ErrorCode result = MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
            try
            {
                // Exactly three points are needed to build a frame; any other count returns before
                // any matrix work.
                if (threeSMRs.Count != 3)
                {
                    LogError.logger.Warn($"threeSMRs.Count: {threeSMRs.Count}");
                    return result;
                }
                if (LD2LTaccessoryComboCalibrationData == null)
                {
                    LogError.logger.Warn($"LD2LTaccessoryComboCalibrationData is NULL");
                }
                // The same accessory frame as in the sixteen-value method, read and narrowed the
                // same way.
                List<double> LD2LTaccessoryFrame = this.LD2LTaccessoryComboCalibrationData.LD2LTaccessoryTransformationFrame;
                Matrix4x4 ld2ltMatrix =
                    new(
                        (float)LD2LTaccessoryFrame[0], (float)LD2LTaccessoryFrame[1], (float)LD2LTaccessoryFrame[2], (float)LD2LTaccessoryFrame[3],
                        (float)LD2LTaccessoryFrame[4], (float)LD2LTaccessoryFrame[5], (float)LD2LTaccessoryFrame[6], (float)LD2LTaccessoryFrame[7],
                        (float)LD2LTaccessoryFrame[8], (float)LD2LTaccessoryFrame[9], (float)LD2LTaccessoryFrame[10], (float)LD2LTaccessoryFrame[11],
                        (float)LD2LTaccessoryFrame[12], (float)LD2LTaccessoryFrame[13], (float)LD2LTaccessoryFrame[14], (float)LD2LTaccessoryFrame[15]
                    );
                // Replaced before use on every path that reaches the multiply, since the unmatched
                // branch returns.
                Matrix4x4 lt2dMatrixInv = new();
                // Order SMRs and create matrix only if LT has SMRs source
                if (this.LD2LTaccessoryComboCalibrationData.MatchInputPointsOrder(threeSMRs, out Tuple<Point3D, Point3D, Point3D> firstSMRs))
                {
                    // CF starts as identity; after ConstructFrameFrom3Points the code reads it as
                    // the frame built from the three reordered points, in the same row-major order
                    // as the other sixteen-value frames.
                    double[] CF = { 1, 0, 0, 0,
                                    0, 1, 0, 0,
                                    0, 0, 1, 0,
                                    0, 0, 0, 1 };
                    // A frame built from three points depends on their order, so the points go in
                    // the order returned by MatchInputPointsOrder rather than the caller's order.
                    MainWinM.TreeModel.ConstructFrameFrom3Points(new List<Point3D>(3) { firstSMRs.Item1, firstSMRs.Item2, firstSMRs.Item3 }, CF);
                    lt2dMatrixInv = new Matrix4x4(
                        (float)CF[0], (float)CF[1], (float)CF[2], (float)CF[3],
                        (float)CF[4], (float)CF[5], (float)CF[6], (float)CF[7],
                        (float)CF[8], (float)CF[9], (float)CF[10], (float)CF[11],
                        (float)CF[12], (float)CF[13], (float)CF[14], (float)CF[15]
                       );
                }
                else
                {
                    // No partial result is written when matching fails: the dictionaries, tree and
                    // label are left as they were.
                    LogError.logger.Warn($"Probed SMRs could not be matched to the LT SMR source");
                    return result;
                }
                // From here the steps match the sixteen-value method: identity fallback if
                // inversion fails, row-major copies, and in-place overwrite of the per-name
                // arrays.
                double[] CoordinateFrame = { 1, 0, 0, 0,
                                         0, 1, 0, 0,
                                         0, 0, 1, 0,
                                         0, 0, 0, 1 };
                // The frame built from the points is applied first and the accessory frame second,
                // the same order as in the other method.
                Matrix4x4 d2lMatrix = Matrix4x4.Multiply(lt2dMatrixInv, ld2ltMatrix);
                if (Matrix4x4.Invert(d2lMatrix, out Matrix4x4 l2dMatrix))
                {
                    CoordinateFrame[0] = l2dMatrix.M11;
                    CoordinateFrame[1] = l2dMatrix.M12;
                    CoordinateFrame[2] = l2dMatrix.M13;
                    CoordinateFrame[3] = l2dMatrix.M14;
                    CoordinateFrame[4] = l2dMatrix.M21;
                    CoordinateFrame[5] = l2dMatrix.M22;
                    CoordinateFrame[6] = l2dMatrix.M23;
                    CoordinateFrame[7] = l2dMatrix.M24;
                    CoordinateFrame[8] = l2dMatrix.M31;
                    CoordinateFrame[9] = l2dMatrix.M32;
                    CoordinateFrame[10] = l2dMatrix.M33;
                    CoordinateFrame[11] = l2dMatrix.M34;
                    CoordinateFrame[12] = l2dMatrix.M41;
                    CoordinateFrame[13] = l2dMatrix.M42;
                    CoordinateFrame[14] = l2dMatrix.M43;
                    CoordinateFrame[15] = l2dMatrix.M44;
                }
                // These per-name buffers are shared with the sixteen-value method, so whichever
                // method ran last determines the stored matrices for DisplayName.
                if (!MeasureProUtilities.StitchTransformationMatrixInverse.ContainsKey(DisplayName))
                {
                    MeasureProUtilities.StitchTransformationMatrixInverse.Add(DisplayName, new double[16]);
                }
                CoordinateFrame.CopyTo(MeasureProUtilities.StitchTransformationMatrixInverse[DisplayName], 0);

                float[] CoordinateFrameF =
                {
                        d2lMatrix.M11, d2lMatrix.M12, d2lMatrix.M13, d2lMatrix.M14,
                        d2lMatrix.M21, d2lMatrix.M22, d2lMatrix.M23, d2lMatrix.M24,
                        d2lMatrix.M31, d2lMatrix.M32, d2lMatrix.M33, d2lMatrix.M34,
                        d2lMatrix.M41, d2lMatrix.M42, d2lMatrix.M43, d2lMatrix.M44
                };
                if (!MeasureProUtilities.StitchTransformationMatrix.ContainsKey(DisplayName))
                {
                    MeasureProUtilities.StitchTransformationMatrix.Add(DisplayName, new double[16]);
                }
                CoordinateFrameF.CopyTo(MeasureProUtilities.StitchTransformationMatrix[DisplayName], 0);

                // Move stitched LD into Combo
                MainWinM.TreeModel.MoveLDInstrumentInCombo(DisplayName, ComboParentInstrumentName);
                LogError.logger.Info($"New Matrix Calculated:{MeasureProUtilities.ConvertFloatArrayToString(CoordinateFrameF)}");
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWinM.MainWin.SetComboStitchingStatusLabelColor(ComboParentInstrumentName, true);
                });
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                result = MPError.ErrorCode.MP_THREW_EXCEPTION;
            }
            return result;
        }

        #endregion

        /// <summary>
        /// Gets XYZ of the center of LADAR tool ball with respect to equipment\control point or alignment frame.
        /// </summary>
        /// <param name="point">A point within the CC's WorkSpace\Probe\General acquired from real time data.</param>
        /// <returns>TRUE if successful in getting XYZ.</returns>
        public bool GetRealTimeXYZ(out PointFeature point)
        {
            // point stays null and res false unless the device call returns 0.
            point = null;
            bool res = false;
            try
            {
                RealTimeData rt_out = new RealTimeData();
                // Zero from GetRealTimeData is treated as success; any other return leaves point
                // null and yields false without logging.
                if (laserRadarDevice.GetRealTimeData(ref rt_out) == 0)
                {
                    // Convert point from global/absolute to local frame.
                    point = new PointFeature(rt_out.x, rt_out.y, rt_out.z);
                    // ConvertToCoord is given the inverse of this instrument's CoordinateFrame, so
                    // the reading is mapped opposite to that frame's own transform.
                    point.ConvertToCoord(this.CoordinateFrame.GetInverse4d());
                    res = true;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return res;
        }

        /// <summary>
        /// Gets XYZ of the center of LADAR tool ball with respect to equipment and alignment frame.
        /// </summary>
        /// <param name="x">X coordinate of the ladar tool ball measured in ladar WorkSpace\Probe\General.</param>
        /// <param name="y">Y coordinate of the ladar tool ball measured in ladar WorkSpace\Probe\General.</param>
        /// <param name="z">Z coordinate of the ladar tool ball measured in ladar WorkSpace\Probe\General.</param>
        /// <returns>TRUE if successful in getting XYZ.</returns>
        public bool GetRealTimeXYZ(out float x, out float y, out float z)
        {
            // Outputs default to zero, so callers get 0,0,0 whenever false is returned, including
            // after an exception.
            x = 0;
            y = 0;
            z = 0;
            bool res = false;
            try
            {
                // Delegates to the PointFeature overload, so the same device call, zero-success
                // rule and frame conversion apply here.
                res = GetRealTimeXYZ(out PointFeature Point);
                if (res)
                {
                    x = (float)Point.X;
                    y = (float)Point.Y;
                    z = (float)Point.Z;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return res;
        }

        /// <summary>
        /// Starts batch of XYZs acquisition. Result is return in delegate. 
        /// </summary>
        /// <param name="points">A list of points to measure in the batch acquisition.</param>
        /// <returns>Error code</returns>
        public MPError.ErrorCode StartBatchSinglePointMeasurement(List<Point3D> points)
        {
            // Starts at MP_TASK_FAILED, so a null or disconnected device, an empty list and a
            // nonzero SDK return all report failure the same way.
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (laserRadarDevice != null && IsDeviceConnected)
                {
                    if (points == null || points.Count < 1)
                    {
                        LogError.logger.Error($"Input names list is empty.");
                        return result;
                    }
                    // Each point is narrowed to the wrapper's float Vector3; list order is the
                    // order passed to the device.
                    List<Vector3> TargetPositions = new(points.Count);
                    foreach (Point3D point in points)
                    {
                        TargetPositions.Add
                            (new Vector3() { x = (float)point.X, y = (float)point.Y, z = (float)point.Z });
                    }

                    LogError.logger.Info($"Input: {TargetPositions.ToString()}");
                    // The count passed matches the array length, and the context pointer is zero
                    // (new nint()). A zero return only means the batch started; measured points
                    // arrive later through BatchSinglePointMeasurementCallbackDelegate.
                    int IntRes = laserRadarDevice.StartBatchSinglePointMeasurement(TargetPositions.ToArray(), (uint)TargetPositions.Count, BatchSinglePointMeasurementCallbackDelegate, new nint());
                    LogError.logger.Info($"SDK Returned: {IntRes}");
                    if (IntRes == 0)
                    {
                        result = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return result;
        }

        /// <summary>
        /// Delegate for individual measurement. 
        /// </summary>
        /// <param name="result">Measured point.</param>
        /// <param name="className">Context pointer passed by the SDK.</param>
        public void GetBatchSinglePointMeasurement(ref Vector3 result, nint className)
        {
            try
            {
                // A ref parameter cannot be captured by the lambda below, so its fields are copied
                // into a local first; the copy also keeps the value after the callback returns.
                Vector3 point_out = new()
                { x = result.x, y = result.y, z = result.z };

                // AddGetPointFromLDSDK runs on a new thread per point, so this callback returns
                // without waiting for it; with several points those threads can run at the same
                // time and finish in any order.
                new Thread(new ThreadStart(() =>
                {
                    this.AddGetPointFromLDSDK(point_out, true, true);
                })).Start();
            }
            catch (Exception ex)
            {
                // Only thread creation or start can fail here; exceptions inside
                // AddGetPointFromLDSDK happen on the new thread and are not caught by this block.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Restores LADAR's gimbal position after the park position.
        /// </summary>
        public void RestorePositionFromPark()
        {
            try
            {
                // Requires both a device object and a connection, otherwise it only logs. The SDK
                // return is logged but not acted on, and nothing is reported to the caller.
                if (laserRadarDevice != null && IsDeviceConnected)
                {
                    int IntRes = laserRadarDevice.RestorePositionFromPark();
                    LogError.logger.Info($"SDK Returned: {IntRes}");
                }
                else
                {
                    LogError.logger.Info($"Device is not connected or device is null");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Starts or stops video streaming.
        /// </summary>
        /// <param name="startOrStop">Pass true to start video streaming.</param>
        public void StartStopVideoStreaming(bool startOrStop)
        {
            {
                try
                {

                    // Any existing timer is stopped, detached and dropped first, so repeated start
                    // calls never leave two timers firing, and a stop call is just this teardown.
                    if (this.timerForVideoStreaming != null)
                    {
                        this.timerForVideoStreaming.Stop();
                        this.timerForVideoStreaming.Elapsed -= this.TimerForVideoStreaming_Elapsed;
                        this.timerForVideoStreaming = null;
                        LogError.logger.Debug($"timerForVideoStreaming stopped and unsubscribed");
                    }

                    if (startOrStop)
                    {
                        // System.Timers.Timer raises Elapsed on thread-pool threads, so
                        // TimerForVideoStreaming_Elapsed does not run on the UI thread. Interval
                        // is in milliseconds from Constants.LDVideoStreamingTimer; setting Enabled
                        // and calling Start both start the same timer.
                        this.timerForVideoStreaming = new System.Timers.Timer();
                        this.timerForVideoStreaming.Elapsed += this.TimerForVideoStreaming_Elapsed;
                        this.timerForVideoStreaming.Interval = Constants.LDVideoStreamingTimer;
                        this.timerForVideoStreaming.Enabled = true;
                        this.timerForVideoStreaming.Start();
                    }
                }
                catch (Exception ex)
                {
                    LogError.logger.Error($"Exception Message: {ex.Message}");
                    LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                }
            }
        }

        /// <summary>
        /// Start and performs each QVC step. This function will pass QvcStepCompleted event to observers, that will notify when 
        /// the QVC step is completed.
        /// </summary>
        /// <param name="positions">List of 4 vectors representing measurement position for each QVC step.</param>
        /// <param name="ignore_warmup">Pass true to start without waiting for warmup.</param>
        public void StepByStepQVC(List<Vector3> positions, bool ignore_warmup = false)
        {
            try
            {
                // The flag and the event are cleared before every step. The method only goes on
                // when something outside it sets IsQvcStepCompleted to true, and setting the event
                // lets a wait end early. Clearing comes before the position check, so even the
                // early return leaves both cleared.
                this.IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                // Fewer than four positions returns silently; entries past index 3 are ignored.
                if (positions == null || positions.Count < 4)
                {
                    return;
                }
                Vector3 PositionA = positions[0];
                Vector3 PositionB = positions[1];
                Vector3 PositionC = positions[2];
                Vector3 PositionD = positions[3];
                // -1 marks that no device call was made; it is the value
                // SetInstrumentErrorMessageForScript receives in the disconnected branch.
                int IntRes = -1;
                if (this.IsDeviceConnected)
                {
                    IntRes = laserRadarDevice.StartQvcCalibrationProcedure(ignore_warmup);
                    // Return 55 leads to the not-warmed-up prompt. Yes retries with ignore_warmup
                    // forced to true, and the retry's result flows into the check below. No
                    // returns with the script error already set from 55.
                    if (IntRes == 55)
                    {
                        this.SetInstrumentErrorMessageForScript(IntRes);
                        // popup message to user that ladar is not warmed up yet. Do they want to directly start QVC?
                        if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                            $"{Properties.Resources.PopUpLadarIsNotWarmedUpYet} {Properties.Resources.GenericMessDoYouWishToContinue}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.YesNo, MessageBoxImage.Asterisk, false, "StepByStepQVC") == MessageBoxResult.Yes)
                        {
                            IntRes = laserRadarDevice.StartQvcCalibrationProcedure(true);
                        }
                        else
                        {
                            return;
                        }
                    }
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseConnectLADARToPerformThisOperation, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }

                //Begin QVC
                if (IntRes != 0)
                {
                    // Any nonzero start result, including one from the retry after the warmup
                    // prompt, shows the SDK's error text fetched into a buffer of
                    // MAX_ERRORSTRING_LENGTH and stops before any measurement.
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpCouldNotStartQVC}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"QVC Calibration started. ", StatusBarMessage.Information, 50000, "StepByStepQVC");

                // Steps A to D share one pattern: clear the flag and event, ask the device to
                // measure the position with LRToolBallRadiusValue, stop with a message on a
                // nonzero return, then wait for completion.
                IntRes = laserRadarDevice.PerformQvcMeasurement(QvcPositions.A, PositionA, LADARViewModel.LRToolBallRadiusValue);
                if (IntRes != 0)
                {
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpPerformQVCFailedWIthError}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                // Position A waits up to 30 seconds for the completion flag to be set by the
                // observer, before the timed wait below.
                DateTime positionADeadline = DateTime.Now.AddSeconds(30);
                // The poll ends as soon as the flag turns true or 30 seconds pass. WaitOne then
                // returns at once if the event is already set, otherwise it waits up to 30 seconds
                // more, so position A can wait up to 60 seconds while B, C and D wait at most 30.
                while (!this.IsQvcStepCompleted && DateTime.Now < positionADeadline)
                {
                    Thread.Sleep(10);
                }
                QvcStepCompleted.WaitOne(TimeSpan.FromSeconds(30));
                // Only the flag decides whether to go on; a timeout returns without a message box,
                // without a script error and without calling FinishQvcCalibrationProcedure.
                if (!this.IsQvcStepCompleted)
                {
                    return;
                }
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Position A measured. ", StatusBarMessage.Information, 10000, "StepByStepQVC");

                this.IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                IntRes = laserRadarDevice.PerformQvcMeasurement(QvcPositions.B, PositionB, LADARViewModel.LRToolBallRadiusValue);
                if (IntRes != 0)
                {
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpPerformQVCFailedWIthError}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                QvcStepCompleted.WaitOne(TimeSpan.FromSeconds(30));
                if (!this.IsQvcStepCompleted)
                {
                    return;
                }
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Position B measured. ", StatusBarMessage.Information, 10000, "StepByStepQVC");

                this.IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                IntRes = laserRadarDevice.PerformQvcMeasurement(QvcPositions.C, PositionC, LADARViewModel.LRToolBallRadiusValue);
                if (IntRes != 0)
                {
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpPerformQVCFailedWIthError}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                QvcStepCompleted.WaitOne(TimeSpan.FromSeconds(30));
                if (!this.IsQvcStepCompleted)
                {
                    return;
                }
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Position C measured. ", StatusBarMessage.Information, 10000, "StepByStepQVC");

                this.IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                IntRes = laserRadarDevice.PerformQvcMeasurement(QvcPositions.D, PositionD, LADARViewModel.LRToolBallRadiusValue);
                if (IntRes != 0)
                {
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpPerformQVCFailedWIthError}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                QvcStepCompleted.WaitOne(TimeSpan.FromSeconds(30));
                if (!this.IsQvcStepCompleted)
                {
                    return;
                }
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Position D measured. ", StatusBarMessage.Information, 10000, "StepByStepQVC");

                this.IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                // After all four positions the parameters are computed; the one-second pause comes
                // before the result is checked, on success and failure alike.
                IntRes = laserRadarDevice.CalculateQvcParameters();
                System.Threading.Thread.Sleep(1000);
                if (IntRes != 0)
                {
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpPerformQVCFailedWIthError}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                // The calculation step waits for the completion flag the same way as the
                // measurements.
                QvcStepCompleted.WaitOne(TimeSpan.FromSeconds(30));
                if (!this.IsQvcStepCompleted)
                {
                    return;
                }
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Finished calculate QVC parameters. ", StatusBarMessage.Information, 10000, "StepByStepQVC");

                this.IsQvcStepCompleted = false;
                QvcStepCompleted.Reset();
                // Finishing is the last device call; no completion wait follows it, and the final
                // status message is sent only when MainWinM is set.
                IntRes = laserRadarDevice.FinishQvcCalibrationProcedure();
                System.Threading.Thread.Sleep(1000);
                if (IntRes != 0)
                {
                    StringBuilder InstrumentErrorMessage = new(MAX_ERRORSTRING_LENGTH);
                    this.laserRadarDevice.GetErrorMessage(IntRes, InstrumentErrorMessage);
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{Properties.Resources.PopUpQVCCalculationFailedWIthError}: {IntRes.ToString()}\n{InstrumentErrorMessage}", Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StepByStepQVC");
                    this.SetInstrumentErrorMessageForScript(IntRes);
                    return;
                }
                if (MainWinM != null)
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Parameters uploaded to the controller. ", StatusBarMessage.Information, 10000, "StepByStepQVC");
                }

            }
            catch (Exception ex)
            {
                // Any exception ends the sequence with a log entry only; the method returns
                // nothing, so outcomes show only through message boxes, the status bar and
                // SetInstrumentErrorMessageForScript.
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }
    }
}
