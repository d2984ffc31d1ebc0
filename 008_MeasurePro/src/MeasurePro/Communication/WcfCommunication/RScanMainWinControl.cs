/*
 * WCF service object that lets a caller hand the user interface between MeasurePro's main window
 * and the other side. It also lets the caller poll whether the new part definition has finished.
 */
using System.ServiceModel;
using System.Windows;

namespace MeasurePro.Communication.WcfCommunication
{
    public class RScanMainWinControl : InterfaceRScanMainWin
    {
        static public Models.MainWindowM MainWinM;
        public bool SwitchToMeasureProControl()
        {
            // Cleared on each switch, so GetFinishStatus reports false until the flag is set
            // again.
            Models.MainWindowM.bFinishNewPartDefinition = false;

            MainWindow.Instance.Show();

            // Null until MeasureProRScanMainWinComm.InitCommHost has stored the model.
            if (MainWinM != null)
            {
                MainWinM.NewPartGuideVisibility = Visibility.Visible;
            }

            return true;
        }

        public bool SwitchToRScanMainWin()
        {
            MainWindow.Instance.Hide();
            return true;
        }

        public bool GetFinishStatus()
        {
            return Models.MainWindowM.bFinishNewPartDefinition;
        }
    }
}
