using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeasurePro.Communication.WcfCommunication
{
    /// <summary>
    /// Every SDK entry point here has the same shape: it forwards one named command to
    /// MeasureProCommandManager, casts the returned MPError.ErrorCode to int, and turns any
    /// exception into the fixed value 1. Callers therefore see an exception as 1, which cannot be
    /// told apart from an error code whose numeric value is 1.
    /// </summary>
    internal class WcfApiCommServer : IWcpAPICommInterface
    {
        /// <summary>
        /// Runs "LT Connect" with the tracker type and connection type, in that order. The command
        /// receives them by position in the object array, so keep this order if the parameters
        /// change.
        /// </summary>
        public async Task<int> RadianConnect(LaserTrackerType ProOrPlus, ConnectionType connectionType)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client. Input Details: LaserTrackerType: " + ProOrPlus.ToString() + ", ConnectionType" + connectionType.ToString());
                // The await is inside the try, so an exception thrown by the command surfaces here
                // and is caught below, not lost in the returned task.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Connect", new object[] { ProOrPlus, connectionType });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                // Both arguments are enums, so calling ToString on them here cannot throw while
                // the exception is being logged.
                LogError.logger.Error("Exception Input Details: LaserTrackerType: " + ProOrPlus.ToString() + ", ConnectionType" + connectionType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any exception becomes 1, whatever its type.
                return 1;
            }
        }

        /// <summary>
        /// Runs the dedicated Pro connect command with a single false argument. RadianConnect takes
        /// the tracker type as a parameter; this method fixes the target by the command name.
        /// </summary>
        public async Task<int> ConnectRadianPro()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client.");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("ConnectRadianPro",new object[] {false});
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Same as ConnectRadianPro but for the Plus tracker, also with a single false argument.
        /// </summary>
        public async Task<int> ConnectRadianPlus()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client.");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("ConnectRadianPlus", new object[] { false });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> TrackerDisconnect()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Commands that take no input are passed null instead of an empty array. The
                // command manager receives exactly this value.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Disconnect", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> TrackerHome()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Home", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> TrackerPerformVirtualLevel()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Virtual Level", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The SDK name says multi-SMR, but the command run is "StartIxteVio". Keep the SDK method
        /// name and the command string as they are unless both sides are changed together.
        /// </summary>
        public async Task<int> TrackerStartMultiSMR()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("StartIxteVio", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The point is sent together with InstrumentType.LaserTracker, so this entry point only
        /// aims the laser tracker, never another instrument.
        /// </summary>
        public async Task<int> PointTo(Point3D point3D)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("PointTo3D", new object[] { point3D, InstrumentType.LaserTracker });
                // The null-conditional keeps a null point3D from throwing while the result is
                // logged. A null point is still forwarded to the command as is.
                LogError.logger.Info("Run Command Returned: " + error.ToString()+ " Input: point3D " + point3D?.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                // point3D may be null here, so it is checked before ToString to keep the catch
                // block itself from throwing.
                if (point3D != null)
                {
                    LogError.logger.Error("Exception Input Details: point3D: " + point3D.ToString());
                }
                else
                {
                    LogError.logger.Error("Exception Input Details: point3D is null");
                }
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> SetPartID(string id)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The id goes to the command unchanged. Null or empty ids are neither checked nor
                // rejected here.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Change PartID", new object[] { id });
                LogError.logger.Info("Run Command Returned: " + error.ToString() + " Input: id " + id);
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: id: " + id);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs "LT Pipe Reset Teach" with false. RSCalibrationTubeGroup runs a differently spelled
        /// command, "PipeResetTeach", with true. The two strings select different commands, so they
        /// must not be merged by normalising the spelling.
        /// </summary>
        public async Task<int> ResetTrackerTeach()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Pipe Reset Teach", new object[] { false });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> SetStepID(string id)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Change StepID", new object[] { id });
                LogError.logger.Info("Run Command Returned: " + error.ToString() + " Input: id " + id);
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: id: " + id);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Only the status code comes back to the SDK caller. The measured point is not returned
        /// through this call.
        /// </summary>
        public async Task<int> MeasureSingleSMR()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Get Single Point Measurement", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> TrackerSwitchToTrack()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Switch To Track", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> TrackerSwitchToIdle()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Switch To Idle", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Passes a single false argument, matching the shape used by the tracker connect commands.
        /// </summary>
        public async Task<int> RSConnect()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RS Connect", new object[] { false });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> RSDisconnect()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RS Disconnect", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs "RSReconstructAlone". ReconstructIxtevio below runs "RSReconstructIxtevio". The two
        /// differ only in the command string.
        /// </summary>
        public async Task<int> Reconstruct()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSReconstructAlone", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> ReconstructIxtevio()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSReconstructIxtevio", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Liveness probe for the SDK client. It does no work and returns true whenever the call
        /// reaches this service.
        /// </summary>
        public bool KnockKnock()
        {
            try
            {
                return true;
            }
            catch (Exception)
            {
                return false;
            }
        }
        /// <summary>
        /// Forwards the caller's list as is, so null or an empty list reaches the command
        /// unchanged. Unlike most methods here, the result code is not logged on success.
        /// </summary>
        public async Task<int> SendSinglePointCloudToPolyWoks(List<string> names)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // This is the same command string that SendAllPointCloudsToPolyWorks uses. The two
                // methods differ only in the list they pass.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Send PointClouds To PolyWorks", new object[] { names });
                return (int)error;
            }
            catch (Exception ex)
            {
                // ToString on a List<string> gives the type name, not the names it contains, so
                // this line does not record which clouds were requested.
                LogError.logger.Error("Exception Input Details: id: " + names?.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }
        /// <summary>
        /// Sends a freshly created empty list through the same command as the single-cloud method.
        /// Whether an empty list selects every cloud is decided by the command, not here.
        /// </summary>
        public async Task<int> SendAllPointCloudsToPolyWorks()
        {
            try
            {
                // A new list is created on each call, so nothing is shared between calls.
                List<string> names = new List<string>();
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Send PointClouds To PolyWorks", new object[] { names });
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> MinimizeOrRestoreWindow(ApplicationWindowState applicationWindowState)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The window state enum is forwarded unchanged. Any value, including one outside
                // the defined members, reaches the command.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Minimize Or Restore Window", new object[] { applicationWindowState});
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: ApplicationWindowState: " + applicationWindowState.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Despite the "Get" name, only a status code is returned. The settings themselves do not
        /// come back through this call.
        /// </summary>
        public async Task<int> GetRapidScanSettingsParametersSDK()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("GetRapidScanSettingsParametersSDK", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> SetRapidScanSettingsParametersSDK(RapidScanSettingsParametersSDK rapidScanSettingsParametersSDK)
        {
            try
            {
                // ToString is called on the argument before the command runs. A null argument
                // throws here, so the command never runs and the caller gets 1. Unlike the other
                // methods, this entry is logged at Info, not Debug.
                LogError.logger.Info("Called From MP SDK Client. rapidScanSettingsParametersSDK: " + rapidScanSettingsParametersSDK.ToString());
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("SetRapidScanSettingsParametersSDK", new object[] { rapidScanSettingsParametersSDK});
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The nominal and measured lists are passed by position, nominal first. Swapping them at
        /// the call site swaps their roles in the command. Their lengths and nullness are not
        /// checked here.
        /// </summary>
        public async Task<int> MoveInstrumentWithPoints(List<Point3D> nominal, List<Point3D> measured, bool use_this_frame)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Move Instrument with Points3D", new object[] { nominal, measured, use_this_frame});
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Name-based counterpart of MoveInstrumentWithPoints. It uses the same argument order and
        /// the same use_this_frame flag, with point names instead of coordinates.
        /// </summary>
        public async Task<int> MoveInstrumentWithPointsNames(List<string> nominal, List<string> measured, bool use_this_frame)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Move Instrument with name", new object[] { nominal, measured, use_this_frame });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The point name is forwarded as is. Whether the point exists is reported only through the
        /// command's error code.
        /// </summary>
        public async Task<int> SetPointAsNominal(string point_name)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set Point As Nominal", new object[] { point_name});
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> SetPointAsMeasured(string point_name)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set Point As Measured", new object[] { point_name });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The frame name is forwarded unchecked. The error code tells the caller whether the frame
        /// was found.
        /// </summary>
        public async Task<int> SetFrameAsActive(string frame_name)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set Active Frame", new object[] { frame_name });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Takes no name. It runs a separate command instead of passing a world-frame name through
        /// SetFrameAsActive.
        /// </summary>
        public async Task<int> SetWorldFrameActive()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set World Frame As Active Frame", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The path is passed straight to the command. It is neither checked nor normalised here.
        /// </summary>
        public async Task<int> SaveProject(string file_path)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("SaveMeasureProProject", new object[] { file_path });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> OpenProject(string file_path)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Load MeasurePro Project", new object[] { file_path });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The path and the flag are passed in that order. When the flag is set, the command may
        /// prompt on the desktop for a directory instead of using file_path.
        /// </summary>
        public async Task<int> CreateNewProject(string file_path, bool ask_for_pop_to_choose_directory)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("New Project", new object[] { file_path , ask_for_pop_to_choose_directory });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The result is logged only after the command's task completes. If the restart ends the
        /// process before that, no result line is written.
        /// </summary>
        public async Task<int> RestartMeasureProClient()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Restart MeasurePro", null);
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The value is in milliseconds, as the parameter name says, and is forwarded without any
        /// range check.
        /// </summary>
        public async Task<int> SetRSCameraExposure(float exp_val_in_ms)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("SetRSCameraExposure", new object[] { exp_val_in_ms });
                // The exposure value is logged only on the success path. The catch block does not
                // record it.
                LogError.logger.Info("Run Command Returned: " + error.ToString() + ". exp_val_in_ms: " + exp_val_in_ms.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> SetRSExposureItem(RSExposureItem rSExposureItem)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("SetRSExposureItem", new object[] { rSExposureItem });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }
        

        /// <summary>
        /// The save flag and path go to the command in that order. The path is used only as the
        /// command decides for the flag, and this layer does not check it.
        /// </summary>
        public async Task<int> CloseMeasurePro(bool SaveProject, string save_file_path)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Close MeasurePro", new object[] { SaveProject, save_file_path });
                // Like RestartMeasureProClient, this line runs only after the command returns. If
                // closing ends the process first, nothing is logged here.
                LogError.logger.Info("Run Command Returned: " + error.ToString() + ". SaveProject: "+ SaveProject.ToString()+ ", ProjectSaveDirectory: " + save_file_path);
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> ClearAllPointClouds()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // This command and several RSCalibration commands below receive a one-element
                // array holding an empty string instead of null. Keep the array shape the command
                // manager gets for each command as it is.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("ClearAllPointClouds", new object[] { "" });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The instrument type enum is forwarded unchanged, and one call adds one instrument.
        /// </summary>
        public async Task<int> AddInstrument(InstrumentType type)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Add Instrument", new object[] { type });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The status flag is passed unchanged, so the same command serves both values of status.
        /// </summary>
        public async Task<int> StartSingleSMRCameraSearch(bool status)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Single SMR Camera Search", new object[] { status });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// The calibration commands that follow are run one per call. This layer keeps no sequence
        /// or state between them; any required order is up to the caller and the commands.
        /// </summary>
        public async Task<int> RSCalibrationImageCapture()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSCalibration Image Capture", new object[] { "" });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> RSCalibrationReconstruct()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSCalibration Reconstruct", new object[] { "" });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        public async Task<int> RSCalibrationMeasureSinglePointSMR()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSCalibration Measure Single Point", new object[] { "" });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs the command registered as "RSCalibration Reset Index". The SDK method name also
        /// mentions the directory.
        /// </summary>
        public async Task<int> RSCalibrationResetIndexAndDirectory()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSCalibration Reset Index", new object[] { "" });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs "PipeResetTeach" with true. It is distinct from the "LT Pipe Reset Teach" command
        /// that ResetTrackerTeach runs with false.
        /// </summary>
        public async Task<int> RSCalibrationTubeGroup()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("PipeResetTeach", new object[] { true });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Like the calculate commands below, this passes a single true argument.
        /// </summary>
        public async Task<int> RSCalibrationTubeMeasure()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RSCalibrationTubeMeasure", new object[] { true });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs the scanner calibration calculation. Only the status code is returned, not
        /// calibration results.
        /// </summary>
        public async Task<int> RSScannerCalibrationCalculate()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RS Scanner Calibration", new object[] { true });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs the SMR calibration calculation with the same single true argument as the scanner
        /// calculation.
        /// </summary>
        public async Task<int> RSScannerSMRCalibrationCalculate()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RS SMR Calibration", new object[] { true });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs the "RS Tube Calibration" command. The method name is spelled differently from the
        /// command it runs, and SDK clients bind to the method name as it is.
        /// </summary>
        public async Task<int> RSExtenTubeCalibrationCalcule()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RS Tube Calibration", new object[] { true });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Messagae: " + ex.Message);
                LogError.logger.Error("Exception Stack Tracke " + ex.StackTrace);
                return 1;
            }
        }
    }
}
