/*
 * Laser tracker commands for the main window model, reached through this partial class of
 * MainWindowM. Each public method looks up a LaserTrackerHandle by name through GetLTInstrument
 * and, if none is found, shows a message box, posts a failure to the status bar and returns
 * MP_INSTRUMENT_NOT_FOUND. Most methods then check IsDeviceConnected, return
 * MP_INSTRUMENT_NOT_CONNECTED the same way, and otherwise hand the work to the handle or open a
 * window on the UI thread through InvokeUIAction. Exceptions are caught and logged, leaving the
 * result at MP_TASK_FAILED. Whether and how completion reaches
 * MeasureProCommandManager.CommandFinished differs from method to method.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Threading;
using API.Globals;
using MeasurePro;
using MeasurePro.CommandManager;
using MeasurePro.Dialogues;
using MeasurePro.Models;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using Microsoft.Win32;
using ScottPlot;
using Application = System.Windows.Application;
using FeatureNominalType = API.Globals.FeatureNominalType;
using ScottPlot.WPF;
using Path = System.Windows.Shapes.Path;
using System.IO.Ports;
using System.Collections;
using System.Windows.Media.Converters;
using ThreadState = System.Threading.ThreadState;
using Globals = API.Globals;

namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region LaserTracker Tasks

        /// <summary>
        /// Asks the tracker to run a virtual level and returns MP_TASK_STARTED rather than a
        /// success code, because it does not wait for any leveling result. On that started path it
        /// does not call CommandFinished; only the not-found and not-connected exits report a
        /// failed command before returning.
        /// </summary>
        public MPError.ErrorCode LaserTrackerVirtualLevel(string instrumentName = "LaserTracker", bool applyLevel = true)
        {
            // Stays MP_TASK_FAILED when an exception is thrown before the final assignment, so a
            // caught exception returns a failure code.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null handle means no tracker with this name is registered or active; every
                // later step depends on a non-null handle, so the null case must return first.
                LaserTrackerHandle laserTracker = GetLTInstrument(instrumentName);
                if (laserTracker == null)
                {
                    // The method name from reflection and the literal task name are both passed to
                    // the message box helper, along with the resource text that explains no
                    // tracker was added or active.
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerVirtualLevel");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // Reports the command as failed before returning, so the command manager is
                    // not left waiting for this command.
                    MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    // Found but disconnected is reported as its own error code, so a caller can
                    // tell a missing tracker from an unreachable one.
                    if (!laserTracker.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerVirtualLevel");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        // Unlike the not-found branch, the not-connected case is also written to
                        // the log at info level.
                        LogError.logger.Info($@"Tracker {Properties.Resources.NotConnected}");
                        MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        // applyLevel is passed straight to the tracker handle; the default of true
                        // is used when callers omit it.
                        laserTracker.VirtualLevel(applyLevel);
                        ret = MPError.ErrorCode.MP_TASK_STARTED;
                    }
                }
            }
            catch (Exception e)
            {
                // Only the message and stack trace are logged; the exception is swallowed and no
                // command-finished report is sent from this catch block.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Builds a plane from the tracker's virtual level, awaiting the handle, and adds it to the
        /// feature tree. This overload takes only the instrument name and calls
        /// CreatePlaneFromVirtualLevel with no argument.
        /// </summary>
        public async Task<MPError.ErrorCode> LaserTrackerVirtualLevelPlane(
            string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Same lookup as the other tasks: a null result means the named tracker is not
                // available, and the method exits before any await.
                LaserTrackerHandle laserTracker = GetLTInstrument(instrumentName);
                if (laserTracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerVirtualLevelPlane");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // The early exits here report under one command name, while the catch block
                    // reports under a shorter name.
                    MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level Plane", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    // The plane can only be built from a connected tracker, so disconnection exits
                    // before CreatePlaneFromVirtualLevel is awaited.
                    if (!laserTracker.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerVirtualLevelPlane");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                       LogError.logger.Info($@"Tracker {Properties.Resources.NotConnected}");
                        MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level Plane", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        // The await hands control back to the caller until the tracker returns the
                        // plane; the steps below run only after it completes.
                        Plane3d temp = await laserTracker.CreatePlaneFromVirtualLevel();
                        // Re-applies the plane's own center and normal together with fixed pairs
                        // of +10 and -10 values before the feature is stored.
                        temp.UpdateFeature(temp.Center, temp.Normal, 10, -10, 10, -10, 10, -10);
                        // Marks the feature as a plane of the measured nominal type, with an empty
                        // string as the first FeatureDetails argument.
                        temp.UpdateFeature(new FeatureDetails("", FeatureType.Plane, FeatureNominalType.Measured));
                        // The tree entry is named here at insertion, not through the
                        // FeatureDetails set on the line above.
                        TreeModel.InsertFeature(temp, "Virtual Level Plane LT");
                        // On success this overload returns MP_TASK_SUCCESS but makes no
                        // CommandFinished call, unlike the failure and exception paths.
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception e)
            {
                // Any fault in the awaited call, in UpdateFeature or in InsertFeature lands here
                // and is logged without being rethrown.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Only this catch path reports a failed command after the awaited work has begun.
                MeasureProCommandManager.CommandFinished("LT Virtual Level Plane", false);
            }
            return ret;
        }
        /// <summary>
        /// Same plane-building steps as the overload above, but passes applyLevel to
        /// CreatePlaneFromVirtualLevel and reports every outcome that reaches the end of the method
        /// through a single CommandFinished call with the error code.
        /// </summary>
        public async Task<MPError.ErrorCode> LaserTrackerVirtualLevelPlane(
            string instrumentName = "LaserTracker", bool applyLevel = true)
        {
            // Both success and a caught exception flow to the final CommandFinished, so this
            // initial value is the code reported when an exception occurs.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle laserTracker = GetLTInstrument(instrumentName);
                if (laserTracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerVirtualLevelPlane");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level Plane", false);
                    // Returning here skips the final CommandFinished, which avoids reporting this
                    // command twice after the failed report just sent.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    if (!laserTracker.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerVirtualLevelPlane");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        LogError.logger.Info($@"Tracker {Properties.Resources.NotConnected}");
                        MeasureProCommandManager.CommandFinished("Laser Tracker Virtual Level Plane", false);
                        // Also returns early, so only one CommandFinished report is made for the
                        // disconnected case.
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        // The applyLevel flag goes through to the tracker handle; with the default
                        // of true the behaviour depends on that handle's implementation.
                        Plane3d temp = await laserTracker.CreatePlaneFromVirtualLevel(applyLevel);
                        // Same fixed +10 and -10 pairs as the one-argument overload, applied with
                        // the plane's own center and normal.
                        temp.UpdateFeature(temp.Center, temp.Normal, 10, -10, 10, -10, 10, -10);
                        temp.UpdateFeature(new FeatureDetails("", FeatureType.Plane, FeatureNominalType.Measured));
                        // The feature is inserted under the same tree name as in the other
                        // overload.
                        TreeModel.InsertFeature(temp, "Virtual Level Plane LT");
                        // Setting success here lets the shared CommandFinished call below report
                        // success.
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                   
                }
            }
            catch (Exception e)
            {
                // After logging, control falls through to the CommandFinished call with ret still
                // MP_TASK_FAILED.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Reached from the success path and from the catch block; it reports the error code
            // rather than a boolean.
            MeasureProCommandManager.CommandFinished("LT Virtual Level Plane", ret);
            return ret;
        }

        /// <summary>
        /// Opens the tracker settings dialog for the named tracker. There is no IsDeviceConnected
        /// check, so the dialog can be opened while the tracker is disconnected.
        /// </summary>
        public MPError.ErrorCode OpenLaserTrackerSettings(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                // The not-found path returns without calling CommandFinished, unlike most other
                // tasks in this class.
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "OpenLaserTrackerSettings");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    //Show Dialogue
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The dialog gets the tracker handle and is owned by the main window
                        // instance, which keeps it tied to that window while it is shown modally.
                        var dialogue = new TrackerSettings(ltHandle) { Owner = MainWindow.Instance };
                        // ShowDialog blocks until the dialog is closed, and it runs inside the
                        // action passed to InvokeUIAction.
                        dialogue.ShowDialog();
                    }, true);
                    // Success is reported once InvokeUIAction returns.
                    MeasureProCommandManager.CommandFinished("LaserTrackerSettings", true);
                    ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // A failure raised while opening the dialog is reported to the command manager as
                // well as logged.
                MeasureProCommandManager.CommandFinished("LaserTrackerSettings", false);
            }
            return ret;
        }

        /// <summary>
        /// Starts the vision camera on the tracker. StartIxteVio is run through InvokeUIAction, and
        /// success is reported as soon as that call returns.
        /// </summary>
        public MPError.ErrorCode LaserTrackerStartIxteVio(string instrumentName = "LaserTracker")
        {
            // Returned unchanged only if an exception is thrown before the success assignment.
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerStartIxteVio");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // Failure is reported to the command manager before returning, so the command
                    // does not stay pending.
                    MeasureProCommandManager.CommandFinished("Laser Tracker Start IxteVio", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    if (!ltHandle.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerStartIxteVio");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        // The disconnected case is logged at info level in addition to the message
                        // box and status bar.
                        LogError.logger.Info($@"Tracker {Properties.Resources.NotConnected}");
                        MeasureProCommandManager.CommandFinished("Laser Tracker Start IxteVio", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ltHandle.StartIxteVio();
                        }, true);
                        // This completion report comes straight after the InvokeUIAction call, not
                        // after any later event from the tracker.
                        MeasureProCommandManager.CommandFinished("Laser Tracker Start IxteVio", true);
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception e)
            {
                // Logging and the failed CommandFinished report below are the only handling; the
                // exception is not rethrown.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                MeasureProCommandManager.CommandFinished("Laser Tracker Start IxteVio", false);
            }
            return ret;
        }

        /// <summary>
        /// Opens a non-modal information window for the named tracker. It returns error codes for
        /// the not-found and not-connected cases but makes no CommandFinished call on any path.
        /// </summary>
        public MPError.ErrorCode LaserTrackerDiagnostic(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerDiagnostic");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // Returns without calling CommandFinished; the user sees only the message box
                    // and status bar text.
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    if (!ltHandle.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerDiagnostic");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        // Logged at info level; like the not-found branch, no command-finished
                        // report follows.
                        LogError.logger.Info($@"Tracker {Properties.Resources.NotConnected}");
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // At most one information window is kept in the LaserTrackerInfoWindow
                            // property: an existing one is closed and cleared before a new one is
                            // made.
                            if (LaserTrackerInfoWindow != null)
                            {
                                LaserTrackerInfoWindow.Close();
                                LaserTrackerInfoWindow = null;
                            }
                            // The new window is bound to the same tracker handle the method
                            // checked above.
                            LaserTrackerInfoWindow = new Views.LaserTrackerTaskInformation(ltHandle);
                            // Show rather than ShowDialog, so the window stays open beside the
                            // main window and this method does not wait for it.
                            LaserTrackerInfoWindow.Show();
                        }, true);
                        // Success is set once the window has been requested, with no completion
                        // report to the command manager.
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // The status bar text on an exception is built from a literal prefix and the
                // NotConnected resource, whatever the exception was.
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                                        $@"LADAR {Properties.Resources.NotConnected}",
                                        Globals.StatusBarMessage.Failed);
            }

            // MP_TASK_FAILED here means an exception was caught; the early exits already returned
            // their own codes.
            return ret;
        }

        /// <summary>
        /// Opens the jog data window for the named tracker, built from the handle's
        /// LaserTrackerViewModel rather than from the handle itself.
        /// </summary>
        public MPError.ErrorCode LaserTrackerJog(string instrumentName = "LaserTracker")
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle ltHandle = GetLTInstrument(instrumentName);
                if (ltHandle == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                       $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerJog");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                       $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // The failure report uses a task name that is shared with the camera search
                    // method below.
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    if (!ltHandle.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerJog");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        // Unlike several other tasks, the disconnected case here is not written to
                        // the log.
                        MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            // Only one jog window is kept in LaserTrackerJogDataWindow: any
                            // previous instance is closed and cleared before the new one is
                            // created.
                            if (LaserTrackerJogDataWindow != null)
                            {
                                LaserTrackerJogDataWindow.Close();
                                LaserTrackerJogDataWindow = null;
                            }
                            // The window is given the tracker's view model, so both work from that
                            // same object.
                            LaserTrackerJogDataWindow = new Dialogues.LaserTrackerJogDataWindow(ltHandle.LaserTrackerViewModel);
                            // Shown without waiting, so the method returns while the jog window
                            // stays open.
                            LaserTrackerJogDataWindow.Show();
                        }, true);

                        // The success path makes no CommandFinished call, while both failure exits
                        // do.
                        ret = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
                // Posts the same status text as the diagnostic task's catch block.
                MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                                        $@"LADAR {Properties.Resources.NotConnected}",
                                        Globals.StatusBarMessage.Failed);
            }

            return ret;
        }

        /// <summary>
        /// Jogs the tracker by an azimuth and elevation offset and returns the code the handle
        /// gives back. With the defaults az = 0 and el = 0 the handle is asked to jog by zero in
        /// both axes.
        /// </summary>
        public MPError.ErrorCode LaserTrackerJogBy(string instrumentName = "LaserTracker", double az = 0, double el = 0)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle laserTracker = GetLTInstrument(instrumentName);
                if (laserTracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerJogBy");
                    // Uses ChangeBottomMessage for the status bar, where the other tasks call
                    // MeasureProUtilities.SendMessageToMainWindowBottomStatusBar.
                    ChangeBottomMessage($@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // Failure is reported to the command manager under the name passed here,
                    // before returning.
                    MeasureProCommandManager.CommandFinished("StartIScanSoftTriggerCommandFunc", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    if (!laserTracker.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerJogBy");
                        // The disconnected case updates the status bar and is not written to the
                        // log.
                        ChangeBottomMessage($@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        MeasureProCommandManager.CommandFinished("StartIScanSoftTriggerCommandFunc", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        // Both offsets are narrowed from double to float, keeping about seven
                        // significant digits; for example 0.1 becomes 0.100000001490116. The
                        // handle's error code becomes this method's result unchanged.
                        ret = laserTracker.LaserTrackerJog((float)az, (float)el);
                    }
                    
                }
            }
            catch (Exception e)
            {
                // The exception is only logged; ret stays MP_TASK_FAILED and no command-finished
                // report is sent on this path.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return ret;
        }

        /// <summary>
        /// Passes enableOrDisable to the tracker's single SMR camera search and returns the code
        /// the handle gives back. The flag defaults to true.
        /// </summary>
        public MPError.ErrorCode LaserTrackerSingleSMRCameraSearch(string instrumentName = "LaserTracker", bool enableOrDisable = true)
        {
            MPError.ErrorCode ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                LaserTrackerHandle laserTracker = GetLTInstrument(instrumentName);
                if (laserTracker == null)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                        $@"Tracker {Properties.Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                        MessageBoxImage.Hand, false, "LaserTrackerSingleSMRCameraSearch");
                    MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                        $@"Tracker {Properties.Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed);
                    // The failure report uses the same task name as the jog window task above.
                    MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                else
                {
                    if (!laserTracker.IsDeviceConnected)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name,
                            $@"{Properties.Resources.PopUpGenericPleaseConnect} Tracker", Properties.Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK,
                            MessageBoxImage.Hand, false, "LaserTrackerSingleSMRCameraSearch");
                        MeasureProUtilities.SendMessageToMainWindowBottomStatusBar(
                            $@"Tracker {Properties.Resources.NotConnected}", Globals.StatusBarMessage.Failed);
                        // Returning here skips the final CommandFinished call, so a disconnected
                        // tracker is reported once.
                        MeasureProCommandManager.CommandFinished("LaserTracker Home", false);
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                    else
                    {
                        // The handle's result replaces the initial MP_TASK_FAILED and is reported
                        // as-is by the call below.
                        ret = laserTracker.SingleSMRCameraSearch(enableOrDisable);
                    }
                }
            }
            catch (Exception e)
            {
                // After logging, control reaches the final CommandFinished with ret still
                // MP_TASK_FAILED.
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            // Reports both the success path and the exception path, passing enableOrDisable in an
            // object array next to the error code.
            MeasureProCommandManager.CommandFinished("LT Single SMR Camera Search", new object[] { enableOrDisable }, ret);
            return ret;
        }

        #endregion LaserTracker Tasks
    }
}
