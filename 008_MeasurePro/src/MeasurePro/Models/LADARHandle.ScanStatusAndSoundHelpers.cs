using System.Windows;

namespace MeasurePro.Models
{
    public partial class LADARHandle: Instruments.Instrument
    {
        private void UpdateLADARRealTimeInfo()
        {
            LADARViewModel.UpdateLADARRealTimeInfo(LadarRealTimeDataForDisplay);
        }

        private void DisconnectLADAR()
        {
            laserRadarDevice.DisconnectDevice();
        }
        private void StopScanningSound()
        {
            if ( ScanningSound is not null)
            {
                ScanningSound.Close();
            }
        }
        private void FinishScanResetScanStatus() //callback for scan finished
        {
            // Cleared before the ribbon update because the start/stop button is refreshed from
            // this flag, so it must already read false.
            MainWinM.IScanScanning = false; // this variable relates to what's presented in the UI
            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtonStartStopScan, API.Globals.LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);

            // Waiters on startScanResetEvent are released only after the flag and button reflect
            // the stopped state.
            startScanResetEvent.Set(); //trigger call back to handle things like stopping the sound and updating the button label

            // Any count left over would be added to the next scan's first visualize update.
            numberOfPointsToUpdateInVisualize = 0; //set to '0' for the next scan
        }

        /// <summary>
        /// Hiding alone leaves the old text in place; clearing it keeps a stale count from
        /// reappearing when the count is shown again.
        /// </summary>
        private void DeleteRSPointCloudCount() //hide point cloud count
        {
            MainWinM.PointCloudCountVisibility = Visibility.Hidden;
            MainWinM.PointCloudCount = "";
        }

        private void FinishScanStopSound()
        {
            // Unlike StopScanningSound this has no null check, so it throws if no sound was opened
            // for the scan.
            ScanningSound.Close();
        }
        /// <summary>
        /// Does the same steps as FinishScanResetScanStatus, so changes to one should be mirrored
        /// in the other.
        /// </summary>
        private void FinishScanResetScanStatusAfterTimeElapsed() //callback for scan finished
        {
            MainWinM.IScanScanning = false; // this variable relates to what's presented in the UI
            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtonStartStopScan, API.Globals.LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);

            startScanResetEvent.Set(); //trigger call back to handle things like stopping the sound and updating the button label

            numberOfPointsToUpdateInVisualize = 0; //set to '0' for the next scan
        }
        private void DeleteRSPointCloudCountAfterTimeElapsed() //hide point cloud count
        {
            MainWinM.PointCloudCount = "";
            MainWinM.PointCloudCountVisibility = Visibility.Hidden;
        }

        /// <summary>
        /// Hides the count before the ribbon update and clears its text last, after the event is
        /// set.
        /// </summary>
        private void FinishNonAccuracyScanResetScanStatus()
        {
            MainWinM.PointCloudCountVisibility = Visibility.Hidden;
            MainWinM.IScanScanning = false;
            MainWinM.MainWin.UpdateLDRibbonButtons(DisplayName, API.Globals.LDRibbonTabNames.RibbonButtonStartStopScan, API.Globals.LDRibbonTabGroupNames.RibbonGroupBasic, MainWinM.IScanScanning);

            startScanResetEvent.Set(); //trigger call back to handle things like stopping the sound and updating the button label

            numberOfPointsToUpdateInVisualize = 0; //set to '0' for the next scan
            MainWinM.PointCloudCount = "";
        }

        private void FinishNonAccuracyScanStopSound()
        {
            // Has no null check either, so it assumes ScanningSound is open.
            ScanningSound.Close();
        }
    }//end of LADARhandle
}
