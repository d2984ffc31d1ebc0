/*
 * Handles laser tracker connection and tracker commands for the main window model, plus two LADAR
 * debug commands. Each command looks up its instrument by display name through TreeModel, checks
 * that it exists and is connected, then calls the device. A failed check shows a message box and a
 * status bar message and returns an ErrorCode. LaserTrackerConnectionStatus holds each tracker's
 * state by name: the toggle path reads it, and connect and disconnect write it. Window changes go
 * through MeasureProUtilities.InvokeUIAction, because connect and disconnect run on thread-pool
 * threads started by Task.Run. Exceptions are caught and logged, and the result stays at
 * MP_TASK_FAILED.
 */
using api_csharp;
using api_csharp.lt;
using API;
using Globals = API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.Models.Instruments;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using Microsoft.Win32;
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Reflection;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Models
{
	public partial class MainWindowM : WithNotification
	{
		/// <summary>
		/// Turns off the LADAR hardware data log and sets the internal-debug dump toggle on the
		/// ribbon to its stopped state. Returns MP_INSTRUMENT_NOT_FOUND or
		/// MP_INSTRUMENT_NOT_CONNECTED after telling the user, MP_TASK_SUCCESS once both calls
		/// return, and MP_TASK_FAILED if either throws.
		/// </summary>
		public ErrorCode StopLDDebugDataDumpCommandFunc(string displayName = "LADAR")
		{
			// Holds failure until the try block reaches its end, so any exception makes the method
			// return MP_TASK_FAILED.
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				LADARHandle instrument = GetLADARInstrument(displayName);

				// A missing instrument is reported both as a blocking message box and as a 10000
				// status bar message before returning.
				if (instrument == null)
				{
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, ("LADAR " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound), Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "StopLDDebugDataDumpCommandFunc");
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("LADAR " + Resources.StatusBarGenericInstrumentNotFound), Globals.StatusBarMessage.Failed, 10000, "StopLDDebugDataDumpCommandFunc");
					return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
				}
				else
				{
					if (instrument.IsDeviceConnected == false)
					{
						MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, (Resources.PopUpGenericPleaseConnect + "LADAR"), Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "StopLDDebugDataDumpCommandFunc");
						MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("LADAR " + Resources.NotConnected), Globals.StatusBarMessage.Failed, 10000, "StopLDDebugDataDumpCommandFunc");
						return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
					}
					// Logging is switched off before the ribbon changes, so the toggle only shows
					// stopped when this device call did not throw.
					instrument.SetHardwareDataLog(false);
					// The final false is the toggle state handed to UpdateLDRibbonButtons for the
					// start/stop dump button in the internal-debug group.
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLDRibbonButtons(displayName, Globals.LDRibbonTabNames.RibbonToggleButtonInternalDebugStartStopDump, Globals.LDRibbonTabGroupNames.RibbonGroupInternalDebug, false); });
					ret = ErrorCode.MP_TASK_SUCCESS;
				}
			}
			catch (Exception ex)
			{
				// Exceptions are only logged; the user sees no message and ret keeps
				// MP_TASK_FAILED.
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return ret;
		}
		/// <summary>
		/// Uses the same found-and-connected guards as StopLDDebugDataDumpCommandFunc, then asks
		/// the LADAR for its rejection analysis dump, with no ribbon change.
		/// </summary>
		public ErrorCode DumpRejectionAnalysis(string displayName = "LADAR")
		{
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				LADARHandle instrument = GetLADARInstrument(displayName);

				if (instrument == null)
				{
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, ("LADAR " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound), Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "DumpRejectionAnalysis");
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("LADAR " + Resources.StatusBarGenericInstrumentNotFound), Globals.StatusBarMessage.Failed, 10000, "DumpRejectionAnalysis");
					return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
				}
				else
				{
					if (instrument.IsDeviceConnected == false)
					{
						MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, (Resources.PopUpGenericPleaseConnect + "LADAR"), Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "DumpRejectionAnalysis");
						MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("LADAR " + Resources.NotConnected), Globals.StatusBarMessage.Failed, 10000, "DumpRejectionAnalysis");
						return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
					}
					// Success is set as soon as this call returns without throwing; no result from
					// the device is inspected.
					instrument.DumpRejectionAnalysis();
					ret = ErrorCode.MP_TASK_SUCCESS;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return ret;
		}

		#region LaserTracker
		/// <summary>
		/// Finds the named instrument in TreeModel and casts it with as. It returns null when
		/// TreeModel is null, the name is unknown, the instrument is not a LaserTrackerHandle, or
		/// the lookup throws.
		/// </summary>
		public LaserTrackerHandle GetLTInstrument(string displayName)
		{
			try
			{
				if (TreeModel != null)
				{
					Instrument instrument = TreeModel.GetInstrument(displayName);
					if (instrument != null)
					{
						// as yields null instead of throwing when the instrument is another kind,
						// so callers see a wrong type as "not found".
						return instrument as LaserTrackerHandle;
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return null;
		}
		/// <summary>
		/// Picks the tracker a command should act on. A null or empty name returns the active laser
		/// tracker, and so does a name TreeModel reports as added. Only a name not reported as
		/// added falls through to GetLTInstrument. For example, GetTrackerDRO passes "" and so gets
		/// the active tracker.
		/// </summary>
		public LaserTrackerHandle GetActiveLaserTracker(string instrumentName = "LaserTracker")
		{
			try
			{
				// TreeModel is not null-checked here. A null TreeModel throws, and the catch turns
				// that into a null result.
				if (String.IsNullOrEmpty(instrumentName) ||
					TreeModel.IsThisInstrumentAdded(instrumentName))
				{
					return TreeModel.GetActiveInstrument(Globals.InstrumentType.LaserTracker) as LaserTrackerHandle;
				}
				return GetLTInstrument(instrumentName);
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return null;
		}

		/// <summary>
		/// Entry point for connect and disconnect commands. It runs the blocking
		/// LaserTrackerConnect or LaserTrackerDisconnect on a pool thread and awaits it.
		/// ConfigureAwait(false) lets the method finish off the caller's context, and nothing after
		/// the awaits touches the window.
		/// </summary>
		public async Task<ErrorCode> LaserTrackerConnectCommandFunc(string displayName = "LaserTracker", Globals.ConnectionType connectionType = Globals.ConnectionType.Toggle)
		{
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				if (connectionType == Globals.ConnectionType.Toggle)
				{

					// Toggle acts only on Connected or NotConnected. Any other status value calls
					// neither method and returns MP_TASK_FAILED.
					if (LaserTrackerConnectionStatus[displayName] == Globals.InstrumentConnectionStatus.InstrumentStatus_Connected)
					{
						ret = await Task.Run<ErrorCode>(() =>
						{
							return LaserTrackerDisconnect(displayName);
						}).ConfigureAwait(false);
					}
					else if (LaserTrackerConnectionStatus[displayName] == Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected)
					{
						ret = await Task.Run<ErrorCode>(() =>
						{
							return LaserTrackerConnect(displayName);
						}).ConfigureAwait(false);
					}
				}
				else if (connectionType == Globals.ConnectionType.Connect)
				{
					// Explicit Connect or Disconnect ignores the stored status.
					// LaserTrackerConnect still checks the device and returns
					// MP_INSTRUMENT_ALREADY_CONNECTED if it is connected.
					ret = await Task.Run<ErrorCode>(() =>
					{
						return LaserTrackerConnect(displayName);
					}).ConfigureAwait(false);
				}
				else if (connectionType == Globals.ConnectionType.Disconnect)
				{
					ret = await Task.Run<ErrorCode>(() =>
					{
						return LaserTrackerDisconnect(displayName);
					}).ConfigureAwait(false);
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return ret;
		}
		/// <summary>
		/// Connects a tracker. It finds the instrument and rejects an IP conflict among laser
		/// trackers. If the device is not yet connected, it announces "in progress", disables the
		/// ribbon tab, shows the loading animation and calls ConnectDevice. It then re-enables the
		/// tab, reports the outcome and hides the animation. Only on success does it record
		/// Connected and run LaserTrackerConnectGUIUpdates.
		/// </summary>
		public ErrorCode LaserTrackerConnect(string instrumentName = "LaserTracker")
		{
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				LaserTrackerHandle instrument = GetLTInstrument(instrumentName);

				if (instrument == null)
				{
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, ("Laser Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerConnect");
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("Laser Tracker " + Resources.StatusBarGenericInstrumentNotFound), Globals.StatusBarMessage.Failed, 10000, "LaserTrackerConnect");
					ret = ErrorCode.MP_INSTRUMENT_NOT_FOUND;
				}
				else
				{
					// The IP check runs before the connected check. Its early return skips
					// CommandFinished at the end, unlike the not-found and already-connected
					// cases.
					ErrorCode errorCode = TreeModel.CheckForIPConflict(Globals.InstrumentType.LaserTracker);
					if (errorCode != ErrorCode.MP_TASK_SUCCESS)
					{
						LogError.logger.Warn("Connection Cancelled: " + errorCode.ToEnumString());
						return errorCode;

					}

					//Check if it's already connected.
					if (instrument.IsDeviceConnected == false)
					{
						MeasureProUtilities.InvokeUIAction(() =>
						{
							// The tab is disabled during ConnectDevice, which blocks this thread.
							InstrumentConnectionTaskUpdateEvent?.Invoke(this, new Globals.InstrumentConnectionTaskUpdateArgs(Globals.InstrumentConnectionStatus.InstrumentStatus_ConnectionInProgress, Globals.InstrumentType.LaserTracker));
							MainWin.EnableDisableRibbonTab(instrumentName, false);
						});

						//perform connection function
						LoadingAnimationModel.Instance.ShowAnimation();
						ret = instrument.ConnectDevice();
						// The tab is re-enabled, the result reported and the animation hidden whatever
						// ConnectDevice returned, so a failed connect does not leave the ribbon locked.
						MeasureProUtilities.InvokeUIAction(() =>
						{
							MainWin.EnableDisableRibbonTab(instrumentName, true);
							// This overload of the args takes a bool success flag rather than a
							// status value, so listeners hear the outcome either way.
							InstrumentConnectionTaskUpdateEvent?.Invoke(this, new Globals.InstrumentConnectionTaskUpdateArgs(ret == ErrorCode.MP_TASK_SUCCESS, Globals.InstrumentType.LaserTracker));
						});
						LoadingAnimationModel.Instance.HideAnimation();
						// LaserTrackerConnectionStatus changes only on success. After a failed
						// connect the stored status is unchanged, so a later toggle tries to
						// connect again.
						if (ret == ErrorCode.MP_TASK_SUCCESS)
						{
							// Set the status flags
							LaserTrackerConnectionStatus[instrumentName] = Globals.InstrumentConnectionStatus.InstrumentStatus_Connected;

							//Perform GUI Updates
							LaserTrackerConnectGUIUpdates(instrumentName);
						}
						else
						{
							// The error text includes the ErrorCode name from ConnectDevice, so
							// the user sees which failure occurred.
							MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "Tracker" + Resources.ConnectionFailedWithError + ": " + ret.ToString(), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerConnect");
						}
					}
					else
					{
						LogError.logger.Info("Tracker is Already Connected.");
						// Already connected is returned as its own code, not as success.
						ret = ErrorCode.MP_INSTRUMENT_ALREADY_CONNECTED;
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				// If anything throws, the animation is hidden and the tab re-enabled so the window
				// is not left locked. ret stays MP_TASK_FAILED and CommandFinished still runs
				// below.
				LoadingAnimationModel.Instance.HideAnimation();
				MeasureProUtilities.InvokeUIAction(() => { MainWin.EnableDisableRibbonTab(instrumentName, true); });
			}
			// Reports every outcome that reaches here to the command manager, including not-found
			// and already-connected.
			MeasureProCommandManager.CommandFinished("Connect iLT", ret);
			return ret;
		}

		/// <summary>
		/// Disconnects a tracker. GUI reset, the NotConnected status and the NotConnected event
		/// happen whatever DisconnectDevice returns, so a failed disconnect still shows the tracker
		/// as disconnected. Only hiding the "iLT DRO" window depends on success.
		/// </summary>
		public ErrorCode LaserTrackerDisconnect(string instrumentName = "LaserTracker")
		{
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				LaserTrackerHandle instrument = GetLTInstrument(instrumentName);
				if (instrument == null)
				{
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, ("Laser Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerDisconnect");
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("Laser Tracker " + Resources.StatusBarGenericInstrumentNotFound), Globals.StatusBarMessage.Failed, 10000, "LaserTrackerDisconnect");
					// This return is inside the try block, so CommandFinished below is not called
					// for a missing instrument.
					return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
				}
				else
				{
					//Check if it's already connected.
					if (instrument.IsDeviceConnected == true)
					{
						//perform disconnection function
						LoadingAnimationModel.Instance.ShowAnimation();
						ret = instrument.DisconnectDevice();
						LoadingAnimationModel.Instance.HideAnimation();
						if (ret == ErrorCode.MP_TASK_SUCCESS)
						{
							// Hides the window with the fixed name "iLT DRO".
							// LaserTrackerDisconnectGUIUpdates separately hides the one named
							// after instrumentName.
							MeasureProUtilities.InvokeUIAction(() => { MainWin.ShowOrHideDROWindow("iLT DRO", false); });
						}
						//Perform GUI Updates
						LaserTrackerDisconnectGUIUpdates(instrumentName);

						// Set the status flag
						LaserTrackerConnectionStatus[instrumentName] = Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected;
						MeasureProUtilities.InvokeUIAction(() =>
						{
							InstrumentConnectionTaskUpdateEvent?.Invoke(this, new Globals.InstrumentConnectionTaskUpdateArgs(Globals.InstrumentConnectionStatus.InstrumentStatus_NotConnected, Globals.InstrumentType.LaserTracker));
						});
					}
					else
					{
						// The not-connected case logs, returns MP_INSTRUMENT_NOT_CONNECTED and
						// still reports through CommandFinished.
						LogError.logger.Info("Radian is not Connected.");
						ret = ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
					}
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				// Only the animation is undone on an exception; ribbon, status dictionary and
				// event are left as they were.
				LoadingAnimationModel.Instance.HideAnimation();
			}
			MeasureProCommandManager.CommandFinished("LT Disconnect", ret);
			return ret;
		}

		/// <summary>
		/// Updates the window after a connect. It refreshes the tracker in the visualization,
		/// colours the status label, updates the connect button and shows the "&lt;name&gt; DRO"
		/// window. It then sets ribbon groups from the accessory model: ProbeCarriageMini shows
		/// Probe, StatuScan or StatuScanInEx shows STS, iScan3D shows Probe and Iscan3D. Any other
		/// model collapses all three.
		/// </summary>
		public void LaserTrackerConnectGUIUpdates(string instrumentName)
		{
			try
			{
				// A null result here makes the accessory_model reads below throw. The catch then
				// logs it, after the earlier window updates have been queued.
				LaserTrackerHandle laserTracker = GetLTInstrument(instrumentName);
				TreeModel.UpdateInstrumentTrackerInVisualizationAfterConnect(laserTracker);
				MeasureProUtilities.InvokeUIAction(() => { MainWin.SetInstrumentConnectionStatusLabelColor(instrumentName, true); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.RibbonButtonConnect, Globals.LTRibbonTabGroupNames.RibbonGroupBasic, true); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.ShowOrHideDROWindow(instrumentName + " DRO", true); });

				if (laserTracker.LTDevice.accessory_model == AccessoryModel.ProbeCarriageMini)
				{
					// The show branches do not collapse the other groups; those keep their earlier
					// visibility, which is Collapsed after LaserTrackerDisconnectGUIUpdates.
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupProbe, System.Windows.Visibility.Visible); });
				}
				else if (laserTracker.LTDevice.accessory_model == AccessoryModel.StatuScan ||
					laserTracker.LTDevice.accessory_model == AccessoryModel.StatuScanInEx)
				{
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupSTS, System.Windows.Visibility.Visible); });
				}
				else if (laserTracker.LTDevice.accessory_model == AccessoryModel.iScan3D)
				{
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupProbe, System.Windows.Visibility.Visible); });
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupIscan3D, System.Windows.Visibility.Visible); });

				}
				else
				{
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupProbe, System.Windows.Visibility.Collapsed); });
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupIscan3D, System.Windows.Visibility.Collapsed); });
					MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupSTS, System.Windows.Visibility.Collapsed); });

				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Reverses the connect updates. It clears the status label and connect button, hides the
		/// "&lt;name&gt; DRO" window and collapses the Probe, Iscan3D and STS groups, so the next
		/// connect starts from all groups hidden.
		/// </summary>
		public void LaserTrackerDisconnectGUIUpdates(string instrumentName)
		{
			try
			{
				MeasureProUtilities.InvokeUIAction(() => { MainWin.SetInstrumentConnectionStatusLabelColor(instrumentName, false); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.RibbonButtonConnect, Globals.LTRibbonTabGroupNames.RibbonGroupBasic, false); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.ShowOrHideDROWindow(instrumentName + " DRO", false); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupProbe, System.Windows.Visibility.Collapsed); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupIscan3D, System.Windows.Visibility.Collapsed); });
				MeasureProUtilities.InvokeUIAction(() => { MainWin.UpdateLTRibbonButtons(instrumentName, Globals.LTRibbonTabNames.None, Globals.LTRibbonTabGroupNames.RibbonGroupSTS, System.Windows.Visibility.Collapsed); });
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
		}
		/// <summary>
		/// Returns the current DRO reading of the active tracker, because the default "" makes
		/// GetActiveLaserTracker choose the active one. It returns null when no tracker is found,
		/// the tracker is not connected, or the call throws.
		/// </summary>
		public Globals.TrackerDRO GetTrackerDRO(string instrumentName = "")
		{
			Globals.TrackerDRO trackerDRO = null;
			try
			{
				LaserTrackerHandle instrument = GetActiveLaserTracker(instrumentName);
				if (instrument != null && instrument.IsDeviceConnected == true)
				{
					trackerDRO = instrument.GetDRO();
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
			}
			return trackerDRO;
		}

		/// <summary>
		/// Homes the tracker. The not-found, not-connected and exception paths each call
		/// CommandFinished with false. The path that calls Home does not call it here and returns
		/// Home's own result.
		/// </summary>
		public ErrorCode LaserTrackerHomeFunc(string instrumentName = "LaserTracker")
		{
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				LaserTrackerHandle instrument = GetLTInstrument(instrumentName);

				if (instrument == null)
				{
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, ("Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerHomeFunc");
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("Tracker " + Resources.StatusBarGenericInstrumentNotFound), Globals.StatusBarMessage.Failed, 10000, "LaserTrackerHomeFunc");
					// These guard paths call CommandFinished with a bool rather than an ErrorCode,
					// unlike connect and disconnect.
					MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
					return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
				}
				else
				{
					//Check if it's already not connected.
					if (instrument.IsDeviceConnected == false)
					{
						MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, (Resources.PopUpGenericPleaseConnect + " Tracker"), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerHomeFunc");
						MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("Tracker " + Resources.NotConnected), Globals.StatusBarMessage.Failed, 10000, "LaserTrackerHomeFunc");
						MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
						return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
					}

					// ret takes whatever ErrorCode Home returns, so success or failure comes from
					// the device handle.
					ret = instrument.Home();
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
			}
			return ret;
		}

		/// <summary>
		/// Starts a virtual level on a connected tracker, with the same guards and
		/// CommandFinished(false) failure reporting as LaserTrackerHomeFunc.
		/// </summary>
		public ErrorCode LaserTrackerVirtualLevel(string instrumentName = "LaserTracker")
		{
			ErrorCode ret = ErrorCode.MP_TASK_FAILED;
			try
			{
				LaserTrackerHandle instrument = GetLTInstrument(instrumentName);

				if (instrument == null)
				{
					MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, ("Tracker " + Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerVirtualLevel");
					MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("Tracker " + Resources.StatusBarGenericInstrumentNotFound), Globals.StatusBarMessage.Failed, 10000, "LaserTrackerVirtualLevel");
					MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level", false);
					return ErrorCode.MP_INSTRUMENT_NOT_FOUND;
				}
				else
				{
					//Check if it's already not connected.
					if (instrument.IsDeviceConnected == false)
					{
						MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, (Resources.PopUpGenericPleaseConnect + " Tracker"), Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "LaserTrackerVirtualLevel");
						MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(("Tracker " + Resources.NotConnected), Globals.StatusBarMessage.Failed, 10000, "LaserTrackerVirtualLevel");
						MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level", false);
						return ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
					}
					// Any return value of VirtualLevel is not read; only an exception changes the
					// outcome.
					instrument.VirtualLevel();

					// MP_TASK_STARTED rather than success: this method only reports that the level
					// was begun and calls no CommandFinished on this path.
					ret = ErrorCode.MP_TASK_STARTED;
				}
			}
			catch (Exception ex)
			{
				LogError.logger.Error("Exception Message: " + ex.Message);
				LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
				MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level", false);
			}
			return ret;
		}
		#endregion LaserTracker

	}
}
