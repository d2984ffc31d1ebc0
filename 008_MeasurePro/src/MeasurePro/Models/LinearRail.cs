/*
 * Drives a linear rail and rotary tool over TCP with a tagged text command protocol, or a
 * simulation instrument when simulation mode is on. Each command is prefixed with a five-digit
 * command tag and passed to SendDataAsync, which clears two reset events, sends, then blocks until
 * the receive handler signals an ACK and a transaction-complete marker or each wait times out.
 * Events_DataReceived runs on the client's receive callback and routes packets by marker to error
 * handling, real-time axis updates or the user-enabled flag. ConnectDevice attaches that handler
 * before any session command, because every send waits on signals only the handler sets.
 */
using MeasurePro.Communication;
using MeasurePro.Communication.TCPCommunication;
using MeasurePro.Models.Instruments;
using MeasurePro.Simulation;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using SuperSimpleTcp;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using static MeasurePro.Models.MainWindowM;
using static MeasurePro.Properties.Resources;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using static MeasurePro.Utilities.ErrorHandle.MPError;
using static MeasurePro.Utilities.MeasureProUtilities;
using API.Globals;
using static API.Globals.Constants;
using System.Windows;
using System.Windows.Controls;

namespace MeasurePro.Models
{
    /// <summary>
    /// Instrument model for the rail: it holds the TCP link, the two tag counters and the reset
    /// events shared between the sending methods and the receive handler. Fields marked
    /// NonSerialized are not carried through serialization and come back null, so a deserialized
    /// instance has no client, view model or events until they are rebuilt.
    /// </summary>
    [Serializable()]
    public class LinearRail : Instrument
    {
        #region Fields
        /// <summary>
        /// Range used by IncrementCommandTag: when the counter reaches the maximum it restarts from
        /// the minimum and is then incremented, so the tag runs 00001 to 99999 and wraps back to
        /// 00001.
        /// </summary>
        private readonly Int32 CommandTagMinimumValue = 0;
        private readonly Int32 CommandTagMaximumValue = 99999;
        /// <summary>
        /// Range used by IncrementEventTag; at the maximum the count is set to 1 before the
        /// increment, so E9999 is followed by E0002.
        /// </summary>
        private readonly Int32 EventTagMinimumValue = 0;
        private readonly Int32 EventTagMaximumValue = 9999;
        /// <summary>
        /// Five-digit tag that prefixes ordinary commands; the receive handler matches replies
        /// against whatever value it holds at the moment the packet arrives.
        /// </summary>
        private string CommandTag { get; set; } = "00000";
        /// <summary>
        /// Starts as E0000, the letter E followed by four digits; OnMoveReportE sends it as the
        /// command prefix, and data packets that contain it are treated as real-time position
        /// reports.
        /// </summary>
        private string EventTag { get; set; } = $"E{0.ToString($"D{4}")}";

        /// <summary>
        /// Created in ConnectDevice and cleared in DisconnectDevice; every send path except the
        /// simulation branches dereferences it.
        /// </summary>
        [field: NonSerialized]
        private TCPClient TCPClient { get; set; }

        [field: NonSerialized]
        public LinearRailViewModel LinearRailRotaryViewModel { get; set; }

        /// <summary>
        /// Set by the receive handler when a packet contains the ACK marker; SendDataAsync resets
        /// it before sending and WaitForACK blocks on it.
        /// </summary>
        [NonSerialized]
        private ManualResetEventSlim ManualResetEventSlimAck;

        /// <summary>
        /// Set by the receive handler when a packet contains the transaction-complete marker; reset
        /// before each send and after each wait.
        /// </summary>
        [NonSerialized]
        private ManualResetEventSlim ManualResetEventSlimTransactionComplete;

        [field: NonSerialized]
        private MainWindowM MainWindowM { get; set; }

        /// <summary>
        /// Cleared or set by DisableUser and EnableUser when their send succeeds, and overwritten
        /// by any boolean reply parsed in ParseResponseDataFromServer.
        /// </summary>
        public bool IsUserEnabledVal { get; private set; }

        /// <summary>
        /// Single-character markers the receive handler looks for with Contains anywhere in a
        /// packet, so one packet can trigger several of the branches at once.
        /// </summary>
        private const string ServerACKIdentifier = "&";
        private const string ServerTransactionCompleteIdentifier = "%";
        private const string ServerPacketContainsDataIdentifier = "#";
        private const string ServerErroIdentifier = "!";

        /// <summary>
        /// Created in the constructor only when APIInternalMode is on; the simulation branches in
        /// the motion methods call into it.
        /// </summary>
        public CreateSimulationInstrument CreateSimulationInstrument { get; set; }

        #endregion Fields

        #region Constructors

        /// <summary>
        /// Builds the view model first because later steps read settings through it, then advances
        /// both tags so the first command goes out as 00001 and the first event tag is E0001. Any
        /// exception is only logged, which leaves the remaining fields unassigned.
        /// </summary>
        public LinearRail(MainWindowM _mainWindow, string displayName)
        {
            try
            {
                LinearRailRotaryViewModel = new LinearRailViewModel(this);

                IncrementCommandTag();
                IncrementEventTag();


                // Both events start unsignaled; they must exist before ConnectDevice sends
                // anything, since the receive handler and the waits use them.
                ManualResetEventSlimAck = new ManualResetEventSlim();
                ManualResetEventSlimTransactionComplete = new ManualResetEventSlim();

                // The simulation instrument is created with an empty third argument and registered
                // as a linear rail type.
                if (MainWindow.APIInternalMode)
                {
                    CreateSimulationInstrument = new CreateSimulationInstrument(_mainWindow, displayName, "");
                    CreateSimulationInstrument.CreateInstrument(SupportingInstrumentType.LinearRail);
                }

                // Assigned last, so if an earlier step throws, MainWindowM stays null and the
                // later SimulationModeON checks will throw inside their own catch blocks.
                MainWindowM = _mainWindow;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        #endregion Constructors

        #region InstrumentFunctions

        /// <summary>
        /// Drops the simulation instrument reference; this returns MP_THREW_EXCEPTION only if the
        /// assignment itself throws.
        /// </summary>
        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                CreateSimulationInstrument = null;

                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// Opens the link and runs the start-up sequence StartSession, OnMoveReportE, DisableUser,
        /// SetProp, IsUserEnabled. Each of the first four steps maps a failure to its own error
        /// code and stops the sequence there; a declined ping prompt returns MP_TASK_FAILED.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // In simulation mode no socket is opened and none of the session commands are
                // sent.
                if (MainWindowM.SimulationModeON)
                {
                    IsDeviceConnected = true;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
                // A failed ping does not stop the connection by itself; the user is asked whether
                // to continue, and only a No answer returns.
                errorCode = MeasureProUtilities.PingHost(LinearRailRotaryViewModel.LinearRailSettings.IPAddress);
                if (errorCode != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasureProUtilities.ToEnumString(errorCode) + " " + LinearRailRotaryViewModel.LinearRailSettings.IPAddress + " " + GenericMessDoYouWishToContinue, PopUpMeasureProLinearRailHandle, MessageBoxButton.YesNo, MessageBoxImage.Hand, false, nameof(ConnectDevice)) == MessageBoxResult.No)
                    {
                        return mPErrorCode;
                    }
                }

                // Address and port come from the view model's settings, so they must be configured
                // before connecting.
                TCPClient = new TCPClient(LinearRailRotaryViewModel.LinearRailSettings.IPAddress, LinearRailRotaryViewModel.LinearRailSettings.Port);
                TCPClient.StartConnection();
                // The handler must be attached before StartSession, because SendDataAsync waits
                // for ACK and completion signals that only this handler sets.
                TCPClient.SimpleTcpClient.Events.DataReceived += Events_DataReceived;

                // The flag is set before the session handshake, so it is already true if one of
                // the following steps fails and returns early.
                IsDeviceConnected = true;


                if (StartSession() != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    logger.Warn("StartSession was unsuccessful");
                    return mPErrorCode = MPError.ErrorCode.MP_INSTRUMENT_LINEAR_RAIL_START_SESSION_FAILED;
                }
                if (OnMoveReportE() != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    logger.Warn("OnMoveReportE was unsuccessful");
                    return mPErrorCode = MPError.ErrorCode.MP_INSTRUMENT_LINEAR_RAIL_ON_MOVE_REPORTE_FAILED;
                }
                if (DisableUser() != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    logger.Warn("DisableUser was unsuccessful");
                    return mPErrorCode = MPError.ErrorCode.MP_INSTRUMENT_LINEAR_RAIL_DISABLE_USER_FAILED; ;
                }
                // The tool speed stored in settings is passed explicitly, so SetProp sends it
                // without going through its -1 default.
                if (SetProp(LinearRailRotaryViewModel.LinearRailSettings.ToolSpeed) != MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    logger.Warn("SetProp was unsuccessful");
                    return mPErrorCode = MPError.ErrorCode.MP_INSTRUMENT_LINEAR_RAIL_SET_PROP_FAILED;
                }

                // Queries the enable state; the boolean reply arrives through the receive handler,
                // which updates IsUserEnabledVal.
                IsUserEnabled();

                mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                logger.Info($"Command Timeout: {APILinearRailCommandTimeout}");
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Returns MP_TASK_SUCCESS on every path, since the result variable is never reassigned;
        /// the result of EndSession is not passed on.
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (MainWindowM.SimulationModeON)
                {
                    IsDeviceConnected = false;
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // EndSession is sent while the handler is still attached, so its ACK and
                // completion can still be received before unsubscribing.
                EndSession();
                IsDeviceConnected = false;

                // Unsubscribing before Disconnect keeps late packets from reaching the handler
                // after the client reference is cleared.
                TCPClient.SimpleTcpClient.Events.DataReceived -= Events_DataReceived;
                TCPClient.Disconnect();
                TCPClient = null;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Runs on the TCP client's receive callback, not the caller's thread. An error packet is
        /// handled and ends processing, so that packet does not set the ACK or completion events
        /// and a sender waiting on them runs to its timeout unless another packet arrives.
        /// Otherwise each marker is checked independently.
        /// </summary>
        private void Events_DataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                // Only the first Count bytes of the underlying array are decoded, starting at
                // index zero.
                var dataReceived = Encoding.UTF8.GetString(e.Data.Array, 0, e.Data.Count);

                if (dataReceived.Contains(ServerErroIdentifier))
                {
                    logger.Info($"Data received : {dataReceived}");
                    ParseErrorFromServer(dataReceived);
                    return;
                }

                // Setting the event releases a WaitForACK currently blocked in SendDataAsync; if
                // nothing is waiting, the signal stays set until the next send resets it.
                if (dataReceived.Contains(ServerACKIdentifier))
                {
                    logger.Info($"{nameof(ServerACKIdentifier)} received : {dataReceived}");
                    ManualResetEventSlimAck.Set();
                }

                if (dataReceived.Contains(ServerTransactionCompleteIdentifier))
                {
                    logger.Info($"{nameof(ServerTransactionCompleteIdentifier)} received : {dataReceived}");
                    ManualResetEventSlimTransactionComplete.Set();
                }

                // Real-time reports are recognized by the current event tag plus the data marker;
                // a report that carries an older event tag is ignored.
                if (dataReceived.Contains(EventTag) && dataReceived.Contains(ServerPacketContainsDataIdentifier))
                {
                    ParseRTDataFromServer(dataReceived);
                }

                // A data reply is parsed only if it carries the latest command tag, so a late
                // reply to an earlier command no longer matches once a newer command has been
                // sent.
                if (dataReceived.Contains(CommandTag) && dataReceived.Contains(ServerPacketContainsDataIdentifier))
                {
                    logger.Info($"{nameof(ServerPacketContainsDataIdentifier)} received : {dataReceived}");
                    ParseResponseDataFromServer(dataReceived);
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Opens the device session; the command still waits up to the default one second each for
        /// ACK and completion.
        /// </summary>
        public MPError.ErrorCode StartSession()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} StartSession()", CommandTag);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        /// <summary>
        /// Sends DisableUser and clears the local flag only when the send returns success, so a
        /// timed-out reply leaves IsUserEnabledVal unchanged.
        /// </summary>
        public MPError.ErrorCode DisableUser()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} DisableUser()", CommandTag);
                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
                if (mPErrorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    IsUserEnabledVal = false;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        /// <summary>
        /// Uses a 20000 ms completion timeout with the default 1000 ms ACK timeout, so the caller
        /// can block for up to about 21 seconds before MP_TASK_TIMEOUT.
        /// </summary>
        public MPError.ErrorCode EnableUser()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} EnableUser()", CommandTag);
                mPErrorCode = SendDataAsync(data, 20000);
                if (mPErrorCode == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    IsUserEnabledVal = true;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        public MPError.ErrorCode AbortE()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementEventTag();
                // The event tag is advanced here, while the text sent is prefixed with the current
                // command tag.
                var data = string.Format("{0} AbortE()", CommandTag);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Also started from ParseErrorFromServer on a worker task after each error packet.
        /// </summary>
        public MPError.ErrorCode ClearAllErrors()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} ClearAllErrors()", CommandTag);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Registers the periodic position report. The event tag is advanced before sending and
        /// used as the prefix, so the receive handler treats later packets with that tag and the
        /// data marker as reports.
        /// </summary>
        public MPError.ErrorCode OnMoveReportE()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                IncrementEventTag();
                // Builds, for example with tag E0002 and interval 100, "E0002
                // OnMoveReportE(Time(100), R(), X(), Y(), Z(), Tool.A(), Tool.B())"; the interval
                // comes from the view model settings.
                var data = string.Format("{0} OnMoveReportE(Time({1}), R(), X(), Y(), Z(), Tool.A(), Tool.B())", EventTag, LinearRailRotaryViewModel.LinearRailSettings.RealTimeDataEventInterval);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        /// <summary>
        /// Same registration with an explicit interval. The interval is formatted with the current
        /// culture, since no culture is passed to string.Format.
        /// </summary>
        public MPError.ErrorCode OnMoveReportE(double realTimeDataEventInterval)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                IncrementEventTag();
                var data = string.Format("{0} OnMoveReportE(Time({1}), R(), X(), Y(), Z(), Tool.A(), Tool.B())", EventTag, realTimeDataEventInterval);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        /// <summary>
        /// Names the current event tag as its argument, so it refers to the most recently
        /// registered report.
        /// </summary>
        public MPError.ErrorCode StopDaemon()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} StopDaemon({1})", CommandTag, EventTag);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        public MPError.ErrorCode StopAllDaemons()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} StopAllDaemons()", CommandTag);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Waits for completion up to APILinearRailCommandTimeout instead of the one-second
        /// default.
        /// </summary>
        public MPError.ErrorCode Home()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();
                var data = string.Format("{0} Home()", CommandTag);

                mPErrorCode = SendDataAsync(data, APILinearRailCommandTimeout);  // Need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// The default of -1 means use the stored tool speed; any other value is both sent and
        /// written back to the settings. For example, SetProp(50) stores 50 and sends "00005
        /// SetProp(Tool.GoToPar.Speed(50))" if the tag is 00005.
        /// </summary>
        public MPError.ErrorCode SetProp(double ToolSpeed = -1)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();

                if (ToolSpeed == -1)
                {
                    ToolSpeed = LinearRailRotaryViewModel.LinearRailSettings.ToolSpeed;
                }
                else
                {
                    LinearRailRotaryViewModel.LinearRailSettings.ToolSpeed = ToolSpeed;
                }

                var data = string.Format("{0} SetProp(Tool.GoToPar.Speed({1}))", CommandTag, ToolSpeed);

                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Moves one linear axis. In simulation mode this returns success whether or not the axis
        /// was simulated; on hardware the result depends on the ACK and completion waits.
        /// </summary>
        public MPError.ErrorCode GoToLinear(LinearRailAxes linearRailAxis, double newValue, double prevValue)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (MainWindowM.SimulationModeON)
                {
                    // Simulation accepts X at any value and Z only up to
                    // MaximumVerticalLiftHeight; any other axis, or a Z above the limit, is not
                    // simulated or reported.
                    if (linearRailAxis == LinearRailAxes.Z && newValue <= LinearRailRotaryViewModel.LinearRailSettings.MaximumVerticalLiftHeight ||
                        linearRailAxis == LinearRailAxes.X)
                    {
                        CreateSimulationInstrument.Simulate(linearRailAxis, newValue, prevValue);

                        // The view model receives a single-entry update with the new value, so
                        // other axes keep their displayed values.
                        Dictionary<LinearRailAxes, double> temp = new Dictionary<LinearRailAxes, double>() { { linearRailAxis, newValue } };
                        LinearRailRotaryViewModel.UpdateRTData(temp);
                    }

                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                IncrementCommandTag();

                // For example, Z with 20 under tag 00011 gives "00011 GoTo(Z(20))". The value uses
                // invariant-culture formatting.
                var data = string.Format(CultureInfo.InvariantCulture, "{0} GoTo({1}({2}))", CommandTag, linearRailAxis.ToString(), newValue);

                mPErrorCode = SendDataAsync(data, APILinearRailCommandTimeout);  // Need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Passes the axis and value lists straight to the list overload; PrevValues is not used
        /// here.
        /// </summary>
        public MPError.ErrorCode GoToLinear(LinearPositionInformation linearAxes)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                mPErrorCode = GoToLinear(linearAxes.Axes, linearAxes.Values);
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Moves several axes in one GoTo command, pairing each axis with the value at the same
        /// index.
        /// </summary>
        public MPError.ErrorCode GoToLinear(List<LinearRailAxes> linearRailAxes, List<double> values)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // In simulation mode the two lists are walked together by index, and the size
                // check below is not reached.
                if (MainWindowM.SimulationModeON)
                {
                    int count = 0;
                    foreach (var axis in linearRailAxes)
                    {
                        // Only X and Z take their current value from the view model; any other
                        // axis is compared against 0.0.
                        var temp = 0.0;
                        if (axis == LinearRailAxes.X)
                        {
                            temp = LinearRailRotaryViewModel.CurrentVLData[axis];
                        }
                        else if (axis == LinearRailAxes.Z)
                        {
                            temp = LinearRailRotaryViewModel.CurrentVLData[axis];

                        }

                        // Axes already at the target are skipped, so no simulation step or update
                        // is issued for them.
                        if (values[count] != temp)
                        {
                            // The same X-always, Z-up-to-lift-height rule as the single-axis
                            // overload.
                            if (axis == LinearRailAxes.Z && values[count] <= LinearRailRotaryViewModel.LinearRailSettings.MaximumVerticalLiftHeight ||
                                axis == LinearRailAxes.X)
                            {
                                // The display is updated only when the simulation step reports
                                // success.
                                if (CreateSimulationInstrument.Simulate(axis, values[count], temp) == MPError.ErrorCode.MP_TASK_SUCCESS)
                                {
                                    Dictionary<LinearRailAxes, double> Values = new Dictionary<LinearRailAxes, double>() { { axis, values[count] } };
                                    LinearRailRotaryViewModel.UpdateRTData(Values);
                                }
                            }
                        }
                        count++;
                    }
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // Rejected before any tag is consumed or anything is sent.
                if (linearRailAxes.Count != values.Count)
                {
                    return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                // Each pair becomes "Axis(value), " in invariant culture, so X 100 and Z 20.5 give
                // "X(100), Z(20.5), ".
                var parameters = string.Empty;
                for (int i = 0; i < linearRailAxes.Count; i++)
                {
                    parameters += string.Format(CultureInfo.InvariantCulture, "{0}({1}), ", linearRailAxes[i].ToString(), values[i]);
                }
                // Cuts from the last comma on, so the example becomes "X(100), Z(20.5)". With
                // empty lists LastIndexOf returns -1 and Remove throws, which the catch block
                // logs.
                parameters = parameters.Remove(parameters.LastIndexOf(','));

                IncrementCommandTag();

                // Gives, for example, "00012 GoTo(X(100), Z(20.5))".
                var data = string.Format("{0} GoTo({1})", CommandTag, parameters);

                mPErrorCode = SendDataAsync(data, APILinearRailCommandTimeout);  // Need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }



        /// <summary>
        /// Rotary move of a single tool axis. In simulation mode a failed simulation step is
        /// reported as MP_INSTRUMENT_SIMULATION_FAILED and nothing is sent.
        /// </summary>
        public MPError.ErrorCode GoToRotatry(RotaryTableAxes rotaryAxis, double value, double prevValue)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (MainWindowM.SimulationModeON)
                {
                    if (CreateSimulationInstrument.Simulate(LinearRailAxes.X, value, prevValue) != MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        return MPError.ErrorCode.MP_INSTRUMENT_SIMULATION_FAILED;
                    }
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                IncrementCommandTag();

                // For axis A at 45 under tag 00013 this gives "00013 GoTo(Tool.A(45))"; the axis
                // name is prefixed with "Tool.".
                var data = string.Format(CultureInfo.InvariantCulture, "{0} GoTo(Tool.{1}({2}))", CommandTag, rotaryAxis.ToString(), value);

                mPErrorCode = SendDataAsync(data, APILinearRailCommandTimeout);  // Need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Multi-axis rotary move built like the linear list overload, with each axis written as
        /// "Tool.Axis(value)". There is no simulation branch, so this always sends over TCP.
        /// </summary>
        public MPError.ErrorCode GoToRotatry(List<RotaryTableAxes> rotaryAxes, List<double> values)
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                if (rotaryAxes.Count != values.Count)
                {
                    return MPError.ErrorCode.MP_INPUTS_SIZE_NOT_SAME;
                }

                var parameters = string.Empty;
                for (int i = 0; i < rotaryAxes.Count; i++)
                {
                    parameters += string.Format(CultureInfo.InvariantCulture, "Tool.{0}({1}), ", rotaryAxes[i].ToString(), values[i]);
                }
                // The same trailing-comma trim as the linear overload; for example "Tool.A(45),
                // Tool.B(10), " becomes "Tool.A(45), Tool.B(10)".
                parameters = parameters.Remove(parameters.LastIndexOf(','));

                IncrementCommandTag();
                var data = string.Format("{0} GoTo({1})", CommandTag, parameters);

                mPErrorCode = SendDataAsync(data, APILinearRailCommandTimeout);  // Need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }

            return mPErrorCode;
        }

        /// <summary>
        /// Sent by DisconnectDevice before the handler is detached and the client is dropped.
        /// </summary>
        public MPError.ErrorCode EndSession()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();

                var data = string.Format("{0} EndSession()", CommandTag);
                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }

        /// <summary>
        /// The enable state is not returned here; the reply is picked up by
        /// ParseResponseDataFromServer, which sets IsUserEnabledVal.
        /// </summary>
        public MPError.ErrorCode IsUserEnabled()
        {
            MPError.ErrorCode mPErrorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IncrementCommandTag();

                var data = string.Format("{0} IsUserEnabled()", CommandTag);
                mPErrorCode = SendDataAsync(data);  // No need to wait for Transaction complete
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return mPErrorCode;
        }
        #endregion InstrumentFunctions

        #region PrivateMethod
        /// <summary>
        /// Called before every tagged command, so each command goes out with a fresh five-digit
        /// tag. For example 00041 becomes 00042, and 99999 becomes 00001.
        /// </summary>
        private void IncrementCommandTag()
        {
            try
            {
                // int.Parse reads the stored five-digit string back as a number; the D5 format
                // then pads the result to five digits again.
                var currentValue = int.Parse(CommandTag);
                if (currentValue >= this.CommandTagMaximumValue)
                {
                    currentValue = this.CommandTagMinimumValue;
                }
                this.CommandTag = (currentValue + 1).ToString($"D{5}");
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Splits the tag into its letters and digits and increments the number while keeping the
        /// digit width. For example E0001 becomes E0002, and E9999 becomes E0002 because the count
        /// is reset to 1 before the increment.
        /// </summary>
        private void IncrementEventTag()
        {
            try
            {
                var eventCountDigitsFormat = new string(EventTag.Where(char.IsDigit).ToArray()); // Get only digits
                var intStartString = new string(EventTag.Where(char.IsLetter).ToArray()); // Get only letters

                // If the digit part does not parse, eventCount is zero and the next tag ends in 1,
                // padded to the old digit width.
                if (!int.TryParse(eventCountDigitsFormat, out int eventCount))
                {
                    Console.WriteLine("Something weired happened");
                }

                if (eventCount >= EventTagMaximumValue)
                {
                    eventCount = 1;
                }

                // The original digit count sets the width, so the padding stays at four digits for
                // the default tag.
                EventTag = intStartString + (++eventCount).ToString($"D{eventCountDigitsFormat.Length}");
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Sends the text with the client's blocking Send after a gbk round trip, then waits with
        /// the default timeouts; unlike SendDataAsync it does not reset the events beforehand.
        /// </summary>
        private MPError.ErrorCode SendData(string data)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // Encoding to gbk and decoding back replaces any character gbk cannot represent
                // with the encoder's fallback character before sending.
                byte[] byteBuffer = Encoding.GetEncoding("gbk").GetBytes(data);
                data = Encoding.GetEncoding("gbk").GetString(byteBuffer);

                TCPClient.Send(data);
                errorCode = WaitForACK() ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_TIMEOUT;
                errorCode = WaitForTransactionComplete() ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_TIMEOUT;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return errorCode;
        }

        /// <summary>
        /// Despite the name this blocks the caller: it returns only after both waits finish, so the
        /// worst case is ackTimeout plus transactionCompleteTimeout, 2000 ms with the defaults. It
        /// must not be called from the receive callback, since the signals it waits for are set
        /// there.
        /// </summary>
        private MPError.ErrorCode SendDataAsync(string data, int transactionCompleteTimeout = 1000, int ackTimeout = 1000)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // When the settings select gbk, the text is converted from the system default
                // encoding to gb2312 bytes and decoded back as a gb2312 string.
                if (LinearRailRotaryViewModel.LinearRailSettings.InstrumentEncodingType == InstrumentEncodingType.gbk)
                {
                    data = Encoding.GetEncoding("gb2312").GetString(Encoding.Convert(
                        Encoding.Default, 
                        Encoding.GetEncoding("gb2312"),
                        Encoding.Default.GetBytes(data)));
                }
                // Clearing both events before sending ensures a late ACK or completion from an
                // earlier command cannot satisfy this command's waits.
                ManualResetEventSlimAck.Reset();
                ManualResetEventSlimTransactionComplete.Reset();
                TCPClient.SendAsync(data);
                // The ACK wait runs first, then the completion wait with its own timeout.
                errorCode = WaitForACK(ackTimeout) ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_TIMEOUT;
                errorCode = WaitForTransactionComplete(transactionCompleteTimeout) ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_TIMEOUT;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return errorCode;
        }

        /// <summary>
        /// Replays each axis through the simulation instrument, using Values and PrevValues by the
        /// same index as Axes.
        /// </summary>
        private void UpdateRTDataSimulation(LinearPositionInformation linearAxes)
        {
            try
            {
                int count = 0;
                foreach (var axis in linearAxes.Axes)
                {
                    CreateSimulationInstrument.Simulate(axis, linearAxes.Values[count], linearAxes.PrevValues[count]);
                    count++;
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Reads up to six axis values from a report and pushes the linear ones and the rotary ones
        /// to the view model as two separate updates. An axis whose value does not parse is left
        /// out, and an update is made only when at least one value was found.
        /// </summary>
        private void ParseRTDataFromServer(string data)
        {
            try
            {
                if (data.Contains(EventTag))
                {
                    Dictionary<LinearRailAxes, double> realTimeDataLinearRail = new Dictionary<LinearRailAxes, double>();
                    Dictionary<RotaryTableAxes, double> realTimeDataRotatryTable = new Dictionary<RotaryTableAxes, double>();

                    // Each axis is located by the first occurrence of its letter anywhere in the
                    // packet. The text from there on is split on parentheses and element 1 is
                    // taken, so "X(12.5), Y(3)" yields 12.5 for X.
                    var indexOfRAxis = data.IndexOf('R');
                    if (indexOfRAxis != -1)
                    {
                        // A letter with no parenthesis after it leaves only one element, and the
                        // index throws; the catch block then drops the whole packet.
                        if (double.TryParse(data.Substring(indexOfRAxis, data.Length - indexOfRAxis).Split(new char[] { '(', ')' })[1], out double rAxisData))
                        {
                            realTimeDataLinearRail.Add(LinearRailAxes.R, rAxisData);
                        }
                    }

                    var indexOfXAxis = data.IndexOf('X');
                    if (indexOfXAxis != -1)
                    {
                        if (double.TryParse(data.Substring(indexOfXAxis, data.Length - indexOfXAxis).Split(new char[] { '(', ')' })[1], out double xAxisData))
                        {
                            realTimeDataLinearRail.Add(LinearRailAxes.X, xAxisData);
                        }
                    }

                    var indexOfYAxis = data.IndexOf('Y');
                    if (indexOfYAxis != -1)
                    {
                        if (double.TryParse(data.Substring(indexOfYAxis, data.Length - indexOfYAxis).Split(new char[] { '(', ')' })[1], out double yAxisData))
                        {
                            realTimeDataLinearRail.Add(LinearRailAxes.Y, yAxisData);
                        }
                    }

                    var indexOfZAxis = data.IndexOf('Z');
                    if (indexOfZAxis != -1)
                    {
                        if (double.TryParse(data.Substring(indexOfZAxis, data.Length - indexOfZAxis).Split(new char[] { '(', ')' })[1], out double zAxisData))
                        {
                            realTimeDataLinearRail.Add(LinearRailAxes.Z, zAxisData);
                        }
                    }

                    var indexOfAAxis = data.IndexOf('A');
                    if (indexOfAAxis != -1)
                    {
                        if (double.TryParse(data.Substring(indexOfAAxis, data.Length - indexOfAAxis).Split(new char[] { '(', ')' })[1], out double aAxisData))
                        {
                            realTimeDataRotatryTable.Add(RotaryTableAxes.A, aAxisData);
                        }
                    }

                    var indexOfBAxis = data.IndexOf('B');
                    if (indexOfBAxis != -1)
                    {
                        if (double.TryParse(data.Substring(indexOfBAxis, data.Length - indexOfBAxis).Split(new char[] { '(', ')' })[1], out double bAxisData))
                        {
                            realTimeDataRotatryTable.Add(RotaryTableAxes.B, bAxisData);
                        }
                    }

                    if (realTimeDataLinearRail.Count > 0)
                    {
                        LinearRailRotaryViewModel.UpdateRTData(realTimeDataLinearRail);
                    }

                    if (realTimeDataRotatryTable.Count > 0)
                    {
                        LinearRailRotaryViewModel.UpdateRTData(realTimeDataRotatryTable);
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Shows an error packet to the user and then asks the device to clear its errors.
        /// </summary>
        private void ParseErrorFromServer(string data)
        {
            try
            {
                // Keeps only the pieces that were inside parentheses (the odd indexes after
                // splitting), takes the first, and splits it on commas. For "!(2,105,GoTo,Limit)"
                // this gives four fields: 2, 105, GoTo, Limit. A packet without parentheses throws
                // here and is only logged, and no clear is sent.
                var errorList = (data.Split(new char[] { '(', ')' }).Where((item, index) => index % 2 != 0).ToList())[0].Split(',').ToList();
                // Only the four-field form is shown as severity, code, command and message; any
                // other field count is only logged.
                if (errorList.Count == 4)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"Error Occured.\n" +
                                                                                               $"Error Severity:- {errorList[0]}\n" +
                                                                                               $"Error Code:- {errorList[1]}\n" +
                                                                                               $"Error From Command:- {errorList[2]}\n" +
                                                                                               $"Error Message:- {errorList[3]}\n"
                                                          , "Measure Pro Linear Rail Handle", MessageBoxButton.OK, MessageBoxImage.Asterisk, false, nameof(ParseErrorFromServer));
                }
                else
                {
                    logger.Error($"Linear Rail Error: {data}");
                }

                // This runs on the receive callback, and the clear's own ACK and completion must
                // come back through this same handler, so the clear is sent from another thread.
                System.Threading.Tasks.Task.Run(() => ClearAllErrors());
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
                logger.Error($"Linear Rail Error: {data}");
            }
        }

        /// <summary>
        /// Extracts the first parenthesized value after the current command tag and, if it reads as
        /// true or false, stores it in IsUserEnabledVal. Replies whose value is not a boolean leave
        /// the flag untouched.
        /// </summary>
        private void ParseResponseDataFromServer(string data)
        {
            try
            {
                if (data.Contains(CommandTag))
                {
                    // The search starts at the tag, so parentheses earlier in the packet are not
                    // considered; for "00007 #(True)" the value is True.
                    var indexOfXAxis = data.IndexOf(this.CommandTag);
                    if (indexOfXAxis != -1)
                    {
                        if (bool.TryParse(data.Substring(indexOfXAxis, data.Length - indexOfXAxis).Split(new char[] { '(', ')' })[1], out bool isUserEnabled))
                        {
                            IsUserEnabledVal = isUserEnabled;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Returns false on timeout. The event is reset afterwards whatever the outcome. An ACK
        /// that arrives late stays set until the next SendDataAsync clears it before sending.
        /// </summary>
        private bool WaitForACK(int timeout = 1000)
        {
            bool waitStatus = false;
            try
            {
                // Blocks the calling thread for up to the timeout in milliseconds; the result is
                // true as soon as the receive handler sets the event.
                waitStatus = ManualResetEventSlimAck.Wait(timeout);
                logger.Info($"Ack received : {waitStatus.ToString()}");
                ManualResetEventSlimAck.Reset();
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return waitStatus;
        }

        /// <summary>
        /// Same reset rule as WaitForACK. A completion that arrives after the timeout stays set
        /// until the next SendDataAsync clears it before sending.
        /// </summary>
        private bool WaitForTransactionComplete(int timeout = 1000)
        {
            bool waitStatus = false;
            try
            {
                // Same blocking wait for the completion marker, and the timeout used is written to
                // the log with the result.
                waitStatus = ManualResetEventSlimTransactionComplete.Wait(timeout);
                logger.Info($"Transaction Complete received : {waitStatus.ToString()}. timeout: " + timeout.ToString());
                ManualResetEventSlimTransactionComplete.Reset();
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return waitStatus;
        }
        #endregion PrivateMethod
    }
}
