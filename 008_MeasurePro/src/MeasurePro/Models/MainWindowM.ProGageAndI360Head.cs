/*
 * Connects, disconnects and drives commands for two instruments, a ProGage and an I360 head, both
 * looked up as the active instrument in TreeModel. Each command resolves the handle, returns early
 * when it is missing or not connected, clears the matching Enable flag on the UI thread, calls the
 * device, updates ribbon labels, images and status fields, and sets the flag back to true. Connect
 * and disconnect show the loading animation around the device call and raise an
 * instrument-connection update event, first as in progress and then with the outcome. For the I360
 * head, I360HeadConnectCommandFunc runs connect or disconnect on a worker task and waits on the
 * device call with a timeout. Its toggle direction comes from I360HeadInstrumentConnectionStatus,
 * which only the two I360 GUI-update methods set. Every method catches its exceptions and logs the
 * message and stack trace instead of rethrowing.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;


namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Function returns the instance of active ProGageHandle if found.
        /// </summary>
        /// <returns>ProGageHandle</returns>
        public ProGageHandle GetActiveProGage()
        {
            // Any exception from the tree lookup is logged and swallowed, so callers only ever get
            // a handle or null and must check for null themselves.
            try
            {
                if (TreeModel != null)
                {
                    // The 'as' cast yields null when whatever is registered under the ProGage type
                    // is not a ProGageHandle, so a type mismatch looks the same to callers as no
                    // instrument at all.
                    return TreeModel.GetInstrument(InstrumentType.ProGage) as ProGageHandle;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
            // Reached when TreeModel is null or the lookup threw.
            return null;
        }

        /// <summary>
        /// Function called to connect ProGage instrument device
        /// </summary>
        /// <returns>Error Code based on task status.</returns>
        public MPError.ErrorCode ConnectProGage()
        {
            // ret stays failed unless the device reports success or already-connected, so a thrown
            // exception and a refused connect both end up returning MP_TASK_FAILED.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ProGageHandle pgHandle = GetActiveProGage();
                // A missing instrument returns before the enable flag, animation or events are
                // touched, so no in-progress event is raised and nothing needs restoring.
                if (pgHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "ProGage " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                          Properties.Resources.PopUpMeasureProProGageHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConnectProGage", true);
                    return ret;
                }

                // The button is disabled and the in-progress event is raised before the blocking
                // ConnectDevice call, so listeners see the connection start before the device is
                // contacted.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageEnable = false;
                    InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress, InstrumentType.ProGage));
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // The animation shown here is hidden after the try/catch rather than inside it, so
                // it is also hidden when ConnectDevice throws.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                MPError.ErrorCode connectError = pgHandle.ConnectDevice();

                // Already-connected counts as success, so repeating Connect still refreshes the
                // GUI. For example, connectError of MP_INSTRUMENT_ALREADY_CONNECTED sets ret to
                // success and the final event reports true.
                if (connectError == MPError.ErrorCode.MP_TASK_SUCCESS || connectError == MPError.ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED)
                {
                    // ProGageConnectGUIUpdates looks up the active ProGage again before it sets
                    // the Disconnect label, the image, the DRO window and the Connected status.
                    ProGageConnectGUIUpdates();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    // Every other code gets this pop-up, and ret stays failed.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpProgageFailedTryAdminMode,
                     Properties.Resources.PopUpMeasureProProGageHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConnectProGage", true);
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }

            // The code from here to the return runs on every path except the early null return, so
            // the button is always re-enabled after an attempt.
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProUtilities.InvokeUIAction(() =>
            {
                ProGageEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            MeasureProUtilities.InvokeUIAction(() =>
            {
                // The event carries a bool built from ret, unlike the in-progress event above,
                // which carries an explicit status value.
                InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(ret == MPError.ErrorCode.MP_TASK_SUCCESS, InstrumentType.ProGage));
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            return ret;
        }

        /// <summary>
        /// Function called to disconnect ProGage instrument device
        /// </summary>
        /// <returns>Error Code based on task status.</returns>
        public MPError.ErrorCode DisconnectProGage()
        {
            // Only a successful DisconnectDevice changes this to success. An exception or any
            // other device code returns failed.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                ProGageHandle pgHandle = GetActiveProGage();
                // With no handle, the "ProGage Probe Disconnect" command is marked finished as
                // unsuccessful, and the method returns MP_INSTRUMENT_NOT_FOUND without raising the
                // status event.
                if (pgHandle == null)
                {
                    ErrorHandle.LogError.logger.Info("ProGageHandle is null");
                    MeasureProCommandManager.CommandFinished("ProGage Probe Disconnect", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // A gauge that is already disconnected counts as success, with no GUI change and
                // no event.
                if (!pgHandle.IsDeviceConnected)
                {
                    ErrorHandle.LogError.logger.Info("ProGage is not Connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageEnable = false;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // Here the animation wraps only the device call. The catch below hides it as well,
                // so a throw from DisconnectDevice does not leave it on screen.
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
                MPError.ErrorCode disconnectError = pgHandle.DisconnectDevice();
                LoadingAnimationModel.Instance.HideAnimation();

                // Only success resets the ribbon through ProGageDisconnectGUIUpdates. On any other
                // code the labels keep their connected texts, but the button is still re-enabled
                // below.
                if (disconnectError == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    ProGageDisconnectGUIUpdates();
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
                LoadingAnimationModel.Instance.HideAnimation();
            }
            // The NotConnected event is raised on every path that gets past the two early returns,
            // whatever DisconnectDevice returned or whether it threw.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                InstrumentConnectionTaskUpdateEvent?.Invoke(this, new InstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected, InstrumentType.ProGage));
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            MeasureProUtilities.InvokeUIAction(() =>
            {
                ProGageEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);
            return ret;
        }

        /// <summary>
        /// Function called to update GUI after ProGage is connected.
        /// </summary>
        public void ProGageConnectGUIUpdates()
        {
            try
            {
                // The instrument is checked again so the GUI is not switched to the connected
                // state when no active ProGage exists. In that case a pop-up and a status-bar
                // message are shown instead.
                if (GetActiveProGage() == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "ProGage " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                              Properties.Resources.PopUpMeasureProTrackerHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ProGageConnectGUIUpdates", true);
                    // The third argument is 10 * 1000 = 10000, passed as the display-time value
                    // for the status-bar message.
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Tracker " + Properties.Resources.StatusBarGenericInstrumentNotFound, API.Globals.StatusBarMessage.Failed, 10 * 1000, "ProGageConnectGUIUpdates");
                }
                else
                {
                    // All the connected-state properties are set in one UI action, so the label,
                    // image, enable flag, DRO window and connection status change together on the
                    // UI thread.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        ProGageConnectionLabel = Properties.Resources.Disconnect;
                        ProGageConnectionImage = "..\\Images\\RibbonIcons\\RadianTab\\disconnect.png";
                        ProGageEnable = true;
                        // The DRO window is found by the name "ProGage1 DRO". true shows it, and
                        // the disconnect path passes false to hide it.
                        MainWin.ShowOrHideDROWindow("ProGage1 DRO", true);
                        ProGageConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_Connected;
                    }, true, System.Windows.Threading.DispatcherPriority.Normal);
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
        }

        /// <summary>
        /// Function called to update GUI after ProGage is disconnected.
        /// </summary>
        public void ProGageDisconnectGUIUpdates()
        {
            try
            {
                // Besides the connect label and image, this also resets the continuous-probing and
                // scan labels to their start texts, so the ribbon does not still offer Stop after
                // a disconnect.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageConnectionLabel = Properties.Resources.Connect;
                    ProGageConnectionImage = "..\\Images\\RibbonIcons\\RadianTab\\connect.png";
                    ProGageContinuousProbingLabel = Properties.Resources.StartContinuousProbing;
                    ProGageScanLabel = Properties.Resources.StartScan;
                    ProGageEnable = true;
                    MainWin.ShowOrHideDROWindow("ProGage1 DRO", false);
                    ProGageConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
        }

        /// <summary>
        /// Function called to execute the  ProGage continuous probing related functionality based on the command executed from the ribbon or from Main Window Control Menu.
        /// </summary>
        public MPError.ErrorCode ProGageContinuousProbingCommandFunc()
        {
            try
            {
                // Same guard as in DisconnectProGage: a missing handle ends the command as
                // unsuccessful and returns MP_INSTRUMENT_NOT_FOUND.
                ProGageHandle pgHandle = GetActiveProGage();
                if (pgHandle == null)
                {
                    ErrorHandle.LogError.logger.Info("ProGageHandle is null");
                    MeasureProCommandManager.CommandFinished("ProGage Start/Stop Continuous Probing", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // A disconnected gauge returns success without toggling anything and without
                // touching the enable flag.
                if (!pgHandle.IsDeviceConnected)
                {
                    ErrorHandle.LogError.logger.Info("ProGage is not Connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageEnable = false;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // The direction comes from the handle's is_continuous_probing flag, not from the
                // label. For example, with the flag false and StartContinuousDataCollection
                // returning success, the label becomes StopContinuousProbing.
                if (!pgHandle.is_continuous_probing)
                {
                    if (pgHandle.StartContinuousDataCollection() == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        // The label changes only when the device call succeeds, so after a failed
                        // start or stop the label still matches the previous state.
                        ProGageContinuousProbingLabel = Properties.Resources.StopContinuousProbing;
                    }
                }
                else
                {
                    if (pgHandle.StopContinuousDataCollection() == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        ProGageContinuousProbingLabel = Properties.Resources.StartContinuousProbing;
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }

            // Reached after the toggle and after any caught exception, so the button is re-enabled
            // either way.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                ProGageEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Function called to execute the ProGage Scan related functionality based on the command executed from the ribbon or from Main Window Control Menu.
        /// </summary>
        public MPError.ErrorCode ProGageScanCommandFunc()
        {
            try
            {
                ProGageHandle pgHandle = GetActiveProGage();
                // Same guard as the other ProGage commands, here finishing the "ProGage Start/Stop
                // Scan" command as unsuccessful.
                if (pgHandle == null)
                {
                    ErrorHandle.LogError.logger.Info("ProGageHandle is null");
                    MeasureProCommandManager.CommandFinished("ProGage Start/Stop Scan", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!pgHandle.IsDeviceConnected)
                {
                    ErrorHandle.LogError.logger.Info("ProGage is not Connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageEnable = false;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // Scanning toggles on the handle's is_scanning flag. Only the stop branch shows
                // the loading animation around the device call, and starting a scan shows none.
                if (!pgHandle.is_scanning)
                {
                    if (pgHandle.StartScan() == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        ProGageScanLabel = "Stop Scan";
                    }
                }
                else
                {
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);
                    MPError.ErrorCode ret = pgHandle.StopScan();
                    LoadingAnimationModel.Instance.HideAnimation();

                    // The label is set to "Start Scan" only when StopScan reports success.
                    // Otherwise the label still offers Stop.
                    if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        ProGageScanLabel = "Start Scan";
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
            MeasureProUtilities.InvokeUIAction(() =>
            {
                ProGageEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Function called to execute the ProGage Calibrate functionality based on the command executed from the ribbon or from Main Window Control Menu.
        /// </summary>
        public MPError.ErrorCode ProGageCalibrateCommandFunc()
        {
            try
            {
                ProGageHandle pgHandle = GetActiveProGage();
                if (pgHandle == null)
                {
                    ErrorHandle.LogError.logger.Info("ProGageHandle is null");
                    MeasureProCommandManager.CommandFinished("ProGage Calibrate", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!pgHandle.IsDeviceConnected)
                {
                    ErrorHandle.LogError.logger.Info("ProGage is not Connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // The button is cleared before Calibrate, and Calibrate is called synchronously,
                // so the button stays disabled until that call returns or throws.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageEnable = false;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                pgHandle.Calibrate();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
            // Re-enables the button after Calibrate returns or after a caught exception.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                ProGageEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);
            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Function called to execute the ProGage Configuration functionality based on the command executed from the ribbon or from Main Window Control Menu.
        /// </summary>
        public MPError.ErrorCode ProGageConfigurationCommandFunc()
        {
            try
            {
                ProGageHandle pgHandle = GetActiveProGage();
                if (pgHandle == null)
                {
                    ErrorHandle.LogError.logger.Info("ProGageHandle is null");
                    MeasureProCommandManager.CommandFinished("ProGage Calibrate", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!pgHandle.IsDeviceConnected)
                {
                    ErrorHandle.LogError.logger.Info("ProGage is not Connected.");
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // The button stays disabled until ShowConfiguration returns, and the code after
                // the catch then enables it again.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    ProGageEnable = false;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

				// Show Config GUI
                pgHandle.ShowConfiguration();
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
            MeasureProUtilities.InvokeUIAction(() =>
            {
                ProGageEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            return MPError.ErrorCode.MP_TASK_FAILED;
        }

        /// <summary>
        /// Function called to execute the I360Head connect related functionality based on the command executed from the ribbon or from Main Window Control Menu.
        /// </summary>
        public async Task<MPError.ErrorCode> I360HeadConnectCommandFunc(ConnectionType connectionType = ConnectionType.Toggle)
        {
            // ret stays failed when the toggle status is neither Connected nor NotConnected, for
            // example InstrumentStatus_ConnectionInProgress, because neither branch then calls the
            // device.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Toggle picks its direction from I360HeadInstrumentConnectionStatus, which only
                // changes after a successful connect or disconnect. Connect and Disconnect skip
                // that check and force the direction.
                if (connectionType == ConnectionType.Toggle)
                {
                    if (I360HeadInstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_Connected)
                    {
                        // Task.Run moves the blocking call, with its timed wait, off the caller's
                        // thread. ConfigureAwait(false) means the method does not resume on the
                        // captured context, which is safe here because nothing after the await
                        // touches the UI directly.
                        ret = await Task.Run(() => { return DisconnectI360Head(); }).ConfigureAwait(continueOnCapturedContext: false);
                    }
                    else if (I360HeadInstrumentConnectionStatus == InstrumentConnectionStatus.InstrumentStatus_NotConnected)
                    {
                        ret = await Task.Run(() => { return ConnectI360Head(); }).ConfigureAwait(continueOnCapturedContext: false);
                    }
                }
                else if (connectionType == ConnectionType.Connect)
                {
                    ret = await Task.Run(() => { return ConnectI360Head(); }).ConfigureAwait(continueOnCapturedContext: false);
                }
                else if (connectionType == ConnectionType.Disconnect)
                {
                    ret = await Task.Run(() => { return DisconnectI360Head(); }).ConfigureAwait(continueOnCapturedContext: false);
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
            return ret;
        }


        /// <summary>
        /// Function returns the instance of active I360HeadHandle if found.
        /// </summary>
        /// <returns>I360HeadHandle</returns>
        public I360Head GetActiveI360Head()
        {
            try
            {
                if (TreeModel != null)
                {
                    // The head is looked up as a supporting instrument, with an empty string as
                    // the second argument. The 'as' cast gives null if the instrument found is not
                    // an I360Head.
                    return TreeModel.GetInstrument(SupportingInstrumentType.I360Head, "") as I360Head;
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
            return null;
        }

        /// <summary>
        /// Function called to connect I360Head instrument device
        /// </summary>
        /// <returns>Error Code based on task status.</returns>
        public MPError.ErrorCode ConnectI360Head()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                I360Head i360Handle = GetActiveI360Head();
                // Unlike ConnectProGage, a missing head does not return early. ret becomes
                // MP_INSTRUMENT_NOT_FOUND, and the code after the catch still re-enables the
                // button, raises a false completion event, hides the animation and finishes the
                // command.
                if (i360Handle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        "i360 Head " + Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound,
                        Properties.Resources.PopUpMeasureProI360HeadHandle, System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConnectI360Head", true);
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("Valid I360 Head Instrument not found", API.Globals.StatusBarMessage.Failed, 10 * 1000, "ConnectI360Head");
                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    // Disabling the button and raising the in-progress event are two separate UI
                    // actions, and both come before the device call and the animation.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        I360HeadEnable = false;
                    }, true, System.Windows.Threading.DispatcherPriority.Normal);

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this, new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress, SupportingInstrumentType.I360Head));
                    }, true, System.Windows.Threading.DispatcherPriority.Normal);

                    LoadingAnimationModel.Instance.ShowAnimation(false, false);

                    // ConnectDevice runs on its own task so that the wait on the next line can be
                    // bounded by a timeout.
                    Task<MPError.ErrorCode> program = Task<MPError.ErrorCode>.Factory.StartNew(() =>
                    {
                        return i360Handle.ConnectDevice();
                    });

                    // A ConnectDevice that outlasts DeviceConnectionTimeout is treated as failed.
                    ret = program.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? program.Result : MPError.ErrorCode.MP_TASK_FAILED;

                    // If the wait times out, the task is not cancelled and can still finish later,
                    // but its result is never read. An exception thrown inside ConnectDevice comes
                    // out of Wait as an AggregateException and is logged by the catch below.
                    if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                    {
                        I360HeadConnectGUIUpdates();
                    }
                    else
                    {
                        // The message adds the enum name of ret, so after a timeout it shows
                        // MP_TASK_FAILED, and otherwise the code the device returned.
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        "I360 Head " + Properties.Resources.ConnectionFailedWithError + " " + MeasureProUtilities.ToEnumString(ret), Properties.Resources.PopUpMeasureProI360HeadHandle,
                          System.Windows.MessageBoxButton.OK, System.Windows.MessageBoxImage.Hand, false, "ConnectI360Head", true);
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar("I360 Head " + Properties.Resources.ConnectionFailedWithError + " " + MeasureProUtilities.ToEnumString(ret), API.Globals.StatusBarMessage.Failed, 10 * 1000, "ConnectI360Head");
                    }
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }

            // From here to the return, the code runs on every path, including not-found and caught
            // exceptions.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                I360HeadEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            MeasureProUtilities.InvokeUIAction(() =>
            {
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this, new SupportingInstrumentConnectionTaskUpdateArgs(ret == MPError.ErrorCode.MP_TASK_SUCCESS, SupportingInstrumentType.I360Head));
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            // The animation is hidden here even on the not-found path, where it was never shown.
            LoadingAnimationModel.Instance.HideAnimation();
            // The command is finished with the error code itself, so callers of the command
            // manager can tell a failure from a missing instrument.
            MeasureProCommandManager.CommandFinished("I360 Head Connect", ret);
            return ret;
        }

        /// <summary>
        /// Function called to disconnect I360Head instrument device
        /// </summary>
        /// <returns>Error Code based on task status.</returns>
        public MPError.ErrorCode DisconnectI360Head()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                I360Head i360Handle = GetActiveI360Head();
                // Unlike ConnectI360Head, a missing head returns at once, so no completion event
                // is raised and CommandFinished is not called.
                if (i360Handle == null)
                {
                    ErrorHandle.LogError.logger.Warn("I360 Head is not initialized.");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    I360HeadEnable = false;
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                LoadingAnimationModel.Instance.ShowAnimation(false, false);

                // As with connect, the device call runs on a separate task so the wait below can
                // time out instead of blocking indefinitely.
                Task<MPError.ErrorCode> program = Task<MPError.ErrorCode>.Factory.StartNew(() =>
                {

                    return i360Handle.DisconnectDevice();
                });

                // As in ConnectI360Head, a DisconnectDevice call that outlasts
                // DeviceConnectionTimeout is treated as failed.
                ret = program.Wait(API.Globals.Constants.DeviceConnectionTimeout) ? program.Result : MPError.ErrorCode.MP_TASK_FAILED;

                // Only a successful disconnect resets the ribbon and sets the status to
                // NotConnected, which is what turns the next Toggle into a connect.
                if (ret == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    I360HeadDisconnectGUIUpdates();
                }
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }

            MeasureProUtilities.InvokeUIAction(() =>
            {
                I360HeadEnable = true;
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            // The NotConnected event is raised whatever the result was, including a timeout or a
            // caught exception.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                SupportingInstrumentConnectionTaskUpdateEvent?.Invoke(this, new SupportingInstrumentConnectionTaskUpdateArgs(InstrumentConnectionStatus.InstrumentStatus_NotConnected, SupportingInstrumentType.I360Head));
            }, true, System.Windows.Threading.DispatcherPriority.Normal);

            // This hide matches the animation shown before the device task. It is skipped only by
            // the early not-found return, which returns before the animation is shown.
            LoadingAnimationModel.Instance.HideAnimation();
            MeasureProCommandManager.CommandFinished("I360 Head Disconnect", ret);
            return ret;
        }

        /// <summary>
        /// Function to update GUI after successful I360Head connect event
        /// </summary>
        public void I360HeadConnectGUIUpdates()
        {
            try
            {
                GetActiveI360Head();

                // The image, label and status colour change together in one UI action. The colour
                // is set as a named colour string, DarkGreen when connected and Red when
                // disconnected.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    I360HeadConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\I360HeadInstrument\\disconnect.png";
                    I360HeadConnectionLabel = Properties.Resources.Disconnect;
                    I360ConnectionStatusColor = "DarkGreen";
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // The status is set after the UI action. This field is what
                // I360HeadConnectCommandFunc reads to choose the Toggle direction, so the next
                // Toggle will disconnect.
                I360HeadInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_Connected;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
        }

        /// <summary>
        /// Function to update GUI after successful I360Head disconnect event
        /// </summary>
        public void I360HeadDisconnectGUIUpdates()
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    I360HeadConnectionImage = "..\\Images\\RibbonIcons\\OtherInstrumentsTab\\I360HeadInstrument\\connect.png";
                    I360HeadConnectionLabel = Properties.Resources.Connect;
                    I360ConnectionStatusColor = "Red";
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                // Setting NotConnected here makes the next Toggle in I360HeadConnectCommandFunc
                // call ConnectI360Head.
                I360HeadInstrumentConnectionStatus = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }
        }

        /// <summary>
        /// Opens the i360HeadSettings dialog for the active head through ShowDialog on the UI
        /// thread. It returns MP_INSTRUMENT_NOT_FOUND when no head is found, and MP_TASK_SUCCESS
        /// after the dialog call.
        /// </summary>
        public MPError.ErrorCode OpenI360HeadSettings()
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            try
            {
                I360Head i360Handle = GetActiveI360Head();
                if (i360Handle == null)
                {
                    ErrorHandle.LogError.logger.Warn("I360 Head is not initialized.");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // The dialog is built inside the UI action because it is a window and must be
                // created on the UI thread. It receives the handle found above.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    var settingsDialog = new i360HeadSettings(i360Handle);
                    settingsDialog.ShowDialog();
                }, true, System.Windows.Threading.DispatcherPriority.Normal);

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                ErrorHandle.LogError.logger.Error("Exception Message: "+ex.Message);
                ErrorHandle.LogError.logger.Error("Exception Stack Trace: "+ex.StackTrace);
            }

            return ret;
        }
    }
}
