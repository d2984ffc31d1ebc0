/*
 * Talks to an I360 head over a serial port: it opens the port through SerialCommunication, sends
 * 8-byte move frames and parses 8-byte position frames that arrive on the port's event thread.
 * GoTo encodes the target with SerializeData, sends it, then blocks in CheckIfGoToIsCompleted
 * polling I360HeadViewModel.RTDataPosition, which SerialPort_DataReceived keeps updating from
 * incoming frames. Each frame holds two header bytes, a command byte, a big-endian signed 32-bit
 * value in tenths, and a checksum byte that LRC computes as the byte sum of the first seven.
 * ConnectDevice must succeed before GoTo sends anything, since it sets IsDeviceConnected and
 * attaches the receive handlers that feed position updates.
 */
using MeasurePro.ViewModels;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO.Ports;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Reflection;
using System.Text;
using System.Threading;
using MeasurePro.Communication;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Text.RegularExpressions;

namespace MeasurePro.Models
{
    /// <summary>
    /// Runtime-only members are excluded from serialization, so after deserialization the port
    /// wrapper, the view model and the receive buffer are null until rebuilt.
    /// </summary>
    [Serializable]
    public class I360Head : Instruments.Instrument
    {
        #region PrivateProperties
        /// <summary>
        /// The field: target puts NonSerialized on the auto-property's backing field, because the
        /// attribute cannot be applied to the property itself.
        /// </summary>
        [field: NonSerialized]
        private SerialCommunication SerialCommunication { get; set; }
        /// <summary>
        /// Holds bytes read from the port that have not yet formed a complete 8-byte frame; it is
        /// only touched from the DataReceived handler.
        /// </summary>
        [NonSerialized]
        private List<byte> receiveBuffer = new List<byte>();
        #endregion PrivateProperties
        #region PublicProperties
        [field: NonSerialized]
        public I360HeadViewModel I360HeadViewModel { get; set; }

        #endregion PublicProperties
        
        /// <summary>
        /// The view model is built first because the serial wrapper takes its settings from
        /// I360HeadViewModel.SerialCommSettings; if either step throws, the error is only logged
        /// and later calls see the unset property.
        /// </summary>
        public I360Head()
        {
            try
            {
                I360HeadViewModel = new I360HeadViewModel(this);
                SerialCommunication = new SerialCommunication(I360HeadViewModel.SerialCommSettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Clears currently loaded data
        /// </summary>
        /// <returns>MPError.ErrorCode, MP_TASK_SUCCESS if task succeeded, MP_TASK_FAILED if task failed, 
        /// MP_TASK_TIMEOUT if timed out etc</returns> 
        public override MPError.ErrorCode ClearDataAfterDelete()
        {
            try
            {
                // The head keeps no loaded data in this class, so there is nothing to release and
                // success is returned directly.
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return MPError.ErrorCode.MP_THREW_EXCEPTION;
        }

        /// <summary>
        /// Represents the list of commands available in I360 Head
        /// </summary>
        public enum Commands : byte
        {
            /// <summary>
            /// JogTo is the only command this class sends, and RealTimeDataReceived is the only one
            /// whose value updates the view model.
            /// </summary>
            None = 0,
            JogTo = 1,
            RealTimeDataReceived = 3,
            SingleClick = 4,
            DoubleClick = 5,
            LongPressOn = 6,
            LongPressOff = 7
        }

        /// <summary>
        /// Represents the header command identifiers used in I360 Head
        /// </summary>
        public enum CommHeaderIdentifiers : byte
        {
            /// <summary>
            /// Every frame starts with Head1; the second byte tells the direction, Head2Send on
            /// frames sent to the head and Head2Recv on frames received from it.
            /// </summary>
            Head1 = 0x7E,
            Head2Send = 0x5D,
            Head2Recv = 0x5E
        }

        /// <summary>
        /// Connect to I360 Head
        /// </summary>
        /// <returns>MPError.ErrorCode, MP_TASK_SUCCESS if task succeeded, MP_TASK_FAILED if task failed, 
        /// MP_TASK_TIMEOUT if timed out etc</returns>    
        public override MPError.ErrorCode ConnectDevice()
        {
            // Starts as failed so that an exception thrown before Connect returns still reports
            // failure.
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                error = SerialCommunication.Connect();
                if (error == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    IsDeviceConnected = true;
                    // Handlers are attached only after a successful connect, when SerialPort is
                    // known to be open.
                    SerialCommunication.SerialPort.DataReceived += SerialPort_DataReceived;
                    SerialCommunication.SerialPort.ErrorReceived += SerialPort_ErrorReceived;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return error;
        }

        /// <summary>
        /// Update serial port settings
        /// </summary>
        /// <param name="serialCommSettings"></param>
        /// <returns>MPError.ErrorCode, MP_TASK_SUCCESS if task succeeded, MP_TASK_FAILED if task failed, 
        /// MP_TASK_TIMEOUT if timed out etc</returns>
        public MPError.ErrorCode UpdateSerialCommPortSettings(API.Globals.SerialCommSettings serialCommSettings)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                SerialCommunication.UpdateSerialCommPortSettings(serialCommSettings);
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return error;
        }

        /// <summary>
        /// Line errors reported by the port are only logged as warnings; any partial frame stays in
        /// receiveBuffer and is resynchronised by the header and checksum checks.
        /// </summary>
        private void SerialPort_ErrorReceived(object sender, SerialErrorReceivedEventArgs e)
        {
            try
            {
                LogError.logger.Warn($"Received Error: {e.EventType.ToString()}");
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Disconnect device and close port
        /// </summary>
        /// <returns>MPError.ErrorCode, MP_TASK_SUCCESS if task succeeded, MP_TASK_FAILED if task failed, 
        /// MP_TASK_TIMEOUT if timed out etc</returns>
        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Handlers are detached before the port is closed so no DataReceived event can run
                // against a port being torn down.
                if (SerialCommunication.SerialPort != null)
                {
                    SerialCommunication.SerialPort.DataReceived -= SerialPort_DataReceived;
                    SerialCommunication.SerialPort.ErrorReceived -= SerialPort_ErrorReceived;
                }
                error = SerialCommunication.Disconnect();
                if (error == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // IsDeviceConnected stays true when Disconnect fails, so GoTo would still try
                    // to send.
                    IsDeviceConnected = false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return error;
        }

        /// <summary>
        /// Go to required azimuth value
        /// </summary>
        /// <param name="val"></param>
        /// <returns>MPError.ErrorCode, MP_TASK_SUCCESS if task succeeded, MP_TASK_FAILED if task failed, 
        /// MP_TASK_TIMEOUT if timed out etc</returns>
        public MPError.ErrorCode GoTo(double val)
        {
            MPError.ErrorCode error = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Both bounds are exclusive, so exactly -180 or +180 takes the out-of-range path
                // and shows the message box.
                LogError.logger.Info($"Input Value: {val.ToString()}");
                // check if inputs are valid
                if (val > -180 && val < 180)
                {
                    if (SerialCommunication != null && IsDeviceConnected)
                    {
                        // For example GoTo(12.3) becomes 7E 5D 01 00 00 00 7B 57, where 0x7B is
                        // 123 tenths and 0x57 is the checksum.
                        var buffer = SerializeData(val, Commands.JogTo).ToArray();
                        // send command to I360 head to change azimuth angle
                        SerialCommunication.SendData(buffer);
                        // Blocks the calling thread for up to about 60 seconds while the receive
                        // handler updates the position on the port's event thread.
                        if(CheckIfGoToIsCompleted(val))
                        {
                            error = MPError.ErrorCode.MP_TASK_SUCCESS;
                        }
                        else
                        {
                            error = MPError.ErrorCode.MP_TASK_TIMEOUT;
                        }
                    }
                    else
                    {
                        LogError.logger.Warn("Serial Comm not initialized or i360 not connected");
                    }
                }
                else 
                {
                    MeasurePro.Utilities.MeasureProUtilities.
                                DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                                                    "Values Must Be Within -180.0 and +180.0. Please Check The Limits And Try Again.",
                                                    "MeasurePro I360 Head Handle",
                                                    System.Windows.MessageBoxButton.OK,
                                                    System.Windows.MessageBoxImage.Question,
                                                    false, "GoTo", true);
                    
                    return MPError.ErrorCode.MP_INPUTS_INVALID_OUT_OF_BOUNDS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return error;
        }

        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                SerialPort serialPort = (SerialPort)sender;
                // Runs on the SerialPort event thread, not the thread that called GoTo.
                LogError.logger.Info($"Received Data BytesToRead : {serialPort.BytesToRead.ToString()}");
                // |7E|5E|CommandType|Value (4 bytes, 0.1 units)|LRC|
                byte[] buffer = new byte[Math.Max(8, serialPort.BytesToRead)];
                // Received bytes are accumulated across events, and complete 8-byte frames are
                // taken from the start of the accumulated bytes once headers and checksum match.
                int nBytesRead = serialPort.Read(buffer, 0, buffer.Length);
                // The buffer is at least 8 bytes long, but Read may return fewer bytes than its
                // length, so only the first nBytesRead bytes are logged as meaningful and
                // appended.
                LogError.logger.Info($"Received Data Byte: " +  buffer.ToString2(",")   +
                                        ", No Of Bytes Read " + nBytesRead.ToString());
                // receiveBuffer is NonSerialized and has no constructor assignment, so it is null
                // after the object is deserialized and must be recreated here.
                if (receiveBuffer == null)
                {
                    receiveBuffer = new List<byte>();
                }
                receiveBuffer.AddRange(buffer.Take(nBytesRead));
                while (receiveBuffer.Count >= 8)
                {
                    // On a wrong header or checksum only one byte is dropped, so a real frame
                    // starting later in the accumulated bytes is still found; e.g. a stray byte
                    // before 7E 5E ... is discarded on the first pass.
                    if (receiveBuffer[0] != (byte)CommHeaderIdentifiers.Head1 ||
                        receiveBuffer[1] != (byte)CommHeaderIdentifiers.Head2Recv ||
                        receiveBuffer[7] != LRC(receiveBuffer, 7))
                    {
                        receiveBuffer.RemoveAt(0);
                        continue;
                    }
                    // The frame is copied out before removal so that any bytes after it stay
                    // queued for the next iteration or the next event.
                    List<byte> frame = receiveBuffer.GetRange(0, 8);
                    receiveBuffer.RemoveRange(0, 8);
                    string data = string.Empty;

                    // The frame was already validated above, so this call mainly decodes the
                    // command and value.
                    data = DeserializeData(frame, out Commands commands);
                    if (!string.IsNullOrEmpty(data))
                    {
                        LogError.logger.Info($"Deserialized Data: {data},Command Type: {commands.ToString()}");
                        if (I360HeadViewModel != null)
                        {
                            if (commands == Commands.RealTimeDataReceived)
                            {
                                // data was produced by double.ToString under the same culture, so
                                // Double.Parse reads it back to the same value; the setter is what
                                // CheckIfGoToIsCompleted polls.
                                I360HeadViewModel.RTDataPosition = Double.Parse(data);
                                LogError.logger.Info($"RT Data: {I360HeadViewModel.RTDataPosition.ToString()}");
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
        }

        /// <summary>
        /// Builds the outgoing frame; the value is passed as object and cast back to double, so it
        /// must be a boxed double.
        /// </summary>
        private List<byte> SerializeData(object value, Commands command)
        {
            var myData = new List<byte>(8);
            try
            {
                myData.Add((byte)CommHeaderIdentifiers.Head1);
                myData.Add((byte)CommHeaderIdentifiers.Head2Send);

                
                if (command == Commands.JogTo)
                {
                    // value is already verified before being called
                    myData.Add((byte)Commands.JogTo);
                    // The cast truncates toward zero, so 12.37 sends 123 tenths and -12.37 sends
                    // -123.
                    int intvalue = (int)((double)value * 10);
                    // Big-endian split of the 32-bit value; a negative target such as -123 goes
                    // out in two's complement as FF FF FF 85.
                    myData.Add((byte)(intvalue >> 24));
                    myData.Add((byte)(intvalue >> 16));
                    myData.Add((byte)(intvalue >> 8));
                    myData.Add((byte)intvalue);
                }
                // With a JogTo frame myData has exactly seven bytes here, so the checksum covers
                // the whole frame before it is appended as the eighth byte.
                myData.Add(LRC(myData, 7));
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return myData;
        }

        /// <summary>
        /// Adds the first len bytes with byte arithmetic, so the sum wraps modulo 256; e.g.
        /// 7E+5D+01+00+00+00+7B = 343, which wraps to 0x57.
        /// </summary>
        private byte LRC(List<byte> data, int len)
        {
            byte lrc = 0;
            try
            {
                // Reading past the end of data throws; the exception is logged and the partial sum
                // is returned.
                for (int i = 0; i < len; i++)
                {
                    lrc += data[i];
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            LogError.logger.Info($"lrc Value: {lrc.ToString()}");
            return lrc;
        }

        private string DeserializeData(string val)
        {
            string data = string.Empty;
            try
            {
                List<byte> recv = Encoding.Default.GetBytes(val).ToList();
                if (recv.Count == 8)
                {
                    if ((recv[0] == (byte)CommHeaderIdentifiers.Head1) &&
                        (recv[1] == (byte)CommHeaderIdentifiers.Head2Send))
                    {
                        if (recv[7] == LRC(recv, 7))
                        {
                            if (recv[2] == (byte)Commands.RealTimeDataReceived)
                            {
                                data = ((recv[3] << 24) | (recv[4] << 16) | (recv[5] << 8) | (recv[6])) / 10.0d + "";
                            }
                        }
                        else
                        {
                            LogError.logger.Warn($"LRC Doesn't Match. recv[7] : {recv[7].ToString()}");
                        }
                    }
                    else
                    {
                        LogError.logger.Warn($"Headers Doesn't Match. recv[0] : {recv[0].ToString()} , recv[1]: {recv[1].ToString()}");
                    }
                }
                else
                {
                    LogError.logger.Warn($"Received Count less than 8: {recv.Count.ToString()}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return data;
        }
        
        /// <summary>
        /// Returns the position as a decimal string in whole units, or an empty string when the
        /// frame is invalid, carries another command, or holds the error marker; commands is set
        /// from byte 2 once the checksum matches.
        /// </summary>
        private string DeserializeData(List<byte> recv, out Commands commands)
        {
            string data = string.Empty;
            // Set before the checks so the out parameter has a defined value on every early exit.
            commands = Commands.None;
            try
            {
                if (recv.Count == 8)
                {
                    if ((recv[0] == (byte)CommHeaderIdentifiers.Head1) &&
                        (recv[1] == (byte)CommHeaderIdentifiers.Head2Recv))
                    {
                        if (recv[7] == LRC(recv, 7))
                        {
                            // Any byte value is cast, including ones with no named member, so
                            // callers compare against specific members rather than trusting the
                            // name.
                            commands = (Commands) recv[2];
                            if (recv[2] == (byte)Commands.RealTimeDataReceived)
                            {
                                // recv[3] is promoted to int before the shift, so 0xFF << 24 sets
                                // the sign bit and FF FF FF 85 decodes back to -123.
                                int positionInTenths = ((recv[3] << 24) | (recv[4] << 16) | (recv[5] << 8) | (recv[6]));
                                // A value of 7F FF FF FF is treated as an error location from the
                                // head and is logged, leaving data empty so the view model
                                // position is not updated.
                                if (positionInTenths == int.MaxValue)
                                {
                                    LogError.logger.Warn($"Error location: {positionInTenths.ToString()}");
                                }
                                else
                                {
                                    // Converts tenths to units, e.g. 123 gives "12.3"; the string
                                    // is parsed again by the caller.
                                    data = (positionInTenths / 10.0d).ToString();
                                }
                            }
                        }
                        else
                        {
                            LogError.logger.Warn($"LRC Doesn't Match. recv[7] : {recv[7].ToString()}");
                        }
                    }
                    else
                    {
                        LogError.logger.Warn($"Headers Doesn't Match. recv[0] : {recv[0].ToString()} , recv[1]: {recv[1].ToString()}");
                    }
                }
                else
                {
                    LogError.logger.Warn($"Received Count less than 8: {recv.Count.ToString()}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return data;
        }

        /// <summary>
        /// Function to test stuff
        /// </summary>
        public void I360TestFunction()
        {
        }
        
        /// <summary>
        /// Function to check Goto if is completed
        /// </summary>
        /// <param name="GoTovalue"></param>
        /// <param name="incrementValue"></param>
        private bool CheckIfGoToIsCompleted(double GoTovalue, double incrementValue = 1)
        {
            // Returns true only when the reported position comes within half a unit of the target
            // before the polling limit is reached.
            bool goToSuccessfull = false;
            try
            {
                int counter = 0;
                bool flag = false;
                // Polls at most 60 times with one-second sleeps, so a head that never reaches the
                // target blocks for about a minute.
                while (!flag && counter < 60)
                {
                    counter++;
                    // The first check runs immediately after the send, so if the head is already
                    // within tolerance GoTo succeeds without waiting.
                    double diff = GoTovalue - I360HeadViewModel.RTDataPosition;
                    // The tolerance is exclusive on both sides; e.g. target 12.3 with position
                    // 12.8 gives diff -0.5 and keeps waiting.
                    if (diff < 0.5 && diff > -0.5)
                    {
                        flag = true;
                        goToSuccessfull = true;
                        LogError.logger.Info($"GoTo Successfull. GoToValue: {GoTovalue.ToString()}, Current Position: {I360HeadViewModel.RTDataPosition.ToString()}, Diff: {diff.ToString()}");
                        break;
                    }
                    // The sleep happens only when the position is still out of range, giving the
                    // receive thread time to deliver new positions.
                    Thread.Sleep(1000);
                    LogError.logger.Info($"Counter: {counter.ToString()}, GoToValue: {GoTovalue.ToString()}, Current Position: {I360HeadViewModel.RTDataPosition.ToString()}, Diff: {diff.ToString()}");
                }
                // Logs the timeout after the loop ends; the return value is still decided by
                // goToSuccessfull.
                if(counter >= 60)
                {
                    LogError.logger.Info($"GoTo Timed out. GoToValue: {GoTovalue.ToString()}, Current Position: {I360HeadViewModel.RTDataPosition.ToString()}");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error($"Exception Message: {ex.Message}");
                LogError.logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            return goToSuccessfull;
        }
    }
}
