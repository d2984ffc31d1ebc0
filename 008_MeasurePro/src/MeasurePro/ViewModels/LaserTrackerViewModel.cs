/*
 * Holds the bindable state for one laser tracker: the settings-page values, the live readout grid
 * and the status panels, all pushed to WPF bindings through RaisedPropertyChanged. The constructor
 * wires the jog and part-ID commands to the LaserTrackerHandle and subscribes to static
 * MainWindowM and TreeModel events. It then runs InitialGUIUpdatesLTSettings to load saved
 * settings and InitialGUIUpdates to set display defaults, in that order. A real-time sample given
 * to UpdateRadianRealTimeInfo is turned into display strings, written both to these properties and
 * to the handle's DROInformation, transformed into the selected coordinate frame, and used to show
 * or hide the laser line in the visualization. Settings flow from the shared
 * MeasureProSetting.TrackerSettingsDict into the view properties on load, and back into
 * TrackerSettings and the config file when LTSettingsOkClicked runs.
 */
#region Includes
using API.Globals;
using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Threading;
using MeasurePro.DialoguesModels;
using MeasurePro.Hoops;
using MeasurePro.Models;
using MeasurePro.Properties;
using MeasurePro.ResourceConverters;
using MeasurePro.Utilities;
using MeasurePro.Utilities.ErrorHandle;
using MeasurePro.Views;
using System.Diagnostics;
using System.Windows.Controls;

using static MeasurePro.Utilities.ErrorHandle.MPError;

#endregion

namespace MeasurePro.ViewModels
{
    #region <<< LaserTrackerViewModel >>>

    /// <summary>
    /// Bindings learn of every change through the PropertyChanged event, raised by
    /// RaisedPropertyChanged with literal property names; most setters raise it unconditionally,
    /// while the three grid Visibility setters raise it only when the value actually changes.
    /// </summary>
    public class LaserTrackerViewModel : INotifyPropertyChanged, IProbeable
    {
        #region <<< Public Variables >>>

        //Device settings
        [field: NonSerialized] public LaserTrackerSettings TrackerSettings { get; set; }
        /// <summary>
        /// Created in the constructor through MeasureProUtilities.InvokeUIAction and set back to
        /// null by ClearDataAfterDelete, which also treats a null value as the sign that its
        /// cleanup has already run.
        /// </summary>
        [field: NonSerialized] public DROGrid TrackerDRO { get; private set; }

        //Default precision used when formatting numbers for display, strings are "F3", "F4", "F5"...
        [field: NonSerialized] public string DecimalPrecision { get; set; }

        #endregion

        #region <<< Private Variables >>>

        //LaserTracker handle that created this ViewModel
        [NonSerialized] private readonly LaserTrackerHandle LaserTrackerHandle;

        //MainWindow model needed for various functions, does not preserve MVVM but needed because this is in a datatemplate
        [NonSerialized] private MainWindowM mainWindowM;

        #region ***Delegate commands***

        /// <summary>
        /// The jog and part-ID commands forward straight to methods on the LaserTrackerHandle
        /// passed to the constructor; apart from JogByValue and the jog check boxes, no jog state
        /// lives in this view model.
        /// </summary>
        private DelegateCommand _TrackerJogUp;
        private DelegateCommand _TrackerJogDown;
        private DelegateCommand _TrackerJogLeft;
        private DelegateCommand _TrackerJogRight;
        private DelegateCommand _SetPartIDCommand;

        #endregion

        private string _TrackerTeachPart;
        private string _TrackerTeachBackground;
        private string _TrackerPartNumber;
        private string _TrackerXAxis;
        private string _TrackerYAxis;
        private string _TrackerZAxis;
        private string _DROXAxis;
        private string _DROYAxis;
        private string _DROZAxis;
        private string _TrackerAz;
        private string _TrackerEl;
        private string _TrackerAdmDistance;
        private string _TrackerAdmIntensity;
        private string _TrackerLevelX;
        private string _TrackerLevelY;
        private string _TrackerBodyTemp;
        private string _TrackerAirTemp;
        private string _TrackerAirPressure;
        private string _TrackerAirHumidity;
        private string _TkrTimeStamp;
        private string _TkrWarmUp;
        private string _TkrOperationMode;
        private string _TkrDistStatus;
        private string _TkrPathStatus;
        private string _TkrTrueIFM;
        private string _TkrWeatherStation;
        private string _TkrProbeLockOn;
        private string _TargetPitch;
        private string _TargetYaw;
        private string _TargetRoll;
        private string _TargetEncoderStatus;
        private string _TargetStatus;
        private string _AccessoryAZ;
        private string _AccessoryEL;
        private bool _TeachPartIDEnabled;
        private Visibility _TrackerGridvProbe;
        private Visibility _TrackerGridGDT;
        private Visibility _TrackerGridSixDOF;
        private int _JogByValue;
        private bool _CameraSearchChecked;
        private bool _TrackerJogChecked;
        private bool _StsJogChecked;
        private string _GDTValue;
        private string _GDTLabel;
        /// <summary>
        /// Stores a colour name as a string rather than a Brush; UpdateRadianRealTimeInfo switches
        /// it between "DarkGreen" and "Brown" according to the tracking state of each sample.
        /// </summary>
        private string _TrackerGridFontColor;
        private Visibility _FrameSelectionVisibility;
        /// <summary>
        /// Frame names offered in the selection combo box; built once in InitialGUIUpdates and then
        /// kept in step by TreeModel_CoordinateFrameAddedDeletedEvent, which adds or removes one
        /// name at a time.
        /// </summary>
        private ObservableCollection<string> _CoordFramesList;
        private string _CoordFrameName;
        private float _AdmOffset;
        private string _LtAzLabel;
        private string _LtElLabel;
        private string _LtXLabel;
        private string _LtYLabel;
        private string _LtZLabel;
        private string _TrackerXAxisLabel;
        private string _TrackerYAxisLabel;
        private string _TrackerZAxisLabel;
        private string _LtADMDistLabel;
        private string _LtBodyTempLabel;
        private string _LtAirTempLabel;
        private string _LtAccAzLabel;
        private string _LtAccElLabel;
        private Visibility _TrackerAccessoryConnected;

        #region *** Settings Page ***

        /// <summary>
        /// The settings-page fields below mirror TrackerSettings: InitialGUIUpdatesLTSettings
        /// copies each stored value in, and LTSettingsOkClicked copies each edited value back, so a
        /// field added here needs a line in both methods to survive a save.
        /// </summary>
        private string _LaserTrackerIP;
        private uint _MeasurementAverageTime;
        private uint _StableWindowSize;
        private uint _SMRSize;
        private float _DataCollectionStableCriteria;
        private float _DataCollectionMovingCriteria;
        private float _ActiveTargetOffset;
        private uint _DynSMRProbingTemporal;
        private float _DynSMRProbingSpatial;
        private float _PointDeviationThreshold;
        private bool _LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo;
        private bool _SingSMRStrategy;
        private uint _SingleSMRInitLoopsText;
        private string _TrackerPitchAxis;
        private string _TrackerRollAxis;
        private string _TrackerYawAxis;
        private string _StylusLength;
        private string _StylusDiameter;
        private string _StylusDirection;
        private string _TrackerPitchAxisLabel;
        private string _TrackerRollAxisLabel;
        private string _TrackerYawAxisLabel;
        private string _StylusLengthLabel;
        private string _StylusDiameterLabel;
        private bool _ILTAutoHomeAfterConnect;
        private bool _LaserTrackerEnableIScan3DExposureChecked;
        private Visibility _LaserTrackerIScan3DManualExposureVisibilty;
        private double _LaserTrackerIScan3DExposure;
        /// <summary>
        /// Marked NonSerialized, so a serializer that honours the attribute skips it; its value is
        /// kept through TrackerSettings.CalculateGrid, which is loaded and saved with the other
        /// settings.
        /// </summary>
        [NonSerialized] private bool _CalculateGridChecked;
        #endregion

        #region *** Settings Diagnostics ***

        private string _LaserTrackerLaserIntensity;
        private string _LaserTrackerADMIntensity;
        /// <summary>
        /// True while the laser line in the visualization is switched off because tracking was
        /// lost; UpdateRadianRealTimeInfo sets it once on loss and clears it once on recovery, so
        /// each hide and show call is made only on that transition and not on every sample.
        /// </summary>
        [NonSerialized] private bool LTLaserVizHiddenDueToDistanceError;
        /// <summary>
        /// Sample counter that throttles laser-line redraws: only values divisible by 3 trigger
        /// one, so with the counter going 3, 4, 5, 6, 7 the first and fourth samples redraw and the
        /// others do not.
        /// </summary>
        [NonSerialized] private int LTLaserAndAZELSimulationUpdateRate = 3;
        #endregion

        #region *** TrackerInfo ***

        /// <summary>
        /// Reset to "NA" by InitialGUIUpdates and replaced with battery_status.ToString() on each
        /// real-time sample that gets that far.
        /// </summary>
        [NonSerialized] private string _TkrBatteryStatus;
        /// <summary>
        /// Loaded from the saved settings and saved back on OK; the LaserTrackerIP setter can also
        /// overwrite it with an address derived from the tracker IP, and its own setter rejects
        /// invalid addresses.
        /// </summary>
        private string _LaserTrackerixteVioIP;

        #endregion

        #endregion

        #region <<< Public Functions >>>

        /// <summary>
        /// The handle supplies the connection, jog and part-ID operations and receives the DRO
        /// values pushed by UpdateRadianRealTimeInfo; mainWindowM supplies the tree model used for
        /// frame names and frame transforms.
        /// </summary>
        public LaserTrackerViewModel(LaserTrackerHandle trackerHandle, MainWindowM mainWindowM)
        {
            try
            {
                // Both references are stored before any other step, because
                // InitialGUIUpdatesLTSettings uses LaserTrackerHandle and InitialGUIUpdates,
                // together with the CameraSearchChecked setter it may trigger, uses mainWindowM.
                LaserTrackerHandle = trackerHandle;
                this.mainWindowM = mainWindowM;

                //set precision while formatting strings
                DecimalPrecision = "F" + MeasureProSetting.MPSettings.DisplayPrecision;

                //delegate commands
                _TrackerJogUp = new DelegateCommand(trackerHandle.TrackerJogByUp);
                _TrackerJogDown = new DelegateCommand(trackerHandle.TrackerJogByDown);
                _TrackerJogLeft = new DelegateCommand(trackerHandle.TrackerJogByLeft);
                _TrackerJogRight = new DelegateCommand(trackerHandle.TrackerJogByRight);
                _SetPartIDCommand = new DelegateCommand(trackerHandle.SetPartID, "SetPartID");

                // A default settings object has to exist at this point, because
                // InitialGUIUpdatesLTSettings reads its DeviceSerialNumber as the dictionary key
                // before replacing it.
                TrackerSettings = new LaserTrackerSettings();

                //Hook up to events of MainWindow
                MainWindowM.UnitsUpdateEvent += MainWindowM_UnitsUpdateEvent;
                // These events are reached through type names, so they are static and their
                // subscriptions keep this instance reachable until removed; ClearDataAfterDelete
                // removes the coordinate-system and frame add/delete handlers.
                MainWindowM.PrecisionUpdateEvent += MainWindowM_PrecisionUpdateEvent;
                MainWindowM.CoordinateSystemUpdatedEvent += MainWindowM_CoordinateSystemUpdatedEvent;
                TreeModel.CoordinateFrameAddedDeletedDelegate += TreeModel_CoordinateFrameAddedDeletedEvent;

                //Tasks that are to be done once GUI initial elements are complete
                MeasureProUtilities.InvokeUIAction(() => { TrackerDRO = new DROGrid(this); });

                // Starting at 3 lets the first real-time sample pass the divisible-by-3 test, so
                // the laser line is drawn without waiting two samples; the hidden flag starts
                // cleared so the first lost-tracking sample hides the line.
                LTLaserAndAZELSimulationUpdateRate = 3;
                LTLaserVizHiddenDueToDistanceError = false;

                // Saved settings are loaded before the display defaults are applied; both need
                // TrackerSettings and the handle set above.
                InitialGUIUpdatesLTSettings();
                InitialGUIUpdates();
            }
            catch (Exception ex)
            {
                // Exceptions anywhere in the constructor are logged and swallowed, so the object
                // can come back partly set up, for example without settings values or display
                // defaults if an earlier step threw.
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Called when the tracker is removed: it drops the readout grid and detaches the two frame
        /// handlers. The null test on TrackerDRO makes a repeated call skip the work and still
        /// return MP_TASK_SUCCESS; MP_THREW_EXCEPTION comes back only when a step throws.
        /// </summary>
        public ErrorCode ClearDataAfterDelete()
        {
            try
            {
                if (TrackerDRO != null)
                {
                    // TrackerDRO is cleared through InvokeUIAction, the same way the constructor
                    // created it.
                    MeasureProUtilities.InvokeUIAction(() => { TrackerDRO = null; });
                    MainWindowM.CoordinateSystemUpdatedEvent -= MainWindowM_CoordinateSystemUpdatedEvent;
                    TreeModel.CoordinateFrameAddedDeletedDelegate -= TreeModel_CoordinateFrameAddedDeletedEvent;
                }

                return ErrorCode.MP_TASK_SUCCESS;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

            return ErrorCode.MP_THREW_EXCEPTION;
        }

        //1.
        public void InitialGUIUpdatesLTSettings()
        {
            // Loads saved settings for this tracker into the settings-page properties. The key
            // tested is the DeviceSerialNumber of whatever TrackerSettings holds at the time; on a
            // hit a new LaserTrackerSettings is built from the stored entry, otherwise one is
            // built from the handle's DisplayName and added to the shared dictionary under that
            // name.
            try
            {

                if (MeasureProSetting.TrackerSettingsDict.ContainsKey(TrackerSettings.DeviceSerialNumber))
                {
                    TrackerSettings = new LaserTrackerSettings(MeasureProSetting.TrackerSettingsDict[TrackerSettings.DeviceSerialNumber]);
                }
                else
                {
                    TrackerSettings = new LaserTrackerSettings(LaserTrackerHandle.DisplayName);
                    // Dictionary.Add throws ArgumentException when the DisplayName key is already
                    // present; the catch below logs it, and every assignment after this point is
                    // then skipped for this call.
                    MeasureProSetting.TrackerSettingsDict.Add(LaserTrackerHandle.DisplayName, TrackerSettings);
                }
                // The IP is applied to the handle and to the view property in one statement. The
                // LaserTrackerIP setter also derives the ixteVio IP, which the next line then
                // overwrites with the saved value.
                LaserTrackerHandle.ConnectionIPAddress = LaserTrackerIP = TrackerSettings.TrackerIP;
                LaserTrackerixteVioIP = TrackerSettings.LaserTrackerixteVioIP;
                MeasurementAverageTime = TrackerSettings.MeasurementAverageTime;
                StableWindowSize = TrackerSettings.StableWindowSize;
                LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo = TrackerSettings.LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo;
                SingSMRStrategy = TrackerSettings.LTRSUseSingleSMRStrategy;
                SingleSMRInitLoopsText = TrackerSettings.LTSingleSMRInitLoopsText;
                // The stored SMRSize is an API.Globals.SMRSize enum value; it is cast to uint for
                // the binding and cast back in LTSettingsOkClicked.
                SMRSize = (uint)TrackerSettings.SMRSize;
                DataCollectionMovingCriteria = TrackerSettings.MovingCriteria;
                DataCollectionStableCriteria = TrackerSettings.StableCriteria;
                ActiveTargetOffset = TrackerSettings.ActiveTargetOffset;
                DynSMRProbingTemporal = TrackerSettings.DynSMRProbingTemporal;
                DynSMRProbingSpatial = TrackerSettings.DynSMRProbingSpatial;
                PointDeviationThreshold = TrackerSettings.PointDeviationThreshold;
                // Axis labels are reset to Cartesian names here and again in InitialGUIUpdates;
                // MainWindowM_CoordinateSystemUpdatedEvent changes them only when the coordinate
                // system setting changes afterwards.
                TrackerXAxisLabel = "X";
                TrackerYAxisLabel = "Y";
                TrackerZAxisLabel = "Z";
                ILTAutoHomeAfterConnect = TrackerSettings.LTAutoHomeAfterConnect;

                // The exposure has to be loaded before the check box is set, because clearing the
                // check box overwrites the exposure with -1.
                LaserTrackerIScan3DExposure = TrackerSettings.IScan3DManualExposureValue;
                CalculateGridChecked = TrackerSettings.CalculateGrid;
                // A positive saved exposure turns manual exposure on and shows its input; zero or
                // a negative value turns it off. For example a saved 0 sets the check box to
                // false, whose setter collapses the input and replaces the exposure with -1, which
                // LTSettingsOkClicked later saves.
                if (LaserTrackerIScan3DExposure > 0)
                {
                    LaserTrackerEnableIScan3DExposureChecked = true;
                }
                else
                {
                    LaserTrackerEnableIScan3DExposureChecked = false;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //2.
        public void InitialGUIUpdates()
        {
            // Puts the readout and status panels into their idle state: jog step 10, no part
            // number, accessory panels hidden, DRO values shown as dashes, and the frame selector
            // filled from the tree model.
            try
            {
                JogByValue = 10;
                // Setting "None" runs the TrackerPartNumber setter, which turns teach off and so
                // sets the Khaki background as a side effect.
                TrackerPartNumber = "None";
                TeachPartIDEnabled = false;
                TrackerJogChecked = true;
                TrackerGridvProbe = Visibility.Collapsed;
                TrackerGridGDT = Visibility.Collapsed;
                TrackerGridSixDOF = Visibility.Collapsed;
                TrackerAccessoryConnected = Visibility.Collapsed;
                TrackerXAxisLabel = "X";
                TrackerYAxisLabel = "Y";
                TrackerZAxisLabel = "Z";
                // Five dashes mean "no value" and are written again by UpdateRadianRealTimeInfo
                // whenever tracking is lost.
                DROXAxis = "-----";
                DROYAxis = "-----";
                DROZAxis = "-----";
                GDTLabel = Resources.FormError;

                //fill in values for Coord frame combobox's list
                ObservableCollection<string> coordFrames = new ObservableCollection<string>();
                // The collection is filled while still local and then assigned in one step, so the
                // binding hears one CoordFramesList change instead of one change per name.
                foreach (string name in mainWindowM.TreeModel.GetAllCoordinateFrameNames())
                {
                    coordFrames.Add(name);
                }
                CoordFramesList = coordFrames;
                // The selection starts at the active frame; CoordFrameName is later looked up by
                // name through TreeModel.GetCoordinateFrame when Cartesian DRO values are
                // transformed.
                CoordFrameName = TreeModel.ActiveCoordinateFrame.DisplayName;
                // The selector is shown only when there are at least two frames; with a single
                // frame there is nothing to choose.
                FrameSelectionVisibility = CoordFramesList.Count > 1 ? Visibility.Visible : Visibility.Collapsed;

                TkrBatteryStatus = "NA";
                LtAccElLabel = "El";
                LtAccAzLabel = "Az";
                // CameraSearchChecked is assigned only for a connected tracker, because its setter
                // also calls mainWindowM.LaserTrackerSingleSMRCameraSearch with the value, not
                // just the binding update.
                if (LaserTrackerHandle != null)
                {
                    if (LaserTrackerHandle.IsDeviceConnected)
                    {
                        this.CameraSearchChecked = LaserTrackerHandle.CameraSingleSearchEnableOrDisable; //To update Satus Bar
                    }
                }
                // Pitch, roll and yaw labels come from localized resources, unlike the fixed X, Y,
                // Z and Az, El strings above.
                TrackerPitchAxisLabel = Resources.DialoguePitch;
                TrackerRollAxisLabel = Resources.DialogueRoll;
                TrackerYawAxisLabel = Resources.DialogueYaw;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Resets every real-time panel label to its default text. The accessory panel is made
        /// visible when the handle reports a known accessory model; this method never collapses it
        /// again, so an earlier Visible stays.
        /// </summary>
        public void UpdateRadianTaskInformationLabels()
        {
            try
            {
                TrackerXAxisLabel = "X";
                TrackerYAxisLabel = "Y";
                TrackerZAxisLabel = "Z";
                LtXLabel = "X";
                LtYLabel = "Y";
                LtZLabel = "Z";
                LtAzLabel = "Az";
                LtElLabel = "El";
                LtADMDistLabel = Resources.Distance;
                LtBodyTempLabel = Resources.GenericBodyTemp;
                LtAirTempLabel = Resources.GenericAirTemp;
                if (LaserTrackerHandle.AccessoryModel != api_csharp.lt.AccessoryModel.ACC_UNKNOWN)
                {
                    TrackerAccessoryConnected = Visibility.Visible;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion

        #region <<< Private Functions >>>

        /// <summary>
        /// Switches the three readout labels to match what UpdateRadianRealTimeInfo writes to the
        /// DRO: X, Y, Z for the Cartesian setting, and Az, El, D for any other setting, where the
        /// DRO shows azimuth, elevation and distance.
        /// </summary>
        private void MainWindowM_CoordinateSystemUpdatedEvent(object sender, CoordinateSystemUpdatedArgs e)
        {
            try
            {
                if (MeasureProSetting.MPSettings.CoordinateSystem == API.Globals.CoordinateSystem.Cartesian)
                {
                    TrackerXAxisLabel = "X";
                    TrackerYAxisLabel = "Y";
                    TrackerZAxisLabel = "Z";
                }
                else
                {
                    TrackerXAxisLabel = "Az";
                    TrackerYAxisLabel = "El";
                    TrackerZAxisLabel = "D";
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        /// <summary>
        /// Keeps CoordFramesList in step with frames added to or deleted from the tree, making the
        /// change inside MeasureProUtilities.InvokeUIAction. ObservableCollection accepts duplicate
        /// names, and Remove takes out only the first match.
        /// </summary>
        private void TreeModel_CoordinateFrameAddedDeletedEvent(object sender, CoordinateFrameAddedDeletedArgs e)
        {
            try
            {
                MeasureProUtilities.InvokeUIAction(() =>
                {
                    if (e.AddedOrDeleted)
                    {
                        CoordFramesList.Add(e.FrameName);
                    }
                    else
                    {
                        // Whether the deleted frame was the selected one must be decided before
                        // Remove; afterwards the selection moves to the first remaining name.
                        // Example: list World, A, B with A selected; deleting A leaves World, B
                        // and selects World.
                        bool changeActive = CoordFrameName == e.FrameName;
                        CoordFramesList.Remove(e.FrameName);
                        if (changeActive)
                        {
                            CoordFrameName = CoordFramesList[0];
                        }
                    }
                    // Visibility is recomputed after every change: deleting down to one frame
                    // hides the selector, adding a second one shows it.
                    FrameSelectionVisibility = CoordFramesList.Count > 1 ? Visibility.Visible : Visibility.Collapsed;
                });
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }

        }

        private void MainWindowM_UnitsUpdateEvent(object sender, UnitsUpdatedArgs e)
        {
        }

        /// <summary>
        /// Rebuilds the .NET numeric format string used for intensities, level, air pressure and
        /// humidity. With DisplayPrecision 4 the string is "F4", so 12.3456789 formats as
        /// "12.3457".
        /// </summary>
        private void MainWindowM_PrecisionUpdateEvent(object sender, PrecisionUpdatedArgs e)
        {
            try
            {
                DecimalPrecision = "F" + MeasureProSetting.MPSettings.DisplayPrecision;
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //3.
        public void UpdateRadianRealTimeInfo(api_csharp.lt.RealTimeInfo TkrInfoData)
        {
            // Turns one real-time sample into display strings. Values go both to these bindable
            // properties and to LaserTrackerHandle.DROInformation, the latter through chained
            // assignments that store the same converted string. It then picks the DRO branch from
            // the validity and tracking flags, manages the laser line through
            // LTLaserVizHiddenDueToDistanceError and the update counter, and fills the
            // six-degree-of-freedom fields from the handle's accessory model. An exception is
            // logged and drops the rest of that sample.
            try
            {
                // The timestamp uses its default ToString, not DecimalPrecision or a unit
                // conversion.
                TkrTimeStamp = TkrInfoData.timestamp.ToString();

                if(TkrInfoData.is_warmed_up != true)
                {
                    TkrWarmUp = Resources.DialogueNotFinished;
                }
                else
                {
                    TkrWarmUp = Resources.DialogueFinished;
                }

                // Only TRACK sets DROInformation.isTracking to true. A mode not listed here leaves
                // both TkrOperationMode and isTracking at the values from the previous sample.
                if (TkrInfoData.operation_mode == api_csharp.lt.OperationMode.IDLE)
                {
                    TkrOperationMode = Resources.DialogueIdle;
                    LaserTrackerHandle.DROInformation.isTracking = false;
                }
                else if (TkrInfoData.operation_mode == api_csharp.lt.OperationMode.POSITION)
                {
                    TkrOperationMode = Resources.DialoguePosition;
                    LaserTrackerHandle.DROInformation.isTracking = false;
                }
                else if (TkrInfoData.operation_mode == api_csharp.lt.OperationMode.TRACK)
                {
                    TkrOperationMode = "Tracking";
                    LaserTrackerHandle.DROInformation.isTracking = true;
                }
                else if (TkrInfoData.operation_mode == api_csharp.lt.OperationMode.SEARCH)
                {
                    TkrOperationMode = "Searching";
                    LaserTrackerHandle.DROInformation.isTracking = false;
                }

                // DistanceError is the inverse of the sample's validity flag and is set on every
                // sample regardless of mode.
                LaserTrackerHandle.DROInformation.DistanceError = !TkrInfoData.is_measurement_valid;

                // Raw tracker coordinates, converted to the selected length unit, are shown here
                // and also stored in DROInformation; in the non-Cartesian DRO branch below,
                // DROInformation X, Y and Z are overwritten with azimuth, elevation and distance.
                TrackerXAxis = LaserTrackerHandle.DROInformation.X = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TkrInfoData.x);
                TrackerYAxis = LaserTrackerHandle.DROInformation.Y = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TkrInfoData.y);
                TrackerZAxis = LaserTrackerHandle.DROInformation.Z = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TkrInfoData.z);
                // Azimuth and elevation use the angle converter, distance the length converter and
                // body temperature the temperature converter, so each follows its own unit
                // setting.
                TrackerAz = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.az);
                TrackerEl = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.el);
                TrackerAdmDistance = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TkrInfoData.distance);
                TrackerBodyTemp = UnitsConverter.ConvertToSelectedTempUnitAndToString(TkrInfoData.body_temperature);

                // Intensities and the X level use DecimalPrecision directly instead of
                // UnitsConverter, so they follow the display precision but get no unit conversion.
                LaserTrackerLaserIntensity = TkrInfoData.diagnostic_info.laser_intensity.ToString(DecimalPrecision);
                LaserTrackerADMIntensity = TkrInfoData.diagnostic_info.adm_intensity.ToString(DecimalPrecision);

                TrackerLevelX = TkrInfoData.level_x.ToString(DecimalPrecision);
                
                TkrBatteryStatus = TkrInfoData.battery_status.ToString();

                // The DRO is refreshed only when the sample is both valid and tracking. When
                // is_tracking is true but the measurement is invalid, neither this branch nor the
                // lost-tracking branch runs, so the DRO values and font colour keep what the
                // previous sample left.
                if (TkrInfoData.is_measurement_valid && TkrInfoData.is_tracking)
                {
                    if (MeasureProSetting.MPSettings.CoordinateSystem == API.Globals.CoordinateSystem.Cartesian)
                    {
                        // The conversion calls' results are not assigned, so each one acts on
                        // TempPoint itself; changing the order of the three calls changes the
                        // resulting coordinates.
                        Point3D TempPoint = new Point3D(TkrInfoData.x, TkrInfoData.y, TkrInfoData.z);

                        //world
                        TempPoint.ConvertToCoord(LaserTrackerHandle.CoordinateFrame.GetInverse4d());
                        //active
                        TempPoint.ConvertToFrame(mainWindowM.TreeModel.GetActiveFrameInActiveDevicePosition());
                        //selected
                        TempPoint.ConvertToCoord(mainWindowM.TreeModel.GetCoordinateFrame(CoordFrameName));

                        // Only the transformed values go to the DRO properties; in this branch
                        // DROInformation keeps the raw tracker X, Y, Z written above.
                        DROXAxis = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TempPoint.X);
                        DROYAxis = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TempPoint.Y);
                        DROZAxis = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TempPoint.Z);
                    }
                    else
                    {
                        // In the non-Cartesian setting no frame transform is applied; the DRO
                        // shows the tracker's own azimuth, elevation and distance.
                        DROXAxis = LaserTrackerHandle.DROInformation.X = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.az);
                        DROYAxis = LaserTrackerHandle.DROInformation.Y = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.el);
                        DROZAxis = LaserTrackerHandle.DROInformation.Z = UnitsConverter.ConvertToSelectedLengthUnitAndToString(TkrInfoData.distance);
                    }
                    TkrDistStatus = "OK";
                    // TrackerGridFontColor raises PropertyChanged on every assignment, so the
                    // colour is written only when it differs, sparing the binding an update on
                    // each sample.
                    if (TrackerGridFontColor != "DarkGreen")
                    {
                        TrackerGridFontColor = "DarkGreen";
                    }
                    // When tracking returns and the line had been hidden,
                    // ShowOrHideLaserLineDisplay is called with the still-true flag and the flag
                    // is cleared afterwards, so the call happens once per recovery.
                    if (LaserTrackerHandle.DisplayInstrumentLaserLineInViz == true)
                    {
                        if (LTLaserVizHiddenDueToDistanceError == true)
                        {
                            VisualizeUtilities.ShowOrHideLaserLineDisplay(LTLaserVizHiddenDueToDistanceError, LaserTrackerHandle.DisplayName); //unlock connector
                            LTLaserVizHiddenDueToDistanceError = false;
                        }
                    }
                }
                else if (TkrInfoData.is_tracking == false)
                {
                    // Lost tracking turns the status to Error in brown and replaces the DRO values
                    // with dashes.
                    TkrDistStatus = "Error";
                    if (TrackerGridFontColor != "Brown")
                    {
                        TrackerGridFontColor = "Brown";
                    }
                    DROXAxis = "-----";
                    DROYAxis = "-----";
                    DROZAxis = "-----";

                    //ONLY LOCK if it was not locked before and if viz line display is on
                    if (LaserTrackerHandle.DisplayInstrumentLaserLineInViz == true && LTLaserVizHiddenDueToDistanceError == false)
                    {
                        // The line is pointed at the origin with the flag still false, then the
                        // flag is set, so this runs once per loss and the periodic redraw below
                        // stops until tracking returns.
                        VisualizeUtilities.UpdateLaserLineDisplay(LaserTrackerHandle.DisplayName, new HPS.Point(0, 0, 0), LTLaserVizHiddenDueToDistanceError); //locked connector
                        LTLaserVizHiddenDueToDistanceError = true;
                    }
                }

                //Conditions of overunning (X,Y,Z === 0,0,0 { need this condition check because OVU state of ICMD means data will always be X,Y,Z === 0,0,0 }
                if (LTLaserAndAZELSimulationUpdateRate % 3 == 0 && LTLaserVizHiddenDueToDistanceError == false && TkrInfoData.x != 0 && TkrInfoData.y != 0 && TkrInfoData.z != 0)
                {
                    // The redraw needs the line not hidden and a counter divisible by 3; each
                    // coordinate is tested on its own, so a sample with any single zero coordinate
                    // is skipped too. Coordinates are narrowed to float for the HPS point.
                    VisualizeUtilities.UpdateLaserLineDisplay(LaserTrackerHandle.DisplayName, new HPS.Point((float)TkrInfoData.x, (float)TkrInfoData.y, (float)TkrInfoData.z), true);
                }

                // The counter advances on every sample that reaches this line, whether or not the
                // redraw ran.
                LTLaserAndAZELSimulationUpdateRate++;

                // Angles default to zero, so a Vantage accessory that is not locked on shows 0 for
                // its angles.
                double Pitchvalue = 0.0;
                double Yawvalue = 0.0;
                double Rollvalue = 0.0;

                api_csharp.lt.AccessoryModel ACCESSORY_MODL;
                // The accessory model comes from the handle rather than from the sample, so the
                // panels follow whatever the handle last reported.
                ACCESSORY_MODL = LaserTrackerHandle.AccessoryModel;
                switch (ACCESSORY_MODL)
                {
                    // Vantage models always show the six-degree-of-freedom grid and take the
                    // stylus length and diameter from the handle's ProbeStylusDetails, converted
                    // to the selected length unit.
                    case api_csharp.lt.AccessoryModel.ACC_VANTAGE_MODEL:
                    case api_csharp.lt.AccessoryModel.ACC_VANTAGE_EISCAN_MODEL:
                        TrackerGridSixDOF = Visibility.Visible;
                        // Angles are taken from vp2_info only while it reports is_locked_on;
                        // otherwise the zero defaults above are shown.
                        if (TkrInfoData.vp2_info.is_locked_on)
                        {
                            Pitchvalue = TkrInfoData.vp2_info.pitch;
                            Yawvalue = TkrInfoData.vp2_info.yaw;
                            Rollvalue = TkrInfoData.vp2_info.roll;
                        }
                        TargetPitch = TrackerPitchAxis = LaserTrackerHandle.DROInformation.Pitch = UnitsConverter.ConvertToSelectedAngleUnitAndToString(Pitchvalue);
                        TargetRoll = TrackerRollAxis = LaserTrackerHandle.DROInformation.Roll = UnitsConverter.ConvertToSelectedAngleUnitAndToString(Yawvalue);
                        TargetYaw = TrackerYawAxis = LaserTrackerHandle.DROInformation.Yaw = UnitsConverter.ConvertToSelectedAngleUnitAndToString(Rollvalue);
                        StylusLength = LaserTrackerHandle.DROInformation.StylusLength = UnitsConverter.ConvertToSelectedLengthUnitAndToString(LaserTrackerHandle.ProbeStylusDetails.length);
                        StylusDiameter = LaserTrackerHandle.DROInformation.StylusRadius = UnitsConverter.ConvertToSelectedLengthUnitAndToString(LaserTrackerHandle.ProbeStylusDetails.diameter);
                        LaserTrackerHandle.DROInformation.Accessory = RadianRealTimeDataForDisplay.LockedAccessory.ACCESSORY_VPROBE;
                        break;
                    case api_csharp.lt.AccessoryModel.ACC_STS:
                    case api_csharp.lt.AccessoryModel.ACC_STS_EISCAN:
                        // STS models hide the vProbe and GDT grids; the six-degree-of-freedom grid
                        // is shown only while the STS itself reports tracking.
                        TrackerGridvProbe = Visibility.Collapsed;
                        TrackerGridGDT = Visibility.Collapsed;
                        // Angles are refreshed only when the sample is valid and tracking and the
                        // STS reports tracking; with the STS tracking but the sample invalid,
                        // neither branch runs and the angles and TargetStatus keep their previous
                        // values.
                        if (TkrInfoData.is_measurement_valid && TkrInfoData.is_tracking && TkrInfoData.sts_info.is_sts_tracking == true)
                        {
                            TargetPitch = TrackerPitchAxis = LaserTrackerHandle.DROInformation.Pitch = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.sts_info.pitch);
                            TargetRoll = TrackerRollAxis = LaserTrackerHandle.DROInformation.Roll = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.sts_info.roll);
                            TargetYaw = TrackerYawAxis = LaserTrackerHandle.DROInformation.Yaw = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.sts_info.yaw);
                            TargetStatus = "Tracking";
                            TrackerGridSixDOF = Visibility.Visible;
                        }
                        else if (TkrInfoData.sts_info.is_sts_tracking == false)
                        {
                            // When the STS is not tracking, the grid is hidden but the angle
                            // strings keep their last values.
                            TargetStatus = "Not Tracking";
                            TrackerGridSixDOF = Visibility.Collapsed;
                        }
                        LaserTrackerHandle.DROInformation.Accessory = RadianRealTimeDataForDisplay.LockedAccessory.ACCESSORY_STS;
                        // Accessory azimuth and elevation are updated on every STS sample, even
                        // when the angles above are not.
                        AccessoryAZ = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.sts_info.sts_az);
                        AccessoryEL = UnitsConverter.ConvertToSelectedAngleUnitAndToString(TkrInfoData.sts_info.sts_el);
                        // The STS branch sets the stylus fields in DROInformation to "0".
                        LaserTrackerHandle.DROInformation.StylusLength = "0";
                        LaserTrackerHandle.DROInformation.StylusRadius = "0";
                        break;
                    default:
                        // Without a recognised accessory, DROInformation gets "0" for all angles
                        // and stylus sizes and ACCESSORY_NONE, while the bindable angle properties
                        // keep their last text.
                        TrackerGridvProbe = Visibility.Collapsed;
                        TrackerGridSixDOF = Visibility.Collapsed;
                        LaserTrackerHandle.DROInformation.Pitch = "0";
                        LaserTrackerHandle.DROInformation.Roll = "0";
                        LaserTrackerHandle.DROInformation.Yaw = "0";
                        LaserTrackerHandle.DROInformation.StylusLength = "0";
                        LaserTrackerHandle.DROInformation.StylusRadius = "0";
                        LaserTrackerHandle.DROInformation.Accessory = RadianRealTimeDataForDisplay.LockedAccessory.ACCESSORY_NONE;
                        break;
                }
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //4.
        public void DisplayRealTimeWeatherStation(api_csharp.lt.WeatherStationInfo ws_data)
        {
            // Shows one weather-station sample: air temperature goes through the unit converter,
            // while pressure and humidity are only formatted with DecimalPrecision.
            try
            {
                TrackerAirTemp = UnitsConverter.ConvertToSelectedTempUnitAndToString(ws_data.air_temperature);
                TrackerAirPressure = ws_data.air_pressure.ToString(DecimalPrecision);
                TrackerAirHumidity = ws_data.air_humidity.ToString(DecimalPrecision);
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        //5.
        public void LTConnected(string serial_number)
        {
            // Called with the serial number of a connected tracker. A new serial registers the
            // current TrackerSettings under it; a known serial replaces TrackerSettings with one
            // built from the stored entry. The settings-page properties are not reloaded here, so
            // they keep their values until InitialGUIUpdatesLTSettings runs again.
            try
            {

                if (!MeasureProSetting.TrackerSettingsDict.ContainsKey(serial_number))
                {
                    MeasureProSetting.TrackerSettingsDict.Add(serial_number, TrackerSettings);
                }
                else
                {
                    TrackerSettings = new LaserTrackerSettings(MeasureProSetting.TrackerSettingsDict[serial_number]);
                }
                // The config file is written in both cases, so a newly seen serial number is saved
                // at once.
                MeasureProSetting.WriteConfigFileNewVersion();
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        public void LTSettingsOkClicked()
        {
            try
            {
                // The chained assignment stores the edited IP both in the settings and on the
                // handle's ConnectionIPAddress.
                LaserTrackerHandle.ConnectionIPAddress = TrackerSettings.TrackerIP = LaserTrackerIP;
                TrackerSettings.LaserTrackerixteVioIP = LaserTrackerixteVioIP;
                TrackerSettings.MeasurementAverageTime = MeasurementAverageTime;
                TrackerSettings.StableWindowSize = StableWindowSize;
                TrackerSettings.MovingCriteria = DataCollectionMovingCriteria;
                TrackerSettings.StableCriteria = DataCollectionStableCriteria;
                TrackerSettings.LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo = LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo;
                TrackerSettings.LTRSUseSingleSMRStrategy = SingSMRStrategy;
                TrackerSettings.LTSingleSMRInitLoopsText = SingleSMRInitLoopsText;
                // Casts back from the uint used by the binding to the SMRSize enum; a number with
                // no named member still casts without error.
                TrackerSettings.SMRSize = (API.Globals.SMRSize)SMRSize;
                TrackerSettings.ActiveTargetOffset = ActiveTargetOffset;
                TrackerSettings.DynSMRProbingTemporal = DynSMRProbingTemporal;
                TrackerSettings.DynSMRProbingSpatial = DynSMRProbingSpatial;
                TrackerSettings.PointDeviationThreshold = PointDeviationThreshold;
                TrackerSettings.LTAutoHomeAfterConnect = ILTAutoHomeAfterConnect;
                // Among these values only the offset is also handed to the handle here, through
                // ActiveTargetOffsetFun.
                LaserTrackerHandle.ActiveTargetOffsetFun(ActiveTargetOffset);
                TrackerSettings.IScan3DManualExposureValue = LaserTrackerIScan3DExposure;
                TrackerSettings.CalculateGrid = CalculateGridChecked;
                // The dictionary entry is replaced only when the serial number is already a key;
                // otherwise the dictionary is left as it is, and the config file is still written.
                if (MeasureProSetting.TrackerSettingsDict.ContainsKey(TrackerSettings.DeviceSerialNumber))
                {
                    MeasureProSetting.TrackerSettingsDict[TrackerSettings.DeviceSerialNumber] = TrackerSettings;
                }
                MeasureProSetting.WriteConfigFileNewVersion();
                // The full settings are logged through ToString after each save.
                LogError.logger.Info("Settings: " + TrackerSettings.ToString());
            }
            catch (Exception ex)
            {
                LogError.logger.Error("Exception Message: " + ex.Message);
                LogError.logger.Error("Exception Stack Trace: " + ex.StackTrace);
            }
        }

        #endregion
        #region <<< Public Properties >>>

        /// <summary>
        /// The getters return the command objects created in the constructor, so a bound view gets
        /// the same instance on each read.
        /// </summary>
        public ICommand TrackerJogUp
        {
            get { return _TrackerJogUp; }
        }

        public ICommand TrackerJogDown
        {
            get { return _TrackerJogDown; }
        }

        public ICommand TrackerJogLeft
        {
            get { return _TrackerJogLeft; }
        }

        public ICommand TrackerJogRight
        {
            get { return _TrackerJogRight; }
        }

        public ICommand SetPartIDCommand
        {
            get { return _SetPartIDCommand; }
        }

        /// <summary>
        /// Setting this text also picks the background: "Tracker Teach Off" gives Khaki, "Tracker
        /// Teach Part" gives GreenYellow, and any other text leaves the background unchanged. The
        /// TrackerPartNumber setter drives it.
        /// </summary>
        public string TrackerTeachPart
        {
            get { return _TrackerTeachPart; }
            set
            {
                _TrackerTeachPart = value;
                RaisedPropertyChanged("TrackerTeachPart");
                if (value == "Tracker Teach Off")
                {
                    TrackerTeachBackground = "Khaki";
                }
                else if(value == "Tracker Teach Part")
                {
                    TrackerTeachBackground = "GreenYellow";
                }
            }
        }

        /// <summary>
        /// Parses the typed part number and turns teach mode on only for 1 to 999998. For example
        /// "42" gives Tracker Teach Part, "0" or "999999" gives Tracker Teach Off, and "abc" shows
        /// a message box and turns teach off. The raw text is stored and announced before any
        /// check, so an invalid entry stays in the property.
        /// </summary>
        public string TrackerPartNumber
        {
            get { return _TrackerPartNumber; }
            set
            {
                _TrackerPartNumber = value;
                RaisedPropertyChanged("TrackerPartNumber");
                if (value != "None")
                {
                    try
                    {
                        // int.Parse throws on text that is not an integer, on an integer outside
                        // the int range and on null, and each of these ends in the catch below.
                        int PartIDValue = int.Parse(value);
                        // Both bounds are exclusive, so 0 and 999999 are rejected.
                        if (PartIDValue > 0 && PartIDValue < 999999)
                        {
                            TrackerTeachPart = "Tracker Teach Part";
                        }
                        else
                        {
                            TrackerTeachPart = "Tracker Teach Off";
                        }
                    }
                    catch (Exception)
                    {
                        MeasureProUtilities.DisplayMessageBox(System.Reflection.MethodBase.GetCurrentMethod().Name, "Please type a positive integer for Part ID", Resources.PopUpMeasureProTrackerHandle, MessageBoxButton.OK, MessageBoxImage.Hand, false, nameof(TrackerPartNumber));
                        TrackerTeachPart = "Tracker Teach Off";
                    }
                }else if(value == "None")
                {
                    // The literal "None", which InitialGUIUpdates sets, also turns teach off,
                    // without a message.
                    TrackerTeachPart = "Tracker Teach Off";
                }
            }
        }

        public string TrackerTeachBackground
        {
            get { return _TrackerTeachBackground; }
            set
            {
                _TrackerTeachBackground = value;
                RaisedPropertyChanged("TrackerTeachBackground");
            }
        }
        
        public bool TeachPartIDEnabled
        {
            get { return _TeachPartIDEnabled; }
            set
            {
                _TeachPartIDEnabled = value;
                RaisedPropertyChanged("TeachPartIDEnabled");
            }
        }

        /// <summary>
        /// Unlike most setters here, the three grid Visibility setters compare first and raise
        /// PropertyChanged only on an actual change, which matters because UpdateRadianRealTimeInfo
        /// assigns them on every sample.
        /// </summary>
        public Visibility TrackerGridvProbe
        {
            get
            {
                return _TrackerGridvProbe;
            }
            set
            {
                if (_TrackerGridvProbe != value)
                {
                    _TrackerGridvProbe = value;
                    RaisedPropertyChanged("TrackerGridvProbe");
                }
            }
        }

        public Visibility TrackerGridGDT
        {
            get
            {
                return _TrackerGridGDT;
            }
            set
            {
                if (_TrackerGridGDT != value)
                {
                    _TrackerGridGDT = value;
                    RaisedPropertyChanged("TrackerGridGDT");
                }
            }
        }

        public Visibility TrackerGridSixDOF
        {
            get
            {
                return _TrackerGridSixDOF;
            }
            set
            {
                if (_TrackerGridSixDOF != value)
                {
                    _TrackerGridSixDOF = value;
                    RaisedPropertyChanged("TrackerGridSixDOF");
                }
            }
        }

        public string TrackerGridFontColor
        {
            get { return _TrackerGridFontColor; }
            set
            {
                _TrackerGridFontColor = value;
                RaisedPropertyChanged("TrackerGridFontColor");
            }
        }

        public string TrackerXAxis
        {
            get { return _TrackerXAxis; }
            set
            {
                _TrackerXAxis = value;
                RaisedPropertyChanged("TrackerXAxis");
            }
        }

        public string TrackerYAxis
        {
            get { return _TrackerYAxis; }
            set
            {
                _TrackerYAxis = value;
                RaisedPropertyChanged("TrackerYAxis");
            }
        }

        public string TrackerZAxis
        {
            get { return _TrackerZAxis; }
            set
            {
                _TrackerZAxis = value;
                RaisedPropertyChanged("TrackerZAxis");
            }
        }

        /// <summary>
        /// DRO strings hold either the converted value in the selected frame or the five-dash
        /// placeholder.
        /// </summary>
        public string DROXAxis
        {
            get { return _DROXAxis; }
            set
            {
                _DROXAxis = value;
                RaisedPropertyChanged("DROXAxis");
            }
        }

        public string DROYAxis
        {
            get { return _DROYAxis; }
            set
            {
                _DROYAxis = value;
                RaisedPropertyChanged("DROYAxis");
            }
        }

        public string DROZAxis
        {
            get { return _DROZAxis; }
            set
            {
                _DROZAxis = value;
                RaisedPropertyChanged("DROZAxis");
            }
        }
        
        public string TkrTimeStamp
        {
            get { return _TkrTimeStamp; }
            set
            {
                _TkrTimeStamp = value;
                RaisedPropertyChanged("TkrTimeStamp");
            }
        }

        public string TkrWarmUp
        {
            get { return _TkrWarmUp; }
            set
            {
                _TkrWarmUp = value;
                RaisedPropertyChanged("TkrWarmUp");
            }
        }

        public string TkrOperationMode
        {
            get { return _TkrOperationMode; }
            set
            {
                _TkrOperationMode = value;
                RaisedPropertyChanged("TkrOperationMode");
            }
        }

        public string TkrDistStatus
        {
            get { return _TkrDistStatus; }
            set
            {
                _TkrDistStatus = value;
                RaisedPropertyChanged("TkrDistStatus");
            }
        }

        public string TkrPathStatus
        {
            get { return _TkrPathStatus; }
            set
            {
                _TkrPathStatus = value;
                RaisedPropertyChanged("TkrPathStatus");
            }
        }

        public string TkrTrueIFM
        {
            get { return _TkrTrueIFM; }
            set
            {
                _TkrTrueIFM = value;
                RaisedPropertyChanged("TkrTrueIFM");
            }
        }

        public string TkrWeatherStation
        {
            get { return _TkrWeatherStation; }
            set
            {
                _TkrWeatherStation = value;
                RaisedPropertyChanged("TkrWeatherStation");
            }
        }

        public string TkrProbeLockOn
        {
            get { return _TkrProbeLockOn; }
            set
            {
                _TkrProbeLockOn = value;
                RaisedPropertyChanged("TkrProbeLockOn");
            }
        }

        public string TrackerAz
        {
            get { return _TrackerAz;  }
            set
            {
                _TrackerAz = value;
                RaisedPropertyChanged("TrackerAz");
            }
        }

        public string TrackerEl
        {
            get { return _TrackerEl; }
            set
            {
                _TrackerEl = value;
                RaisedPropertyChanged("TrackerEl");
            }
        }

        public string TrackerAdmDistance
        {
            get { return _TrackerAdmDistance; }
            set
            {
                _TrackerAdmDistance = value;
                RaisedPropertyChanged("TrackerAdmDistance");
            }
        }

        public string TrackerAdmIntensity
        {
            get { return _TrackerAdmIntensity; }
            set
            {
                _TrackerAdmIntensity = value;
                RaisedPropertyChanged("TrackerAdmIntensity");
            }
        }

        public string TrackerLevelX
        {
            get { return _TrackerLevelX; }
            set
            {
                _TrackerLevelX = value;
                RaisedPropertyChanged("TrackerLevelX");
            }
        }

        public string TrackerLevelY
        {
            get { return _TrackerLevelY; }
            set
            {
                _TrackerLevelY = value;
                RaisedPropertyChanged("TrackerLevelY");
            }
        }

        public string TrackerBodyTemp
        {
            get { return _TrackerBodyTemp; }
            set
            {
                _TrackerBodyTemp = value;
                RaisedPropertyChanged("TrackerBodyTemp");
            }
        }

        public string TrackerAirTemp
        {
            get { return _TrackerAirTemp; }
            set
            {
                _TrackerAirTemp = value;
                RaisedPropertyChanged("TrackerAirTemp");
            }
        }

        public string TrackerAirPressure
        {
            get { return _TrackerAirPressure; }
            set
            {
                _TrackerAirPressure = value;
                RaisedPropertyChanged("TrackerAirPressure");
            }
        }

        public string TrackerAirHumidity
        {
            get { return _TrackerAirHumidity; }
            set
            {
                _TrackerAirHumidity = value;
                RaisedPropertyChanged("TrackerAirHumidity");
            }
        }

        public bool TrackerJogChecked
        {
            get { return _TrackerJogChecked; }
            set
            {
                _TrackerJogChecked = value;
                RaisedPropertyChanged("TrackerJogChecked");
            }
        }

        public bool StsJogChecked
        {
            get { return _StsJogChecked; }
            set
            {
                _StsJogChecked = value;
                RaisedPropertyChanged("StsJogChecked");
            }
        }

        public int JogByValue
        {
            get { return _JogByValue; }
            set 
            {
                _JogByValue = value;
                RaisedPropertyChanged("JogByValue");
            }
        }

        /// <summary>
        /// Each assignment, even of the same value, calls
        /// mainWindowM.LaserTrackerSingleSMRCameraSearch with this tracker's DisplayName, so
        /// setting it from code has the same effect as the user ticking the box.
        /// </summary>
        public bool CameraSearchChecked
        {
            get { return _CameraSearchChecked;  }
            set 
            {
                _CameraSearchChecked = value;
                RaisedPropertyChanged("CameraSearchChecked");
                mainWindowM.LaserTrackerSingleSMRCameraSearch(LaserTrackerHandle.DisplayName, value);
            }
        }

        public string TargetStatus
        {
            get { return _TargetStatus; }
            set
            {
                _TargetStatus = value;
                RaisedPropertyChanged("TargetStatus");
            }
        }

        public string TargetEncoderStatus
        {
            get { return _TargetEncoderStatus; }
            set
            {
                _TargetEncoderStatus = value;
                RaisedPropertyChanged("TargetEncoderStatus");
            }
        }
        
        public string TargetPitch
        {
            get { return _TargetPitch; }
            set
            {
                _TargetPitch = value;
                RaisedPropertyChanged("TargetPitch");
            }
        }

        public string TargetYaw
        {
            get { return _TargetYaw; }
            set
            {
                _TargetYaw = value;
                RaisedPropertyChanged("TargetYaw");
            }
        }

        public string TargetRoll
        {
            get { return _TargetRoll; }
            set
            {
                _TargetRoll = value;
                RaisedPropertyChanged("TargetRoll");
            }
        }

        public string AccessoryAZ
        {
            get { return _AccessoryAZ; }
            set
            {
                _AccessoryAZ = value;
                RaisedPropertyChanged("AccessoryAZ");
            }
        }

        public string AccessoryEL
        {
            get { return _AccessoryEL; }
            set
            {
                _AccessoryEL = value;
                RaisedPropertyChanged("AccessoryEL");
            }
        }

        public Visibility FrameSelectionVisibility
        {
            get { return _FrameSelectionVisibility; }
            set
            {
                _FrameSelectionVisibility = value;
                RaisedPropertyChanged("FrameSelectionVisibility");
            }
        }

        /// <summary>
        /// Assigning a new collection replaces the binding source, while the frame add/delete
        /// handler changes this collection in place.
        /// </summary>
        public ObservableCollection<string> CoordFramesList
        {
            get { return _CoordFramesList; }
            set
            {
                _CoordFramesList = value;
                RaisedPropertyChanged("CoordFramesList");
            }
        }

        /// <summary>
        /// The name is looked up with TreeModel.GetCoordinateFrame on every Cartesian DRO update,
        /// so it has to match a name in the tree.
        /// </summary>
        public string CoordFrameName
        {
            get{return _CoordFrameName;}
            set
            {
                _CoordFrameName = value;
                RaisedPropertyChanged("CoordFrameName");
            }
        }

        public float AdmOffset
        {
            get { return _AdmOffset; }
            set
            {
                _AdmOffset = value;
                RaisedPropertyChanged("AdmOffset");
            }
        }

        public string LtAzLabel
        {
            get { return _LtAzLabel; }
            set
            {
                _LtAzLabel = value;
                RaisedPropertyChanged("LtAzLabel");
            }
        }

        public string LtElLabel
        {
            get { return _LtElLabel; }
            set
            {
                _LtElLabel = value;
                RaisedPropertyChanged("LtElLabel");
            }
        }

        public string LtXLabel
        {
            get { return _LtXLabel; }
            set
            {
                _LtXLabel = value;
                RaisedPropertyChanged("LtXLabel");
            }
        }

        public string LtYLabel
        {
            get { return _LtYLabel; }
            set
            {
                _LtYLabel = value;
                RaisedPropertyChanged("LtYLabel");
            }
        }

        public string LtZLabel
        {
            get { return _LtZLabel; }
            set
            {
                _LtZLabel = value;
                RaisedPropertyChanged("LtZLabel");
            }
        }

        public string TrackerXAxisLabel
        {
            get { return _TrackerXAxisLabel; }
            set
            {
                _TrackerXAxisLabel = value;
                RaisedPropertyChanged("TrackerXAxisLabel");
            }
        }

        public string TrackerYAxisLabel
        {
            get { return _TrackerYAxisLabel; }
            set
            {
                _TrackerYAxisLabel = value;
                RaisedPropertyChanged("TrackerYAxisLabel");
            }
        }

        public string TrackerZAxisLabel
        {
            get { return _TrackerZAxisLabel; }
            set
            {
                _TrackerZAxisLabel = value;
                RaisedPropertyChanged("TrackerZAxisLabel");
            }
        }

        public string LtADMDistLabel
        {
            get { return _LtADMDistLabel; }
            set
            {
                _LtADMDistLabel = value;
                RaisedPropertyChanged("LtADMDistLabel");
            }
        }

        public string LtBodyTempLabel
        {
            get { return _LtBodyTempLabel; }
            set
            {
                _LtBodyTempLabel = value;
                RaisedPropertyChanged("LtBodyTempLabel");
            }
        }

        public string LtAirTempLabel
        {
            get { return _LtAirTempLabel; }
            set
            {
                _LtAirTempLabel = value;
                RaisedPropertyChanged("LtAirTempLabel");
            }
        }

        public string LtAccAzLabel
        {
            get { return _LtAccAzLabel; }
            set
            {
                _LtAccAzLabel = value;
                RaisedPropertyChanged("LtAccAzLabel");
            }
        }

        public string LtAccElLabel
        {
            get { return _LtAccElLabel; }
            set
            {
                _LtAccElLabel = value;
                RaisedPropertyChanged("LtAccElLabel");
            }
        }

        public Visibility TrackerAccessoryConnected
        {
            get { return _TrackerAccessoryConnected; }
            set
            {
                _TrackerAccessoryConnected = value;
                RaisedPropertyChanged("TrackerAccessoryConnected");
            }
        }

        #region *** Settings Page ***

        /// <summary>
        /// Accepts only addresses for which IsIPAddressValid returns MP_TASK_SUCCESS; other text is
        /// dropped without any notification, so the stored value stays as before. A valid address
        /// is also passed to ReplaceLastOctetOfIP with 236.
        /// </summary>
        public string LaserTrackerIP
        {
            get { return _LaserTrackerIP; }
            set
            {
                if (MeasureProUtilities.IsIPAddressValid(value) == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    _LaserTrackerIP = value;
                    RaisedPropertyChanged("LaserTrackerIP");
                    string oldLaserTrackerixteVioIP;
                    MeasureProUtilities.ReplaceLastOctetOfIP(value, 236, out oldLaserTrackerixteVioIP);
                    // The address from ReplaceLastOctetOfIP replaces LaserTrackerixteVioIP only
                    // when it differs from the entered text; otherwise that property keeps its
                    // previous value.
                    if (value != oldLaserTrackerixteVioIP)
                    {
                        LaserTrackerixteVioIP = oldLaserTrackerixteVioIP;
                    }
                }
            }
        }


        public uint MeasurementAverageTime
        {
            get { return _MeasurementAverageTime; }
            set
            {
                _MeasurementAverageTime = value;
                RaisedPropertyChanged("MeasurementAverageTime");
            }
        }

        public uint StableWindowSize
        {
            get { return _StableWindowSize; }
            set
            {
                _StableWindowSize = value;
                RaisedPropertyChanged("StableWindowSize");
            }
        }

        public uint SMRSize
        {
            get { return _SMRSize; }
            set
            {
                _SMRSize = value;
                RaisedPropertyChanged("SMRSize");
            }
        }

        public float DataCollectionStableCriteria
        {
            get { return _DataCollectionStableCriteria; }
            set
            {
                _DataCollectionStableCriteria = value;
                RaisedPropertyChanged("DataCollectionStableCriteria");
            }
        }

        public float DataCollectionMovingCriteria
        {
            get { return _DataCollectionMovingCriteria; }
            set
            {
                _DataCollectionMovingCriteria = value;
                RaisedPropertyChanged("DataCollectionMovingCriteria");
            }
        }

        /// <summary>
        /// Holds the edited value; it reaches the handle through ActiveTargetOffsetFun only when
        /// LTSettingsOkClicked runs.
        /// </summary>
        public float ActiveTargetOffset
        {
            get { return _ActiveTargetOffset; }
            set
            {
                _ActiveTargetOffset = value;
                RaisedPropertyChanged("ActiveTargetOffset");
            }
        }

        public uint DynSMRProbingTemporal
        {
            get { return _DynSMRProbingTemporal;  }
            set
            {
                _DynSMRProbingTemporal = value;
                RaisedPropertyChanged("DynSMRProbingTemporal");
            }
        }

        public float DynSMRProbingSpatial
        {
            get { return _DynSMRProbingSpatial; }
            set
            {
                _DynSMRProbingSpatial = value;
                RaisedPropertyChanged("DynSMRProbingSpatial");
            }
        }

        public float PointDeviationThreshold
        {
            get { return _PointDeviationThreshold; }
            set
            {
                _PointDeviationThreshold = value;
                RaisedPropertyChanged("PointDeviationThreshold");
            }
        }


        public bool LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo
        {
            get { return _LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo; }
            set
            {
                _LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo = value;
                RaisedPropertyChanged("LTTurnOnCameraSearchIfSMRNotFoundAfterPointTo");
            }
        }

        public bool SingSMRStrategy
        {
            get { return _SingSMRStrategy; }
            set
            {
                _SingSMRStrategy = value;
                RaisedPropertyChanged("SingSMRStrategy");
            }
        }

        public uint SingleSMRInitLoopsText
        {
            get { return _SingleSMRInitLoopsText; }
            set
            {
                _SingleSMRInitLoopsText = value;
                RaisedPropertyChanged("SingleSMRInitLoopsText");
            }
        }

        /// <summary>
        /// Reads and writes MeasureProSetting.DisplaySettings, which is reached through the type
        /// and so shared by all instances; a change raises PropertyChanged only on the instance
        /// whose setter ran.
        /// </summary>
        public Brush RectangleStrokeBrush
        {
            get
            {
                return MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor;
            }
            set
            {
                MeasureProSetting.DisplaySettings.RectangleBorderForSettingsWindowStrokeBrushColor = value;
                RaisedPropertyChanged("RectangleStrokeBrush");
            }
        }

        #endregion

        #region *** Settings Diagnostics ***

        /// <summary>
        /// Filled by UpdateRadianRealTimeInfo for Vantage and STS accessories, together with the
        /// matching Target properties.
        /// </summary>
        public string TrackerPitchAxis
        {
            get { return _TrackerPitchAxis; }
            set
            {
                _TrackerPitchAxis = value;
                RaisedPropertyChanged("TrackerPitchAxis");
            }
        }

        public string TrackerRollAxis
        {
            get { return _TrackerRollAxis; }
            set
            {
                _TrackerRollAxis = value;
                RaisedPropertyChanged("TrackerRollAxis");
            }
        }

        public string TrackerYawAxis
        {
            get { return _TrackerYawAxis; }
            set
            {
                _TrackerYawAxis = value;
                RaisedPropertyChanged("TrackerYawAxis");
            }
        }

        public string StylusLength
        {
            get { return _StylusLength; }
            set
            {
                _StylusLength = value;
                RaisedPropertyChanged("StylusLength");
            }
        }

        public string StylusDiameter
        {
            get { return _StylusDiameter; }
            set
            {
                _StylusDiameter = value;
                RaisedPropertyChanged("StylusDiameter");
            }
        }

        public string StylusDirection
        {
            get { return _StylusDirection; }
            set
            {
                _StylusDirection = value;
                RaisedPropertyChanged("StylusDirection");
            }
        }

        public string GDTValue
        {
            get { return _GDTValue; }
            set
            {
                _GDTValue = value;
                RaisedPropertyChanged("GDTValue");
            }
        }

        public string GDTLabel
        {
            get { return _GDTLabel; }
            set
            {
                _GDTLabel = value;
                RaisedPropertyChanged("GDTLabel");
            }
        }

        public string TrackerPitchAxisLabel
        {
            get { return _TrackerPitchAxisLabel; }
            set
            {
                _TrackerPitchAxisLabel = value;
                RaisedPropertyChanged("TrackerPitchAxisLabel");
            }
        }

        public string TrackerRollAxisLabel
        {
            get { return _TrackerRollAxisLabel; }
            set
            {
                _TrackerRollAxisLabel = value;
                RaisedPropertyChanged("TrackerRollAxisLabel");
            }
        }

        public string TrackerYawAxisLabel
        {
            get { return _TrackerYawAxisLabel; }
            set
            {
                _TrackerYawAxisLabel = value;
                RaisedPropertyChanged("TrackerYawAxisLabel");
            }
        }

        public string StylusLengthLabel
        {
            get { return _StylusLengthLabel; }
            set
            {
                _StylusLengthLabel = value;
                RaisedPropertyChanged("StylusLengthLabel");
            }
        }

        public string StylusDiameterLabel
        {
            get { return _StylusDiameterLabel; }
            set
            {
                _StylusDiameterLabel = value;
                RaisedPropertyChanged("StylusDiameterLabel");
            }
        }

        /// <summary>
        /// Unlike the other settings, this setter raises no PropertyChanged; the value is copied to
        /// TrackerSettings.LTAutoHomeAfterConnect when LTSettingsOkClicked runs.
        /// </summary>
        public bool ILTAutoHomeAfterConnect
        {
            get
            {
                return _ILTAutoHomeAfterConnect;
            }
            set
            {
                _ILTAutoHomeAfterConnect = value;
            }
        }

        /// <summary>
        /// Checking shows the manual exposure input; unchecking hides it and sets
        /// LaserTrackerIScan3DExposure to -1, so a saved exposure of -1 means manual exposure is
        /// off. The check box's own notification is raised last, after the dependent properties
        /// have changed.
        /// </summary>
        public bool LaserTrackerEnableIScan3DExposureChecked
        {
            get { return _LaserTrackerEnableIScan3DExposureChecked; }
            set
            {
                _LaserTrackerEnableIScan3DExposureChecked = value;
                if (value == true)
                {
                    LaserTrackerIScan3DManualExposureVisibilty = Visibility.Visible;
                }
                else
                {
                    LaserTrackerIScan3DManualExposureVisibilty = Visibility.Collapsed;
                    LaserTrackerIScan3DExposure = -1;
                }
                RaisedPropertyChanged("LaserTrackerEnableIScan3DExposureChecked");
            }
        }

        public Visibility LaserTrackerIScan3DManualExposureVisibilty
        {
            get { return _LaserTrackerIScan3DManualExposureVisibilty; }
            set
            {
                _LaserTrackerIScan3DManualExposureVisibilty = value;
                RaisedPropertyChanged("LaserTrackerIScan3DManualExposureVisibilty");
            }
        }

        /// <summary>
        /// InitialGUIUpdatesLTSettings reads a value above zero as manual exposure switched on.
        /// </summary>
        public double LaserTrackerIScan3DExposure
        {
            get { return _LaserTrackerIScan3DExposure; }
            set
            {
                _LaserTrackerIScan3DExposure = value;
                RaisedPropertyChanged("LaserTrackerIScan3DExposure");
            }
        }

        public string LaserTrackerLaserIntensity
        {
            get { return _LaserTrackerLaserIntensity; }
            set
            {
                _LaserTrackerLaserIntensity = value;
                RaisedPropertyChanged("LaserTrackerLaserIntensity");
            }
        }

        public string LaserTrackerADMIntensity
        {
            get { return _LaserTrackerADMIntensity; }
            set
            {
                _LaserTrackerADMIntensity = value;
                RaisedPropertyChanged("LaserTrackerADMIntensity");
            }
        }

        public bool CalculateGridChecked
        {
            get { return _CalculateGridChecked; }
            set
            {
                _CalculateGridChecked = value;
                RaisedPropertyChanged("CalculateGridChecked");
            }
        }
        #endregion


        #region *** TrackerInfo ***

        public string TkrBatteryStatus
        {
            get { return _TkrBatteryStatus; }
            set
            {
                _TkrBatteryStatus = value;
                RaisedPropertyChanged("TkrBatteryStatus");
            }
        }

        /// <summary>
        /// Written from saved settings in InitialGUIUpdatesLTSettings and from the LaserTrackerIP
        /// setter, and copied to TrackerSettings on OK.
        /// </summary>
        public string LaserTrackerixteVioIP
        {
            get { return _LaserTrackerixteVioIP; }
            set
            {
                // Invalid addresses are ignored without notifying, so the stored ixteVio IP keeps
                // its previous value.
                if (MeasureProUtilities.IsIPAddressValid(value) == MPError.ErrorCode.MP_TASK_SUCCESS)
                {
                    _LaserTrackerixteVioIP = value;
                    RaisedPropertyChanged("LaserTrackerixteVioIP");
                }
            }
        }

        #endregion

        #endregion

        #region <<< Public Events >>>
        public event PropertyChangedEventHandler PropertyChanged;
        #endregion

        #region <<< Raised Events >>>

        /// <summary>
        /// Raises PropertyChanged with the given name when at least one handler is attached; the
        /// names passed are string literals, so renaming a property without its literal stops its
        /// binding from refreshing.
        /// </summary>
        protected void RaisedPropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        #endregion

        #region <<< Private Events >>>

        #endregion
    }

    #endregion
}
