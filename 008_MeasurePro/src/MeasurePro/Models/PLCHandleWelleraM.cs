/*
 * Runs a TCP server that exchanges JSON messages with a PLC, where each message is keyed by a
 * PLCProtocolIdentifiers name. For the IxdaVia type it can also run a helper .exe or Python
 * program alongside. ConnectDevice must run first: it pings the configured address, restarts the
 * helper, creates TCPServer and hooks Events_DataReceived, and every send method relies on that
 * server. Outgoing requests go through SerializeData, which records the identifier that needs an
 * ACK in PLCProtocolIdentifiersWaitingForACK. The sending thread then blocks in WaitForACK on
 * ManualResetEventSlimAck until the receive handler sees a matching true ACK and sets it. Incoming
 * StartScan requests replace CurrentPartBeingScanned, are acknowledged and are announced through
 * the static PLCCommUpdateEvent, and pings get a pong.
 */
using API.Globals;
using log4net;
using MeasurePro.Communication.TCPCommunication;
using MeasurePro.Models.Instruments;
using MeasurePro.Models.IxdaVia;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using SuperSimpleTcp;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Windows;
using System.Windows.Interop;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
    /// <summary>
    /// Members marked NonSerialized (the TCP server, helper process, wait handle, view model and
    /// event) are excluded when the instance is serialized.
    /// </summary>
    [Serializable]
    public class PLCHandleWelleraM : Instrument
    {
        /// <summary>
        /// Copied from the settings once in the constructor. SerializeData branches on this copy,
        /// while ConnectDevice reads PLCSettings.PLCType afresh, so a settings change after
        /// construction reaches only the connect path.
        /// </summary>
        public PLCType PLCType { get; private set; }
        [NonSerialized]
        private TCPServer TCPServer;
        /// <summary>
        /// Static, so one subscriber list is shared by every instance. It is raised from the TCP
        /// receive handler with the sending instance and the newly built part.
        /// </summary>
        [field: NonSerialized]
        public static event PLCCommUpdate PLCCommUpdateEvent;
        [field: NonSerialized]
        public PLCViewModel PLCViewModel { get; set; }
        [NonSerialized]
        private readonly string pyPath = $"{Assembly.GetEntryAssembly().Location.Substring(0, Assembly.GetEntryAssembly().Location.LastIndexOf('\\'))}\\API\\Others\\PLCComm";
        /// <summary>
        /// Holds the helper program started by ConnectDevice, so a later connect or a disconnect
        /// can stop it.
        /// </summary>
        [field: NonSerialized]
        private Process PLCOtherApplicationCommProcess { get; set; }
        /// <summary>
        /// Source of the product and model IDs for StartScan, RedoScan and ScanFinished messages.
        /// An incoming StartScan request replaces it.
        /// </summary>
        [field: NonSerialized]
        public PLCCommProductIno CurrentPartBeingScanned { get; private set; }
        /// <summary>
        /// Set only by the receive handler on a matching ACK and waited on by WaitForACK. Each
        /// sending method resets it after the wait, so a leftover signal cannot release the next
        /// request.
        /// </summary>
        [NonSerialized]
        private ManualResetEventSlim ManualResetEventSlimAck;
        /// <summary>
        /// Identifier of the request now awaiting an ACK, or None. It is written by the sending
        /// thread before a send and by the receive handler when an ACK matches.
        /// </summary>
        private PLCProtocolIdentifiers PLCProtocolIdentifiersWaitingForACK;

        /// <summary>
        /// Exceptions here are only logged, so a failing step leaves the fields assigned after it
        /// unset.
        /// </summary>
        public PLCHandleWelleraM()
        {
            try
            {
                PLCViewModel = new PLCViewModel();
                PLCType = PLCViewModel.PLCSettings.PLCType;

                InitializeScriptFunctionsList();
                ManualResetEventSlimAck = new ManualResetEventSlim();

                // Only IxdaVia gets an initial part object. For other types the part
                // stays null until a StartScan arrives.
                if (PLCType == API.Globals.PLCType.IxdaVia)
                {
                    CurrentPartBeingScanned = new IxdaViadProdInfo();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
        public override ErrorCode ClearDataAfterDelete()
        {
            try
            {

                return ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// Returns MP_TASK_FAILED when the user declines after a failed ping or when a step throws.
        /// Returns MP_PYTHON_COULD_NOT_START_PROCESS when the helper cannot be started. Returns
        /// MP_TASK_SUCCESS once the server is started and the handler attached.
        /// </summary>
        public override ErrorCode ConnectDevice()
        {
            ErrorCode connectErrorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                ErrorCode pingErrorCode = ErrorCode.MP_TASK_FAILED;
                // A failed ping does not stop the connect by itself. The user is asked, and only a
                // No answer aborts, before any process or server is touched.
                if((pingErrorCode = MeasureProUtilities.PingHost(PLCViewModel.PLCSettings.IPAddress)) != ErrorCode.MP_TASK_SUCCESS)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, $"{MeasureProUtilities.ToEnumString(pingErrorCode)} {PLCViewModel.PLCSettings.IPAddress}.  Do you wish to continue?", Resources.PopUpMeasureProPLCHandle,
                        MessageBoxButton.YesNo, MessageBoxImage.Hand, false, nameof(ConnectDevice), waitForCompletion: true) == MessageBoxResult.No)
                        return connectErrorCode;
                }

                // The helper program is handled only for IxdaVia; every type still gets the TCP
                // server below.
                if (PLCViewModel.PLCSettings.PLCType == PLCType.IxdaVia)
                {
                    //Close Python PLC process if it is still running
                    if (PLCOtherApplicationCommProcess != null)
                    {
                        // If reading HasExited throws, processExited stays false and Kill is still
                        // attempted.
                        bool processExited = false;
                        try
                        {
                            processExited = PLCOtherApplicationCommProcess.HasExited;
                        }
                        catch(Exception ex)
                        {
                            LogError.logger.Error("Exception Message: " + ex.Message);
                            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                        }
                        if (!processExited)
                        {
                            // Only the helper process started by this object is stopped.
                            PLCOtherApplicationCommProcess.Kill();

                        }
                    }
                    //Start Python PLC process
                    if (PLCViewModel.PLCSettings.UsePythonApplication && File.Exists(PLCViewModel.PLCSettings.PythonApplicationPLCPath))
                    {
                        //Command: "Built.exe"
                        //Run exe
                        if (Path.GetExtension(PLCViewModel.PLCSettings.PythonApplicationPLCPath).Contains(".exe"))
                        {
                            // The extension test uses Contains, so any extension containing ".exe"
                            // runs as a plain program. A null process aborts the connect before
                            // the TCP server is created.
                            PLCOtherApplicationCommProcess = MeasureProUtilities.StartOtherProcess(PLCViewModel.PLCSettings.PythonApplicationPLCPath, null, true);
                            if (PLCOtherApplicationCommProcess != null)
                            {
                                // Helper output is only written to the log; it never feeds the PLC
                                // protocol.
                                PLCOtherApplicationCommProcess.OutputDataReceived += (sender, e) =>
                                {
                                    try
                                    {
                                        string output = e.Data + "\n";

                                        if (!string.IsNullOrEmpty(output))
                                            LogError.logger.Info("PLC Other Application output : " + output);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    }
                                };
                                // Only the exit code is logged; nothing restarts the helper or
                                // changes IsDeviceConnected.
                                PLCOtherApplicationCommProcess.Exited += (sender, e) =>
                                {
                                    try
                                    {
                                        LogError.logger.Info("PLC Other Application Exited with code: " + PLCOtherApplicationCommProcess.ExitCode.ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    }
                                };
                            }
                            else
                            {
                                LogError.logger.Warn("Could not start Other Application process");
                                return ErrorCode.MP_PYTHON_COULD_NOT_START_PROCESS;
                            }
                        }
                        //Command: "python UDP_client.py"
                        //Run Python script
                        else if (Path.GetExtension(PLCViewModel.PLCSettings.PythonApplicationPLCPath).Contains(".py"))
                        {
                            // Because the test is Contains and ".exe" is checked first, an
                            // extension such as ".pyw" also lands here, since it contains ".py".
                            PLCOtherApplicationCommProcess = MeasureProUtilities.StartPythonProcess(PLCViewModel.PLCSettings.PythonApplicationPLCPath, null, true);
                            if (PLCOtherApplicationCommProcess != null)
                            {
                                PLCOtherApplicationCommProcess.OutputDataReceived += (sender, e) =>
                                {
                                    try
                                    {
                                        string output = e.Data + "\n";

                                        if (!string.IsNullOrEmpty(output))
                                            LogError.logger.Info("PLC Pyprocess output : " + output);
                                    }
                                    catch (Exception ex)
                                    {
                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    }
                                };
                                PLCOtherApplicationCommProcess.Exited += (sender, e) =>
                                {
                                    try
                                    {
                                        LogError.logger.Info("PLC Pyprocess Exited with code: " + PLCOtherApplicationCommProcess.ExitCode.ToString());
                                    }
                                    catch (Exception ex)
                                    {
                                        LogError.logger.Error("Exception Message: " + ex.Message);
                                        LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                                    }
                                };
                            }
                            else
                            {
                                LogError.logger.Warn("Could not start python process");
                                return ErrorCode.MP_PYTHON_COULD_NOT_START_PROCESS;
                            }
                        }
                        else
                        {
                            // Any other extension is only logged, and the connect goes on without
                            // a helper.
                            LogError.logger.Info(" .exe or .py file not provided. " + PLCViewModel.PLCSettings.PythonApplicationPLCPath);
                        }
                    }
                }

                // A new server is built on the configured address and port on each connect, and
                // the receive handler is attached to it after StartConnection.
                TCPServer = new TCPServer(PLCViewModel.PLCSettings.IPAddress, PLCViewModel.PLCSettings.Port);
                TCPServer.StartConnection();

                TCPServer.SimpleTcpServer.Events.DataReceived += Events_DataReceived;
                IsDeviceConnected = true;
                connectErrorCode = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return connectErrorCode;
        }
        /// <summary>
        /// The handler is unhooked and the server stopped before the reference is dropped, and the
        /// helper process is stopped last. The result is MP_TASK_SUCCESS in every case; exceptions
        /// are only logged.
        /// </summary>
        public override ErrorCode DisconnectDevice()
        {
            ErrorCode disconnectErrorCode = ErrorCode.MP_TASK_SUCCESS;
            try
            {
                IsDeviceConnected = false;
                TCPServer.SimpleTcpServer.Events.DataReceived -= Events_DataReceived;
                TCPServer.Disconnect();
                TCPServer = null;

                if (PLCOtherApplicationCommProcess != null)
                {
                    if (!PLCOtherApplicationCommProcess.HasExited)
                    {
                        PLCOtherApplicationCommProcess.Kill();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return disconnectErrorCode;
        }

        /// <summary>
        /// Dispatches on the message's top-level key. Example: after StartScan() sends, the PLC
        /// replies {"StartScan":{"ACK":true}}. The StartScan key exists, the last property's value
        /// has ACK, the awaited key "StartScan" exists and ACK is true, so the event is set, the
        /// awaited identifier becomes None and StartScan returns MP_TASK_SUCCESS.
        /// </summary>
        private void Events_DataReceived(object sender, SuperSimpleTcp.DataReceivedEventArgs e)
        {
            try
            {
                var jsonData = Encoding.UTF8.GetString(e.Data.Array, 0, e.Data.Count);
                // A JSON array or scalar makes planObj null, so the next indexer throws into the
                // catch and the message is only logged as an error.
                var planObj = JsonConvert.DeserializeObject(jsonData) as JObject;
                LogError.logger.Info($"[{e.IpPort}] Received Data: {planObj}");
            

                // Keys are tested in this order, so a message with both StartScan and ScanResult
                // keys is handled as StartScan.
                if (planObj[PLCProtocolIdentifiers.StartScan.ToString()] != null)
                {
                    // Only the last property is checked for an ACK field. A StartScan request
                    // without ACK under it goes to the else branch as a new scan order.
                    if (((JProperty)planObj.Last).Value[PLCProtocolIdentifiers.ACK.ToString()] != null)
                    {
                        // The ACK counts only if the message also has a key named after the
                        // awaited identifier. With nothing awaited the lookup is for "None", which
                        // a normal reply lacks, so the ACK is ignored.
                        if (planObj[PLCProtocolIdentifiersWaitingForACK.ToString()] != null)
                        {
                            //Received ACK and it's waiting for ACK
                            if (((JProperty)planObj.Last).Value[PLCProtocolIdentifiers.ACK.ToString()].Value<bool>())
                            {
                                ManualResetEventSlimAck.Set();
                                PLCProtocolIdentifiersWaitingForACK = PLCProtocolIdentifiers.None;
                            }
                        }
                    }
                    else
                    {
                        // The whole message is deserialized again as a StartScanPayload. The new
                        // part replaces the old one for every later send that reads its IDs.
                        StartScanPayload startScanPayload = JsonConvert.DeserializeObject<StartScanPayload>(jsonData);
                        CurrentPartBeingScanned = new IxdaViadProdInfo(startScanPayload);

                        // The ACK goes out before subscribers run, so the PLC is answered even if
                        // a handler throws into the catch.
                        SendACK(PLCProtocolIdentifiers.StartScan.ToString());
                        PLCCommUpdateEvent?.Invoke(this, CurrentPartBeingScanned);
                    }
                }
                else if (planObj[PLCProtocolIdentifiers.ScanResult.ToString()] != null)
                {
                    // A ScanResult ACK follows the same matching rule; a ScanResult message
                    // without ACK is otherwise ignored.
                    if (((JProperty)planObj.Last).Value[PLCProtocolIdentifiers.ACK.ToString()] != null)
                    {
                        if (planObj[PLCProtocolIdentifiersWaitingForACK.ToString()] != null)
                        {
                            //Received ACK and it's waiting for ACK
                            if (((JProperty)planObj.Last).Value[PLCProtocolIdentifiers.ACK.ToString()].Value<bool>())
                            {
                                ManualResetEventSlimAck.Set();
                                PLCProtocolIdentifiersWaitingForACK = PLCProtocolIdentifiers.None;
                            }
                        }
                    }
                }
                else if (planObj[PLCProtocolIdentifiers.ScanFinished.ToString()] != null)
                {
                    // The PLC's {"ScanFinished":{"ACK":true}} releases SendFinishedScan by the
                    // same ACK rule.
                    if (((JProperty)planObj.Last).Value[PLCProtocolIdentifiers.ACK.ToString()] != null)
                    {
                        if (planObj[PLCProtocolIdentifiersWaitingForACK.ToString()] != null)
                        {
                            if (((JProperty)planObj.Last).Value[PLCProtocolIdentifiers.ACK.ToString()].Value<bool>())
                            {
                                ManualResetEventSlimAck.Set();
                                PLCProtocolIdentifiersWaitingForACK = PLCProtocolIdentifiers.None;
                            }
                        }
                    }
                }
                else if (planObj[PLCProtocolIdentifiers.Ping.ToString()] != null)
                {
                    // Only the exact message {"Ping":"Ping"} is answered; any other value under
                    // Ping is ignored, and a non-string value throws into the catch.
                    if (planObj[PLCProtocolIdentifiers.Ping.ToString()].Value<string>() == PLCProtocolIdentifiers.Ping.ToString())
                    {
                        SendPong();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        private void InitializeScriptFunctionsList()
        {

        }

        /// <summary>
        /// Sends a full-scan request built from the current part's IDs and blocks up to one second
        /// for the PLC's ACK. Success means the ACK arrived in time.
        /// </summary>
        private ErrorCode StartScan()
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                var outPutmessage = SerializeData(PLCProtocolIdentifiers.StartScan, null);
                TCPServer.Send(outPutmessage);
                LogError.logger.Info($"Data Sent: {outPutmessage}");
                errorCode = WaitForACK() ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;

                // Resetting after the wait keeps an ACK already consumed from releasing the next
                // WaitForACK at once.
                ManualResetEventSlimAck.Reset();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }
        /// <summary>
        /// Sends the given reasons with the current part's product and model IDs as a RedoScan
        /// payload. With no current part, reading its IDs throws and the result is MP_TASK_FAILED.
        /// </summary>
        private ErrorCode StartRedoScan(List<string> reasons)
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                StartScanPayload startScan = new StartScanPayload(PLCProtocolIdentifiers.RedoScan.ToString(), 
                    CurrentPartBeingScanned.ProductID, 
                    CurrentPartBeingScanned.ModelID,
                    reasons);

                var outPutmessage = SerializeData(PLCProtocolIdentifiers.RedoScan, startScan);
                TCPServer.Send(outPutmessage);
                LogError.logger.Info($"Data Sent: {outPutmessage}");
                errorCode = WaitForACK() ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;

                ManualResetEventSlimAck.Reset();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }

        /// <summary>
        /// The result is MP_TASK_SUCCESS only if a true ACK under the ScanResult key arrives within
        /// one second.
        /// </summary>
        public ErrorCode SendScanResult(ScanResultPayload scanResult)
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                var outPutmessage = SerializeData(PLCProtocolIdentifiers.ScanResult, scanResult);
                TCPServer.Send(outPutmessage);
                LogError.logger.Info($"Data Sent: {outPutmessage}");
                errorCode = WaitForACK() ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;

                ManualResetEventSlimAck.Reset();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }
        /// <summary>
        /// Builds {"&lt;identifier&gt;":{"ACK":true}}; for example "StartScan" gives
        /// {"StartScan":{"ACK":true}}. This is the same shape the receive handler accepts as an
        /// ACK. It does not wait for any reply.
        /// </summary>
        public ErrorCode SendACK(string ackPacketIdentifier)
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                var key = ackPacketIdentifier;
                var objectValue = new JObject();
                var outerObj = new JProperty(key, new JObject { { "ACK", true } });
                objectValue.Add(outerObj);

                string jsonString = JsonConvert.SerializeObject(objectValue);
                TCPServer.Send(jsonString);
                LogError.logger.Info($"ACK Sent: {objectValue}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }


        /// <summary>
        /// ScanMode comes from the part itself, unlike StartScan, which always sends FullScan.
        /// </summary>
        public ErrorCode SendFinishedScan()
        {
            ErrorCode errorCode = ErrorCode.MP_TASK_FAILED;
            try
            {
                // The current part is both the payload and the source of the IDs. Only a
                // IxdaViadProdInfo produces a message.
                var outPutmessage = SerializeData(PLCProtocolIdentifiers.ScanFinished, CurrentPartBeingScanned);
                TCPServer.Send(outPutmessage);
                LogError.logger.Info($"Data Sent: {outPutmessage}");
                errorCode = WaitForACK() ? ErrorCode.MP_TASK_SUCCESS : ErrorCode.MP_TASK_FAILED;

                ManualResetEventSlimAck.Reset();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return errorCode;
        }

        /// <summary>
        /// Only IxdaVia has a format. For any other PLC type the result is an empty
        /// string.
        /// </summary>
        private string SerializeData(PLCProtocolIdentifiers pLCProtocolIdentifiers, object payload)
        {
            string sendString = string.Empty;
            try
            {
                // Decided by the type copied at construction, not by the current settings.
                if (PLCType == PLCType.IxdaVia)
                {
                    sendString = SerializeIxdaViaPlcData(pLCProtocolIdentifiers, payload);
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return sendString;
        }
        /// <summary>
        /// Returns the JSON text for one outgoing request and records which identifier must be
        /// acknowledged. An identifier with no case, or a null or wrong-typed payload for
        /// ScanResult or ScanFinished, returns an empty string and leaves the awaited identifier
        /// unchanged.
        /// </summary>
        private string SerializeIxdaViaPlcData(PLCProtocolIdentifiers pLCProtocolIdentifiers, object payload)
        {
            string sendString = string.Empty;
            try
            {
                switch (pLCProtocolIdentifiers)
                {
                    case PLCProtocolIdentifiers.StartScan:
                        // Produces
                        // {"StartScan":{"ScanMode":"FullScan","ProductInfo":{"ProductID":…,"ModelID":…}}},
                        // with the IDs taken from the current part. The payload argument is not
                        // used.
                        var objectValue = new JObject();
                        var outerObj = new JProperty(PLCProtocolIdentifiers.StartScan.ToString(), new JObject
                        {
                            { PLCProtocolIdentifiers.ScanMode.ToString(), PLCProtocolIdentifiers.FullScan.ToString()},
                            {PLCProtocolIdentifiers.ProductInfo.ToString(), new JObject
                            {
                                {PLCProtocolIdentifiers.ProductID.ToString(), CurrentPartBeingScanned.ProductID},
                                {PLCProtocolIdentifiers.ModelID.ToString(), CurrentPartBeingScanned.ModelID}
                            }}
                        });

                        objectValue.Add(outerObj);
                        // Set before the text is returned and sent, so an ACK that comes back
                        // quickly already finds the awaited identifier.
                        PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;

                        sendString = objectValue.ToString();
                        break;

                    case PLCProtocolIdentifiers.ScanResult:
                        if (payload != null)
                        {
                            var scanResultPayload = payload as ScanResultPayload;
                            if (scanResultPayload != null)
                            {
                                // The payload is serialized as is, so its own property names
                                // decide the keys the PLC sees.
                                sendString = JsonConvert.SerializeObject(scanResultPayload);
                                PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;
                            }
                        }
                        break;

                    case PLCProtocolIdentifiers.RedoScan:
                        PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;
                        // The awaited identifier is set even before the payload is checked. A
                        // payload that is not a StartScanPayload serializes as the text "null".
                        sendString = JsonConvert.SerializeObject(payload as StartScanPayload);
                        break;

                    case PLCProtocolIdentifiers.ScanFinished:
                        if (payload != null)
                        {
                            var ixdaViadProdInfo = payload as IxdaViadProdInfo;
                            if (ixdaViadProdInfo != null)
                            {
                                // Uses the same ProductInfo nesting as the StartScan message,
                                // under a ScanFinished key.
                                var finishedScanObjectValue = new JObject();
                                var FinishedScanOuterObj = new JProperty(PLCProtocolIdentifiers.ScanFinished.ToString(), new JObject
                                {
                                    { PLCProtocolIdentifiers.ScanMode.ToString(), ixdaViadProdInfo.ScanMode},
                                    {PLCProtocolIdentifiers.ProductInfo.ToString(), new JObject
                                        {
                                            {PLCProtocolIdentifiers.ProductID.ToString(), CurrentPartBeingScanned.ProductID},
                                            {PLCProtocolIdentifiers.ModelID.ToString(), CurrentPartBeingScanned.ModelID}
                                        }}
                                });

                                finishedScanObjectValue.Add(FinishedScanOuterObj);
                                PLCProtocolIdentifiersWaitingForACK = pLCProtocolIdentifiers;
                                sendString = finishedScanObjectValue.ToString();
                            }
                        }
                        break;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return sendString;
        }

        /// <summary>
        /// Blocks the calling thread for at most 1000 ms. The result is true only if the event was
        /// set during the wait or was still set beforehand.
        /// </summary>
        private bool WaitForACK()
        {
            bool waitresult = false;
            try
            {
                // A timeout of 1000 means a PLC that answers after one second is reported as no
                // ACK.
                waitresult = ManualResetEventSlimAck.Wait(1000);
                if (!waitresult)
                {
                    // No ACK is expected any more once the wait has timed out.
                    PLCProtocolIdentifiersWaitingForACK = PLCProtocolIdentifiers.None;
                }
                LogError.logger.Info("Ack received : " + waitresult.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return waitresult;
        }
        /// <summary>
        /// Sends {"Pong":"Pong"}. True means Send returned without throwing, not that the PLC got
        /// the reply.
        /// </summary>
        private bool SendPong()
        {
            bool pongResult = false;
            try
            {
                var data = JsonConvert.SerializeObject(new { Pong = "Pong" });
                TCPServer.Send(data);
                pongResult = true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return pongResult;
        }
    }
}
