/*
 * Runs the best-fit alignment dialog, which aligns a chosen point cloud to a chosen CAD model from
 * pairs of picked points. Initialize fills both selection lists from the tree model and sets the
 * defaults. Start builds the split point-cloud and CAD views and empties the two pick lists; the Z
 * key undoes the last entry of the shared static pick collections. Fit sends both point lists and
 * the chosen names to the tree model with the 16-value matrix, then checks and summarizes that
 * matrix. A successful, finite fit sets FitSuccess, which Apply needs before it adds the resulting
 * frame to the chosen device positions. Apply and Cancel both hide the window, drop the Z key
 * handler and leave the current mode.
 */
using API.Globals;
using HPS;
using MeasurePro.Dialogues;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Threading;

namespace MeasurePro.ViewModels
{
    public class BestFitAlignmentViewModel : INotifyPropertyChanged
    {
        /// <summary>
        /// Set only when a fit returns status 0 with a finite matrix. It is reset to false at the
        /// start of every Fit, and Apply refuses to add a frame while it is false.
        /// </summary>
        private bool FitSuccess { get; set; } = false;
        /// <summary>
        /// The four pick collections are static, so every instance and any other class share them;
        /// this class only reads, trims and replaces them. The point-cloud and CAD lists are passed
        /// to the fit as pairs, so their counts must match.
        /// </summary>
        static public List<Point3D> pcPointsCollected { get; set; } = new List<Point3D>();
        static public List<Point3D> cadPointsCollected { get; set; } = new List<Point3D>();
        /// <summary>
        /// Undo reads both dictionaries from their last entry. The type stored under the last key
        /// decides whether the last point-cloud point or the last CAD point is removed.
        /// </summary>
        static public Dictionary<string, Point3D> pointsCollected { get; set; } = new Dictionary<string, Point3D>();
        static public Dictionary<string, FeatureNominalType> normalMeasuredCollected { get; set; } = new Dictionary<string, FeatureNominalType>();

        private string _AlignmentName;
        private bool _MakeNewFrameActive;
        private bool _AddToReport;
        /// <summary>
        /// The setters of AlignmentName, MakeNewFrameActive and AddToReport copy their values into
        /// this object. On Apply it is handed to the tree model together with the matrix.
        /// </summary>
        public API.Globals.AlignmentInfo AlignmentInfo { get; set; }
        private MainWindowM MainWindowM { get; set; }
        /// <summary>
        /// Chooses which half of the Start/Stop toggle the next click runs.
        /// </summary>
        private bool BestFitStarted { get; set; }
        /// <summary>
        /// Starts as identity. The same array is passed to the aligner, checked for NaN or
        /// infinity, summarized, and finally used on Apply.
        /// </summary>
        private double[] transformation_matrix { get; set; } = new double[16] { 1, 0, 0, 0, // Initialize to identity matrix
                                                                                0, 1, 0, 0,
                                                                                0, 0, 1, 0,
                                                                                0, 0, 0, 1 };
        /// <summary>
        /// Device positions that receive the alignment frame. It stays empty until the selection
        /// popup is confirmed, and it is kept so later popups can show these names as preselected.
        /// </summary>
        private List<string> DevicePositionNamesSelected = new List<string>();

        // Checkbox
        private bool _IsPreAlignChecked;

        // Combobox
        private System.Collections.ObjectModel.ObservableCollection<string> _PointCloudItemSource;
        /// <summary>
        /// Display path of the chosen point cloud, read by both Start and Fit when they run.
        /// </summary>
        private string _PointCloudSelectedValue;
        private System.Collections.ObjectModel.ObservableCollection<string> _CADItemSource;
        private string _CADItemSelectedValue;

        // Buttons
        private string _BestFitStartButtonContent;
        private bool _StartButtonIsEnabled;
        private bool _FitButtonIsEnabled;
        private string _ResultText;
        private DelegateCommand _StartStopCommand;
        private DelegateCommand _FitCommand;

        // Populate DevicePosition Combobox
        private DelegateCommand _PopulateDevicePositionsCommand;
        /// <summary>
        /// Stays collapsed unless the tree holds more than one device position.
        /// </summary>
        private Visibility _DevicePositionSelectionVisibility;
        private string _NumberOfSelectedDPValueText;

        /// <summary>
        /// Any exception is only logged and never rethrown, so an instance is returned even if
        /// setup failed.
        /// </summary>
        public BestFitAlignmentViewModel(MainWindowM mainWindowM)
        {
            try
            {
                MainWindowM = mainWindowM;
                Initialize();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///  Initialize all properties and Commands
        /// </summary>
        /// <returns>0 on success, -1 on failure</returns>
        public int Initialize()
        {
            try
            {
                // Commands
                this._FitCommand = new DelegateCommand(FitButtonFunc);
                this._StartStopCommand = new DelegateCommand(StartStopButtonFunc);

                // populate combobox
                PointCloudItemSource = new System.Collections.ObjectModel.ObservableCollection<string>();
                CADItemSource = new System.Collections.ObjectModel.ObservableCollection<string>();

                // Names come in the order the tree model returns them. The first name of each list
                // becomes the default selection further down.
                foreach (string pcInfo in MainWindowM.TreeModel.GetAllPCName())
                {
                    this.PointCloudItemSource.Add(pcInfo);
                }
                foreach (string cadInfo in MainWindowM.TreeModel.GetAllCADName())
                {
                    this.CADItemSource.Add(cadInfo);
                }

                // An empty list only shows an error here and execution continues. Indexing item 0
                // below then throws, the catch logs it, and Initialize returns -1 with the key
                // handler and device-position setup skipped.
                if (PointCloudItemSource.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox
                        (
                            MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpPleaseLoadPointCloudsToProceed,
                            Resources.PopUpMeasureProAlignmentHandle,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error,
                            false,
                            "Initialize",
                            true
                        );
                }

                if (CADItemSource.Count < 1)
                {
                    MeasureProUtilities.DisplayMessageBox
                        (
                            MethodBase.GetCurrentMethod().Name,
                            Resources.PopUpPleaseLoadCADToProceed,
                            Resources.PopUpMeasureProAlignmentHandle,
                            MessageBoxButton.OK,
                            MessageBoxImage.Error,
                            false,
                            "Initialize",
                            true
                        );
                }

                // Update the following value to ViewModel popup
                // ** Checkboxes **
                AlignmentInfo = new AlignmentInfo();
                // AlignmentInfo must exist before these three setters run, because each copies its
                // value into it; setting them earlier would throw a NullReferenceException.
                AddToReport = true;
                MakeNewFrameActive = true;
                AlignmentName = Resources.Alignment;

                // Setting true also enables the Start button through the setter. Only setting
                // false clears the shared pick collections.
                IsPreAlignChecked = true;

                // Result TextBox
                ResultText = "";

                //Best Fit
                BestFitStartButtonContent = Resources.Start;
                StartButtonIsEnabled = true;
                BestFitStarted = false;

                PointCloudSelectedValue = PointCloudItemSource[0];
                CADItemSelectedValue = CADItemSource[0];

                // Register for keyboard event 'Z'
                ToolGrid.ToolGridKeyboardPressEvent += new ToolGridKeyboardPresDelegate(ToolGrid_ToolGridKeyboardPressEvent);

                // Multiple DevicePositions selection menu
                _PopulateDevicePositionsCommand = new DelegateCommand(PopulateDevicePositionsCommandFunc);
                // The label starts with the resource text and is replaced by a count once the
                // selection popup is confirmed.
                NumberOfSelectedDPValueText = Resources.DialogueNumberOfSelectedDevicePositions;
                DevicePositionSelectionVisibility = Visibility.Collapsed;
                // With one device position or none the selector stays hidden; at least two names
                // make it visible.
                if (MainWindowM.TreeModel.GetDevicePositionNames().Count > 1)
                    DevicePositionSelectionVisibility = Visibility.Visible;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                return -1;
            }
            return 0;
        }

        /// <summary>
        ///     Event that would trigger when the Apply button is clicked in the pop up menu
        /// </summary>
        public void ApplyButtonFunc()
        {
            try
            {
                // Without a successful fit, the method shows an error and returns from inside the
                // try. The window then stays open and ExitCurrentModeFunc below is not reached.
                if (FitSuccess)
                {
                    // Builds the frame from the current matrix and AlignmentInfo and adds it to
                    // each device position in DevicePositionNamesSelected.
                    MainWindowM.TreeModel.AddFrameToMultipleDevicePositions(transformation_matrix, AlignmentInfo, DevicePositionNamesSelected);
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Properties.Resources.PopUpPleaseClickFitToAlignClickCancelToCloseThisWindowWithoutAlignment, Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "ApplyButtonFunc", true);
                    return;
                }

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindowM.MainWin.AlignmentWindowContent.Hide();
                });

                // Deregister for keyboard event 'Z'
                ToolGrid.ToolGridKeyboardPressEvent -= new ToolGridKeyboardPresDelegate(ToolGrid_ToolGridKeyboardPressEvent);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs after a normal finish and after a caught exception, but not after the early
            // return above.
            MainWindowM.ExitCurrentModeFunc(waitForEnd: false);
        }

        /// <summary>
        ///     Event that would trigger when the Cancel button is clicked in the pop up menu
        /// </summary>
        public void CancelButtonFunc()
        {
            try
            {
                // Removes the best-fit views and picked-point markers and clears the operation
                // mode whether or not a fit was made; the matrix is not applied.
                ToolGrid.DistroyViews(MainWindowM);
                ToolGrid.DistroyInsertPoints(MainWindowM);
                TreeModel.MPCurrentOperationMode = MPOperationMode.None;

                MeasureProUtilities.InvokeUIAction(() =>
                {
                    MainWindowM.MainWin.AlignmentWindowContent.Hide();
                });

                // Deregister for keyboard event 'Z'
                ToolGrid.ToolGridKeyboardPressEvent -= new ToolGridKeyboardPresDelegate(ToolGrid_ToolGridKeyboardPressEvent);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
            // Runs even if the teardown above threw, so the mode is left in every case.
            MainWindowM.ExitCurrentModeFunc(waitForEnd: false);
        }

        /// <summary>
        ///     Event that would trigger when the Fit button is clicked in the pop up menu
        /// </summary>
        public void FitButtonFunc()
        {
            try
            {
                // Local references to the shared static lists. Their items are paired for the fit,
                // so the first check requires equal counts; two empty lists also pass it.
                List<Point3D> pcPointsCollected = BestFitAlignmentViewModel.pcPointsCollected;
                List<Point3D> cadPointsCollected = BestFitAlignmentViewModel.cadPointsCollected;
                if (!pcPointsCollected.Count.Equals(cadPointsCollected.Count))
                {
                    // Example: with 4 point-cloud picks and 3 CAD picks the message reads "PC
                    // picked points 4 is not equal with CAD picked points 3", and nothing else
                    // happens.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, "PC picked points " + pcPointsCollected.Count.ToString() + " is not equal with CAD picked points " + cadPointsCollected.Count.ToString() , Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OK, MessageBoxImage.Error, false, "FitButtonFunc", true);
                    return;
                }

                LoadingAnimationModel.Instance.ShowAnimation(disable_ribbon: false, disableDataTree: false);
                // Cleared before the call, so a failed or non-finite fit cannot leave an earlier
                // success in place for Apply.
                FitSuccess = false;
                string pointCloudDisplayPath = PointCloudSelectedValue;
                string cadDisplayPath = CADItemSelectedValue;
                // Only status 0 counts as success below. The same matrix array is passed in and
                // read afterwards.
                int status = MainWindowM.TreeModel.AlignPCandCADTh(pointCloudDisplayPath, cadDisplayPath, transformation_matrix, pcPointsCollected, cadPointsCollected);

                LoadingAnimationModel.Instance.HideAnimation();

                // On a non-zero status, FitSuccess stays false and ResultText is left
                // unchanged, while the views below are still torn down.
                if (status == 0)
                {
                    // Check nan inf
                    if (MeasureProUtilities.IsNanOrInfinity(transformation_matrix))
                    {
                        // A non-finite matrix returns before the teardown. The views and picks
                        // stay in place for another try, and FitSuccess stays false.
                        MeasureProUtilities.DisplayMessageBox
                            (
                                MethodBase.GetCurrentMethod().Name,
                                Resources.PopUpAlignmentProcedureFailed,
                                Resources.PopUpMeasureProAlignmentHandle,
                                MessageBoxButton.OK,
                                MessageBoxImage.Error,
                                OverrideDisablePopUp: false,
                                "FitButtonFunc",
                                true
                            );
                        LogError.logger.Error("transformation_matrix contains NAN or Inf" + transformation_matrix.ToString());
                        return;
                    }

                    // The summary is built from the matrix first and FitSuccess is set last, so
                    // Apply is allowed only after the summary was produced.
                    ResultText = MeasureProUtilities.SummarizeFitInfo(transformation_matrix);
                    FitSuccess = true;
                }

                // Views and markers are removed and the mode reset after status 0 or a non-zero
                // status alike; only the NaN or infinity case skips this.
                ToolGrid.DistroyViews(MainWindowM);
                ToolGrid.DistroyInsertPoints(MainWindowM);
                TreeModel.MPCurrentOperationMode = MPOperationMode.None;

                pcPointsCollected = new List<Point3D>();
                cadPointsCollected = new List<Point3D>();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     Event that would trigger when the Start/Stop button is clicked in the pop up menu
        /// </summary>
        public void StartStopButtonFunc()
        {
            try
            {
                // The first click starts picking and the next one stops it; BestFitStarted holds
                // the state between clicks.
                if (!BestFitStarted)
                {
                    // Starting empties both static pick lists, so pairs from an earlier session
                    // are not fitted again.
                    pcPointsCollected = new List<Point3D>();
                    cadPointsCollected = new List<Point3D>();

                    string pointCloudDisplayPath = PointCloudSelectedValue;
                    string cadDisplayPath = CADItemSelectedValue;
                    // The point-cloud path goes to the tree model first. Then the mode switches to
                    // BestFit and the split views are built for both paths.
                    MainWindowM.TreeModel.GetPCPointsBestFit(pointCloudDisplayPath);

                    TreeModel.MPCurrentOperationMode = MPOperationMode.BestFit;
                    ToolGrid.CreateViews(MainWindowM, pointCloudDisplayPath, cadDisplayPath);
                    // Redraws both the front view and the canvas so the new views appear at once.
                    ToolGrid.HoopsSprocketControl.Canvas.GetFrontView().Update();
                    ToolGrid.HoopsSprocketControl.Canvas.Update();
                    BestFitStartButtonContent = Resources.Stop;
                    BestFitStarted = true;

                    // Shows the overlay hint that Z undoes a pick and Stop leaves the mode.
                    MainWindowM.VizOverlayContentVis = Visibility.Visible;
                    UpdateText(Resources.VizClickZToUndoToExitFromBestFitAlignmentModeClickStop);
                }
                else
                {
                    // Stopping asks for confirmation first. Cancel keeps picking active, with all
                    // picks and views in place.
                    var result = MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpCancellingWouldRemoveAllSelectedPoints + Resources.GenericMessDoYouWishToContinue, Resources.PopUpMeasureProAlignmentHandle, MessageBoxButton.OKCancel, MessageBoxImage.Error, false, "StartStopButtonFunc", true);
                    if (result == MessageBoxResult.Cancel)
                    {
                        return;
                    }

                    // Views are removed only when the layout has more than one layer, so a
                    // single-layer layout is left untouched.
                    if (ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetLayerCount() > 1)
                    {
                        ToolGrid.DistroyViews(MainWindowM);
                        ToolGrid.DistroyInsertPoints(MainWindowM);
                    }
                    BestFitStarted = false;
                    BestFitStartButtonContent = Resources.Start;

                    // Hides the overlay and clears its hint text, undoing what Start showed.
                    MainWindowM.VizOverlayContentVis = Visibility.Collapsed;
                    UpdateText("");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     Event that would trigger when the keyboard key events happened while in the best fit alignment mode.
        /// </summary>
        /// <param name="sender">Sender of the event</param>
        /// <param name="e">Event arguments containing name of the key and binding from application</param>
        private void ToolGrid_ToolGridKeyboardPressEvent(object sender, ToolGridKeyboardPressArgs e)
        {
            try
            {
                // Only the Z key triggers Undo; every other key is ignored here.
                if (e.e.Key == System.Windows.Input.Key.Z)
                {
                    Undo();
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     UpdateText to the message in textbox in viewport
        /// </summary>
        /// <param name="val">Value to be displayed</param>
        private void UpdateText(string val)
        {
            try
            {
                // Writes the viewport step text; an empty string clears the hint, as Stop does.
                MainWindowM.VizStepsContent = val;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        ///     Undo method to delete the most recently picked point
        /// </summary>
        private void Undo()
        {
            try
            {
                // Nothing happens when no picks are recorded. The last entry of pointsCollected
                // and the last entry of normalMeasuredCollected are treated as the same pick.
                if (pointsCollected.Count > 0)
                {
                    KeyValuePair<string, Point3D> pair = pointsCollected.Last();
                    KeyValuePair<string, FeatureNominalType> normalType = normalMeasuredCollected.Last();
                    pointsCollected.Remove(pair.Key);
                    // Deletes the marker drawn for that pick from the scene, using its key.
                    VisualizeUtilities.DeletePointBestFit(pair.Key);

                    // A Nominal entry removes the last CAD point and redraws the counter in
                    // attached view 1; a Measured entry does the same for the point cloud in view
                    // 0. Any other type only removes the dictionary entries.
                    if (normalType.Value == FeatureNominalType.Nominal)
                    {
                        Point3D cadPoint = cadPointsCollected.Last();
                        cadPointsCollected.Remove(cadPoint);
                        SegmentKey numberPtKey = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(1).GetSegmentKey().Subsegment("textString").Subsegment("countString", false);
                        // Flush removes the old count text, so the new number replaces it instead
                        // of drawing over it.
                        numberPtKey.Flush();

                        numberPtKey.GetVisibilityControl().SetText(true);
                        numberPtKey.GetTextAttributeControl().SetAlignment(Text.Alignment.TopLeft);
                        // Example: with three CAD picks, removing one redraws the counter as 2.
                        string displayTest1 = cadPointsCollected.Count.ToString();
                        TextKey numberPointTextKey1 = numberPtKey.InsertText(new HPS.Point(-0.9f, 0.9f, 0), displayTest1);

                        // The text is fitted to a region from x -0.9 to -0.6 at y 0.9, starting at
                        // the insertion point in the top-left corner, and drawn white.
                        HPS.Point[] regionPts = new HPS.Point[2] { new HPS.Point(-0.9f, 0.9f, 0), new HPS.Point(-0.6f, 0.9f, 0) };
                        bool includeDescent = true, best = false, resetRightMargin = true;
                        numberPointTextKey1.SetRegion(regionPts, Text.RegionAlignment.RegionCenter, Text.RegionFitting.Auto, includeDescent, best, resetRightMargin);
                        numberPointTextKey1.SetColor(new RGBAColor(1, 1, 1));

                        ToolGrid.HoopsSprocketControl.Canvas.Update();
                    }
                    else if (normalType.Value == FeatureNominalType.Measured)
                    {
                        Point3D pcPoint = pcPointsCollected.Last();
                        pcPointsCollected.Remove(pcPoint);
                        SegmentKey numberPtKey = ToolGrid.HoopsSprocketControl.Canvas.GetAttachedLayout().GetAttachedView(0).GetSegmentKey().Subsegment("textString").Subsegment("countString", false);
                        numberPtKey.Flush();
                        TextKey numberPointTextKey = new TextKey();

                        numberPtKey.GetVisibilityControl().SetText(true);
                        numberPtKey.GetTextAttributeControl().SetAlignment(Text.Alignment.TopLeft);
                        // Example: with five point-cloud picks, removing one redraws the counter
                        // as 4.
                        string displayTest = pcPointsCollected.Count.ToString();
                        numberPointTextKey = numberPtKey.InsertText(new HPS.Point(-0.9f, 0.9f, 0), displayTest);

                        HPS.Point[] regionPts = new HPS.Point[2] { new HPS.Point(-0.9f, 0.9f, 0), new HPS.Point(-0.6f, 0.9f, 0) };
                        bool includeDescent = true, best = false, resetRightMargin = true;
                        numberPointTextKey.SetRegion(regionPts, Text.RegionAlignment.RegionCenter, Text.RegionFitting.Auto, includeDescent, best, resetRightMargin);
                        numberPointTextKey.SetColor(new RGBAColor(1, 1, 1));

                        ToolGrid.HoopsSprocketControl.Canvas.Update();
                    }
                    // Removes the type entry after its point, keeping both dictionaries the same
                    // length.
                    normalMeasuredCollected.Remove(normalType.Key);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #region Getter and Setter

        // Checkbox
        public string AlignmentName
        {
            get { return _AlignmentName; }
            // Each of these three setters also copies its value into AlignmentInfo, so
            // AlignmentInfo must be assigned before any of them is first set.
            set { _AlignmentName = value; RaisedPropertyChanged("AlignmentName"); AlignmentInfo.AlignmentName = value; }
        }

        public bool MakeNewFrameActive
        {
            get { return _MakeNewFrameActive; }
            set { _MakeNewFrameActive = value; RaisedPropertyChanged("MakeNewFrameActive"); AlignmentInfo.MakeNewFrameActive = value; }
        }

        public bool AddToReport
        {
            get { return _AddToReport; }
            set { _AddToReport = value; RaisedPropertyChanged("AddToReport"); AlignmentInfo.AddToReport = value; }
        }

        public bool IsPreAlignChecked
        {
            get { return _IsPreAlignChecked; }
            set
            {
                _IsPreAlignChecked = value;
                // The Start button follows the checkbox. Unchecking disables it and replaces all
                // four shared pick collections with empty ones, discarding every pick; checking
                // again does not restore them.
                StartButtonIsEnabled = value;

                if (_IsPreAlignChecked == false)
                {
                    pcPointsCollected = new List<Point3D>();
                    cadPointsCollected = new List<Point3D>();
                    pointsCollected = new Dictionary<string, Point3D>();
                    normalMeasuredCollected = new Dictionary<string, FeatureNominalType>();
                }

                RaisedPropertyChanged("IsPreAlignChecked");
            }
        }

        // Combobox
        public System.Collections.ObjectModel.ObservableCollection<string> PointCloudItemSource
        {
            get { return _PointCloudItemSource; }
            set
            {
                _PointCloudItemSource = value;
                RaisedPropertyChanged("PointCloudItemSource");
            }
        }

        public string PointCloudSelectedValue
        {
            get { return _PointCloudSelectedValue; }
            set
            {
                // No validation happens here; Start and Fit read this value as a display path when
                // they run.
                _PointCloudSelectedValue = value;
                RaisedPropertyChanged("PointCloudSelectedValue");
            }
        }

        public System.Collections.ObjectModel.ObservableCollection<string> CADItemSource
        {
            get { return _CADItemSource; }
            set
            {
                _CADItemSource = value;
                RaisedPropertyChanged("CADItemSource");
            }
        }

        public string CADItemSelectedValue
        {
            get { return _CADItemSelectedValue; }
            set
            {
                _CADItemSelectedValue = value;
                RaisedPropertyChanged("CADItemSelectedValue");
            }
        }

        // Buttons
        public string BestFitStartButtonContent
        {
            get { return _BestFitStartButtonContent; }
            set
            {
                _BestFitStartButtonContent = value;
                RaisedPropertyChanged("BestFitStartButtonContent");
            }
        }

        public bool StartButtonIsEnabled
        {
            get { return _StartButtonIsEnabled; }
            set
            {
                _StartButtonIsEnabled = value;
                RaisedPropertyChanged("StartButtonIsEnabled");
            }
        }

        public bool FitButtonIsEnabled
        {
            get { return _FitButtonIsEnabled; }
            set
            {
                _FitButtonIsEnabled = value;
                RaisedPropertyChanged("FitButtonIsEnabled");
            }
        }

        public string ResultText
        {
            get { return _ResultText; }
            set { _ResultText = value; RaisedPropertyChanged("ResultText"); }
        }

        public ICommand StartStopCommand
        {
            get { return _StartStopCommand; }
        }
        public ICommand FitCommand
        {
            get { return _FitCommand; }
        }

        // Populate menu for selecting multiple DevicePositions to add alignment frame
        public ICommand PopulateDevicePositionsCommand { get { return _PopulateDevicePositionsCommand; } }

        public Visibility DevicePositionSelectionVisibility
        {
            get { return _DevicePositionSelectionVisibility; }
            set { _DevicePositionSelectionVisibility = value; RaisedPropertyChanged("DevicePositionSelectionVisibility"); }
        }

        public string NumberOfSelectedDPValueText
        {
            get { return _NumberOfSelectedDPValueText; }
            set { _NumberOfSelectedDPValueText = value; RaisedPropertyChanged(nameof(NumberOfSelectedDPValueText)); }
        }
        #endregion

        #region Event handler, property changed

        public event PropertyChangedEventHandler PropertyChanged;

        protected void RaisedPropertyChanged(string propertyName)
        {
            // With no subscribers PropertyChanged is null, and the call is skipped.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        #endregion
        /// <summary>
        /// Multiple DevicePositions selection menu
        /// </summary>
        private void PopulateDevicePositionsCommandFunc()
        {
            try
            {
                // The list is read fresh each time the popup opens, so positions added since the
                // last opening appear.
                List<string> devicePositions = MainWindowM.TreeModel.GetDevicePositionNames();
                var popup = new PopUpDialogWithTextBoxList(this, Resources.PopUpSelectDevicePositionsToAddAlignmentFrames);
                // Multiple selection lets several device positions receive the same frame.
                popup.listBox.SelectionMode = SelectionMode.Multiple;

                // Populate items and select the previously selected items
                foreach (var devicePosition in devicePositions)
                {
                    popup.listBox.Items.Add(devicePosition);
                    if (DevicePositionNamesSelected.Contains(devicePosition))
                    {
                        // Preselection is queued at Loaded priority instead of being applied
                        // directly, so it runs once ShowDialog pumps the dispatcher and the list
                        // box has loaded. Saved names no longer in the tree have no item and are
                        // not shown.
                        Application.Current.Dispatcher.BeginInvoke(DispatcherPriority.Loaded, new Action(() => { popup.listBox.SelectedItems.Add(devicePosition); }));
                    }
                }

                popup.ShowDialog();

                // Only a confirmed dialog replaces the selection; cancelling keeps the previous
                // names and label.
                if (popup.CancelledClicked == false)
                {
                    // An empty confirmed selection also replaces the list, giving a count of 0.
                    DevicePositionNamesSelected = popup.listBox.SelectedItems.Cast<string>().ToList();
                    UpdateNumberOfDevicesPositionSelectedLabel(DevicePositionNamesSelected.Count);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Updates the label showing the number of selected device positions
        /// </summary>
        /// <param name="count"> Number of selected device positions </param>
        private void UpdateNumberOfDevicesPositionSelectedLabel(int count)
        {
            try
            {
                // For a count of 2 this reads "Number Of Selected Device Positions: 2", and the
                // same text is logged.
                NumberOfSelectedDPValueText = "Number Of Selected Device Positions: " + count.ToString();
                LogError.logger.Info("Number Of Selected Device Positions: " + count.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }
    }
}
