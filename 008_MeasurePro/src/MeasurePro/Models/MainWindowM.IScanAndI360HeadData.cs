/*
 * Handles two instruments that are looked up in the tree model. For the I360 head, its real-time
 * data window can be reopened and its serial settings are stored by device type. For the iScan,
 * the code connects and disconnects it, starts and stops scans, opens its configuration, and
 * shows, hides or clears mark points. Each iScan command finds the instrument through
 * GetActiveIScan and returns an error code when it is missing or not connected; otherwise it
 * clears IScanEnable while the device call runs and sets it again afterwards. Device results drive
 * the GUIUpdates methods that set the iScan labels, images and flags. Start and stop share state
 * through IsScanning, disconnecting first stops any scan, and exceptions are logged rather than
 * rethrown.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Threading;
using API.Globals;
using AvalonDock;
using AvalonDock.Layout;
using LadarInterfaceCSharpWrapper;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using Microsoft.Win32;
using Newtonsoft.Json;
using Owin;
using RapidScanInterfaceCSharpWrapper;
using RobotInterface;
using SuperSimpleTcp;
using Cursors = System.Windows.Input.Cursors;
using Path = System.IO.Path;
using Task = System.Threading.Tasks.Task;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region "I360HeadHandle"
        /// <summary>
        /// Opens the real-time data and control window for the I360 head returned by
        /// GetActiveI360Head. A missing head only logs a warning and returns
        /// MP_INSTRUMENT_NOT_FOUND. A head that exists but is not connected also shows a message
        /// box and a failed status-bar message. Any window already held in
        /// I360HeadRTDataAndControlGrid is closed and dropped before the new one is built, so
        /// repeated calls keep one window in that property instead of stacking them.
        /// </summary>
        public MPError.ErrorCode I360HeadRTDataCommandFunc()
        {
            I360Head i360Handle;
            // Starts as failure and becomes success only after the new window has been handed to
            // InvokeUIAction; an exception anywhere before that point leaves it failed.
            MPError.ErrorCode retErr = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                i360Handle = GetActiveI360Head();
                if (i360Handle == null)
                {
                    LogError.logger.Warn("I360 Head is not initialized.");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!i360Handle.IsDeviceConnected)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpGenericPleaseConnect + " I360 Head.",
                        Properties.Resources.PopUpMeasureProI360HeadHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("I360 Head " + Properties.Resources.NotConnected, StatusBarMessage.Failed, 10000);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                if (I360HeadRTDataAndControlGrid != null)
                {
                    I360HeadRTDataAndControlGrid.Close();
                    I360HeadRTDataAndControlGrid = null;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The window is built on the head's I360HeadViewModel, so it reads from the
                    // same view model object the head exposes.
                    I360HeadRTDataAndControlGrid = new MeasurePro.Views.I360HeadRTDataAndControlGrid(i360Handle.I360HeadViewModel);
                    I360HeadRTDataAndControlGrid.Show();
                });
                retErr = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retErr;
        }

        /// <summary>
        /// Stores serial-port settings in MeasureProSetting.SerialCommPortettingsDict, keyed by
        /// settings.SerialCommPortDeviceType. An existing entry for the same device type is
        /// replaced, so each type keeps a single entry. A null settings argument throws when the
        /// key is read; the catch logs it and the method returns MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode SetI360HeadSettings(SerialCommSettings settings)
        {
            MPError.ErrorCode retErr = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (MeasureProSetting.SerialCommPortettingsDict.ContainsKey(settings.SerialCommPortDeviceType))
                {
                    MeasureProSetting.SerialCommPortettingsDict[settings.SerialCommPortDeviceType] = settings;
                }
                else
                {
                    MeasureProSetting.SerialCommPortettingsDict.Add(settings.SerialCommPortDeviceType, settings);
                }

                retErr = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return retErr;
        }

        #endregion "I360HeadHandle"

        #region "IScanHandle"
        /// <summary>
        /// Runs ConnectIScan on a worker task, awaits it and returns its code unchanged.
        /// scannerOrTracker is passed through to the device connect and, only on success, copied
        /// into IScanHandheldConnected; IScanDisconnectGUIUpdates later sets that flag back to
        /// false.
        /// </summary>
        public async Task<MPError.ErrorCode> IScanConnectCommandFunc(bool scannerOrTracker)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = await Task.Run(() => { return ConnectIScan(scannerOrTracker); }).ConfigureAwait(false);
                if(ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // After ConfigureAwait(false) the continuation need not run on the caller's
                    // context, so the property is set inside InvokeUIAction.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        IScanHandheldConnected = scannerOrTracker;
                    });
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Looks the iScan up in TreeModel by InstrumentType.IScan. The as cast yields null when
        /// the entry is not an IScanHandle. Null is also returned when TreeModel is null or the
        /// lookup throws. Every caller in this file treats null as no instrument.
        /// </summary>
        public IScanHandle GetActiveIScan()
        {
            try
            {
                if (TreeModel != null)
                {
                    return TreeModel.GetInstrument(InstrumentType.IScan) as IScanHandle;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Connects the active iScan and reports the result both to the user and to
        /// InstrumentConnectionTaskUpdateEvent listeners. Each of the five failure codes checked
        /// below gets its own message box. Any other failure code, such as plain MP_TASK_FAILED,
        /// shows nothing and is just returned.
        /// </summary>
        public MPError.ErrorCode ConnectIScan(bool scannerOrTracker)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var iScanHandle = GetActiveIScan();
                // With no instrument the method returns before the controls are disabled or any
                // event is raised, so nothing needs undoing.
                if (iScanHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "iScan " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return ret;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                // Raised before Connect, so listeners get the in-progress status ahead of the
                // final one raised after the catch.
                MeasureProUtilities.InvokeUIAction(() => { InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress, InstrumentType.IScan)); });
                // The busy animation covers only the blocking Connect call; the message boxes
                // below appear after it is hidden.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                ret = iScanHandle.Connect(scannerOrTracker);
                LoadingAnimationModel.Instance.HideAnimation();

                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Only success switches the connect button to its disconnect form and marks
                    // the status as connected.
                    IScanConnectGUIUpdates();
                }
                else if (ret == MPError.ErrorCode.MP_TASK_TIMEOUT)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "iScan " + Properties.Resources.ConnectionTimedOut,
                        Properties.Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else if(ret == MPError.ErrorCode.MP_INSTRUMENT_ISCAN_SCANNER_CONNECTION_FAIL)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpConnectingToIScanScannerFailedPleaseCheckThatTheDeviceIsProperlyConnected,
                        Properties.Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else if (ret == MPError.ErrorCode.MP_INSTRUMENT_ISCAN_TRACKER_CONNECTION_FAIL)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpConnectingToIScanTrackerFailedPleaseCheckThatTheDeviceIsProperlyConnected,
                       Properties.Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else if (ret == MPError.ErrorCode.MP_INSTRUMENT_ISCAN_UPDATE_LICENSE_FAIL)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpIScanUpdateLicenseFailed,
                        Properties.Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
                else if (ret == MPError.ErrorCode.MP_INSTRUMENT_ISCAN_LICENSE_MISMATCH)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpIScanConnectionFailedBecauseOfLicensePermissionsPleaseCheckThatAnIScanLicenseDongleIsPluggedInAndThatItsValid,
                        Properties.Resources.PopUpMeasureProIScanHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            // Placed after the catch, so the controls are re-enabled and the final event is raised
            // both when Connect returns a failure and when something in the try throws.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            // The args get a bool here that is true only for MP_TASK_SUCCESS; for example, a
            // MP_TASK_TIMEOUT result shows its message box and then sends false.
            MeasureProUtilities.InvokeUIAction(() => { InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(ret == MPError.ErrorCode.MP_TASK_SUCCESS, InstrumentType.IScan)); });

            return ret;
        }

        /// <summary>
        /// Disconnects the active iScan after stopping any scan. A missing instrument is reported
        /// to MeasureProCommandManager as a failed command and returns MP_INSTRUMENT_NOT_FOUND. An
        /// instrument that is already disconnected counts as success. Both early returns leave
        /// before the NotConnected event and the re-enable at the end. On the main path the method
        /// returns success only when DisconnectDevice does, but it raises
        /// InstrumentStatus_NotConnected afterwards whatever DisconnectDevice returned.
        /// </summary>
        public MPError.ErrorCode DisconnectIScan()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    LogError.logger.Info("IScanHandle is null");
                    MeasureProCommandManager.CommandFinished("IScan Probe Disconnect", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!iScanHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("IScan is not Connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                // Any running scan is stopped, and the stop completes, before the device is disconnected.
                Task.Run(() => IScanStopScanCommandFunc()).GetAwaiter().GetResult();

                // Any animation the stop call showed has been hidden by the time it returns, so
                // this shows a fresh one for the disconnect call alone.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                var err = iScanHandle.DisconnectDevice();
                LoadingAnimationModel.Instance.HideAnimation();

                if (err == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // The GUI is reset only when DisconnectDevice reports success; on any other
                    // result ret stays MP_TASK_FAILED.
                    IScanDisconnectGUIUpdates();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The catch also hides the animation, because an exception from DisconnectDevice
                // skips the HideAnimation call that follows it.
                LoadingAnimationModel.Instance.HideAnimation();
            }

            MeasureProUtilities.InvokeUIAction(() => { InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected, InstrumentType.IScan)); });
            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            return ret;
        }

        /// <summary>
        /// Switches the iScan controls to their connected state. The button label and image now
        /// offer Disconnect, the controls are enabled, mark points are marked visible and
        /// IScanConnectionStatus becomes Connected. The instrument lookup only guards against a
        /// missing instrument; the handle itself is not used.
        /// </summary>
        public void IScanConnectGUIUpdates()
        {
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "IScan " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000);
                    return;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanConnectionLabel = Properties.Resources.Disconnect;
                    IScanConnectionImage = @"..\Images\RibbonIcons\RadianTab\disconnect.png";
                    IScanEnable = true;
                    IScanMarkPointsVisible = true;
                    IScanConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_Connected;
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reverses IScanConnectGUIUpdates. It also resets the scan button to StartScan and clears
        /// IScanHandheldConnected, so a StopScan label does not survive a disconnect. Unlike the
        /// connect counterpart, it does not look the instrument up first.
        /// </summary>
        public void IScanDisconnectGUIUpdates()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanConnectionLabel = Properties.Resources.Connect;
                    IScanConnectionImage = @"..\Images\RibbonIcons\RadianTab\connect.png";
                    IScanScanLabel = Properties.Resources.StartScan;
                    IScanEnable = true;
                    IScanHandheldConnected = false;
                    IScanConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Starts a scan of the given object type, or stops the current one. When IsScanning is
        /// already true, the call goes to IScanStopScanCommandFunc and its code is returned, so the
        /// same command acts as a toggle. A missing instrument returns MP_INSTRUMENT_NOT_FOUND and
        /// a disconnected one MP_TASK_FAILED, both before the controls are disabled.
        /// </summary>
        public async Task<MPError.ErrorCode> IScanStartScanCommandFunc(emScanningObject scanObjectType)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    LogError.logger.Info("IScanHandle is null");
                    MeasureProCommandManager.CommandFinished("IScan Start Scan", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!iScanHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("IScan is not Connected.");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                if (iScanHandle.IsScanning)
                {
                    // This return skips the HideAnimation and re-enable below; the stop method
                    // does both itself whenever it reaches its device call.
                    return await Task.Run(() => { return IScanStopScanCommandFunc(); }).ConfigureAwait(false);
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                // StartScan runs on a worker task while the animation shows; the HideAnimation
                // after the catch clears it on success, failure and exception alike.
                var err = await Task.Run(() => { return iScanHandle.StartScan(scanObjectType); }).ConfigureAwait(false);
                if (err == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // The GUI changes only on success, and the scan type decides which scanning
                    // flag is set.
                    IScanStartScanGUIUpdates(scanObjectType);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();

            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            return ret;
        }

        /// <summary>
        /// Stops a running scan. Not connected and not scanning both return MP_TASK_SUCCESS, so
        /// DisconnectIScan and the start toggle can call it without checking state first. Only a
        /// missing instrument returns an error before the device call. Past those checks, ret
        /// becomes success only when StopScan returns MP_TASK_SUCCESS.
        /// </summary>
        public async Task<MPError.ErrorCode> IScanStopScanCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    LogError.logger.Info("IScanHandle is null");
                    MeasureProCommandManager.CommandFinished("IScan Stop Scan", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!iScanHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("IScan is not connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                if (!iScanHandle.IsScanning)
                {
                    LogError.logger.Info("IScan not scanning.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                var err = await Task.Run(() => { return iScanHandle.StopScan(); }).ConfigureAwait(false);
                if (err == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Resets the scan label and clears both scanning flags; when StopScan fails
                    // they keep showing a scan in progress.
                    IScanStopScanGUIUpdates();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            LoadingAnimationModel.Instance.HideAnimation();

            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            return ret;
        }

        /// <summary>
        /// Shows the scan as running: the button offers StopScan and exactly one of
        /// IScanScanningLaser and IScanScanningMarkPoint is set. ScanningObject_LaserPoint sets the
        /// laser flag, and every other emScanningObject value sets the mark-point flag. Mark points
        /// are also marked visible.
        /// </summary>
        public void IScanStartScanGUIUpdates(emScanningObject scanObjectType)
        {
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "IScan " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000);
                    return;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanScanLabel = Properties.Resources.StopScan;
                    if(scanObjectType == emScanningObject.ScanningObject_LaserPoint)
                    {
                        IScanScanningLaser = true;
                        IScanScanningMarkPoint = false;
                    }
                    else
                    {
                        IScanScanningLaser = false;
                        IScanScanningMarkPoint = true;
                    }
                    IScanMarkPointsVisible = true;
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Puts the scan button back to StartScan and clears both scanning flags; mark point
        /// visibility is left as it was.
        /// </summary>
        public void IScanStopScanGUIUpdates()
        {
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "IScan " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Properties.Resources.StatusBarGenericInstrumentNotFound,
                        StatusBarMessage.Failed, 10000);
                    return;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanScanLabel = Properties.Resources.StartScan;
                    IScanScanningLaser = false;
                    IScanScanningMarkPoint = false;
                });
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Opens the iScan configuration through ShowConfiguration and returns its code. Unlike the
        /// scan commands, it does not check IsDeviceConnected, so the call is made whether or not
        /// the device is connected. The controls stay disabled for the whole call.
        /// </summary>
        public MPError.ErrorCode IScanConfigurationCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    LogError.logger.Info("IScanHandle is null");
                    MeasureProCommandManager.CommandFinished("IScan Configuration", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                ret = iScanHandle.ShowConfiguration();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            return ret;
        }

        /// <summary>
        /// Toggles the display of mark points by asking VisualizeUtilities for the opposite of
        /// IScanMarkPointsVisible. The flag is flipped only when the result, cast to
        /// MPError.ErrorCode, is MP_TASK_SUCCESS. For example, with the flag true it requests false
        /// and, on success, the flag becomes false. On any other result the flag keeps its value
        /// and ret stays MP_TASK_FAILED.
        /// </summary>
        public MPError.ErrorCode IScanShowHideMarkPointsCommandFunc()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    LogError.logger.Info("IScanHandle is null");
                    MeasureProCommandManager.CommandFinished("IScan Configuration", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!iScanHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("IScan is not Connected.");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                var err = (MPError.ErrorCode)VisualizeUtilities.ShowOrHideMarkPoints(!IScanMarkPointsVisible);
                if (err == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    IScanMarkPointsVisible = !IScanMarkPointsVisible;
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            return ret;
        }

        /// <summary>
        /// Clears mark points through VisualizeUtilities after the same missing-instrument and
        /// connection checks as the show/hide command. IScanMarkPointsVisible is not changed by
        /// clearing.
        /// </summary>
        public MPError.ErrorCode IScanClearMarkPointsCommandFunc()
        {
            try
            {
                var iScanHandle = GetActiveIScan();
                if (iScanHandle == null)
                {
                    LogError.logger.Info("IScanHandle is null");
                    MeasureProCommandManager.CommandFinished("IScan Configuration", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!iScanHandle.IsDeviceConnected)
                {
                    LogError.logger.Info("IScan is not Connected.");
                    return MPError.ErrorCode.MP_TASK_FAILED;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    IScanEnable = false;
                });

                VisualizeUtilities.ClearMarkPoints();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }

            MeasureProUtilities.InvokeUIAction(() =>
            {
                IScanEnable = true;
            });
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        #endregion "IScanHandle"

        #region "Help"
        /// <summary>
        /// Read-only access to the _HelpCommand field; nothing in this file assigns it.
        /// </summary>
        public ICommand HelpCommand { get { return _HelpCommand; } }
        #endregion
    }
}
