using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using API.Globals;
using log4net;
using MeasurePro;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows;

namespace MeasurePro.Communication.WcfCommunication
{
    class MeasureProWcfApiComm
    {
        static ServiceHost selfHost;
        public static void InitCommHost(Models.MainWindowM MainWinM)
        {
        }

        public static void quitCommHost()
        {
            try
            {
                Console.WriteLine("Try to terminate service.");
                if (selfHost != null)
                {
                    selfHost.Close(TimeSpan.FromSeconds(1));
                }
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                selfHost.Abort();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                selfHost.Abort();
            }
        }
    }
}
