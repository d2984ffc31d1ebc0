/*
 * Runs a PLC link as a TCP server that exchanges JSON messages with the PLC. ConnectDevice may
 * first start a helper Python script (IxdaVia only), then opens the server and attaches
 * Events_DataReceived, which parses each incoming message. Outgoing requests (start scan, redo
 * scan, scan result) are built by SerializeData, which also records in
 * PLCProtocolIdentifiersWaitingForACK which reply is awaited. The sender then blocks up to one
 * second on ManualResetEventSlimAck until the receive handler sees a matching true ACK and sets
 * it. A StartScan pushed by the PLC replaces CurrentPartBeingScanned, is acknowledged and is
 * raised through the static PLCCommUpdateEvent, and pings are answered with a pong.
 */
#region

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using MeasurePro.Communication.TCPCommunication;
using MeasurePro.Models.Instruments;
using MeasurePro.Models.IxdaVia;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSimpleTcp;
using static MeasurePro.Utilities.MeasureProUtilities;
using API.Globals;

#endregion

namespace MeasurePro.Models
{
    /// <summary>
    /// Fields marked NonSerialized (server, wait handle, view model, current part, script process)
    /// come back null after binary deserialization, because only the constructor creates the view
    /// model and wait handle.
    /// </summary>
    [Serializable]
    public class PLCHandleM : Instrument
    {
        #region Fields and Properties

        /// <summary>
        /// Created in ConnectDevice and set to null in DisconnectDevice. Every send goes through
        /// it, so a send before connecting throws inside its try block and is only logged.
        /// </summary>
        [NonSerialized] private TCPServer TCPServer;
        /// <summary>
        /// Set by Events_DataReceived when a matching true ACK arrives. Each sender waits on it
        /// through WaitForACK and resets it afterwards, so the next wait starts unsignalled.
        /// </summary>
        [NonSerialized] private ManualResetEventSlim ManualResetEventSlimAck;

        /// <summary>
        /// Identifier of the last request whose ACK is awaited. It is set while serializing
        /// StartScan, ScanResult or RedoScan, and set back to None once a true ACK for it arrives.
        /// The receive handler only accepts an ACK whose message has a top-level property named
        /// after this value.
        /// </summary>
        private PLCProtocolIdentifiers
            PLCProtocolIdentifiersWaitingForACK;

        /// <summary>
        /// Source of the PLC settings read here: type, IP address and port.
        /// </summary>
        [field: NonSerialized] public PLCViewModel PLCViewModel { get; set; }

        #endregion

        #region Constructors and Destructors

        /// <summary>
        /// PLCType is read once from the settings and has a private setter, so later settings
        /// changes do not alter it. An exception in any step is logged, and the steps after it do
        /// not run.
        /// </summary>
        public PLCHandleM()
        {
            try
            {
                PLCViewModel = new PLCViewModel();

                PLCType = PLCViewModel.PLCSettings.PLCType;

                InitializeScriptFunctionsList();

                ManualResetEventSlimAck = new ManualResetEventSlim();

                // Only IxdaVia gets an empty product placeholder. For other types
                // CurrentPartBeingScanned stays null until a StartScan arrives.
                if (PLCType == PLCType.IxdaVia)
                    CurrentPartBeingScanned = new IxdaViadProdInfo();
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        #endregion

        #region Events

        /// <summary>
        /// Static, so subscribers get updates from every PLCHandleM instance, with the sender
        /// argument naming the instance. Raised only after a PLC-initiated StartScan has been
        /// parsed and acknowledged.
        /// </summary>
        [field: NonSerialized] public static event PLCCommUpdate PLCCommUpdateEvent;

        #endregion

        #region Properties, Indexers

        public PLCType PLCType { get; private set; }

        /// <summary>
        /// Replaced each time the PLC pushes a StartScan. Its ProductID and ModelID feed the
        /// outgoing StartScan and RedoScan messages.
        /// </summary>
        [field: NonSerialized]
        public PLCCommProductIno CurrentPartBeingScanned { get; private set; }

        #endregion

        #region Methods and Interface implementations

        /// <summary>
        /// The helper script process started by ConnectDevice and killed on reconnect or disconnect
        /// while it is still running.
        /// </summary>
        [field: NonSerialized] private Process PLCPythonCommProcess { get; set; }

        /// <summary>
        /// Takes the entry assembly's location up to its last backslash and appends the script
        /// folder. For example, C:\App\MeasurePro.exe gives C:\App\API\Others\PLCComm.
        /// </summary>
        [NonSerialized] private readonly string pyPath = Assembly.GetEntryAssembly().Location
            .Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\')) +
                                                         "\\API\\Others\\PLCComm";

        /// <summary>
        /// Holds no per-delete data, so it just reports success.
        /// </summary>
        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }

            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// Returns MP_TASK_SUCCESS once the server is started and hooked,
        /// MP_PYTHON_COULD_NOT_START_PROCESS if the script exists but no process came back, and
        /// MP_TASK_FAILED if anything threw.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Branches on the current settings value, not on the PLCType captured in the
                // constructor.
                if (PLCViewModel.PLCSettings.PLCType == PLCType.IxdaVia)
                {
                    if (PLCPythonCommProcess != null)
                    {
                        bool hasExited = true;
                        try
                        {
                            // HasExited can throw when the process handle is no longer usable. In
                            // that case the value stays true and nothing is killed.
                            hasExited = PLCPythonCommProcess.HasExited;
                        }
                        catch (Exception E)
                        {
                            LogError.logger.Error("Exception Message: " + E.Message);
                            LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
                        }

                        // The earlier script process is killed only while it is still running.
                        if (!hasExited)
                        {
                            {
                                PLCPythonCommProcess.Kill();
                            }
                        }
                    }

                    // If the script file is missing, no process is started and no error is
                    // returned; the TCP server below is still opened.
                    if (File.Exists(Path.Combine(pyPath, "PlcWellera.py")))
                    {
                        // The new process replaces the field, and the two handlers below are
                        // attached to this instance only.
                        PLCPythonCommProcess =
                            StartPythonProcess(
                                Path.Combine(pyPath, "PlcWellera.py"),
                                null,
                                true);

                        if (PLCPythonCommProcess != null)
                        {
                            // Logs each output line the script writes, prefixed so it can be told
                            // apart in the log.
                            PLCPythonCommProcess.OutputDataReceived += (sender, e) =>
                            {
                                try
                                {
                                    var output = e.Data + "\n";

                                    if (!string.IsNullOrEmpty(output))
                                        LogError.logger.Info($"PLC Pyprocess output : {output}");
                                }
                                catch (Exception exception)
                                {
                                    LogError.logger.Error("Exception Message: " + exception.Message);
                                    LogError.logger.Error(
                                        "Exception Stack Trace: " + exception.StackTrace);
                                }
                            };

                            // Only logs the exit code; nothing restarts the script or marks the
                            // device as disconnected.
                            PLCPythonCommProcess.Exited += (sender, e) =>
                            {
                                try
                                {
                                    LogError.logger.Info(
                                        $"PLC Pyprocess Exited with code: {PLCPythonCommProcess.ExitCode}");
                                }
                                catch (Exception exception)
                                {
                                    LogError.logger.Error("Exception Message: " + exception.Message);
                                    LogError.logger.Error(
                                        "Exception Stack Trace: " + exception.StackTrace);
                                }
                            };
                        }
                        else
                        {
                            LogError.logger.Warn("Could not start python process");

                            // Returns before the TCP server is created, so IsDeviceConnected is
                            // left unchanged.
                            return MPError.ErrorCode.MP_PYTHON_COULD_NOT_START_PROCESS;
                        }
                    }
                }

                {
                    // The server is created for every PLC type, not only IxdaVia.
                    TCPServer = new TCPServer(PLCViewModel.PLCSettings.IPAddress,
                        PLCViewModel.PLCSettings.Port);
                    TCPServer.StartConnection();
                    TCPServer.SimpleTcpServer.Events.DataReceived += Events_DataReceived;
                    // Set only after the server started and the receive handler was attached.
                    IsDeviceConnected = true;
                }

                status = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Unhooks the receive handler before disconnecting, so no message is processed against a
        /// server being torn down. It then drops the server so a later ConnectDevice builds a new
        /// one.
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // Cleared first, so the flag reads disconnected even if a later step throws.
                IsDeviceConnected = false;
                TCPServer.SimpleTcpServer.Events.DataReceived -= Events_DataReceived;
                TCPServer.Disconnect();
                TCPServer = null;

                // Only the started script process is killed.
                if (PLCPythonCommProcess != null && !PLCPythonCommProcess.HasExited)
                {
                    {
                        PLCPythonCommProcess.Kill();
                    }
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Dispatches on the first top-level key found, checked in order: StartScan, then
        /// ScanResult, then Ping. Any other message is only logged.
        /// </summary>
        private void Events_DataReceived(object sender, SuperSimpleTcp.DataReceivedEventArgs e)
        {
            try
            {
                // Decodes the received bytes as UTF-8 and expects a JSON object. Any other JSON
                // makes the cast give null, so the first lookup throws and the exception is caught
                // and logged.
                var msg = Encoding.UTF8.GetString(e.Data.Array, 0, e.Data.Count);
                var data =
                    JsonConvert.DeserializeObject(msg) as JObject;

                LogError.logger.Info("["+e.IpPort + "] Received Data: " + data);

                if (data[PLCProtocolIdentifiers.StartScan.ToString()] != null)
                {
                    // data.Last is the last top-level property. {"StartScan":{"ACK":true}} is an
                    // acknowledgement of our own StartScan, while a StartScan whose value has no
                    // ACK field is a new request from the PLC.
                    if (((JProperty)data.Last).Value[PLCProtocolIdentifiers.ACK.ToString()] != null)
                    {
                        // Accepted only if the message also has a property named after the awaited
                        // identifier. With StartScan awaited the example above matches; after the
                        // wait has been cleared to None it does not.
                        if (data[PLCProtocolIdentifiersWaitingForACK.ToString()] != null)
                        {
                            // An ACK of false leaves the event unsignalled, so the waiting sender
                            // times out and reports failure.
                            if (((JProperty)data.Last).Value[PLCProtocolIdentifiers.ACK.ToString()].Value<bool>())
                            {
                                ManualResetEventSlimAck.Set();
                                PLCProtocolIdentifiersWaitingForACK = PLCProtocolIdentifiers.None;
                            }
                        }
                    }
                    else
                    {
                        // The whole message is parsed as a StartScanPayload to build the new part.
                        // The part is acknowledged before subscribers are notified.
                        StartScanPayload responsePayload =
                            JsonConvert.DeserializeObject<StartScanPayload>(msg);

                        CurrentPartBeingScanned = new IxdaViadProdInfo(responsePayload);
                        SendACK(PLCProtocolIdentifiers.StartScan.ToString());
                        PLCCommUpdateEvent?.Invoke(this, CurrentPartBeingScanned);
                    }
                } else if(data[PLCProtocolIdentifiers.ScanResult.ToString()] != null)
                {
                    // Same rule as for StartScan: {"ScanResult":{"ACK":true}} while ScanResult is
                    // awaited releases SendScanResult. A ScanResult message without a true ACK is
                    // ignored.
                    if (((JProperty)data.Last).Value[PLCProtocolIdentifiers.ACK.ToString()] != null && 
                        data[PLCProtocolIdentifiersWaitingForACK.ToString()] != null)
                    {
                        if (((JProperty)data.Last).Value[PLCProtocolIdentifiers.ACK.ToString()].Value<bool>()) 
                        {
                            ManualResetEventSlimAck.Set(); 
                            PLCProtocolIdentifiersWaitingForACK = PLCProtocolIdentifiers.None;
                        }
                    }
                } else if (data[PLCProtocolIdentifiers.Ping.ToString()] != null)
                {
                    // Only {"Ping":"Ping"} gets a reply; a Ping property with any other value is
                    // ignored.
                    if (data[PLCProtocolIdentifiers.Ping.ToString()].Value<string>() ==
                        PLCProtocolIdentifiers.Ping.ToString())
                    {
                        SendPong();
                    }
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Called from the constructor; its body is empty, so it has no effect.
        /// </summary>
        private void InitializeScriptFunctionsList()
        {
        }

        /// <summary>
        /// Sends a StartScan built from CurrentPartBeingScanned. Returns success only if a true ACK
        /// arrives within one second.
        /// </summary>
        private MPError.ErrorCode StartScan()
        {
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                var sr = SerializeData(PLCProtocolIdentifiers.StartScan, null);

                TCPServer.Send(sr);
                LogError.logger.Info("Data Sent: " + sr);

                status = WaitForACK() ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_FAILED;
                // Reset after waiting, so a signal from this exchange cannot satisfy the next
                // wait.
                ManualResetEventSlimAck.Reset();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Wraps the current part's ProductID and ModelID with the given reasons into a RedoScan
        /// payload. If no part is set, the lookup throws, and the exception is logged with
        /// MP_TASK_FAILED returned.
        /// </summary>
        private MPError.ErrorCode StartRedoScan(List<string> reasons)
        {
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                var ssp = new StartScanPayload(PLCProtocolIdentifiers.RedoScan.ToString(), 
                    CurrentPartBeingScanned.ProductID, CurrentPartBeingScanned.ModelID, reasons);
                
                var sr = SerializeData(PLCProtocolIdentifiers.RedoScan, ssp);

                TCPServer.Send(sr);
                LogError.logger.Info("Data Sent: " + sr);

                status = WaitForACK() ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_FAILED;
                ManualResetEventSlimAck.Reset();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Reports a scan result and returns success only if the PLC answers with a true ScanResult
        /// ACK within one second.
        /// </summary>
        public MPError.ErrorCode SendScanResult(ScanResultPayload scanResult)
        {
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                var sr = SerializeData(PLCProtocolIdentifiers.ScanResult, scanResult);

                TCPServer.Send(sr);
                LogError.logger.Info("Data Sent: " + sr);

                status = WaitForACK() ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_TASK_FAILED;
                ManualResetEventSlimAck.Reset();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Builds {"&lt;identifier&gt;":{"ACK":true}}. For example, SendACK("StartScan") sends
        /// {"StartScan":{"ACK":true}}. It does not wait for any reply.
        /// </summary>
        public MPError.ErrorCode SendACK(string ackPacketIdentifier)
        {
            MPError.ErrorCode status = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                string p = ackPacketIdentifier;

                var rJson = new JObject
                {
                    new JProperty(p,
                        new JObject
                        {
                            {"ACK", true}
                        })
                };

                var jsonData = JsonConvert.SerializeObject(rJson);
                TCPServer.Send(jsonData);
                LogError.logger.Info("ACK Sent: " + rJson);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return status;
        }

        /// <summary>
        /// Dispatches on the type captured in the constructor. An exception is logged and yields an
        /// empty string.
        /// </summary>
        private string SerializeData(PLCProtocolIdentifiers pLCProtocolIdentifiers, object payload)
        {
            string dataSerialized = string.Empty;

            try
            {
                // Only IxdaVia has a message format. Other PLC types produce an empty string,
                // which is still passed to Send.
                if (PLCType == PLCType.IxdaVia)
                    dataSerialized = SerializeIxdaViaPlcData(pLCProtocolIdentifiers, payload);
            }
            catch (Exception E)
            {
                LogError.logger.Error("Exception Message: " + E.Message);
                LogError.logger.Error("Exception Stack Trace: " + E.StackTrace);
            }

            return dataSerialized;
        }

        /// <summary>
        /// Builds the text for one request and records which ACK to await. Doing this before the
        /// caller sends lets the receive handler match an ACK that comes back right after sending.
        /// </summary>
        private string SerializeIxdaViaPlcData(PLCProtocolIdentifiers pLCProtocolIdentifiers, object payload)
        {
            string dataSerialized = string.Empty;

            try
            {
                // Identifiers without a case here leave the result empty and the awaited
                // identifier unchanged.
                switch (pLCProtocolIdentifiers)
                {
                    // The payload is ignored. The message has the form
                    // {"StartScan":{"ScanMode":"FullScan","ProductInfo":{"ProductID":"..","ModelID":".."}}},
                    // with both IDs written as strings.
                    case PLCProtocolIdentifiers.StartScan:
                        var jsonData = new JObject
                        {
                            {
                                PLCProtocolIdentifiers.StartScan.ToString(),
                                new JObject
                                {
                                    {
                                        PLCProtocolIdentifiers.ScanMode.ToString(),
                                        PLCProtocolIdentifiers.FullScan.ToString()
                                    },
                                    {
                                        PLCProtocolIdentifiers.ProductInfo.ToString(),
                                        new JObject
                                        {
                                            {
                                                PLCProtocolIdentifiers.ProductID.ToString(),
                                                $"{CurrentPartBeingScanned.ProductID}"
                                            },
                                            {
                                                PLCProtocolIdentifiers.ModelID.ToString(),
                                                $"{CurrentPartBeingScanned.ModelID}"
                                            }
                                        }
                                    }
                                }
                            }
                        };

                        PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;
                        dataSerialized = jsonData.ToString();
                        break;

                    case PLCProtocolIdentifiers.ScanResult:
                        // Only a ScanResultPayload is serialized and awaited; for any other
                        // payload the result stays empty and the awaited identifier is not
                        // changed.
                        if (payload != null)
                        {
                            var sr = payload as ScanResultPayload;
                            if (sr != null)
                            {
                                dataSerialized = JsonConvert.SerializeObject(sr);
                                PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;
                            }
                        }
                        break;
                    case PLCProtocolIdentifiers.RedoScan:
                        // A payload that is not a StartScanPayload serializes as the text null.
                        PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;
                        dataSerialized = JsonConvert.SerializeObject(payload as StartScanPayload);
                        break;
                    
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error($"Exception Message: {e.Message}");
                LogError.logger.Error($"Exception Stack Trace: {e.StackTrace}");
            }

            return dataSerialized;
        }

        /// <summary>
        /// Blocks the calling thread for up to 1000 ms. True means the receive handler set the
        /// event in time. The event is not reset here; callers do that.
        /// </summary>
        private bool WaitForACK()
        {
            bool result = false;

            try
            {
                result = ManualResetEventSlimAck.Wait(1000);
                LogError.logger.Info("Ack received : " + result);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Replies {"Ping":"Pong"}. True means Send returned without throwing, not that the PLC
        /// received the reply.
        /// </summary>
        private bool SendPong()
        {
            bool result = false;

            try
            {
                var jsonData = JsonConvert.SerializeObject(new {Ping = "Pong"});
                TCPServer.Send(jsonData);

                result = true;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        #endregion
    }
}
