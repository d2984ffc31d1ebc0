/*
 * Starts iScan3D scanning on a laser tracker looked up by instrument name, stops it, and sets its
 * exposure, and keeps the iScan3D start/stop ribbon toggle in step with the outcome. Each method
 * runs the same guard sequence. It resolves the handle with GetLTInstrument, rejects a missing
 * handle and then a disconnected device with an error box and a failed status-bar message, and
 * only after that calls into the LaserTrackerHandle. Results are MPError codes. An exception is
 * logged and the method returns whatever rc held at that point, which is MP_TASK_FAILED if no
 * tracker call had set it yet. Ribbon changes go through MeasureProUtilities.InvokeUIAction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;


using Microsoft.Win32;
using System.Windows.Threading;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public partial class MainWindowM
    {
        /// <summary>
        /// This function will first check if the LT@ instance is created and connected
        /// if connected it will start Iscan 3D scan with a ring shaped point cloud.
        /// </summary>
        public MPError.ErrorCode LaserTrackeriScan3DStartScanning(string instrumentName = "LaserTracker")
        {
            // Starts as MP_TASK_FAILED so that an exception thrown before any tracker call still
            // returns a failure code through the catch path.
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The name defaults to "LaserTracker". A null handle means no active tracker of
                // that name was found, and it is reported with the same
                // MP_INSTRUMENT_NOT_CONNECTED code as a disconnected device.
                LaserTrackerHandle lT_inst = GetLTInstrument(instrumentName);
                //Check if Tracker instance is created
                if (lT_inst == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Tracker " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackeriScan3DStartScanning");
                    ChangeBottomMessage("Tracker " + MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed);
                    // Unpresses the start/stop toggle so the ribbon does not show a scan running
                    // when none could start. The stop and exposure methods leave the ribbon alone
                    // on their failure paths.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false);

                    });
                    // Uses the same code as the not-connected case below, so a caller cannot tell
                    // a missing instrument from a disconnected one by the return value alone.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }//End Check if Tracker instance is created
                 //Check if the tracker is connected
                if (!lT_inst.IsDeviceConnected)
                {

                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + " Tracker", MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackeriScan3DStartScanning");
                    ChangeBottomMessage("Tracker " + MeasurePro.Properties.Resources.NotConnected, StatusBarMessage.Failed);
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false);

                    });
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                //End check if the tracker is connected               
                if (lT_inst.TrackerMode == TrackerMode.None)
                {
                    // Reached only when the tracker reports TrackerMode.None. From here rc is
                    // exactly what StartIScan3DMeasurement returned.
                    rc = lT_inst.StartIScan3DMeasurement();
                    // The toggle mirrors the outcome: pressed on success and unpressed on any
                    // other code, so a failed start never leaves it showing a running scan.
                    if (rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, true);

                        });
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false);

                        });
                    }
                }
                else
                {
                    // The tracker is in another mode, so no start is attempted, no message is
                    // shown and the ribbon is left as it was.
                    rc = MPError.ErrorCode.MP_INSTRUMENT_OTHER_TASK_RUNNING;
                }
            }
            catch (Exception exc)
            {
                // The exception is not rethrown. Its message and stack trace go to the log and rc
                // falls through to the return below.
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// This function will first check if the LT@ instance is created and connected
        /// if connected it will close the Iscan 3D scan with a ring shaped point cloud Measurement from tracker HW level.
        /// </summary>
        public MPError.ErrorCode LaserTrackeriScan3DStopScanning(string instrumentName = "LaserTracker")
        {
            // Holds MP_TASK_FAILED until StopIScan3DMeasurement returns. Unlike the start path, no
            // TrackerMode check is made before stopping.
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle lT_inst = GetLTInstrument(instrumentName);
                //Check tracker instance
                if (lT_inst == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Tracker " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackeriScan3DStopScanning");
                    ChangeBottomMessage("Tracker " + MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }// End Check tracker instance
                 //Check if the tracker is connected
                if (!lT_inst.IsDeviceConnected)
                {
                   
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + " Tracker", MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackeriScan3DStopScanning");
                    ChangeBottomMessage("Tracker " + MeasurePro.Properties.Resources.NotConnected, StatusBarMessage.Failed);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                //End check if the tracker is connected
                rc = lT_inst.StopIScan3DMeasurement();
                // Only a successful stop unpresses the toggle. On any other code the ribbon keeps
                // its current state and the code is passed back to the caller.
                if (rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false);

                    });
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }

        /// <summary>
        /// This function will first check if the LT@ instance is created and connected
        /// if connected it will allow user to set the Iscan 3D exposure.
        /// </summary>
        public MPError.ErrorCode LaserTrackerSetiScan3DExposure(string instrumentName = "LaserTracker", bool manualExposureOrAuto = false, double manualExposureValue = -1)
        {
            // With the defaults (false, -1), SetIscan3DExposure receives exactly those values.
            // This method passes both arguments through unchanged and checks no range.
            MPError.ErrorCode rc = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle lT_inst = GetLTInstrument(instrumentName);
                //Check tracker instance
                if (lT_inst == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Tracker " + MeasurePro.Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound, MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerSetiScan3DExposure");
                    ChangeBottomMessage("Tracker " + MeasurePro.Properties.Resources.StatusBarGenericInstrumentNotFound, StatusBarMessage.Failed);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }// End Check tracker instance
                 //Check if the tracker is connected
                if (!lT_inst.IsDeviceConnected)
                {
                  
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, MeasurePro.Properties.Resources.PopUpGenericPleaseConnect + " Tracker", MeasurePro.Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerSetiScan3DExposure");
                    ChangeBottomMessage("Tracker " + MeasurePro.Properties.Resources.NotConnected, StatusBarMessage.Failed);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }
                //End check if the tracker is connected
                rc = lT_inst.SetIscan3DExposure(manualExposureOrAuto, manualExposureValue);
                if (rc == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // A successful exposure change also sets the iScan3D start/stop toggle to
                        // unpressed, the same ribbon state that a successful stop leaves.
                        MainWin.UpdateLTRibbonButtons(instrumentName, LTRibbonTabNames.RibbonToggleButtonLTStartStopIScan3D, LTRibbonTabGroupNames.RibbonGroupIscan3D, false);

                    });
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            return rc;
        }
    }
}
