/*
 * Ribbon command handlers for the main window model: toggling Move CAD mode, opening annotation
 * templates, showing the geometry controls, rebuilding the auto-save timer, and adding measuring
 * and supporting instruments. Every method that returns an MPError code starts from
 * MP_TASK_FAILED, wraps its work in a try/catch that logs the message and stack trace, and returns
 * failure if anything throws. Window and ribbon changes go through
 * MeasureProUtilities.InvokeUIAction with a lambda. Each instrument-adding path first asks
 * TreeModel to create the instrument. Only after that does it add ribbon tabs, record a
 * not-connected entry in a connection-status map keyed by display name, and store the name under
 * the script variable "InstrumentName".
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Windows.Threading;
using API.Globals;
using MeasurePro.CommandManager;
using MeasurePro.DialoguesModels;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Hoops;
using static MeasurePro.Hoops.VisualizeUtilities;
using MeasurePro.Models.Instruments;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using MeasurePro.Views;
using MeasurePro.Wrappers;
using Microsoft.Win32;

namespace MeasurePro.Models
{
    /// <summary>
    /// The MainModel class contains all of the required logic and data for performing
    /// MainView's actions based on the MPM.
    /// </summary>
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Invokes Move CAD Mode based on Flyout Ribbon xml command.
        /// </summary>
        /// <returns>MPError result.</returns>
        private MPError.ErrorCode MoveCADEnableCommandFunc(bool enableDisable , bool callFromRibbon = true)
        {
            // Starts as failed so that an exception before the final assignment is reported as
            // MP_TASK_FAILED.
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // When the call does not come from the ribbon, enableDisable is ignored. The
                    // current MoveCADModeOn value is flipped and mirrored onto the ribbon toggle
                    // button, so two such calls restore the starting state.
                    if (!callFromRibbon)
                    {
                        // The chained assignment first negates MoveCADModeOn and then writes the
                        // same new value to IsChecked, which keeps the button and the flag in
                        // step.
                        MainWin.RibbonButtonMoveCAD.IsChecked = MoveCADModeOn = !MoveCADModeOn;
                        return;
                    }

                    if (enableDisable)
                    {
                        // Outside API internal mode, Move CAD needs something to move. With zero
                        // CAD models and zero instruments in the tree, the user is told to load
                        // CAD, and both the button and the flag are reset to off.
                        if (!MainWindow.APIInternalMode && TreeModel.GetAllCADName().Count < 1 && TreeModel.GetAllInstrumentNames().Count < 1)
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseLoadCADToProceed, Properties.Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                            MainWin.RibbonButtonMoveCAD.IsChecked = false;
                            MoveCADModeOn = false;
                            return;
                        }

                        // Move CAD can only start from MPOperationMode.None. If another mode is
                        // active, the request is refused with a message and the flag is cleared,
                        // but the current operation mode is left as it is.
                        if (TreeModel.MPCurrentOperationMode == API.Globals.MPOperationMode.None)
                        {
                            TreeModel.MPCurrentOperationMode = API.Globals.MPOperationMode.Movecad;
                            VizOverlayContentVis = Visibility.Visible;
                            // The overlay text is two resource strings joined by a newline, shown
                            // while the mode is active; the exit-mode control becomes visible with
                            // it.
                            VizStepsContent = Properties.Resources.VizMessMoveCADText1 + "\n" + Properties.Resources.VizMessMoveCADText2;
                            ExitCurrentModeVisibility = Visibility.Visible;
                            MoveCADModeOn = true;
                        }
                        else
                        {
                            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                            MoveCADModeOn = false;
                            return;
                        }
                    }
                    else
                    {
                        // Disabling only acts when Move CAD is actually the active mode. A disable
                        // request during another mode does nothing, so it cannot reset a mode it
                        // does not own.
                        if (TreeModel.MPCurrentOperationMode == API.Globals.MPOperationMode.Movecad)
                        {
                           TreeModel. MPCurrentOperationMode = API.Globals.MPOperationMode.None;
                            VizStepsContent = string.Empty;
                            ExitCurrentModeVisibility = Visibility.Collapsed;
                            VizOverlayContentVis = Visibility.Collapsed;
                            // Removes the transform handles from the tool grid so that no CAD
                            // manipulators stay on screen after the mode ends.
                            ToolGrid.TransformItemsOperator.DismissHandles(true);
                            MoveCADModeOn = false;
                        }
                    }
                }, true, DispatcherPriority.Normal);

                // Success means only that the UI action ran without an exception. A request
                // refused by one of the message boxes above still returns MP_TASK_SUCCESS.
                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// Invokes the Edit Annotation Template xml command based on command from flyout ribbon.
        /// </summary>
        /// <returns>MPError result.</returns>
        private MPError.ErrorCode EditAnnotationTemplatesCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Opening the template tab is delegated entirely to the annotation properties
                    // view model held by the tree model.
                    TreeModel.AnnotationPropertiesViewModel.OpenAnnotationTemplateTab();
                }, true, DispatcherPriority.Normal);

                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// Invokes the Geometry Controls xml command.
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode ShowHideGeometryControlsCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Shows or hides the geometry controls tab according to the current
                    // GeometryControlsVisible value. The method does not change that flag; it only
                    // applies it.
                    MainWin.DisplayGeometryControlsTab(GeometryControlsVisible);
                }, true, DispatcherPriority.Normal);

                //FYI asynch. limitation - this could afect display updates later
                if (GeometryControlsVisible)
                {
                    // When the controls are shown, the currently selected items are pushed into
                    // them so the tab does not open empty.
                    TreeViewModel.DisplaySelectedInGeometryControls();  //show active/selected
                }

                // The previous scale is kept so that TreeModel.ScaleAllAnnotations can be given
                // the old value when rescaling existing annotations.
                float temp = AnnotationFormat.currentScale;
                // Worked example: with sizeScale 1.0 and GeometryControlsScale 0.5, showing the
                // controls sets currentScale to 0.5, and hiding them sets it back to 1.0 × 1 =
                // 1.0.
                AnnotationFormat.currentScale = AnnotationFormat.sizeScale * (GeometryControlsVisible ? GeometryControlsScale : 1);
                TreeModel.ScaleAllAnnotations(temp);

                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// Forwards the named features to the geometry controls and returns the tree model's
        /// result. While the controls are hidden, nothing is displayed and the call still reports
        /// success.
        /// </summary>
        private MPError.ErrorCode DisplayFeaturesGeometryControlsCommandFunc(List<string> featureNames)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (GeometryControlsVisible)
                {
                    ret_val = TreeModel.DisplayFeaturesInGeometryControl(featureNames);
                }
                else
                {
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// Same pattern as the feature variant, but for relationships: TreeModel's result is passed
        /// through when the controls are visible, and hidden controls give an immediate success.
        /// </summary>
        private MPError.ErrorCode DisplayRelationshipsGeometryControlsCommandFunc(List<string> names)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (GeometryControlsVisible)
                {
                    ret_val = TreeModel.DisplayRelationshipsInGeometryControl(names);
                }
                else
                {
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// This function sets and modifies the auto save frequency in the timer object.
        /// </summary>
        public void SetAutoSaveFrequencyTimer()
        {
            try
            {
                // An existing timer is stopped and disposed only while it is enabled, before a new
                // one replaces the SaveTimer reference below.
                if (SaveTimer != null && SaveTimer.Enabled)
                {
                    SaveTimer.Stop();
                    SaveTimer.Dispose();
                }

                // When auto-save is turned off in settings, no new timer is created, so a timer
                // stopped above stays stopped.
                if (MeasureProSetting.MPSettings.AutoSaveEnable)
                {
                    // System.Timers.Timer takes its interval in milliseconds; the AutoSaveFreq
                    // setting is cast to int and used directly as that interval.
                    SaveTimer = new System.Timers.Timer((int)MeasureProSetting.MPSettings.AutoSaveFreq);
                    // TreeModel.SaveElapsed does the actual saving. System.Timers.Timer raises
                    // Elapsed on a thread-pool thread, not the UI thread.
                    SaveTimer.Elapsed += TreeModel.SaveElapsed;
                    // AutoReset makes the save repeat every interval rather than once; setting
                    // Enabled starts the countdown.
                    SaveTimer.AutoReset = true;
                    SaveTimer.Enabled = true;
                }

            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// Invokes the Open Temp directory and opens the AutoSavedTemp folder containing saved auto mpr's
        /// </summary>
        public void OpenTempAutoSaveDirectoryCommandFunc()
        {
            try
            {
                // Locating and opening the auto-save folder is left entirely to the tree model;
                // this wrapper only adds exception logging.
                TreeModel.OpenAutoSavedDirectoyTempDirectoryInExplorer();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// This function invokes reset of loading animation pop-up visibility set internally to false.
        /// </summary>
        public void ResetLoadingPopUPCommandFunc()
        {
            try
            {
                // Delegates to the loading-animation singleton, so the reset affects the one
                // shared pop-up instance.
                LoadingAnimationModel.Instance.ResetHideAnimation();
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
        }

        /// <summary>
        /// This method is used for invoking appropriate instrument adding
        /// method.
        /// </summary>
        public void AddInstrumentCommandFunc()
        {
        }

        /// <summary>
        /// This method is used for invoking appropriate instrument adding
        /// method.
        /// </summary>
        public MPError.ErrorCode AddInstruments(InstrumentType type)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The Home ribbon tab is disabled for the duration of the add, so its commands
                    // cannot be triggered while an instrument is being created.
                    MainWin.EnableDisableRibbonTab("HomeTab", false);
                }, true, DispatcherPriority.Normal);


                // Chooses the type-specific add method. Each one creates the instrument, builds
                // its UI, and reports its own result.
                switch (type)
                {
                    case InstrumentType.LADAR:
                        ret_val = AddLADARInstrumentCommandFunc();
                        break;
                    // Radian has no add method of its own and is added through the laser tracker
                    // path.
                    case InstrumentType.Radian:
                    case InstrumentType.LaserTracker:
                        ret_val = AddLaserTrackerInstrumentCommandFunc();
                        break;
                    case InstrumentType.RapidScan:
                        ret_val = AddRapidScanInstrumentCommandFunc();
                        break;
                    case InstrumentType.ComboLTLD:
                        ret_val = AddComboInstrustmentsCommandFunc();
                        break;
                    case InstrumentType.ProGage:
                        ret_val = AddProGageInstrumentCommandFunc();
                        break;
                    case InstrumentType.IScan:
                        ret_val = AddIScanInstrumentCommandFunc();
                        break;
                    // Robot, ILT and I360Head are not handled here, so ret_val stays
                    // MP_TASK_FAILED. Robot and I360Head are added through
                    // AddSupportingInstruments instead.
                    case InstrumentType.Robot:
                    case InstrumentType.ILT:
                    case InstrumentType.I360Head:
                        break;
                    default:
                        break;
                }

                // Only successful adds are recorded in the settings list. This list is appended to
                // without first checking whether the type is already present.
                if (ret_val == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    MPSettings.InstrumentsAdded.Add(type);
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            // Placed after the try/catch so the Home tab is re-enabled on success, on failure, and
            // after an exception.
            MeasureProUtilities.InvokeUIAction(() =>
            {
                MainWin.EnableDisableRibbonTab("HomeTab", true);
            }, true, DispatcherPriority.Normal);

            return ret_val;
        }

        /// <summary>
        /// This method is used for invoking appropriate instrument adding
        /// method.
        /// </summary>
        public MPError.ErrorCode AddSupportingInstruments(SupportingInstrumentType type)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Mirrors AddInstruments for supporting equipment, but does not disable the Home
                // tab around the add.
                switch (type)
                {
                    case SupportingInstrumentType.Robot:
                        ret_val = AddRobotInstrumentCommandFunc();
                        break;
                    case SupportingInstrumentType.PLC:
                        ret_val = AddPLCInstrumentCommandFunc();
                        break;
                    case SupportingInstrumentType.SPC:
                        ret_val = AddSPCInstrumentCommandFunc();
                        break;
                    case SupportingInstrumentType.LinearRail:
                        ret_val = AddLinearRailInstrumentCommandFunc();
                        break;
                    case SupportingInstrumentType.I360Head:
                        ret_val = AddI360HeadInstrumentCommandFunc();
                        break;
                    default:
                        break;
                }

                // The type is recorded at most once, so adding a second PLC still leaves a single
                // PLC entry in SupportingInstrumentsAdded.
                if (ret_val == MPError.ErrorCode.MP_TASK_SUCCESS && 
                    !MPSettings.SupportingInstrumentsAdded.Contains(type))
                {
                    MPSettings.SupportingInstrumentsAdded.Add(type);
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// This method is used for Adding LADAR Instrument in application.
        /// </summary>
        /// <returns>MPError return code.</returns>
        public MPError.ErrorCode AddLADARInstrumentCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // The tree model decides whether a LADAR may be created. A null result means no
                // instrument was added.
                Instrument ret_instrument = TreeModel.AddInstrument(InstrumentType.LADAR);

                // A null result while a combo instrument exists gives the distinct
                // MP_INSTRUMENT_COMBO_ALREADY_ADDED code. A null result with no combo falls
                // through and stays MP_TASK_FAILED.
                if (ret_instrument == null && 
                    TreeModel.GetNumberOfInstrumentsOfType(InstrumentType.ComboLTLD) > 0)
                {
                    LogError.logger.Warn("Combo is Already Added");
                    ret_val = MPError.ErrorCode.MP_INSTRUMENT_COMBO_ALREADY_ADDED;
                }
                else
                {
                    if (ret_instrument != null)
                    {
                        // Adds a per-instrument ribbon tab named after the new instrument's
                        // display name.
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWin.AddLADARRibbonTab(ret_instrument.DisplayName);
                        }, false, DispatcherPriority.Normal);

                        // Every new LADAR starts in the not-connected state in the status map,
                        // keyed by the same display name as its ribbon tab.
                        LADARConnectionStatus.Add(ret_instrument.DisplayName, InstrumentConnectionStatus.InstrumentStatus_NotConnected);

                        ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }

                    if (ret_instrument != null)
                    {
                        // Exposes the new instrument's name to scripts under "InstrumentName",
                        // overwriting any name stored by an earlier add.
                        ScriptHandle.StoreVariable("InstrumentName", ret_instrument.DisplayName);
                    }
                }
                // In API internal or engineering production mode, the offline simulation control
                // is made visible whether or not the add succeeded.
                if (MainWindow.APIInternalMode || MainWindow.APIEngineeringProductionMode)
                {
                    OfflineSimulationVisibility = Visibility.Visible;
                    LogError.logger.Warn("OfflineSimulationVisibility visible");
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            // Reports completion to the command manager with the final code, on success, on
            // failure, or after an exception.
            MeasureProCommandManager.CommandFinished("Add LADAR", ret_val);
            return ret_val;
        }

        /// <summary>
        /// Add LADAR Instrument on Project Open.
        /// </summary>
        /// <param name="instrument">Added Instrument.</param>
        /// <returns>MPError.ErrorCode</returns>
        public MPError.ErrorCode AddLADARInstrumentFromProject(Instrument instrument)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // A null instrument skips all UI work, yet the method still reaches the success
                // assignment below.
                if (instrument != null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.AddLADARRibbonTab(instrument.DisplayName);
                        // The cast assumes the project instrument is a LADARHandle. Its tracker
                        // DRO view model is hosted in a 350 by 400 window titled with the display
                        // name plus " DRO".
                        MainWin.AddDROWindow(((LADARHandle)instrument).LADARViewModel.TrackerDRO, instrument.DisplayName + " DRO", 350, 400);
                    }, false, DispatcherPriority.Normal);

                    // Unlike the ribbon path, an existing entry is tolerated: reopening a project
                    // with the same name resets that entry to not connected instead of adding a
                    // duplicate.
                    if (!LADARConnectionStatus.ContainsKey(instrument.DisplayName))
                    {
                        LADARConnectionStatus.Add(instrument.DisplayName, InstrumentConnectionStatus.InstrumentStatus_NotConnected);
                    }
                    else
                    {
                        LADARConnectionStatus[instrument.DisplayName] = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                    }

                    ScriptHandle.StoreVariable("InstrumentName", instrument.DisplayName);
                }

                // Same simulation-visibility rule as the ribbon path, applied on project load.
                if (MainWindow.APIInternalMode || MainWindow.APIEngineeringProductionMode)
                {
                    OfflineSimulationVisibility = Visibility.Visible;
                    LogError.logger.Warn("OfflineSimulationVisibility visible");
                }

                // Reached whenever nothing above threw, including the null-instrument case.
                ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// This method is used for Adding LaserTracker Instrument in application.
        /// </summary>
        /// <returns>MPError return code.</returns>
        public MPError.ErrorCode AddLaserTrackerInstrumentCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Radian requests also arrive here through AddInstruments, but the tree model is
                // always asked for a LaserTracker.
                Instrument ret_instrument = TreeModel.AddInstrument(InstrumentType.LaserTracker);

                if (ret_instrument != null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.AddLaserTrackerRibbonTab(ret_instrument.DisplayName);
                    }, false, DispatcherPriority.Normal);

                    // The new tracker's display name becomes its key in the laser tracker status
                    // map, starting as not connected.
                    LaserTrackerConnectionStatus.Add(ret_instrument.DisplayName, InstrumentConnectionStatus.InstrumentStatus_NotConnected);

                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;

                    if (ret_instrument != null)
                    {
                        ScriptHandle.StoreVariable("InstrumentName", ret_instrument.DisplayName);
                    }

                    // Outside API internal mode, the probe, iScan 3D and STS groups on the new
                    // tracker's ribbon tab start collapsed.
                    if (!MainWindow.APIInternalMode)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWin.UpdateLTRibbonButtons(ret_instrument.DisplayName, API.Globals.LTRibbonTabNames.None,
                                                          API.Globals.LTRibbonTabGroupNames.RibbonGroupProbe, Visibility.Collapsed);
                            MainWin.UpdateLTRibbonButtons(ret_instrument.DisplayName, API.Globals.LTRibbonTabNames.None,
                                                          API.Globals.LTRibbonTabGroupNames.RibbonGroupIscan3D, Visibility.Collapsed);
                            MainWin.UpdateLTRibbonButtons(ret_instrument.DisplayName, API.Globals.LTRibbonTabNames.None,
                                                          API.Globals.LTRibbonTabGroupNames.RibbonGroupSTS, Visibility.Collapsed);

                        }, true, DispatcherPriority.Normal);
                    }
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            // The completion notice is sent even when the tree model refuses to create the
            // tracker, with ret_val still failed.
            MeasureProCommandManager.CommandFinished("Add iLT", ret_val);
            return ret_val;
        }

        /// <summary>
        /// Add LaserTracker Instrument on Project Open.
        /// </summary>
        /// <param name="instrument">Added Instrument.</param>
        /// <returns>MPError.ErrorCode</returns>
        public MPError.ErrorCode AddLaserTrackerInstrumentFromProject(Instrument instrument)
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (instrument != null)
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.AddLaserTrackerRibbonTab(instrument.DisplayName);
                        // The instrument is cast to LaserTrackerHandle to reach its DRO view
                        // model, which is shown in a 350 by 400 window.
                        MainWin.AddDROWindow(((LaserTrackerHandle)instrument).LaserTrackerViewModel.TrackerDRO, instrument.DisplayName + " DRO", 350, 400);
                    }, false, DispatcherPriority.Normal);

                    // If the name is already present, it is reset to not connected rather than
                    // added again, so reloading a project does not collide with an existing entry.
                    if (!LaserTrackerConnectionStatus.ContainsKey(instrument.DisplayName))
                    {
                        LaserTrackerConnectionStatus.Add(instrument.DisplayName, InstrumentConnectionStatus.InstrumentStatus_NotConnected);
                    }
                    else
                    {
                        LaserTrackerConnectionStatus[instrument.DisplayName] = InstrumentConnectionStatus.InstrumentStatus_NotConnected;
                    }

                    if (instrument != null)
                    {
                        ScriptHandle.StoreVariable("InstrumentName", instrument.DisplayName);
                    }

                    // On project load the three optional groups are collapsed regardless of API
                    // internal mode, unlike AddLaserTrackerInstrumentCommandFunc.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.UpdateLTRibbonButtons(instrument.DisplayName, API.Globals.LTRibbonTabNames.None,
                                                              API.Globals.LTRibbonTabGroupNames.RibbonGroupProbe, Visibility.Collapsed);
                        MainWin.UpdateLTRibbonButtons(instrument.DisplayName, API.Globals.LTRibbonTabNames.None,
                                                      API.Globals.LTRibbonTabGroupNames.RibbonGroupIscan3D, Visibility.Collapsed);
                        MainWin.UpdateLTRibbonButtons(instrument.DisplayName, API.Globals.LTRibbonTabNames.None,
                                                      API.Globals.LTRibbonTabGroupNames.RibbonGroupSTS, Visibility.Collapsed);
                    }, true, DispatcherPriority.Normal);

                    // Success here requires a non-null instrument; a null argument leaves
                    // MP_TASK_FAILED.
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            return ret_val;
        }

        /// <summary>
        /// Adding Rapid Sacn from the FlyOut Ribbonss
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode AddRapidScanInstrumentCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {

                // The tree model may return null, for example when it does not create a further
                // RapidScan.
                Instrument ret_instrument = TreeModel.AddInstrument(InstrumentType.RapidScan);

                // Success is also reported when AddInstrument returns null but a RapidScan is
                // already in the tree. In that case the existing control is kept.
                if (ret_instrument != null || TreeModel.GetNumberOfInstrumentsOfType(InstrumentType.RapidScan) > 0)
                {
                    if (ret_instrument != null)
                    {
                        // Only a newly created instrument replaces RapidScanControl. The cast
                        // yields null if the instrument is not a RapidScanM.
                        RapidScanControl = ret_instrument as RapidScanM;
                    }
                    // The RapidScan GUI is refreshed in both branches, so an existing scanner's
                    // controls are shown again even when no new one was created.
                    UpdateRapidScanInstrumentGUI(true);
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                if (ret_instrument != null)
                {
                    ScriptHandle.StoreVariable("InstrumentName", ret_instrument.DisplayName);
                }


            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }


            // Reports the outcome to the command manager in every case, including after an
            // exception.
            MeasureProCommandManager.CommandFinished("Add RapidScan", ret_val);
            return ret_val;


        }

        /// <summary>
        /// Adding Robot instrument from the FlyOut Ribbons
        /// </summary>
        /// <returns>Error Code</returns>
        public MPError.ErrorCode AddRobotInstrumentCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // Robots are created through the supporting-instrument overload of AddInstrument.
                Instrument ret_instrument = TreeModel.AddInstrument(SupportingInstrumentType.Robot);

                // The UI is set up only for the first robot. After a first add the count is 1,
                // which is below 2, so it succeeds. A second non-null add makes the count 2, so
                // ret_val stays failed and the UI is left alone.
                if (ret_instrument != null && TreeModel.GetNumberOfInstrumentsOfType(SupportingInstrumentType.Robot) < 2)
                {
                    //Changing the Robot menu visibility to Visible in order to show the Robot Menu item.
                    //Changing selected tab index to robot tab, so as to automatically show robot tab.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        RobotMenuVisibility = Visibility.Visible;
                        MainWin.AddOrHideRobotGrid(true);
                        RobotEnable = true;
                        MainWin.InstrumentRobotTab.IsSelected = true;
                        // A new robot's indicator colour starts as the name of the Red member of
                        // RobotColors.
                        RobotColor = API.Globals.RobotColors.Red.ToString();
                    }, false, DispatcherPriority.Normal);

                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                    // The robot's name is exposed to scripts only on the success path, after the
                    // UI action has been dispatched.
                    ScriptHandle.StoreVariable("InstrumentName", ret_instrument.DisplayName);
                }

             
            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }

            // The command manager is told of the outcome even when the robot add was refused or
            // threw.
            MeasureProCommandManager.CommandFinished("Add Robot", ret_val);
            return ret_val;
        }

        /// <summary>
        /// Adding Combo Instrustment From the FlyOut Ribbons
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode AddComboInstrustmentsCommandFunc()
        {
            MPError.ErrorCode ret_val = MPError.ErrorCode.MP_TASK_FAILED;

            try
            {
                // A combo is created as one tree instrument that bundles a laser tracker and a
                // LADAR. The result is expected to be an InstrumentWrapper.
                Instrument ret_tracker_instrument = TreeModel.AddInstrument(InstrumentType.ComboLTLD);
                if (ret_tracker_instrument != null)
                {
                    var combo = ret_tracker_instrument as InstrumentWrapper;
                    var combolist = combo.Instrument.Keys;

                    // Each member type gets its own ribbon tab and status entry, named after that
                    // member rather than the combo. Because each foreach iteration has its own
                    // loop variable, every queued lambda keeps its own pair.
                    foreach (KeyValuePair<InstrumentType, string> InstTypeNamePair in combo.InstrumentTypesAndNamesInCombo)
                    {
                        switch (InstTypeNamePair.Key)
                        {
                            case InstrumentType.LADAR:
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    MainWin.AddLADARRibbonTab(InstTypeNamePair.Value);
                                    // For a LADAR inside a combo, the i360 calibration button in
                                    // the calibration group is made visible. The standalone LADAR
                                    // path does not do this.
                                    MainWin.UpdateLDRibbonButtons(InstTypeNamePair.Value, API.Globals.LDRibbonTabNames.RibbonButtoni360Cali,
                                                                  API.Globals.LDRibbonTabGroupNames.RibbonGroupCalibration, Visibility.Visible);
                                }, false, DispatcherPriority.Normal);

                                // The member LADAR is keyed by its own name in the LADAR status
                                // map, starting as not connected.
                                LADARConnectionStatus.Add(InstTypeNamePair.Value, InstrumentConnectionStatus.InstrumentStatus_NotConnected);
                                break;
                            case InstrumentType.LaserTracker:
                                MeasureProUtilities.InvokeUIAction(() =>
                                {
                                    MainWin.AddLaserTrackerRibbonTab(InstTypeNamePair.Value);
                                }, false, DispatcherPriority.Normal);

                                LaserTrackerConnectionStatus.Add(InstTypeNamePair.Value, InstrumentConnectionStatus.InstrumentStatus_NotConnected);
                                // As in the standalone tracker path, the three optional tracker
                                // groups are collapsed only when not in API internal mode.
                                if (!MainWindow.APIInternalMode)
                                {
                                    MeasureProUtilities.InvokeUIAction(() =>
                                    {
                                        MainWin.UpdateLTRibbonButtons(InstTypeNamePair.Value, API.Globals.LTRibbonTabNames.None,
                                                                      API.Globals.LTRibbonTabGroupNames.RibbonGroupProbe, Visibility.Collapsed);
                                        MainWin.UpdateLTRibbonButtons(InstTypeNamePair.Value, API.Globals.LTRibbonTabNames.None,
                                                                      API.Globals.LTRibbonTabGroupNames.RibbonGroupIscan3D, Visibility.Collapsed);
                                        MainWin.UpdateLTRibbonButtons(InstTypeNamePair.Value, API.Globals.LTRibbonTabNames.None,
                                                                      API.Globals.LTRibbonTabGroupNames.RibbonGroupSTS, Visibility.Collapsed);
                                    }, true, DispatcherPriority.Normal);
                                }
                                break;
                            default:
                                break;
                        }

                    }

                    // A stitching status label is added under the combo's own display name; false
                    // is passed for its initial colour state.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.AddComboStitchingStatusLabel(ret_tracker_instrument.DisplayName);
                        MainWin.SetComboStitchingStatusLabelColor(ret_tracker_instrument.DisplayName, false);
                    }, false, DispatcherPriority.Normal);


                    // Success is set only after every member has been processed. A member type
                    // other than LADAR or LaserTracker is skipped without error.
                    ret_val = MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                if (ret_tracker_instrument != null)
                {
                    // The script variable holds the combo's name, not the name of either member.
                    ScriptHandle.StoreVariable("InstrumentName", ret_tracker_instrument.DisplayName);
                }

            }
            catch (Exception exc)
            {
                LogError.logger.Error("Exception Message: " + exc.Message);
                LogError.logger.Error("Exception Stack Trace: " + exc.StackTrace);
            }
            // Reports the combo outcome to the command manager on every path.
            MeasureProCommandManager.CommandFinished("Add Combo", ret_val);
            return ret_val;
        }
    }
}
