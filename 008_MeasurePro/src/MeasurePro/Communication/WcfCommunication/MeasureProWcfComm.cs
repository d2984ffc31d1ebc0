/*
 * Hosts the robot-control WCF service: requests to the InterfaceRobot contract are served by
 * MeasureProCommControl on port 8000 of the configured host name, under the path
 * RapidScanIntegration. InitCommHost opens the host and reports a failure on the main window's
 * status bar. quitCommHost closes it. The host sits in a static field shared by both methods, so
 * InitCommHost must run first.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;
using log4net;
using MeasurePro;
using MeasurePro.Utilities.ErrorHandle;
using System.Windows;

namespace MeasurePro.Communication.WcfCommunication
{
    class MeasureProWcfComm
    {
        static Uri baseAddress;
        static ServiceHost selfHost;

        /// <summary>
        /// MainWinM is not used; the service class gets no model from here, unlike
        /// RScanMainWinControl.
        /// </summary>
        public static void InitCommHost(Models.MainWindowM MainWinM)
        {
            baseAddress = new Uri("http://" + MeasurePro.Properties.Settings.Default.WcfHostName + ":8000/RapidScanIntegration/");
            selfHost = new ServiceHost(typeof(MeasureProCommControl), baseAddress);
            try
            {
                // Unlike the other two hosts, this endpoint uses WSHttpBinding, so clients need a
                // matching binding; a BasicHttpBinding client will not connect.
                selfHost.AddServiceEndpoint(typeof(InterfaceRobot), new WSHttpBinding(), "RobotControlService");
                ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
                smb.HttpGetEnabled = true;
                selfHost.Description.Behaviors.Add(smb);
                // quitCommHost calls Close() with no timeout, which uses this value and can block
                // up to 24 hours.
                selfHost.CloseTimeout = new TimeSpan(24, 0, 0);

                selfHost.Open();
                
            }
            catch (CommunicationException ex)
            {
                Console.WriteLine("An exception occurred: {0}", ex.Message);
                // Abort discards the half-opened host; the message goes to the status bar with the
                // Failed style.
                selfHost.Abort();
                Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("The communication service could not be started: " + ex.Message, API.Globals.StatusBarMessage.Failed);
            }
        }

        public static void quitCommHost()
        {
            try
            {
                Console.WriteLine("Try to terminate service.");
                if (selfHost != null)
                {
                    selfHost.Close();
                }
            }
            catch (CommunicationException ex)
            {
                Console.WriteLine("An exception occurred: {0}", ex.Message);
                selfHost.Abort();
            }
        }
    }
}
