/*
 * Connects, disconnects and configures the SPC instrument, the linear rail and the Pro-Gage for
 * the main window model. When the SPC or linear rail connect and disconnect methods find an active
 * instrument, they disable the matching ribbon control and show the loading animation. They then
 * run the device call on a task and wait up to DeviceConnectionTimeout. After that they re-enable
 * the control, raise SupportingInstrumentConnectionTaskUpdateEvent, hide the animation and report
 * the result to MeasureProCommandManager. UI properties and events go through InvokeUIAction,
 * while connection status fields are set on the calling thread; the linear rail and Pro-Gage
 * toggle methods run the blocking connect or disconnect on the thread pool and pick its direction
 * from the current status.
 */
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Management;
using System.Reflection;
using System.Runtime.Serialization.Formatters.Binary;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using API;
using API.Globals;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System.Threading.Tasks;
using System.Windows.Forms;
using MeasurePro.Views;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region SPC Instrument
        /// <summary>
        /// Connects the active SPC instrument and returns an MPError code. The re-enable, event,
        /// HideAnimation and CommandFinished steps sit after the try block, so they run on every
        /// path. That includes the not-found branch, which shows an error box and a status bar
        /// message and returns MP_INSTRUMENT_NOT_FOUND.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode ConnectSPC()
        {
            // ret starts as MP_TASK_FAILED, so any exception caught below leaves the method
            // reporting failure.
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                SPCHandleM spcHandle = GetActiveSPC();
                if (spcHandle == null)
                {
                    Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        $"SPC {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProSPCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "ConnectSPC");
                    Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"SPC {Properties.Resources.StatusBarGenericInstrumentNotFound}",
                        API.Globals.StatusBarMessage.Failed, 10000, "ConnectSPC");
                    // MP_INSTRUMENT_NOT_FOUND is returned only from this branch; the trailing
                    // steps still raise the event with NotConnected and report the command as
                    // finished.
                    ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    Utilities.MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // ConnectionInProgress is raised before the connect starts, so listeners
                        // can show the pending state while this method blocks in the wait below.
                        SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this,
                            new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress,
                            SupportingInstrumentType.SPC));
                    });

                    // SPCEnable is cleared only for the length of the attempt; it is set back to
                    // true after the catch, whatever the outcome.
                    Utilities.MeasureProUtilities.InvokeUIAction(() => { SPCEnable = false; });

                    // ShowAnimation is called directly, not through InvokeUIAction, and is paired
                    // with the HideAnimation call after the catch, which also runs when the
                    // connect throws.
                    LoadingAnimationModel.Instance.ShowAnimation();

                    // ConnectDevice runs on a pool thread so that the wait below can bound it by
                    // DeviceConnectionTimeout; this method stays blocked until the task finishes
                    // or the timeout passes.
                    Task<Utilities.ErrorHandle.MPError.ErrorCode> t = Task<Utilities.ErrorHandle.MPError.ErrorCode>.Factory.StartNew(() =>
                    {
                        return spcHandle.ConnectDevice();
                    });
                    // Wait with a timeout does not cancel the connect task; a connect that does
                    // not return in time is treated as failed. If ConnectDevice throws, Wait
                    // raises an AggregateException, which the catch below logs, and ret stays
                    // MP_TASK_FAILED.
                    ret = t.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? t.Result : Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;

                    // Only a successful connect swaps the ribbon icon and label to their
                    // disconnect form and marks the status Connected; on failure both keep their
                    // earlier values.
                    if (ret == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        Utilities.MeasureProUtilities.InvokeUIAction(() =>
                        {
                            SPCConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\SPCInstrument\\disconnect.png";
                            SPCConnectionLabel = Properties.Resources.Disconnect;
                        });

                        // The status field is set on the calling thread, outside InvokeUIAction,
                        // after the icon and label updates have been handed to the UI.
                        SPCInstrumentConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_Connected;
                    }
                }
            }
            catch (Exception ex)
            {
                // Exceptions are logged with message and stack trace and not rethrown, so callers
                // learn of them only through the returned code.
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            Utilities.MeasureProUtilities.InvokeUIAction(() => { SPCEnable = true; });

            // The event reports Connected after a successful connect and NotConnected otherwise,
            // matching SPCInstrumentConnectionStatus set above.
            Utilities.MeasureProUtilities.InvokeUIAction(() =>
            {
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this,
                    new SupportingInstrumentConnectionTaskUpdateArgs(ret == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS
                    ? InstrumentConnectionStatus.InstrumentStatus_Connected : InstrumentConnectionStatus.InstrumentStatus_NotConnected,
                    SupportingInstrumentType.SPC));
            });

            LoadingAnimationModel.Instance.HideAnimation();

            // Reports "SPC Connect" with the final code to the command manager on every path
            // through this method, including not-found and caught exceptions.
            MeasureProCommandManager.CommandFinished("SPC Connect", ret);

            return ret;
        }

        /// <summary>
        /// Disconnects the active SPC. Unlike connect, a missing handle logs a warning and returns
        /// from inside the try, so re-enable, event, animation and CommandFinished are all skipped
        /// in that case.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode DisconnectSPC()
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                SPCHandleM spcHandle = GetActiveSPC();
                if (spcHandle == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("SPC is not initialized.");
                    // ret is still MP_TASK_FAILED at this point, so a missing SPC is reported as a
                    // plain failure rather than MP_INSTRUMENT_NOT_FOUND.
                    return ret;
                }

                // The control stays disabled during the disconnect and is re-enabled after the
                // catch.
                Utilities.MeasureProUtilities.InvokeUIAction(() => { SPCEnable = false; });

                LoadingAnimationModel.Instance.ShowAnimation();

                Task<Utilities.ErrorHandle.MPError.ErrorCode> t = Task<Utilities.ErrorHandle.MPError.ErrorCode>.Factory.StartNew(() =>
                {
                    return spcHandle.DisconnectDevice();
                });
                // As with connect, a DisconnectDevice that does not finish in time is treated as
                // failed, and a thrown exception surfaces here as an AggregateException.
                ret = t.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? t.Result : Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
                // AbortWaitForSPC on TreeModel runs once the wait ends, whether the disconnect
                // succeeded, failed or timed out.
                TreeModel.AbortWaitForSPC();
                // On success the ribbon returns to the connect icon and label and the status
                // becomes NotConnected; otherwise both stay as they were.
                if (ret == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    Utilities.MeasureProUtilities.InvokeUIAction(() =>
                    {
                        SPCConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\SPCInstrument\\connect.png";
                        SPCConnectionLabel = Properties.Resources.Connect;
                    });
                    SPCInstrumentConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            Utilities.MeasureProUtilities.InvokeUIAction(() => { SPCEnable = true; });

            // The event carries NotConnected whatever ret is, while SPCInstrumentConnectionStatus
            // changes only on a successful disconnect.
            Utilities.MeasureProUtilities.InvokeUIAction(() =>
            {
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this,
                    new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected,
                    SupportingInstrumentType.SPC));
            });

            LoadingAnimationModel.Instance.HideAnimation();

            // Reports "SPC Disconnect" with ret; reached on every path except the missing-handle
            // return.
            MeasureProCommandManager.CommandFinished("SPC Disconnect", ret);

            return ret;
        }

        /// <summary>
        /// Opens the SPC settings dialog for the active handle through InvokeUIAction. It returns
        /// MP_INSTRUMENT_NOT_FOUND with no handle, MP_TASK_SUCCESS once InvokeUIAction returns, and
        /// MP_TASK_FAILED only if an exception reaches the catch; the dialog's own result is never
        /// read.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode OpenSPCSettings()
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                SPCHandleM spcHandle = GetActiveSPC();
                if (spcHandle == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("SPC is not initialized.");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The dialog is built around this handle, so anything it changes applies to
                    // that SPC instance.
                    MeasurePro.Dialogues.SPCSettings settingsDialogue = new MeasurePro.Dialogues.SPCSettings(spcHandle);
                    settingsDialogue.ShowDialog();
                });

                ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }


        /// <summary>
        /// Assigns the named features to a device position by passing them to
        /// TreeModel.AssignNewDPtoData as FeaturesLeafNode entries. That call's code is returned as
        /// is, and an exception gives MP_TASK_FAILED.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode NewDPFeature(List<string> featureNames, string devicePositionName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.AssignNewDPtoData(featureNames, NodeType.FeaturesLeafNode, devicePositionName);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Works like NewDPFeature but for points, passing PointsLeafNode.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode NewDPPoint(List<string> pointNames, string devicePositionName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.AssignNewDPtoData(pointNames, NodeType.PointsLeafNode, devicePositionName);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Works like NewDPFeature for point clouds, passing PointCloudsLeafNode; the three methods
        /// differ only in the node type.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode NewDPPointcloud(List<string> pcNames, string devicePositionName)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ret = TreeModel.AssignNewDPtoData(pcNames, NodeType.PointCloudsLeafNode, devicePositionName);
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }
        #endregion

        #region Linear Rail
        /// <summary>
        /// Chooses a linear rail connect or disconnect. Toggle reads
        /// LinearRailInstrumentConnectionStatus: Connected leads to a disconnect and NotConnected
        /// to a connect. Any other status, such as a connection in progress, runs nothing and
        /// returns MP_TASK_FAILED. Connect and Disconnect call their method without checking the
        /// status.
        /// </summary>
        public async Task<Utilities.ErrorHandle.MPError.ErrorCode> LinearRailConnectCommandFunc(API.Globals.ConnectionType connectionType =
            API.Globals.ConnectionType.Toggle)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (connectionType == ConnectionType.Toggle)
                {
                    if (LinearRailInstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        // Task.Run moves the blocking wait inside DisconnectLinearRail off the
                        // caller's thread; ConfigureAwait(false) does not need the caller's
                        // context because the called methods route their UI work through
                        // InvokeUIAction.
                        ret = await Task.Run(() => { return DisconnectLinearRail(); }).ConfigureAwait(false);
                    }
                    else if (LinearRailInstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        // Runs only for NotConnected, so a second toggle while a connect is still
                        // in progress does nothing.
                        ret = await Task.Run(() => { return ConnectLinearRail(); }).ConfigureAwait(false);
                    }
                }
                else if (connectionType == ConnectionType.Connect)
                {
                    ret = await Task.Run(() => { return ConnectLinearRail(); }).ConfigureAwait(false);
                }
                else if (connectionType == ConnectionType.Disconnect)
                {
                    ret = await Task.Run(() => { return DisconnectLinearRail(); }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Looks up the linear rail registered in TreeModel; every connect, settings and command
        /// method below relies on it and treats null as "no rail".
        /// </summary>
        public LinearRail GetActiveLinearRail()
        {
            try
            {
                if (TreeModel != null)
                {
                    // The as cast gives null when the instrument found is not a LinearRail, which
                    // callers cannot tell apart from a missing one.
                    return TreeModel.GetInstrument(SupportingInstrumentType.LinearRail, "") as LinearRail;
                }

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Null is also returned when TreeModel is null or the lookup throws.
            return null;
        }
        
        /// <summary>
        /// Connects the active linear rail with the same steps as the SPC connect. On failure it
        /// also shows a message box and status bar text naming the returned code, and on success it
        /// hands the icon, label, colour and status updates to LinearRailConnectGUIUpdates.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode ConnectLinearRail()
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LinearRail LinearRailHandle = GetActiveLinearRail();
                if (LinearRailHandle == null)
                {
                    Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        $"Linear Rail {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProLinearRailHandle,
                        MessageBoxButton.OK, MessageBoxImage.Error, false, "ConnectLinearRail");
                    Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Linear Rail {Properties.Resources.StatusBarGenericInstrumentNotFound}",
                        API.Globals.StatusBarMessage.Failed, 10000, "ConnectLinearRail");
                    ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    // LinearRailEnable is cleared before the in-progress event here, the reverse
                    // of the SPC order, and is restored after the catch.
                    Utilities.MeasureProUtilities.InvokeUIAction(() => { LinearRailEnable = false; });

                    Utilities.MeasureProUtilities.InvokeUIAction(() =>
                    {
                        SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this,
                            new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress,
                            SupportingInstrumentType.LinearRail));
                    });

                    LoadingAnimationModel.Instance.ShowAnimation();

                    Task<Utilities.ErrorHandle.MPError.ErrorCode> t = Task<Utilities.ErrorHandle.MPError.ErrorCode>.Factory.StartNew(() =>
                    {
                        return LinearRailHandle.ConnectDevice();
                    });
                    // A connect that does not return within the timeout is treated as failed.
                    ret = t.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? t.Result : Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;

                    if (ret == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        // LinearRailConnectGUIUpdates looks the rail up again itself rather than
                        // taking this handle.
                        LinearRailConnectGUIUpdates();
                    }
                    else
                    {
                        // The failure text appends the returned error code as converted by
                        // ToEnumString, both in the message box and in the status bar.
                        Utilities.MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                            $"{Properties.Resources.ConnectionFailedWithError} {Utilities.MeasureProUtilities.ToEnumString(t.Result)}", 
                            Properties.Resources.PopUpMeasureProLinearRailHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ConnectLinearRail");
                        Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Linear Rail {Properties.Resources.ConnectionFailedWithError}" +
                            $"{Utilities.MeasureProUtilities.ToEnumString(t.Result)}", API.Globals.StatusBarMessage.Failed,
                            10000, "ConnectLinearRail");
                    }
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            Utilities.MeasureProUtilities.InvokeUIAction(() => { LinearRailEnable = true; });

            // The event carries a bool for success, unlike the SPC path, which passes a
            // connection status value.
            Utilities.MeasureProUtilities.InvokeUIAction(() =>
            {
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this,
                    new SupportingInstrumentConnectionTaskUpdateArgs(ret == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS,
                    SupportingInstrumentType.LinearRail));
            });

            LoadingAnimationModel.Instance.HideAnimation();

            // Reports "LR Connect" with ret on every path, including not-found and caught
            // exceptions.
            MeasureProCommandManager.CommandFinished("LR Connect", ret);

            return ret;
        }

        /// <summary>
        /// Disconnects the active linear rail. A missing handle logs a warning and returns
        /// MP_INSTRUMENT_NOT_FOUND at once, skipping the re-enable, event, animation and
        /// CommandFinished steps.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode DisconnectLinearRail()
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LinearRail linearRailHandle = GetActiveLinearRail();
                if (linearRailHandle == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Linear Rail is not initialized.");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                Utilities.MeasureProUtilities.InvokeUIAction(() => { LinearRailEnable = false; });

                LoadingAnimationModel.Instance.ShowAnimation();

                Task<Utilities.ErrorHandle.MPError.ErrorCode> t = Task<Utilities.ErrorHandle.MPError.ErrorCode>.Factory.StartNew(() =>
                {
                    return linearRailHandle.DisconnectDevice();
                });
                // A disconnect that does not return within the timeout is treated as failed.
                ret = t.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? t.Result : Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;

                if (ret == Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    // Only a successful disconnect resets the ribbon and the status through
                    // LinearRailDisconnectGUIUpdates.
                    LinearRailDisconnectGUIUpdates();
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            Utilities.MeasureProUtilities.InvokeUIAction(() => { LinearRailEnable = true; });

            Utilities.MeasureProUtilities.InvokeUIAction(() =>
            {
                // As on the SPC path, the event carries NotConnected whatever ret is.
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this,
                    new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected,
                    SupportingInstrumentType.LinearRail));
            });

            LoadingAnimationModel.Instance.HideAnimation();

            // Reports "LR Disconnect" with ret; not reached when the handle was missing.
            MeasureProCommandManager.CommandFinished("LR Disconnect", ret);

            return ret;
        }
        
        /// <summary>
        /// Gives the ribbon its connected look and marks the rail Connected. It copies the device's
        /// IsUserEnabledVal into LinearRailEnableUserChecked so the menu check matches the device.
        /// If no rail is found, reading IsUserEnabledVal throws after the status is already
        /// Connected, and the exception is logged.
        /// </summary>
        public void LinearRailConnectGUIUpdates()
        {
            try
            {
                LinearRail linearRailHandle = GetActiveLinearRail();
                
                Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    LinearRailConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\LinearRailInstrument\\disconnect.png";
                    LinearRailConnectionLabel = Properties.Resources.Disconnect;
                    // The status colour is a colour name string: DarkGreen here, Red in
                    // LinearRailDisconnectGUIUpdates.
                    LinearRailConnectionStatusColor = "DarkGreen";
                });

                LinearRailInstrumentConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_Connected;
                LinearRailEnableUserChecked = linearRailHandle.IsUserEnabledVal;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Reverses LinearRailConnectGUIUpdates: connect icon and label, red status colour and
        /// NotConnected status. LinearRailEnableUserChecked is left unchanged.
        /// </summary>
        public void LinearRailDisconnectGUIUpdates()
        {
            try
            {
                Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    LinearRailConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\LinearRailInstrument\\connect.png";
                    LinearRailConnectionLabel = Properties.Resources.Connect;
                    LinearRailConnectionStatusColor = "Red";
                });

                LinearRailInstrumentConnectionStatus = API.Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }


        /// <summary>
        /// Opens LinearRailRotaryTableSettings for the active rail, with the same return rules as
        /// OpenSPCSettings.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode OpenLinearRailSettings()
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LinearRail linearRailHandle = GetActiveLinearRail();
                if (linearRailHandle == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Linear Rail is not initialized.");
                    return Utilities.ErrorHandle.MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    MeasurePro.Dialogues.LinearRailRotaryTableSettings settingsDialogue = new MeasurePro.Dialogues.LinearRailRotaryTableSettings(linearRailHandle);
                    settingsDialogue.ShowDialog();
                });

                ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        /// <summary>
        /// Shows the real-time data grid window bound to the rail's LinearRailRotaryViewModel. The
        /// window opens with Show, not ShowDialog, so success is returned without waiting for it to
        /// close.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode LinearRailRTDataCommandFunc()
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LinearRail linearRailHandle = GetActiveLinearRail();
                if (linearRailHandle == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Linear Rail is not initialized.");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                Utilities.MeasureProUtilities.InvokeUIAction(() =>
                {
                    //This is to make sure when we create a new grid window vs the previously one is destroyed
                    if(LinearRailRotaryTableGrid != null)
                    {
                        LinearRailRotaryTableGrid.Close();
                        // The field is cleared right after Close, so a failure while building the
                        // new window leaves it null rather than pointing at a closed window.
                        LinearRailRotaryTableGrid = null;
                    }
                    LinearRailRotaryTableGrid = new MeasurePro.Views.LinearRailRotaryTableGrid(linearRailHandle.LinearRailRotaryViewModel );
                    LinearRailRotaryTableGrid.Show();
                });

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }

        
        /// <summary>
        /// Sends Home to the active rail. It returns nothing, so a missing rail or a thrown
        /// exception shows up only in the log.
        /// </summary>
        public void LinearRailHomeCommandFunc()
        {
            try
            {
                LinearRail LinearRail = GetActiveLinearRail();
                if (LinearRail == null)
                {
                    Utilities.ErrorHandle.LogError.logger.Warn("Linear Rail is not initialized.");
                    return;
                }
                LinearRail.Home();

            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Applies the user-enable flag to the rail through TreeModel. With clickedFromMenu true
        /// the current LinearRailEnableUserChecked value is used as it stands; with false the
        /// method flips it first. For example, a false flag with clickedFromMenu false becomes
        /// true, and LinearRailEnableUser runs.
        /// </summary>
        public Utilities.ErrorHandle.MPError.ErrorCode LinearRailEnableDisableUserCommandFunc(bool clickedFromMenu = true)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                
                if (!clickedFromMenu)
                {
                    LinearRailEnableUserChecked = !LinearRailEnableUserChecked;
                }

                if (LinearRailEnableUserChecked)
                {
                    TreeModel.LinearRailEnableUser();
                }
                else
                {
                    TreeModel.LinearRailDisableUser();
                }
                // Success means only that the TreeModel call returned without throwing.
                ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }
        #endregion

        #region Pro - Gage
        /// <summary>
        /// Follows the toggle rules of LinearRailConnectCommandFunc, driven by
        /// ProGageConnectionStatus and calling ConnectProGage or DisconnectProGage on the thread
        /// pool. A status other than Connected or NotConnected runs neither and returns
        /// MP_TASK_FAILED.
        /// </summary>
        public async Task<Utilities.ErrorHandle.MPError.ErrorCode> ProGageConnectCommandFunc(API.Globals.ConnectionType connectionType =
                API.Globals.ConnectionType.Toggle)
        {
            Utilities.ErrorHandle.MPError.ErrorCode ret = Utilities.ErrorHandle.MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (connectionType == ConnectionType.Toggle)
                {
                    if (ProGageConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        ret = await Task.Run(() => { return DisconnectProGage(); }).ConfigureAwait(false);
                    }
                    else if (ProGageConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        ret = await Task.Run(() => { return ConnectProGage(); }).ConfigureAwait(false);
                    }
                }
                else if (connectionType == ConnectionType.Connect)
                {
                    ret = await Task.Run(() => { return ConnectProGage(); }).ConfigureAwait(false);
                }
                else if (connectionType == ConnectionType.Disconnect)
                {
                    ret = await Task.Run(() => { return DisconnectProGage(); }).ConfigureAwait(false);
                }
            }
            catch (Exception ex)
            {
                Utilities.ErrorHandle.LogError.logger.Error("Exception Message: " + ex.Message);
                Utilities.ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ret;
        }
        #endregion
    }
}
