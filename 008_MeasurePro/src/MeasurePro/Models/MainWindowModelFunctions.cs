/*
 * Command handlers for the main window model: they collect a hardware report, fit the view, open
 * settings, run point-cloud selection commands and start the different alignment workflows. Almost
 * every handler starts its result at MP_TASK_FAILED and sets SUCCESS or STARTED only as the last
 * step of its try block. Any exception is written to LogError.logger as message and stack trace,
 * and the failure code is returned instead of the exception being rethrown. Window and control
 * work goes through MeasureProUtilities.InvokeUIAction, and longer jobs run on new threads that
 * return MP_TASK_STARTED at once. The handlers share TreeModel, MainWin, ToolGrid and the static
 * polygon point list of PointCPolygonSelectOperImpl.
 */
using System;
using System.Linq;
using System.Threading;
using System.Management;
using System.Reflection;
using System.Diagnostics;
using System.Xml.Serialization;
using System.Collections.Generic;

using HPS;

using API.Globals;
using MeasureProSettings = MeasurePro.Dialogues.MeasureProSettings;

using Microsoft.Win32;
using MeasurePro.Hoops;
using MeasurePro.Views;
using MeasurePro.Dialogues;
using MeasurePro.Hoops.Operators;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.CommandManager;

using Cursors = System.Windows.Input.Cursors;
using PixelFormat = System.Windows.Media.PixelFormat;
using System.Windows.Controls;
using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Media3D;
using System.Runtime.Remoting.Activation;
using MeasurePro.Utilities;
using static System.Environment;
using Globals = API.Globals;


namespace MeasurePro.Models
{
    public partial class MainWindowM : WithNotification
    {
        /// <summary>
        /// Builds a plain-text report from three WMI queries (video controllers, computer system,
        /// processors), logs it and returns it. If any query throws, the error is logged and
        /// whatever text was gathered before the failure is still returned.
        /// </summary>
        private string GetGPUInfoString()
        {
            string glInfo = "";
            try
            {
                ManagementObjectSearcher searcher = new ManagementObjectSearcher("select * from Win32_VideoController");
                // One-based counter, so the first controller found is labelled GPU1, the second
                // GPU2.
                int gpu_num = 1;
                foreach (ManagementObject obj in searcher.Get())
                {
                    // Each WMI property is passed to string.Format as an object. A property the
                    // driver leaves unset renders as an empty field and does not throw.
                    glInfo += string.Format("\nGPU{0} Info: \r\nName  -  {1} \r\nDeviceID  -  {2} \r\nAdapterRAM  -  {3} \r\nAdapterDACType  -  {4} \r\nMonochrome  -  {5} \r\nInstalledDisplayDrivers  -  {6} \r\nDriverVersion  -  {7} \r\nVideoProcessor  -  {8} \r\nVideoArchitecture  -  {9} \r\nVideoMemoryType  -  {10} \r\n\r\n",
                        gpu_num, obj["Name"], obj["DeviceID"], obj["AdapterRAM"], obj["AdapterDACType"], obj["Monochrome"], obj["InstalledDisplayDrivers"], obj["DriverVersion"], obj["VideoProcessor"], obj["VideoArchitecture"], obj["VideoMemoryType"]);
                    gpu_num++;
                }

                // A second searcher is used so the computer-system and processor queries can each
                // set their own ObjectQuery.
                ManagementObjectSearcher objSearcher = new ManagementObjectSearcher();
                objSearcher.Query = new ObjectQuery("Select * From Win32_ComputerSystem");

                // get RAM Info
                foreach (ManagementObject obj in objSearcher.Get())
                {
                    // TotalPhysicalMemory is in bytes, and dividing by 1024^3 gives GiB before
                    // rounding. For example, 17179869184 bytes gives 16, and 8.4e9 bytes gives
                    // 7.8, which rounds to 8. The 2^30 divisor still fits in an int.
                    glInfo += string.Format("System Info: \r\nRAM Info: {0} GB \r\nModel  -  {1} \r\n",
                        string.Format("{0}", (Math.Round(Convert.ToDouble(obj["TotalPhysicalMemory"]) / (1024 * 1024 * 1024)))),
                        obj["Model"] != null ? obj["Model"].ToString() : null);
                }

                //get Processor Info
                objSearcher = new ManagementObjectSearcher();
                // The processor query reuses the same searcher variable and replaces the
                // computer-system query set above.
                objSearcher.Query = new ObjectQuery("SELECT * FROM Win32_Processor");
                foreach (ManagementObject obj in objSearcher.Get())
                {
                    // Get() runs the query again for each processor to count the results. Whenever
                    // more than one processor comes back, every processor line gets the fixed "(2
                    // processors)" suffix. With a single processor the suffix is empty, and Trim
                    // removes the space left before it.
                    glInfo += string.Format("Processors: {0} \r\n", string.Format("{0} {1}", obj["Name"], objSearcher.Get().Count > 1 ? "(2 processors)" : string.Empty).Trim());
                }
                // The report is logged only when all three queries finish, so a partial report is
                // returned but not logged.
                LogError.logger.Info("System GPU Info:  " + glInfo);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return glInfo;
        }

        /// <summary>
        /// Fits the camera to the scene through the visualization shortcut, running on the UI
        /// thread. SUCCESS means only that the UI action returned without throwing.
        /// </summary>
        public MPError.ErrorCode FitView()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() => VisualizeUtilities.FitViewFromVizShortcut(), true);
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        /// <summary>
        /// Opens the settings dialog and builds a new MeasureProSettings bound to this model on
        /// every call.
        /// </summary>
        public MPError.ErrorCode OpenMPSettings()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Any previous settings instance is dropped before the new one replaces it, so
                    // each open starts from a fresh dialog state.
                    MainWin.MeasrureProSettings = null;
                    MainWin.MeasrureProSettings = new MeasureProSettings(this);
                    // OnShow is called on the new instance only after it has been stored on
                    // MainWin, so other code that reads MainWin.MeasrureProSettings sees the
                    // dialog being shown.
                    MainWin.MeasrureProSettings.OnShow();
                }, true);
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        public void DeleteAllPoints()
        {

        }
        public void DeleteAllParts()
        {
        }

        /// <summary>
        /// Puts the docked panels back through the main window. Failures are only logged, because
        /// this method returns nothing.
        /// </summary>
        public void RestoreWindows()
        {
            try
            {
                MainWin.RestoreDock();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the current point selection and then resets any polygon selection being drawn.
        /// </summary>
        public MPError.ErrorCode SelectNone()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The selection is cleared on the calling thread, before the UI part runs.
                VisualizeSelection.CleanSelection();

                MeasureProUtilities.InvokeUIAction(() => {
                    // Polygon state is reset only when a polygon collection already exists.
                    if (ToolGrid.PolygonSelectionPoints != null)
                    {
                        // The on-screen polygon points and the operator's HPS point list are both
                        // replaced with empty lists, so the drawing and the picking logic start
                        // again from zero points together.
                        ToolGrid.PolygonSelectionPoints = new PointCollection();
                        PointCPolygonSelectOperImpl.pointsArray = new List<HPS.Point>();
                        // Removes the drawn selection shapes from the overlay panel when there are
                        // any.
                        if (ToolGrid.ShowSelectPanel.Children.Count > 0)
                        {
                            ToolGrid.ShowSelectPanel.Children.Clear();
                        }
                    }
                });
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        /// <summary>
        /// Deletes the selected points from the tree model while a loading animation is shown, then
        /// reports the command's outcome.
        /// </summary>
        public MPError.ErrorCode DeleteSelection()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The animation is shown, the points are deleted and the animation is hidden
                    // inside one UI action, so the overlay covers the whole delete.
                    LoadingAnimationModel.Instance.ShowAnimation(false, false);
                    VisualizeSelection.DeleteSelectionPoints(this.TreeModel);
                    LoadingAnimationModel.Instance.HideAnimation();
                });

                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Placed after the catch so CommandFinished receives the final code on both paths:
            // SUCCESS, or FAILED if the UI action threw.
            MeasureProCommandManager.CommandFinished("Delete Selection", iReturn);
            return iReturn;
        }

        /// <summary>
        /// Inverts the point selection on a background thread and returns at once.
        /// </summary>
        public MPError.ErrorCode ReverseSelection()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Thread thread = new Thread(() => VisualizeSelection.ReverseSelectionPoints(this.TreeModel));
                thread.Start();
                // STARTED only means the thread was launched. The catch covers creating and
                // starting the thread, not the reversal itself, which runs outside this try block.
                iReturn = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        /// <summary>
        /// Starts saving the selected points on a new thread. As with ReverseSelection, the caller
        /// learns only that the work began.
        /// </summary>
        public MPError.ErrorCode SaveSelection()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                Thread thread = new Thread(() => this.TreeModel.SaveSelectedPoints());
                thread.Start();
                iReturn = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        /// <summary>
        /// Same pattern as the save: the work runs on its own thread, the caller gets STARTED, and
        /// the thread reports the outcome under the command's name.
        /// </summary>
        public MPError.ErrorCode CreateNewFromSelection()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // CreateNewFromSelectedPoints returns a number, and a result of zero is turned
                // into the true passed to CommandFinished; any other value is passed as false.
                Thread thread = new Thread(() => MeasureProCommandManager.CommandFinished("Create New From Selection", this.TreeModel.CreateNewFromSelectedPoints() == 0));
                thread.Start();
                iReturn = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        /// <summary>
        /// Toggles point-cloud selection mode. The first call switches it on and the next call
        /// switches it off.
        /// </summary>
        public MPError.ErrorCode PCSelectionCommandFunc(bool callFromVizUI = false)
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The flag is flipped before the UI updates are queued, so it already shows the
                // new mode while those updates run.
                if (!PointCloudSelectionModeOn)
                {
                    PointCloudSelectionModeOn = true;

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Entering the mode brings up the selection tab and resets its settings,
                        // then shows the mode indicator.
                        MainWin.DisplaySelectionTab();
                        MainWin.SelectWindow.ReinitialiseSelectionSettings();
                        SelectionModeVisibility = Visibility.Visible;
                        SelectionModeChecked = true;

                        // Both directions reset any polygon in progress in the same way as
                        // SelectNone, so a half-drawn polygon never carries over between modes.
                        if (ToolGrid.PolygonSelectionPoints != null)
                        {
                            ToolGrid.PolygonSelectionPoints = new PointCollection();
                            PointCPolygonSelectOperImpl.pointsArray = new List<HPS.Point>();
                            if (ToolGrid.ShowSelectPanel.Children.Count > 0)
                            {
                                ToolGrid.ShowSelectPanel.Children.Clear();
                            }
                        }
                    });
                }
                else
                {
                    PointCloudSelectionModeOn = false;

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // Leaving the mode collapses the indicator, and a nested UI action hides
                        // the selection content pane.
                        SelectionModeVisibility = Visibility.Collapsed;
                        SelectionModeChecked = false;

                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            MainWin.SelectionContent.Hide();
                        }, true);
                        if (ToolGrid.PolygonSelectionPoints != null)
                        {
                            ToolGrid.PolygonSelectionPoints = new PointCollection();
                            PointCPolygonSelectOperImpl.pointsArray = new List<HPS.Point>();
                            if (ToolGrid.ShowSelectPanel.Children.Count > 0)
                            {
                                ToolGrid.ShowSelectPanel.Children.Clear();
                            }
                        }
                    });
                    // The cursor goes back to the default one only when the mode is switched off.
                    SetCursorShape(Globals.WindowCursors.Default);
                }
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }
        /// <summary>
        /// Asks for smoothing parameters and then runs the smoothing on a new thread.
        /// </summary>
        public MPError.ErrorCode SmoothSelection()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Default voxel size and iteration count, used whenever the dialog is not
                // confirmed with a true result.
                float size = 0.5f;
                int iteration = 0;
                
                // Unlike the other dialogs here, this one is built and shown directly rather than
                // through InvokeUIAction, so it runs on whichever thread calls the method.
                SmoothSettings window = new SmoothSettings();
                    window.Owner = MainWindow.Instance;

                if ((bool)window.ShowDialog())
                {
                   // Values are read from the dialog only when ShowDialog returns true.
                   size = window.fVoxelSize;
                   iteration = window.iVoxelIteration;

                }
                // The two local values are captured by the lambda, so the thread sees the values
                // chosen above.
                Thread thread = new Thread(() => SmoothSelectionTh(size, iteration));                
                thread.Start();
                iReturn = MPError.ErrorCode.MP_TASK_STARTED;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        /// <summary>
        /// Opens the matrix alignment dialog modally for the active device position, on the UI
        /// thread.
        /// </summary>
        public MPError.ErrorCode AlignMatrix()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    AlignWithMatrix window = new AlignWithMatrix(MainWinM, "Alignment", TreeModel.GetActiveDevicePositionName(), true);
                    window.Owner = MainWindow.Instance;
                    window.ShowDialog();
                });
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }

        public void AlignPCCAD()
        {
        }
        /// <summary>
        /// Opens the best-fit point-cloud-to-CAD alignment tab after three checks. Each failed
        /// check shows an error box and returns its own code before any UI changes.
        /// </summary>
        public MPError.ErrorCode AlignPCCADNew()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // Another operation mode must not be active, otherwise the call returns
                // MP_TASK_CURRENT_MODE_NOT_NONE.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox($"{MethodBase.GetCurrentMethod().Name}", 
                        Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AlignPCCADNew");
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }
                // At least one point cloud must be loaded, and next at least one CAD model; either
                // gap returns MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION.
                if (TreeModel.GetAllPCName().Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, 
                        Properties.Resources.PopUpPleaseLoadPointCloudsToProceed, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AlignPCCADNew");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                if (TreeModel.GetAllCADName().Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                        Properties.Resources.PopUpPleaseLoadCADToProceed, Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "AlignPCCADNew");
                    return MPError.ErrorCode.MP_NOT_ENOUGH_DATA_TO_PERFORM_OPERATION;
                }
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // The best-fit user control is built on first use. Later calls reuse the
                    // existing view model and reinitialise it instead of building a new one.
                    if(MainWin.BestFitAlignWindow.BestFitAlignmentViewModel == null)
                    {
                        MainWin.BestFitAlignWindow.SetBestFitAlignmentUserControl();
                    }
                    else
                    {
                        MainWin.BestFitAlignWindow.BestFitAlignmentViewModel.Initialize();
                    }
                    // The tab is displayed after setup, so it opens on initialised data.
                    MainWin.DisplayBestFitAlignTab();
                });
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }
        /// <summary>
        /// Opens the feature-based alignment dialog modally on the UI thread.
        /// </summary>
        public MPError.ErrorCode AlignFeatures()
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    AlignWithFeatures window = new AlignWithFeatures(MainWinM, "Alignment", true);
                    window.Owner = MainWindow.Instance;
                    window.ShowDialog();
                });
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }
        /// <summary>
        /// Starts a 3-2-1 alignment. The offline path opens the alignment window on measured
        /// points, and the online path creates a pick handle that measures with an instrument.
        /// Before either path, every loaded CAD except the chosen one is hidden.
        /// </summary>
        public MPError.ErrorCode Alignment321Func(bool showResultsWindowAtTheEnd = true)
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {

                var points = TreeModel.GetAllPointFeature();
                var cads = TreeModel.GetAllCAD();
                bool alignOffline = true;
                // Offline stays possible unless there are no point features and no CAD models. For
                // example, with zero points and one CAD, alignOffline stays true and the choice
                // dialog is shown.
                if (points == null || points.Count < 1)
                {
                    if (cads == null || cads.Count < 1)
                    {
                        alignOffline = false;
                    }
                }

                string cadSelected = string.Empty;
                List<string> listOfCADsLoaded = TreeModel.GetAllCADName();

                if (alignOffline)
                {
                    // Cancel is the preset value, so a dialog closed without a choice ends the
                    // command as cancelled.
                    MessageButtonClicked response = MessageButtonClicked.Cancel;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        // The dialog asks for both the offline or online choice and the CAD to
                        // use, taken from the loaded CAD names.
                        PopUpDialogWithTextBoxThreeButtonsCombobox popUp = new("321 Alignment",
                            "Do you wish to Align offline by using already measured points or online by connecting to an Instrument and measure?\n\n", listOfCADsLoaded);

                        popUp.ShowDialog();
                        response = popUp.MessageButtonClicked;
                        cadSelected = popUp.SelectedCombobox;
                    }, true);

                    // Offline and Online set the path; Cancel or any other button returns
                    // MP_TASK_CANCELLED before any visibility changes.
                    switch (response)
                    {
                        case MessageButtonClicked.OfflineSelected:
                            alignOffline = true;
                            break;
                        case MessageButtonClicked.OnlineSelected:
                            alignOffline = false;
                            break;
                        case MessageButtonClicked.Cancel:
                        default:
                            return MPError.ErrorCode.MP_TASK_CANCELLED;
                    }
                }

                // Hiding is needed only with more than one CAD. For example, loaded {A, B, C} with
                // B chosen gives hideCads {A, C}.
                if (listOfCADsLoaded.Count > 1)
                {
                    List<string> hideCads = listOfCADsLoaded.Except(new List<string> { cadSelected }).ToList();
                    // Backend data for the other CADs is hidden first, and then their tree nodes
                    // are hidden on the UI thread.
                    TreeModel.TreeViewModel.ShowHideTreeNodeAndBackendDataByName(hideCads, false);

                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        TreeModel.TreeViewModel.HideOnlyTreeNodeByName(hideCads);
                    });
                }
                // The chosen CAD is made visible whether or not others were hidden.
                TreeModel.TreeViewModel.ShowHideTreeNodeAndBackendDataByName(cadSelected, true);

                if (!alignOffline)
                {
                    // The online path keeps the pick handle on the model together with the chosen
                    // CAD name, and shows the exit-mode control so the user can leave the picking
                    // mode.
                    Align321PickHandle = new Align321PickHandle(this, showResultsWindowAtTheEnd);
                    Align321PickHandle.CADSelectedName = cadSelected;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        ExitCurrentModeVisibility = Visibility.Visible;
                    });
                }
                else
                {
                    // On the offline path the operation-mode check happens here, after CAD
                    // visibility has already been changed above.
                    if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                    {
                        MeasureProUtilities.DisplayMessageBox($"{MethodBase.GetCurrentMethod().Name}",
                            Properties.Resources.PopUpPleaseExitCurrentModeAndTryAgain, Properties.Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "Alignment321Func");
                        return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                    }
                    else
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            Alignment321 window = new(this, "Alignment");
                            window.Owner = MainWindow.Instance;
                            // The window is opened non-modally with Show, so the method returns
                            // SUCCESS while the user is still working in it.
                            window.Show();
                        }, true);
                    }
                }
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }
        /// <summary>
        /// Starts a plane-line-point alignment, either offline from measured point features or
        /// online through AlignPlaneLinePointModel.
        /// </summary>
        public MPError.ErrorCode AlignPlaneLinePointFunc(bool showResultsWindowAtTheEnd = true)
        {
            MPError.ErrorCode iReturn = MPError.ErrorCode.MP_TASK_FAILED;
            try
            {
                // The mode check comes first here, before any data is read or any prompt is shown.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox($"{MethodBase.GetCurrentMethod().Name}",
                        "Please Exit Current Mode And Try Again!.", "MeasurePro Handle", MessageBoxButton.OK, MessageBoxImage.Error, false, "AlignPlaneLinePointFunc");
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }

                var points = TreeModel.GetAllPointFeature();

                bool alignOffline = true;
                // Without point features the offline choice is skipped and the online path is
                // taken without asking.
                if (points == null || points.Count < 1)
                {
                    alignOffline = false;
                }

                if (alignOffline)
                {
                    MessageBoxResult response = MessageBoxResult.Cancel;
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        response = MeasureProUtilities.DisplayMessageBox($"{MethodBase.GetCurrentMethod().Name}",
                                                                            Properties.Resources.PopUpPLPAlignOfflineOrOnlineText + Environment.NewLine +
                                                                            Properties.Resources.PopUpPLPAlignOfflineOrOnlineTextYes + "\n" +
                                                                            Properties.Resources.PopUpPLPAlignOfflineOrOnlineTextNo + "\n" +
                                                                            Properties.Resources.PopUpPLPAlignOfflineOrOnlineTextCancel,
                                                                            Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, false, "AlignPlaneLinePointFunc");
                    }, true);

                    // Yes means offline and No means online; Cancel or closing the box returns
                    // MP_TASK_CANCELLED.
                    switch (response)
                    {
                        case MessageBoxResult.Yes:
                            alignOffline = true;
                            break;
                        case MessageBoxResult.No:
                            alignOffline = false;
                            break;
                        default:
                            return MPError.ErrorCode.MP_TASK_CANCELLED;
                    }
                }

                if (!alignOffline)
                {
                    bool setTool = false;
                    // The tool question is asked only when no active laser tracker is found. With
                    // a tracker present, setTool stays false without a prompt.
                    if (GetActiveLaserTracker("LaserTracker") == null)
                    {
                        MessageBoxResult response = MessageBoxResult.Cancel;
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            response = MeasureProUtilities.DisplayMessageBox($"{MethodBase.GetCurrentMethod().Name}",
                                                                                Properties.Resources.PopUpPLPVLText + Environment.NewLine +
                                                                                Properties.Resources.PopUpPLPVLTextYes + "\n" +
                                                                                Properties.Resources.PopUpPLPVLTextNo + "\n" +
                                                                                Properties.Resources.PopUpPLPVLTextCancel,
                                                                                Properties.Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.YesNoCancel, MessageBoxImage.Question, false, "AlignPlaneLinePointFunc");
                        }, true);

                        // Yes sets setTool to true, No leaves it false, and anything else cancels
                        // before the model is created.
                        switch (response)
                        {
                            case MessageBoxResult.Yes:
                                setTool = true;
                                break;
                            case MessageBoxResult.No:
                                setTool = false;
                                break;
                            default:
                                return MPError.ErrorCode.MP_TASK_CANCELLED;
                        }
                    }
                    // Creating the model starts the online workflow. The exit-mode control is then
                    // shown so the user can leave it.
                    AlignPlaneLinePointModel = new(this, setTool);
                    
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        ExitCurrentModeVisibility = Visibility.Visible;
                    });
                }
                else
                {
                    // The offline window is opened non-modally, as on the 321 offline path.
                    MeasureProUtilities.InvokeUIAction(() =>
                    {
                        AlignmentPlaneLinePoint window = new(this);
                        window.Owner = MainWindow.Instance;
                        window.Show();
                    });
                }
                iReturn = MPError.ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            return iReturn;
        }
    }
}
