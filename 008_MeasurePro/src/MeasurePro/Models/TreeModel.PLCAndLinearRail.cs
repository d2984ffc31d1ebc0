/*
 * Adds script-callable operations, PLC handling and linear rail commands to the tree model. The
 * script calls project a line feature onto a plane, apply feature property values, read tree view
 * children, and register tree view groups as list-valued script variables. When the last PLC type
 * used is IxdaVia, a PLC update event turns the start-scan payload into a script file name inside
 * the default script folder and runs that script on the UI thread. WaitForPLC starts a background
 * wait that lasts until the PLC disconnects or until AbortWaitForPLC cancels the shared token
 * source and signals the shared PLC AutoResetEvent. The linear rail wrappers each look up the
 * connected rail, forward the call to it, and report the outcome to the command manager.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.IO;

using MeasurePro.Utilities;
using API.Globals;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Models.IxdaVia;
using MeasurePro.CommandManager;

namespace MeasurePro.Models
{
    public partial class TreeModel
    {
        #region Custom Methods (Script Calls)
        /// <summary>
        /// Creates a line named name by projecting both endpoints of the line feature featureName1
        /// onto the plane feature featureName2, then inserts it into the tree. Returns
        /// MP_TASK_SUCCESS, or MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE when the projected points
        /// coincide, or MP_TASK_FAILED if any step throws.
        /// </summary>
        public ErrorCode ScriptProjectLinePlane(string name, string featureName1, string featureName2)
        {
            var ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureDetails projectedLineFeatureDetail = new FeatureDetails(name, FeatureType.Line);

                // If a name refers to a feature of another kind, the cast throws and the catch
                // below turns that into MP_TASK_FAILED.
                Segment3d lineFeature = (Segment3d)GetFeature(featureName1);
                Plane3d planeFeature = (Plane3d)GetFeature(featureName2);
                // The projected line takes the nominal type of the source line.
                projectedLineFeatureDetail.UpdateFeatureNominalType(lineFeature.FeatureDetails.FeatureNominalType);

                //project end points to plane
                var dotProduct = (planeFeature.Center - lineFeature.Point1).ToMathVector.Dot(planeFeature.Normal.ToMathVector());
                // dotProduct is the signed distance from the endpoint to the plane along Normal,
                // so adding dotProduct times Normal moves the point onto the plane when Normal has
                // unit length. Example: Center (0,0,5), Normal (0,0,1) and Point1 (1,2,0) give
                // (-1,-2,5)·(0,0,1) = 5 and a projected point of (1,2,5).
                Vector3D projectedPoint1 = new Vector3D(lineFeature.Point1.X + dotProduct * planeFeature.Normal.X,
                                                        lineFeature.Point1.Y + dotProduct * planeFeature.Normal.Y,
                                                        lineFeature.Point1.Z + dotProduct * planeFeature.Normal.Z);
                // The same projection is applied to the second endpoint, reusing dotProduct.
                dotProduct = (planeFeature.Center - lineFeature.Point2).ToMathVector.Dot(planeFeature.Normal.ToMathVector());
                Vector3D projectedPoint2 = new Vector3D(lineFeature.Point2.X + dotProduct * planeFeature.Normal.X,
                                                        lineFeature.Point2.Y + dotProduct * planeFeature.Normal.Y,
                                                        lineFeature.Point2.Z + dotProduct * planeFeature.Normal.Z);

                // A line running along the plane normal has both endpoints land on one point, so
                // no segment can be formed. For example, (0,0,0) and (0,0,3) projected onto the
                // plane z = 5 both become (0,0,5). The comparison is exact, so a nearly parallel
                // line still gives a very short segment that is accepted.
                if (projectedPoint1.Distance(projectedPoint2) == 0)
                {
                    ret = ErrorCode.MP_FEATURE_CREATION_FEATURE_OUT_OF_LINE;
                    MeasureProCommandManager.CommandFinished("Create Projected Line", false);
                    return ret;
                }

                Segment3d projectedLine = new Segment3d(projectedLineFeatureDetail, projectedPoint1.ToPoint, projectedPoint2.ToPoint);
                
                // The feature is inserted under the requested name, and the success report carries
                // all three script arguments.
                InsertFeature(projectedLine, name);

                ret = ErrorCode.MP_TASK_SUCCESS;
                MeasureProCommandManager.CommandFinished("Create Projected Line", new object[] { name, featureName1 ,featureName2},true);
            }
            catch (Exception ex)
            {
                // On any exception the result stays MP_TASK_FAILED and the command is reported as
                // failed.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("Project Line to Plane", false);
            }
            return ret;
        }

        /// <summary>
        /// Copies the script arguments into a new FeatureProperties and applies it to the named
        /// feature through UpdateFeatureProperties, whose code is returned. outlierRejection is
        /// passed to that call separately and is not stored in the properties object. An exception
        /// leaves MP_TASK_FAILED and, unlike the other script calls here, sends no command-finished
        /// report.
        /// </summary>
        public ErrorCode ScriptUpdateFeatureProperties(string name, bool invertNormals, bool displayAnnotations, double gdtToleranceLength, double gdtToleranceAngle,
                                                       double outlierRejection, AutoFeatureExtractPCSelectionType selectionType, FittingType fittingType, List<string> specificPCList,
                                                       double edgeSearch, double depthSearch, double depthOffset, bool extractLocalPlane, double maxSearch, double minSearch,
                                                       AutoFeatureExtractPCSelectionType localType, List<string> localPCList)
        {
            var ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                FeatureProperties prop = new FeatureProperties();
                prop.NormalsInverted = invertNormals;
                prop.DisplayAnnotations = displayAnnotations;
                prop.GDTToleranceLength = gdtToleranceLength;
                prop.GDTToleranceAngle = gdtToleranceAngle;
                prop.AutoFeatureExtractPCSelectionType = selectionType;
                prop.AutoFeatureExtractFittingType = fittingType;
                prop.AutoFeatureExtractPCSelectedNames = specificPCList;
                // maxSearch maps to OuterFittingSelection and minSearch to InnerFittingSelection,
                // so keep this pairing if the signature changes.
                prop.OuterFittingSelection = maxSearch;
                prop.InnerFittingSelection = minSearch;
                prop.EdgeSearchDistance = edgeSearch;
                prop.ExtractLocalPlane = extractLocalPlane;
                prop.DepthSearchRadius = depthSearch;
                prop.DepthOffset = depthOffset;
                prop.LocalPlanePCSelectionType = localType;
                prop.LocalPlanePCSelectedNames = localPCList;

                ret = UpdateFeatureProperties(name, prop, outlierRejection);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Delegates to the tree view model. On an exception the caller gets an empty list rather
        /// than null.
        /// </summary>
        public List<object> FetchTreeviewChildren(string name, NodeType type)
        {
            List<object> itemList = new List<object>();
            try
            {
                itemList = TreeViewModel.FetchTreeviewChildren(name, type);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return itemList;
        }

       
        /// <summary>
        /// Records name as a tree view group and declares a script variable of the same name with
        /// type ListString and an empty initial value, so scripts can refer to the group by name.
        /// </summary>
        public void AssignNewTreeviewGroup(string name)
        {
            try
            {
                MainWindowModel.ScriptHandle.TreeViewGroupList.Add(name);
                MainWindowModel.ScriptHandle.ScriptVariable(name, VariableType.ListString, string.Empty, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Renames a group by removing oldName from the group list and the global script variables,
        /// then registering newName the same way AssignNewTreeviewGroup does. The new variable
        /// starts empty, so a value held under oldName is not carried over. If a later step throws,
        /// the earlier removals stay in effect.
        /// </summary>
        public void RenameGroupScriptVariable(string oldName, string newName)
        {
            try
            {
                MainWindowModel.ScriptHandle.TreeViewGroupList.Remove(oldName);
                MainWindowModel.ScriptHandle.GlobalVariables.Remove(oldName);
                MainWindowModel.ScriptHandle.TreeViewGroupList.Add(newName);
                MainWindowModel.ScriptHandle.ScriptVariable(newName, VariableType.ListString, string.Empty, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        #endregion

        #region PLC associated Methods
        /// <summary>
        /// Handles PLC communication updates by reading the payload according to the PLC type last
        /// used in settings. Only IxdaVia is acted on; other types are ignored.
        /// </summary>
        private void PLCHandleM_PLCCommUpdateEvent(object sender, PLCCommProductIno e)
        {
            try
            {
                switch (DialoguesModels.MeasureProSetting.MPSettings.LastPLCTypeUsed)
                {
                    case PLCType.IxdaVia:
                        // The as cast gives null if the payload is of another type, and
                        // ParseWelleraHiTechScanToChooseScript then does nothing.
                        IxdaViadProdInfo welleRaPLCCallback = e as IxdaViadProdInfo;
                        ParseWelleraHiTechScanToChooseScript(welleRaPLCCallback);
                        break;
                    default:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Starts WaitForPLCTh on a new task and returns at once with MP_TASK_STARTED; the result
        /// of the wait arrives later through the "PLC Wait" command report. A new
        /// CancellationTokenSource is stored on each start, and AbortWaitForPLC cancels whichever
        /// one was stored last.
        /// </summary>
        public ErrorCode WaitForPLC()
        {
            var ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // A call made while the previous task is Running returns MP_TASK_ALREADY_STARTED
                // and leaves the running wait and its token untouched.
                if (WaitForPLCTask == null || WaitForPLCTask.Status != TaskStatus.Running)
                {
                    PLCCancellationTokenSource = new CancellationTokenSource();
                    WaitForPLCTask = new Task(() => WaitForPLCTh());
                    WaitForPLCTask.Start();
                    ret = ErrorCode.MP_TASK_STARTED;
                }
                else
                {
                    LogError.logger.Warn("WaitForPLCTh already running");
                    ret = ErrorCode.MP_TASK_ALREADY_STARTED;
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
        /// Runs the PLC wait: it checks that the controller is connected, then blocks until the PLC
        /// disconnects or the wait is aborted.
        /// </summary>
        private void WaitForPLCTh()
        {
            try
            {
                // Only the PLCHandleWelleraM controller type is handled here. Any other instrument
                // gives null and is treated as not connected.
                PLCHandleWelleraM plcInstrument = GetInstrument(SupportingInstrumentType.PLC, string.Empty) as PLCHandleWelleraM;

                // A missing or disconnected controller ends the wait at once with a failed report,
                // before the inner task is started.
                if (plcInstrument == null || plcInstrument.IsDeviceConnected == false)
                {
                    LogError.logger.Warn("PLC not connected");
                    MeasureProCommandManager.CommandFinished("PLC Wait", false);
                    return;
                }

                // WaitTimeout is in minutes for the current PLC type, so 5 gives 5 * 1000 * 60 =
                // 300000 ms. It limits each single wait on the event, not the total time spent
                // waiting.
                int timeout = DialoguesModels.MeasureProSetting.PLCSettingsDict[plcInstrument.PLCType].WaitTimeout * 1000 * 60; //minutes to ms
                // Use a CancellationTokenSource to cancel the thread if needed

                var cancellationToken = PLCCancellationTokenSource.Token;
                // Start a new Task with the CancellationToken
                Task task = Task.Run(() =>
                {
                    // Exits at once if an abort was requested before the inner task began.
                    cancellationToken.ThrowIfCancellationRequested();
                    // This event is shared with AbortWaitForPLC, which sets it to wake the loop.
                    AutoResetEvent plcWaitEvent = InstrumentsAutoResetEventDict[SupportingInstrumentType.PLC.ToString()];
                    // While loop to keep the thread alive
                    while (plcInstrument.IsDeviceConnected && !cancellationToken.IsCancellationRequested)
                    {
                        // Each time the wait ends, by signal or by timeout, the loop re-checks the
                        // connection and the cancellation and exits on either. If the PLC
                        // disconnects without the event being set, the exit can take up to one
                        // full timeout.
                        plcWaitEvent.WaitOne(timeout);
                    }
                }, PLCCancellationTokenSource.Token);

                try
                {
                    // Wait for the task to finish without blocking the UI thread
                    task.Wait();
                }
                catch (OperationCanceledException ex)
                {
                    LogError.logger.Error("OperationCanceledException Message: " + ex.Message);
                    LogError.logger.Error("OperationCanceledException Stack Trace: " + ex.StackTrace);
                    MeasureProCommandManager.CommandFinished("PLC Wait", false);
                }
                catch (Exception ex)
                {
                    LogError.logger.Error("Exception Message: " + ex.Message);
                    LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                    MeasureProCommandManager.CommandFinished("PLC Wait", false);
                }

                LogError.logger.Warn("WaitForPLCTh Exited!");
                MeasureProCommandManager.CommandFinished("PLC Wait", true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("PLC Wait", false);
            }
        }

        /// <summary>
        /// Asks the connected PLC controller to send its finished-scan message and reports the
        /// returned code under "PLC Send Results". Returns MP_INSTRUMENT_NOT_CONNECTED when no
        /// connected PLCHandleWelleraM instrument is found, and MP_TASK_FAILED on an exception.
        /// </summary>
        public ErrorCode SendFinishedScanToPLC()
        {
            var ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                PLCHandleWelleraM plcInstrument = GetInstrument(SupportingInstrumentType.PLC, string.Empty) as PLCHandleWelleraM;

                if (plcInstrument == null || plcInstrument.IsDeviceConnected == false)
                {
                    LogError.logger.Warn("PLC not connected");
                    MeasureProCommandManager.CommandFinished("PLC Send Results", false);
                    return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                ret = plcInstrument.SendFinishedScan();

                MeasureProCommandManager.CommandFinished("PLC Send Results", ret);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("PLC Send Results", false);
            }
            return ret;
        }

        public ErrorCode AbortWaitForPLC()
        {
            var ret = ErrorCode.MP_TASK_FAILED;
            try
            {
                // Cancel comes before Set so that the waiting loop, when it wakes, already sees
                // the cancellation and exits. In the other order it could wake, find no cancel
                // request, and wait again.
                PLCCancellationTokenSource.Cancel();

                InstrumentsAutoResetEventDict[SupportingInstrumentType.PLC.ToString()].Set(); //terminate PLC wait
                MeasureProCommandManager.CommandFinished("PLC Abort Wait", true);
                ret = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("PLC Abort Wait", false);
            }
            return ret;
        }

        /// <summary>
        /// Turns a start-scan payload into a script path and runs that script. Nothing runs for a
        /// null payload, a null StartScanPayload, an empty name, a path outside the script folder
        /// or a missing file. Each of these cases after the null checks is logged as a warning.
        /// </summary>
        private void ParseWelleraHiTechScanToChooseScript(IxdaViadProdInfo welleRaPLCCallback)
        {
            try
            {
                if (welleRaPLCCallback != null && welleRaPLCCallback.StartScanPayload != null)
                {
                    // The name is taken without an extension; ".apispt" is appended below.
                    string scriptName = welleRaPLCCallback.StartScanPayload.StartScan.ToParseString();
                    if (string.IsNullOrEmpty(scriptName))
                    {
                        LogError.logger.Warn("Incomplete start scan received from PLC: " + scriptName);
                        return;
                    }
                    string scriptFolder = DialoguesModels.MeasureProSetting.ScriptSettings.DefaultScriptPath;
                    string scriptPath = Path.Combine( scriptFolder, scriptName + ".apispt");
                    LogError.logger.Warn("Script Path :" + scriptPath);
                    // Blocks names that climb out of the folder. With folder C:\Scripts, the name
                    // ..\Other\job resolves to C:\Other\job.apispt and is rejected. A rooted name
                    // is also rejected, because Path.Combine then returns that rooted path
                    // unchanged.
                    if (IsPathInsideFolder(scriptFolder, scriptPath) == false)
                    {
                        LogError.logger.Warn("Script Path is outside the script folder. Path Parsed: " + scriptPath);
                        return;
                    }
                    if(File.Exists(scriptPath) == true)
                    {
                        if (string.IsNullOrEmpty(scriptPath) == false)
                        {
                            // Loading and running the script is marshalled to the UI thread
                            // through InvokeUIAction.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                MainWindowModel.LoadAndRunScript(scriptPath);
                            });
                        }
                        else
                        {
                            LogError.logger.Warn("Could Not Find Matching .apispt. Looking for :" + scriptName);
                        }
                    }
                    else
                    {
                        LogError.logger.Warn("Script Path Not Found. Path Parsed: "+ scriptPath);
                    }
                
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return;
        }

        /// <summary>
        /// Returns true when path resolves to a location under baseFolder. Both paths are
        /// normalized with Path.GetFullPath, which resolves . and .. segments and resolves relative
        /// paths against the current directory. A null or empty baseFolder means the current
        /// directory.
        /// </summary>
        private static bool IsPathInsideFolder(string baseFolder, string path)
        {
            string baseFull = Path.GetFullPath(string.IsNullOrEmpty(baseFolder) ? "." : baseFolder);
            // The trailing separator stops a sibling folder with the same prefix from matching:
            // C:\Scripts becomes C:\Scripts\, so C:\Scripts2\job.apispt does not start with it.
            if (!baseFull.EndsWith(Path.DirectorySeparatorChar.ToString()))
            {
                baseFull += Path.DirectorySeparatorChar;
            }
            string fullPath = Path.GetFullPath(path);
            // The comparison is ordinal and ignores case, so C:\scripts\ and C:\Scripts\ count as
            // the same folder.
            return fullPath.StartsWith(baseFull, StringComparison.OrdinalIgnoreCase);
        }
        #endregion

        #region Linear Rail Motion Class

        /// <summary>
        /// Starts a session on the connected linear rail. Every rail wrapper below follows the same
        /// pattern: look up the LinearRail instrument and call it only if it is connected;
        /// otherwise show a failed status bar message with a duration argument of 10 * 1000 = 10000
        /// and return MP_INSTRUMENT_NOT_CONNECTED. An exception leaves MP_TASK_FAILED.
        /// </summary>
        public ErrorCode LinearRailStartSession()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.StartSession();
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailStartSession");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace); 
            }
            // This sits after the try/catch, so the report is sent even when the call throws, with
            // success true only for MP_TASK_SUCCESS.
            MeasureProCommandManager.CommandFinished("LR Start Session", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }

        /// <summary>
        /// Also keeps the main window's enable-user checkbox in step with the rail. The checkbox is
        /// cleared only when the rail confirms the disable, and set again when the call fails or
        /// the rail is not connected. An exception leaves it unchanged.
        /// </summary>
        public ErrorCode LinearRailDisableUser()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.DisableUser();
                    if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MainWindowModel.LinearRailEnableUserChecked = false;
                    }
                    else
                    {
                        MainWindowModel.LinearRailEnableUserChecked = true;
                    } 
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailDisableUser");
                    MainWindowModel.LinearRailEnableUserChecked = true;
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Disable User", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }

        /// <summary>
        /// Forwards a clear-all-errors request to the rail and reports it as "LR Clear All Errors".
        /// </summary>
        public ErrorCode LinearRailClearAllErrors()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.ClearAllErrors();
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailClearAllErrors");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Clear All Errors", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// Forwards a stop-daemon request to the rail and reports it as "LR Stop Daemon".
        /// </summary>
        public ErrorCode LinearRailStopDaemon()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.StopDaemon();
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailStopDaemon");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Stop Daemon", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// Forwards a stop-all-daemons request to the rail and reports it as "LR Stop All Daemon".
        /// </summary>
        public ErrorCode LinearRailStopAllDaemons()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.StopAllDaemons();
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailStopAllDaemons");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Stop All Daemon", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// Passes realTimeDataEventInterval unchanged to the rail's OnMoveReportE; the value is not
        /// checked here.
        /// </summary>
        public ErrorCode OnMoveReportE(double realTimeDataEventInterval)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.OnMoveReportE(realTimeDataEventInterval);
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "OnMoveReportE");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR On Move Report", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// ToolSpeed is passed to SetProp as is, and the command is reported as "LR Set Speed".
        /// </summary>
        public ErrorCode LinearRailSetProp(double ToolSpeed)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.SetProp(ToolSpeed);
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailSetProp");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Set Speed", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// Moves one linear axis to value. The axis's current reading from CurrentVLData in the
        /// rail view model is passed as the third argument, so the rail receives both the current
        /// reading and the target.
        /// </summary>
        public ErrorCode LinearRailGoTo(LinearRailAxes linearRailAxes, double value)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.GoToLinear(linearRailAxes, value, linearRail.LinearRailRotaryViewModel.CurrentVLData[linearRailAxes]);
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailGoTo");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Go To", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// Multi-axis form: the axes and values in linearAxes go to GoToLinear together, without a
        /// current-reading argument.
        /// </summary>
        public ErrorCode LinearRailGoToLinear(LinearPositionInformation linearAxes)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.GoToLinear(linearAxes.Axes, linearAxes.Values);
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "LinearRailGoToLinear");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Multi-Axis Go To", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
        /// <summary>
        /// Rotary counterpart of LinearRailGoTo. It passes the target and the axis's current
        /// reading from CurrentRotData to the rail and reports the command as "LR Turn To".
        /// </summary>
        public ErrorCode GoToRotatry(RotaryTableAxes rotaryAxis, double value)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var linearRail = MainWindowModel.TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, string.Empty) as LinearRail;
                if (linearRail != null && linearRail.IsDeviceConnected)
                {
                    ret = linearRail.GoToRotatry(rotaryAxis, value, linearRail.LinearRailRotaryViewModel.CurrentRotData[rotaryAxis]);
                }
                else
                {
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Please Connect Linear Rail.", StatusBarMessage.Failed, 10 * 1000, "GoToRotatry");
                    ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("LR Turn To", (ret == MPError.ErrorCode.MP_TASK_SUCCESS));
            return ret;
        }
    
        #endregion
    }
}
