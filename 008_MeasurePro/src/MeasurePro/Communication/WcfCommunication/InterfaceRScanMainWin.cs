/*
 * Declares a WCF service contract with three boolean operations: two switch control between
 * windows and one reads a finish status.
 */
using System.ServiceModel;

namespace MeasurePro.Communication.WcfCommunication
{
    [ServiceContract]
    public interface InterfaceRScanMainWin
    {
        [OperationContract]
        bool SwitchToMeasureProControl();
        [OperationContract]
        bool SwitchToRScanMainWin();
        [OperationContract]
        bool GetFinishStatus();
    }
}
