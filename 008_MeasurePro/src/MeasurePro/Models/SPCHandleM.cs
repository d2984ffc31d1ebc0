/*
 * Runs a TCP server for an SPC station and exchanges JSON packets with it. Incoming ScanResult
 * packets are acknowledged and passed on through a static event. Outgoing ScanFinished packets
 * block for up to one second waiting for the peer's ACK, and Ping packets are answered with Pong.
 * The sending side records which identifier it expects an ACK for and then waits on a
 * ManualResetEventSlim. The receive handler, on the server's event thread, checks that identifier,
 * signals the event and clears it. ConnectDevice must run before any send, and
 * UpdateFinishedScanSPCPayload sets the body that SendFinishedScan later transmits.
 */
using API.Globals;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;
using System.Text;
using System.Windows;
using MeasurePro.Models.Instruments;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json;
using MeasurePro.Communication.TCPCommunication;
using SuperSimpleTcp;
using System.Threading;

namespace MeasurePro.Models
{
    [Serializable]

    public class SPCHandleM : Instrument
    {

        #region Member Variables

        [NonSerialized]
        private TCPServer TCPServer;

        /// <summary>
        /// Copied once from the view model's settings in the constructor. Later settings changes do
        /// not reach this instance, and SerializeData uses this value to choose the wire format.
        /// </summary>
        public SPCType SPCType
        {
            get;
            private set;
        }

        /// <summary>
        /// The field: target marks the compiler-generated backing field as non-serialized, because
        /// the attribute cannot be applied to an auto-property itself.
        /// </summary>
        [field: NonSerialized]
        public SPCViewModel SPCViewModel
        {
            get;
            set;
        }

        /// <summary>
        /// The receive handler signals this when a matching ACK arrives. WaitForACK waits on it,
        /// and SendFinishedScan resets it after each wait.
        /// </summary>
        [NonSerialized]
        private ManualResetEventSlim ManualResetEventSlimAck;

        /// <summary>
        /// Holds the identifier whose ACK is still expected, and is set back to None once that ACK
        /// arrives. The receive handler uses its name as a property key in the incoming JSON.
        /// </summary>
        [NonSerialized]
        private SPCProtocolIdentifiers SPCProtocolIdentifiersWaitingForACK;

        #endregion

        /// <summary>
        /// Because the event is static, every subscriber receives scan results from every
        /// SPCHandleM instance.
        /// </summary>
        [field: NonSerialized]
        public static event SPCCommUpdate SPCCommUpdateEvent;

        /// <summary>
        /// Holds the body sent with ScanFinished. It starts as a default instance and is replaced
        /// by UpdateFinishedScanSPCPayload.
        /// </summary>
        [field: NonSerialized]
        public Models.IxdaVia.FinishedScanSPCPayload FinishedScanSPCPayload
        {
            get;
            set;
        }


        #region Constructors

        /// <summary>
        /// If building the view model throws, the error is logged and the fields after it stay
        /// null.
        /// </summary>
        public SPCHandleM()
        {
            try
            {
                this.SPCViewModel = new SPCViewModel();
                this.SPCType = SPCViewModel.SPCSettings.SPCType;
                this.ManualResetEventSlimAck = new ManualResetEventSlim();
                this.FinishedScanSPCPayload = new Models.IxdaVia.FinishedScanSPCPayload();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion

        #region Command Functions

        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        public override MPError.ErrorCode ConnectDevice()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // A new server is built from the current settings on every connect, so changes to
                // the IP address or port take effect on the next connect.
                this.TCPServer = new TCPServer(SPCViewModel.SPCSettings.IPAddress, SPCViewModel.SPCSettings.Port);
                this.TCPServer.StartConnection();

                // The handler is attached only after StartConnection returns. If StartConnection
                // throws, no handler is attached and the result stays MP_TASK_FAILED.
                this.TCPServer.SimpleTcpServer.Events.DataReceived += Events_DataReceived;

                this.IsDeviceConnected = true;
                result = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                // The handler is detached before Disconnect so it is not left attached to the
                // server being discarded. The server is then dropped, so the next ConnectDevice
                // builds a new one.
                TCPServer.SimpleTcpServer.Events.DataReceived -= Events_DataReceived;

                this.TCPServer.Disconnect();
                this.TCPServer = null;
                // This runs last, so if an earlier step throws, the flag stays true while the
                // method still returns success.
                this.IsDeviceConnected = false;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return result;
        }

        private void Events_DataReceived(object sender, DataReceivedEventArgs e)
        {
            try
            {
                string json = Encoding.UTF8.GetString(e.Data.Array, 0, e.Data.Count);
                // If the top-level JSON is not an object, the result is null. The next lookup then
                // throws, and the catch below logs it.
                JObject jObject = JsonConvert.DeserializeObject(json) as JObject;
                LogError.logger.Info("[" + e.IpPort + "] Received Data: " + jObject);

                // Packets are dispatched by which top-level property they carry: ScanResult,
                // ScanFinished or Ping.
                if (jObject[SPCProtocolIdentifiers.ScanResult.ToString()] != null)
                {
                    // An ACK key in the value of the last property marks a reply to one of this
                    // side's packets. For example, {"ScanResult":{"ACK":true}} takes this branch,
                    // while a ScanResult without ACK is a new scan to process.
                    if (((JProperty)jObject.Last).Value[SPCProtocolIdentifiers.ACK.ToString()] != null)
                    {
                        // An ACK counts only when its identifier matches the one awaited. While
                        // the awaited identifier is None, a property named "None" is looked up, so
                        // ACKs are normally ignored.
                        if (jObject[this.SPCProtocolIdentifiersWaitingForACK.ToString()] != null)
                        {
                            // An ACK of false leaves the event unsignaled, so the sender waits out
                            // its full timeout.
                            if (((JProperty)jObject.Last).Value[SPCProtocolIdentifiers.ACK.ToString()].Value<bool>())
                            {
                                ManualResetEventSlimAck.Set();
                                this.SPCProtocolIdentifiersWaitingForACK = SPCProtocolIdentifiers.None;
                            }
                        }
                    }
                    else
                    {
                        // The whole packet is deserialized as a scan result. It is acknowledged
                        // before the event is raised so that slow subscribers do not delay the
                        // peer's ACK.
                        Models.IxdaVia.ScanResultPayload scanResultPayload = JsonConvert.DeserializeObject<Models.IxdaVia.ScanResultPayload>(json);
                        this.SendACK(SPCProtocolIdentifiers.ScanResult.ToString());
                        SPCCommUpdateEvent?.Invoke(this, scanResultPayload);
                    }
                }
                else if (jObject[SPCProtocolIdentifiers.ScanFinished.ToString()] != null)
                {
                    // Only acknowledgements are acted on here; a ScanFinished packet without ACK
                    // is ignored.
                    if (((JProperty)jObject.Last).Value[SPCProtocolIdentifiers.ACK.ToString()] != null)
                    {
                        if (jObject[this.SPCProtocolIdentifiersWaitingForACK.ToString()] != null)
                        {
                            if (((JProperty)jObject.Last).Value[SPCProtocolIdentifiers.ACK.ToString()].Value<bool>())
                            {
                                ManualResetEventSlimAck.Set();
                                this.SPCProtocolIdentifiersWaitingForACK = SPCProtocolIdentifiers.None;
                            }
                        }
                    }
                }
                else if (jObject[PLCProtocolIdentifiers.Ping.ToString()] != null)
                {
                    // The Ping value must be the text "Ping" itself: {"Ping":"Ping"} produces a
                    // Pong, and {"Ping":"x"} is ignored.
                    if (jObject[PLCProtocolIdentifiers.Ping.ToString()].Value<string>() == PLCProtocolIdentifiers.Ping.ToString())
                    {
                        this.SendPong();
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public MPError.ErrorCode SendFinishedScan()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // SerializeData also records ScanFinished as the awaited identifier before the
                // send. This lets an ACK that arrives immediately still be matched.
                string dataToSend = SerializeData(SPCProtocolIdentifiers.ScanFinished, null);

                this.TCPServer.Send(dataToSend);
                LogError.logger.Info("Data Sent: " + dataToSend);

                // An ACK within the timeout gives MP_TASK_SUCCESS, and a timeout gives
                // MP_TASK_FAILED.
                result = (WaitForACK()) != true ? MPError.ErrorCode.MP_TASK_FAILED : MPError.ErrorCode.MP_TASK_SUCCESS;
                // Resetting the event returns it to unsignaled, so the next WaitForACK blocks
                // instead of seeing this ACK again.
                ManualResetEventSlimAck.Reset();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Builds a packet of the form {"&lt;identifier&gt;":{"ACK":true}}. For example,
        /// SendACK("ScanResult") sends {"ScanResult":{"ACK":true}}.
        /// </summary>
        public MPError.ErrorCode SendACK(string ackPacketIdentifier)
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                string packetIdentifier = ackPacketIdentifier;

                JObject ackPacketJObject = new JObject();
                ackPacketJObject.Add(new JProperty(packetIdentifier, new JObject
                    {
                        { "ACK", true}
                    }));

                string dataToSend = JsonConvert.SerializeObject(ackPacketJObject);
                this.TCPServer.Send(dataToSend);
                LogError.logger.Info("ACK Sent: " + ackPacketJObject);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }

        /// <summary>
        /// Returns an empty string for any SPCType other than IxdaVia, which is still sent.
        /// </summary>
        private string SerializeData(SPCProtocolIdentifiers sPCProtocolIdentifiers, object payload)
        {
            string json = string.Empty;

            try
            {
                // Only IxdaVia has a serializer, so every other SPCType leaves json empty.
                if (this.SPCType == SPCType.IxdaVia)
                {
                    json = this.SerializeIxdaViaPlcData(sPCProtocolIdentifiers, payload);
                } 
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return json;
        }

        /// <summary>
        /// Only ScanFinished is handled; any other identifier returns an empty string and leaves
        /// the awaited identifier unchanged. Setting the awaited identifier here is what lets the
        /// receive handler recognize the matching ACK.
        /// </summary>
        private string SerializeIxdaViaPlcData(SPCProtocolIdentifiers sPCProtocolIdentifiers, object payload)
        {
            string json = string.Empty;

            try
            {
                if (sPCProtocolIdentifiers == SPCProtocolIdentifiers.ScanFinished)
                {
                    this.SPCProtocolIdentifiersWaitingForACK = SPCProtocolIdentifiers.ScanFinished;
                   
                    // Sends whatever UpdateFinishedScanSPCPayload last stored, or the default
                    // instance created in the constructor.
                    json = JsonConvert.SerializeObject(this.FinishedScanSPCPayload);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return json;
        }

        private bool WaitForACK()
        {
            bool ack = false;

            try
            {
                // Blocks the calling thread for up to 1000 ms. The call returns true as soon as
                // the receive handler sets the event, and at once if the event is already set.
                ack = ManualResetEventSlimAck.Wait(1000);

                LogError.logger.Info("Ack received : " + ack);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return ack;
        }

        public void UpdateFinishedScanSPCPayload(string productID, string modelID)
        {
            try
            {
                // Replaces the whole payload, so this must run before SendFinishedScan for that
                // scan's product and model to be sent.
                this.FinishedScanSPCPayload = new Models.IxdaVia.FinishedScanSPCPayload(productID, modelID);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion

        private bool SendPong()
        {
            bool result = false;
            try
            {
                // Pong is sent as a PingPongMessage<string> carrying the text "Pong". The result
                // is true only when Send returns without throwing.
                var jsonObject = new Models.PingPongMessage<string>("Pong");
                var json = JsonConvert.SerializeObject(jsonObject);
                this.TCPServer.Send(json);
                result = true;
                LogError.logger.Info("Pong Sent: " + jsonObject);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            return result;
        }
    }
}
