/*
 * Hosts the WCF service behind IWcpAPICommInterface, served by WcfApiCommServer on port 8000 of
 * the configured host name under the path MeasureProAPI. It also creates the static ApiClient that
 * calls the SDK side. InitCommHost opens the host and then creates the client, whether or not
 * opening succeeded. quitCommHost closes the host within one second. Failures are logged through
 * LogError, not shown to the user. Both methods share the static host field, so quitCommHost does
 * nothing before InitCommHost has run.
 */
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
        static Uri baseAddress;
        static ServiceHost selfHost;
        /// <summary>
        /// MeasurePro's own client to the SDK side (IWcfMeasureproToAPIComm), made with the host.
        /// </summary>
        public static MeasureProWcfApiCommClient ApiClient;

        /// <summary>
        /// The MainWinM parameter is not used here.
        /// </summary>
        public static void InitCommHost(Models.MainWindowM MainWinM)
        {
            baseAddress = new Uri("http://" + MeasurePro.Properties.Settings.Default.WcfHostName + ":8000/MeasureProAPI/");
            selfHost = new ServiceHost(typeof(WcfApiCommServer), baseAddress);
            try
            {
                selfHost.AddServiceEndpoint(typeof(IWcpAPICommInterface), new BasicHttpBinding(), "WcfApiCommService");
                ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
                smb.HttpGetEnabled = true;
                selfHost.Description.Behaviors.Add(smb);
                // quitCommHost passes its own one-second timeout to Close, so this 24-hour value
                // does not bound that shutdown.
                selfHost.CloseTimeout = new TimeSpan(24, 0, 0);

                selfHost.Open();
            }
            catch (CommunicationException ex)
            {
                LogError.logger.Error("CommunicationException Message: " + ex.Message);
                LogError.logger.Error("CommunicationException Stack Trace: " + ex.StackTrace);
                // Abort discards a host that failed to open; the exception is logged and not
                // rethrown.
                selfHost.Abort();
            }
            // Runs after the try block, so the client exists even when the host failed to open.
            ApiClient = new MeasureProWcfApiCommClient();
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
