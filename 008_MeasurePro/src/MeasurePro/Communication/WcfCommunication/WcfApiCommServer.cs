/*
 * Relays SDK client requests into the application's command system and reports each outcome as an
 * integer. Every async method follows one pattern: log the call, pack its arguments into a command
 * name and a positional object array, await MeasureProCommandManager.RunCommandAsync, and cast the
 * returned MPError.ErrorCode to int. Any exception raised while building arguments, logging or
 * awaiting the command is caught in the same method, logged with message and stack trace, and
 * turned into the value 1. The only value shared between methods is the TrackerName constant, and
 * nothing here enforces an order of calls; sequencing such as connecting before homing is left to
 * the commands themselves. KnockKnock is the one member that runs no command.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace MeasurePro.Communication.WcfCommunication
{
    /// <summary>
    /// Implements IWcpAPICommInterface with no instance fields, so calls made at the same time
    /// share nothing in this object and each call is handled on its own. Each async method builds a
    /// fresh argument array.
    /// </summary>
    internal class WcfApiCommServer : IWcpAPICommInterface
    {
        /// <summary>
        /// The SDK calls name no instrument, so the tracker commands get the name their handlers
        /// default to.
        /// </summary>
        private const string TrackerName = "LaserTracker";

        /// <summary>
        /// Runs "LT Connect Toggle" on the tracker with the connection type. No registered command
        /// takes the tracker type, which is only logged.
        /// </summary>
        public async Task<int> RadianConnect(LaserTrackerType ProOrPlus, ConnectionType connectionType)
        {
            // The try covers the logging, the argument array and the awaited command, so an
            // exception thrown inside RunCommandAsync comes back through the await and ends in the
            // catch below.
            try
            {
                LogError.logger.Debug("Called From MP SDK Client. Input Details: LaserTrackerType: " + ProOrPlus.ToString() + ", ConnectionType" + connectionType.ToString());
                // The argument positions carry the meaning: the name is first and the connection
                // type second. For example, a call with any tracker type and a given connection
                // type sends {"LaserTracker", connectionType}, so reordering the array changes
                // what the command receives.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Connect Toggle", new object[] { TrackerName, connectionType });
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                // The cast yields the integer behind the enum member, so the client receives the
                // same number the command manager reported, and 0 from the command is passed on as
                // 0.
                return (int)error;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Input Details: LaserTrackerType: " + ProOrPlus.ToString() + ", ConnectionType" + connectionType.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                // Any exception returns 1, the same value every method in this class uses for a
                // caught failure. The inputs are logged first so the failing call can be matched
                // in the log.
                return 1;
            }
        }

        /// <summary>
        /// Runs "LT Connect" on the tracker. The SDK method name fixes the tracker type, which no
        /// registered command takes.
        /// </summary>
        public async Task<int> ConnectRadianPro()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client.");
                // Only the tracker name is sent. Unlike RadianConnect, no connection type is
                // passed, so the command is left to decide how to connect.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Connect", new object[] { TrackerName });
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
        /// Same as ConnectRadianPro, for the Plus tracker.
        /// </summary>
        public async Task<int> ConnectRadianPlus()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client.");
                // The command string and array are identical to ConnectRadianPro, so downstream
                // the Pro and Plus calls cannot be told apart.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Connect", new object[] { TrackerName });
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
        /// Disconnects the tracker by name alone; the result code is the only outcome the client
        /// sees.
        /// </summary>
        public async Task<int> TrackerDisconnect()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Disconnect", new object[] { TrackerName });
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
        /// Sends the home command with only the tracker name, in the same shape as disconnect.
        /// </summary>
        public async Task<int> TrackerHome()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Home", new object[] { TrackerName });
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
                // The second element is the constant true, so an SDK client cannot choose another
                // value for it through this call.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Virtual Level", new object[] { TrackerName, true });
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
        /// The SDK name says multi-SMR, but the command run starts ixteVio on the tracker.
        /// </summary>
        public async Task<int> TrackerStartMultiSMR()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Only the tracker name is sent, in the same one-element shape as home and
                // disconnect.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Start ixteVio", new object[] { TrackerName });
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
        /// The point's coordinates are sent with the tracker's name, so this entry point aims the
        /// laser tracker.
        /// </summary>
        public async Task<int> PointTo(Point3D point3D)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The tracker name comes last here, after the three coordinates, while the other
                // tracker commands put it first. A point (100, 0, 50) becomes {100, 0, 50,
                // "LaserTracker"}.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Point to Set XYZ", new object[] { point3D.X, point3D.Y, point3D.Z, TrackerName });
                // A null point3D throws while the arguments are built, so the command does not
                // run and the catch logs it.
                LogError.logger.Info("Run Command Returned: " + error.ToString()+ " Input: point3D " + point3D?.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                // The null check picks the log line, because calling ToString on a null point3D
                // inside the catch would throw a second exception out of the handler.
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
                // The id goes through unchanged with no tracker name. A null id is not rejected
                // here; in the log, string concatenation turns it into an empty text.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Change PartID", new object[] { id });
                LogError.logger.Info("Run Command Returned: " + error.ToString() + " Input: id " + id);
                return (int)error;
            }
            catch (Exception ex)
            {
                // Logs the id that was sent so a failed call can be matched to its input; a null
                // id again shows as empty.
                LogError.logger.Error("Exception Input Details: id: " + id);
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Runs "LT Reset Teach" with tube false. RSCalibrationTubeGroup runs "PipeResetTeach", a
        /// different command, with true.
        /// </summary>
        public async Task<int> ResetTrackerTeach()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The array holds only the flag, with no tracker name, unlike the other LT
                // commands in this class.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Reset Teach", new object[] { false });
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
                // Same shape as SetPartID, a single string passed unchanged, but through the step
                // command instead of the part command.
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

        public async Task<int> MeasureSingleSMR()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The two elements are the tracker name and a fixed empty string; the client
                // supplies nothing per call. Only the status code comes back, not any measured
                // coordinates.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Get Single Point Measurement", new object[] { TrackerName, "" });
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
                // Passes null as the whole argument list rather than an empty array. Every command
                // in this class that takes no arguments is called this way, and the tracker name
                // is not sent even though the command is an LT one.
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
                // Like switch-to-track, this sends null and no tracker name.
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
        /// "RS Connect" takes no argument.
        /// </summary>
        public async Task<int> RSConnect()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null is passed as the argument list, the same convention used for every
                // argument-free command here.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("RS Connect", null);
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
                // Same null argument list as RS Connect.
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
        /// Runs "Reconstruct Alone". ReconstructIxtevio below runs "Reconstruct Ixtevio", which also
        /// hands the scan on for export.
        /// </summary>
        public async Task<int> Reconstruct()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null arguments; the reconstruction runs on whatever data the command finds, with
                // nothing chosen by the client.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Reconstruct Alone", null);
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
                // The single argument is the constant true, so the client cannot change this flag
                // through the call.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Reconstruct Ixtevio", new object[] { true });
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
        /// Returns true without touching the command manager, so a successful reply only shows that
        /// the call reached this object. The try block holds nothing that throws, so the catch path
        /// returns false only in principle.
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
        /// The caller's list is passed as given, with no null or empty check here. The false flag
        /// separates this call from the send-all method, which uses the same command.
        /// </summary>
        public async Task<int> SendSinglePointCloudToPolyWoks(List<string> names)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // This is the same command string that SendAllPointCloudsToPolyWorks uses. The two
                // methods differ in the list and the everything flag they pass.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Send PointClouds To PolyWorks", new object[] { names, false });
                // Unlike most methods here, the result is returned without an Info log of the
                // returned code.
                return (int)error;
            }
            catch (Exception ex)
            {
                // Null-conditional ToString keeps a null list from throwing inside the catch; a
                // null list is logged as an empty text.
                LogError.logger.Error("Exception Input Details: id: " + names?.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }
        /// <summary>
        /// Sends a freshly created empty list with the everything flag set through the same command
        /// as the single-cloud method.
        /// </summary>
        public async Task<int> SendAllPointCloudsToPolyWorks()
        {
            try
            {
                // A new empty list is made for each call, so nothing passed to the command is
                // shared between calls. Like the single-cloud method, the result code is not
                // logged.
                List<string> names = new List<string>();
                LogError.logger.Debug("Called From MP SDK Client");
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Send PointClouds To PolyWorks", new object[] { names, true });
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
                // The window state value is passed as the only element, without validation here.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Minimize Or Restore Window", new object[] { applicationWindowState});
                LogError.logger.Info("Run Command Returned: " + error.ToString());
                return (int)error;
            }
            catch (Exception ex)
            {
                // The state is logged so a failed request can be matched to the requested window
                // state.
                LogError.logger.Error("Exception Input Details: ApplicationWindowState: " + applicationWindowState.ToString());
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return 1;
            }
        }

        /// <summary>
        /// Only a status code is returned. The settings themselves are sent back to the SDK client
        /// separately, not through this call.
        /// </summary>
        public async Task<int> GetRapidScanSettingsParametersSDK()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list; the int returned is just the command's status code.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Get RapidScan Settings Parameters", null);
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
                // ToString runs on the argument before the command, so a null argument throws
                // here, the command never runs, and the catch returns 1. The catch does not log
                // the argument again.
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

        public async Task<int> MoveInstrumentWithPoints(List<Point3D> nominal, List<Point3D> measured, bool use_this_frame)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Order is nominal list, measured list, flag. The lists are passed as received,
                // with no length or null check here, so any pairing rule between them is left to
                // the command.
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
        /// Name-based counterpart of MoveInstrumentWithPoints: the datum alignment by point names
        /// ("Align via Features"), unnamed and not reported, active when use_this_frame is set,
        /// added to the tree, with no device positions.
        /// </summary>
        public async Task<int> MoveInstrumentWithPointsNames(List<string> nominal, List<string> measured, bool use_this_frame)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Seven positional elements: the two caller lists, an empty name, false, the
                // caller's flag, true, and a new empty list for each call. Changing any position
                // changes what the alignment command reads.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Align via Features", new object[] { nominal, measured, "", false, use_this_frame, true, new List<string>() });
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

        public async Task<int> SetPointAsNominal(string point_name)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The single name is wrapped in a one-element list because the command takes a
                // list of names. The measured variant below differs only in the enum value.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set Point As Nominal/Measured", new object[] { new List<string> { point_name }, FeatureNominalType.Nominal });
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
                // Same one-element list as SetPointAsNominal, with Measured as the only
                // difference.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set Point As Nominal/Measured", new object[] { new List<string> { point_name }, FeatureNominalType.Measured });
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

        public async Task<int> SetFrameAsActive(string frame_name)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The frame name is sent as given; a missing or unknown frame is reported only
                // through the returned code.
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

        public async Task<int> SetWorldFrameActive()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list; no frame name is needed because the command picks the world
                // frame.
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

        public async Task<int> SaveProject(string file_path)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The path is passed unchanged, with no check here that it exists or is writable.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Save MeasurePro Project", new object[] { file_path });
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
                // The path goes through as given; a bad path is reported by the command's code or,
                // if it throws, by 1.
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

        public async Task<int> CreateNewProject(string file_path, bool ask_for_pop_to_choose_directory)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Order is path, then the flag that decides whether a directory chooser is asked
                // for.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("New Project Button", new object[] { file_path , ask_for_pop_to_choose_directory });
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

        public async Task<int> RestartMeasureProClient()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list; the code returned is whatever the restart command reports
                // when its task finishes.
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

        public async Task<int> SetRSCameraExposure(float exp_val_in_ms)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The float is boxed into the object array as a float, so 12.5 arrives as a boxed
                // float, not a double. The value is logged after the command returns.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("SetRSCameraExposure", new object[] { exp_val_in_ms });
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
                // The exposure item is passed as the only element, unchecked here.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Set Exposure Item", new object[] { rSExposureItem });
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
        

        public async Task<int> CloseMeasurePro(bool SaveProject, string save_file_path)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Order is the save flag, then the path. The log after the call records both
                // inputs along with the code.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Close MeasurePro", new object[] { SaveProject, save_file_path });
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
                // Null argument list; clears every cloud with no selection from the client.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Clear All PointClouds", null);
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

        public async Task<int> AddInstrument(InstrumentType type)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The instrument type enum is the only argument.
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

        public async Task<int> StartSingleSMRCameraSearch(bool status)
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The tracker name comes first and the caller's status flag second, so the same
                // call both starts and stops the search depending on that flag.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("LT Single SMR Camera Search", new object[] { TrackerName, status });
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

        public async Task<int> RSCalibrationImageCapture()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list, the same as the other calibration steps below.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Calibration Capture", null);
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
                // Null argument list; reconstruction uses the data the calibration command already
                // holds.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Calibration Reconstruct", null);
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
                // Null argument list; unlike MeasureSingleSMR, no tracker name or extra string is
                // sent.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Calibration Measure Single Point", null);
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
        /// Runs the command registered as "Reset Calibration Index". The SDK method name also
        /// mentions the directory.
        /// </summary>
        public async Task<int> RSCalibrationResetIndexAndDirectory()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list; nothing is passed for the directory.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Reset Calibration Index", null);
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
        /// Runs "PipeResetTeach" with true. It is distinct from the "LT Reset Teach" command that
        /// ResetTrackerTeach runs with false.
        /// </summary>
        public async Task<int> RSCalibrationTubeGroup()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The single argument is the constant true.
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
        /// Like the calculate commands below, this command takes no argument.
        /// </summary>
        public async Task<int> RSCalibrationTubeMeasure()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The command receives null, so what it measures comes from state kept elsewhere.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Calibration Tube Measurement", null);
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

        public async Task<int> RSScannerCalibrationCalculate()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list; runs the scanner calibration calculation on whatever the
                // earlier capture steps left.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Scanner Calibration", null);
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
        /// Runs the SMR calibration calculation, with no argument as the scanner calculation.
        /// </summary>
        public async Task<int> RSScannerSMRCalibrationCalculate()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // The same null argument list as the scanner calculation above.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("SMR Calibration", null);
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
        /// Runs the "Tube Calibration" command. The method name is spelled differently from the
        /// command it runs, and SDK clients bind to the method name as it is.
        /// </summary>
        public async Task<int> RSExtenTubeCalibrationCalcule()
        {
            try
            {
                LogError.logger.Debug("Called From MP SDK Client");
                // Null argument list, the same as the other calculation commands.
                MPError.ErrorCode error = await MeasureProCommandManager.RunCommandAsync("Tube Calibration", null);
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
