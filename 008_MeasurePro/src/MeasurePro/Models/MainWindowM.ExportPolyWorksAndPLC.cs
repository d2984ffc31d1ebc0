/*
 * Applies scanner settings, exports tree items, builds a three-feature coordinate frame, passes
 * point clouds and macro files to an external application whose handle DLL is loaded at run time,
 * and connects or disconnects the PLC and SPC instruments for the main window model. Every public
 * method catches exceptions and logs both message and stack trace. Each method that returns an
 * MPError.ErrorCode starts from MP_TASK_FAILED and changes it only on a path that finishes or
 * detects a specific failure. Instruments are looked up in TreeModel on each call. Dialog and
 * property work goes through MeasureProUtilities.InvokeUIAction, while device calls run on worker
 * tasks bounded by Constants.DeviceConnectionTimeout, and the stored connection status decides
 * what a Toggle request does.
 */
using log4net;
namespace MeasurePro.Models
{
    using API.Globals;
    using FeatureType = API.Globals.FeatureType;
    using PLCSettings = MeasurePro.Dialogues.PLCSettings;
    using MeasurePro.CommandManager;
    using MeasurePro.Dialogues;
    using MeasurePro.DialoguesModels;
    using MeasurePro.Properties;
    using MeasurePro.Utilities;
    using MeasurePro.Utilities.ErrorHandle;
    using MeasurePro.Views;
    using MeasurePro.Wrappers;
    using MathNet.Numerics.LinearAlgebra.Double;
    using Microsoft.Win32;
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System;
    using System.Collections;
    using System.Collections.Concurrent;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.IO;
    using System.IO.Ports;
    using System.Management;
    using System.Reflection;
    using System.Runtime.InteropServices;
    using System.Security.Cryptography;
    using System.Threading.Tasks;
    using System.Web.Http;
    using System.Windows;
    using System.Windows.Controls;
    using System.Windows.Threading;
    using Markdig;

    public partial class MainWindowM : WithNotification
    {
        #region Public member functions
        /// <summary>
        /// Function to Set the IScan Settings
        /// </summary>
        /// <param name="resolution">The resolution to be set</param>
        /// <param name="exposure">The exposure to be set</param>
        /// <param name="laserType">The laserType to be set</param>
        /// <param name="marker">The marker to be set</param>
        /// <param name="alarm">The alarm to be set</param>
        public MPError.ErrorCode IScanLiteSettings(double resolution, double exposure, IScanLiteLaserType laserType, IScanLiteMarkerSize marker, bool alarm)
        {
            // Starting from failure means any exception below, such as no active scanner, returns
            // MP_TASK_FAILED without further handling.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The settings object from the active scanner's view model is changed in place, so
                // each assignment below takes effect on it directly, even if a later one throws.
                var Settings = GetActiveIScan().IScanViewModel.IScanSettings;
                // The double inputs are narrowed to float, so values lose precision; for example
                // 0.1 is stored as the nearest float, not exactly 0.1.
                Settings.Resolution = (float)resolution;
                Settings.Exposure = (float)exposure;
                // The cast between the two enums keeps the underlying number and is not
                // range-checked, so the API enum must use the same numbering as
                // emScannerLaserType.
                Settings.ScannerLaserType = (emScannerLaserType)laserType;
                Settings.DistanceAlarmOnOff = alarm;
                // Exactly one of the three marker flags ends up true. Any value other than 3 mm or
                // 6 mm, including an undefined enum value, falls through to the 12 mm case.
                if (marker == IScanLiteMarkerSize.Marker3mm)
                {
                    Settings.Marker3 = true;
                    Settings.Marker6 = false;
                    Settings.Marker12 = false;
                }
                else if (marker == IScanLiteMarkerSize.Marker6mm)
                {
                    Settings.Marker3 = false;
                    Settings.Marker6 = true;
                    Settings.Marker12 = false;
                }
                else
                {
                    Settings.Marker3 = false;
                    Settings.Marker6 = false;
                    Settings.Marker12 = true;
                }
                // Success is set only after all settings have been assigned without an exception.
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Function to export items
        /// </summary>
        /// <param name="names">The list of selected nodes</param>
        /// <param name="path">The path in which to export</param>
        /// <param name="compress">The option whether to zip or not</param>
        /// <returns>The Error Code</returns>
        public MPError.ErrorCode ExportItemsFunc(List<string> names, string path, bool compress, ImportExportFileKind type, API.Globals.ExportDataFormat format, API.Globals.ExportFileExtension extension)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The loading animation covers the whole export; it is hidden at the end of the
                // try block only when no exception reaches this method's catch.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // All dialog and export work runs inside the action passed to InvokeUIAction; ret
                // becomes success once that call returns without throwing.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ExportDialog Dialog = new ExportDialog();
                    // Only the four listed kinds map to a parent node type; any other kind leaves
                    // NodeType.None, which is still passed on to the dialog.
                    NodeType Type = NodeType.None;
                    if (type == ImportExportFileKind.Point_Clouds)
                        Type = NodeType.PointCloudsParentNode;
                    if (type == ImportExportFileKind.Points)
                        Type = NodeType.PointsParentNode;
                    if (type == ImportExportFileKind.Features)
                        Type = NodeType.FeaturesParentNode;
                    if (type == ImportExportFileKind.Generated_Path)
                        Type = NodeType.GeneratedPathsParentNode;
                    Dialog.UpdateUiElements(TreeModel, names, Type);

                    // An empty path selects interactive mode: the dialog is shown and exports with
                    // its own choices. If the user does not click OK nothing is exported, yet the
                    // method still returns success.
                    if (path == string.Empty)
                    {
                        Dialog.OnShowDialog();

                        if (Dialog.OkClicked == true)
                        {
                            Dialog.ExportData();
                            // This return leaves only the lambda, not ExportItemsFunc, so the
                            // animation is still hidden and success returned.
                            return;
                        }
                    }
                    else
                    {
                        // With no names the path is not checked or changed and is passed to
                        // ExportData exactly as given.
                        if (names.Count > 0)
                        {
                            // GetDirectoryName yields the folder part of the path, so for
                            // C:\out\part.ply the folder C:\out is created if missing, and for
                            // C:\out\ it is C:\out itself.
                            if (!Directory.Exists(System.IO.Path.GetDirectoryName(path)))
                                Directory.CreateDirectory(System.IO.Path.GetDirectoryName(path));


                            // GetFileName is empty when the path ends in a separator, such as
                            // C:\out\. For a single name Cloud_1 the file becomes Cloud1 plus the
                            // lower-cased extension name, because the underscore removal is
                            // applied to the whole file name, not only the extension.
                            if (System.IO.Path.GetFileName(path) == string.Empty)
                            {
                                // Path.Combine and Path.ChangeExtension return new strings; the
                                // result is assigned back to path before ExportFileDetails is
                                // built. A folder given for several names stays a folder, and
                                // ExportData writes one file per name into it.
                                if (names.Count == 1)
                                    path = System.IO.Path.Combine(path, (names[0] + "." + extension.ToString().ToLower()).Replace("_", ""));
                            }
                            else if (names.Count == 1 || System.IO.Path.HasExtension(path))
                            {
                                // ChangeExtension replaces an existing extension or appends one,
                                // so C:\out\part.txt becomes C:\out\part with the lower-cased
                                // extension name; unlike the folder case, underscores are not
                                // removed here. Several names with an extensionless path such as
                                // C:\out\batch keep the path unchanged.
                                path = System.IO.Path.ChangeExtension(path, extension.ToString().ToLower());
                            }
                        }

                        // DirectoryPath receives the final path, which may by now be a file path
                        // rather than a folder.
                        var Details = new API.Globals.ExportFileDetails()
                        {
                            CompressToZipFolder = compress,
                            DirectoryPath = path,
                            ExportFileExtension = extension,
                            ExportKind = type,
                            ExportDataFormat = format
                        };
                        // This overload exports directly from the given details without showing
                        // the dialog.
                        Dialog.ExportData(Details, names, Type);
                    }
                }, true);

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                LoadingAnimationModel.Instance.HideAnimation();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Function to create 3 feature alignment
        /// </summary>
        /// <param name="feat1">The name of Feature-1</param>
        /// <param name="feat2">The name of Feature-2</param>
        /// <param name="feat3">The name of Feature-3</param>
        /// <param name="axis">The axis</param>
        /// <param name="axis1">State of Axis-1</param>
        /// <param name="axis2">State of Axis-2</param>
        /// <param name="axis3">State of Axis-3</param>
        /// <param name="alignmentName">Name of the Alignment</param>
        /// <param name="addToReport">Bool for adding this alignment to report or not</param>
        public MPError.ErrorCode CreateFrameThreeFeat(string feat1, string feat2, string feat3, AxisForAlignment axis, bool axis1, bool axis2, bool axis3, string alignmentName, bool addToReport)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The primary direction is the normal for planes and circles and the Axis property
                // for every other feature type; the secondary feature is handled the same way
                // below.
                var FeaturePri = TreeModel.GetFeature(feat1);
                Vector3D PrimaryV;
                if (FeaturePri.FeatureDetails.Featuretype == FeatureType.Plane || FeaturePri.FeatureDetails.Featuretype == FeatureType.Circle)
                    PrimaryV = FeaturePri.Normal.ToMathVector();
                else
                    PrimaryV = FeaturePri.Axis;

                var FeatureSec = TreeModel.GetFeature(feat2);
                Vector3D SecondaryV;
                if (FeatureSec.FeatureDetails.Featuretype == FeatureType.Plane || FeatureSec.FeatureDetails.Featuretype == FeatureType.Circle)
                    SecondaryV = FeatureSec.Normal.ToMathVector();
                else
                    SecondaryV = FeatureSec.Axis;

                // The third feature contributes only its center point, which positions the frame.
                var Point = TreeModel.GetFeature(feat3).GetCenter();

                // The 16 values form a 4x4 identity matrix. The same array is passed to
                // ConstructFrame3FeatsTh and then inserted, so the frame stored is whatever values
                // that call leaves in it.
                double[] Alignment = new double[] { 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1, 0, 0, 0, 0, 1 };
                // Each axis flag becomes a sign: true gives +1 and false gives -1, so axis1 true,
                // axis2 false, axis3 true produce {1, -1, 1}.
                var polarities = new int[] { axis1 ? 1 : -1, axis2 ? 1 : -1, axis3 ? 1 : -1 };
                // The frame is inserted only when construction reports true; otherwise nothing is
                // added and ret stays MP_TASK_FAILED.
                if (TreeModel.ConstructFrame3FeatsTh(PrimaryV, SecondaryV, Point, axis, Alignment, polarities) == true)
                {
                    var Info = new AlignmentInfo(alignmentName, false, addToReport, true, true);
                    TreeModel.InsertCoordinateFrame(Alignment, Info);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Function to send Point Clouds to PolyWorks
        /// </summary>
        public void SendPtsToPW()
        {
            try
            {
                // Passing null leaves the choice of point clouds to SendPointCloudsToPolyWorks.
                SendPtsToPW(null);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to send Point Clouds to PolyWorks
        /// </summary>
        /// <param name="names">The name of items to send to PW</param>
        public void SendPtsToPW(List<string> names)
        {
            try
            {
                // The transfer runs on a separate task that is started but not awaited, so the
                // method returns at once. Exceptions thrown inside the task do not reach the catch
                // below, which only covers creating and starting it.
                Task task = new Task(() =>
                {
                    TreeModel.SendPointCloudsToPolyWorks(names, true);
                });
                task.Start();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to run Macros in PolyWorks 
        /// </summary>
        /// <param name="strFileName">The full path of macros file</param>
        /// <returns>Success or Failure</returns>
        public MPError.ErrorCode RunScriptInPW(string strFileName = null)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // With no file given (the ribbon sends "") the user picks one; cancelling leaves
                // it empty, File.Exists then returns false and the method ends with MP_TASK_FAILED.
                if (string.IsNullOrWhiteSpace(strFileName))
                {
                    OpenFileDialog dlg = new OpenFileDialog();
                    // The start folder is read from the same helper under the key "PWScript" that
                    // is passed again with the chosen file below.
                    dlg.InitialDirectory = RapidScanUtility.GetOpenFolder(null, "PWScript");
                    dlg.Title = "Select PolyWorks script to run";
                    dlg.Multiselect = false;
                    dlg.Filter = "All files (*.*)|*.*";
                    // Show open file dialog box 
                    if (dlg.ShowDialog() == true)
                    {
                        RapidScanUtility.GetOpenFolder(dlg.FileName, "PWScript");
                        strFileName = dlg.FileName;
                    }
                }

                // Only an existing file goes on; a missing or empty name skips all loading and
                // leaves ret at MP_TASK_FAILED for the common ending.
                if (File.Exists(strFileName))
                {
                    // The folder is the entry executable's directory, cut at its last backslash,
                    // plus a fixed subfolder and the version setting. For an executable at
                    // C:\App\MP.exe and setting value v it becomes C:\App\Others\PolyWorks\v;
                    // Path.Combine with one argument returns it unchanged.
                    string DLLPath = Path.Combine(Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) + "\\Others\\PolyWorks\\" + MeasureProSetting.MPSettings.PolyWorksVersionSettings);

                    // Updating or adding the entry keeps the key mapped to the folder for the
                    // current version setting, replacing any folder stored by an earlier call.
                    if (MeasureProSplash.AssemblyPaths.ContainsKey("PolyWorks"))
                    {
                        MeasureProSplash.AssemblyPaths["PolyWorks"] = DLLPath;
                    }
                    else
                    {
                        MeasureProSplash.AssemblyPaths.Add("PolyWorks", DLLPath);
                    }
                    LogError.logger.Info("PW Dlls Loaded From : " + DLLPath);

                    string pwLocation = Path.Combine(DLLPath, "libmppolyworkshandle.dll");
                    // A missing handle DLL ends the method early. Early returns skip the common
                    // ending below, so each one calls CommandFinished itself with false.
                    if (!File.Exists(pwLocation))
                    {
                        LogError.LogInfo(log, "RunScriptInPW: " + MeasureProSetting.MPSettings.PolyWorksVersionSettings + " version dll not found.");
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Required files for " + MeasureProSetting.MPSettings.PolyWorksVersionSettings + " version of PolyWorks not found. Please contact Contoso Support or change PolyWorks version in Preferences.", Resources.PopUpMeasureProPolyWorksHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "RunScriptInPW");
                        MeasureProCommandManager.CommandFinished("PolyWorks Run Script", false);
                        return MPError.ErrorCode.MP_INPUTS_INVALID_PARAMETER;
                    }
                    // The handle DLL is loaded by file path, its control type is found by name,
                    // and LoadPw is invoked on a new instance; its result must be a bool for the
                    // cast below.
                    var dllAssembly = Assembly.LoadFile(pwLocation);
                    Type polyWorksClass = dllAssembly.GetType("RenraBex.PolyWorksControl");
                    var controlInstance = Activator.CreateInstance(polyWorksClass);
                    var result = polyWorksClass.GetMethod("LoadPw").Invoke(controlInstance, null);
                    // A false result from LoadPw hides the animation, shows an error and returns
                    // MP_PROJECT_POLYWORKS_NOT_OPEN without running the script.
                    if ((bool)result == false)
                    {
                        LogError.LogInfo(log, "RunScriptInPW: PolyWorks IMInspector is not opened, point clouds transfer skipped");
                        LoadingAnimationModel.Instance.HideAnimation();
                        MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPolyWorksIMInspectNotOpen, Resources.PopUpMeasureProPolyWorksHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "RunScriptInPW");
                        MeasureProCommandManager.CommandFinished("PolyWorks Run Script", false);
                        return MPError.ErrorCode.MP_PROJECT_POLYWORKS_NOT_OPEN;
                    }
                    MethodInfo CallScriptMethod = polyWorksClass.GetMethod("CallScript");
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);
                    // The script call is synchronous through reflection; the animation covers it
                    // and is hidden again below as well, so it is hidden even if Invoke throws.
                    // CallScript returns false when PolyWorks has no current project or the script fails.
                    bool scriptRan = (bool)CallScriptMethod.Invoke(controlInstance, new object[] { strFileName });
                    LoadingAnimationModel.Instance.HideAnimation();
                    ret = scriptRan ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_FAILED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // This ending runs after success, after a failed script, after a skipped file and
            // after a caught exception, and it reports the file name together with the result.
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("PolyWorks Run Script", new object[] { strFileName }, ret);
            return ret;
        }
        #endregion

        #region PLC
        /// <summary>
        /// Function to perform PLC Connection command
        /// </summary>
        /// <returns>The error code of the Connection command</returns>
        public async Task<MPError.ErrorCode> PLCConnectCommandFunc(API.Globals.ConnectionType connectionType = API.Globals.ConnectionType.Toggle)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Toggle acts on the stored status: Connected leads to disconnect and NotConnected
                // to connect. Any other status, such as InstrumentStatus_ConnectionInProgress,
                // does neither and the result stays MP_TASK_FAILED.
                switch (connectionType)
                {
                    case API.Globals.ConnectionType.Toggle:
                        if (PLCInstrumentConnectionStatus == API.Globals.InstrumentConnectionStatus.InstrumentStatus_Connected)
                        {
                            // Task.Run keeps the blocking connect and disconnect off the calling
                            // thread. ConfigureAwait(false) lets the rest resume on any thread,
                            // which is enough here because only ret is returned after it.
                            ret = await Task.Run(() =>
                            {
                                return DisconnectPLC();
                            }).ConfigureAwait(false);
                        }
                        else if (PLCInstrumentConnectionStatus == API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                        {
                            ret = await Task.Run(() =>
                            {
                                return ConnectPLC();
                            }).ConfigureAwait(false);
                        }
                        break;
                    case API.Globals.ConnectionType.Connect:
                        ret = await Task.Run(() =>
                        {
                            return ConnectPLC();
                        }).ConfigureAwait(false);
                        break;
                    case API.Globals.ConnectionType.Disconnect:
                        ret = await Task.Run(() =>
                        {
                            return DisconnectPLC();
                        }).ConfigureAwait(false);
                        break;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Function to obtain the active instance of PLC
        /// </summary>
        /// <returns>The instance of PLC</returns>
        public PLCHandleWelleraM GetActivePLC()
        {
            try
            {
                if (TreeModel != null)
                {
                    // Returns null both when no tree model exists and when the PLC instrument is
                    // not a PLCHandleWelleraM.
                    return TreeModel.GetInstrument(SupportingInstrumentType.PLC) as PLCHandleWelleraM;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Function to get the PLC instance and connect
        /// </summary>
        /// <returns>The error code</returns>
        public MPError.ErrorCode ConnectPLC()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                PLCHandleWelleraM plc = GetActivePLC();
                // Without a PLC the user sees a message box and a status bar note and ret becomes
                // MP_INSTRUMENT_NOT_FOUND; the common ending below still runs and reports a failed
                // connection.
                if (plc == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "PLC " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, Resources.PopUpMeasureProPLCHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ConnectPLC");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("PLC " + Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed, 10000, "ConnectPLC");
                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    // The PLC control is disabled and an in-progress update is sent before
                    // connecting, so the user cannot start a second connect while this one runs.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        PLCEnable = false;
                    }, true);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        //Sends the supporting instrument connection thread update
                        SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this, new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress, SupportingInstrumentType.PLC));
                    }, true);
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);
                    // ConnectDevice runs on a worker task so the wait below can be bounded.
                    Task<MPError.ErrorCode> connectionTask = Task<MPError.ErrorCode>.Factory.StartNew(() =>
                        {
                            return plc.ConnectDevice();
                        });
                    // Wait is bounded by Constants.DeviceConnectionTimeout; a connect that does
                    // not return in time is treated as failed.
                    ret = connectionTask.Wait(Constants.DeviceConnectionTimeout) ? connectionTask.Result : MPError.ErrorCode.MP_TASK_FAILED;
                    // Only a successful connect changes the ribbon image, label and stored status.
                    // On failure the status is left as it was, so the next Toggle tries to connect
                    // again.
                    if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            PLCConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\PLCInstrument\\disconnect.png";
                            PLCConnectionLabel = Resources.Disconnect;
                        }, true);
                        PLCInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_Connected;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // These steps run on every path through the try block, including an exception: the
            // control is re-enabled, the final update carries true only for MP_TASK_SUCCESS, the
            // animation is hidden and the command is reported.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                PLCEnable = true;
            }, true);
            MeasureProUtilities.InvokeUIAction(() =>
            {
                //Sends the supporting instrument connection thread update
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this, new SupportingInstrumentConnectionTaskUpdateArgs(ret == MPError.ErrorCode.MP_TASK_SUCCESS ? true : false, SupportingInstrumentType.PLC));
            }, true);
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("PLC Connect", ret);
            return ret;
        }

        /// <summary>
        /// Function to get the PLC instance and disconnect
        /// </summary>
        /// <returns>The error code</returns>
        public MPError.ErrorCode DisconnectPLC()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                PLCHandleWelleraM plc = GetActivePLC();
                // Without a PLC the method returns MP_TASK_FAILED at once, skipping the status
                // update, animation and CommandFinished below.
                if (plc == null)
                {
                    LogError.logger.Warn("PLC is not initialized.");
                    return ret;
                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    PLCEnable = false;
                }, true);
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // DisconnectDevice runs on a worker task so the wait below can be bounded.
                Task<MPError.ErrorCode> disconnectionTask = Task<MPError.ErrorCode>.Factory.StartNew(() =>
                {
                    return plc.DisconnectDevice();
                });
                // As with connect, a disconnect that does not return in time is treated as
                // failed.
                disconnectionTask.Wait(Constants.DeviceConnectionTimeout);
                // AbortWaitForPLC runs after the wait whatever its outcome, before ret is decided.
                TreeModel.AbortWaitForPLC();
                // IsCompleted is also true for a task that faulted; reading Result then throws an
                // AggregateException, which the catch below logs while ret stays MP_TASK_FAILED.
                ret = disconnectionTask.IsCompleted ? disconnectionTask.Result : MPError.ErrorCode.MP_TASK_FAILED;
                // Only a successful disconnect resets the ribbon image, label and stored status to
                // not connected.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        PLCConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\PLCInstrument\\connect.png";
                        PLCConnectionLabel = Resources.Connect;
                    }, true);
                    PLCInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProUtilities.InvokeUIAction(() =>
            {
                //Sends the supporting instrument connection thread update
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this, new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected, SupportingInstrumentType.PLC));
            }, true);
            MeasureProUtilities.InvokeUIAction(() =>
            {
                PLCEnable = true;
            }, true);
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("PLC Disconnect", ret);
            return ret;
        }

        /// <summary>
        /// Function to get the PLC instance and open PLC settings dialog 
        /// </summary>
        /// <returns>The error code</returns>
        public MPError.ErrorCode OpenPLCSettings()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                PLCHandleWelleraM plc = GetActivePLC();
                if (plc == null)
                {
                    LogError.logger.Warn("PLC is not initialized.");
                    // A missing PLC returns MP_INSTRUMENT_NOT_FOUND without showing any dialog.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                // ShowDialog blocks until the settings dialog closes, and success follows however
                // the user closes it.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    PLCSettings plcSettingDlg = new PLCSettings(plc);
                    plcSettingDlg.ShowDialog();
                }, true);
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }
        #endregion


        #region SPC
        /// <summary>
        /// Function to perform SPC Connection command
        /// </summary>
        /// <returns>The error code of the Connection command</returns>
        public async Task<MPError.ErrorCode> SPCConnectCommandFunc(API.Globals.ConnectionType connectionType = API.Globals.ConnectionType.Toggle)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The branches mirror the PLC command but use SPCInstrumentConnectionStatus with
                // ConnectSPC and DisconnectSPC; a status that is neither Connected nor
                // NotConnected leaves the result at MP_TASK_FAILED.
                switch (connectionType)
                {
                    case API.Globals.ConnectionType.Toggle:
                        if (SPCInstrumentConnectionStatus == API.Globals.InstrumentConnectionStatus.InstrumentStatus_Connected)
                        {
                            ret = await Task.Run(() =>
                            {
                                return DisconnectSPC();
                            }).ConfigureAwait(false);
                        }
                        else if (SPCInstrumentConnectionStatus == API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                        {
                            ret = await Task.Run(() =>
                            {
                                return ConnectSPC();
                            }).ConfigureAwait(false);
                        }
                        break;
                    case API.Globals.ConnectionType.Connect:
                        ret = await Task.Run(() =>
                        {
                            return ConnectSPC();
                        }).ConfigureAwait(false);
                        break;
                    case API.Globals.ConnectionType.Disconnect:
                        ret = await Task.Run(() =>
                        {
                            return DisconnectSPC();
                        }).ConfigureAwait(false);
                        break;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Function to obtain the active instance of SPC
        /// </summary>
        /// <returns>The instance of SPC</returns>
        public SPCHandleM GetActiveSPC()
        {
            try
            {
                if (TreeModel != null)
                {
                    // The result is null both when no tree model exists and when the SPC
                    // instrument is not an SPCHandleM.
                    return TreeModel.GetInstrument(SupportingInstrumentType.SPC) as SPCHandleM;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return null;
        }
        #endregion
    }
}
