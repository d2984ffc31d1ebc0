/*
 * Runs the LADAR-related commands of the main window model: switching modes, a virtual level
 * plane, the combined tracker dialog, a contour path mode from CAD, a scale bar test, parking,
 * frontsight/backsight checks and flips, scan parameters and a hardware data dump. Most handlers
 * follow one pattern. They look up the instrument by display name with GetLADARInstrument and
 * check IsDeviceConnected. On failure they show a message box and a status bar message and return
 * a specific error code. Otherwise they hand the work to the LADARHandle and push any UI changes
 * through InvokeUIAction. Exceptions are logged and leave the result at MP_TASK_FAILED. Some
 * handlers also report their outcome to MeasureProCommandManager.CommandFinished, and the CAD path
 * handler shares TreeModel.MPCurrentOperationMode with the rest of the application.
 */
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Media.Media3D;

using static MeasurePro.Utilities.ErrorHandle.MPError;
using API.Globals;
using MeasurePro.Properties;
using System.Web;
using System.Net.NetworkInformation;
using System.Linq.Expressions;
using System.Security.AccessControl;
using System.Windows.Documents;
using System.Reflection;
using Newtonsoft.Json;
using System.Dynamic;
using RapidScanInterfaceCSharpWrapper;
using System.Windows.Controls;

using System.Drawing.Imaging;
using System.Diagnostics;
using System.Windows.Threading;
using MeasurePro.Dialogues;
using static Microsoft.Office.Interop.Word.WdSaveFormat;
using System.Windows.Interop;
using static MeasurePro.Models.TreeModel;
using Unity;
using System.Resources;
using System.Runtime.Serialization.Formatters.Binary;
using System.Windows.Automation.Peers;
using static MeasurePro.Utilities.MeasureProUtilities;
using static MeasurePro.Utilities.ErrorHandle.LogError;
using System.Data.Common;
using Globals = API.Globals;
using System.Web.Http;
using System.Security.Claims;

namespace MeasurePro.Models
{
    #region Main Window Class

    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Builds a plane from the LADAR's virtual level and adds it to the feature tree, returning
        /// MP_TASK_SUCCESS only after the insert has completed.
        /// </summary>
        public MPError.ErrorCode LRVirtualLevelPlaneCommandFunc(string displayName = "LADAR")
        {
            // Starts as failed so that any exception caught below returns MP_TASK_FAILED without
            // further assignment.
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Get LADAR instrument is null or not
                var LDInst = GetLADARInstrument(displayName);
                // A missing instrument and a disconnected one are reported separately, with
                // MP_INSTRUMENT_NOT_FOUND and MP_INSTRUMENT_NOT_CONNECTED, so callers can tell the
                // two cases apart.
                if (LDInst == null)
                {
                    // if null display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"LADAR {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LRVirtualLevelPlaneCommandFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed, 10000, "LRVirtualLevelPlaneCommandFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                // Reached only with a non-null instrument, so IsDeviceConnected is safe to read
                // here.
                if (!LDInst.IsDeviceConnected)
                {
                    // if not connected display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LRVirtualLevelPlaneCommandFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "LRVirtualLevelPlaneCommandFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The plane geometry comes entirely from the instrument; this method adds only the
                // feature settings and the tree entry.
                Plane3d plane = LDInst.CreatePlaneFromVirtualLevel();

                // Passes the plane's own center and normal back in, so position and orientation
                // are kept and only the remaining fixed arguments are applied.
                plane.UpdateFeature(plane.Center, plane.Normal, 10, -10, 10, -10, 10, -10);
                // Gives the plane its feature details as a measured plane, which is how it is
                // classified once it is in the tree.
                plane.UpdateFeature(new FeatureDetails("", FeatureType.Plane, FeatureNominalType.Measured));
                // Inserts the feature under a fixed label, so repeated calls each add another
                // plane with the same name.
                TreeModel.InsertFeature(plane, "Virtual Level Plane Ladar");
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                // Message and stack trace are logged separately; the method then falls through and
                // returns the failed result.
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //nothing to clean up
            }
            // A single exit point for the success and exception paths; the early returns above
            // skip it.
            return ret;
        }

        /// <summary>
        /// Toggles the LADAR mode through the SDK and refreshes the idle/servo ribbon button with
        /// whatever mode the instrument reports afterwards.
        /// </summary>
        public MPError.ErrorCode LRModeChangeFunc(string displayName = "LADAR")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Get LADAR instrument is null or not
                var LDInst = GetLADARInstrument(displayName);
                if (LDInst == null)
                {
                    // if null display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"LADAR {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LRModeChangeFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed, 10000, "LRModeChangeFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!LDInst.IsDeviceConnected)
                {
                    // if not connected display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LRModeChangeFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "LRModeChangeFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The mode is captured before the call because success is judged only by whether
                // the mode changed.
                var modeBefore = LDInst.CurrentLRMode;
                var sdkret = LDInst.ChangeMode();
                // ChangeMode leaves the mode as it was when the SDK refuses the switch.
                ret = sdkret != modeBefore ? MPError.ErrorCode.MP_TASK_SUCCESS : MPError.ErrorCode.MP_INSTR_SDK_FAILED;
                // The ribbon is refreshed on both outcomes and receives the returned mode, so
                // after a refused switch the button is redrawn in the unchanged mode.
                InvokeUIAction(
                   () =>
                   {
                       // Runs inside the UI action because ribbon controls belong to the main
                       // window.
                       MainWin.UpdateLDRibbonButtons(displayName, LDRibbonTabNames.RibbonButtonIdleServoMode, LDRibbonTabGroupNames.RibbonGroupBasic, sdkret);
                   });
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //nothing to clean up
            }
            return ret;
        }

        /// <summary>
        /// Opens the combined LADAR and tracker dialog and marks the instrument as running that
        /// process.
        /// </summary>
        public MPError.ErrorCode LDI360IFCCommandFunc(string displayName = "LADAR")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Get LADAR instrument is null or not
                var LDInst = GetLADARInstrument(displayName);

                // if host app mode is external
                if (MainWindow.APIInternalMode == false)
                {
                    // In external host mode both instruments must be present and connected; a null
                    // LADAR and a disconnected one get the same message and code here.
                    if (LDInst == null || LDInst.IsDeviceConnected == false)
                    {
                        // if not connected display pop up and keep app in main window
                        MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDI360IFCCommandFunc");
                        // set status bar
                        MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "LDI360IFCCommandFunc");
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }

                    // Get LT instrument is null or not
                    var LTInst = GetLTInstrument(LDInst.ComboTrackerInstrumentName);
                    // The tracker is found through the name stored on the LADAR, so this check
                    // depends on the LADAR passing the check above.
                    if (LTInst == null || LTInst.IsDeviceConnected == false)
                    {
                        // if not connected display pop up and keep app in main window
                        MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect} Tracker", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDI360IFCCommandFunc");
                        // set status bar
                        MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"Tracker {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "LDI360IFCCommandFunc");
                        return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    }
                }
                else
                {
                    // In internal API mode neither connection is checked and the code goes
                    // straight to the dialog.
                    logger.Info("Ignoring Connection Statuses Of LT and LD since in Internal Mode.");
                }

                // The dialog is built on the UI thread; its constructor receives this model and
                // the display name, and the local reference is not used afterwards.
                InvokeUIAction(
                    () =>
                    {
                        LDi360IFCDialog LDi360IFCDialog = new LDi360IFCDialog(this, displayName);
                    }
                );
                // The flag is set after the dialog is created, so it is only raised when
                // construction did not throw.
                LDInst.LDLTI360IFCProcessActive = true;
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //nothing to clean up
            }
            return ret;
        }

        /// <summary>
        /// Enters the mode in which the user right-clicks a loaded CAD model to extract and
        /// generate a contour scan path.
        /// </summary>
        public MPError.ErrorCode LDGenerateContourScanPathFromCADFunc(string displayName = "LADAR")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Only one operation mode may be active at a time, so the request is refused while
                // any other mode is set.
                if (MeasurePro.Models.TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    // if another mode is active display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpPleaseExitFromTheCurrentModeBeforeEnteringNewOne}", Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDGenerateContourScanPathFromCADFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                // if no CAD model loaded 
                if (TreeModel.GetAllCADName().Count < 1)
                {
                    // display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpPleaseLoadCADToProceed}", Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDGenerateContourScanPathFromCADFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Always true at this point because the earlier check returns when a mode is
                // active; the mode is written here before the overlay is shown.
                if (MeasurePro.Models.TreeModel.MPCurrentOperationMode == MPOperationMode.None)
                {
                    // Other code reads this shared mode to decide how a right click on CAD is
                    // handled.
                    MeasurePro.Models.TreeModel.MPCurrentOperationMode = MPOperationMode.GenerateContourFromCAD;
                    // Shows the step text, the overlay and the exit-mode control together, which
                    // gives the user a way to leave the mode.
                    InvokeUIAction(
                        () =>
                        {
                            VizStepsContent = Resources.VizMessRightClickOnCADToExtractAndGeneratePath;
                            VizOverlayContentVis = Visibility.Visible;
                            ExitCurrentModeVisibility = Visibility.Visible;
                        });
                }

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //nothing to clean up
            }
            return ret;
        }

       
        /// <summary>
        /// Collects a scale bar selection from a dialog fed with every point feature in the tree,
        /// then starts the test with that selection and instrument type.
        /// </summary>
        public MPError.ErrorCode ScaleBarTest()
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Starts as an empty list rather than null, so only a null returned by the dialog
                // stops the test at the check below.
                List<string> scaleBarList = new List<string>{ };
                InstrumentType instType = InstrumentType.None;

                // The tuple assignment inside the lambda overwrites the two captured locals with
                // the dialog's result.
                MeasureProUtilities.InvokeUIAction(
                () =>
                {
                    // new scalebar window with points from MeasurePro open
                    ScalebarTests d_scale = new ScalebarTests(TreeModel.GetAllPointFeature()); // passing point feature list into dialog window
                    (scaleBarList, instType) = d_scale.OnDialogShow();
                }, true
                );

                // A null list from the dialog is treated as invalid input, returning
                // MP_PROJECT_INPUT_INVALID without starting the test.
                if(scaleBarList == null)
                {
                    return ErrorCode.MP_PROJECT_INPUT_INVALID;
                }
                              
                // Passes the chosen names and instrument type to the tree model, which runs the
                // test.
                TreeModel.StartScaleBarTest(scaleBarList, instType);
                ret = ErrorCode.MP_TASK_SUCCESS;

            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //nothing to clean up
            }
            return ret;
        }

        /// <summary>
        /// Restores the LADAR from its park position after the standard found and connected checks.
        /// </summary>
        public MPError.ErrorCode LDRestoreParkFunc(string displayName = "LADAR")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Get LADAR instrument is null or not
                var LDInst = GetLADARInstrument(displayName);
                if (LDInst == null)
                {
                    // if null display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"LADAR {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDRestoreParkFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed, 10000, "LDRestoreParkFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }
                if (!LDInst.IsDeviceConnected)
                {
                    // if not connected display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDRestoreParkFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "LDRestoreParkFunc");
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // Success here means only that the call returned without throwing.
                LDInst.RestorePositionFromPark();
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                
            }

            return ret;
        }
        /// <summary>
        /// Starts a frontsight/backsight check on a background task and returns MP_TASK_STARTED
        /// without waiting for the result. The tool ball radius and display flag are passed through
        /// unchanged, and -1 is the default radius.
        /// </summary>
        public MPError.ErrorCode LDFSBSCheckFunc(string displayName = "LADAR", double toolBallRadius = -1, bool displayResult = true)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            // Declared before the try and assigned inside it; the task lambda captures it.
            LADARHandle LDInst;

            try
            {
                // Get LADAR instrument is null or not
                LDInst = GetLADARInstrument(displayName);
                if (LDInst == null)
                {
                    // if null display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"LADAR {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDFSBSCheckFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed, 10000, "LDFSBSCheckFunc");

                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    // The early returns skip the CommandFinished call at the end, so each one
                    // reports its own result with the same command name and arguments.
                    MeasureProCommandManager.CommandFinished("LD Frontsight Backsight", new object[] { toolBallRadius, displayResult }, ret);
                    return ret;
                }
                if (!LDInst.IsDeviceConnected)
                {
                    // if not connected display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "LDFSBSCheckFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "LDFSBSCheckFunc");

                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Frontsight Backsight", new object[] { toolBallRadius, displayResult }, ret);
                    return ret;
                }

                // The loading animation is shown before the task starts; the catch below hides it
                // again if setup throws.
                MeasurePro.Views.LoadingAnimationModel.Instance.ShowAnimation();

                // The task is created cold and started on the next line; exceptions thrown inside
                // FSBSCheck stay on the task and are not seen by this catch.
                Task t = new Task(() =>
                {
                    LDInst.FSBSCheck(toolBallRadius, displayResult);
                });

                t.Start();
                // Reports that the check has started, not that it finished or passed.
                ret = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");

                // Hides the animation only on this failure path; nothing here hides it after the
                // task completes.
                MeasurePro.Views.LoadingAnimationModel.Instance.HideAnimation();
            }
            finally
            {

            }

            // Reached after a successful start and after a caught exception, reporting
            // MP_TASK_STARTED or MP_TASK_FAILED respectively.
            MeasureProCommandManager.CommandFinished("LD Frontsight Backsight", new object[] { toolBallRadius, displayResult }, ret);
            return ret;
        }

        /// <summary>
        /// Flips the LADAR between frontsight and backsight and returns the instrument's own error
        /// code as the result.
        /// </summary>
        public MPError.ErrorCode FlipFSBS(string displayName = "LADAR")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Get LADAR instrument is null or not
                var LDInst = GetLADARInstrument(displayName);
                if (LDInst == null)
                {
                    // if null display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"LADAR {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FlipFSBS");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed, 10000, "FlipFSBS");

                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                    // The failure paths report to the command manager under this name, with only
                    // the error code and no argument array.
                    MeasureProCommandManager.CommandFinished("LD Flip Frontsight Backsight", ret);
                    return ret;
                }
                if (!LDInst.IsDeviceConnected)
                {
                    // if not connected display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "FlipFSBS");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "FlipFSBS");

                    ret = MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                    MeasureProCommandManager.CommandFinished("LD Flip Frontsight Backsight", ret);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // The result comes straight from the instrument call, so any code it returns
                // reaches the caller unchanged.
                ret = LDInst.FlipFrontsideBackside();
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {
                //nothing to clean up
            }
            return ret;
        }

        /// <summary>
        /// Writes five point cloud processing values into the shared application settings and
        /// reports the command together with its arguments.
        /// </summary>
        public MPError.ErrorCode ScanParameterSet(double minSize, double sharpness, bool calculateBoundary, double normalSearchRadius, double normalNeighbors)
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The first three values go to the boundary calculation settings and the last two
                // to the normal calculation settings. Assignments are made in order, so if one
                // throws, the ones before it stay applied.
                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.MinimumFeatureSize = minSize;
                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.SharpnessAngle = sharpness;
                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.PCBoundaryCalculationSettings.CalculateBoundary = calculateBoundary;
                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.PCNormalCalculationSettings.KDTreeSearchRadius = normalSearchRadius;
                MeasurePro.DialoguesModels.MeasureProSetting.MPSettings.ScanParameterSettings.PCNormalCalculationSettings.NumberOfNeighbors = normalNeighbors;

                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {

            }

            // Called after the try block, so the command is reported with its arguments on both
            // success and exception, carrying MP_TASK_SUCCESS or MP_TASK_FAILED.
            MeasureProCommandManager.CommandFinished("Scan Parameters", new object[] { minSize, sharpness, calculateBoundary, normalSearchRadius, normalNeighbors }, ret);
            return ret;
        }

        /// <summary>
        /// Turns on the LADAR hardware data log and keeps the start/stop dump toggle button in step
        /// with the outcome.
        /// </summary>
        public MPError.ErrorCode StartLDDebugDataDumpCommandFunc(string displayName = "LADAR")
        {
            var ret = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Get LADAR instrument is null or not
                var LDInst = GetLADARInstrument(displayName);
                if (LDInst == null)
                {
                    // if null display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"LADAR {Resources.PopUpGenericInstInstrumentNotAddedOrNoActiveInstrumentFound}", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StartLDDebugDataDumpCommandFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.StatusBarGenericInstrumentNotFound}", Globals.StatusBarMessage.Failed, 10000, "StartLDDebugDataDumpCommandFunc");
                    // update ribbon button to stop
                    InvokeUIAction(
                       () =>
                       {
                           // Resets the toggle to its stopped state on failure, so the button does
                           // not stay pressed when no dump is running.
                           MainWin.UpdateLDRibbonButtons(displayName, LDRibbonTabNames.RibbonToggleButtonInternalDebugStartStopDump, LDRibbonTabGroupNames.RibbonGroupInternalDebug, false);
                       }, true);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_FOUND;
                }

                if (!LDInst.IsDeviceConnected)
                {
                    // if not connected display pop up and keep app in main window
                    MeasurePro.Utilities.MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, $"{Resources.PopUpGenericPleaseConnect}LADAR", Resources.PopUpMeasureProLADARHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, "StartLDDebugDataDumpCommandFunc");
                    // set status bar
                    MeasurePro.Utilities.MeasureProUtilities.SendMessageToMainWindowBottomStatusBar($"LADAR {Resources.NotConnected}", Globals.StatusBarMessage.Failed, 10000, "StartLDDebugDataDumpCommandFunc");
                    // update ribbon button to stop
                    InvokeUIAction(
                       () =>
                       {
                           MainWin.UpdateLDRibbonButtons(displayName, LDRibbonTabNames.RibbonToggleButtonInternalDebugStartStopDump, LDRibbonTabGroupNames.RibbonGroupInternalDebug, false);
                       }, true);
                    return MPError.ErrorCode.MP_INSTRUMENT_NOT_CONNECTED;
                }

                // call set hardware dump log true function
                LDInst.SetHardwareDataLog(true);

                // update ribbon button to Start
                InvokeUIAction(
                   () =>
                   {
                       // Set to the started state only after SetHardwareDataLog returns without
                       // throwing; if it throws, the toggle is not updated here.
                       MainWin.UpdateLDRibbonButtons(displayName, LDRibbonTabNames.RibbonToggleButtonInternalDebugStartStopDump, LDRibbonTabGroupNames.RibbonGroupInternalDebug, true);
                   }, true);

                // The result reflects only that the log call and the ribbon update completed
                // without an exception.
                ret = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                logger.Error($"Exception Message: {ex.Message}");
                logger.Error($"Exception Stack Trace: {ex.StackTrace}");
            }
            finally
            {

            }
            return ret;
        }
    }

    #endregion
    
}
