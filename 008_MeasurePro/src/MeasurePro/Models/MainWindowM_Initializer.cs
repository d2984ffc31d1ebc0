/*
 * Builds the command objects that the main window model exposes for each instrument group and for
 * the robot scanner guides, by assigning DelegateCommand instances to private fields of the
 * partial class MainWindowM. Most commands just forward a request: when invoked, a lambda packs
 * its parameter and any fixed values into an object array and hands it, with a fixed command-name
 * string, to ExecuteUICommand, so the string alone selects the action. The robot scanner
 * initializer instead binds many commands straight to methods of this class. Each initializer
 * wraps its assignments in a try/catch that logs the message and stack trace through
 * LogError.logger and then returns normally. A field holds the command built here only once its
 * initializer has run.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using MeasurePro.Properties;
using System.Runtime.Remoting.Messaging;
using System.Security.Cryptography;
using MeasurePro.Utilities.ErrorHandle;
using System.Diagnostics;
using System.IO.Compression;
using System.ServiceModel.Security;
using System.Windows.Controls;
using Microsoft.Office.Interop.Excel;
using System.IO;
using System.Windows.Interop;
using Unity;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        ///  Initializing all Laser Radar binding
        /// </summary>
        private void InitializeBindingLD()
        {
            // The try covers only the construction of the commands. The lambdas run later, when a
            // command is invoked, so an exception thrown inside ExecuteUICommand at that time
            // never reaches this catch. If a constructor throws partway through, every field
            // assigned after that point keeps whatever value it had before this call.
            try
            {
                // Each command in this group takes the bound command parameter as
                // instrumentDisplayName, typed object, and passes it on untouched. Nothing here
                // checks it for null or converts it to a string, so any such check is left to
                // ExecuteUICommand.
                _LRDiagnosticCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    // A new list is built on every invocation, so no argument array is shared
                    // between two runs of the same command or between different commands.
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The string is the only key for the action, so it must match the name
                    // ExecuteUICommand expects character for character. The field prefix is _LR
                    // while the string prefix is LD, and only the string is dispatched.
                    ExecuteUICommand("LD Diagnostic", value_names.ToArray());
                });

                _LRConnectionCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // A second element, API.Globals.ConnectionType.Toggle, follows the display
                    // name, giving [displayName, Toggle]. The same toggle value is sent on every
                    // invocation, so this one command serves both to connect and to disconnect
                    // rather than taking a direction from its caller.
                    value_names.Add(API.Globals.ConnectionType.Toggle);
                    ExecuteUICommand("LD Connect Toggle", value_names.ToArray());
                });

                _LRStartScanCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    // Here an empty string is placed first and the display name second, giving
                    // ["", displayName]. This order differs from the other commands in this group,
                    // where the display name sits at index 0, so anything reading this array by
                    // position finds the name at index 1.
                    value_names.Add("");
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LD Start Scan", value_names.ToArray());
                });

                _LROpenPlanWindowCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The command name uses the spelling ixteVio exactly as written. A change in
                    // case or spacing would send a name that no longer matches on the receiving
                    // side.
                    ExecuteUICommand("LD Open ixteVio", value_names.ToArray());
                });

                _LRAutoFocus = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The field name lacks the Command suffix used by most of its neighbours, but
                    // it is built and dispatched the same way, with a one-element [displayName]
                    // array.
                    ExecuteUICommand("LD AutoFocus", value_names.ToArray());
                });

                _LDGetPoint = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // A fixed integer 100 follows the display name, giving [displayName, 100]. The
                    // value is a literal, so every invocation sends the same number and the view
                    // has no way to change it through the command parameter.
                    value_names.Add(100);
                    ExecuteUICommand("LD Get Point", value_names.ToArray());
                });

                _LRSettingsCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LD Settings Menu", value_names.ToArray());
                });

                _LRModeChange = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Only the display name is sent. No current or target mode travels with it, so
                    // which mode results is decided by whatever handles LD Toggle Mode.
                    ExecuteUICommand("LD Toggle Mode", value_names.ToArray());
                });

                _LRHomeCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LD Home", value_names.ToArray());
                });

                _LRVirtualLevelCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // This command and the two that follow use three distinct names for the
                    // virtual level window, showing the virtual level, and the level plane. All
                    // three send the same one-element array and differ only in the string.
                    ExecuteUICommand("LD Virtual Level UI", value_names.ToArray());
                });

                _LRShowVirtualLevelCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LD Show Virtual Level", value_names.ToArray());
                });

                _LRVirtualLevelPlaneCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LD Level Plane", value_names.ToArray());
                });

                _LDI360IFCCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The field name begins _LDI360 but the command string carries no i360
                    // reference; the string LD IFC Calibration Menu is what gets dispatched.
                    ExecuteUICommand("LD IFC Calibration Menu", value_names.ToArray());
                });

                _LDGenerateContourScanPathFromCAD = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Only the display name is forwarded; no CAD file or path is passed from here,
                    // so any selection of that input happens after dispatch.
                    ExecuteUICommand("LD Contour Path from CAD Menu", value_names.ToArray());
                });

                _LRStartScaleBarScanCommand = new DelegateCommand(() =>
                {
                    // Unlike the other commands in this group, this one is built from a
                    // parameterless lambda and passes null rather than an array. Any command
                    // parameter bound in the view is therefore ignored, and ExecuteUICommand
                    // receives no argument array at all.
                    ExecuteUICommand("Scale Bar Test Menu", null);
                });

                _LDRestorePark = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Restore parking sends only [displayName], the same shape as home and
                    // settings.
                    ExecuteUICommand("LD Restore Parking", value_names.ToArray());
                });

                _LDFSBSCheck = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The array becomes [displayName, -1, true]. Both trailing values are
                    // literals, so positions 1 and 2 always carry exactly these values for this
                    // command.
                    value_names.Add(-1);
                    value_names.Add(true);
                    ExecuteUICommand("LD Frontsight Backsight", value_names.ToArray());
                });

                _LDFlipFSBS = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The flip command sends only the display name, without the two literals used
                    // by the check command above, so the two names also differ in argument shape.
                    ExecuteUICommand("LD Flip Frontsight Backsight", value_names.ToArray());
                });

                _ScaleBarCheckCommand = new DelegateCommand(() =>
                {
                    List<Object> value_names = new List<Object>();
                    // This parameterless command sends two integer zeros, giving [0, 0], and no
                    // display name. Unlike the surrounding commands, it is not tied to the
                    // instrument selected in the view.
                    value_names.Add(0);
                    value_names.Add(0);
                    ExecuteUICommand("Open ScaleBar Check Menu", value_names.ToArray());
                });
                /////////////////////LD Debug Commands//////////////////////////
                _StartLDDebugDataDumpCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Starting and stopping the hardware data dump are separate commands with
                    // separate names. Each invocation therefore sends one fixed direction, and
                    // both carry the display name so the same instrument can be addressed by the
                    // pair.
                    ExecuteUICommand("LD Start HW Data Dump", value_names.ToArray());
                });

                _StopLDDebugDataDumpCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LD Stop HW Data Dump", value_names.ToArray());
                });

                _LDDumpRejectionAnalysis = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The rejection analysis dump is a third, independent command; nothing here
                    // requires the start command to have run before it.
                    ExecuteUICommand("LD Dump Rejection Analysis", value_names.ToArray());
                });
            }
            catch (Exception ex)
            {
                // The message and the stack trace go out as two separate error entries. The
                // exception is then swallowed, so the caller of InitializeBindingLD continues as
                // if every command had been built.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///  Initializing all Laser Tracker binding
        /// </summary>
        private void InitializeBindingLT()
        {
            // As in the LD group, a failure constructing one command stops the remaining
            // assignments in this block. The commands already assigned stay in their fields and
            // remain usable.
            try
            {
                /// <summary>
                /// Connect To Selected Laser Tracker
                /// </summary>
                _LaserTrackerConnectCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // This uses the same [displayName, Toggle] shape as the LD connection command,
                    // under the name LT Connect Toggle. This command and the ixteVio one also pass
                    // an extra true to the DelegateCommand constructor; what that flag does is
                    // decided inside DelegateCommand, not here.
                    value_names.Add(API.Globals.ConnectionType.Toggle);
                    ExecuteUICommand("LT Connect Toggle", value_names.ToArray());
                }, true);

                /// <summary>
                /// Send Selected Laser Tracker HOME command
                /// </summary>
                _LaserTrackerHomeCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Home, virtual level and level plane each send a one-element [displayName]
                    // array and differ only in the command string.
                    ExecuteUICommand("LT Home", value_names.ToArray());
                });

                /// <summary>
                /// Open Selected Laser Tracker Virtual Level UI
                /// </summary>
                _LaserTrackerVirtualLevelCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Virtual Level UI", value_names.ToArray());
                });

                /// <summary>
                /// Open Selected Laser Tracker Level Plane UI
                /// </summary>
                _LaserTrackerVirtualLevelPlaneCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The string here is LT Level Plane UI, while the LD counterpart uses LD Level
                    // Plane. The prefixes and suffixes are not symmetric between groups, so each
                    // name has to be matched on its own.
                    ExecuteUICommand("LT Level Plane UI", value_names.ToArray());
                });

                /// <summary>
                /// Start ixteVio for Selected Laser Tracker
                /// </summary>
                _LaserTrackerixteVioCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Like the connection command, this one passes true as the second
                    // DelegateCommand argument; the other commands in this group omit it.
                    ExecuteUICommand("LT Start ixteVio", value_names.ToArray());
                }, true);

                /// <summary>
                /// Open LT Realtime Data
                /// </summary>
                _LaserTrackerDiagnosticCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The field is named Diagnostic, but the command name sent is LT Realtime
                    // Data. The string, not the field name, decides what runs.
                    ExecuteUICommand("LT Realtime Data", value_names.ToArray());
                });

                /// <summary>
                /// Open customization Setting UI
                /// </summary>
                _LaserTrackerSettingsCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Settings Menu", value_names.ToArray());
                });

                /// <summary>
                /// Start LT Jog
                /// </summary>
                _LaserTrackerJogCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Jog, FSBS, QVC and wireless configuration each forward the display name
                    // alone. Unlike the LD frontsight/backsight check, the LT FSBS command sends
                    // no extra literal values.
                    ExecuteUICommand("LT Jog Menu", value_names.ToArray());
                });

                /// <summary>
                /// Start LT FSBS
                /// </summary>
                _LaserTrackerFSBSCheck = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT FSBS", value_names.ToArray());
                });

                /// <summary>
                /// Start LT QVC
                /// </summary>
                _LaserTrackerQVC = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT QVC", value_names.ToArray());
                });

                /// <summary>
                /// Start LT Wireless Configuration
                /// </summary>
                _LaserTrackerWirelessConfiguration = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Wireless Configuration", value_names.ToArray());
                });

                /// <summary>
                /// Open TTL Measurement window
                /// </summary>
                _LaserTrackerTTLCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The TTL command also takes only the display name. No measurement settings
                    // travel with it.
                    ExecuteUICommand("LT Start TTL Measurement", value_names.ToArray());
                });

                /// <summary>
                /// Trigger Ixtevio Multi SMR
                /// </summary>
                _LaserTrackerTriggerIxtevioMultiSMRCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The field spells Ixtevio while the string spells ixteVio; only the string
                    // reaches ExecuteUICommand.
                    ExecuteUICommand("LT Trigger ixteVio Multi SMR", value_names.ToArray());
                });

                /// <summary>
                /// Start SMR Single Point Measurement
                /// </summary>
                _LaserTrackerSinglePointMeasureCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // An empty string follows the display name, giving [displayName, ""]. This is
                    // the reverse of the LD start scan command, which puts the empty string first.
                    value_names.Add("");
                    ExecuteUICommand("LT Get Single Point Measurement", value_names.ToArray());
                });

                /// <summary>
                /// Start SMR Stable Points
                /// </summary>
                _LaserTrackerStableProbingCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // Stable, temporal and spatial probing each have their own start name. The
                    // field for the spatial one is spelled Spacial, but the string it sends reads
                    // Spatial.
                    ExecuteUICommand("LT Start SMR Stable Points", value_names.ToArray());
                });

                /// <summary>
                /// Start SMR Temporal Probing
                /// </summary>
                _LaserTrackerTemporalProbingCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Start SMR Temporal Probing", value_names.ToArray());
                });

                /// <summary>
                /// Start SMR Spacial Probing
                /// </summary>
                _LaserTrackerSpacialProbingCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Start SMR Spatial Probing", value_names.ToArray());
                });

                /// <summary>
                /// Stop SMR Probing
                /// </summary>
                _LaserTrackerStopProbingCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // A single stop command is defined for all probing modes, and it sends only
                    // the display name. The mode being stopped is not passed.
                    ExecuteUICommand("LT Stop Probing", value_names.ToArray());
                });

                /// <summary>
                /// STS Single Point Measurement
                /// </summary>
                _LaserTrackerSTSSinglePointCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The STS single-point command, like the other STS commands, sends only
                    // [displayName].
                    ExecuteUICommand("LT STS Single Point Measurement", value_names.ToArray());
                });

                /// <summary>
                /// Start STS Dynamic Measure
                /// </summary>
                _LaserTrackerStartSTSDynamicCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // There are separate start and stop commands for the STS dynamic measure, plus
                    // a combined start/stop command below. All three send only the display name.
                    ExecuteUICommand("LT STS Start Dynamic Measure", value_names.ToArray());
                });

                /// <summary>
                /// Stop STS Dynamic Measure
                /// </summary>
                _LaserTrackerStopSTSDynamicCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT STS Stop Dynamic Measure", value_names.ToArray());
                });

                _LaserTrackerStartStopSTSDynamicCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The combined start/stop command carries no direction flag, so which way it
                    // goes must be decided where LT STS Start Stop Dynamic Measure is handled.
                    ExecuteUICommand("LT STS Start Stop Dynamic Measure", value_names.ToArray());
                });

                /// <summary>
                /// Trigger Single Point Probing
                /// </summary>
                _LaserTrackerTriggerSinglePointProbeCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The single-point trigger and the two start/stop probe commands below each
                    // send just the display name. The start/stop pairs are folded into one command
                    // name each.
                    ExecuteUICommand("LT Probe Single Point Trigger", value_names.ToArray());
                });

                /// <summary>
                /// Start Stop Continues Probing
                /// </summary>
                _LaserTrackerStartStopProbeContiProbingCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Probe Start Stop Continuous Probing", value_names.ToArray());
                });

                /// <summary>
                /// Start Stop Scanning
                /// </summary>
                _LaserTrackerStartStopProbeScanCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    ExecuteUICommand("LT Probe Start Stop Scanning", value_names.ToArray());
                });

                /// <summary>
                /// Open IFC Window
                /// </summary>
                _LaserTrackerProbeIFCCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The field is named ProbeIFC, while the string sent is LT Probe Calibration.
                    ExecuteUICommand("LT Probe Calibration", value_names.ToArray());
                });

                /// <summary>
                /// Start Stop iScan3D Scanning
                /// </summary>
                _LaserTrackeriScan3DStartStopScanningCommand = new DelegateCommand((instrumentDisplayName) =>
                {
                    List<Object> value_names = new List<Object>();
                    value_names.Add(instrumentDisplayName);
                    // The iScan3D start/stop command follows the same single-name, single-argument
                    // pattern as the probe start/stop commands.
                    ExecuteUICommand("LT iScan3D Start Stop Scanning", value_names.ToArray());
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed here as in the LD group, so any LT command
                // that was not reached keeps its prior value.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Robot binding
        /// </summary>
        private void InitializeBindingRB()
        {
            // None of the robot commands take a command parameter: each lambda is parameterless,
            // so whatever the view binds as a parameter is ignored and no display name is sent.
            try
            {
                /// <summary>
                /// Connect to Robot
                /// </summary>
                this._ConnectRobotCommand = new DelegateCommand(() =>
                {
                    // The array is built inline as [Toggle]. There is no display name in it,
                    // unlike the LD and LT connect commands, which send [displayName, Toggle].
                    ExecuteUICommand("RB Connect Toggle", new List<object>() { API.Globals.ConnectionType.Toggle }.ToArray());
                });

                /// <summary>
                /// Send Robot Home Command
                /// </summary>
                this._RobotGoHomeCommand = new DelegateCommand(() =>
                {
                    // Commands with nothing to pass send null rather than an empty array, so
                    // ExecuteUICommand receives a null argument array for them.
                    ExecuteUICommand("RB Go Home", null);
                });

                /// <summary>
                /// Open Robot Setting
                /// </summary>
                this._RobotSettingCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("RB Open Settings Menu", null);
                });

                /// <summary>
                /// Open Realtime data UI
                /// </summary>
                this._RobotRealTimeDataCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("RB Realtime Data", null);
                });

                /// <summary>
                /// Load Robot Program
                /// </summary>
                this._RobotLoadProgramCommand = new DelegateCommand(() =>
                {
                    List<Object> valueList = new List<Object>();
                    valueList.Add("");
                    // Loading sends a one-element array holding a literal empty string, built
                    // fresh each time. The value does not come from RobotProgramText.
                    ExecuteUICommand("RB Load Program", valueList.ToArray());
                });

                /// <summary>
                /// Start Robot Program
                /// </summary>
                this._RobotStartProgramCommand = new DelegateCommand(() =>
                {
                    List<Object> valueList = new List<Object>();
                    // RobotProgramText is read when the command runs, not when it is built,
                    // because the lambda reaches it through this. The text current at the moment
                    // of invocation is sent; for example, if the user edits the program text after
                    // startup, the edited value is the one forwarded as [RobotProgramText].
                    valueList.Add(RobotProgramText);
                    ExecuteUICommand("RB Start Program", valueList.ToArray());
                });

                /// <summary>
                /// Send Robot Step By Step
                /// </summary>
                this._RobotStepRunCommand = new DelegateCommand(() =>
                {
                    // Step run and stop program both send null. Nothing here tracks whether a
                    // program is loaded or running before they are sent.
                    ExecuteUICommand("RB Step Run", null);
                });

                /// <summary>
                /// Stop Running Robot Program
                /// </summary>
                this._RobotStopRunningProgramCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("RB Stop Program", null);
                });

                /// <summary>
                /// Update Robot Frame
                /// </summary>
                this._GetRobotFrameCommand = new DelegateCommand(() =>
                {
                    // Frame, joints, and location/rotation are fetched through three separate
                    // command names, and all three send null.
                    ExecuteUICommand("RB Get Robot Frame", null);
                });

                /// <summary>
                /// Update Robot Joints
                /// </summary>
                this._GetRobotJointsCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("RB Get Robot Joints", null);
                });

                /// <summary>
                /// Update Robot location & rotation
                /// </summary>
                this._GetRobotLocRotCommand = new DelegateCommand(() =>
                {
                    // The field name mentions location and rotation, but the string sent is RB Get
                    // Robot Rotation.
                    ExecuteUICommand("RB Get Robot Rotation", null);
                });

                /// <summary>
                /// Emergency Stop Robot
                /// </summary>
                this._RobotEmergencyStopCommand = new DelegateCommand(() =>
                {
                    // The emergency stop is an ordinary command that sends null; nothing in this
                    // lambda gives it priority over other commands.
                    ExecuteUICommand("RB Emergency Stop", null);
                });

                /// <summary>
                /// Power on Robot
                /// </summary>
                this._RobotPowerOnCommand = new DelegateCommand(() =>
                {
                    // Power on and power off share the command name RB On Off Robot Power and
                    // differ only in the boolean, giving [true] here and [false] in the power-off
                    // command.
                    ExecuteUICommand("RB On Off Robot Power",new List<object>() { true }.ToArray() );
                });

                /// <summary>
                /// Power Off Robot
                /// </summary>
                this._RobotPowerOffCommand = new DelegateCommand(() =>
                {
                    // The false literal is the only thing that makes this an off request. Swapping
                    // the two literals would invert both buttons without any other visible change.
                    ExecuteUICommand("RB On Off Robot Power", new List<object>() { false}.ToArray());
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, as in the other groups.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Robot Scanner Binding
        /// </summary>
        private void InitializeBindingRS()
        {
            // This block mixes two styles. The first five commands forward a name to
            // ExecuteUICommand, while the rest bind directly to methods of this class, either as
            // method groups or through small lambdas that fix an argument, such as AddPart(true)
            // and CheckTrackerTeach(true). Several calibration commands also pass a string as the
            // second DelegateCommand argument, whose use lies inside DelegateCommand. Because
            // those methods run only when their command is invoked, an exception they throw then
            // is not caught by this try.
            try
            {
                /// <summary>
                /// Capture robot Scanner
                /// </summary>
                this._RSCaptureCommand = new DelegateCommand(() =>
                {
                    // The names Capture, Reconstruct Alone and Reconstruct Ixtevio carry no RS
                    // prefix, while connect and settings do. Each name must be matched exactly as
                    // written.
                    ExecuteUICommand("Capture", null);
                });

                /// <summary>
                /// Connect To Robot Scanner
                /// </summary>
                this._RSConnectCommand = new DelegateCommand(() =>
                {
                    // Connect sends null here, with no Toggle value, unlike the connect commands
                    // of the robot, linear rail, i360 and ProGage groups.
                    ExecuteUICommand("RS Connect", null);
                });

                /// <summary>
                /// Open Robot Scanner Setting
                /// </summary>
                this._RSSettingCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("RS Open Settings Menu", null);
                });

                /// <summary>
                /// Reconstruct Robot Scanner points
                /// </summary>
                this._RSReconstructAloneCommand = new DelegateCommand(() =>
                {
                    // Reconstruct Alone sends null, while the reconstruct command below sends
                    // [true]. The two therefore differ in argument shape as well as in name.
                    ExecuteUICommand("Reconstruct Alone", null);
                });

                /// <summary>
                /// Reconstruct Robot Scanner points and Plot them on ixteVio
                /// </summary>
                this._RSReconstructIxtevioCommand = new DelegateCommand(() =>
                {
                    // The string spells Ixtevio, unlike the ixteVio spelling used in the LD and LT
                    // command names; only the exact string is matched.
                    ExecuteUICommand("Reconstruct Ixtevio", new List<object>() { true }.ToArray());
                });

                /// <summary>
                /// New Part Step Back
                /// </summary>
                this._NewPartPreviousStepCommand = new DelegateCommand(NewPartPreviousStep);

                /// <summary>
                /// New Part Step Next
                /// </summary>
                this._NewPartNextStepCommand = new DelegateCommand(NewPartNextStep);

                /// <summary>
                /// New Part Start Over
                /// </summary>
                this._NewPartStartOverCommand = new DelegateCommand(NewPartStartOver);

                /// <summary>
                /// Start RoboDK Application
                /// </summary>
                this._StartRoboDKCommand = new DelegateCommand(StartRoboDK);

                /// <summary>
                /// Activate New Part Guide Details
                /// </summary>
                this._NewPartGuideDetailsCommand = new DelegateCommand(ShowNewPartGuideDetails);

                /// <summary>
                /// Activate Calibration Guide Previous Step
                /// </summary>
                this._CalibPreviousStepCommand = new DelegateCommand(CalibPreviousStep);

                /// <summary>
                /// Activate Calibration Guide Next Step
                /// </summary>
                this._CalibNextStepCommand = new DelegateCommand(CalibNextStep);

                /// <summary>
                /// Activate Calibration Guide Start Over
                /// </summary>
                this._CalibStartOverCommand = new DelegateCommand(CalibStartOver);

                /// <summary>
                /// Activate Calibration Guide Details
                /// </summary>
                this._CalibGuideDetailsCommand = new DelegateCommand(ShowCalibGuideDetails);

                /// <summary>
                /// Activate Calibration Guide Transfer Robot Path
                /// </summary>
                this._Step2TransferPathCommand = new DelegateCommand(TransferRobotPath);

                /// <summary>
                /// Activate Calibration Guide Load Robot Path
                /// </summary>
                this._Step2LoadPathCommand = new DelegateCommand(LoadRobotPath);

                /// <summary>
                /// Activate Calibration Guide Add Part
                /// </summary>
                this._Step4AddPartCommand = new DelegateCommand(() => { AddPart(true); });

                /// <summary>
                /// Activate Calibration Guide Add New Part Skip Step Define
                /// </summary>
                this._Step4SkipStepDefineCommand = new DelegateCommand(RobotSkipStepDefine);

                /// <summary>
                /// Activate Calibration Guide Confirm automated part measurement
                /// </summary>
                this._ConfirmPartAutoMeasureCommand = new DelegateCommand(ConfirmPartAutoMeasure);

                /// <summary>
                /// Activate Calibration Guide Check Tracker Teach
                /// </summary>
                this._Step5CheckTrackerTeachCommand = new DelegateCommand(() => { CheckTrackerTeach(true); });

                /// <summary>
                /// Activate Calibration Guide Inspection Param Change
                /// </summary>
                this._Step6AdjustParamCommand = new DelegateCommand(InspecParamChange);

                /// <summary>
                /// Activate Calibration Guide Inspection Script Change
                /// </summary>
                this._Step6InspScriptCommand = new DelegateCommand(InspecScriptChange);

                /// <summary>
                /// Activate Calibration Guide Finish New Part
                /// </summary>
                this._Step7FinishCommand = new DelegateCommand(FinishNewPart);

                /// <summary>
                /// Activate Calibration Guide Auto Cal Measure
                /// </summary>
                this._StereoCalAutoCommand = new DelegateCommand(AutoCalMeasure);

                /// <summary>
                /// Activate Calibration Guide Step Cal Measure
                /// </summary>
                this._StereoCalStepCommand = new DelegateCommand(StepCalMeasure);

                /// <summary>
                /// Activate Calibration Guide Capture Calibration
                /// </summary>
                _CalibCaptureCommand = new DelegateCommand(() => { RSCalibrationImageCapture(); }, "CalibCapture");


                /// <summary>
                /// Activate Calibration Guide Reconstruct Calibration
                /// </summary>
                this._CalibReconstructCommand = new DelegateCommand(() => { RSCalibrationReconstruct(); }, "CalibReconstructCommandFunc");

                /// <summary>
                /// Activate Calibration Guide Measure Single Point Calibration
                /// </summary>
                this._CalibMeasureSinglePointCommand = new DelegateCommand(() => { RSCalibrationMeasureSinglePoint(); }, "CalibMeasureSinglePointCommandFunc");

                /// <summary>
                /// Activate Calibration Guide Reset index and directory
                /// </summary>
                this._CalibrationResetIndexAndDirectory = new DelegateCommand(() => { RSCalibrationResetIndexAndDirectory(); }, "CalibrationResetIndexAndDirectory");

                /// <summary>
                /// Activate Calibration Guide Board Measure
                /// </summary>
                this._CalibBoardMeasureCommand = new DelegateCommand(CalibrationBoardMeasure, "CalibBoardMeasure");

                /// <summary>
                /// Activate Calibration Guide Tube Measure
                /// </summary>
                this._CalibExtTubeMeasureCommand = new DelegateCommand(() => { RSCalibrationTubeMeasure(); }, "RSCalibrationTubeMeasure");

                /// <summary>
                /// Activate Calibration Guide Calculation ScannerCali
                /// </summary>
                _RSScannerCaliCalculationCommand = new DelegateCommand(() => { RSScannerCaliCalculationCommandFunc(); }, "RSScannerCaliCalculationCommandFunc");

                /// <summary>
                /// Activate Calibration Guide Calculation RS to SMR
                /// </summary>
                _RSScannerSMRCaliCalculationCommand = new DelegateCommand(() => { RSScannerSMRCaliCalculationCommandFunc(); }, "RSScannerSMRCaliCalculationCommandFunc");

                /// <summary>
                /// Activate Calibration Guide Calculation Extension Tube
                /// </summary>
                _RSExtenTubeCaliCalculationCommand = new DelegateCommand(() => { RSExtenTubeCaliCalculationCommandFunc(); }, "RSExtenTubeCaliCalculationCommandFunc");

                /// <summary>
                /// Activate Calibration Guide Calculate
                /// </summary>
                _RSCalibCommand = new DelegateCommand(CalculateRSCalib, "RSCalibCommand");

                /// <summary>
                /// Activate Calibration Guide Calculate
                /// </summary>
                _TubeCalibCommand = new DelegateCommand(CalculateTubeCalib, "TubeCalibCommand");

                /// <summary>
                /// Activate Robot Scanner Infield Measurement Measure
                /// </summary>
                _RsInfieldCalMeasureCommand = new DelegateCommand(RsInfieldCalCenter);

                /// <summary>
                /// Activate Robot Scanner Infield Measurement Scan
                /// </summary>
                _RsInfieldCalScanCommand = new DelegateCommand(RsInfieldCalScan);

                /// <summary>
                /// Activate Robot Scanner Infield Measurement Calculate
                /// </summary>
                _RsInfieldCalCalCommand = new DelegateCommand(RsInfieldCalCalculate);

            }
            catch (Exception ex)
            {
                // A failure here leaves every later field in this block, including the guide,
                // calibration and infield commands, unassigned by this call; the exception is only
                // logged.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Linear Rail Binding
        /// </summary>
        private void InitializeBindingLR()
        {
            // The linear rail commands are parameterless like the robot ones, so no display name
            // is sent with any of them.
            try
            {
                /// <summary>
                /// Connect Linear Rail
                /// </summary>
                this._ConnectLinearRailCommand = new DelegateCommand(() =>
                {
                    // The connect command sends [Toggle], the same shape as the robot connect
                    // command but under the name LR Connect, which has no Toggle suffix.
                    ExecuteUICommand("LR Connect", new List<object>() { API.Globals.ConnectionType.Toggle }.ToArray());
                });

                /// <summary>
                /// Open Linear Rail Setting Menu
                /// </summary>
                this._LinearRailSettingCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("LR Settings Menu", null);
                });

                /// <summary>
                /// Open Linear Rail RT Data
                /// </summary>
                this._LinearRailRTDataCommand = new DelegateCommand(() =>
                {
                    // Settings, real-time data and home each send null and differ only in the
                    // command string.
                    ExecuteUICommand("LR RT Data", null);
                });

                /// <summary>
                /// Send Linear Rail Home
                /// </summary>
                this._LinearRailHomeCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("LR Home", null);
                });

                /// <summary>
                /// Toggle Linear Rail User Control
                /// </summary>
                this._LinearRailEnableDisableUserCommand = new DelegateCommand(() =>
                {
                    // Toggle User Control always sends [true]. No command in this file sends false
                    // for it, so the literal does not carry the toggle direction.
                    ExecuteUICommand("LR Toggle User Control", new List<object>() {true}.ToArray());
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, as in the other initializers.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Binding i360
        /// </summary>
        private void InitializeBindingi360()
        {
            // The i360 group defines three parameterless commands: connect with [Toggle], and
            // settings and real-time data with null.
            try
            {
                /// <summary>
                /// Connect i360 head
                /// </summary>
                this._ConnectI360HeadCommand = new DelegateCommand(() =>
                {
                    // The shape [Toggle] without a display name matches the robot and linear rail
                    // connect commands.
                    ExecuteUICommand("i360 Connect", new List<object>() { API.Globals.ConnectionType.Toggle }.ToArray());
                });

                /// <summary>
                /// Open i360 Settings Menu
                /// </summary>
                this._I360HeadSettingCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("i360 Head Settings Menu", null);
                });

                /// <summary>
                /// Open I360 Head RT Data
                /// </summary>
                this._I360HeadRTDataCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("i360 RT Data", null);
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed, so a failed i360 setup does not stop
                // whatever calls this initializer.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        /// <summary>
        /// Builds the ProGage commands the same way as the linear rail and i360 groups:
        /// parameterless lambdas, one connect command sending [Toggle], and four that send null.
        /// </summary>
        private void InitializeBindingProgage()
        {
            try
            {
                this._ProGageConnectCommand = new DelegateCommand(() =>
                {
                    // The command string spells Progage with a lowercase g, while the fields use
                    // ProGage; only the string is matched when the command is dispatched.
                    ExecuteUICommand("Progage Connection", new List<object>() { API.Globals.ConnectionType.Toggle }.ToArray());
                });
                
                this._ProGageContinuousProbingCommand = new DelegateCommand(() =>
                {
                    // Continuous probing, scan, calibration and configuration each send null, so
                    // none of them names an instrument or passes settings.
                    ExecuteUICommand("Progage Continuous Probing", null);
                });
                
                this._ProGageScanCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Progage Scan", null);
                });
                
                this._ProGageCalibrateCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Progage Calibration", null);
                });
                
                this._ProGageConfigurationCommand = new DelegateCommand(() =>
                {
                    ExecuteUICommand("Progage Configuration", null);
                });
            }
            catch (Exception ex)
            {
                // The exception is logged and swallowed here too, leaving any ProGage field that
                // was not reached with its earlier value.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

    }

}
