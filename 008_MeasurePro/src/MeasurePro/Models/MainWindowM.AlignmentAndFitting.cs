/*
 * Command entry points for frame construction, alignment, scale bar checks, reporting, point-cloud
 * fitting, selection-driven fitting and named feature fits. Most methods that return an ErrorCode
 * start at MP_TASK_FAILED, do their work (often on the UI thread through
 * MeasureProUtilities.InvokeUIAction), and switch to MP_TASK_SUCCESS only if nothing throws. Any
 * exception is logged with its message and stack trace instead of propagating. Several entry
 * points refuse to start unless TreeModel.MPCurrentOperationMode is None, showing a message box
 * first. ScaleBarCheck stores the window it opens in ScaleBarCheckWindow, which ScaleBarCheckClose
 * later uses, so the two are called in that order. The Fit* methods build a feature from
 * FeatureDetails, hand it to FeaturesModel, and report the outcome to
 * MeasureProCommandManager.CommandFinished.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Threading;

using API.Globals;
using MeasurePro.CommandManager;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;

namespace MeasurePro.Models;
public partial class MainWindowM : WithNotification
{
    /// <summary>
    /// Starts frame construction by creating a new ConstructFrameModel bound to this model, which
    /// replaces any instance already held, and shows the exit-mode button. A success result only
    /// means the model was created, not that a frame exists yet.
    /// </summary>
    public MPError.ErrorCode ConstructFrameFunc()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            // Another mode must be exited first; the user is told so, and a distinct code lets
            // callers tell this case apart from a general failure.
            if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseExitCurrentModeAndTryAgain, Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
            }
            MeasureProUtilities.InvokeUIAction(delegate
            {
                ExitCurrentModeVisibility = Visibility.Visible;
                ConstructFrameModel = new ConstructFrameModel(this);
            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    /// <summary>
    /// Forwards to TreeModel.ConstructFrameWithMatrix on the UI thread. Unlike ConstructFrameFunc,
    /// it does not check the current operation mode first.
    /// </summary>
    public MPError.ErrorCode ConstructFrameWithMatrixFunc()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                TreeModel.ConstructFrameWithMatrix();
            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    
    #region Align
    /// <summary>
    /// Opens the AlignWithMatrix dialog modally for the active device position, owned by the main
    /// window. Unlike the other dialog openers here, it does not go through InvokeUIAction, so the
    /// window is created on the calling thread. It returns no result, and failures are only logged.
    /// </summary>
    public void AlignMatrixCADGroup()
    {
        try
        {
            new Dialogues.AlignWithMatrix(MainWinM, "Alignment", TreeModel.GetActiveDevicePositionName(),true)
            {
                Owner = MainWindow.Instance
            }.ShowDialog();

        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Opens best-fit alignment of point clouds to CAD after three guards, checked in order: no
    /// other mode is active, at least one point cloud is loaded, and at least one CAD is loaded.
    /// The first guard that fails shows its message and stops the method.
    /// </summary>
    public void AlignPCCADNewCADGroup()
    {
        try
        {
            if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseExitCurrentModeAndTryAgain, Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (TreeModel.GetAllPCName().Count < 1)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseLoadPointCloudsToProceed, Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                return;
            }
            if (TreeModel.GetAllCADName().Count < 1)
            {
                MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseLoadCADToProceed, Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Hand);

                return;
            }
            // A null view model marks first use, so the user control is built. On later calls the
            // existing view model is reinitialised instead of being rebuilt, and then the tab is
            // shown.
            if (MainWin.BestFitAlignWindow.BestFitAlignmentViewModel == null)
            {
                MainWin.BestFitAlignWindow.SetBestFitAlignmentUserControl();
            }
            else
            {
                MainWin.BestFitAlignWindow.BestFitAlignmentViewModel.Initialize();
            }
            MainWin.DisplayBestFitAlignTab();
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Shows the feature-based AlignWithFeatures dialog modally on the UI thread. The success code
    /// reflects only that no exception escaped, not what the user did in the dialog.
    /// </summary>
    public MPError.ErrorCode AlignDevicePostionUsingFeatureCommandFunc()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                new Dialogues.AlignWithFeatures(MainWinM, "Alignment", false)
                {
                    Owner = MainWindow.Instance
                }.ShowDialog();

            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    /// <summary>
    /// Runs 3-2-1 alignment either offline, by opening the Alignment321 dialog with points already
    /// measured, or online, by starting an Align321PickHandle that picks from an instrument.
    /// showResultsWindowAtTheEnd is passed only to the online pick handle.
    /// </summary>
    public MPError.ErrorCode Alignment321CADGroupFunc(bool showResultsWindowAtTheEnd = true)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            List<PointFeature> allPoints = TreeModel.GetAllPointFeature();
            List<CAD> allCADs = TreeModel.GetAllCAD();
            bool showDialog = true;
            // The choice popup is skipped only when there are neither point features nor CADs,
            // which goes straight to the online path. For example, 0 points and 0 CADs skips it,
            // but 3 points with 0 CADs still shows it.
            if (allPoints == null || allPoints.Count < 1)
            {
                if (allCADs == null || allCADs.Count < 1)
                    showDialog = false;
            }
            string selectedCad = string.Empty;
            List<string> cads = TreeModel.GetAllCADName();
            if (showDialog)
            {
                Dialogues.PopUpDialogWithTextBoxThreeButtonsCombobox popUp = new Dialogues.PopUpDialogWithTextBoxThreeButtonsCombobox("321 Alignment", "Do you wish to Align offline by using already measured points or online by connecting to an Instrument and measure?\n\n", cads);
                popUp.ShowDialog();
                var buttonClicked = popUp.MessageButtonClicked;
                selectedCad = popUp.SelectedCombobox;
                // Cancel, or any unexpected button value, returns MP_TASK_CANCELLED before any
                // tree visibility is changed.
                switch (buttonClicked)
                {
                    case Dialogues.MessageButtonClicked.OfflineSelected:
                        showDialog = true;
                        break;  
                    case Dialogues.MessageButtonClicked.OnlineSelected:
                        showDialog = false;
                        break;
                    case Dialogues.MessageButtonClicked.Cancel:
                    default:
                        return MPError.ErrorCode.MP_TASK_CANCELLED;
                }
            }
            // With more than one CAD, every CAD except the selected one is hidden, both in backend
            // data and in the tree nodes. For example, CADs A, B and C with B selected hides A and
            // C. With a single CAD, nothing is hidden.
            if (cads.Count > 1)
            {
                List<string> hideCads = cads.Except(new List<string> { selectedCad }).ToList();
                TreeModel.TreeViewModel.ShowHideTreeNodeAndBackendDataByName(hideCads, false);
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    TreeModel.TreeViewModel.HideOnlyTreeNodeByName(hideCads);
                }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            }
            // The chosen CAD is made visible in both places, whatever the count.
            TreeModel.TreeViewModel.ShowHideTreeNodeAndBackendDataByName( selectedCad, true);
            // In the online path the pick handle keeps the selected CAD name, and the exit-mode
            // button is shown so the user can leave picking. This path has no operation-mode
            // check.
            if (!showDialog)
            {
                Align321PickHandle = new Align321PickHandle(this, showResultsWindowAtTheEnd);
                Align321PickHandle.CADSelectedName = selectedCad;
                MeasureProUtilities.InvokeUIAction(delegate
                {
                    ExitCurrentModeVisibility = System.Windows.Visibility.Visible;
                }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);

            }
            else
            {
                // This check runs after the visibility changes above, so those changes stay in
                // place when it returns early.
                if (TreeModel.MPCurrentOperationMode != MPOperationMode.None)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseExitCurrentModeAndTryAgain, Resources.PopUpMeasureProHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
                    return MPError.ErrorCode.MP_TASK_CURRENT_MODE_NOT_NONE;
                }
                // Show is modeless, so success is returned while the alignment dialog is still
                // open.
                new Dialogues.Alignment321(this, "Alignment")
                {
                    Owner = MainWindow.Instance
                }.Show();
            }

            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    /// <summary>
    /// Opens a modeless scale bar check window and keeps it in ScaleBarCheckWindow for
    /// ScaleBarCheckClose. A nominal or deviation of 0 means "use the saved setting", so an
    /// explicit zero cannot be requested. The values are applied after the window is shown.
    /// </summary>
    public MPError.ErrorCode ScaleBarCheck(double nominal = 0, double deviation = 0)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                ScaleBarCheckWindow = new Dialogues.ScaleBarCheck(this);
                ScaleBarCheckWindow.Owner = MainWindow.Instance;
                ScaleBarCheckWindow.Show();
                // Example: ScaleBarCheck(1000) uses 1000 as the nominal value and takes the
                // deviation from MPSettings.ScaleBarTestDeviationValue.
                if (nominal == 0)
                    nominal = Convert.ToDouble(MPSettings.ScaleBarTestNominalValue);
                ScaleBarCheckWindow.SetNominal(nominal);
                if (deviation == 0)
                    deviation = Convert.ToDouble(MPSettings.ScaleBarTestDeviationValue);
                ScaleBarCheckWindow.SetDeviation(deviation);
            }, showWaitCursor: true, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    /// <summary>
    /// Finishes the check started by ScaleBarCheck using the stored window. The export has to
    /// happen before Close, while the window's data is still available.
    /// </summary>
    public MPError.ErrorCode ScaleBarCheckClose(bool export)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                if (export)
                    ScaleBarCheckWindow.ExportDataReport();
                ScaleBarCheckWindow.Close();

            }, showWaitCursor: true, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    #endregion //Align

    #region Reporting
    /// <summary>
    /// The reporting methods are thin wrappers that forward to TreeModel on the UI thread. Their
    /// success code means only that the call did not throw.
    /// </summary>
    public MPError.ErrorCode EditReportControlTemplate()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                TreeModel.EditReportControlTemplate();
            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    /// <summary>
    /// Same wrapper pattern, forwarding to TreeModel.EditDefaultReportDetails.
    /// </summary>
    public MPError.ErrorCode EditDefaultReportDetails()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                TreeModel.EditDefaultReportDetails();
            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    /// <summary>
    /// Same wrapper pattern, forwarding to TreeModel.OpenReportStatAnalysis.
    /// </summary>
    public MPError.ErrorCode OpenReportStatAnalysis()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                TreeModel.OpenReportStatAnalysis();
            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    #endregion

    #region Fitting
    /// <summary>
    /// Shows the FitPointClouds dialog modally on the UI thread. Unlike the alignment dialogs, it
    /// sets no Owner.
    /// </summary>
    public MPError.ErrorCode FitPointClouds()
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            MeasureProUtilities.InvokeUIAction(delegate
            {
                var msg = new Dialogues.FitPointClouds(this);

                msg.ShowDialog();
            }, showWaitCursor: false, dispatcherPriority: DispatcherPriority.Normal);
            errorCode = MPError.ErrorCode.MP_TASK_SUCCESS;
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        return errorCode;
    }
    #endregion //Fitting

    #region Selection
    /// <summary>
    /// Asks for a target file, defaulting to SelectedPoints.txt in the folder RapidScanUtility
    /// returns for "Point", and shows the loading animation if the user confirms.
    /// </summary>
    public void SaveSelectionTh()
    {
        try
        {
            Microsoft.Win32.SaveFileDialog saveFileDialog = new Microsoft.Win32.SaveFileDialog
            {
                InitialDirectory = RapidScanUtility.GetOpenFolder(null, "Point"),
                Title = "Save selected point cloud file",
                DefaultExt = "txt",
                FileName = "SelectedPoints.txt",
            };

            // ShowDialog returns a nullable bool, so comparing with true treats both cancel
            // (false) and null as no.
            if (saveFileDialog.ShowDialog() == true)
            {
                LoadingAnimationModel.Instance.ShowAnimation(false, false);
            }
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
        // This is outside the try/catch, so the animation is hidden after a cancel, a save, or an
        // exception.
        LoadingAnimationModel.Instance.HideAnimation();
    }
    public void SmoothSelectionTh(float size, int iteration)
    {
    }
    public void SelectionFitting()
    {
    }
    
    /// <summary>
    /// Only prepares point fitting: it switches the tree data to index 0 and tells the user how to
    /// pick a point. No feature is created here.
    /// </summary>
    public void SelectionPointFitting()
    {
        try
        {
            MainWin.ChangeTreeDataIndex(0);
            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpToFitAPointHoldCtrlAndClickOnTheDesiredPointOverPointCloudsOrCAD, Resources.PopUpMeasureProSelectionHandle, MessageBoxButton.OK, MessageBoxImage.Information);
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Plane, circle, sphere, line and cylinder selection fitting share one pattern: show the
    /// feature-details dialog for that type, then switch to the features tab.
    /// </summary>
    public void SelectionPlaneFitting()
    {
        try
        {
            FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Plane, "Plane");
            MainWin.DisplayFeaturesTab();
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Same pattern as plane fitting, for FeatureType.Circle.
    /// </summary>
    public void SelectionCircleFitting()
    {
        try
        {
            FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Circle, "Circle");
            MainWin.DisplayFeaturesTab();
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Same pattern as plane fitting, for FeatureType.Sphere.
    /// </summary>
    public void SelectionSphereFitting()
    {
        try
        {
            FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Sphere, "Sphere");
            MainWin.DisplayFeaturesTab();
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Same pattern as plane fitting, for FeatureType.Line.
    /// </summary>
    public void SelectionLineFitting()
    {
        try
        {
            FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Line, "Line");
            MainWin.DisplayFeaturesTab();
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Same pattern as plane fitting, for FeatureType.Cylinder.
    /// </summary>
    public void SelectionCylinderFitting()
    {
        try
        {
            FeaturesModel.DisplayFeatureDetailsDialogBeforeFit(FeatureType.Cylinder, "Cylinder");
            MainWin.DisplayFeaturesTab();
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    /// <summary>
    /// Cone fitting differs from the other shapes. It switches the tree data to index 1 and updates
    /// the feature options for cones, with no details dialog and no tab switch.
    /// </summary>
    public void SelectionConeFitting()
    {
        try
        {
            MainWin.ChangeTreeDataIndex(1);
            FeaturesModel.UpdateFeaturesOptionsBasedOnSelection(FeatureType.Cone);
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
        }
    }
    #endregion Selection
}

public partial class MainWindowM : WithNotification
{
    /// <summary>
    /// Fits a named plane with the given fitting type and outlier rejection. The command is
    /// recorded with its arguments in parameter order and with the fit's own result code, including
    /// failure codes.
    /// </summary>
    public MPError.ErrorCode FitPlane(string planeName, FittingType fittingType, double outlierRejection)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            Plane3d planeFeature1 = new Plane3d(new FeatureDetails(planeName, FeatureType.Plane, fittingType, outlierRejection));
            // The result comes from FeaturesModel, so any of its codes can be returned here, not
            // just success or failure.
            errorCode = FeaturesModel.FitPlane(planeFeature1, true);
            MeasureProCommandManager.CommandFinished("Fit Plane", new object[] { planeName, fittingType, outlierRejection }, errorCode);
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            // On an exception the command is closed with the boolean overload, and the method
            // returns MP_TASK_FAILED.
            MeasureProCommandManager.CommandFinished("Fit Plane", false);
        }

        return errorCode;
    }
    /// <summary>
    /// Fits a circle, optionally constrained to an existing plane feature named in planeConstraint,
    /// together with a radius constraint.
    /// </summary>
    public MPError.ErrorCode FitCircle(string circleName, FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            FeatureDetails featureDetails = new FeatureDetails(circleName, FeatureType.Circle, fittingType, outlierRejection, radiusConstraint, planeConstraint);
            Circle3d circleFeature = new Circle3d(featureDetails);
            Plane3d plane = null;
            // The plane is looked up only when the details carry a constraint name. The as cast
            // yields null if the feature found is not a Plane3d, and null is then passed to
            // FitCircle.
            if (featureDetails.PlaneConstraintUsedName != "")
            {
                plane = FeaturesModel.GetFeature(featureDetails.PlaneConstraintUsedName) as Plane3d;
            }
            errorCode = FeaturesModel.FitCircle(circleFeature, plane);
            MeasureProCommandManager.CommandFinished("Fit Circle", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint }, errorCode);
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            MeasureProCommandManager.CommandFinished("Fit Circle", false);
        }
        return errorCode;
    }

    /// <summary>
    /// circleName is passed as the sphere's feature name. The sphere takes a radius constraint but
    /// no plane constraint.
    /// </summary>
    public MPError.ErrorCode FitSphere(string circleName, FittingType fittingType, double outlierRejection, double radiusConstraint)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            Sphere sphereFeature = new Sphere(new FeatureDetails(circleName, FeatureType.Sphere, fittingType, outlierRejection, radiusConstraint));
            errorCode = FeaturesModel.FitSphere(sphereFeature);
            MeasureProCommandManager.CommandFinished("Fit Sphere", new object[] { circleName, fittingType, outlierRejection, radiusConstraint }, errorCode);
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            MeasureProCommandManager.CommandFinished("Fit Sphere", false);
        }
        return errorCode;
    }
    /// <summary>
    /// Same construction as FitSphere, producing a CylinderFeature and calling
    /// FeaturesModel.FitCylinder.
    /// </summary>
    public MPError.ErrorCode FitCylinder(string circleName, FittingType fittingType, double outlierRejection, double radiusConstraint)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;

        try
        {
            CylinderFeature cylinderFeature = new CylinderFeature(new FeatureDetails(circleName, FeatureType.Cylinder, fittingType, outlierRejection, radiusConstraint));
            errorCode = FeaturesModel.FitCylinder(cylinderFeature);
            MeasureProCommandManager.CommandFinished("Fit Cylinder", new object[] { circleName, fittingType, outlierRejection, radiusConstraint }, errorCode);

        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            MeasureProCommandManager.CommandFinished("Fit Cylinder", false);
        }
        return errorCode;
    }

    /// <summary>
    /// Mirrors FitCircle, including the optional plane lookup, but builds a SlotFeature of
    /// FeatureType.Slot.
    /// </summary>
    public MPError.ErrorCode FitSlot(string circleName, FittingType fittingType, double outlierRejection, double radiusConstraint, string planeConstraint)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            FeatureDetails featureDetails = new FeatureDetails(circleName, FeatureType.Slot, fittingType, outlierRejection, radiusConstraint, planeConstraint);
            SlotFeature slotFeature = new SlotFeature(featureDetails);
            Plane3d plane = null;
            if (featureDetails.PlaneConstraintUsedName != "")
            {
                plane = FeaturesModel.GetFeature(featureDetails.PlaneConstraintUsedName) as Plane3d;
            }
            errorCode = FeaturesModel.FitSlot(slotFeature, plane);
            MeasureProCommandManager.CommandFinished("Fit Slot", new object[] { circleName, fittingType, outlierRejection, radiusConstraint, planeConstraint }, errorCode);
        }

        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            MeasureProCommandManager.CommandFinished("Fit Slot", false);
        }
        return errorCode;
    }

    /// <summary>
    /// Fits a line segment from name, fitting type and outlier rejection only, with no radius or
    /// plane constraint.
    /// </summary>
    public MPError.ErrorCode FitLine(string circleName, FittingType fittingType, double outlierRejection)
    {
        MPError.ErrorCode errorCode = MPError.ErrorCode.MP_TASK_FAILED;
        try
        {
            Segment3d lineFeature = new Segment3d(new FeatureDetails(circleName, FeatureType.Line, fittingType, outlierRejection));
            errorCode = FeaturesModel.FitLine(lineFeature);
            MeasureProCommandManager.CommandFinished("Fit Line", new object[] { circleName, fittingType, outlierRejection }, errorCode);
        }
        catch (Exception ex)
        {
            LogError.logger.Error("Exception Message: " + ex.Message);
            LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            MeasureProCommandManager.CommandFinished("Fit Line", false);
        }

        return errorCode;
    }
}
