/*
 * Adds instruments to the instrument tree, shows or hides each instrument's menus and tabs, and
 * connects groups of instruments. The Add*CommandFunc methods ask TreeModel for a new instrument,
 * refresh the matching GUI through an Update*InstrumentGUI method, store the new display name as a
 * script variable, and report an error code through MeasureProCommandManager.CommandFinished. Most
 * Update methods run their property changes inside MeasureProUtilities.InvokeUIAction. The
 * menu-visibility, enable and connection-status properties are shared with the rest of
 * MainWindowM. The hide paths for the Other Instruments group depend on
 * IsOtherInstrumentTabHasInstrumentsAdded, which reads the group visibilities that those same
 * methods set. The connect methods map each instrument name to its type and issue the matching
 * connect command through ExecuteUICommand.
 */
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Communication.WcfCommunication;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;
using Vector3D = System.Windows.Media.Media3D.Vector3D;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Adds a PLC. It succeeds when the tree returns a new instrument or when at least one PLC
        /// is already present. So a refused add still shows the PLC menu and reports success if a
        /// PLC exists.
        /// </summary>
        public MPError.ErrorCode AddPLCInstrumentCommandFunc()
        {
            // Starts as failed, so an exception, or a null result with no PLC in the tree, is
            // reported as failure.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Instrument instrument = TreeModel.AddInstrument(SupportingInstrumentType.PLC);
                // Example: AddInstrument returns null but one PLC already exists, so the count is
                // 1. The GUI is refreshed and the result becomes success.
                if (instrument != null || TreeModel.GetNumberOfInstrumentsOfType(SupportingInstrumentType.PLC) > 0)
                {
                    UpdatePLCInstrumentGUI();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                // The script variable is written only for a newly created instrument. When an
                // existing PLC satisfies the check above, the variable keeps its old value.
                if (instrument != null)
                    ScriptHandle.StoreVariable("InstrumentName", instrument.DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Sits outside the try block, so the result is reported even after an exception has
            // been logged.
            MeasureProCommandManager.CommandFinished("Add PLC", ret);
            return ret;
        }

        /// <summary>
        /// Same flow as the PLC command, applied to SPC instruments and reported as "Add SPC".
        /// </summary>
        public MPError.ErrorCode AddSPCInstrumentCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Instrument instrument = TreeModel.AddInstrument(SupportingInstrumentType.SPC);
                if (instrument != null || TreeModel.GetNumberOfInstrumentsOfType(SupportingInstrumentType.SPC) > 0)
                {
                    UpdateSPCInstrumentGUI();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                if (instrument != null)
                    ScriptHandle.StoreVariable("InstrumentName", instrument.DisplayName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Add SPC", ret);
            return ret;
        }

        /// <summary>
        /// Same flow as the PLC command for a linear rail. It also reveals the offline simulation
        /// controls when the window runs in either API internal or engineering production mode.
        /// </summary>
        public MPError.ErrorCode AddLinearRailInstrumentCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Instrument instrument = TreeModel.AddInstrument(SupportingInstrumentType.LinearRail);
                if (instrument != null || TreeModel.GetNumberOfInstrumentsOfType(SupportingInstrumentType.LinearRail) > 0)
                {
                    UpdateLinearRailInstrumentGUI();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                if (instrument != null)
                    ScriptHandle.StoreVariable("InstrumentName", instrument.DisplayName);

                // This assignment runs on the calling thread. UpdateLinearRailInstrumentGUI makes
                // the same mode check inside its UI action.
                if ((MainWindow.APIInternalMode == true) ||
                    (MainWindow.APIEngineeringProductionMode == true))
                {
                    OfflineSimulationVisibility = Visibility.Visible;
                    LogError.logger.Warn("OfflineSimulationVisibility visible");
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Add LinearRail", ret);
            return ret;
        }

        /// <summary>
        /// ProGage is an InstrumentType rather than a SupportingInstrumentType. Unlike the
        /// supporting instruments, this command stores no script variable.
        /// </summary>
        public MPError.ErrorCode AddProGageInstrumentCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Instrument instrument = TreeModel.AddInstrument(InstrumentType.ProGage);
                if (instrument != null || TreeModel.GetNumberOfInstrumentsOfType(InstrumentType.ProGage) > 0)
                {
                    UpdateProGageInstrumentGUI();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Add ProGage", ret);
            return ret;
        }
        /// <summary>
        /// Unlike the other Add commands, success here depends only on the tree creating a new
        /// head. An I360 head already in the tree does not count, and the GUI is not refreshed for
        /// it.
        /// </summary>
        public MPError.ErrorCode AddI360HeadInstrumentCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Instrument instrument = TreeModel.AddInstrument(SupportingInstrumentType.I360Head);
                if (instrument != null )
                {
                    UpdateI360HeadInstrumentGUI();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                if (instrument != null)
                    ScriptHandle.StoreVariable("InstrumentName", instrument.DisplayName);

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Add I360Head", ret);
            return ret;
        }

        /// <summary>
        /// Same add-or-already-present check as ProGage, for iScan. No script variable is stored.
        /// </summary>
        public MPError.ErrorCode AddIScanInstrumentCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Instrument instrument = TreeModel.AddInstrument(InstrumentType.IScan);
                if (instrument != null || TreeModel.GetNumberOfInstrumentsOfType(InstrumentType.IScan) > 0)
                {
                    UpdateIScanInstrumentGUI();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            MeasureProCommandManager.CommandFinished("Add iScan", ret);
            return ret;
        }


        /// <summary>
        /// The tree creates the rotary table through RotaryTableFactory.
        /// </summary>
        public void AddRotaryTableInstrumentCommandFunc()
        {
            // Returns no code and never calls CommandFinished. A failure is visible only in the
            // log.
            try
            {
                // The GUI is updated only when the tree hands back a new instrument. A null result
                // leaves the menus as they were.
                if (TreeModel.AddInstrument(InstrumentType.RotaryTable) != null)
                    UpdateRotaryTableInstrumentGUI();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

       

        /// <summary>
        /// Routes a GUI refresh for a primary instrument type. Only RapidScan, ProGage and IScan
        /// have cases; any other type does nothing. Passing visible=false lets the same path hide
        /// menus when an instrument is removed.
        /// </summary>
        public void UpdateInstrumentsGUI(InstrumentType type, bool visible = true)
        {
            try
            {
                
                switch (type)
                {
                    case InstrumentType.RapidScan:
                        UpdateRapidScanInstrumentGUI(visible);
                        break;
                    case InstrumentType.ProGage:
                        UpdateProGageInstrumentGUI(visible);
                        break;
                    case InstrumentType.IScan:
                        UpdateIScanInstrumentGUI(visible);
                        break;

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Routes a GUI refresh for a supporting instrument type. Robot, PLC, SPC, LinearRail and
        /// I360Head are handled; any other value is ignored.
        /// </summary>
        public void UpdateInstrumentsGUI(SupportingInstrumentType type, bool visible = true)
        {
            try
            {
                switch (type)
                {
                    case SupportingInstrumentType.Robot:
                        UpdateRobotInstrumentGUI(visible);
                        break;
                    case SupportingInstrumentType.PLC:
                        UpdatePLCInstrumentGUI(visible);
                        break;
                    case SupportingInstrumentType.SPC:
                        UpdateSPCInstrumentGUI(visible);
                        break;
                    case SupportingInstrumentType.LinearRail:
                        UpdateLinearRailInstrumentGUI(visible);
                        break;
                    case SupportingInstrumentType.I360Head:
                        UpdateI360HeadInstrumentGUI(visible);
                        break;
                   
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Showing the robot resets its status to not connected and its colour to red. Hiding only
        /// collapses the menu and leaves the last status and colour in place.
        /// </summary>
        public void UpdateRobotInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        RobotMenuVisibility = Visibility.Visible;
                        RobotConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        RobotColor = "Red";
                    }
                    else
                    {
                        RobotMenuVisibility = Visibility.Collapsed;
                    }
                    // The enable flag and the robot tab selection follow the visible argument in
                    // both branches.
                    RobotEnable = visible;
                    MainWin.InstrumentRobotTab.IsSelected = visible;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Unlike most of its siblings, this method is not wrapped in InvokeUIAction. Every
        /// assignment runs on the caller's thread.
        /// </summary>
        public void UpdateRapidScanInstrumentGUI(bool visible = true)
        {
            try
            {
                if (visible)
                {
                    // Fresh guide instances are created on each visible call and replace any
                    // earlier ones.
                    NewPartGuideControl = new NewPartGuide(this);
                    CalibrationGuideControl = new CalibrationGuide(this);

                    RapidScanMenuVisibility = Visibility.Visible;
                    // Hands this model to MeasureProCommControl before the communication hosts
                    // below are initialised with it.
                    MeasureProCommControl.MainWinM = this;

                    //WCF Communication
                    MeasureProWcfComm.InitCommHost(this);
                    MeasureProRScanMainWinComm.InitCommHost(this);

                    RapidScanEnable = true;
                    CalibIxteVioChecked = true;
                    TubeIndexEnabled = true;
                    MainWin.InstrumentRapidScanTab.IsSelected = true;
                    RapidScanConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                    RapidScanColor = "Red";
                }
                else
                {
                    // Hiding only collapses the menu. The enable flags, the status, and the hosts
                    // set up by an earlier visible call are left unchanged.
                    RapidScanMenuVisibility = Visibility.Collapsed;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Routes a disconnect to the GUI update for that instrument type. Only the LADAR and laser
        /// tracker updates receive the display name. I360Head is listed but deliberately does
        /// nothing, and unlisted types are ignored.
        /// </summary>
        public void SetInstrumentsDisconnect(InstrumentType type, string displayName)
        {
            try
            {

                switch (type)
                {
                    
                    case InstrumentType.LADAR:
                        LRDisconnectGUIUpdates(displayName);
                        break;
                    case InstrumentType.LaserTracker:
                        LaserTrackerDisconnectGUIUpdates(displayName);
                        break;
                    case InstrumentType.RapidScan:
                        RSDisconnectGUIUpdates();
                        break;
                    case InstrumentType.ProGage:
                        ProGageDisconnectGUIUpdates();
                        break;
                    case InstrumentType.IScan:
                        IScanDisconnectGUIUpdates();
                        break;

                    case InstrumentType.I360Head:
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Showing the PLC also reveals and selects the shared Other Instruments tab. Hiding
        /// collapses the PLC group first, then collapses the shared tab only if no other group in
        /// it is still visible.
        /// </summary>
        public void UpdatePLCInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        OtherInstrumentsMenuVisibility = Visibility.Visible;
                        PLCInstrumentGroupMenuVisibility = Visibility.Visible;
                        PLCInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        MainWin.InstrumentOtherInstruments.IsSelected = visible;
                    }
                    else
                    {
                        PLCInstrumentGroupMenuVisibility = Visibility.Collapsed;
                        // This check must come after the PLC group is collapsed, because it counts
                        // that group too. Example: hiding the PLC while the SPC group is visible
                        // gives a count of 1, so the tab stays open.
                        if (!IsOtherInstrumentTabHasInstrumentsAdded())
                        {
                            OtherInstrumentsMenuVisibility = Visibility.Collapsed;
                            MainWin.InstrumentOtherInstruments.IsSelected = visible;
                        }

                    }
                    PLCEnable = visible;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same show/hide rules as the PLC update, applied to the SPC group within the shared Other
        /// Instruments tab.
        /// </summary>
        public void UpdateSPCInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        OtherInstrumentsMenuVisibility = Visibility.Visible;
                        SPCInstrumentGroupMenuVisibility = Visibility.Visible;
                        SPCInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        MainWin.InstrumentOtherInstruments.IsSelected = visible;
                    }
                    else
                    {
                        SPCInstrumentGroupMenuVisibility = Visibility.Collapsed;
                        if (!IsOtherInstrumentTabHasInstrumentsAdded())
                        {
                            OtherInstrumentsMenuVisibility = Visibility.Collapsed;
                            MainWin.InstrumentOtherInstruments.IsSelected = visible;
                        }
                    }
                    SPCEnable = visible;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Same group rules as PLC, plus a red status colour and the offline simulation controls in
        /// internal or engineering production mode. Unlike its siblings, it passes true as the
        /// second argument to InvokeUIAction.
        /// </summary>
        public void UpdateLinearRailInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        OtherInstrumentsMenuVisibility = Visibility.Visible;
                        LinearRailInstrumentGroupMenuVisibility = Visibility.Visible;
                        LinearRailInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        LinearRailConnectionStatusColor = "Red";
                        MainWin.InstrumentOtherInstruments.IsSelected = visible;
                        if ((MainWindow.APIInternalMode == true) ||
                           (MainWindow.APIEngineeringProductionMode == true))
                        {
                            OfflineSimulationVisibility = Visibility.Visible;
                            LogError.logger.Warn("OfflineSimulationVisibility visible");
                        }
                    }
                    else
                    {
                        LinearRailInstrumentGroupMenuVisibility = Visibility.Collapsed;
                        if (!IsOtherInstrumentTabHasInstrumentsAdded())
                        {
                            OtherInstrumentsMenuVisibility = Visibility.Collapsed;
                            MainWin.InstrumentOtherInstruments.IsSelected = visible;
                        }
                    }
                    LinearRailEnable = visible;

                }, true);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// ProGage has its own menu and tab, so hiding it needs no check against other instruments.
        /// Its status colour is reset only when shown.
        /// </summary>
        public void UpdateProGageInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        ProGageMenuVisibility = Visibility.Visible;
                        ProGageConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        ProGageConnectionStatusColor = "Red";
                    }
                    else
                    {
                        ProGageMenuVisibility = Visibility.Collapsed;
                    }
                    ProGageEnable = visible;
                    MainWin.InstrumentProGageTab.IsSelected = visible;

                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Shows (or hides) the laser radar menus once a LADAR instrument is added (removed).
        /// </summary>
        public void UpdateLADARInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    LaserRadarMenuVisibility = visible ? Visibility.Visible : Visibility.Collapsed;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Sets the enable flag and the Other Instruments tab selection directly on the caller's
        /// thread, without InvokeUIAction. No menu visibility is changed.
        /// </summary>
        public void UpdateRotaryTableInstrumentGUI(bool visible = true)
        {
            try
            {
                SPCEnable = visible;
                MainWin.InstrumentOtherInstruments.IsSelected = visible;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Follows the Other Instruments group rules, using the I360 head group visibility and a
        /// red status colour.
        /// </summary>
        public void UpdateI360HeadInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        OtherInstrumentsMenuVisibility = Visibility.Visible;
                        I360HeadInstrumentGroupMenuVisibility = Visibility.Visible;
                        I360HeadInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        I360ConnectionStatusColor = "Red";
                        MainWin.InstrumentOtherInstruments.IsSelected = visible;
                    }
                    else
                    {
                        I360HeadInstrumentGroupMenuVisibility = Visibility.Collapsed;
                        if (!IsOtherInstrumentTabHasInstrumentsAdded())
                        {
                            OtherInstrumentsMenuVisibility = Visibility.Collapsed;
                            MainWin.InstrumentOtherInstruments.IsSelected = visible;
                        }
                    }
                    I360HeadEnable = visible;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Like ProGage, iScan owns a dedicated menu and tab. Showing it resets the status to not
        /// connected, shown in red.
        /// </summary>
        public void UpdateIScanInstrumentGUI(bool visible = true)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (visible)
                    {
                        IScanMenuVisibility = Visibility.Visible;
                        IScanConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                        IScanConnectionStatusColor = "Red";
                    }
                    else
                    {
                        IScanMenuVisibility = Visibility.Collapsed;
                    }
                    IScanEnable = visible;
                    MainWin.InstrumentIScanTab.IsSelected = visible;

                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true when at least one of the four Other Instruments groups (I360Head,
        /// LinearRail, PLC, SPC) is visible. Example: only SPC is visible, so the count is 1 and
        /// the result is true. If an exception occurs, the result stays false.
        /// </summary>
        public bool IsOtherInstrumentTabHasInstrumentsAdded()
        {
            bool otherInstrumentsAdded = false;
            try
            {
                int menuVisibilityCount = 0;

                if (I360HeadInstrumentGroupMenuVisibility == Visibility.Visible)
                    menuVisibilityCount++;
                if (LinearRailInstrumentGroupMenuVisibility == Visibility.Visible)
                    menuVisibilityCount++;
                if (PLCInstrumentGroupMenuVisibility == Visibility.Visible)
                    menuVisibilityCount++;
                if (SPCInstrumentGroupMenuVisibility == Visibility.Visible)
                    menuVisibilityCount++;

                if (menuVisibilityCount > 0)
                {
                    otherInstrumentsAdded = true;
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return otherInstrumentsAdded;
        }

        



        /// <summary>
        /// Builds a plane from the virtual level of the active instrument. A connected laser
        /// tracker is awaited asynchronously; a connected LADAR is called synchronously. Anything
        /// else shows a message box and a status bar note, then returns null. The success path does
        /// not call CommandFinished.
        /// </summary>
        public async Task<Plane3d> VirtualLevelPlaneAny()
        {
            try
            {
                // This default is replaced in both instrument branches. It is returned unchanged
                // only if the called method returns it that way.
                Plane3d plane = new Plane3d();

                //Find which instrument is selected
                Instrument activeInstrument = TreeModel.GetActiveInstrument();

                // The type pattern already rules out null. The connection flag decides whether
                // this branch is taken or the failure branch below.
                if (activeInstrument is LaserTrackerHandle lt && lt is object &&
                    lt.IsDeviceConnected == true)
                {
                    plane = await lt.CreatePlaneFromVirtualLevel();
                }
                else if (activeInstrument is LADARHandle ld && ld is object &&
                        ld.IsDeviceConnected == true)
                {
                    plane = ld.CreatePlaneFromVirtualLevel();
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                    "Tracker " +
                    Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                    Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " +
                    Properties.Resources.StatusBarGenericInstrumentNotFound, API.Globals.StatusBarMessage.Failed);
                    MeasureProCommandManager.CommandFinished("Virtual Level Plane", false);
                    // Callers must handle null, which means no usable instrument or an exception.
                    return null;
                }

                return plane;

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                MeasureProCommandManager.CommandFinished("LT Virtual Level Plane", false);
                // The exception path reports under a different command name than the failure
                // branch above.
                return null;
            }

        }



        /// <summary>
        /// Starts one task per LADAR or laser tracker, or per such member of a combo, each sending
        /// a connect toggle through ExecuteUICommand. It then blocks until all tasks finish. A null
        /// or empty list returns the not-enough-data code. Names of any other type are skipped.
        /// </summary>
        public MPError.ErrorCode ConnectAllInstruments(List<string> instrumentNames)
        {
            try
            {
                if (instrumentNames == null || instrumentNames.Count < 1)
                {
                    LogError.logger.Warn("Input List Of Instrument Names is Null");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                LogError.logger.Info("Input Details: Instrument Names: " + instrumentNames.ToString2(","));
                // Collects the started tasks so they can be awaited together below.
                List<Task> tareas = new List<Task>();
                foreach (var instName in instrumentNames)
                {
                    var instType = TreeModel.GetInstrumentType(instName);
                    switch (instType)
                    {
                        case InstrumentType.LADAR:
                            tareas.Add(new Task(() => ExecuteUICommand("LD Connect Toggle", new List<dynamic>{
                                               instName,
                                               ConnectionType.Toggle}.ToArray())));
                            // Each task is created and then started at once, so instruments
                            // connect concurrently. Last() is always the task added on the line
                            // above.
                            tareas.Last().Start();
                            break;
                        case InstrumentType.LaserTracker:
                            tareas.Add(new Task(() => ExecuteUICommand("LT Connect Toggle", new List<dynamic>{
                                               instName,
                                               ConnectionType.Toggle}.ToArray())));
                            tareas.Last().Start();
                            break;
                        case InstrumentType.ComboLTLD:
                            // If the tree entry is not an InstrumentWrapper, the cast gives null
                            // and the loop throws. The catch below then returns failed, while
                            // tasks already started keep running. Example: a combo holding one
                            // LADAR and one tracker adds two tasks.
                            foreach (var subInst in (TreeModel.GetInstrument(instName) as InstrumentWrapper).InstrumentTypesAndNamesInCombo)
                            {
                                if (subInst.Key == InstrumentType.LADAR)
                                {
                                    tareas.Add(new Task(() => ExecuteUICommand("LD Connect Toggle", new List<dynamic>{
                                                       subInst.Value,
                                                       ConnectionType.Toggle}.ToArray())));
                                    tareas.Last().Start();
                                }
                                if (subInst.Key == InstrumentType.LaserTracker)
                                {
                                    tareas.Add(new Task(() => ExecuteUICommand("LT Connect Toggle", new List<dynamic>{
                                                       subInst.Value,
                                                       ConnectionType.Toggle}.ToArray())));
                                    tareas.Last().Start();
                                }
                            }
                            break;
                    }

                }
                // Blocks the calling thread. If any task throws, WaitAll raises an
                // AggregateException only after all tasks end, and this method returns failed.
                Task.WaitAll(tareas.ToArray());
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Unlike ConnectAllInstruments, commands here run one after another on the calling thread,
        /// each with false as the third argument. Only Robot and LinearRail are handled. The method
        /// returns success even when no name matches either type.
        /// </summary>
        public MPError.ErrorCode ConnectAllSupportingInstruments(List<string> instrumentNames)
        {
            try
            {
                if (instrumentNames == null || instrumentNames.Count < 1)
                {
                    LogError.logger.Warn("Input List Of Instrument Names is Null");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                LogError.logger.Info("Input Details: Instrument Names: " + instrumentNames.ToString2(","));
                foreach (var instName in instrumentNames)
                {
                    var instType = TreeModel.GetSupportingInstrumentType(instName);
                    switch (instType)
                    {
                        case SupportingInstrumentType.Robot:
                            ExecuteUICommand("RB Connect", null, false);
                            break;
                        case SupportingInstrumentType.LinearRail:
                            ExecuteUICommand("LR Connect", new List<dynamic>{
                                            ConnectionType.Toggle}.ToArray(), false);
                            break;



                    }

                }
                return MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Because this is async void, callers cannot await it or see its result; the outcome is
        /// reported only through CommandFinished. With Toggle, a connected scanner is disconnected
        /// and a not-connected one is connected. Any other status leaves the result as failed.
        /// </summary>
        public async void RSConnectCommandFunc(ConnectionType connectionType = ConnectionType.Toggle)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (connectionType == ConnectionType.Toggle)
                {
                    if (RapidScanConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {

                        // The blocking disconnect runs on a pool thread. ConfigureAwait(false)
                        // means the rest of the method, including CommandFinished, may continue
                        // off the UI thread.
                        ret = await Task.Run(() => { return RSDisconnect(); }).ConfigureAwait(false);


                    }
                    else if (RapidScanConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {

                        ret = await Task.Run(() => { return RSConnect(); }).ConfigureAwait(false);

                    }
                }
                else if (connectionType == ConnectionType.Connect)
                {
                    // An explicit Connect request skips the status check, so it runs even when the
                    // scanner already reports connected.
                    ret = await Task.Run(() => { return RSConnect(); }).ConfigureAwait(false);
                }
                else if (connectionType == ConnectionType.Disconnect)
                {
                    ret = await Task.Run(() => { return RSDisconnect(); }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Reached on every path, because the catch only logs. The code passed is the connect
            // or disconnect result, or failed.
            MeasureProCommandManager.CommandFinished("RSConnectCommandFunc", ret);
        }

    }
}
