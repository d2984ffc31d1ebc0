/*
 * Presents a rotary table as an Instrument whose connect and disconnect commands only start or
 * stop a TCP server connection, set IsDeviceConnected and return an MPError code. Exceptions from
 * these steps are logged rather than thrown.
 */
using API.Globals;
using MeasurePro.Communication.TCPCommunication;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using System;

namespace MeasurePro.Models
{
    [Serializable]
    public class RotaryTable : Instrument
    {
        #region Member Variables

        /// <summary>
        /// Excluded from serialization, so a deserialized instance holds null here.
        /// </summary>
        [NonSerialized]
        private TCPServer TCPServer;

        #endregion

        /// <summary>
        /// Default Constructor
        /// </summary>
        public RotaryTable()
        {
        }

        #region Command Functions

        /// <summary>
        /// The table keeps no data to clear, so this always reports success.
        /// </summary>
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

        /// <summary>
        /// The result stays MP_TASK_FAILED unless StartConnection returns without throwing, and
        /// IsDeviceConnected is set only after that call succeeds.
        /// </summary>
        public override MPError.ErrorCode ConnectDevice()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {

                this.TCPServer.StartConnection();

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

        /// <summary>
        /// The flag is cleared before Disconnect runs, so it reads false even if Disconnect throws.
        /// The method returns MP_TASK_SUCCESS in every case, and failures show only in the log.
        /// </summary>
        public override MPError.ErrorCode DisconnectDevice()
        {
            MPError.ErrorCode result = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                this.IsDeviceConnected = false;

                this.TCPServer.Disconnect();
                this.TCPServer = null;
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
