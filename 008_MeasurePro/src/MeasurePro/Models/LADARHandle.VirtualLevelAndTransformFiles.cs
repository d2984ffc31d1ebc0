/*
 * Drives the laser radar device for virtual level, pointing, snapshot images, servo mode, GUI
 * settings and weather data, and reads the calibration files that stitch the laser radar to a
 * laser tracker accessory. Most methods follow one pattern: check IsDeviceConnected, call
 * laserRadarDevice, treat a return of 0 as success, and on any other code record it with
 * SetInstrumentErrorMessageForScript and log it. Exceptions are caught and logged, so callers get
 * the -1 default or whatever code was already stored. CreatePlaneFromVirtualLevel calls
 * VirtualLevel before it reads the frame. State shared with the rest of the class includes
 * CurrentLRMode, PointToDone, ScaleBarTestInProgress, LDi360FileRead, LTandi360Detected and this
 * instrument's DisplayName entry in MeasureProUtilities.StitchTransformationMatrix.
 */
using LadarInterfaceCSharpWrapper;
using log4net.Repository.Hierarchy;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasureProSetting = MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Microsoft.Win32;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Diagnostics.Eventing.Reader;
using System.Diagnostics.Tracing;
using System.IO;
using System.IO.Pipes;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Runtime.Remoting.Messaging;
using System.Security.AccessControl;
using System.Text;
using System.Threading;
using System.Timers;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using System.Xml.Linq;

namespace MeasurePro.Models
{
    public partial class LADARHandle : Instrument
    {

        /// <summary>
        /// Applies the api_csharp virtuallevel function to virtual level and
        /// returns the result of this function
        /// </summary>
        /// <returns> integer value of function</returns>
        public int VirtualLevel()
        {
            {
                // Starts at -1, so a disconnected device or an exception thrown before the SDK
                // call returns -1 to the caller.
                int retval = -1;
                try
                {
                    if (IsDeviceConnected)
                    {                       
                        // When this check returns true, the SDK virtual level is not run at all:
                        // the command is reported finished and 0 is returned, just as if the SDK
                        // had succeeded.
                        if (CheckIfPersistanceVirtualLevelFrameSaved())
                        {
                            LogError.logger.Info("Virtual Level: Persistence frame applied" + retval);

                            // On this early path the method reports the command finished itself.
                            // The SDK path below does not call CommandFinished.
                            MeasureProCommandManager.CommandFinished("LD Virtual Level", true);
                            return 0;
                        }

                        // The SDK returns 0 on success. Any other value is an error code, which is
                        // both shown to the user and returned unchanged.
                        retval = laserRadarDevice.VirtualLevel();

                        if (retval !=0)
                        {
                            // The buffer is sized to MAX_ERRORSTRING_LENGTH so the SDK can fill in
                            // the text for retval. That text is appended on a new line after the
                            // numeric code in the message box.
                            var stringbuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                            laserRadarDevice.GetErrorMessage(retval, stringbuilder);
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                           Properties.Resources.PopUpVirtualLevelOperationFailedWithError + ": " + retval + "\n" + stringbuilder, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                           MessageBoxButton.OK, MessageBoxImage.Hand, false, "VirtualLevel");
                            // Stores the failure code so script-driven callers can read the error
                            // after the call.
                            SetInstrumentErrorMessageForScript(retval);
                        }

                        LogError.logger.Info("SDK Returned: " + retval);

                        // Hides the loading animation after the SDK call, whether it succeeded or
                        // failed. The persistence path and the disconnected path leave the
                        // animation as it was.
                        LoadingAnimationModel.Instance.ShowAnimation(false);
                    }
                    else
                        LogError.logger.Warn("LADAR " + Properties.Resources.NotConnected);                  
                    // Returns the SDK code when connected, or -1 when the device is not connected.
                    return retval;
                }
                catch (Exception e)
                {
                    // If the message box or logging throws after the SDK call, retval already
                    // holds the SDK code, so that code is returned instead of -1.
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                return retval;
            }
        }

        /// <summary>
        /// Same flow as VirtualLevel(), except applyLevel is passed to the persistence check, which
        /// decides whether the SDK call is skipped.
        /// </summary>
        public int VirtualLevel(bool applyLevel)
        {
            {
                int retval = -1;
                try
                {
                    if (IsDeviceConnected)
                    {                       
                        if (CheckIfPersistanceVirtualLevelFrameSaved(applyLevel))
                        {
                            LogError.logger.Info("Virtual Level: Persistence frame applied" + retval);

                            MeasureProCommandManager.CommandFinished("LD Virtual Level", true);
                            return 0;
                        }

                        retval = laserRadarDevice.VirtualLevel();

                        if (retval !=0)
                        {
                            var stringbuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                            laserRadarDevice.GetErrorMessage(retval, stringbuilder);
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                           Properties.Resources.PopUpVirtualLevelOperationFailedWithError + ": " + retval + "\n" + stringbuilder, MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                           MessageBoxButton.OK, MessageBoxImage.Hand, false, "VirtualLevel");
                            SetInstrumentErrorMessageForScript(retval);
                        }

                        LogError.logger.Info("SDK Returned: " + retval);

                        LoadingAnimationModel.Instance.ShowAnimation(false);
                    }
                    else
                        LogError.logger.Warn("LADAR " + Properties.Resources.NotConnected);
                    return retval;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                return retval;
            }
        }
        /// <summary>
        /// Applies the api_csharp getvirtuallevelframe function to virtual level,
        /// creates a plane using the virtual level data retrieved,
        /// and rotates this plane using the orientation of the virtual level
        /// to make the plane normal aligned towards the z direction.
        /// Returns the resulting plane/
        /// </summary>
        /// <returns>A Plane3d</returns>

        public API.Globals.Plane3d CreatePlaneFromVirtualLevel()
        {
            try
            {
                // VirtualLevel() also returns 0 when the persistence check short-circuits, so in
                // that case the frame is read without a fresh SDK virtual level.
                if (VirtualLevel() == 0)
                {
                    // Receives a 3x3 matrix as nine floats, read in row-major order below:
                    // elements 0–2 form the first row, 3–5 the second and 6–8 the third.
                    float[] outside_frame = new float[9];
                    if (laserRadarDevice.GetVirtualLevelFrame(outside_frame) == 0)
                    {
                        // Starts as a plane at the default Point3D with normal (0,0,1). The frame
                        // rotation then turns that normal into the levelled direction; an identity
                        // frame would leave it at (0,0,1).
                        var plane = new API.Globals.Plane3d(new API.Globals.Point3D(), new API.Globals.SpatialVector3d(0, 0, 1));
                        // Builds a Rotation from the 3x3 frame and applies it with the plane's own
                        // Center passed as the second argument, so the returned plane keeps the
                        // same center.
                        plane = plane.Rotate(new API.Globals.Rotation(new API.Globals.Matrix3d(new double[,] { { outside_frame[0], outside_frame[1], outside_frame[2] }, { outside_frame[3], outside_frame[4], outside_frame[5] }, { outside_frame[6], outside_frame[7], outside_frame[8] } })), plane.Center);
                        return plane;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Null is returned when VirtualLevel is non-zero, when GetVirtualLevelFrame is
            // non-zero, or when an exception is thrown.
            return null;
        }
        /// <summary>
        /// This function applies the api_csharp pointto3d function on the input
        /// and returns the result of this function
        /// </summary>
        /// <param name="pointto">Input is of type Point3D</param>
        /// <returns>integer value of function</returns>
        public int PointTo(API.Globals.Point3D pointto, string name = "", double[] inverse_matrix = null)
        {
            int retval = -1;
            try
            {
                // A null point is rejected before either the device path or the simulation path
                // runs, and -1 is returned.
                if(pointto == null)
                {
                    LogError.logger.Warn("Input Point is null.");
                    return retval;
                }
                if (IsDeviceConnected)
                {
                    Vector3 point = new Vector3();
                    // Without inverse_matrix the coordinates are sent as given, narrowed from
                    // double to float. With one, InversePoint first maps the point using
                    // DisplayName and the matrix, and the mapped point is sent instead.
                    if (inverse_matrix == null)
                    {
                        point.x = (float)pointto.X;
                        point.y = (float)pointto.Y;
                        point.z = (float)pointto.Z;
                    }
                    else
                    {
                        MeasureProUtilities.InversePoint(pointto, out API.Globals.Point3D inverse_point, DisplayName, inverse_matrix);
                        point.x = (float)inverse_point.X;
                        point.y = (float)inverse_point.Y;
                        point.z = (float)inverse_point.Z;
                    }


                    // Starts the move. Only a return of 0 leads to the wait for completion and the
                    // encoder read below.
                    retval = laserRadarDevice.PointTo3d(point);

                    // On failure the method returns at once, without waiting for the move or
                    // updating the encoder values. The point logged is the caller's point, not the
                    // mapped one.
                    if(retval !=0)
                    {
                        var stringbuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                        laserRadarDevice.GetErrorMessage(retval, stringbuilder);
                        LogError.logger.Info("SDK Returned: " + retval + ", Point Sent to SDK: "+pointto.ToString());
                        SetInstrumentErrorMessageForScript(retval);
                        return retval;
                    }

                    // Clears the completion flag before polling. The loop re-checks it every 10 ms
                    // until other code sets it true, and it has no time limit, so the calling
                    // thread blocks until then.
                    PointToDone = false;
                    LogError.logger.Info("Point Sent to SDK: "+pointto.ToString());
                    while (!PointToDone)
                    {
                        Thread.Sleep(10);
                    }
                    // Once the move has completed, the current azimuth and elevation encoder
                    // readings are copied into the view model.
                    RealTimeData real_time_data = new RealTimeData();
                    laserRadarDevice.GetRealTimeData(ref real_time_data);
                    LADARViewModel.LREncoderAz = real_time_data.encoder_az;
                    LADARViewModel.LREncoderEl = real_time_data.encoder_el;
                   return retval;
                }

                else if (MainWindowM.SimulationModeON)
                {
                    // In simulation mode there is no SDK call: the point is converted locally and
                    // pushed to the real-time display, and 0 is returned.
                    Vector3 point = new Vector3();
                    if (inverse_matrix == null)
                    {
                        point.x = (float)pointto.X;
                        point.y = (float)pointto.Y;
                        point.z = (float)pointto.Z;
                    }
                    else
                    {
                        MeasureProUtilities.InversePoint(pointto, out API.Globals.Point3D inverse_point, DisplayName, inverse_matrix);
                        point.x = (float)inverse_point.X;
                        point.y = (float)inverse_point.Y;
                        point.z = (float)inverse_point.Z;
                    }


                    // The three tuple items from CartesianToSpherical are passed straight after x,
                    // y and z into the display data.
                    var spherical_coordinates = MeasureProUtilities.CartesianToSpherical(point.x, point.y, point.z);
                    API.Globals.LADARRealTimeDataForDisplay laserRadarRealTimeDataForDisplay =
                        new API.Globals.LADARRealTimeDataForDisplay(point.x, point.y, point.z, spherical_coordinates.Item1, spherical_coordinates.Item2, spherical_coordinates.Item3);
                    LADARViewModel.UpdateLADARRealTimeInfo(laserRadarRealTimeDataForDisplay);
                    retval = 0;
                }

                else
                {
                    // The device is not connected and simulation is off, so retval stays -1.
                    LogError.logger.Warn("LADAR " + Properties.Resources.NotConnected);
                }
                return retval;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Only the exception path reports "LD PointTo" as finished, and it reports it as
                // failed.
                MeasureProCommandManager.CommandFinished("LD PointTo", false);
                return retval;
            }
        }


		/// <summary>
		/// This function applies the GetSnapshotImage function of the laser radar device
		/// and returns the result of this function
		/// </summary>
		/// <param name="image">Input is a SnapshotImage struct that receives the image.</param>
		/// <returns>An integer, LADAR handler value of function; the image will also be stored </returns>
		public int GetSnapshotImage(ref SnapshotImage image)
        {
            {
                int retval = -1;
                try
                {
                    // When not connected, -1 is returned and image is left untouched.
                    if (IsDeviceConnected)
                    {
                        // The SDK fills image through the ref parameter. On a non-zero return its
                        // contents should not be relied on.
                        retval = laserRadarDevice.GetSnapshotImage(ref image);
                        if (retval !=0)
                        {
                            var stringbuilder = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                            laserRadarDevice.GetErrorMessage(retval, stringbuilder);
                            LogError.logger.Debug("LaserRadarGetSnapshotImage:Unsuccessful SDK Returned" + retval);
                            SetInstrumentErrorMessageForScript(retval);
                            return retval;
                        }
                        LogError.logger.Debug("GetSnapshotImage: SDK Returned" + retval);
                    }
                    return retval;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                }
                return retval;
            }
        }

        /// <summary>
        /// Update the Laser radar settings labels and is called whenever we 
        /// want to refresh the labels
        /// </summary>

        public void UpdateLaserRadarSettingsLabels()
        {
            LADARViewModel.UpdateLaserRadarSettingsLabels();
        }


        /// <summary>
        /// Reads the 3x3 virtual level frame without a connection check and shows it in a modal
        /// dialog. Returns 0 once the dialog closes, or -1 on an SDK error or an exception.
        /// </summary>
        public int ShowVirtualLevelInfo()
        {
            try
            {
                float[] virtual_level = new float[9];
                if (laserRadarDevice.GetVirtualLevelFrame(virtual_level) == 0)
                {
                    var diag = new LRVirtualLevelDisplayDialog(virtual_level);
                    // ShowDialog blocks until the user closes the dialog, so the method returns
                    // only after that.
                    diag.ShowDialog();
                    return 0;
                }
                return -1;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return -1;
            }
        }
        /// <summary>
        /// Sends the air temperature, pressure and humidity values set in the view model to the
        /// device. There is no connection check, and the SDK return value is discarded.
        /// </summary>
        public void SetWeatherStationData()
        {
            laserRadarDevice.SetWeatherStationData(LADARViewModel.LRSetAirTemp, LADARViewModel.LRSetAirPressure, LADARViewModel.LRSetAirHumidity);
        }


		/// <summary>
		/// Applies the api_csharp switchmodetoservo and switchmodetoidle functions to
		/// switch the mode of laser radar
		/// </summary>
		/// <returns> returns the current mode with enum type api_csharp_instrumentservomode</returns>

        public API.Globals.InstrumentServoMode ChangeMode()
        {
            // The SDK code is only logged. The method returns CurrentLRMode, so a caller detects a
            // failure by seeing that the returned mode is unchanged.
            int retval = -1;
            try
            {
                // Works as a toggle: Servo switches to Idle, and Idle or Off switches to Servo.
                if (CurrentLRMode != API.Globals.InstrumentServoMode.Servo)
                {
                    // CurrentLRMode changes only when the SDK returns 0. A failed switch leaves
                    // the previous mode in place, and that mode is returned.
                    retval = laserRadarDevice.SwitchModeToServo();
                    if(retval != 0)
                    {
                        SetInstrumentErrorMessageForScript(retval);
                    }
                    else
                    {
                        CurrentLRMode = API.Globals.InstrumentServoMode.Servo;
                    }
                }
                else
                {
                    retval = laserRadarDevice.SwitchModeToIdle();
                    if (retval != 0)
                    {
                        SetInstrumentErrorMessageForScript(retval);
                    }
                    else
                    {
                        CurrentLRMode = API.Globals.InstrumentServoMode.Idle;
                    }
                }
                LogError.logger.Info("SDK Returned: " + retval);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            
            // Returns the mode after the attempt. Any exception leaves CurrentLRMode as it was
            // before the call.
            return CurrentLRMode;
        }

        /// <summary>
        /// This function calls the LaserInterface Function to setting LadarGUISettings 
        /// </summary>
        public int UpdateLRGuiSettigs()
        {
                int retval = -1;
                try
                {
                    // The null check comes before IsDeviceConnected, so a missing device object is
                    // logged like a disconnected one and -1 is returned.
                    if (laserRadarDevice!=null && IsDeviceConnected)
                    {
                        // LadarGUISettings is passed by ref, so the SDK is able to write values
                        // back into the field.
                        retval = laserRadarDevice.SetLadarGuiSettings(ref LadarGUISettings);
                        if (retval !=0)
                        {
                            SetInstrumentErrorMessageForScript(retval);
                        }
                    LogError.logger.Info("LD Settings Updated with SDK return " + retval);
                    }
                    else
                    {
                        LogError.logger.Info("Device is not connected or device is null");
                    }

                    return retval;
                }
                catch (Exception e)
                {
                    LogError.logger.Error("Exception Message: " + e.Message);
                    LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                    return retval;
                }

            
        }
		/// <summary>
		/// This function perform the scalebar test, receives the scalebar points and toolball names to collect the ToolBallScan 
		/// </summary>
		/// <param name="toolball_scan_points">A list of Point3d where the points are the measured location of the ToolBalls</param>
		/// <param name="toolball_scan_points_names">The names of the toolballs, one for each point</param>
		public List<API.Globals.APIFeatureBase> ScaleBarTest(List<API.Globals.Point3D> toolball_scan_points,
            List<string> toolball_scan_points_names)
        {
            // This list is both the return value and the list the completion handler adds to, so
            // its entries arrive in completion order.
            List<API.Globals.APIFeatureBase> centre_points = new List<API.Globals.APIFeatureBase>();


            try
            {
                // Without a connection the empty list is returned and no scan is started.
                if (!IsDeviceConnected)
                {
                    LogError.logger.Info("LADAR " + Properties.Resources.NotConnected);
                    return centre_points;
                }

                //This function subscribes and accepts toolball_scan_point data from the LaserInterface then should collect this
                //toolball data in a list and return that list as the return value for this function





                ManualResetEvent SphereCentreReceived = new ManualResetEvent(false);
                SphereCentreReceived.Reset();
                // Adds the sphere only when the scan succeeded, but signals the wait on every
                // completion. Failed balls therefore add no entry, and the result can be shorter
                // than the input, with positions no longer matching the input indices.
                ToolBallDataCompletedDelegate handler = (sender, e) =>
                {
                    if (e.Success)
                    {
                        centre_points.Add(e.SphereFeature);
                        LogError.logger.Info("ToolBallScan Completed: ");
                    }
                    else
                    {
                        LogError.logger.Info("ToolBallScan Not Completed: ");
                    }
                    SphereCentreReceived.Set();
                };
                int index = 0;
                // Subscribed before the first scan starts so that no completion is missed, and
                // removed again after the loop.
                ToolBallDataCompleteEvent += handler;
                LogError.logger.Info("ScaleBar Scan Started: ");
                // Raised for the whole scan sequence and lowered after the handler is removed.
                ScaleBarTestInProgress = true;
                foreach (API.Globals.Point3D point in toolball_scan_points)
                {
                    // Cleared before each scan so that the signal from the previous ball cannot
                    // satisfy this ball's wait.
                    SphereCentreReceived.Reset();
                    // Names are taken by position, so toolball_scan_points_names must have at
                    // least as many entries as there are points. A shorter list throws, and the
                    // catch returns the centres collected so far.
                    StartToolBallScan(point, toolball_scan_points_names[index],null,null,true);
                    index++ ;
                    int i = 0;
                    // Each pass waits up to 3 s for the signal, then sleeps 10 ms. With i stopping
                    // at 60, that allows 61 waits, about 183.6 s per ball at most, before moving
                    // on to the next ball.
                    while (!SphereCentreReceived.WaitOne(TimeSpan.FromSeconds(3)) && i < 60)
                    {
                        i++;
                        Thread.Sleep(10);
                    }
                    // i reaches 60 when the waits ran out. The loop then simply continues with the
                    // next ball, and that ball has no entry in the result.
                    if (i >= 60)
                    {
                        // index has already been incremented, so the number logged is the ball's
                        // 1-based position times 3: for example, 6 for the second ball, whatever
                        // the actual elapsed time.
                        LogError.logger.Info("One of the toolball in scale bar timed out: " + index * 3+" s");
                    }
                }
                ToolBallDataCompleteEvent -= handler;
                ScaleBarTestInProgress = false;
                return centre_points;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return centre_points;
            }
        }



        /// <summary>
        /// Return codes: 0 means the matrix was stored; -1 means the file was not found, an
        /// exception occurred, or the LT is present but something is disconnected; -2 means no
        /// combo tracker exists; -3 means the matrix does not have 16 values; -4 means the file
        /// name does not contain a connected serial number.
        /// </summary>
        public int ReadLDi360TransformationMatrixFile(String file_name = null)
        {
            int retval = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    // The paired tracker is found by ComboTrackerInstrumentName. The file is read
                    // only when both the LD and that tracker are connected.
                    var LTHandle = MainWinM.GetLTInstrument(ComboTrackerInstrumentName);
                    if (LTHandle != null && LTHandle.IsDeviceConnected)
                    {
                        // The LT side of the key is the tracker accessory's serial number, not the
                        // tracker's own serial number.
                        var LTserialNumber = LTHandle.LaserTrackerSwHwInfo.AccSerialNumber;
                        var LDserialNumber = LadarSwHwInfo.SerialNumber;
                        var acc_model = LTHandle.AccessoryModel;
                        var Accessory = API.Globals.LDLTComboStitchingAccessory.None;
                        // I360 maps to i360, and Sts1 or Sts2 map to STS. Every other accessory
                        // model is treated as ThreeSMRs, and its serial is replaced by the literal
                        // "3SMRs" for naming and matching.
                        if (acc_model == api_csharp.lt.AccessoryModel.I360)
                        {
                            Accessory = API.Globals.LDLTComboStitchingAccessory.i360;
                        }
                        else if (acc_model == api_csharp.lt.AccessoryModel.Sts1 || acc_model == api_csharp.lt.AccessoryModel.Sts2)
                        {
                            Accessory = API.Globals.LDLTComboStitchingAccessory.STS;
                        }else
                        {
                            Accessory = API.Globals.LDLTComboStitchingAccessory.ThreeSMRs;
                            LTserialNumber = "3SMRs";
                        }
                        // The default name is the LD serial and the LT key joined by an
                        // underscore. For example, LD serial S1 with accessory serial S2 gives
                        // S1_S2.prm, stored under the LaserRadar folder of
                        // ParameterDirectorySettings.
                        var file_name_constant = LDserialNumber+"_"+LTserialNumber;
                        // A caller-supplied path is used only if it exists. Otherwise the default
                        // path replaces it, so a missing custom file silently falls back to the
                        // default file.
                        if (string.IsNullOrEmpty(file_name) || !File.Exists(file_name))
                        {
                            file_name = Path.Combine(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar") , file_name_constant + ".prm");
                        }
                        if (!File.Exists(file_name))
                        {
                            LogError.logger.Warn(file_name + " Not Found");
                            return retval;
                        }
                        // Both serial checks are substring tests on the whole path, so any path
                        // containing both serials passes. With ThreeSMRs, the path must contain
                        // "3SMRs".
                        if (!file_name.Contains(LTserialNumber))
                        {
                            LogError.logger.Warn(file_name + " was created for a different accessory : " + LTserialNumber);
                            return -4;
                        }
                        if (!file_name.Contains(LDserialNumber))
                        {
                            LogError.logger.Warn(file_name + " was created for a different LD. Connected LD serial number : "+ LDserialNumber);
                            return -4;
                        }
                        // The file must hold a JSON object at its root. If it does not, the cast
                        // throws, the catch logs it, and -1 is returned.
                        var ld2lTaccessoryCalibrationDataJsonFile = (JObject)JToken.ReadFrom(new JsonTextReader(new StreamReader(file_name)));
                        LD2LTaccessoryComboCalibrationData = new API.Globals.LD2LTaccessoryComboCalibrationData(ld2lTaccessoryCalibrationDataJsonFile, Accessory);
                        // Sixteen values are treated as a 4x4 transform. They are copied into the
                        // shared StitchTransformationMatrix under DisplayName; the entry is
                        // created once and overwritten on later reads.
                        if (LD2LTaccessoryComboCalibrationData.LD2LTaccessoryTransformationFrame.Count == 16)
                        {
                            // The flag is set only on a successful read and is not cleared on
                            // failure here, so an earlier success stays recorded.
                            LDi360FileRead = true;
                            if (!MeasureProUtilities.StitchTransformationMatrix.ContainsKey(DisplayName))
                            {
                                MeasureProUtilities.StitchTransformationMatrix.Add(DisplayName, new double[16]);
                            }
                            LD2LTaccessoryComboCalibrationData.LD2LTaccessoryTransformationFrame.CopyTo(MeasureProUtilities.StitchTransformationMatrix[DisplayName], 0);
                            retval = 0;
                            LogError.logger.Info("Calibration Matrix Read Successfully");
                        }
                        else
                        {
                            LogError.logger.Warn("Matrix size is not 16");
                            retval = -3;
                        }

                        // Marshalled to the UI thread. The calibration ribbon button is shown
                        // after every read attempt that gets this far, including the -3 case.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali, API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                        });
                    }
                    else
                    {
                        // The tracker exists but one of the two devices is disconnected: the
                        // button is still shown and retval stays -1. Only a missing tracker yields
                        // -2.
                        if (MainWinM.GetLTInstrument(ComboTrackerInstrumentName) != null)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali, API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                            });
                        }
                        else
                        {
                            LogError.logger.Warn("LT or LD is not connected");
                            retval = -2;
                        }
                    }
                }
                else
                {
                    // The LD is disconnected: the button is shown if a combo tracker exists, so
                    // this path returns -1 unless the tracker is missing, in which case it returns
                    // -2.
                    if(MainWinM.GetLTInstrument(ComboTrackerInstrumentName) != null)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali, API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                        });
                    }
                    else
                    {
                        LogError.logger.Warn("LT or LD is not connected");
                        retval = -2;
                    }
                }

                return retval;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return retval;
            }
        }

        /// <summary>
        /// Reads the same calibration file with the same return codes as
        /// ReadLDi360TransformationMatrixFile. It also refuses ThreeSMRs in API internal mode,
        /// marks the tracker and accessory as detected, and prompts the user to collect the
        /// accessory-specific starting point.
        /// </summary>
        public int ReadLD2LTaccessoryTransformationMatrixFile(String file_name = null)
        {
            int retval = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    var LTHandle =  MainWinM.GetLTInstrument(ComboTrackerInstrumentName);
                    if (LTHandle != null && LTHandle.IsDeviceConnected)
                    {
                        var LTserialNumber = LTHandle.LaserTrackerSwHwInfo.AccSerialNumber;
                        var LDserialNumber = LadarSwHwInfo.SerialNumber;
                        var acc_model = LTHandle.AccessoryModel;
                        var Accessory = API.Globals.LDLTComboStitchingAccessory.None;
                        if (acc_model == api_csharp.lt.AccessoryModel.I360)
                        {
                            Accessory = API.Globals.LDLTComboStitchingAccessory.i360;
                        }
                        else if (acc_model == api_csharp.lt.AccessoryModel.Sts1|| acc_model == api_csharp.lt.AccessoryModel.Sts2)
                        {
                            Accessory = API.Globals.LDLTComboStitchingAccessory.STS;
                        }
                        else
                        {
                            Accessory = API.Globals.LDLTComboStitchingAccessory.ThreeSMRs;
                            LTserialNumber = "3SMRs";
                        }
                        // This check runs before any file lookup, so in API internal mode a
                        // three-SMR setup returns -4 even when a matching file exists.
                        if (MainWindow.APIInternalMode && Accessory == API.Globals.LDLTComboStitchingAccessory.ThreeSMRs)
                        {
                            LogError.logger.Warn("3 SMR Stitching is Not Enabled.");
                            return -4;
                        }
                        var file_name_constant = LDserialNumber + "_" + LTserialNumber;
                        if (string.IsNullOrEmpty(file_name) || !File.Exists(file_name))
                        {
                            file_name = Path.Combine(Path.Combine(MeasureProSetting.MPSettings.ParameterDirectorySettings, "LaserRadar"), file_name_constant + ".prm");
                        }
                        if (!File.Exists(file_name))
                        {
                            LogError.logger.Warn(file_name + " Not Found");
                            return retval;
                        }
                        // As in the other reader, these are substring checks on the full path
                        // against the accessory key and the LD serial.
                        if (!file_name.Contains(LTserialNumber))
                        {
                            LogError.logger.Warn(file_name + " was created for a different accessory : " + LTserialNumber);
                            return -4;
                        }
                        if (!file_name.Contains(LDserialNumber))
                        {
                            LogError.logger.Warn(file_name + " was created for a different LD. Connected LD serial number : " + LDserialNumber);
                            return -4;
                        }
                        var ld2lTaccessoryCalibrationDataJsonFile = (JObject)JToken.ReadFrom(new JsonTextReader(new StreamReader(file_name)));
                        LD2LTaccessoryComboCalibrationData = new API.Globals.LD2LTaccessoryComboCalibrationData(ld2lTaccessoryCalibrationDataJsonFile, Accessory);
                        // On success the 16 values replace this instrument's
                        // StitchTransformationMatrix entry, which is where pointing and stitching
                        // read the transform from.
                        if (LD2LTaccessoryComboCalibrationData.LD2LTaccessoryTransformationFrame.Count == 16)
                        {
                            LDi360FileRead = true;
                            if (!MeasureProUtilities.StitchTransformationMatrix.ContainsKey(DisplayName))
                            {
                                MeasureProUtilities.StitchTransformationMatrix.Add(DisplayName, new double[16]);
                            }
                            LD2LTaccessoryComboCalibrationData.LD2LTaccessoryTransformationFrame.CopyTo(MeasureProUtilities.StitchTransformationMatrix[DisplayName], 0);
                            retval = 0;
                            LogError.logger.Info("Calibration Matrix Read Successfully");
                        }
                        else
                        {
                            LogError.logger.Warn("Matrix size is not 16");
                            retval = -3;
                        }
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali, API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                        });
                        // Set for every read attempt that reaches this point, whatever the parse
                        // result was.
                        LTandi360Detected = true;
                        // Uses the flag rather than retval, so a prior successful read still
                        // triggers the prompt even when this read returned -3.
                        if (LDi360FileRead)
                        {
                            // The i360 message is the default. STS and ThreeSMRs each replace it
                            // with their own instruction.
                            string msg = Properties.Resources.PopupPleaseCollecti360PointToStartWith;
                            if(Accessory == API.Globals.LDLTComboStitchingAccessory.STS)
                            {
                                msg = Properties.Resources.PopupPleaseCollectSTSPointToStartWith;
                            }else if (Accessory == API.Globals.LDLTComboStitchingAccessory.ThreeSMRs)
                            {
                                msg = Properties.Resources.PopupPleaseCollect3SMRPointToStartWith;
                            }
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, msg,
                                   MeasurePro.Properties.Resources.PopUpMeasureProLADARHandle,
                            MessageBoxButton.OK, MessageBoxImage.Asterisk, false, "ReadLD2LTaccessoryTransformationMatrixFile");
                        }
                    }
                    else
                    {
                        if (MainWinM.GetLTInstrument(ComboTrackerInstrumentName) != null)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali, API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                            });
                        }
                        else
                        {
                            LogError.logger.Warn("LT or LD is not connected");
                            retval = -2;
                        }
                    }
                }
                else
                {
                    if (MainWinM.GetLTInstrument(ComboTrackerInstrumentName) != null)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali, API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                        });
                    }
                    else
                    {
                        LogError.logger.Warn("LT or LD is not connected");
                        retval = -2;
                    }
                }
                return retval;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return retval;
            }
        }

    }
}
