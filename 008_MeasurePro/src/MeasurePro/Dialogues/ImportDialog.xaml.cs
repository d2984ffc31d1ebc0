/*
 * Import dialog that wraps an ImportDialogViewModel: a constructor loads the file through the view
 * model, the user picks a format and confirms or cancels, and the caller then reads the parsed
 * points, scan path points or features through the Get methods. The buttons and the apply-to-all
 * checkbox only set the WindowCancelled, CancelAll, OkToAll and CheckedAll flags and close the
 * window. The caller checks these flags afterwards to decide whether to parse this file and
 * whether to repeat the choice for the remaining files. The Get methods share the one view model
 * built in the constructor, so they only make sense after a constructor has succeeded.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using LadarInterfaceCSharpWrapper;
using API.Globals;
using MeasurePro.Utilities;
using ErrorHandle = MeasurePro.Utilities.ErrorHandle;
using MeasurePro.ViewModels;
using static MeasurePro.Utilities.ErrorHandle.MPError;

namespace MeasurePro.Dialogues;

/// <summary>
/// Dialog box to present import details such as id column, X,Y, Z columns
/// </summary>
public partial class ImportDialog {
    #region Fields

    /// <summary>
    /// Created in either constructor and used as the DataContext; every public Get method delegates
    /// to it.
    /// </summary>
    readonly ImportDialogViewModel _importDialogViewModel;

    #endregion

    #region Properties

    /// <summary>
    /// Set to true by Window_Closing on every close; only the OK path sets it back to false, after
    /// closing.
    /// </summary>
    public bool WindowCancelled { get; private set; }

    /// <summary>
    /// Set when Cancel is pressed with the apply-to-all box checked, or by the cancel-all button
    /// whatever the checkbox state.
    /// </summary>
    public bool CancelAll { get; private set; }

    /// <summary>
    /// Set only by OK while CheckedAll is true.
    /// </summary>
    public bool OkToAll { get; private set; }

    /// <summary>
    /// Follows the apply-to-all checkbox through CheckBoxDoThis_Checked.
    /// </summary>
    public bool CheckedAll { get; set; }

    #endregion

    #region Constructors

    /// <summary>
    /// Used for point-cloud imports that may be one file of several; a nonzero result from
    /// Initialize counts as failure.
    /// </summary>
    public ImportDialog(string file_path, bool more_than_one_file, List<string> devicePositionNames) {
        try {
            InitializeComponent();
            _importDialogViewModel = new();
            _importDialogViewModel.DevicePositonNames = devicePositionNames;
            // throw new() raises a plain Exception so the catch below logs it and rethrows;
            // callers receive a new Exception with no message, and the original detail reaches
            // only the log.
            if (_importDialogViewModel.Initialize(file_path) != 0)
                throw new();
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            throw new();
        }

        try {
            DataContext = _importDialogViewModel;
            // The apply-to-all controls are shown only when more than one file is imported;
            // otherwise they keep their XAML visibility.
            if (more_than_one_file) _importDialogViewModel.DoForAllItemsVisibility = Visibility.Visible;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            throw new();
        }
    }

    private void dataGrid_AutoGeneratingColumn(object sender, DataGridAutoGeneratingColumnEventArgs e) {
    }

    /// <summary>
    /// Used when parsing settings are already known: they are given to the view model before
    /// Initialize reads the file. Initialize's return value is not checked here, so only an
    /// exception stops construction.
    /// </summary>
    public ImportDialog(string file_path, ImportingFileDetails importingFileDetails) {
        try {
            InitializeComponent();
            _importDialogViewModel = new();
            _importDialogViewModel.SetParsingDetails(importingFileDetails);
            _importDialogViewModel.Initialize(file_path);
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            throw new();
        }

        // This line is outside the try, so an exception here reaches the caller without being
        // logged.
        DataContext = _importDialogViewModel;
    }
    #endregion

    #region GUI Event Handlers
    void OkButton_Click(object sender, RoutedEventArgs e) {
        // Index 0 of the combo box means no RGB format has been chosen; the dialog stays open
        // until another entry is picked.
        if (comboBox.SelectedIndex == 0) {
            MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name,
                Properties.Resources.PopupPleaseChooseRGBValuesFormat,
                Properties.Resources.PopupMeasureProImportWizardHandle, MessageBoxButton.OK, MessageBoxImage.Hand);
            return;
        }

        if (CheckedAll) OkToAll = true;
        // Close raises Closing synchronously and Window_Closing sets WindowCancelled to true, so
        // the reset to false must come after Close for OK to count as accepted.
        Close();
        WindowCancelled = false;
    }

    #endregion

    #region Public API

    /// <summary>
    /// Get relevant Datas from file
    /// </summary>
    /// <param name="pointArray"> List of parsed points on file</param>
    /// <param name="parsed_details"> parsing details, minimum requirements for the features</param>
    /// <param name="PointNames"> point names extracted from file</param>
    /// <returns>ErrorCode if file is having any error in parsing; returns MP_NONE_ERROR if file is parsed Successfully</returns>
    public ErrorCode GetParsedData(ref List<PointInPointCloud> pointArray, ref ImportingFileDetails parsed_details, ref List<string> PointNames) {
        try {
            // The view model fills the ref lists, and the last argument is passed as null.
            // Whatever parsed_details held on entry is then replaced with the view model's current
            // details.
            var result = _importDialogViewModel.GetPointCloudParsedData(ref pointArray, ref PointNames, ref parsed_details, null);
            parsed_details = _importDialogViewModel.GetParsingDetails();
            return result;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            // Any exception is reported as a wrong file format instead of being passed on.
            return ErrorCode.MP_FILE_FORMAT_WRONG;
        }
    }

    /// <summary>
    /// Get relevant Datas from file
    /// </summary>
    /// <param name="parsed_details"> parsing details, minimum requirements for the features</param>
    /// <param name="scanPathPoints"> List of parsed scan path points on file</param>
    /// <returns>ErrorCode if file is having any error in parsing; returns MP_NONE_ERROR if file is parsed Successfully</returns>
    public ErrorCode GetGeneratedPathParsedData(ref ImportingFileDetails parsed_details, ref List<ScanPathPoint> scanPathPoints) {
        try {
            // The view model assigns scanPathPoints through an out parameter, so the caller's list
            // is replaced, not added to.
            var result = _importDialogViewModel.GetGeneratedPathParsedData(out scanPathPoints);
            parsed_details = _importDialogViewModel.GetParsingDetails();
            return result;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            return ErrorCode.MP_FILE_FORMAT_WRONG;
        }
    }

    /// <summary>
    /// Works like GetParsedData, but for feature imports: the view model fills featureBase,
    /// parsed_details is overwritten, and exceptions become MP_FILE_FORMAT_WRONG.
    /// </summary>
    public ErrorCode GetFeatureParsedData(ref ImportingFileDetails parsed_details, ref List<APIFeatureBase> featureBase) {
        try {
            var result = _importDialogViewModel.GetFeatureParsedData(ref featureBase);
            parsed_details = _importDialogViewModel.GetParsingDetails();
            return result;
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            return ErrorCode.MP_FILE_FORMAT_WRONG;
        }
    }


    void CancelButton_Click(object sender, RoutedEventArgs e) {
        try {
            // Without the apply-to-all box, cancelling affects only this file; WindowCancelled
            // stays true from the Closing handler.
            if (CheckedAll) CancelAll = true;
            Close();
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }

    public ImportingFileDetails GetParsingDetails() {
        try {
            return _importDialogViewModel.GetParsingDetails();
        }
        catch (Exception e) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + e.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + e.StackTrace);
            // Callers get null when the view model throws, so they must check the result for null.
            return null;
        }
    }
    #endregion

    #region Event Handlers

    private void Window_Closing(object sender, EventArgs e) {
        try {
            // Runs on every close, including OK; OkButton_Click relies on setting the flag back
            // afterwards.
            WindowCancelled = true;
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }

    void ImportKindComboBox_SelectionChanged() {
    }
    #endregion

    #region GUI Event Handlers

    #endregion

    void CancelAllButtonClick(object sender, RoutedEventArgs e) {
        try {
            // Unlike CancelButton_Click, this sets CancelAll whatever the checkbox state.
            CancelAll = true;
            Close();
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }

    /// <summary>
    /// This handler is wired to Checked and attaches itself to Unchecked, so the flag follows the
    /// checkbox state.
    /// </summary>
    void CheckBoxDoThis_Checked(object sender, RoutedEventArgs e) {
        try {
            if (sender is CheckBox checkBox) {
                // IsChecked is a nullable bool, so an indeterminate state counts as unchecked.
                CheckedAll = checkBox.IsChecked == true;
                // Removing before adding keeps exactly one Unchecked subscription however many
                // times Checked fires, so unchecking runs this handler once and clears the flag.
                checkBox.Unchecked -= CheckBoxDoThis_Checked;
                checkBox.Unchecked += CheckBoxDoThis_Checked;
            }
            else CheckedAll = !CheckedAll;
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }

    private void Window_Loaded(object sender, RoutedEventArgs e) {
    }

    public void OnDialogShow() {
        try {
            // Show opens the window without blocking and returns at once; the flags and parsed
            // data only make sense after the window has closed.
            Show();
        }
        catch (Exception exception) {
            ErrorHandle.LogError.logger.Error("Exception Message: " + exception.Message);
            ErrorHandle.LogError.logger.Error("Exception Stack Trace: " + exception.StackTrace);
        }
    }
}
