/*
 * Runs a five-step dialog that works out how a LADAR instrument relates to the accessory of the
 * laser tracker it is paired with, then saves that relation to a .prm parameter file. Tree-model
 * and LADAR events feed two sets of parallel data: stored Point3D lists and bound display strings.
 * Tracker points, LADAR sphere centres and an accessory pose fill these sets, and each step's
 * colour turns green once it has enough data. The step expanders are mutually exclusive, and which
 * one is open decides where an incoming tracker point goes. A best-fit calculation must succeed
 * before a save writes the file. OnClosing detaches the tree and LADAR handlers when the window
 * goes away.
 */
using API.Globals;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using MathNet.Numerics.LinearAlgebra;
using MathNet.Numerics.LinearAlgebra.Double;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities.ErrorHandle;
using static MeasurePro.DialoguesModels.MeasureProSetting;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Linq;
using System.Reflection;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using System.IO;
using MeasurePro.Utilities;
using api_csharp.lt;
using System.Xml.Linq;
using System.Numerics;

namespace MeasurePro.DialoguesModels
{
    /// <summary>
    /// View model behind the dialog's bindings. Most settable properties raise PropertyChanged
    /// through RaisedPropertyChanged, and several raise it only when the value really changes.
    /// </summary>
    internal class LDi360IFCDialogModel : INotifyPropertyChanged
    {
        #region Private Member

        /// <summary>
        /// All instrument lookups, tree-model queries and UI commands go through this window
        /// object. The class never talks to hardware by itself.
        /// </summary>
        private MainWindowM mainWindow { get; set; }

        /// <summary>
        /// Step colours act as status flags. Red means the step's requirement is not met and green
        /// means it is. The thresholds are applied in the event handlers, the clear commands and
        /// the delete methods.
        /// </summary>
        private Brush _Step1BackgroundColor;
        private Brush _Step2BackgroundColor;
        private Brush _Step3BackgroundColor;
        private Brush _Step4BackgroundColor;
        private Brush _Step5BackgroundColor;

        /// <summary>
        /// The step setters keep these flags mutually exclusive. Step2 and Step4_3SMR also decide
        /// which list an incoming tracker point is added to.
        /// </summary>
        private bool _Step1IsExpanded;
        private bool _Step2IsExpanded;
        private bool _Step3IsExpanded;
        private bool _Step4IsExpanded;
        private bool _Step4_3SMRIsExpanded;
        private bool _Step5IsExpanded;
        /// <summary>
        /// Single and stable collection are the two tracker modes read by
        /// LTDataCollectionCommandFunc. LTDataCollectionContent holds the matching button label:
        /// Trigger, Start or Stop.
        /// </summary>
        private bool _LTSinglePointDataCollection;
        private bool _LTStablePointDataCollection;
        private bool _LTDataCollectionEnabled;
        private string _TrackerConnectButtonContent;
        private string _LADARConnectButtonContent;
        private string _LTDataCollectionContent;
        /// <summary>
        /// Stays null until an accessory matrix is formatted into it. VProbeDoneButtonCommandFunc
        /// uses a non-empty value as proof that an accessory pose was captured.
        /// </summary>
        private string _TextBoxi360Content = null;
        private string _FittinDetailsText = null;
        /// <summary>
        /// True from Start until Stop in stable mode. While it is true, the single-point mode
        /// cannot be switched.
        /// </summary>
        private bool StablePointDataCollectionStarted { get; set; }
        /// <summary>
        /// Identity means no accessory pose has been captured yet.
        /// CalculateTransformationCommandFunc refuses to run while the matrix still equals
        /// Identity. It is filled either from the probe matrix in Starti360PointCommandFunc or from
        /// the three-SMR frame.
        /// </summary>
        private Matrix4x4 LTAccessoryTransformationMatrix { get; set; } = Matrix4x4.Identity;
        /// <summary>
        /// The result of a successful fit, and the only matrix the save methods write. It stays
        /// Identity until CalculateTransformationCommandFunc succeeds.
        /// </summary>
        private Matrix4x4 LADAR2LTAccessoryTransformationMatrix { get; set; } = Matrix4x4.Identity;

        /// <summary>
        /// Each list is kept index-for-index with its display collection (ListBoxLT,
        /// ListBoxLT3SMRs, ListBoxLADAR). The delete methods remove the same index from both.
        /// </summary>
        private List<Point3D> LTPointsCollected { get; set; }
        private List<Point3D> LT3SMRsPointsCollected { get; set; }
        private List<Point3D> LDPointsCollected { get; set; }

        /// <summary>
        /// Copies of the display collections' counts, exposed for binding. They are reassigned
        /// after every add, clear or delete.
        /// </summary>
        private int _LTPointsCount;
        private int _LT3SMRPointsCount;
        private int _LDPointsCount;

        /// <summary>
        /// Set true only after the file is written and handed to the LADAR handle. Any exception
        /// during saving sets it false, so callers check it rather than the save's return value.
        /// </summary>
        public bool IFCFinishedAndSaved { get; set; } = false;

        /// <summary>
        /// Set by a successful fit. While it is false, every save method asks the user whether to
        /// stay on the window instead of writing a file.
        /// </summary>
        private bool CalibrationCalculationCompleted { get; set; } = false;

        /// <summary>
        /// All of these are created in InitializeBindings and exposed read-only through the
        /// ICommand properties further down.
        /// </summary>
        private DelegateCommand _TrackerConnectButtonCommad;
        private DelegateCommand _LADARConnectButtonCommad;
        private DelegateCommand _LTDataCollectionCommand;
        private DelegateCommand _OpenLDIxtevioCommand;
        private DelegateCommand _Starti360PointCommand;
        private DelegateCommand _LTDoneButtonCommand;
        private DelegateCommand _LDDoneButtonCommand;
        private DelegateCommand _LT3SMRsDoneButtonCommand;
        private DelegateCommand _vProbeDoneButtonCommand;
        private DelegateCommand _ListBoxLTClearAllCommand;
        private DelegateCommand _ListBoxLT3SMRsClearAllCommand;
        private DelegateCommand _ListBoxLADARClearAllCommand;
        private DelegateCommand _CalculateTransformationCommand;
        private DelegateCommand _SaveTransformationFileCommand;
        private DelegateCommand _PopulateDataFromProjectCommand;

        private ObservableCollection<String> _ListBoxLT;
        private ObservableCollection<String> _ListBoxLADAR;
        private ObservableCollection<String> _ListBoxLT3SMRs;
        /// <summary>
        /// These choose which fourth-step panel is shown: the accessory pose capture (i360 or STS)
        /// or three-SMR collection. The constructor sets them from the accessory model.
        /// </summary>
        private Visibility _SMRTransformationStep3SMRs;
        private Visibility _ProbeSTSTransformationStep;
        private string _Step4ExpanderProbeOrSTSText;
        private Visibility _CollectedPoints3SMRsVisibilty;
        private Visibility _CollectedPoints3SMRsMatrixVisibilty;
        /// <summary>
        /// LDInstrumentName comes from the constructor. LTInstrumentName is taken from the LADAR's
        /// ComboTrackerInstrumentName and stays empty when the LADAR is not found.
        /// </summary>
        private string LDInstrumentName { get; set; } = String.Empty;
        private string LTInstrumentName { get; set; } = String.Empty;

        /// <summary>
        /// Chosen once in the constructor from the tracker's accessory model. It selects which save
        /// method SaveTransformationFileCommandFunc calls.
        /// </summary>
        private LDLTComboStitchingAccessory LDLTComboStitchingAccessory { get; set; }
        #endregion

        #region Constructor

        /// <summary>
        /// Attaches the event handlers, sets the binding defaults, resolves the paired tracker and
        /// picks the accessory mode. Any exception is only logged, so the object may be left partly
        /// set up.
        /// </summary>
        public LDi360IFCDialogModel(MainWindowM mainWindow, string ldInstrumentName)
        {
            try
            {
                this.mainWindow = mainWindow;
                // These subscriptions are the only way measured points reach the dialog. OnClosing
                // detaches the tree and tool-ball handlers.
                TreeModel.PointFeatureAddedEvent += TreeModel_PointFeatureAddedEvent;
                TreeModel.FeatureAddedEvent += TreeModel_FeatureAddedEvent;
                LADARHandle.ToolBallDataCompleteEvent += LADARHandle_ToolBallDataCompleteEvent;
                MainWindowM.UnitsUpdateEvent += UnitsChangedUpdate;
                // Must run before the accessory switch below. That switch overrides the default
                // panel visibility and step-four text that InitializeBindings sets.
                InitializeBindings();
                LTPointsCollected = new List<Point3D>();
                LT3SMRsPointsCollected = new List<Point3D>();
                LDPointsCollected = new List<Point3D>();
                LDInstrumentName = ldInstrumentName;
                // The tracker name is read from the LADAR's combo setting. If the LADAR is
                // missing, LTInstrumentName stays empty and the GetLTInstrument lookup below uses
                // that empty name.
                var laderInstrument = mainWindow.GetLADARInstrument(LDInstrumentName);
                if (laderInstrument != null) LTInstrumentName = laderInstrument.ComboTrackerInstrumentName;
                var ltHandle = mainWindow.GetLTInstrument(LTInstrumentName);
                if (ltHandle != null)
                {
                    AccessoryModel accessoryModel = ltHandle.AccessoryModel;

                    // I360 selects the probe-matrix path. STS1 and STS2 select the STS path and
                    // change the step-four text.
                    if (accessoryModel == AccessoryModel.I360)
                    {
                        LDLTComboStitchingAccessory = LDLTComboStitchingAccessory.i360;
                    }
                    else if (accessoryModel == AccessoryModel.STS1 || accessoryModel == AccessoryModel.STS2)
                    {
                        LDLTComboStitchingAccessory = LDLTComboStitchingAccessory.STS;
                        ProbeSTSTransformationStep = Visibility.Visible;
                        Step4ExpanderProbeOrSTSText = Properties.Resources.DialogueStep4CollectSTSPoint;
                    }
                    else if (MainWindow.APIInternalMode)
                    {
                        LDLTComboStitchingAccessory = LDLTComboStitchingAccessory.ThreeSMRs;
                        SMRTransformationStep3SMRs = Visibility.Visible;
                        ProbeSTSTransformationStep = Visibility.Collapsed;
                    }
                }
                var ladarHandle = mainWindow.GetLADARInstrument(LDInstrumentName);
                // Step one is green only when both instruments report connected at this moment.
                // This class sets the colour only here, so it does not follow later connection
                // changes.
                if (ladarHandle != null && ladarHandle.IsDeviceConnected &&
                    mainWindow.GetLTInstrument(LTInstrumentName) is { } ltDriverHandle && ltDriverHandle.IsDeviceConnected)
                {
                    Step1BackgroundColor = Brushes.Green;
                }
                else
                {
                    Step1BackgroundColor = Brushes.Red;
                }
                // Logs the resolved names and mode in one line, to help trace which save path a
                // session will take.
                LogError.logger.Info("LDInstrumentName: " + LDInstrumentName + ". LTInstrumentName: " + LTInstrumentName + ". LDLTComboStitchingAccessory: " + LDLTComboStitchingAccessory.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Detaches the tree-model and tool-ball handlers attached in the constructor, so a closed
        /// dialog stops adding points.
        /// </summary>
        public void OnClosing()
        {
            try
            {
                TreeModel.PointFeatureAddedEvent -= TreeModel_PointFeatureAddedEvent;
                TreeModel.FeatureAddedEvent -= TreeModel_FeatureAddedEvent;
                LADARHandle.ToolBallDataCompleteEvent -= LADARHandle_ToolBallDataCompleteEvent;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Sets every step except the first to red, creates the empty display collections and
        /// commands, and opens step two so that the first tracker points land in the main tracker
        /// list.
        /// </summary>
        private void InitializeBindings()
        {
            try
            {
                Step2BackgroundColor = Brushes.Red;
                Step3BackgroundColor = Brushes.Red;
                Step4BackgroundColor = Brushes.Red;
                Step5BackgroundColor = Brushes.Red;

                // The default mode is single-point collection, so the collection button starts
                // labelled Trigger.
                LTSinglePointDataCollection = true;
                LTDataCollectionContent = "Trigger";
                LTDataCollectionEnabled = true;
                ListBoxLT = new ObservableCollection<string>();
                ListBoxLADAR = new ObservableCollection<string>();
                ListBoxLT3SMRs = new ObservableCollection<string>();

                // The connect commands pass the instrument name to ExecuteUICommand under a fixed
                // command key, one for the tracker and one for the LADAR.
                _TrackerConnectButtonCommad = new DelegateCommand(() => { mainWindow.ExecuteUICommand("LT Connect", new object[] { LTInstrumentName }); });
                _LADARConnectButtonCommad = new DelegateCommand(() => { mainWindow.ExecuteUICommand("LD Connect", new object[] { LDInstrumentName }); });
                _SaveTransformationFileCommand = new DelegateCommand(() => { SaveTransformationFileCommandFunc(); });
                _LTDataCollectionCommand = new DelegateCommand(LTDataCollectionCommandFunc);
                _OpenLDIxtevioCommand = new DelegateCommand(OpenLDIxtevioCommandFunc);
                _Starti360PointCommand = new DelegateCommand(Starti360PointCommandFunc);
                _LTDoneButtonCommand = new DelegateCommand(LTDoneButtonCommandFunc);
                _LDDoneButtonCommand = new DelegateCommand(LDDoneButtonCommandFunc);
                _vProbeDoneButtonCommand = new DelegateCommand(VProbeDoneButtonCommandFunc);
                _LT3SMRsDoneButtonCommand = new DelegateCommand(LT3SMRsDoneButtonCommandFunc);
                _ListBoxLTClearAllCommand = new DelegateCommand(ListBoxLTClearAllCommandFunc);
                _ListBoxLADARClearAllCommand = new DelegateCommand(ListBoxLADARClearAllCommandFunc);
                _ListBoxLT3SMRsClearAllCommand = new DelegateCommand(ListBoxLT3SMRsClearAllCommandFunc);
                _CalculateTransformationCommand = new DelegateCommand(CalculateTransformationCommandFunc);
                _PopulateDataFromProjectCommand = new DelegateCommand(PopulateDataFromProjectCommandFunc);
                // Opening step two here also closes every other expander through the mutually
                // exclusive setters.
                Step2IsExpanded = true;
                SMRTransformationStep3SMRs = Visibility.Collapsed;
                ProbeSTSTransformationStep = Visibility.Visible;
                // Passing false shows the collected-points panel and hides the matrix panel until
                // a three-SMR frame exists.
                Display3SMRCalculatedMatrixOrCollectedPoints(false);
                Step4ExpanderProbeOrSTSText = Properties.Resources.DialogueStep4Collecti360Point;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Adds the centre of each sphere that this dialog's LADAR reports to the tree. Features
        /// from other instruments, and other feature types, are ignored.
        /// </summary>
        private void TreeModel_FeatureAddedEvent(object sender, FeatureAddedEventArgs e)
        {
            try
            {
                // The feature is looked up again by its display name, so a node the tree cannot
                // resolve is dropped without a message.
                APIFeatureBase point = mainWindow.TreeModel.GetFeature(e.NodeDisplayName);

                if (point != null)
                {
                    if (e.InstrumentName == LDInstrumentName)
                    {
                        if (e.FeatureType == FeatureType.Sphere)
                        {
                            var center = point.GetCenter();
                            // The display string and the stored centre are added in the same
                            // action, which keeps their indexes aligned for ListBoxLADARDelete.
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                ListBoxLADAR.Add(center.ToUnitString());
                                LDPointsCount = ListBoxLADAR.Count;
                                // The colour test is done after the count update. The third sphere
                                // turns step three green, and later spheres leave it green.
                                if (LDPointsCount >= 3 && Step3BackgroundColor == Brushes.Red)
                                {
                                    Step3BackgroundColor = Brushes.Green;
                                }
                                LDPointsCollected.Add(center);
                            });
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// A second source of LADAR spheres: tool-ball scans deliver the sphere directly in the
        /// event args. Both this handler and the tree handler add to the same lists, and nothing
        /// here removes duplicates.
        /// </summary>
        private void LADARHandle_ToolBallDataCompleteEvent(object sender, ToolBallScanCompletedArgs e)
        {
            try
            {
                APIFeatureBase point = e.SphereFeature;
                if (point != null)
                {
                    if (e.LADARName == LDInstrumentName)
                    {
                        var center = point.GetCenter();
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ListBoxLADAR.Add(center.ToUnitString());
                            LDPointsCount = ListBoxLADAR.Count;
                            if (LDPointsCount >= 3 && Step3BackgroundColor == Brushes.Red)
                            {
                                Step3BackgroundColor = Brushes.Green;
                            }
                            LDPointsCollected.Add(center);
                        });
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Routes a tracker point from the paired instrument into whichever collection the open
        /// step owns. Points from other instruments, or from other device types, are ignored.
        /// </summary>
        private void TreeModel_PointFeatureAddedEvent(object sender, PointFeatureAddedEventArgs e)
        {
            try
            {
                PointFeature point = mainWindow.TreeModel.GetPointFeature(e.NodeDisplayName);
                if (point != null && e.InstrumentName == LTInstrumentName && e.SinglePointFeature.DeviceUsed == InstrumentType.LaserTracker)
                {
                    // While step two is open, every point is appended to the main tracker list,
                    // with no upper limit.
                    if (Step2IsExpanded)
                    {
                        MeasureProUtilities.InvokeUIAction(() =>
                        {
                            ListBoxLT.Add(point.Center.ToUnitString());
                            LTPointsCount = ListBoxLT.Count;
                            // Same rule as the LADAR side: the third point turns step two green.
                            if (LTPointsCount >= 3 && Step2BackgroundColor == Brushes.Red)
                            {
                                Step2BackgroundColor = Brushes.Green;
                            }
                            LTPointsCollected.Add(point.Center);
                        });
                    }
                    else if (Step4_3SMRIsExpanded)
                    {
                        if (LT3SMRsPointsCollected.Count < 3)
                        {
                            MeasureProUtilities.InvokeUIAction(() =>
                            {
                                ListBoxLT3SMRs.Add(point.Center.ToUnitString());
                                LT3SMRPointsCount = ListBoxLT3SMRs.Count;
                                if (LT3SMRPointsCount >= 3 && Step4BackgroundColor == Brushes.Red)
                                {
                                    Step4BackgroundColor = Brushes.Green;
                                }
                                LT3SMRsPointsCollected.Add(point.Center);
                            });
                        }
                        // Once three points are stored, a frame is built from them in collection
                        // order. Swapping the order of the points changes the frame.
                        if (LT3SMRsPointsCollected.Count == 3)
                        {
                            // The array starts as identity. The result is read back from this same
                            // array, so if the call writes nothing, the identity values are used.
                            double[] matrix = new double[] {
                                    1.0, 0, 0, 0,
                                    0, 1.0, 0, 0,
                                    0, 0, 1.0, 0,
                                    0, 0, 0, 1.0
                                };
                            if (mainWindow.TreeModel.ConstructFrameFrom3Points(LT3SMRsPointsCollected, matrix) && matrix != null && matrix.Length == 16)
                            {
                                // The 16 values are taken in row order: matrix[0..3] become
                                // M11..M14, matrix[4..7] become M21..M24, and so on.
                                LTAccessoryTransformationMatrix = new Matrix4x4((float)matrix[0], (float)matrix[1], (float)matrix[2], (float)matrix[3],
                                    (float)matrix[4], (float)matrix[5], (float)matrix[6], (float)matrix[7],
                                    (float)matrix[8], (float)matrix[9], (float)matrix[10], (float)matrix[11],
                                    (float)matrix[12], (float)matrix[13], (float)matrix[14], (float)matrix[15]
                                    );
                                // Switches the panel to show the new accessory matrix in place of
                                // the point list.
                                Display3SMRCalculatedMatrixOrCollectedPoints(true);
                            }
                            else
                            {
                                LogError.logger.Warn("Transforamtion Calulation Failed!");
                            }
                        }
                    }
                    else
                    {
                        // A tracker point that arrives while neither collection step is open is
                        // logged and discarded.
                        LogError.logger.Warn("Step2IsExpanded and Step4_3SMRIsExpanded are false");
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Display strings are formatted in the current length unit, so a unit change rebuilds them
        /// from the stored points, which keep their values. The accessory matrix text is
        /// reformatted as well.
        /// </summary>
        private void UnitsChangedUpdate(object sender, UnitsUpdatedArgs e)
        {
            try
            {
                ListBoxLT.Clear();
                foreach (var item in LTPointsCollected)
                {
                    ListBoxLT.Add(item.ToUnitString());
                }
                ListBoxLADAR.Clear();
                foreach (var item in LDPointsCollected)
                {
                    ListBoxLADAR.Add(item.ToUnitString());
                }
                AddUpdatei360CollectedTransformationMatrix();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        private void CollapseAll()
        {
        }

        /// <summary>
        /// Toggles or triggers tracker measurements according to the mode. In stable mode, the
        /// first press starts probing and shows Stop, and the second press stops it and shows
        /// Start. In single mode, each press asks for one measurement and leaves the label as
        /// Trigger.
        /// </summary>
        private void LTDataCollectionCommandFunc()
        {
            try
            {
                // The stable branches come first, so the stable flag takes priority even when the
                // single flag is also true.
                if (LTStablePointDataCollection && StablePointDataCollectionStarted == false)
                {
                    StablePointDataCollectionStarted = true;
                    mainWindow.LaserTrackerStableProbingFunc(LTInstrumentName);
                    LTDataCollectionContent = "Stop";
                }
                else if (LTStablePointDataCollection && StablePointDataCollectionStarted)
                {

                    StablePointDataCollectionStarted = false;
                    mainWindow.LaserTrackerStopProbingFunc(LTInstrumentName);
                    LTDataCollectionContent = "Start";

                }
                else if (LTSinglePointDataCollection)
                {
                    mainWindow.LaserTrackerGetSinglePointMeasurement(LTInstrumentName);
                    LTDataCollectionContent = "Trigger";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        /// <summary>
        /// Asks the main window to open the LADAR's external control window for this instrument.
        /// </summary>
        private void OpenLDIxtevioCommandFunc()
        {
            try
            {
                mainWindow.LDOpenixteVioWindow(LDInstrumentName);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Captures the accessory pose from the tracker's probe as a 4x4 matrix. Any other result
        /// leaves the previous matrix in place. If the tracker handle is missing, the resulting
        /// exception is only logged.
        /// </summary>
        private void Starti360PointCommandFunc()
        {
            try
            {
                var ltHandle = mainWindow.GetLTInstrument(LTInstrumentName);
                List<double> point;
                // A zero return code and exactly 16 values are both needed before the pose is
                // accepted.
                if (ltHandle.GetProbeSinglePointMeasurementMatrix(out point) == 0 && point != null && point.Count == 16)
                {
                    LTAccessoryTransformationMatrix = new Matrix4x4((float)point[0], (float)point[1], (float)point[2], (float)point[3],
                                (float)point[4], (float)point[5], (float)point[6], (float)point[7],
                                (float)point[8], (float)point[9], (float)point[10], (float)point[11],
                                (float)point[12], (float)point[13], (float)point[14], (float)point[15]
                                );

                    // The text box is refreshed so that the step-four done check sees a non-empty
                    // value.
                    AddUpdatei360CollectedTransformationMatrix();
                    Step4BackgroundColor = Brushes.Green;

                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Moves from tracker collection to the LADAR step once three or more tracker points exist.
        /// Stable probing is stopped first so it does not keep running after the step closes.
        /// </summary>
        private void LTDoneButtonCommandFunc()
        {
            try
            {

                if (ListBoxLT.Count >= 3)
                {
                    if (LTStablePointDataCollection && StablePointDataCollectionStarted == true)
                    {
                        StablePointDataCollectionStarted = false;
                        mainWindow.LaserTrackerStopProbingFunc(LTInstrumentName);
                        LTDataCollectionContent = "Start";
                    }
                    // Opening step three closes step two, so tracker points that arrive afterwards
                    // are no longer added to the main tracker list.
                    Step3IsExpanded = true;
                }
                else
                {
                    // With fewer than three points, the user is told to collect more and the step
                    // does not change.
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastThreePoints,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);

                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Moves on to the accessory step once at least three LADAR spheres exist. Otherwise it
        /// shows the same prompt as the tracker step.
        /// </summary>
        private void LDDoneButtonCommandFunc()
        {
            try
            {
                if (ListBoxLADAR.Count >= 3)
                {
                    Step4IsExpanded = true;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastThreePoints,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Treats a non-empty accessory matrix text as proof that the pose step is done, then opens
        /// the final step.
        /// </summary>
        private void VProbeDoneButtonCommandFunc()
        {
            try
            {
                if (!String.IsNullOrEmpty(TextBoxi360Content))
                {
                    Step5IsExpanded = true;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastOnePoints,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// The three-SMR step needs exactly three points, matching the cap in the point handler,
        /// before the final step opens.
        /// </summary>
        private void LT3SMRsDoneButtonCommandFunc()
        {
            try
            {
                if (LT3SMRPointsCount == 3)
                {
                    Step5IsExpanded = true;
                }
                else
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastOnePoints,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the display list and the stored list together, so the index pairing used by the
        /// delete methods is kept, and resets step two to red.
        /// </summary>
        private void ListBoxLTClearAllCommandFunc()
        {
            try
            {
                ListBoxLT.Clear();
                LTPointsCollected.Clear();
                LTPointsCount = ListBoxLT.Count;
                Step2BackgroundColor = Brushes.Red;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the three-SMR points and turns step four red. LTAccessoryTransformationMatrix
        /// keeps any frame already built from them.
        /// </summary>
        private void ListBoxLT3SMRsClearAllCommandFunc()
        {
            try
            {
                ListBoxLT3SMRs.Clear();
                LT3SMRsPointsCollected.Clear();
                LT3SMRPointsCount = ListBoxLT3SMRs.Count;
                Step4BackgroundColor = Brushes.Red;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears every LADAR sphere and resets step three to red, keeping display and stored lists
        /// in step.
        /// </summary>
        private void ListBoxLADARClearAllCommandFunc()
        {
            try
            {
                ListBoxLADAR.Clear();
                LDPointsCollected.Clear();
                LDPointsCount = ListBoxLADAR.Count;
                Step3BackgroundColor = Brushes.Red;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Computes the LADAR-to-accessory transform. Tracker and LADAR points are paired by index
        /// and best-fitted. The fitted frame is then combined with the inverse of the accessory
        /// pose. On success it stores the result, shows the residuals and marks the calculation
        /// complete.
        /// </summary>
        private void CalculateTransformationCommandFunc()
        {
            try
            {
                // Each guard shows its own message and returns, so the checks run in this order:
                // tracker points, then LADAR points, then accessory pose.
                if (LTPointsCollected.Count < 3)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastThreeLaserTrackerPoints,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                if (LDPointsCollected.Count < 3)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastThreeLADARPoints,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }
                // An exact Identity matrix is read as no pose captured. A genuine pose equal to
                // Identity would also be rejected.
                if (LTAccessoryTransformationMatrix == Matrix4x4.Identity)
                {
                    MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpPleaseCollectAtleastOnei360Point,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OK, MessageBoxImage.Hand);
                    return;
                }

                // If the accessory matrix is singular, Invert returns false and the method ends
                // with no message and no state change.
                if (Matrix4x4.Invert(LTAccessoryTransformationMatrix, out Matrix4x4 inverse))
                {
                    // Pairs are taken by position up to the shorter list. For example, with five
                    // tracker points and four spheres, tracker point five is ignored. The i-th
                    // tracker point must be the same physical target as the i-th sphere.
                    int pointsCount = Math.Min(LTPointsCollected.Count, LDPointsCollected.Count);

                    List<Point3D> LTComboPoint3DList = new List<Point3D>();
                    List<Point3D> LDComboPoint3DList = new List<Point3D>();

                    for (int counter = 0; counter < pointsCount; ++counter)
                    {
                        LTComboPoint3DList.Add(new Point3D(LTPointsCollected[counter].X, LTPointsCollected[counter].Y, LTPointsCollected[counter].Z));
                        LDComboPoint3DList.Add(new Point3D(LDPointsCollected[counter].X, LDPointsCollected[counter].Y, LDPointsCollected[counter].Z));
                    }
                    // calculate fit for reference and unit points
                    BestFitTransformPoints2Points bfTPoints = new BestFitTransformPoints2Points(LTComboPoint3DList, LDComboPoint3DList);

                    // receive detailed information about deviation of transformed source points to destination points
                    if (bfTPoints.Fit(out ResidualStatistics resStat, false))
                    {
                        // The frame is built from the fit's translation and rotation, with the
                        // tracker points as the fit's first list and the LADAR points as the
                        // second.
                        Frame3d frame = new Frame3d(bfTPoints.GetTranslation(), bfTPoints.GetRotation());

                        StringBuilder builder = new StringBuilder();
                        String newLine = Environment.NewLine;
                        // RMS and standard deviation are written per axis (x, y, z), each
                        // converted to the selected length unit at the residual display precision.
                        builder.Append("RMS Error: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(resStat.RMSError.x, Constants.ResidualErrorValueDisplayPrecision) + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(resStat.RMSError.y, Constants.ResidualErrorValueDisplayPrecision) + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(resStat.RMSError.z, Constants.ResidualErrorValueDisplayPrecision) + newLine);
                        builder.Append("StdDev Error: " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(resStat.StdDeviation.x, Constants.ResidualErrorValueDisplayPrecision) + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(resStat.StdDeviation.y, Constants.ResidualErrorValueDisplayPrecision) + ", " + UnitsConverter.ConvertToSelectedLengthUnitAndToString(resStat.StdDeviation.z, Constants.ResidualErrorValueDisplayPrecision) + newLine + newLine);
                        LogError.logger.Warn(builder);
                        // The same text is logged and bound to the dialog, so the user sees how
                        // well the two point sets matched.
                        FittinDetailsText = builder.ToString();
                        MathNet.Numerics.LinearAlgebra.Double.Matrix matrix4D = frame.ToMatrix4d();
                        // Row-major copy: matrix4D[r, c] becomes M(r+1)(c+1). For example, [0, 3]
                        // becomes M14 and [3, 0] becomes M41.
                        Matrix4x4 finalMatrix = new Matrix4x4((float)matrix4D[0, 0], (float)matrix4D[0, 1], (float)matrix4D[0, 2], (float)matrix4D[0, 3],
                            (float)matrix4D[1, 0], (float)matrix4D[1, 1], (float)matrix4D[1, 2], (float)matrix4D[1, 3],
                            (float)matrix4D[2, 0], (float)matrix4D[2, 1], (float)matrix4D[2, 2], (float)matrix4D[2, 3],
                            (float)matrix4D[3, 0], (float)matrix4D[3, 1], (float)matrix4D[3, 2], (float)matrix4D[3, 3]
                            );

                        // The stored result is the accessory inverse times the fitted frame, in
                        // System.Numerics multiplication order.
                        LADAR2LTAccessoryTransformationMatrix = Matrix4x4.Multiply(inverse, finalMatrix);
                        LogError.logger.Warn("Final Matrix: " + LADAR2LTAccessoryTransformationMatrix.ToString());
                        Step5BackgroundColor = Brushes.Green;
                        // This flag is what lets the save methods write the file. A failed fit
                        // leaves it unchanged.
                        CalibrationCalculationCompleted = true;
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Returns true when the window may close and false when the user chose to stay. It also
        /// returns true after an exception, with IFCFinishedAndSaved set false.
        /// </summary>
        private bool Savei360TransformationFileCommandFunc()
        {
            try
            {
                // Cancel closes the window without saving, and OK keeps the window open so the
                // user can calculate first.
                if (CalibrationCalculationCompleted == false)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpCalculationIsNotCompletePleaseClickOkToStayOnIFCWindowAndCompleteCalculationClickCancelToCloseIFCWindow,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                // Each element is the JSON text of one float, so the array holds 16 string tokens
                // rather than numbers, in row order M11 to M44.
                var jsonArray = new JArray
                {
                    //LADAR2LTAccessoryTransformationMatrix
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M11,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M12,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M13,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M14,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M21,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M22,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M23,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M24,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M31,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M32,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M33,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M34,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M41,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M42,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M43,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M44,new StringEnumConverter())
                };

                // The array is stored under the key LD2i360. The STS save uses the same layout
                // under LD2STS.
                var jsonObject = new JObject(new JProperty("LD2i360", jsonArray));

                string SerialNumber = mainWindow.GetLTInstrument(LTInstrumentName).LaserTrackerSwHwInfo.AccSerialNumber;
                // The file name joins the LADAR serial and the tracker accessory serial with an
                // underscore. For example, serials L1 and S1 give L1_S1.prm in the LaserRadar
                // folder under the parameter directory.
                string fileName = mainWindow.GetLADARInstrument(LDInstrumentName).LadarSwHwInfo.SerialNumber + "_" + SerialNumber;
                var prmFile = Path.Combine(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserRadar"), fileName + ".prm");
                // An existing file is copied first to a name suffixed with the current local time
                // in year_month_day_hour_minute_second form. Two saves within the same second
                // would make File.Copy throw and reach the catch.
                if (File.Exists(prmFile))
                {
                    var existingFileBackupFilePath = Path.Combine(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserRadar"), fileName + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".prm");
                    File.Copy(prmFile, existingFileBackupFilePath);
                    LogError.logger.Warn(prmFile + " Exists. Created a copy of current to: " + existingFileBackupFilePath);
                }
                // WriteAllText replaces the file's whole contents with the indented JSON.
                File.WriteAllText(prmFile, jsonObject.ToString());

                var ldHandle = mainWindow.GetLADARInstrument(LDInstrumentName);
                if (ldHandle != null)
                {
                    // The LADAR handle rereads the file it was just given, so the new matrix takes
                    // effect without a restart.
                    ldHandle.ReadLD2LTaccessoryTransformationMatrixFile(prmFile);
                }
                IFCFinishedAndSaved = true;
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                IFCFinishedAndSaved = false;
                return true;
            }
        }

        /// <summary>
        /// Same closing rules and matrix array as the i360 save. It also stores the three SMR
        /// points under Origin, Point1 and Point2, and names the file with the LADAR serial and a
        /// _3SMRs suffix instead of an accessory serial.
        /// </summary>
        private bool Save3SMRsTransformationFileCommandFunc()
        {
            try
            {
                if (CalibrationCalculationCompleted == false)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpCalculationIsNotCompletePleaseClickOkToStayOnIFCWindowAndCompleteCalculationClickCancelToCloseIFCWindow,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                var jsonArray = new JArray
                {
                    //LADAR2LTAccessoryTransformationMatrix
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M11,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M12,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M13,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M14,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M21,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M22,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M23,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M24,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M31,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M32,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M33,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M34,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M41,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M42,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M43,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M44,new StringEnumConverter())
                };
                // When no SMR points were collected, three points at (1,1,1) are added so that
                // indexes 0, 1 and 2 below can be read.
                if (LT3SMRsPointsCollected == null || LT3SMRsPointsCollected.Count < 1)
                {
                    //dummy Points
                    LT3SMRsPointsCollected.Add(new Point3D(1, 1, 1));
                    LT3SMRsPointsCollected.Add(new Point3D(1, 1, 1));
                    LT3SMRsPointsCollected.Add(new Point3D(1, 1, 1));
                }
                // Each point is stored as its JSON text under its key. The matrix array sits under
                // TransformationMatrix.
                var jsonObject = new JObject {
                    { "Origin", JsonConvert.SerializeObject(LT3SMRsPointsCollected[0],new StringEnumConverter()) },
                    { "Point1", JsonConvert.SerializeObject(LT3SMRsPointsCollected[1],new StringEnumConverter()) },
                    { "Point2", JsonConvert.SerializeObject(LT3SMRsPointsCollected[2],new StringEnumConverter()) },
                    new JProperty("TransformationMatrix", jsonArray)
                };

                // Only the LADAR serial is used here, so each LADAR has one three-SMR file
                // whatever tracker it is paired with.
                string SerialNumber = mainWindow.GetLADARInstrument(LDInstrumentName).LadarSwHwInfo.SerialNumber + "_3SMRs";
                var prmFile = Path.Combine(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserRadar"), SerialNumber + ".prm");
                if (File.Exists(prmFile))
                {
                    var existingFileBackupFilePath = Path.Combine(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserRadar"), SerialNumber + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".prm");
                    File.Copy(prmFile, existingFileBackupFilePath);
                    LogError.logger.Warn(prmFile + " Exists. Created a copy of current to: " + existingFileBackupFilePath);
                }
                File.WriteAllText(prmFile, jsonObject.ToString());

                var ldHandle = mainWindow.GetLADARInstrument(LDInstrumentName);
                if (ldHandle != null)
                {
                    ldHandle.ReadLD2LTaccessoryTransformationMatrixFile(prmFile);
                }
                IFCFinishedAndSaved = true;
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                IFCFinishedAndSaved = false;
                return true;
            }
        }

        /// <summary>
        /// Same flow as the i360 save, with the array stored under LD2STS. The file name follows
        /// the same LADAR-serial_accessory-serial pattern, so an earlier file for that pair is
        /// backed up and then replaced.
        /// </summary>
        private bool SaveSTSTransformationFileCommandFunc()
        {
            try
            {
                if (CalibrationCalculationCompleted == false)
                {
                    if (MeasureProUtilities.DisplayMessageBox(MethodBase.GetCurrentMethod().Name, Resources.PopUpCalculationIsNotCompletePleaseClickOkToStayOnIFCWindowAndCompleteCalculationClickCancelToCloseIFCWindow,
                        Resources.PopUpMeasureProLADARi360IFCHandle,
                        MessageBoxButton.OKCancel, MessageBoxImage.Asterisk) == MessageBoxResult.Cancel)
                    {
                        return true;
                    }
                    else
                    {
                        return false;
                    }
                }
                var jsonArray = new JArray
                {
                    //LADAR2LTAccessoryTransformationMatrix
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M11,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M12,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M13,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M14,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M21,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M22,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M23,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M24,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M31,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M32,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M33,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M34,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M41,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M42,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M43,new StringEnumConverter()),
                    JsonConvert.SerializeObject(LADAR2LTAccessoryTransformationMatrix.M44,new StringEnumConverter())
                };

                var jsonObject = new JObject(new JProperty("LD2STS", jsonArray));

                string SerialNumber = mainWindow.GetLTInstrument(LTInstrumentName).LaserTrackerSwHwInfo.AccSerialNumber;
                string fileName = mainWindow.GetLADARInstrument(LDInstrumentName).LadarSwHwInfo.SerialNumber + "_" + SerialNumber;
                var prmFile = Path.Combine(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserRadar"), fileName + ".prm");
                if (File.Exists(prmFile))
                {
                    var existingFileBackupFilePath = Path.Combine(Path.Combine(MPSettings.ParameterDirectorySettings, "LaserRadar"), fileName + "_" + DateTime.Now.ToString("yyyy_MM_dd_HH_mm_ss") + ".prm");
                    File.Copy(prmFile, existingFileBackupFilePath);
                    LogError.logger.Warn(prmFile + " Exists. Created a copy of current to: " + existingFileBackupFilePath);
                }
                File.WriteAllText(prmFile, jsonObject.ToString());

                var ldHandle = mainWindow.GetLADARInstrument(LDInstrumentName);
                if (ldHandle != null)
                {
                    ldHandle.ReadLD2LTaccessoryTransformationMatrixFile(prmFile);
                }
                IFCFinishedAndSaved = true;
                return true;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                IFCFinishedAndSaved = false;
                return true;
            }
        }

        /// <summary>
        /// Formats LTAccessoryTransformationMatrix as four comma-separated rows, each ended by \n,
        /// with every element passed through the length-unit converter. The result goes into
        /// TextBoxi360Content.
        /// </summary>
        private void AddUpdatei360CollectedTransformationMatrix()
        {
            try
            {

                // Clearing first raises a change notification even when the new text turns out to
                // be identical.
                TextBoxi360Content = "";
                StringBuilder builder = new StringBuilder();
                builder.Append(String.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M11), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M12), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M13), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M14)));
                builder.Append(string.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M21), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M22), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M23), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M24)));
                builder.Append(string.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M31), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M32), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M33), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M34)));
                builder.Append(string.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M41), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M42), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M43), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M44)));

                TextBoxi360Content = builder.ToString();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Chooses between the two three-SMR panels. True shows the matrix, formatted the same way
        /// as the i360 text, and false shows the collected points.
        /// </summary>
        private void Display3SMRCalculatedMatrixOrCollectedPoints(bool CalculatedMatrix)
        {
            try
            {
                if (CalculatedMatrix)
                {
                    CollectedPoints3SMRsVisibilty = Visibility.Collapsed;
                    CollectedPoints3SMRsMatrixVisibilty = Visibility.Visible;

                    TextBoxi360Content = "";
                    StringBuilder builder = new StringBuilder();
                    builder.Append(String.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M11), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M12), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M13), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M14)));
                    builder.Append(string.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M21), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M22), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M23), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M24)));
                    builder.Append(string.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M31), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M32), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M33), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M34)));
                    builder.Append(string.Format("{0},{1},{2},{3}\n", UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M41), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M42), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M43), UnitsConverter.ConvertToSelectedLengthUnitAndToString(LTAccessoryTransformationMatrix.M44)));

                    TextBoxi360Content = builder.ToString();
                }
                else
                {
                    CollectedPoints3SMRsMatrixVisibilty = Visibility.Collapsed;
                    CollectedPoints3SMRsVisibilty = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                IFCFinishedAndSaved = false;
            }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Removes one tracker point from both the display list and the stored list. Step two drops
        /// back to red when fewer than three points remain.
        /// </summary>
        public void ListBoxLTDelete(int index)
        {
            try
            {
                // An index at or past either list's count is ignored. A negative index passes this
                // test, RemoveAt throws, and the exception is logged.
                if (ListBoxLT != null && ListBoxLT.Count > index && LTPointsCollected != null && LTPointsCollected.Count > index)
                {
                    ListBoxLT.RemoveAt(index);
                    LTPointsCollected.RemoveAt(index);
                    LTPointsCount = ListBoxLT.Count;
                    if (ListBoxLT.Count < 3)
                    {
                        if (Step2BackgroundColor == Brushes.Green)
                        {
                            Step2BackgroundColor = Brushes.Red;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Three-SMR version of the delete. The accessory matrix already built from three points is
        /// left unchanged.
        /// </summary>
        public void ListBoxLT3SMRsDelete(int index)
        {
            try
            {
                if (ListBoxLT3SMRs != null && ListBoxLT3SMRs.Count > index && LT3SMRsPointsCollected != null && LT3SMRsPointsCollected.Count > index)
                {
                    ListBoxLT3SMRs.RemoveAt(index);
                    LT3SMRsPointsCollected.RemoveAt(index);
                    LT3SMRPointsCount = ListBoxLT3SMRs.Count;
                    if (ListBoxLT3SMRs.Count < 3)
                    {
                        if (Step4BackgroundColor == Brushes.Green)
                        {
                            Step4BackgroundColor = Brushes.Red;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// LADAR version of the delete. Step three goes red below three spheres.
        /// </summary>
        public void ListBoxLADARDelete(int index)
        {
            try
            {
                if (ListBoxLADAR != null && ListBoxLADAR.Count > index && LDPointsCollected != null && LDPointsCollected.Count > index)
                {
                    ListBoxLADAR.RemoveAt(index);
                    LDPointsCollected.RemoveAt(index);
                    LDPointsCount = ListBoxLADAR.Count;
                    if (ListBoxLADAR.Count < 3)
                    {
                        if (Step3BackgroundColor == Brushes.Green)
                        {
                            Step3BackgroundColor = Brushes.Red;
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Clears the LADAR handle's LDLTI360IFCProcessActive flag so the instrument no longer
        /// reports this dialog's process as running.
        /// </summary>
        public void UpdateDialogStatusOnClose()
        {
            try
            {
                var ladarHandle = mainWindow.GetLADARInstrument(LDInstrumentName);
                if (ladarHandle != null)
                {
                    ladarHandle.LDLTI360IFCProcessActive = false;
                    LogError.logger.Info("LDLTI360IFCProcessActive set to false");
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// This dispatches by the accessory found at construction and returns the inner save's
        /// result, which is false when the user chooses to stay on the window. Callers must check
        /// IFCFinishedAndSaved to learn whether the save succeeded.
        /// </summary>
        public bool SaveTransformationFileCommandFunc()
        {
            try
            {
                if (LDLTComboStitchingAccessory == LDLTComboStitchingAccessory.i360)
                {
                    return Savei360TransformationFileCommandFunc();
                }
                else if (LDLTComboStitchingAccessory == LDLTComboStitchingAccessory.ThreeSMRs)
                {
                    return Save3SMRsTransformationFileCommandFunc();
                }
                else if (LDLTComboStitchingAccessory == LDLTComboStitchingAccessory.STS)
                {
                    return SaveSTSTransformationFileCommandFunc();
                }

            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
                IFCFinishedAndSaved = false;
            }
            // Reached when no accessory branch matched or the dispatch threw. Returning true lets
            // the window close.
            return true;
        }

        /// <summary>
        /// Every laser tracker point and every sphere in the project replaces the stored lists. The
        /// display lists are cleared and rebuilt with them, so their indexes stay in step with the
        /// stored points.
        /// </summary>
        public void PopulateDataFromProjectCommandFunc()
        {
            try
            {
                // The whole refresh runs inside InvokeUIAction, because it replaces lists that the
                // view is bound to.
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    // Tracker points are taken from every laser-tracker instrument in the tree,
                    // not only the paired one.
                    List<PointFeature> laserTrackerList = mainWindow.TreeModel.GetPointsBasedOnInsturment(InstrumentType.LaserTracker);
                    // An empty or null result leaves the existing tracker points and their display
                    // untouched.
                    if (laserTrackerList != null && laserTrackerList.Count > 0)
                    {
                        LTPointsCollected = new List<Point3D>();
                        ListBoxLT.Clear();
                        foreach (var item in laserTrackerList)
                        {
                            var x = item.GetCenter();
                            LTPointsCollected.Add(x);
                            ListBoxLT.Add(x.ToUnitString());
                        }

                        LTPointsCount = ListBoxLT.Count;
                        if (LTPointsCount >= 3 && Step2BackgroundColor == Brushes.Red)
                        {
                            Step2BackgroundColor = Brushes.Green;
                        }
                    }
                    LogError.logger.Info(laserTrackerList.Count + " SMR points added");

                    // Spheres are taken from every instrument in the tree. The same rules apply:
                    // existing data is replaced only when at least one sphere is found.
                    List<APIFeatureBase> sphereList = mainWindow.TreeModel.GetFeature(FeatureType.Sphere);
                    if (sphereList != null && sphereList.Count > 0)
                    {
                        LDPointsCollected = new List<Point3D>();
                        ListBoxLADAR.Clear();
                        foreach (var item in sphereList)
                        {
                            var x = item.GetCenter();
                            LDPointsCollected.Add(x);
                            ListBoxLADAR.Add(x.ToUnitString());
                        }
                        LDPointsCount = ListBoxLADAR.Count;
                        if (LDPointsCount >= 3 && Step3BackgroundColor == Brushes.Red)
                        {
                            Step3BackgroundColor = Brushes.Green;
                        }
                    }
                    LogError.logger.Info(sphereList.Count + " LADAR points added");
                }
                );
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The colour setters raise a notification only when a different brush is assigned.
        /// </summary>
        public Brush Step1BackgroundColor
        {
            get
            {
                return _Step1BackgroundColor;
            }

            set
            {
                if (value != _Step1BackgroundColor)
                {
                    _Step1BackgroundColor = value;
                    RaisedPropertyChanged("Step1BackgroundColor");
                }
            }
        }

        public Brush Step2BackgroundColor
        {
            get
            {
                return _Step2BackgroundColor;
            }

            set
            {
                if (value != _Step2BackgroundColor)
                {
                    _Step2BackgroundColor = value;
                    RaisedPropertyChanged("Step2BackgroundColor");
                }
            }
        }

        public Brush Step3BackgroundColor
        {
            get
            {
                return _Step3BackgroundColor;
            }

            set
            {
                if (value != _Step3BackgroundColor)
                {
                    _Step3BackgroundColor = value;
                    RaisedPropertyChanged("Step3BackgroundColor");
                }
            }
        }

        public Brush Step4BackgroundColor
        {
            get
            {
                return _Step4BackgroundColor;
            }

            set
            {
                if (value != _Step4BackgroundColor)
                {
                    _Step4BackgroundColor = value;
                    RaisedPropertyChanged("Step4BackgroundColor");
                }
            }
        }

        public Brush Step5BackgroundColor
        {
            get
            {
                return _Step5BackgroundColor;
            }
            set
            {
                if (value != _Step5BackgroundColor)
                {
                    _Step5BackgroundColor = value;
                    RaisedPropertyChanged("Step5BackgroundColor");
                }
            }
        }

        /// <summary>
        /// Changing any step flag first sets every other step flag to false, then stores its own
        /// value. Because the field is written last, the nested setters still see this flag's old
        /// value and do not loop back. For example, opening step three with step two open closes
        /// step two, then opens step three.
        /// </summary>
        public bool Step1IsExpanded
        {
            get
            {
                return _Step1IsExpanded;
            }

            set
            {
                if (_Step1IsExpanded != value)
                {
                    Step2IsExpanded = false;
                    Step3IsExpanded = false;
                    Step4IsExpanded = false;
                    Step5IsExpanded = false;
                    Step4_3SMRIsExpanded = false;
                    _Step1IsExpanded = value;
                    RaisedPropertyChanged("Step1IsExpanded");
                }
            }
        }

        public bool Step2IsExpanded
        {
            get
            {
                return _Step2IsExpanded;
            }

            set
            {
                if (_Step2IsExpanded != value)
                {
                    Step1IsExpanded = false;
                    Step3IsExpanded = false;
                    Step4IsExpanded = false;
                    Step5IsExpanded = false;
                    Step4_3SMRIsExpanded = false;
                    _Step2IsExpanded = value;
                    RaisedPropertyChanged("Step2IsExpanded");
                }
            }
        }

        public bool Step3IsExpanded
        {
            get
            {
                return _Step3IsExpanded;
            }

            set
            {
                if (_Step3IsExpanded != value)
                {
                    Step2IsExpanded = false;
                    Step1IsExpanded = false;
                    Step4IsExpanded = false;
                    Step5IsExpanded = false;
                    Step4_3SMRIsExpanded = false;
                    _Step3IsExpanded = value;
                    RaisedPropertyChanged("Step3IsExpanded");
                }
            }
        }

        public bool Step4IsExpanded
        {
            get
            {
                return _Step4IsExpanded;
            }

            set
            {
                if (_Step4IsExpanded != value)
                {
                    Step2IsExpanded = false;
                    Step3IsExpanded = false;
                    Step1IsExpanded = false;
                    Step5IsExpanded = false;
                    Step4_3SMRIsExpanded = false;
                    _Step4IsExpanded = value;
                    RaisedPropertyChanged("Step4IsExpanded");
                }
            }
        }

        /// <summary>
        /// The three-SMR step takes part in the same exclusion, so opening it also closes step two
        /// and stops tracker points going to the main list.
        /// </summary>
        public bool Step4_3SMRIsExpanded
        {
            get
            {
                return _Step4_3SMRIsExpanded;
            }

            set
            {
                if (_Step4_3SMRIsExpanded != value)
                {
                    Step1IsExpanded = false;
                    Step2IsExpanded = false;
                    Step3IsExpanded = false;
                    Step4IsExpanded = false;
                    Step5IsExpanded = false;
                    _Step4_3SMRIsExpanded = value;
                    RaisedPropertyChanged("Step4_3SMRIsExpanded");
                }
            }
        }
        public bool Step5IsExpanded
        {
            get
            {
                return _Step5IsExpanded;
            }

            set
            {
                if (_Step5IsExpanded != value)
                {
                    Step2IsExpanded = false;
                    Step3IsExpanded = false;
                    Step1IsExpanded = false;
                    Step4IsExpanded = false;
                    Step4_3SMRIsExpanded = false;
                    _Step5IsExpanded = value;
                    RaisedPropertyChanged("Step5IsExpanded");
                }
            }
        }

        /// <summary>
        /// Changes are refused while stable collection is running. This keeps the command from
        /// losing track of an active probing session. Turning the mode on resets the label to
        /// Trigger.
        /// </summary>
        public bool LTSinglePointDataCollection
        {
            get
            {
                return _LTSinglePointDataCollection;
            }

            set
            {
                if (_LTSinglePointDataCollection != value && StablePointDataCollectionStarted == false)
                {
                    _LTSinglePointDataCollection = value;
                    if (_LTSinglePointDataCollection)
                    {
                        LTDataCollectionContent = "Trigger";
                    }
                    RaisedPropertyChanged("LTSinglePointDataCollection");
                }
            }
        }

        /// <summary>
        /// Turning stable mode on sets the label to Start. Unlike the single-mode setter, it has no
        /// guard for a running session.
        /// </summary>
        public bool LTStablePointDataCollection
        {
            get
            {
                return _LTStablePointDataCollection;
            }

            set
            {
                if (_LTStablePointDataCollection != value)
                {
                    _LTStablePointDataCollection = value;
                    if (_LTStablePointDataCollection)
                    {
                        LTDataCollectionContent = "Start";
                    }
                    RaisedPropertyChanged("LTStablePointDataCollection");
                }
            }
        }

        /// <summary>
        /// The notification is raised on every assignment, even when the value is unchanged.
        /// </summary>
        public bool LTDataCollectionEnabled
        {
            get
            {
                return _LTDataCollectionEnabled;
            }

            set
            {
                if (_LTDataCollectionEnabled != value)
                {
                    _LTDataCollectionEnabled = value;
                }
                RaisedPropertyChanged("LTDataCollectionEnabled");
            }
        }

        public String TrackerConnectButtonContent
        {
            get
            {
                return _TrackerConnectButtonContent;
            }

            set
            {
                _TrackerConnectButtonContent = value;
                RaisedPropertyChanged("TrackerConnectButtonContent");
            }
        }

        public String LADARConnectButtonContent
        {
            get
            {
                return _LADARConnectButtonContent;
            }

            set
            {
                _LADARConnectButtonContent = value;
                RaisedPropertyChanged("LADARConnectButtonContent");
            }
        }

        /// <summary>
        /// The notification is raised on every assignment, so the button label always refreshes.
        /// </summary>
        public String LTDataCollectionContent
        {
            get
            {
                return _LTDataCollectionContent;
            }

            set
            {
                if (_LTDataCollectionContent != value)
                {
                    _LTDataCollectionContent = value;
                }
                RaisedPropertyChanged("LTDataCollectionContent");
            }
        }

        /// <summary>
        /// The notification is raised on every assignment. This lets the clear-then-set pattern in
        /// the formatting methods always refresh the box.
        /// </summary>
        public string TextBoxi360Content
        {
            get { return _TextBoxi360Content; }
            set
            {
                if (_TextBoxi360Content != value)
                {
                    _TextBoxi360Content = value;
                }
                RaisedPropertyChanged("TextBoxi360Content");
            }
        }

        public string FittinDetailsText
        {
            get { return _FittinDetailsText; }
            set
            {
                _FittinDetailsText = value;
                RaisedPropertyChanged("FittinDetailsText");
            }
        }

        /// <summary>
        /// Plain bound counts. Handlers set them from the display collection's Count right after
        /// each change.
        /// </summary>
        public int LTPointsCount
        {
            get { return _LTPointsCount; }
            set
            {
                _LTPointsCount = value;
                RaisedPropertyChanged("LTPointsCount");
            }
        }

        public int LT3SMRPointsCount
        {
            get { return _LT3SMRPointsCount; }
            set
            {
                _LT3SMRPointsCount = value;
                RaisedPropertyChanged("LT3SMRPointsCount");
            }
        }

        public int LDPointsCount
        {
            get { return _LDPointsCount; }
            set
            {
                _LDPointsCount = value;
                RaisedPropertyChanged("LDPointsCount");
            }
        }
        /// <summary>
        /// Commands are exposed read-only. They are created once in InitializeBindings and never
        /// replaced.
        /// </summary>
        public ICommand TrackerConnectButtonCommad
        {
            get
            {
                return _TrackerConnectButtonCommad;
            }
        }

        public ICommand LADARConnectButtonCommad
        {
            get
            {
                return _LADARConnectButtonCommad;
            }
        }

        public ICommand LTDataCollectionCommand
        {
            get
            {
                return _LTDataCollectionCommand;
            }
        }

        public ICommand OpenLDIxtevioCommand
        {
            get
            {
                return _OpenLDIxtevioCommand;
            }
        }

        public ICommand Starti360PointCommand
        {
            get
            {
                return _Starti360PointCommand;
            }
        }

        public ICommand LTDoneButtonCommand
        {
            get
            {
                return _LTDoneButtonCommand;
            }
        }

        public ICommand LDDoneButtonCommand
        {
            get
            {
                return _LDDoneButtonCommand;
            }
        }

        public ICommand LT3SMRsDoneButtonCommand
        {
            get
            {
                return _LT3SMRsDoneButtonCommand;
            }
        }

        public ICommand vProbeDoneButtonCommand
        {
            get
            {
                return _vProbeDoneButtonCommand;
            }
        }

        public ICommand ListBoxLTClearAllCommand
        {
            get
            {
                return _ListBoxLTClearAllCommand;
            }
        }

        public ICommand ListBoxLT3SMRsClearAllCommand
        {
            get
            {
                return _ListBoxLT3SMRsClearAllCommand;
            }
        }

        public ICommand ListBoxLADARClearAllCommand
        {
            get
            {
                return _ListBoxLADARClearAllCommand;
            }
        }
        public ICommand CalculateTransformationCommand
        {
            get
            {
                return _CalculateTransformationCommand;
            }
        }

        public ICommand SaveTransformationFileCommand
        {
            get
            {
                return _SaveTransformationFileCommand;
            }
        }

        public ICommand PopulateDataFromProjectCommand
        {
            get
            {
                return _PopulateDataFromProjectCommand;
            }
        }

        /// <summary>
        /// Replacing a whole collection raises a change notification. Adding to or clearing the
        /// existing collection relies on the collection's own notifications.
        /// </summary>
        public ObservableCollection<string> ListBoxLT
        {
            get
            {
                return _ListBoxLT;
            }

            set
            {
                _ListBoxLT = value;
                RaisedPropertyChanged("ListBoxLT");
            }
        }

        public ObservableCollection<string> ListBoxLADAR
        {
            get
            {
                return _ListBoxLADAR;
            }

            set
            {
                _ListBoxLADAR = value;
                RaisedPropertyChanged("ListBoxLADAR");
            }
        }

        public ObservableCollection<string> ListBoxLT3SMRs
        {
            get
            {
                return _ListBoxLT3SMRs;
            }

            set
            {
                _ListBoxLT3SMRs = value;
                RaisedPropertyChanged("ListBoxLT3SMRs");
            }
        }

        /// <summary>
        /// Visibility setters raise a notification on every assignment. The constructor and
        /// InitializeBindings set them, and so does Display3SMRCalculatedMatrixOrCollectedPoints.
        /// </summary>
        public Visibility SMRTransformationStep3SMRs
        {
            get
            {
                return _SMRTransformationStep3SMRs;
            }

            set
            {
                _SMRTransformationStep3SMRs = value;
                RaisedPropertyChanged("SMRTransformationStep3SMRs");
            }
        }

        public Visibility ProbeSTSTransformationStep
        {
            get
            {
                return _ProbeSTSTransformationStep;
            }

            set
            {
                _ProbeSTSTransformationStep = value;
                RaisedPropertyChanged("ProbeSTSTransformationStep");
            }
        }

        public string Step4ExpanderProbeOrSTSText
        {
            get
            {
                return _Step4ExpanderProbeOrSTSText;
            }

            set
            {
                _Step4ExpanderProbeOrSTSText = value;
                RaisedPropertyChanged("Step4ExpanderProbeOrSTSText");
            }
        }

        public Visibility CollectedPoints3SMRsVisibilty
        {
            get
            {
                return _CollectedPoints3SMRsVisibilty;
            }

            set
            {
                _CollectedPoints3SMRsVisibilty = value;
                RaisedPropertyChanged("CollectedPoints3SMRsVisibilty");
            }
        }

        public Visibility CollectedPoints3SMRsMatrixVisibilty
        {
            get
            {
                return _CollectedPoints3SMRsMatrixVisibilty;
            }

            set
            {
                _CollectedPoints3SMRsMatrixVisibilty = value;
                RaisedPropertyChanged("CollectedPoints3SMRsMatrixVisibilty");
            }
        }
        #endregion
        #region Property Change Events
        /// <summary>
        /// Raised by RaisedPropertyChanged with the property's name as a literal string. Renaming a
        /// property therefore also means changing that string.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The null-conditional call does nothing when no binding has subscribed yet, for example
        /// while the constructor sets defaults.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
