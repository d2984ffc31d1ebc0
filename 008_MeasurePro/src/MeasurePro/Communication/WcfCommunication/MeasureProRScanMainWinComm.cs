/*
 * Hosts a WCF service on port 8000 of the configured host name, under the path
 * RScanMainWinIntegration. Its requests are handled by RScanMainWinControl through the
 * InterfaceRScanMainWin contract. InitCommHost hands the main window model to that class, then
 * builds and opens the host, and quitCommHost closes it. Both methods share the static host field,
 * so quitCommHost does nothing until InitCommHost has run.
 */
using System;
using System.ServiceModel;
using System.ServiceModel.Description;

namespace MeasurePro.Communication.WcfCommunication
{
    class MeasureProRScanMainWinComm
    {
        static Uri baseAddress;
        static ServiceHost selfHost;

        public static void InitCommHost(Models.MainWindowM _MainWinM)
        {
            baseAddress = new Uri("http://" + MeasurePro.Properties.Settings.Default.WcfHostName + ":8000/RScanMainWinIntegration/");

            // WCF creates RScanMainWinControl instances itself, so the model goes through a static
            // field, set before the host opens so the first request finds it.
            RScanMainWinControl.MainWinM = _MainWinM;
            selfHost = new ServiceHost(typeof(RScanMainWinControl), baseAddress);
            try
            {
                // The endpoint address is relative to the base address, giving
                // RScanMainWinIntegration/MeasureProControlService.
                selfHost.AddServiceEndpoint(typeof(InterfaceRScanMainWin), new BasicHttpBinding(), "MeasureProControlService");
                ServiceMetadataBehavior smb = new ServiceMetadataBehavior();
                smb.HttpGetEnabled = true;
                selfHost.Description.Behaviors.Add(smb);
                // quitCommHost calls Close() with no timeout, which uses this value, so a shutdown
                // may wait up to 24 hours.
                selfHost.CloseTimeout = new TimeSpan(24, 0, 0);

                selfHost.Open();
                Console.WriteLine("The RScanMainWin service is ready!");
            }
            catch (CommunicationException ex)
            {
                Console.WriteLine("An exception occurred: {0}", ex.Message);
                // Abort discards a host that failed to open; the failure is also shown on the
                // status bar.
                selfHost.Abort();
                Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("The communication service could not be started: " + ex.Message, API.Globals.StatusBarMessage.Failed);
            }
        }

        public static void quitCommHost()
        {
            try
            {
                Console.WriteLine("Try to terminate service.");
                // Null only if InitCommHost never ran.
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
