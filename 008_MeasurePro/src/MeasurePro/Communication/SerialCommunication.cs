/*
 * Wraps a System.IO.Ports.SerialPort for one instrument link. It keeps a port name, baud rate and
 * parity, builds a SerialPort from them with 5-second read and write timeouts, then opens, closes
 * and writes to it. Connect always throws away any existing port and rebuilds it from the current
 * properties before opening, so new settings only take effect on the next Connect. Most failures
 * are logged and swallowed rather than thrown: Connect and Disconnect report their outcome as
 * ErrorCode values, while the constructors, initializers and SendData return nothing.
 */
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Diagnostics;
using System.IO.Ports;
using Parity = System.IO.Ports.Parity;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Communication
{
    [Serializable]
    public class SerialCommunication
    {
        /// <summary>
        /// Only creates the port object and does not open it, so Connect must be called before
        /// sending. Any exception is logged rather than rethrown, so construction always completes.
        /// </summary>
        public SerialCommunication(string commPortName, int baudRate = 115200, Parity parity = Parity.None)
        {
            try
            {
                InitializeSerialCommPort(commPortName, baudRate, parity);
            }
            catch(Exception exception)
            {
                LogError.logger.Error($"Exception Input Details: commPortName: {commPortName}, baudRate: {baudRate}, parity: {parity}");
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Same as the other constructor, but the name, baud rate and parity all come from the
        /// settings object.
        /// </summary>
        public SerialCommunication(SerialCommSettings serialCommSettings)
        {
            try
            {
                InitializeSerialCommPort(serialCommSettings);
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Replaced with a fresh instance on every Connect and set to null by Disconnect, so
        /// callers should not keep their own reference to it.
        /// </summary>
        public SerialPort SerialPort { get; private set; }

        /// <summary>
        /// Changing this does not affect an existing SerialPort; Connect reads it when it rebuilds
        /// the port, and a null or empty value makes Connect fail early.
        /// </summary>
        public string CommPortName { get; set; }

        public int BaudRate { get; set; }

        public Parity Parity { get; set; }

        /// <summary>
        /// Copies the values into the properties first and then builds a new port, replacing the
        /// previous instance without closing it, which is why Connect closes the old port before
        /// calling this. Data bits, stop bits and handshake keep the SerialPort defaults. With the
        /// 5000 ms timeouts, a read or write that cannot finish within five seconds throws
        /// TimeoutException.
        /// </summary>
        public void InitializeSerialCommPort(string commPortName, int baudRate = 115200, Parity parity = Parity.None)
        {
            try
            {
                CommPortName = commPortName;
                BaudRate = baudRate;
                Parity = parity;
                SerialPort = new SerialPort()
                {
                    PortName = CommPortName,
                    BaudRate = baudRate,
                    Parity = parity,
                    ReadTimeout = 5000,
                    WriteTimeout = 5000,
                };
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Input Details: commPortName: {commPortName}, baudRate: {baudRate}, parity: {parity}");
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Same as the string overload, except the properties are filled from the settings object
        /// first and the port is then built from those properties.
        /// </summary>
        public void InitializeSerialCommPort(SerialCommSettings serialCommSettings)
        {
            try
            {
                CommPortName = serialCommSettings.CommPortName;
                BaudRate = serialCommSettings.BaudRate;
                Parity = serialCommSettings.Parity;
                SerialPort = new SerialPort()
                {
                    PortName = CommPortName,
                    BaudRate = BaudRate,
                    Parity = Parity,
                    ReadTimeout = 5000,
                    WriteTimeout = 5000,
                };
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Input Details: {serialCommSettings.ToString()}");
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Only updates the stored properties; a port that is already open keeps its old settings
        /// until Connect rebuilds it. The result is MP_TASK_SUCCESS even when an exception was
        /// logged, because error_code is never reassigned.
        /// </summary>
        public ErrorCode UpdateSerialCommPortSettings(SerialCommSettings serialCommSettings)
        {
            ErrorCode error_code = ErrorCode.MP_TASK_SUCCESS;
            try
            {
                CommPortName = serialCommSettings.CommPortName;
                BaudRate = serialCommSettings.BaudRate;
                Parity = serialCommSettings.Parity;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
            return error_code;
        }

        public ErrorCode Connect()
        {
            // Starts as failed so that only a complete open sequence turns it into success.
            ErrorCode error_code = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (string.IsNullOrEmpty(CommPortName))
                {
                    return ErrorCode.MP_INSTRUMENT_I360_HEAD_SERIAL_COMM_PORT_NAME_EMPTY;
                }

                // Closing the old port first releases the operating-system handle; reopening a
                // port name that is still held would fail.
                if (SerialPort != null)
                {
                    if (SerialPort.IsOpen)
                    {
                        SerialPort.Close();
                    }
                    SerialPort = null;
                }
                // Rebuilds the port from the current properties, which picks up any changes made
                // since the last connect.
                InitializeSerialCommPort(CommPortName, BaudRate, Parity);
                SerialPort.Open();

                error_code = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (UnauthorizedAccessException exception)
            {
                // SerialPort.Open throws UnauthorizedAccessException when access to the port is
                // denied, for example when another process has it open. That case gets its own
                // error code so callers can tell it apart from other failures.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                // return user defined error instead of this exception error
                error_code = ErrorCode.MP_INSTRUMENT_I360_COMM_PORT_NOT_ACCESSIBLE;
            }
            catch (Exception exception)
            {
                // Any other failure, such as an IOException for a port that does not exist or an
                // ArgumentException for an invalid name, is reported as MP_THREW_EXCEPTION.
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
                error_code = ErrorCode.MP_THREW_EXCEPTION;
            }
            return error_code;
        }

        /// <summary>
        /// Calling this with no port, or with a port that is already closed, still returns
        /// MP_TASK_SUCCESS. If Close throws, SerialPort stays non-null and the result is
        /// MP_TASK_FAILED.
        /// </summary>
        public ErrorCode Disconnect()
        {
            ErrorCode error_code = ErrorCode.MP_TASK_FAILED;
            try
            {
                if (SerialPort != null)
                {
                    if (SerialPort.IsOpen)
                    {
                        SerialPort.Close();
                    }
                    SerialPort = null;
                }
                error_code = ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
            return error_code;
        }

        /// <summary>
        /// Null or empty strings are ignored without logging. Otherwise the text is written using
        /// the port's Encoding, which defaults to ASCII. A port that was never opened makes Write
        /// throw, and that exception is only logged.
        /// </summary>
        public void SendData(string data)
        {
            try
            {
                if (!string.IsNullOrEmpty(data))
                {
                    SerialPort.Write(data);
                    LogError.logger.Info("Sent data: " + data + " on CommPortName " + CommPortName);
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Input Details: data: {data}");
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// Writes the whole array in one call. A null array throws when Length is read, and that is
        /// caught and logged like any write failure.
        /// </summary>
        public void SendData(byte[] data)
        {
            try
            {
                if (data.Length > 0)
                {
                    SerialPort.Write(data, 0, data.Length);
                    LogError.logger.Info("Sent data: " + data.ToString2(",") + " on CommPortName " + CommPortName);
                }
            }
            catch (Exception exception)
            {
                LogError.logger.Error($"Exception Input Details: data: {data}");
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }

        /// <summary>
        /// ReadExisting takes everything currently buffered, so that data is gone for any other
        /// reader. The DataReceived event is raised on a secondary thread, not the UI thread.
        /// </summary>
        private void SerialPort_DataReceived(object sender, SerialDataReceivedEventArgs e)
        {
            try
            {
                LogError.logger.Debug("Received Data: " + SerialPort.ReadExisting() + "");
            }
            catch (Exception exception)
            {
                LogError.logger.Error("Exception Message: " + exception.Message);
                LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
            }
        }
    }
}
