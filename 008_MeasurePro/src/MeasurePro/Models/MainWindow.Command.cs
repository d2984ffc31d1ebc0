/*
 * Implements the main window model's command handlers: an information dialog for connected
 * instruments, unit and coordinate status refresh, frame size, CAD path display, WCF point-cloud
 * forwarding, leaving the current mode, CAD inspection, feature extraction, picking, construction
 * and probing, detail tabs and clearing recent files. Most handlers start with MP_TASK_FAILED, run
 * their UI work through MeasureProUtilities.InvokeUIAction, and set MP_TASK_SUCCESS only after
 * that call returns. Any exception is logged with its message and stack trace and then swallowed.
 * The state they share is TreeModel.MPCurrentOperationMode together with the mode models that
 * ExitCurrentModeFunc destroys. Several commands refuse to start unless that mode is None.
 */
using System;
using System.Collections.Generic;
using MeasurePro.Models;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using API.Globals;
using Globals = API.Globals;
using System.IO;
using System.Diagnostics;
using System.Windows.Threading;
using System.Windows;
using API;
using System.Collections;
using System.ServiceModel;
using Microsoft.Win32;
using System.Windows.Controls.Ribbon;
namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        #region MAIN SPECIFIC FUNCTIONS

        /// <summary>
        /// Opens the software and hardware information dialog as a child of MainWin, filled only
        /// with instruments whose IsDeviceConnected is true. Every connected LADAR and laser
        /// tracker in the tree is added, but only the active ProGage and the active IScan. Because
        /// ShowDialog is called inside the UI action, which is invoked with true, the success code
        /// is set only after InvokeUIAction returns.
        /// </summary>
        public MPError.ErrorCode OpenInformationPage()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MeasurePro.Dialogues.SoftwareHardwareInformation infoArg = new MeasurePro.Dialogues.SoftwareHardwareInformation();
                    infoArg.Owner = MainWin;

                    // populate all the details of Ladar , Tracker , ProGage , IScan
                    //LADAR
                    foreach (LADARHandle ladarHandle in TreeModel.GetAllInstruments(Globals.InstrumentType.LADAR))
                    {
                        // Entries from GetAllInstruments may be null or disconnected, and those
                        // are skipped, so a device with no connection never gets a row in the
                        // dialog.
                        if (ladarHandle != null && ladarHandle.IsDeviceConnected)
                        {
                            infoArg.PopulateLaserRadarInfo(ladarHandle.DisplayName, ladarHandle.LadarSwHwInfo, ladarHandle.IsDeviceConnected);
                        }
                    }
                    // tracker
                    foreach (LaserTrackerHandle laserTrackerHandle in TreeModel.GetAllInstruments(Globals.InstrumentType.LaserTracker))
                    {
                        if (laserTrackerHandle != null && laserTrackerHandle.IsDeviceConnected)
                        {
                            infoArg.PopulateLaserTrackerInfo(laserTrackerHandle.DisplayName, laserTrackerHandle.LaserTrackerSwHwInfo, laserTrackerHandle.IsDeviceConnected);
                        }
                    }
                    // GetActiveProGage may return null when no ProGage is active; the null check
                    // then skips its section.
                    ProGageHandle progageHandle = GetActiveProGage();
                    if (progageHandle != null && progageHandle != null && progageHandle.IsDeviceConnected)
                    {
                        infoArg.PopulateProGageInfo(progageHandle.DisplayName, progageHandle.ProGageSwHwInfo, progageHandle.IsDeviceConnected);
                    }
                    IScanHandle iscanHandle = GetActiveIScan();
                    if (iscanHandle != null && iscanHandle!= null && iscanHandle.IsDeviceConnected)
                    {
                        infoArg.PopulateIScanInfo(iscanHandle.DisplayName, iscanHandle.IScanSwHwInfo,iscanHandle.IsDeviceConnected);
                    }

                    // Blocks inside the UI action until the user closes the dialog.
                    infoArg.ShowDialog();
                }, true);
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Toggles the coordinate system between Cartesian and Spherical, or, when
        /// valueChangedInSettings is true, keeps the value already stored in the settings. In both
        /// cases it refreshes the status text and raises CoordinateSystemUpdatedEvent so that
        /// listeners such as the ribbon button can update.
        /// </summary>
        public MPError.ErrorCode SwitchCartesianShpericalRTGrid(bool valueChangedInSettings = false)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // When the settings dialog has already changed the value, toggling here would undo
                // that change, so the toggle runs only for a direct command.
                if (!valueChangedInSettings)
                {
                    // Only Cartesian becomes Spherical; any other value, Spherical included,
                    // becomes Cartesian.
                    if (DialoguesModels.MeasureProSetting.MPSettings.CoordinateSystem == CoordinateSystem.Cartesian)
                    {
                        DialoguesModels.MeasureProSetting.MPSettings.CoordinateSystem = CoordinateSystem.Spherical;
                    }
                    else
                    {
                        DialoguesModels.MeasureProSetting.MPSettings.CoordinateSystem = CoordinateSystem.Cartesian;
                    }
                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The status text is rebuilt before the event is raised, so listeners see the
                    // new coordinate suffix, for example "/sph" in place of "/cart".
                    UpdateLengthUnitSelectedStatusText();
                    CoordinateSystemUpdatedArgs coordArg = new CoordinateSystemUpdatedArgs();
                    // Notify & Relay to trigger button update
                    CoordinateSystemUpdatedEvent?.Invoke(this, coordArg);
                }, true);
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        // Refresh the unit status text and notify listeners after the unit settings changed
        public void UnitsChanged()
        {
            try
            {
                // The status string shows length, angle, temperature and coordinate units, so a
                // unit change must rebuild it before UnitsUpdateEvent is raised.
                UpdateLengthUnitSelectedStatusText();
                UnitsUpdatedArgs unitsArg = new UnitsUpdatedArgs();
                UnitsUpdateEvent?.Invoke(this, unitsArg);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Raises PrecisionUpdateEvent with empty arguments. The status text is not rebuilt here
        /// because precision is not part of it.
        /// </summary>
        public void PrecisionChanged()
        {
            try
            {
                PrecisionUpdatedArgs precisionArg = new PrecisionUpdatedArgs();
                PrecisionUpdateEvent?.Invoke(this, precisionArg);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Builds the unit summary shown in the status bar from the current settings and stores it
        /// in LengthUnitSelected. For example, mm, degrees, Celsius and Cartesian give
        /// "mm/deg/C/cart", and inches, arc seconds, Fahrenheit and Spherical give
        /// "in/arcsec/F/sph".
        /// </summary>
        private void UpdateLengthUnitSelectedStatusText()
        {
            try
            {
                string statusText = "";
                // Any length unit other than LengthUnit_MM is shown as "in".
                if (DialoguesModels.MeasureProSetting.MPSettings.LengthUnit == LengthUnitType.LengthUnit_MM)
                {
                    statusText = "mm";
                }
                else
                {
                    statusText = "in";
                }
                if (DialoguesModels.MeasureProSetting.MPSettings.AngleUnit == AngleUnitType.AngleUnit_ArcSec)
                {
                    statusText += "/arcsec";
                }
                else if (DialoguesModels.MeasureProSetting.MPSettings.AngleUnit == AngleUnitType.AngleUnit_Deg)
                {
                    statusText += "/deg";
                }
                else
                {
                    // Any angle unit that is neither arc seconds nor degrees falls through to
                    // "/rad".
                    statusText += "/rad";
                }

                // A temperature unit that is neither C nor F adds no segment, and the same holds
                // for a coordinate system that is neither Cartesian nor Spherical.
                if (DialoguesModels.MeasureProSetting.MPSettings.TempUnit == TemperatureUnitType.TempUnit_C)
                {
                    statusText += "/C";
                }
                else if (DialoguesModels.MeasureProSetting.MPSettings.TempUnit == TemperatureUnitType.TempUnit_F)
                {
                    statusText += "/F";
                }

                if (DialoguesModels.MeasureProSetting.MPSettings.CoordinateSystem == CoordinateSystem.Cartesian)
                {
                    statusText += "/cart";
                }
                else if (DialoguesModels.MeasureProSetting.MPSettings.CoordinateSystem == CoordinateSystem.Spherical)
                {
                    statusText += "/sph";
                }
                // Resets the colour bar label to the localized unit resource each time the units
                // are refreshed.
                ColorBarScaleUnitLabel = Properties.Resources.Unit;
                LengthUnitSelected = statusText;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Asks TreeModel to enlarge the displayed frames on the UI thread. The true argument
        /// selects an increase, and FrameDecreaseSizeCommandFunc passes false for a decrease.
        /// </summary>
        public MPError.ErrorCode FrameIncreaseSizeCommandFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.UpdateFrameSize(true);
                }, true);
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        public MPError.ErrorCode FrameDecreaseSizeCommandFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    TreeModel.UpdateFrameSize(false);
                }, true);
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Toggles the display of the scannable path on the CAD. The TreeModel call's result is
        /// cast to an MPError code, and IsCADScanablePathShow is flipped only when that result is
        /// success. For example, with the flag false, true is requested, and the flag becomes true
        /// only if TreeModel reports success.
        /// </summary>
        public MPError.ErrorCode ShowScanablePartOnCADFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if ((MPError.ErrorCode)TreeModel.ShowScanablePathOnCAD(!IsCADScanablePathShow) == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    IsCADScanablePathShow = !IsCADScanablePathShow;
                }

                // Success is returned even when TreeModel did not succeed; in that case only the
                // flag stays unchanged.
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        #endregion

        #region SERVICES
        public void HideLoadingAnimationCommand()
        {
        }

        /// <summary>
        /// Forwards the point list and its name to the WCF API client. Communication errors are
        /// logged and swallowed, so the caller gets no sign of failure.
        /// </summary>
        public void SendPointCloudsToWCFServer(List<Globals.PointInPointCloud> points, string name)
        {
            try
            {
                Communication.WcfCommunication.MeasureProWcfApiComm.ApiClient.SendBackPointCloudsStruct(points, name);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Reports a point-cloud operation on the named clouds to the WCF server, with the same
        /// log-and-continue handling of failures as SendPointCloudsToWCFServer.
        /// </summary>
        public void SendPointCloudsChangesToServer(PointCloudOperation operation, List<string> names)
        {
            try
            {
                Communication.WcfCommunication.MeasureProWcfApiComm.ApiClient.UpdatePointClouds(operation, names);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        #endregion


        #region MODES

        /// <summary>
        /// Tears down every active interactive mode and resets the shared UI state to
        /// MPOperationMode.None. waitForEnd is forwarded to InvokeUIAction.
        /// CADInspectionCommandFunc and ProbeFeatureWindowOpenFunc pass true before they set up a
        /// new mode, and the unchecked CAD inspection path uses the default false.
        /// </summary>
        public MPError.ErrorCode ExitCurrentModeFunc(bool waitForEnd = false)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // CAD Align
                    if (Align321PickHandle != null)
                    {
                        Align321PickHandle.Destroy();
                    }

                    // construct line
                    if (AlignPlaneLinePointModel!=null)
                    {
                        // The model is set to null after Destroy so that a later call skips it and
                        // the null check works as a guard against a second teardown.
                        AlignPlaneLinePointModel.Destroy();
                        AlignPlaneLinePointModel = null;
                    }

                    // Always unhighlight everything
                    Hoops.VisualizeSelection.UnhighLightEverything();


                    // Everything is unhighlighted before the CAD inspection and construct-frame
                    // models are destroyed.
                    if (CADInspectionModel != null)
                    {
                        CADInspectionModel.Destroy();
                        CADInspectionModel = null;
                    }

                    // stop RMP Probe
                    if (FeatureProbingModel.feature_probing_viewmodel_.ProbingBegun)
                    {
                        // Feature probing is stopped only while ProbingBegun is true, and false is
                        // passed to StopFeatureProbe.
                        StopFeatureProbe(false);
                    }

                    if (ConstructFrameModel != null)
                    {
                        ConstructFrameModel.Destroy();
                        ConstructFrameModel = null;
                    }


                    // These mode-specific clean-ups read MPCurrentOperationMode, so they must run
                    // before it is reset to None further down, or they would never run.
                    if (TreeModel.MPCurrentOperationMode == MPOperationMode.GenerateContourFromCAD)
                    {
                        TreeModel.UnhighlightCADContourPathGenerationDetails("");
                    }

                    // End the Manual moving CAD mode if that was not ended
                    if (TreeModel.MPCurrentOperationMode == MPOperationMode.Movecad)
                    {
                        // Unchecking the ribbon toggle ends the manual CAD move mode from the UI
                        // side.
                        MainWin.RibbonButtonMoveCAD.IsChecked = false;
                    }

                    // From here on the mode is None, which lets the commands that need an idle
                    // mode, such as picking, constructing and probing features, start.
                    TreeModel.MPCurrentOperationMode = MPOperationMode.None;

                    SetCursorShape(WindowCursors.Default);

                    // Hides the exit-mode button and clears the step overlay and all point
                    // targets, returning the view to its idle look.
                    ExitCurrentModeVisibility = System.Windows.Visibility.Collapsed;

                    VizStepsContent = "";
                    VizOverlayContentVis = System.Windows.Visibility.Collapsed;
                    Hoops.VisualizeUtilities.DeleteAllPointTargets();
                }, waitForEnd);
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        #endregion

        #region CAD INSPECTION

        /// <summary>
        /// Handles the CAD inspection toggle, whose new state is already in
        /// CADInspectionModeChecked. Checking it while another mode is active is refused, and the
        /// toggle is reset. Checking it from an idle mode builds a CADInspectionModel over all
        /// loaded CAD names. Unchecking it leaves the mode and returns ExitCurrentModeFunc's
        /// result.
        /// </summary>
        public MPError.ErrorCode CADInspectionCommandFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Checking is refused while any mode is active, but unchecking is always allowed,
                // since unchecking leads to leaving the mode.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None && CADInspectionModeChecked)
                {
                    //Display message to user, only check can act now
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle);
                    CADInspectionModeChecked = false;
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }
                else
                {
                    if (CADInspectionModeChecked == true)
                    {
                        // Waits for the mode teardown to finish so that the old mode's models are
                        // destroyed before the new inspection model is created.
                        ExitCurrentModeFunc(waitForEnd:true);

                        //Check if there are any cad data loaded
                        List<string> cadNames = TreeModel.GetAllCADName();

                        // With no CAD loaded, the toggle is reset and a warning is shown, yet the
                        // method still returns MP_TASK_SUCCESS.
                        if (cadNames.Count == 0)
                        {
                            MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseLoadCADToProceed, Properties.Resources.PopUpMeasureProProjectHandle, MessageBoxButton.OK, MessageBoxImage.Warning);
                            CADInspectionModeChecked = false;
                        }
                        else
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                CADInspectionModel = new CADInspectionModel(this, cadNames);
                            });
                        }
                        errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
                    }
                    else //Exit Current mode 
                    {
                        errorCode = ExitCurrentModeFunc();
                    }
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }
        #endregion

        #region FEATURES

        /// <summary>
        /// Starts feature extraction from the point-cloud selection. The number of selected
        /// point-cloud leaf nodes is combined with the number of individually picked points, which
        /// are summed over Hoops.VisualizeSelection.selectedPC.
        /// </summary>
        public MPError.ErrorCode ExtractFeaturesFromPointcloudsCommandFunc(bool openMenu = true)
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                int count = 0;//Number of points across pcs selected
                foreach (var x in Hoops.VisualizeSelection.selectedPC)
                {
                    // For example, two clouds with 3 and 4 picked points give a count of 7.
                    count += x.Value.PointsIndices.Count;
                }

                int selectdNodesCount = ViewModels.TreeViewModel.NumberOfNodesSelectedOfThisType(Globals.NodeType.PointsLeafNode);

                //If more than 1 point cloud selected raise exception to select only one at a time
                if (selectdNodesCount > 1 && count > 0)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpBothPCPointFeaSelected, Properties.Resources.PopUpMeasureProExtractFeatureHandle);
                    return MPError.ErrorCode.MP_TOO_MUCH_DATA_TO_PERFORM_OPERATION;
                }
                else if (selectdNodesCount > 1)
                {
                    // Two or more selected cloud nodes with no picked points extract features
                    // directly from the nodes, with an empty name.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        TreeModel.ExtractFeaturesFromPoints("");
                    });
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }

                // With zero or one cloud node selected, the plane-fit dialog and features tab open
                // if any point cloud exists and openMenu is true. Success is returned even when
                // openMenu is false and nothing is shown.
                if (TreeModel.GetAllPCName().Count >= 1)
                {
                    if (openMenu)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWin.FeatureWindow.SetFeatureAsGridUserControl();
                            FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Plane, "Plane");
                            MainWin.DisplayFeaturesTab();
                        });
                    }           
                    return MPError.ErrorCode.MP_TASK_SUCCESS;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpNoPCOrPointFeaSelected, Properties.Resources.PopUpMeasureProExtractFeatureHandle);
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Opens the feature fit dialog from a right-click on a group of points, with no preset
        /// feature type, then sets the fit type from groupPointName and shows the features tab. It
        /// runs on the calling thread, not through InvokeUIAction. The guard checks point names,
        /// not point-cloud names.
        /// </summary>
        public void ExtractFeaturesFromPointcloudsRightClick(string groupPointName)
        {
            try
            {
                if (TreeModel.GetAllPointName().Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpNoPointsFound, Properties.Resources.PopUpMeasureProExtractFeatureHandle);
                    return;
                }

                MainWin.FeatureWindow.SetFeatureAsGridUserControl();

                FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.None, "");
                FeaturesModel.SetFitType(groupPointName);
                MainWin.DisplayFeaturesTab();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Right-click variant for point groups. Unlike ExtractFeaturesFromPointcloudsRightClick,
        /// it sets the fit type before it opens the dialog, presets the Plane type, and runs inside
        /// InvokeUIAction.
        /// </summary>
        public void ExtractFeaturesFromPointsRightClick(string groupPointName)
        {
            try
            {
                if (TreeModel.GetAllPointName().Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopIpNoPointFeaturesSelected, Properties.Resources.PopUpMeasureProExtractFeatureHandle);
                    return;
                }
                else
                {
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        MainWin.FeatureWindow.SetFeatureAsGridUserControl();
                        FeaturesModel.SetFitType(groupPointName);
                        FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Plane, "Plane");
                        MainWin.DisplayFeaturesTab();
                    });
                }

            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Opens the pick-features-from-CAD panel. It needs both an idle mode and at least one
        /// loaded CAD, returning MP_TASK_CURRENT_MODE_NOT_NONE or MP_PROJECT_NOT_ENOUGH_DATA
        /// otherwise.
        /// </summary>
        public MPError.ErrorCode PickFeaturesFromCADCommandFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if(TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle);
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }

                if (TreeModel.GetAllCADName().Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseLoadCADToProceed, Properties.Resources.PopUpMeasureProPickFeatureHandle);
                    return MPError.ErrorCode.MP_PROJECT_NOT_ENOUGH_DATA;
                }
                else
                {
                    // UI should be created only on windows thread
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        //sets up feature window based on the window state
                        MainWin.FeatureWindow.SetPickFeatureFromCADAsGridUserControl();
                        MainWin.DisplayFeaturesTab();
                        // The view model is initialized after its user control has been placed and
                        // the tab has been shown.
                        TreeModel.PickFeaturesFromCADViewModel.UserControlInitializer();
                    });
                }
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Opens the construct-feature panel when no mode is active. It also makes the step overlay
        /// visible with empty content, which ExitCurrentModeFunc later hides again.
        /// </summary>
        public MPError.ErrorCode ConstructFeatureWindowOpenFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle);
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }
                else
                {
                    // UI should be created only on windows thread
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        //sets up feature window based on the window state
                        MainWin.FeatureWindow.SetCreateAsGridUserControl();
                        MainWin.DisplayFeaturesTab();
                        VizOverlayContentVis = System.Windows.Visibility.Visible;
                        VizStepsContent = "";
                    });
                }
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }

        /// <summary>
        /// Opens the feature-probing panel when no mode is active. Inside the UI action it still
        /// runs ExitCurrentModeFunc and waits for it, which clears leftover highlights, overlay
        /// text and point targets before the instrument offset is set and the probe control is
        /// shown.
        /// </summary>
        public MPError.ErrorCode ProbeFeatureWindowOpenFunc()
        {
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle);
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }
                else
                {
                    // UI should be created only on windows thread
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        ExitCurrentModeFunc(waitForEnd: true);
                        //sets up feature probing window based on the window state
                        TreeModel.FeatureProbingViewModel.SetInstrumentOffset();
                        MainWin.FeatureWindow.SetFeatureProbeUserControl();
                        MainWin.DisplayFeaturesTab();
                    });
                }
                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }
        #endregion

        #region SETTINGS - GRID SWITCHING
        /// <summary>
        /// Places the point-cloud details control in the filter window before that tab is shown.
        /// </summary>
        public void PCDetailsWindowOpenFunc()
        {
            try
            {
                MainWin.FilterWindow.SetPCDetailsUserControl();
                MainWin.DisplayFilterTab();
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        /// <summary>
        /// Shows the path detail tab first and then reinitializes its selection with the given
        /// internal name, device name and count. MeshDetailsWindowOpenFunc follows the same order
        /// for mesh data.
        /// </summary>
        public void PathDetailWindowOpenFunc(string internalName, string deviceName, int count)
        {
            try
            {
                MainWin.DisplayPathDetailTab();
                MainWin.PathDetailWindow.ReinitialiseSelectionSettings(internalName, deviceName, count);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }

        public void MeshDetailsWindowOpenFunc(MeshData meshData)
        {
            try
            {
                MainWin.DisplayMeshDetailsTab();
                MainWin.MeshDetailsWindow.ReinitialiseSelectionSettings(meshData);
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
        }
        #endregion
     
        #region  RIBBON SPECIFIC
        /// <summary>
        /// Clears File->RecentFilesItems and associated strings
        /// </summary>
        /// <returns></returns>
        public MPError.ErrorCode RecentFilesListClearAllFunc()
        {
            // The UI entries are blanked rather than removed, so RecentFilesList must hold at
            // least Globals.Constants.NumberOfFilesForRecentFiles items, or indexing throws and
            // the method returns MP_TASK_FAILED.
            MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    //Clear files from Recent Files list in File menu - UI
                    for (int i = 0; i < Globals.Constants.NumberOfFilesForRecentFiles; i++)
                    {
                        RecentFilesList[i].Header = "";
                        RecentFilesList[i].ToolTip = "";
                    }
                }, true);
                // Runs after the blocking UI update, so the in-memory list and the registry
                // entries are cleared only once the menu is blank. If the UI step throws, they are
                // left as they were.
                TreeModel.RecentFiles.Clear();
                TreeModel.ClearRegistrywithRecentProjectLoad();

                errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception e)
            {
                LogError.logger.Error("Exception Message: " + e.Message);
                LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            }
            return errorCode;
        }
        #endregion



    }
}
