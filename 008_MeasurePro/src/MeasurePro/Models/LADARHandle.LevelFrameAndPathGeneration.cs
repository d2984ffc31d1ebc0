/*
 * Restores a saved virtual level frame from the registry, copies instrument GUI settings into the
 * view model, writes the scanning state to a file, and turns device results into tree features.
 * AddGetPointFromLDSDK stores a measured point as a PointFeature and keeps the raw value.
 * AddGeneratedPath reads a generated scan path back from the SDK, stitches it into the 360 frame
 * when one exists, and stores it with that last point. The Generate methods convert a circle,
 * cylinder or sphere into instrument coordinates, fill an SDK parameter struct, set
 * SaveGeneratedPaths and ask the SDK for a path. Nonzero codes from the configuring and generating
 * calls go to SetInstrumentErrorMessageForScript, which raises an event carrying the SDK's message
 * text. Every method except ReadToNull catches and logs its own exceptions instead of throwing
 * them to callers.
 */
using API.Globals;
using LadarInterfaceCSharpWrapper;
using FeatureType = API.Globals.FeatureType;
using Vector3D = API.Globals.Vector3D;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text;
using System.Windows;
using System.Windows.Media;
using static LadarInterfaceCSharpWrapper.LadarInterface;
using Brushes = System.Windows.Media.Brushes;

namespace MeasurePro.Models
{
    public partial class LADARHandle : Instruments.Instrument
    {
        /// <summary>
        /// Last found check if persistance is found.
        /// </summary>
        private bool CheckIfPersistanceVirtualLevelFrameSaved()
        {
            // Reads a saved frame from HKCU under a key named by the instrument serial number,
            // asks the user on the UI thread whether to apply it, and sends it to the device; true
            // is returned only when the frame was applied and the SDK returned 0.
            try
            {
                // Check in the registry if the frame was saved.
                String DeviceKeyPath = @"SOFTWARE\TorneFen\VirtualLevel\" + LadarSwHwInfo.SerialNumber;
                // The key is opened writable; a null result means the key is absent, and control
                // falls through to the warning and false at the end.
                RegistryKey persistVirtualLevelKey = Registry.CurrentUser.OpenSubKey(DeviceKeyPath, true);
                if (persistVirtualLevelKey != null)
                {
                    // Check if we have any value inside this key previously saved
                    if (persistVirtualLevelKey.ValueCount > 0)
                    {
                        // Check if the Virtual Level is in the appropriate format
                        string[] frameData = persistVirtualLevelKey.GetValue("VL").ToString().Split(',');

                        // The stored value must split into exactly nine comma-separated parts; for
                        // example "1,0,0,0,1,0,0,0,1" passes, while eight or ten parts are
                        // rejected before the device is touched. If other values exist but "VL"
                        // does not, GetValue returns null, ToString throws, and the catch returns
                        // false.
                        if (frameData.Length != 9)
                        {
                            LogError.logger.Warn("Persistence frame not correct. Size: " + frameData.Length);
                            return false;
                        }
                        else
                        {
                            //Check if the user wants to use the Frame
                            bool button_pressed = false;
                            // The dialog runs through InvokeUIAction; button_pressed is captured
                            // by the lambda and read afterwards, so it holds whatever the dialog
                            // result set.
                            MeasureProUtilities.InvokeUIAction(
                            () =>
                            {
                                button_pressed = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPersistenceVirtualLevelFrameFoundDoYouWantToApply, Properties.Resources.PopUpMeasureProLADARHandle, MessageBoxButton.YesNo, MessageBoxImage.Question, functionName: "CheckIfPersistanceVirtualLevelFrameSaved") ==
                                        MessageBoxResult.Yes;
                            });

                            // Answering No falls through to the final warning and returns false.
                            if (button_pressed)
                            {
                                //Apply the frame and save it in the LADAR instance
                                float[] frame = new float[9];
                                for (int i = 0; i < 9; i++)
                                {
                                    // float.Parse throws on a part that is not a number, which
                                    // ends in the catch and returns false; the device is called
                                    // only after all nine values parsed.
                                    frame[i] = float.Parse(frameData[i]);
                                }
                                // A nonzero SDK code is logged, reported through the error event,
                                // and turned into false.
                                int call = laserRadarDevice.SetVirtualLevelFrame(frame);
                                if (call != 0)
                                {
                                    LogError.logger.Info("SDK Returned: " + call);
                                    SetInstrumentErrorMessageForScript(call);
                                    return false;
                                }
                                return true;
                            }
                        }
                    }
                }
                // Reached when the key is absent, holds no values, or the frame was not applied.
                LogError.logger.Warn("Registry key not found: ");
                return false;
            }
            catch (Exception e)
            {

                // Any exception, including registry access and parse errors, is logged and turned
                // into false.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        /// <summary>
        /// Override to check if persistance is founds.
        /// </summary>
        private bool CheckIfPersistanceVirtualLevelFrameSaved(bool applyLevel)
        {
            // Same lookup and validation as the parameterless overload but with no dialog:
            // applyLevel decides whether the frame is applied, and with applyLevel false the
            // method returns false even when a valid nine-part frame is stored.
            try
            {
                // Check in the registry if the frame was saved.
                String DeviceKeyPath = @"SOFTWARE\TorneFen\VirtualLevel\" + LadarSwHwInfo.SerialNumber;
                RegistryKey persistVirtualLevelKey = Registry.CurrentUser.OpenSubKey(DeviceKeyPath, true);
                if (persistVirtualLevelKey != null)
                {
                    // Check if we have any value inside this key previously saved
                    if (persistVirtualLevelKey.ValueCount > 0)
                    {
                        // Check if the Virtual Level is in the appropriate format
                        string[] frameData = persistVirtualLevelKey.GetValue("VL").ToString().Split(',');

                        if (frameData.Length != 9)
                        {
                            LogError.logger.Warn("Persistence frame not correct. Size: " + frameData.Length);
                            return false;
                        }
                        else
                        {
                            if (applyLevel)
                            {
                                //Apply the frame and save it in the LADAR instance
                                float[] frame = new float[9];
                                for (int i = 0; i < 9; i++)
                                {
                                    frame[i] = float.Parse(frameData[i]);
                                }
                                int call = laserRadarDevice.SetVirtualLevelFrame(frame);
                                if (call != 0)
                                {
                                    LogError.logger.Info("SDK Returned: " + call);
                                    SetInstrumentErrorMessageForScript(call);
                                    return false;
                                }
                                // True only when the SDK accepted the frame with code 0.
                                return true;
                            }
                        }
                    }
                }
                LogError.logger.Warn("Registry key not found: ");
                return false;
            }
            catch (Exception e)
            {

                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return false;
            }
        }

        ///<summary>
        ///Reads an inputstream until null is found. Generates a String representation.
        ///</summary>
        ///<param name="info">Character array that holds the incoming data.</param>
        ///<returns>Returns the String representation of the character array.</returns>
        private string ReadToNull(char[] info)
        {
            // Builds a string from the whole array and cuts it at the first null character; { 'a',
            // 'b', '\0', 'x' } gives "ab", and an array with no null yields all of its characters.
            var sb = new string(info);
            var nullLocation = sb.IndexOf('\0');
            if (nullLocation >= 0)
                sb = sb.Substring(0, nullLocation);
            return sb;
        }

        /// <summary>
        /// Get the GUI settings and display them in the GUI
        /// </summary>
        private int GetLRGuiSettigsAndUpdate()
        {
            // Stays -1 when the device is null or not connected, so callers get -1 without any SDK
            // call.
            int call = -1;
            LadarGuiSettings guiSettings = new LadarGuiSettings();
            try
            {
                // Both checks must pass; otherwise nothing in the view model changes.
                if ((laserRadarDevice != null) && IsDeviceConnected)
                {
                    // An error is reported but does not return early; the view model below is
                    // filled from whatever guiSettings holds after the call.
                    call = laserRadarDevice.GetLadarGuiSettings(out guiSettings);

                    if (call != 0)
                    {
                        SetInstrumentErrorMessageForScript(call);
                    }
                    // The scan resolution enum value is used directly as the combo box index.
                    LADARViewModel.ScanResolutioncomboBoxSelectedIndex = (int)guiSettings.scan_resolution;
                    if (guiSettings.automatic_parking == LadarGuiSettings.AutomaticParking.Enable)
                    {
                        LADARViewModel.LADARSettings.LDParkSettings = true;
                    }
                    else
                    {
                        // Any automatic_parking value other than Enable or Disable leaves
                        // LDParkSettings unchanged.
                        if (guiSettings.automatic_parking == LadarGuiSettings.AutomaticParking.Disable)
                        {
                            LADARViewModel.LADARSettings.LDParkSettings = false;
                        }
                    }
                }
                // The SDK code is returned to the caller; the catch also returns the last value
                // call was given.
                LogError.logger.Debug("GetLRGuiSettigsAndUpdate: SDK Returned: " + call);
                return call;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                return call;
            }
        }

        /// <summary>
        /// 0-If not scanning 
        /// 1-If scanning
        /// Save it to a file.    
        /// </summary>
        /// <param name="isScanning"></param>
        private void UpdateScanningStatusToFile(int isScanning)
        {
            try
            {
                // The writer is opened with append false, so the file is overwritten each time and
                // holds one line with the value passed.
                using (StreamWriter file = new StreamWriter(ScanStatusDumpFileName, false))
                {
                    file.WriteLine(isScanning);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Turns a device measurement into a PointFeature in the tree and raises
        /// LadarTaskUpdateEvent with GetPoint; with taskSuccess false only the failure sound plays
        /// before the event. With batchGetPoint true the point is read from the device here,
        /// otherwise point_out is used as passed.
        /// </summary>
        private void AddGetPointFromLDSDK(Vector3 point_out, bool batchGetPoint = true, bool taskSuccess = true)
        {
            try
            {
                // data is created with taskSuccess, so subscribers see the same outcome that chose
                // the branch below.
                LDTaskUpdateArgs data = new LDTaskUpdateArgs(taskSuccess, this.DisplayName);
                if (taskSuccess)
                {
                    if (batchGetPoint)
                        laserRadarDevice.GetMeasuredPoint(ref point_out);
                    // The point is copied into a Point3D so it can be stitched and stored as
                    // feature geometry.
                    Point3D getp = new Point3D(point_out.x, point_out.y, point_out.z);

                    // When a 360 frame exists, StitchPoint updates getp into that reference frame
                    // before the feature is built, so the feature holds the stitched coordinates.
                    if (I360FrameAvailable())
                    {
                        // 360 frame available, stitch point into reference frame
                        MeasureProUtilities.StitchPoint(getp, DisplayName);
                    }

                    // The feature takes its name from LastestGePointValueString, is typed as a
                    // measured point and is tagged with the LADAR instrument type.
                    PointFeature point_generated_set_point = new PointFeature(new FeatureDetails(LastestGePointValueString, FeatureType.Point, FeatureNominalType.Measured), getp) { DeviceUsed = InstrumentType.LADAR };
                    // Weather data is parsed from the view model's text fields; a field
                    // double.Parse cannot read throws, which skips the tree insert and the event.
                    // In simulation mode no weather data is attached.
                    if (!MainWindowM.SimulationModeON)
                    {
                        PointWeatherData weatherData = new PointWeatherData(double.Parse(LADARViewModel.LrBodyTempText), double.Parse(LADARViewModel.LrAirTempText), double.Parse(LADARViewModel.LrAirPressureText), double.Parse(LADARViewModel.LrAirHumidityText), MaterialTemp);
                        point_generated_set_point.WeatherData.Add(weatherData);
                    }

                    point_generated_set_point.InstrumentName = this.DisplayName;
                    point_generated_set_point.DevicePositionName = this.ActiveDevicePositionName;
                    // The tree insert returns the name it used, and that name is what subscribers
                    // receive as DisplayName.
                    data.DisplayName = MainWinM.TreeModel.InsertPointFromInstrument(point_generated_set_point, CoordinateFrame, DisplayName);
                    // Scripts can read the new point's feature name through the "Point" variable.
                    MainWinM.ScriptHandle.StoreVariable("Point", point_generated_set_point.FeatureDetails.FeatureName);
                    // The raw point, not the stitched getp, is kept as lastestGetPointValue, which
                    // AddGeneratedPath passes into each GeneratedPath it creates.
                    lastestGetPointValue = point_out;
                    data.DataAssociated = getp;
                    this.PlaySound(API.Globals.PlaySound.DataCollectionSuccess);
                }
                else
                {
                    this.PlaySound(API.Globals.PlaySound.DataCollectionFailed);
                }
                // The event is raised on success and failure alike; data carries which.
                data.LDUpdateEvent = LDUpdateEvent.GetPoint;
                LadarTaskUpdateEvent?.Invoke(this, data);

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Updates a class that is reported to the ScriptingHandle.For Scripting purpose
        /// </summary>
        /// <param name="errorCode"></param>
        private void SetInstrumentErrorMessageForScript(int errorCode)
        {
            try
            {
                // The buffer is given MAX_ERRORSTRING_LENGTH capacity so the SDK can write its
                // message text for the code into it.
                StringBuilder sbm = new StringBuilder(MAX_ERRORSTRING_LENGTH);
                laserRadarDevice.GetErrorMessage(errorCode, sbm);
                InstrumentSDKErrorUpdateArgs data = new InstrumentSDKErrorUpdateArgs(sbm.ToString());
                // Subscribers receive the SDK's text for the code, not the number itself.
                InstrumentSDKErrorUpdateEvent?.Invoke(this, data);

            }
            catch (Exception e)
            {

                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reads the path the SDK generated, optionally stores it in the tree, and raises
        /// LadarTaskUpdateEvent with PathGenerated and the stored path name; the name stays empty
        /// when savePaths is false or too few points came back.
        /// </summary>
        private void AddGeneratedPath(bool savePaths)
        {
            try
            {

                // data is created with true as its success argument, which the branch below
                // checks.
                LDTaskUpdateArgs data = new LDTaskUpdateArgs(true, this.DisplayName);
                string internal_name = "";
                if (data.Sucess) //If we have a valid path. Then Save it
                {
                    ScanPathPoint[] array = null;
                    int nPoints = 0;

                    //Get Length of Scan Path Point to construct the array
                    laserRadarDevice.GetGeneratedPath(null, ref nPoints);
                    LogError.logger.Info("Path Generated. Size: " + nPoints + ", savePaths: " + savePaths);

                    if (savePaths)
                    {
                        array = new ScanPathPoint[nPoints];
                        laserRadarDevice.GetGeneratedPath(array, ref nPoints);

                        // Trims the array to the count the second call reported, in case it
                        // differs from the first.
                        Array.Resize(ref array, nPoints);

                        // The point count is shown in the view.
                        LADARViewModel.LrPlaneScanPointNum = nPoints.ToString();

                        // A path of zero or one point is handled as a failed generation: the user
                        // is told to check the search focus and the event reports failure.
                        if (nPoints > 1)
                        {
                            if (I360FrameAvailable())
                            {
                                // 360 frame available, stitch target points into reference frame
                                for (int n = 0; n < array.Length; n++)
                                {
                                    // Only Jog entries have their positions stitched; entries with
                                    // other actions keep instrument coordinates.
                                    if (array[n].action == ScanPathAction.Jog)
                                    {
                                        Point3D getp = new Point3D(array[n].position.point.x, array[n].position.point.y, array[n].position.point.z);

                                        MeasureProUtilities.StitchPoint(getp, DisplayName);

                                        // Updates the x,y,z points
                                        array[n].position.point.x = (float)getp.X;
                                        // Stitched double coordinates are narrowed back to float
                                        // to fit the SDK struct.
                                        array[n].position.point.y = (float)getp.Y;
                                        array[n].position.point.z = (float)getp.Z;
                                    }
                                }
                            }

                            // The path is stored with the last point recorded by
                            // AddGetPointFromLDSDK and the active device position name.
                            GeneratedPath path_generated_set_point = new GeneratedPath(array.ToArray(), lastestGetPointValue, ActiveDevicePositionName);

                            path_generated_set_point.InstrumentName = this.DisplayName;

                            internal_name = string.Empty;
                            // The tree insert and script variable run through InvokeUIAction;
                            // internal_name is captured by the lambda and is what the event sends
                            // below.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                internal_name = MainWinM.TreeModel.InsertPath(path_generated_set_point, InstrumentType.LADAR);
                                // If 360 frame exists, then mark the generated path as already in lt frame
                                if (I360FrameAvailable())
                                {
                                    LogError.logger.Info("Converted Generated path to LT Frame.");
                                    // Marks the stored path as already in the laser tracker frame,
                                    // matching the stitching applied to its Jog points above.
                                    MainWinM.TreeModel.GetPath(internal_name).InLaserTrackerFrame = true;
                                }

                                MainWinM.ScriptHandle.StoreVariable("PathName", internal_name);
                            });

                        }
                        else
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MeasureProUtilities.DisplayMessageBox($"{MethodBase.GetCurrentMethod().Name}", $"{Properties.Resources.PopUpLADARPathGenerationFailedPleaseCheckIfSearchFocusHasBeenCompleted}", $"{Properties.Resources.PopUpMeasureProLADARHandle}", MessageBoxButton.OK, MessageBoxImage.Information, functionName: "AddGeneratedPath");
                            });
                            // Mark action as Failed
                            data.Sucess = false;
                        }
                    }
                    // The event is raised whether or not the path was saved.
                    data.LDUpdateEvent = LDUpdateEvent.PathGenerated;
                    data.DataAssociated = internal_name;
                    LadarTaskUpdateEvent?.Invoke(this, data);

                    // SaveGeneratedPaths is set back to true after each path handled here, so a
                    // false written by a Generate method before its SDK call lasts only until this
                    // method runs.
                    SaveGeneratedPaths = true;
                    array = null;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #region Planar Scanning - Task

        /// <summary>
        /// Starts a workflow for generating paths for circle
        /// </summary>
        public int GenerateCirclePath(float x, float y, float z, float r, float normalX, float normalY, float normalZ, bool savePath = true)
        {
            // -1 is returned when the device is not connected or null; otherwise the code from
            // GeneratePlanarPathForCircle.
            int call = -1;

            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        ScanParamsCircleCSharp circle_scan_params = new ScanParamsCircleCSharp();

                        // Center and normal go to the SDK as given, with no frame conversion,
                        // unlike the Circle3d overload.
                        Vector3 center = new Vector3 { x = x, y = y, z = z };
                        Vector3 normal = new Vector3 { x = normalX, y = normalY, z = normalZ };
                        circle_scan_params.circle_centre = center;
                        circle_scan_params.circle_radius = r;
                        circle_scan_params.direction_vector = normal;
                        // Area around the feature and line spacing come from the shared path
                        // generation settings, as in the cylinder method.
                        circle_scan_params.area_around_circle = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                        circle_scan_params.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                        // IsVerticalScanning false selects horizontal scan lines, true selects
                        // vertical.
                        if (LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning == false)
                        {
                            circle_scan_params.direction = ScanDirection.Horizontal;
                        }
                        else
                        {
                            circle_scan_params.direction = ScanDirection.Vertical;
                        }

                        LogError.logger.Info("Parameters for feature generation: Center - " + circle_scan_params.circle_centre + " Radius - " + circle_scan_params.circle_radius + " Normal - " + circle_scan_params.direction + " Area - " + circle_scan_params.area_around_circle
                                             + " Spacing - " + circle_scan_params.line_spacing + " Direction - " + circle_scan_params.direction);
                        // The flag is set before the SDK call, so it is already in place when the
                        // generated path is handled.
                        SaveGeneratedPaths = savePath;
                        call = laserRadarDevice.GeneratePlanarPathForCircle(ref circle_scan_params);

                        if (call != 0)
                        {
                            SetInstrumentErrorMessageForScript(call);
                        }
                        LogError.logger.Info("SDK Returned: " + call + ", SaveGeneratedPaths: " + SaveGeneratedPaths);
                    }
                }
                else
                {
                    LogError.logger.Warn("LADAR is not connected");
                }
            }
            catch (Exception e)
            {
                // Inputs and settings are logged with the exception to help reproduce the failure.
                LogError.logger.Error(String.Format("Exception Input Details: X:{0},Y:{1},Z:{2},NX:{3},NY:{4},NZ:{5},path generation:{6},Radius{7}", x, y, z, normalX, normalY, normalZ, LADARViewModel.LADARSettings.LADARPathGenerationSettings.ToString(), r));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return call;
        }

        /// <summary>
        /// Generate Circle Path from "nominal" circle. Uses Teaching Frame or IA if existent
        /// </summary>
        /// <param name="circleFeature"></param>
        /// <param name="savePath"></param>
        public void GenerateCirclePath(Circle3d circleFeature, bool savePath = true)
        {
            // This overload returns nothing; an SDK failure is reported only through the error
            // event.
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        ScanParamsCircleCSharp circle_scan_params = new ScanParamsCircleCSharp();

                        // The circle is taken out of the active frame and brought into instrument coordinates.
                        Point3D circleCenter = new Point3D((float)circleFeature.GetCenter().X, (float)circleFeature.GetCenter().Y, (float)circleFeature.GetCenter().Z);
                        // Two steps: ConvertToFrameInverse undoes the active frame of the active
                        // device position, then InversePoint applies this instrument's inverse
                        // mapping to give ladarCenter.
                        circleCenter.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(DisplayName));
                        MeasureProUtilities.InversePoint(circleCenter, out Point3D ladarCenter, DisplayName);
                        Vector3D circleNormal = new Vector3D(circleFeature.GetNormal().X, circleFeature.GetNormal().Y, circleFeature.GetNormal().Z);
                        // The normal takes the matching two steps for a direction:
                        // ConvertToNormalToFrame, then InverseRotateNormals into instrument
                        // coordinates.
                        MeasureProUtilities.InverseRotateNormals(circleNormal.ConvertToNormalToFrame(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition()), out Vector3D ladarNormal, DisplayName);
                        Vector3 center = new Vector3 { x = (float)ladarCenter.X, y = (float)ladarCenter.Y, z = (float)ladarCenter.Z };
                        Vector3 normal = new Vector3 { x = (float)ladarNormal.x, y = (float)ladarNormal.y, z = (float)ladarNormal.z };
                        circle_scan_params.circle_centre = center;
                        // The radius is taken from the feature unchanged by the conversions.
                        circle_scan_params.circle_radius = (float)circleFeature.Radius;
                        circle_scan_params.direction_vector = normal;
                        circle_scan_params.area_around_circle = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                        circle_scan_params.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                        if (LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning == false)
                        {
                            circle_scan_params.direction = ScanDirection.Horizontal;
                        }
                        else
                        {
                            circle_scan_params.direction = ScanDirection.Vertical;
                        }

                        LogError.logger.Info("Parameters for feature generation: Center - " + circle_scan_params.circle_centre.x + ", " + circle_scan_params.circle_centre.y + ", " + circle_scan_params.circle_centre.z + " Radius - " + circle_scan_params.circle_radius + " Normal - " + circle_scan_params.direction_vector.x + ", " + circle_scan_params.direction_vector.y + ", " + circle_scan_params.direction_vector.z + " Area - " + circle_scan_params.area_around_circle
                                             + " Spacing - " + circle_scan_params.line_spacing + " Direction - " + circle_scan_params.direction);
                        SaveGeneratedPaths = savePath;
                        // The SDK code is logged and sent to the error event but not returned.
                        int call = laserRadarDevice.GeneratePlanarPathForCircle(ref circle_scan_params);

                        if (call != 0)
                        {
                            SetInstrumentErrorMessageForScript(call);
                        }
                        LogError.logger.Info("SDK Returned: " + call + ", SaveGeneratedPaths: " + SaveGeneratedPaths);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Generate Cylinder Path from any "nominal" cylinder. Uses Teaching Frame of IA if existent
        /// </summary>
        /// <param name="cylinderFeature"></param>
        /// <param name="savePath"></param>
        public int GenerateCylinderPath(CylinderFeature cylinderFeature, bool savePath = true)
        {
            // Returns -1 when not connected or no device, otherwise the code from
            // GeneratePlanarPathForCylinder.
            int call = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        //Here we have to apply the correct Inverse IA or TF so that the path is in the correct frame
                        //-1) Check if the Circle Axis is not around 90 degrees to the Cylinder Axis by cheking the ANGLE between the vector AB and Cylinder Axis vector (if around 45 degress the circles must be flipped)
                        //0) Get the Cylinder Center and Axis
                        Point3D cylinderCenter = new Point3D(cylinderFeature.GetCenter());
                        cylinderCenter.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(DisplayName));
                        Point3D ladarCenter;
                        MeasureProUtilities.InversePoint(cylinderCenter, out ladarCenter, DisplayName);
                        Vector3D cylinderAxis = new Vector3D(cylinderFeature.GetAxis());
                        MeasureProUtilities.InverseRotateNormals(cylinderAxis.ConvertToNormalToFrame(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition()), out Vector3D ladarAxis, DisplayName);
                        // Angle between the line from the instrument origin to the converted
                        // center and the cylinder axis; for a center at (0,0,1000) and axis
                        // (0,0,1) the dot product is 1 and the angle 0°.
                        double angleInDegree = Math.Acos(ladarCenter.ToVector.Normalized.ToMathVector().Dot(ladarAxis.Normalized)) * 180 / Math.PI;
                        // When the axis lies within 45° of that line of sight, pointing either
                        // way, the scan center is replaced by the nearer end circle; 150° gives
                        // 180 - 150 = 30 and qualifies, while 90° keeps the cylinder center.
                        if ((angleInDegree < 45) || ((180.0 - angleInDegree) < 45)) //This is not exact since we don't have the correct center, but for this test it will work
                        {
                            Point3D circleCenterFlipped = new Point3D(cylinderFeature.CircleCenter1);
                            circleCenterFlipped.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(DisplayName));
                            MeasureProUtilities.InversePoint(circleCenterFlipped, out Point3D circleCenterAndAxisLADARFlipped, DisplayName);
                            Point3D circleCenterFlippedEnd = new Point3D(cylinderFeature.CircleCenter2);
                            circleCenterFlippedEnd.ConvertToFrameInverse(MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(DisplayName));
                            MeasureProUtilities.InversePoint(circleCenterFlippedEnd, out Point3D circleCenterAndAxisLADARFlippedEnd, DisplayName);
                            //Get the distance from the Laserscanner to both measured points and the one closer is the one that we use
                            ladarCenter = circleCenterAndAxisLADARFlipped.ToMathVector.Length > circleCenterAndAxisLADARFlippedEnd.ToMathVector.Length ? circleCenterAndAxisLADARFlippedEnd : circleCenterAndAxisLADARFlipped;
                        }


                        //1)Apply it to the Cylinder center Use the Inverse Function of that Frame for the Laserscanner 
                        //2)Format it to the Format accepted by the LASerscanner SDK
                        ScanParamsCylinderCSharp cylinderScanParams = new ScanParamsCylinderCSharp();
                        Vector3 center = new Vector3 { x = (float)ladarCenter.X, y = (float)ladarCenter.Y, z = (float)ladarCenter.Z };
                        // The converted axis is passed as is, keeping the feature's direction
                        // sign.
                        Vector3 axis = new Vector3 { x = (float)ladarAxis.x, y = (float)ladarAxis.y, z = (float)ladarAxis.z };
                        cylinderScanParams.center = center;
                        // Radius and height are taken from the feature without conversion.
                        cylinderScanParams.radius = (float)cylinderFeature.Radius;
                        cylinderScanParams.height = (float)cylinderFeature.Height;
                        cylinderScanParams.direction_vector = axis;
                        cylinderScanParams.area_around_feature = LADARViewModel.LADARSettings.LADARPathGenerationSettings.AreaAoundTheFeature;
                        cylinderScanParams.line_spacing = LADARViewModel.LADARSettings.LADARPathGenerationSettings.ScanResolution;

                        if (LADARViewModel.LADARSettings.LADARPathGenerationSettings.IsVerticalScanning == false)
                        {
                            cylinderScanParams.direction = ScanDirection.Horizontal;
                        }
                        else
                        {
                            cylinderScanParams.direction = ScanDirection.Vertical;
                        }

                        LogError.logger.Info($"Parameters for feature generation: Center - {cylinderScanParams.center.x}, {cylinderScanParams.center.y}, {cylinderScanParams.center.z} Radius - {cylinderScanParams.radius} Height - {cylinderScanParams.height} Axis - {cylinderScanParams.direction_vector.x}, {cylinderScanParams.direction_vector.y}, {cylinderScanParams.direction_vector.z} "
                            + $"Area - {cylinderScanParams.area_around_feature} Spacing - {cylinderScanParams.line_spacing} Direction - {cylinderScanParams.direction}");
                        SaveGeneratedPaths = savePath;
                        // The SDK code is returned to the caller after any error is reported.
                        call = laserRadarDevice.GeneratePlanarPathForCylinder(ref cylinderScanParams);

                        if (call != 0)
                        {
                            SetInstrumentErrorMessageForScript(call);
                        }
                        LogError.logger.Info("SDK Returned: " + call + ", SaveGeneratedPaths: " + SaveGeneratedPaths);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return call;
        }

        /// <summary>
        /// Starts a workflow to Generate Sphere
        /// </summary>
        public void GenerateSpherePath(float x, float y, float z, float r, bool savePath = true)
        {
            // Center coordinates go to the SDK as given, with no frame conversion, and the SDK
            // code is not returned.
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        ScanParamsSphere sphere_scan_params = new ScanParamsSphere();

                        Vector3 center = new Vector3 { x = x, y = y, z = z };
                        sphere_scan_params.sphere_centre = center;
                        sphere_scan_params.sphere_radius = r;
                        // Spiral parameters are fixed values here, identical in both sphere
                        // overloads, not taken from the path generation settings.
                        sphere_scan_params.scan_flat = false;
                        sphere_scan_params.percent_of_radius_to_be_covered = 1;
                        sphere_scan_params.spiral_pitch = 0.1f;
                        SaveGeneratedPaths = savePath;
                        int call = laserRadarDevice.GenerateSpiralPath(ref sphere_scan_params);

                        if (call != 0)
                        {
                            SetInstrumentErrorMessageForScript(call);
                        }
                        LogError.logger.Info("SDK Returned: " + call + ", SaveGeneratedPaths: " + SaveGeneratedPaths);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error(String.Format("Exception Input Details: X:{0},Y:{1},Z:{2},radius:{3}", x, y, z, r));
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Generate Sphere Path
        /// </summary>
        /// <param name="sphereFeature"></param>
        /// <param name="savePath"></param>
        public int GenerateSpherePath(Sphere sphereFeature, bool savePath = true)
        {
            // Returns -1 when not connected or no device, otherwise the code from
            // GenerateSpiralPath.
            int call = -1;
            try
            {
                if (IsDeviceConnected)
                {
                    if (laserRadarDevice != null)
                    {
                        ScanParamsSphere sphere_scan_params = new ScanParamsSphere();

                        Point3D center = new Point3D(sphereFeature.GetCenter());

                        // A nominal sphere that was updated from a measurement is converted out of
                        // the alignment frame recorded at that update; any other sphere is
                        // converted out of the active frame of the active device position.
                        if ((sphereFeature.FeatureDetails.FeatureNominalType == FeatureNominalType.Nominal) && sphereFeature.FeatureDetails.WasUpdatedFromMeasuredToNominal)
                        {
                            var frameInList = MainWinM.TreeModel.GetDevicePositionAlignmentFrame(sphereFeature.FeatureDetails.AlignmentNameWhenUpdatedFromMeasuredToNominal);
                            center.ConvertToFrameInverse(frameInList);
                            LogError.logger.Info("Converted Measured Point " + sphereFeature.DisplayName + " to this Frame: " + frameInList.DisplayName + " . New Center: " + center);
                        }
                        else
                        {
                            var activeFrame = MainWinM.TreeModel.GetActiveFrameInActiveDevicePosition(DisplayName);
                            center.ConvertToFrameInverse(activeFrame);

                            LogError.logger.Info("Converted Measured Point " + sphereFeature.DisplayName + " to this Frame: " + activeFrame.DisplayName + " . New Center: " + center);
                        }

                        // The frame-free center is then mapped into this instrument's coordinates
                        // before it is sent.
                        MeasureProUtilities.InversePoint(center, out Point3D ladarCenter, DisplayName);

                        Vector3 newCenter = new Vector3 { x = (float)ladarCenter.X, y = (float)ladarCenter.Y, z = (float)ladarCenter.Z };
                        sphere_scan_params.sphere_centre = newCenter;
                        sphere_scan_params.sphere_radius = (float)sphereFeature.Radius;
                        sphere_scan_params.scan_flat = false;
                        sphere_scan_params.percent_of_radius_to_be_covered = 1;
                        sphere_scan_params.spiral_pitch = 0.1f;
                        SaveGeneratedPaths = savePath;
                        // The SDK code is returned to the caller after any error is reported.
                        call = laserRadarDevice.GenerateSpiralPath(ref sphere_scan_params);

                        if (call != 0)
                        {
                            SetInstrumentErrorMessageForScript(call);
                        }
                        LogError.logger.Info("SDK Returned: " + call + ", SaveGeneratedPaths: " + SaveGeneratedPaths);
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return call;
        }
        #endregion
    }
}
